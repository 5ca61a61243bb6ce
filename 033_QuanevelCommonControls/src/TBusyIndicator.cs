/*
 * Extends the Xceed Toolkit BusyIndicator with a bindable IsTimeOut flag that defaults to false,
 * and adds a timer-tick handler that clears IsBusy when it is invoked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using System.Windows.Threading;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// 重写等待界面
    /// </summary>
    public class TBusyIndicator : BusyIndicator
   {

        #region "Public Property"

       /// <summary>
       /// Defaults to false.
       /// </summary>
       public static readonly DependencyProperty IsTimeOutProperty =
           DependencyProperty.Register("IsTimeOut", typeof(bool), typeof(TBusyIndicator), new PropertyMetadata(false));

       public bool IsTimeOut
       {
           get { return (bool)GetValue(IsTimeOutProperty); }
           set { SetValue(IsTimeOutProperty, value); }
       }
         #endregion

        #region Event Handler
       private DispatcherTimer timer;
       #endregion
       public TBusyIndicator()
       {

       }

       private void timer_Tick(object sender, EventArgs e)
       {
           // Clearing IsBusy ends the busy state shown by the base control.
           IsBusy = false;
       }

        #region Private Method
        /// <summary>
        /// Defers to the base implementation so the toolkit's own busy-state handling still runs.
        /// </summary>
        protected override void OnIsBusyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsBusyChanged(e);

        }
        #endregion
    }
}
