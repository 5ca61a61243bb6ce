/*
 * Draws a turntable of sectors backed by a ListBox of items and a TurntableCtrlViewModel that
 * receives this control and runs the rotation animation. The dependency properties mostly forward
 * their values: SectorCount goes to CreateSector, ItemsSource and SelectedItem go onto the list
 * box, AutoPlayTimeSpan sets the timer interval, and IsAutoPlayEnable starts or stops the timer.
 * Auto play runs as a loop: each tick rotates to the next sector, tags the timer with the selected
 * item and stops it. When the view model reports a finished rotation, ContentText shows the
 * selected item, the timer restarts only if the selection still equals the tag, and the control
 * raises its own RotationCompletedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using Microsoft.Expression.Controls;
using System.Windows.Threading;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// TurntableControl.xaml 的交互逻辑
    /// </summary>
    public partial class TurntableControl : UserControl
    {
        public TurntableControl()
        {
            InitializeComponent();
            // Bindings inside RootGrid resolve against the view model, while the control's own
            // DataContext stays as inherited from its parent. The property callbacks below look
            // the view model up through RootGrid.
            RootGrid.DataContext = new TurntableCtrlViewModel(this);//设置数据源（扇形比例和扇形单位旋转的度数，都是在 ViewModel中定义的）
            (RootGrid.DataContext as TurntableCtrlViewModel).RotationCompletedEvent += TurntableControl_RotationCompletedEvent;//动画播放完毕的事件

            // The timer must exist before any property is set, because the AutoPlayTimeSpan and
            // IsAutoPlayEnable callbacks dereference it without a null check.
            _autoPlayTimer = new DispatcherTimer();
            _autoPlayTimer.Tick += _autoPlayTimer_Tick;
        }

        #region Dependency Property
        //扇形数量依赖属性
        public static readonly DependencyProperty SectorCountProperty = DependencyProperty.Register(
            "SectorCount",
            typeof(int),
            typeof(TurntableControl),
            new PropertyMetadata(SectorCountChangedCallback));

        public int SectorCount
        {
            get { return (int)GetValue(SectorCountProperty); }
            set { SetValue(SectorCountProperty, value); }
        }

        //扇形数据源依赖属性
        public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register(
           "ItemsSource",
            typeof(System.Collections.IEnumerable),
            typeof(TurntableControl),
            new PropertyMetadata(ItemsSourceChangedCallback));

        public IEnumerable ItemsSource
        {
            // The getter reads the list box rather than the dependency property, so it reflects
            // the source actually applied.
            get { return TurntableListBox.ItemsSource; }
            set { SetValue(ItemsSourceProperty, value); }
        }

        //当前选择的数据项依赖属性
        public static readonly DependencyProperty SelectedItemProperty =
           DependencyProperty.Register(
           "SelectedItem",
            typeof(object),
            typeof(TurntableControl),
            new PropertyMetadata(SelectedItemChangedCallback));

        public object SelectedItem
        {
            // The getter returns the list box's current selection, which can differ from the last
            // value set through the property, for example after a click or a rotation.
            get { return TurntableListBox.SelectedItem; }
            set { SetValue(SelectedItemProperty, value); }
        }

        //自动播放的时间间隔设置依赖属性
        public static readonly DependencyProperty AutoPlayTimeSpanProperty =
             DependencyProperty.Register(
             "AutoPlayTimeSpan",
             typeof(TimeSpan),
             typeof(TurntableControl),
             new PropertyMetadata(AutoPlayTimeSpanCallback));
        public TimeSpan AutoPlayTimeSpan
        {
            get { return (TimeSpan)GetValue(AutoPlayTimeSpanProperty); }
            set { SetValue(AutoPlayTimeSpanProperty, value); }
        }

        //是否进行自动播放设置依赖属性
        public static readonly DependencyProperty IsAutoPlayEnableProperty =
            DependencyProperty.Register(
            "IsAutoPlayEnable",
            typeof(bool),
            typeof(TurntableControl),
            new PropertyMetadata(IsAutoPlayEnableCallback));
        public bool IsAutoPlayEnable
        {
            get { return (bool)GetValue(IsAutoPlayEnableProperty); }
            set { SetValue((IsAutoPlayEnableProperty), value); }
        }
        #endregion

        #region CallBack and Events


        //扇形数量变化事件
        private static void SectorCountChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            TurntableControl turtableCtrl = o as TurntableControl;
            TurntableCtrlViewModel vm = turtableCtrl.RootGrid.DataContext as TurntableCtrlViewModel;
            if (vm != null && e.NewValue != null && e.NewValue is int)
            {
                vm.CreateSector((int)e.NewValue);
            }
        }

        //旋转完毕后的自定义事件声明
        public event EventHandler<EventArgs> RotationCompletedEvent;
        //最终冒泡的事件(因为子控件 TurntableCtrlViewModel的自定义事件是 :TurntableControl_RotationCompletedEvent 所以依次递归冒泡下去)
        private void TurntableControl_RotationCompletedEvent(object sender, EventArgs e)
        {
            ContentText.DataContext = TurntableListBox.SelectedItem;//更改数据源
            // Because == compares references here, a rotation started some other way, such as
            // RotateSector, that ends on a different item leaves the timer stopped. At the first
            // completion after enabling, the Tag is still null.
            if (IsAutoPlayEnable && _autoPlayTimer.Tag == SelectedItem)
            {
                _autoPlayTimer.Start();
            }
            if (RotationCompletedEvent != null)
            {
                RotationCompletedEvent(this, new EventArgs());//触发自定义事件
            }
        }
        //---------数据源的变化事件-------
        private static void ItemsSourceChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            TurntableControl turtableCtrl = o as TurntableControl;
            TurntableCtrlViewModel vm = turtableCtrl.RootGrid.DataContext as TurntableCtrlViewModel;
            if (vm != null && e.NewValue != null && e.NewValue is IEnumerable)
            {
                turtableCtrl.TurntableListBox.ItemsSource = e.NewValue as IEnumerable;
                turtableCtrl.TurntableListBox.SelectedIndex = 0;//默认选中第一行(这一行又触发 XAML中SelectionChanged方法)
                turtableCtrl.ContentText.DataContext = turtableCtrl.TurntableListBox.SelectedItem;
            }
        }
        //------数据项变化事件--------
        private static void SelectedItemChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            TurntableControl turtableCtrl = o as TurntableControl;
            TurntableCtrlViewModel vm = turtableCtrl.RootGrid.DataContext as TurntableCtrlViewModel;
            if (vm != null)
            {
                // A null new value clears the list box selection.
                turtableCtrl.TurntableListBox.SelectedItem = e.NewValue;
            }
        }
        #region Auto Play
        //自动播放时间间隔变化的事件
        private static void AutoPlayTimeSpanCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            TurntableControl turtableCtrl = o as TurntableControl;
            // DispatcherTimer rejects a negative interval, so such a value throws here.
            turtableCtrl._autoPlayTimer.Interval = (TimeSpan)e.NewValue;
        }
        //是否自动播放变化的事件
        private static void IsAutoPlayEnableCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            TurntableControl turtableCtrl = o as TurntableControl;
            if (e.NewValue != null)
            {
                if ((bool)e.NewValue == true)
                {
                    // Enabling starts counting the first interval at once, so the first rotation
                    // comes one interval later.
                    turtableCtrl._autoPlayTimer.IsEnabled = true;
                    turtableCtrl._autoPlayTimer.Start();
                }
                else
                {
                    // This cancels only a pending tick; a rotation that is already animating still
                    // completes and raises the event.
                    turtableCtrl._autoPlayTimer.IsEnabled = false;
                    turtableCtrl._autoPlayTimer.Stop();
                }

            }
        }

        /// <summary>
        /// The timer acts as a one-shot timer per rotation: each tick stops it, and the
        /// rotation-completed handler restarts it.
        /// </summary>
        private DispatcherTimer _autoPlayTimer;
        //自动计时器tick事件
        void _autoPlayTimer_Tick(object sender, EventArgs e)
        {
            TurntableCtrlViewModel vm = RootGrid.DataContext as TurntableCtrlViewModel;
            if (vm != null)
            {
                // The Tag takes SelectedItem as read after RotateNextSector returns. Stopping the
                // timer keeps a second tick from firing while the animation runs.
                vm.RotateNextSector();
                _autoPlayTimer.Tag = SelectedItem;
                _autoPlayTimer.Stop();
            }
        }
        #endregion
        #endregion

        #region Method
        //使某个扇形块旋转到顶部
        public void RotateSector(int index)
        {
            TurntableCtrlViewModel vm = RootGrid.DataContext as TurntableCtrlViewModel;
            if (vm != null)
            {
                // A manual rotation does not change the timer's Tag, so auto play resumes
                // afterwards only if the rotation ends on the tagged item.
                vm.RotateSector(index);
            }
        }
        //停止旋转扇形块的动画
        public void StopStoryboard()
        {
            TurntableCtrlViewModel vm = RootGrid.DataContext as TurntableCtrlViewModel;
            if (vm != null)
            {
                // Only the animation is stopped; the auto-play timer keeps its current state.
                vm.StopStoryboard();
            }
        }
        #endregion
    }
}
