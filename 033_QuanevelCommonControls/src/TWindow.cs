/*
 * Provides a MetroWindow base that keeps a static list of visible instances, takes a shared busy
 * state and drives a busy indicator and a modal overlay found in its template. The constructor
 * binds IsBusy to TWindowIndicator.Instance, and the IsBusy callback forwards the value to the
 * template's TBusyIndicator, which opens a popup sized to the template border. ShowDialog picks an
 * owner, can show that owner's modal panel, and then hands off to DialogHelper. Closing hides the
 * window, clears the overlay and raises a success or cancel event. Template parts exist only after
 * OnApplyTemplate, so members using them do nothing before then.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;
using Quanevel.Common.Business;
using System.Windows.Media.Effects;
using Quanevel.Common.Utility;
using System.Windows.Interop;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.Xaml;
using Winform = System.Windows.Forms;

namespace Quanevel.Common.Controls
{
    public class TWindow : MetroWindow, IWindow, IWindowBase, IBusyIndicator, IView
    {
        /// <summary>
        /// Runs once per process, before any TWindow is built, so the shared window list exists
        /// before the first instance reports itself visible.
        /// </summary>
        static TWindow()
        {
            AllOpenedWindow = new List<TWindow>();
            // Without this override, TWindow and its subclasses would resolve the MetroWindow
            // style instead of a style keyed on TWindow.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TWindow), new FrameworkPropertyMetadata(typeof(TWindow)));
        }
        

        /// <summary>
        /// Kept in the order in which windows became visible, because Window_IsVisibleChanged adds
        /// and removes entries; ShowDialog relies on that order and takes the last entry as the
        /// most recently shown window.
        /// </summary>
        public static List<TWindow> AllOpenedWindow { get; private set; }
        /// <summary>
        /// 标准窗体的构造函数
        /// </summary>
        public TWindow()
        {
            // With NoResize the title-bar double-click does nothing until a caller sets a
            // resizable mode.
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.DataContextChanged += TWindow_DataContextChanged;

            this.IsVisibleChanged += Window_IsVisibleChanged;
            this.Closing += TWindow_Closing;
            // The binding uses the default one-way mode for a property registered with plain
            // PropertyMetadata, so every TWindow follows the IsBusy value of the one
            // TWindowIndicator instance.
            this.SetBinding(TWindow.IsBusyProperty, new Binding()
            {
                Source = TWindowIndicator.Instance,
                Path = new PropertyPath("IsBusy")
            });
            Closed += TWindow_Closed;
            // This overrides the field initializer of true, so SetModal has no effect unless a
            // caller turns modal support back on after construction.
            IsSupportModalShow = false;
        }

        /// <summary>
        /// windows关闭时触发事件
        /// 1、如果是此this.DialogResult为True，触发ClosedSuccessEvent事件
        /// 2、否则触发CloseCancelEvent事件
        /// </summary>
        void TWindow_Closed(object sender, EventArgs e)
        {
            // Hides the owner's overlay again in case this window was shown through ShowDialog
            // with modal support on.
            SetModal(false);

            // This reads the DialogResult property declared below, not Window.DialogResult. If it
            // is true but nothing subscribes to ClosedSuccessEvent, control goes to the else
            // branch and CloseCancelEvent is raised instead.
            if (DialogResult == true && ClosedSuccessEvent != null)
            {
                ClosedSuccessEvent();
            }
            else
            {
                if (CloseCancelEvent != null)
                {
                    CloseCancelEvent();
                }
            }
        }

        /// <summary>
        /// 窗体以成功结果关闭时触发
        /// </summary>
        public event Action ClosedSuccessEvent;

        /// <summary>
        /// 窗体以取消结果关闭时触发
        /// </summary>
        public event Action CloseCancelEvent;

        /// <summary>
        /// 忙碌状态变化时触发
        /// </summary>
        public event Action<bool> IsBusyChanged;

        /// <summary>
        /// 窗体 关闭 事件，隐藏窗体并将焦点交还给所有者窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TWindow_Closing(object sender, CancelEventArgs e)
        {
            // Hide fires IsVisibleChanged, so the window leaves AllOpenedWindow and clears its
            // owner's overlay before Closed runs; the close itself is not cancelled here.
            this.Hide();
            if (this.Owner != null)
            {
                this.Owner.Focus();
            }
        }

        /// <summary>
        /// Looks up the named template parts and wires them. Each lookup may return null when a
        /// custom template omits the part, and every later use of these fields checks for that.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var titleBorder = GetTemplateChild("titleBorder") as Border;
            if (titleBorder != null)
            {
                titleBorder.MouseLeftButtonDown += TitlePanel_MouseLeftButtonDown;
            }

            BtnMin = GetTemplateChild("PART_BtnMin") as Button;
            BtnMax = GetTemplateChild("PART_BtnMax") as Button;
            BtnClose = GetTemplateChild("PART_BtnClose") as Button;
            // The caption buttons are wired only when all three parts are present; if any one is
            // missing, none of them respond.
            if (BtnMin != null && BtnMax != null && BtnClose != null)
            {
                BtnMin.Click += BtnMin_Click;
                BtnMax.Click += BtnMax_Click;
                BtnClose.Click += BtnClose_Click;
            }


            // Stays null when the template lacks this part, in which case IsModalShow reads false
            // and ignores writes.
            ModalPanel = GetTemplateChild("PART_ModalPanel") as Border;

            BusyIndicator = GetTemplateChild("BusyIndicator") as TBusyIndicator;
            if (BusyIndicator != null)
            {
                // The window's own IsBusy becomes the source, so the indicator follows the shared
                // busy state that the constructor binding brings in.
                BusyIndicator.SetBinding(TBusyIndicator.IsBusyProperty, new System.Windows.Data.Binding()
                {
                    Mode = System.Windows.Data.BindingMode.TwoWay,
                    Source = this,
                    Path = new PropertyPath("IsBusy")
                });
            }
            // The popup is placed over the template's border and takes its actual size, so the
            // busy overlay covers the whole window frame even above other content.
            var border = GetTemplateChild("border") as Border;
            {
                var obj = GetTemplateChild("popup");
                if (obj != null && obj is Popup)
                {
                    var popup = obj as Popup;
                    popup.PlacementTarget = border;
                    popup.SetBinding(WidthProperty, new System.Windows.Data.Binding()
                    {
                        Source = border,
                        Path = new PropertyPath("ActualWidth")
                    });
                    popup.SetBinding(HeightProperty, new System.Windows.Data.Binding()
                    {
                        Source = border,
                        Path = new PropertyPath("ActualHeight")
                    });

                    // The popup opens and closes with the indicator's IsBusy, which ties its
                    // visibility to the window's busy state.
                    popup.SetBinding(Popup.IsOpenProperty, new System.Windows.Data.Binding()
                    {
                        Source = this.BusyIndicator,
                        Path = new PropertyPath("IsBusy")
                    });

                }
            }
        }

        #region 窗口事件：双击关闭窗体，自定义关闭按钮关闭，阻止被动关闭窗口
        /// <summary>
        /// A double click (ClickCount 2) on the title border toggles maximize, but only for
        /// resizable windows.
        /// </summary>
        protected virtual void TitlePanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (this.ResizeMode == System.Windows.ResizeMode.CanResize || this.ResizeMode == System.Windows.ResizeMode.CanResizeWithGrip)
                {
                    BtnMax_Click(null, null);
                }
            }
        }

        /// <summary>
        /// 相应关闭命令
        /// </summary>
        protected virtual void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 最大化
        /// </summary>
        private void BtnMax_Click(object sender, RoutedEventArgs e)
        {
            // Toggles only between Normal and Maximized; a minimized window is left as it is.
            if (this.WindowState == WindowState.Normal)
            {
                WindowState = System.Windows.WindowState.Maximized;
            }
            else if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                WindowState = System.Windows.WindowState.Normal;
            }
        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void BtnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        #endregion

        #region 控制窗口打开与关闭

        /// <summary>
        /// Calls Window.ShowDialog directly, with no owner lookup, no overlay and no DialogHelper.
        /// </summary>
        public void ShowDialogForPPT()
        {
            base.ShowDialog();
        }

        /// <summary>
        /// 使用TWindow的ShowDialog
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="isNeedOwner"></param>
        public void ShowDialog(DependencyObject owner = null, bool isNeedOwner = true)
        {
            // An owner is chosen only when none is set yet and isNeedOwner is true. An explicit
            // owner is used only if its host window is visible; otherwise the most recently shown
            // TWindow whose CanShowBusy is true is used; failing that, a visible main window other
            // than this one. For example, if windows A and then B were shown, a call with no
            // arguments makes B the owner.
            if (isNeedOwner && this.Owner == null)
            {
                if (owner == null)
                {
                    // Despite the variable name, LastOrDefault takes the newest entry in the list,
                    // not the first.
                    var firstWin = AllOpenedWindow.LastOrDefault(r => r.CanShowBusy);
                    if (firstWin != null)
                    {
                        this.Owner = firstWin;
                    }
                    else
                    {
                        if (this != Application.Current.MainWindow && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                        {
                            this.Owner = Application.Current.MainWindow;
                        }
                    }
                }
                else
                {
                    // Window.GetWindow accepts any element and returns the window hosting it, so a
                    // control inside a window can be passed as owner.
                    var w = Window.GetWindow(owner);
                    if (w != null && w.IsVisible)
                    {
                        this.Owner = w;
                    }
                }
            }
            // The overlay goes up on the owner before the dialog is shown, and the Closed and
            // IsVisibleChanged handlers take it down again.
            if (this.Owner != null)
            {
                SetModal(true);
            }

            DialogHelper.ShowDialog(this.Owner, this);
        }

        /// <summary>
        /// 存储对话框返回值
        /// </summary>
        public bool? DialogResult { get; set; }

        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <returns>返回对话框结果</returns>
        public bool? BaseShowDialog()
        {
            // Returns this class's DialogResult property, which the dialog's code must set; the
            // value returned by Window.ShowDialog is discarded.
            base.ShowDialog();
            return DialogResult;
        }

        /// <summary>
        /// 设置窗体置于前部
        /// </summary>
        public void BringToFront()
        {
            // Setting Topmost and then clearing it raises the window above others in the z-order
            // without leaving it pinned on top.
            this.Topmost = true;
            this.Topmost = false;
        }

        /// <summary>
        /// 设置父窗口为模式窗口
        /// </summary>
        /// <param name="isModal"></param>
        public void SetModal(bool isModal)
        {
            //由于每次在没有Owner的情形下显示消息框时都会自动更新MainWindow的模式设置
            //所以这里要对这种情形进行判断
            if (IsSupportModalShow && this.Owner != null && this.Owner is TWindow)
            {
                (this.Owner as TWindow).IsModalShow = isModal;
            }
        }


        /// <summary>
        /// 设置与获取模式显示
        /// </summary>
        public bool IsModalShow
        {
            get
            {
                // Modal state is not stored separately; it is read from the overlay's visibility,
                // so before the template is applied it is always false.
                return ModalPanel != null && ModalPanel.Visibility == Visibility.Visible;
            }
            set
            {
                if (ModalPanel != null)
                {
                    ModalPanel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 相应可见属性变化命令
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Keeps AllOpenedWindow in step with visibility and skips duplicates, so showing a
            // window again after Hide appends it once at the end.
            if (this.IsVisible)
            {
                if (!AllOpenedWindow.Contains(this))
                {
                    AllOpenedWindow.Add(this);
                }
            }
            else
            {
                if (AllOpenedWindow.Contains(this))
                {
                    AllOpenedWindow.Remove(this);
                }
                // Any window that becomes hidden, by closing or by Hide, releases its owner's
                // overlay.
                SetModal(false);
            }
        }

        #endregion

        /// <summary>
        /// 操作按钮
        /// </summary>
        public static readonly DependencyProperty ToolbarContentProperty =
            DependencyProperty.Register("ToolbarContent", typeof(object), typeof(TWindow), null);

        /// <summary>
        /// 窗体是否换皮肤
        /// </summary>
        public static readonly DependencyProperty GuidVisibilityProperty =
            DependencyProperty.Register("GuidVisibility", typeof(Visibility), typeof(TWindow), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// 标题栏上内容的外边距
        /// </summary>
        public static readonly DependencyProperty HeaderMarginProperty =
            DependencyProperty.Register("HeaderMargin", typeof(Thickness), typeof(TWindow), new PropertyMetadata(new Thickness(5, 0, 0, 0)));

        /// <summary>
        /// 窗体Header栏
        /// </summary>
        public static readonly DependencyProperty HeaderVisibilityProperty =
            DependencyProperty.Register("HeaderVisibility", typeof(Visibility), typeof(TWindow), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// windows的背景等待状态
        /// </summary>
        public static readonly DependencyProperty BusyIndicatorOffsetProperty =
            DependencyProperty.Register("BusyIndicatorOffset", typeof(Thickness), typeof(TWindow), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// 全局遮罩效果
        /// </summary>
        public static readonly DependencyProperty BackgroundEffectProperty =
            DependencyProperty.Register("BackgroundEffect", typeof(Effect), typeof(TWindow), new PropertyMetadata(null));

        /// <summary>
        /// 窗体的头部颜色
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(TWindow), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(61, 150, 210))));

        /// <summary>
        /// windows活动状态
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(TWindow), new PropertyMetadata(false, new PropertyChangedCallback((s, e) =>
            {
                if (e.NewValue != e.OldValue)
                {
                    TWindow window = s as TWindow;

                    // The value is pushed on only when the template supplies an indicator and
                    // CanShowBusy is true; otherwise IsBusyChanged is not raised either.
                    if (window.BusyIndicator != null && window.CanShowBusy)
                    {
                        window.BusyIndicator.IsBusy = window.IsBusy;

                        if (!window.IsBusy)
                        {
                            // When busy ends, the text goes back to the registered default
                            // message, so a custom message set for one operation does not linger
                            // into the next.
                            window.BusyContent = BusyContentProperty.DefaultMetadata.DefaultValue;
                        }
                        if (window.IsBusyChanged != null)
                        {
                            window.IsBusyChanged(window.IsBusy);
                        }
                    }

                }
            })));

        /// <summary>
        /// BusyIndicator的依附元素
        /// </summary>
        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register("BusyContent", typeof(object), typeof(TWindow), new PropertyMetadata("正在加载，请稍候..."));

        /// <summary>
        /// 窗体边框大小
        /// </summary>
        public static readonly DependencyProperty BorderThickness2Property =
            DependencyProperty.Register("BorderThickness2", typeof(Thickness), typeof(TWindow), new PropertyMetadata(new Thickness(1)));

        #region 装载内部函数
        /// <summary>
        /// Set in OnApplyTemplate and null until then. Both the IsBusy callback and
        /// SetBusyIndicatorStyle check it before use.
        /// </summary>
        private TBusyIndicator BusyIndicator = null;

        /// <summary>
        /// 顶部覆盖元素
        /// </summary>
        public Border ModalPanel;

        private Button BtnMin = null;

        private Button BtnMax = null;

        private Button BtnClose = null;

        public object ToolbarContent
        {
            get { return GetValue(ToolbarContentProperty); }
            set { SetValue(ToolbarContentProperty, value); }
        }

        /// <summary>
        /// 窗体是否换皮肤
        /// </summary>
        public Visibility GuidVisibility
        {
            get { return (Visibility)GetValue(GuidVisibilityProperty); }
            set { SetValue(GuidVisibilityProperty, value); }
        }

        /// <summary>
        /// 标题栏上内容的外边距
        /// </summary>
        public Thickness HeaderMargin
        {
            get { return (Thickness)GetValue(HeaderMarginProperty); }
            set { SetValue(HeaderMarginProperty, value); }
        }

        /// <summary>
        /// 窗体Header栏
        /// </summary>
        public Visibility HeaderVisibility
        {
            get { return (Visibility)GetValue(HeaderVisibilityProperty); }
            set { SetValue(HeaderVisibilityProperty, value); }
        }

        /// <summary>
        /// windows的背景等待状态
        /// </summary>
        public Thickness BusyIndicatorOffset
        {
            get { return (Thickness)GetValue(BusyIndicatorOffsetProperty); }
            set { SetValue(BusyIndicatorOffsetProperty, value); }
        }

        /// <summary>
        /// 全局遮罩效果
        /// </summary>
        public Effect BackgroundEffect
        {
            get { return (Effect)GetValue(BackgroundEffectProperty); }
            set { SetValue(BackgroundEffectProperty, value); }
        }

        /// <summary>
        /// 窗体的头部颜色
        /// </summary>
        public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        /// <summary>
        /// windows活动状态
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        /// <summary>
        /// BusyIndicator的依附元素
        /// </summary>
        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }
        /// <summary>
        /// 窗体边框大小
        /// </summary>
        public Thickness BorderThickness2
        {
            get { return (Thickness)GetValue(BorderThickness2Property); }
            set { SetValue(BorderThickness2Property, value); }
        }
        #endregion

        /// <summary>
        /// Hides Window.Activate, calling it and dropping its bool result, so callers through a
        /// TWindow reference get no return value.
        /// </summary>
        public void Activate()
        {
            base.Activate();

        }
        #region IWindow
        /// <summary>
        /// The initial true is replaced by false in the constructor.
        /// </summary>
        bool _IsSupportModalShow = true;

        /// <summary>
        /// Lets interface consumers reach this window as a DependencyObject, for example as the
        /// owner argument of ShowDialog.
        /// </summary>
        public DependencyObject SelfDependencyObject { get { return this; } }

        /// <summary>
        /// 模式窗口
        /// </summary>
        public bool IsSupportModalShow
        {
            get { return _IsSupportModalShow; }
            set { _IsSupportModalShow = value; }
        }

        /// <summary>
        /// 设置约束条件
        /// </summary>
        public void SetMarginOffset(ThicknessAgent tAgent)
        {
            // A null agent is ignored; otherwise its Thinkness value becomes the busy indicator
            // offset.
            if (tAgent != null)
            {
                BusyIndicatorOffset = tAgent.Thinkness;
            }
        }



        /// <summary>
        /// 设置约束条件
        /// </summary>
        public virtual bool CanShowBusy
        {
            // Subclasses that return false are never picked as default dialog owners and do not
            // pass IsBusy on to their indicator.
            get { return true; }
        }

        #endregion

        #region 自己加的
        /// <summary>
        /// 设置自定义样式
        /// </summary>
        public void SetBusyIndicatorStyle(object name = null)
        {
            if (BusyIndicator != null)
            {
                // The name is used as a resource key through a dynamic reference, so the style
                // changes later if the resource does. Passing null removes the local style so the
                // implicit or default style applies. Before the template is applied, the call does
                // nothing.
                if (name != null)
                    this.BusyIndicator.SetResourceReference(FrameworkElement.StyleProperty, name);
                else
                    this.BusyIndicator.ClearValue(FrameworkElement.StyleProperty);
            }
        }

        void TWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Gives an IViewModel data context a back reference to this window. A previous view
            // model's View is not reset when the context is replaced.
            if (this.DataContext is IViewModel)
            {
                (this.DataContext as IViewModel).View = this;
            }
        }
        #endregion

        #region IWindow成员

        /// <summary>
        /// These explicit members pass the interface calls on to the matching Window members, so
        /// code holding only IWindow or IWindowBase works with the real window.
        /// </summary>
        Dispatcher IWindow.Dispatcher
        {
            get { return this.Dispatcher; }
        }

        /// <summary>
        /// Handlers are attached straight to Window.Closed, so they run along with TWindow_Closed
        /// and in the order in which they were attached.
        /// </summary>
        event EventHandler IWindow.Closed
        {
            add
            {
               this.Closed += value;
            }
            remove
            {
                this.Closed -= value;
            }
        }

        void IWindowBase.Close()
        {
            this.Close();
        }

        void IWindowBase.Show()
        {
            this.Show();
        }

        System.Windows.Media.ImageSource IWindowBase.Icon
        {
            get
            {
                return this.Icon;
            }
            set
            {
                this.Icon = value;
            }
        }

        #endregion
        
    }
}
