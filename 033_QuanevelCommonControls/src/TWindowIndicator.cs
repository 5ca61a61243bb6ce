using System.ComponentModel;
using System.Linq;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// 所有TWindow共用的繁忙状态
    /// </summary>
    public class TWindowIndicator : INotifyPropertyChanged
    {
        public static TWindowIndicator Instance { get; } = new TWindowIndicator();

        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (isBusy == value)
                    return;
                isBusy = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsBusy"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 当前可显示繁忙状态的窗体：最后显示的、CanShowBusy为true的TWindow，没有则为null
        /// </summary>
        public static IBusyIndicator GetCurrentBusyIndicator()
        {
            return TWindow.AllOpenedWindow.LastOrDefault(r => r.CanShowBusy);
        }
    }
}
