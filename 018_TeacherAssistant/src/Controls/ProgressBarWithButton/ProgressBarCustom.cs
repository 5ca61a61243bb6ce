/*
 * A templated progress control that shows a bar, a value area and Pause, Start and Cancel buttons,
 * and reports button clicks as bubbling routed events. Property-change callbacks push new values
 * into the template parts. The layout, tooltip and state callbacks do nothing until
 * OnApplyTemplate has found the parts and set isApply; it then replays the current ProgressType,
 * ProgressTextType and State in that order. InitProgressType picks which parts are visible, and
 * SetUI then adjusts the text blocks and the Start/Pause pair for the task state. The click
 * handlers raise their event and make the same kind of adjustment locally without changing State.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.NetTask;

namespace TeacherAssistant.Controls.ProgressBarWithButton
{
    public class ProgressBarCustom : Control
    {
        #region 依赖属性
        /// <summary>
        /// 是否显示进度条的过程控件
        /// </summary>
        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(ProgressBarCustom), new PropertyMetadata(false, IsIndeterminatePropertyCallBack));
        public bool IsIndeterminate
        {
            get { return (bool)GetValue(IsIndeterminateProperty); }
            set { SetValue(IsIndeterminateProperty, value); }
        }
        /// <summary>
        /// Forwards the new value straight to the inner ProgressBar once the template is applied.
        /// Before that, pb is null and OnApplyTemplate copies the property over instead.
        /// InitProgressType also writes this property, so a value set by the owner is replaced
        /// whenever the layout is applied.
        /// </summary>
        private static void IsIndeterminatePropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e) 
        {
            ProgressBarCustom pbc = d as ProgressBarCustom;
            if(pbc.pb != null)
                pbc.pb.IsIndeterminate = Convert.ToBoolean(e.NewValue);
        }


        /// <summary>
        /// 进度条类型
        /// </summary>
        public static readonly DependencyProperty ProgressTypeProperty =
            DependencyProperty.Register("ProgressType", typeof(ProgressType), typeof(ProgressBarCustom), new PropertyMetadata(ProgressType.None, ProgressTypePropertyCallBack));
        public ProgressType ProgressType
        {
            get { return (ProgressType)GetValue(ProgressTypeProperty); }
            set { SetValue(ProgressTypeProperty, value); }
        }
        /// <summary>
        /// Only re-applies part visibility and does not call SetUI. After a layout change, the
        /// Start/Pause pair shows that layout's defaults until State next changes.
        /// </summary>
        private static void ProgressTypePropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e) 
        {
            ProgressBarCustom pbc = d as ProgressBarCustom;
            pbc.InitProgressType((ProgressType)e.NewValue);
        }

        /// <summary>
        /// 进度条文字类型
        /// </summary>
        public static readonly DependencyProperty ProgressTextTypeProperty =
              DependencyProperty.Register("ProgressTextType", typeof(ProgressTextType), typeof(ProgressBarCustom), new PropertyMetadata(ProgressTextType.None, ProgressTextTypePropertyCallBack));
        public ProgressTextType ProgressTextType
        {
            get { return (ProgressTextType)GetValue(ProgressTextTypeProperty); }
            set { SetValue(ProgressTextTypeProperty, value); }
        }
        /// <summary>
        /// Updates only the three button tooltips, and does nothing before the template is applied.
        /// </summary>
        private static void ProgressTextTypePropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e) 
        {
            ProgressBarCustom pbc = d as ProgressBarCustom;
            pbc.InitProgressTextType((ProgressTextType)e.NewValue);
        }

        /// <summary>
        /// 状态
        /// </summary>
        public static readonly DependencyProperty StateProperty =
              DependencyProperty.Register("State", typeof(TaskState), typeof(ProgressBarCustom), new PropertyMetadata(TaskState.InTransit, StateChangedCallBack));
        /// <summary>
        /// Defaults to InTransit, so an untouched control in the full layout shows the normal text
        /// and the Pause button with Start hidden.
        /// </summary>
        public TaskState State
        {
            get { return (TaskState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// 值
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(ProgressBarCustom), new PropertyMetadata(0, ValuePropertyCallBack));
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set {SetValue(ValueProperty, value);}
        }
        /// <summary>
        /// Converts the int to a double for ProgressBar.Value, so 42 becomes 42.0. Nothing is
        /// clamped here; the inner bar, as a RangeBase, coerces the value into its own Minimum to
        /// Maximum range.
        /// </summary>
        private static void ValuePropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProgressBarCustom pbc = d as ProgressBarCustom;
            if (pbc.pb != null)
                pbc.pb.Value = Convert.ToDouble(e.NewValue);
        }

        /// <summary>
        /// 进度条高度
        /// </summary>
        public static readonly DependencyProperty ProgressBarHeightProperty =
            DependencyProperty.Register("ProgressBarHeight", typeof(double), typeof(ProgressBarCustom), new PropertyMetadata(8.0));
        /// <summary>
        /// Has no change callback, and no code in this class reads it.
        /// </summary>
        public double ProgressBarHeight
        {
            get { return (double)GetValue(ProgressBarHeightProperty); }
            set {SetValue(ProgressBarHeightProperty, value);}
        }
      

        #endregion 依赖属性

        #region 模版控件

        /// <summary>
        /// Template parts stay null until OnApplyTemplate looks them up. GetTemplateChild with as
        /// leaves a part null when the template lacks it or it has another type.
        /// </summary>
        Grid GridValue;

        Button ButtonPause;
        Button ButtonStart;
        Button ButtonCancle;

        ProgressBar pb;

        TextBlock TBNormal;
        TextBlock TBPause;
        TextBlock TBCancel;

        /// <summary>
        /// Set once OnApplyTemplate has fetched the parts. InitProgressType, InitProgressTextType
        /// and SetUI return early while it is false, because they write to those parts.
        /// </summary>
        bool isApply = false;

        #endregion 模版控件

        #region 构造

        static ProgressBarCustom()
        {
            // Makes the control take its template from the style keyed by its own type rather than
            // by Control, which is what supplies the PART_ named children.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressBarCustom), new FrameworkPropertyMetadata(typeof(ProgressBarCustom)));
        }
        public ProgressBarCustom() 
        {
        }

        #endregion

        /// <summary>
        /// 初始化模版控件
        /// </summary>
        public override void OnApplyTemplate()
        {
            GridValue = GetTemplateChild("PART_GridValue") as Grid;

            ButtonPause = GetTemplateChild("PART_ButtonPause") as Button;
            // Removing the handler before adding it keeps a single subscription when the template
            // is applied again with the same button instance.
            if (ButtonPause != null) { ButtonPause.Click -= ButtonPause_Click; ButtonPause.Click += ButtonPause_Click; }

            ButtonStart = GetTemplateChild("PART_ButtonStart") as Button;
            if (ButtonStart != null) { ButtonStart.Click -= ButtonStart_Click; ButtonStart.Click += ButtonStart_Click; }

            ButtonCancle = GetTemplateChild("PART_ButtonCancle") as Button;
            if (ButtonCancle != null) { ButtonCancle.Click -= ButtonCancle_Click; ButtonCancle.Click += ButtonCancle_Click; }

            pb = GetTemplateChild("PART_pb") as ProgressBar;
            if(pb != null)
            {
                // Value and IsIndeterminate may have been set before the template existed, when
                // their callbacks skipped the missing bar, so they are copied here.
                pb.Value = Convert.ToDouble(Value);
                pb.IsIndeterminate = IsIndeterminate;
            }

            TBNormal = GetTemplateChild("PART_TBNormal") as TextBlock;
            TBPause = GetTemplateChild("PART_TBPause") as TextBlock;
            TBCancel = GetTemplateChild("PART_TBCancel") as TextBlock;

            // isApply must be set before the three calls below, which return early while it is
            // false. InitProgressType runs before SetUI because SetUI refines the visibilities the
            // layout has just set; in the reverse order the layout defaults would overwrite the
            // state's buttons.
            isApply = true;
            InitProgressType(this.ProgressType);
            InitProgressTextType(this.ProgressTextType);
            SetUI(State);
        }

        #region 路由事件

        /// <summary>
        /// The three click events bubble from this control up through its ancestors. A parent can
        /// therefore handle clicks from many progress controls with a single handler.
        /// </summary>
        public event RoutedEventHandler ButtonStartClick
        {
            add { this.AddHandler(ButtonStartClickEvent, value); }
            remove { this.RemoveHandler(ButtonStartClickEvent, value); }
        }

        public event RoutedEventHandler ButtonPauseClick
        {
            add { this.AddHandler(ButtonPauseClickEvent, value); }
            remove { this.RemoveHandler(ButtonPauseClickEvent, value); }
        }

        public event RoutedEventHandler ButtonCancelClick
        {
            add { this.AddHandler(ButtonCancelClickEvent, value); }
            remove { this.RemoveHandler(ButtonCancelClickEvent, value); }
        }

        public static readonly RoutedEvent ButtonStartClickEvent =
    EventManager.RegisterRoutedEvent("ButtonStartClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressBarCustom));
        public static readonly RoutedEvent ButtonPauseClickEvent =
    EventManager.RegisterRoutedEvent("ButtonPauseClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressBarCustom));
        public static readonly RoutedEvent ButtonCancelClickEvent =
    EventManager.RegisterRoutedEvent("ButtonCancelClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressBarCustom));

        private void RaiseButtonStartClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ButtonStartClickEvent);
            this.RaiseEvent(newEventArgs);
        }

        private void RaiseButtonPauseClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ButtonPauseClickEvent);
            this.RaiseEvent(newEventArgs);
        }

        private void RaiseButtonCancelClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ButtonCancelClickEvent);
            this.RaiseEvent(newEventArgs);
        }

        #endregion 路由事件

        #region 属性改变时回调处理控件显示

        /// <summary>
        /// 状态改变回掉
        /// </summary>
        /// <param name="d">控件依赖对象</param>
        /// <param name="e">EventArgs</param>
        private static void StateChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Reruns SetUI on every State change. Before the template is applied, SetUI returns
            // early and OnApplyTemplate applies the current State later.
            ProgressBarCustom pbc = d as ProgressBarCustom;
            pbc.SetUI((TaskState)e.NewValue);
        }

        /// <summary>
        /// 设置进度条显示类型
        /// </summary>
        /// <param name="state"></param>
        private void InitProgressType(ProgressType state)
        {
            if (!isApply)
                return;

            // Reset first so that only Bar_Auto leaves the bar indeterminate. Writing through the
            // property also forwards the value to the inner ProgressBar via its callback.
            IsIndeterminate = false;
            switch (state)
            {
                // None shares the full layout: the value area, Pause and Cancel are shown, and
                // Start stays hidden until a pause.
                case ProgressType.None:
                case ProgressType.Bar_Value_Button:
                    GridValue.Visibility = Visibility.Visible;
                    ButtonPause.Visibility = Visibility.Visible;
                    ButtonStart.Visibility = Visibility.Hidden;
                    ButtonCancle.Visibility = Visibility.Visible;
                    break;
                case ProgressType.Bar:
                    GridValue.Visibility = Visibility.Hidden;
                    ButtonPause.Visibility = Visibility.Hidden;
                    ButtonStart.Visibility = Visibility.Hidden;
                    ButtonCancle.Visibility = Visibility.Hidden;
                    break;
                case ProgressType.Bar_Value:
                    GridValue.Visibility = Visibility.Visible;
                    ButtonPause.Visibility = Visibility.Hidden;
                    ButtonStart.Visibility = Visibility.Hidden;
                    ButtonCancle.Visibility = Visibility.Hidden;
                    break;
                case ProgressType.Bar_Auto:
                    GridValue.Visibility = Visibility.Hidden;
                    ButtonPause.Visibility = Visibility.Hidden;
                    ButtonStart.Visibility = Visibility.Hidden;
                    ButtonCancle.Visibility = Visibility.Hidden;
                    IsIndeterminate = true;
                    break;
                case ProgressType.Value_Button:
                    // This is the only case that changes the inner bar's visibility.
                    pb.Visibility = Visibility.Hidden;
                    GridValue.Visibility = Visibility.Visible;
                    ButtonPause.Visibility = Visibility.Visible;
                    ButtonStart.Visibility = Visibility.Hidden;
                    ButtonCancle.Visibility = Visibility.Visible;
                    break;
                case ProgressType.Bar_Button:
                    GridValue.Visibility = Visibility.Hidden;
                    ButtonPause.Visibility = Visibility.Visible;
                    ButtonStart.Visibility = Visibility.Hidden;
                    ButtonCancle.Visibility = Visibility.Visible;
                    break;
                // Any other value leaves every part as it was.
                default:
                    break;
            }

        }

        /// <summary>
        /// 设置进度条文字类型
        /// </summary>
        /// <param name="state"></param>
        private void InitProgressTextType(ProgressTextType state)
        {
            if (!isApply)
                return;

            switch (state)
            {
                // None shares the download tooltips.
                case ProgressTextType.None:
                case ProgressTextType.DownLoad:
                    ButtonStart.ToolTip = "继续下载";
                    ButtonPause.ToolTip = "暂停下载";
                    ButtonCancle.ToolTip = "取消下载";
                    break;
                case ProgressTextType.Export:
                    ButtonStart.ToolTip = "继续导出";
                    ButtonPause.ToolTip = "暂停导出";
                    ButtonCancle.ToolTip = "取消导出";
                    break;
                case ProgressTextType.Sync:
                    ButtonStart.ToolTip = "继续同步";
                    ButtonPause.ToolTip = "暂停同步";
                    ButtonCancle.ToolTip = "取消同步";
                    break;
                case ProgressTextType.Upload:
                    ButtonStart.ToolTip = "继续上传";
                    ButtonPause.ToolTip = "暂停上传";
                    ButtonCancle.ToolTip = "取消上传";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据任务状态设置进度条样式
        /// </summary>
        /// <param name="state"></param>
        private void SetUI(TaskState state)
        {
            if (!isApply)
                return;

            // All three texts are hidden first, so at most one of them is visible when this method
            // finishes.
            if (TBNormal != null)
                TBNormal.Visibility = Visibility.Hidden;
            if (TBPause != null)
                TBPause.Visibility = Visibility.Hidden;
            if (TBCancel != null)
                TBCancel.Visibility = Visibility.Hidden;

            // Only the full layout swaps Pause and Start. In the other layouts InTransit hides
            // Start and shows Pause again only in the Bar_Button and Value_Button layouts.
            if (this.ProgressType == ProgressType.Bar_Value_Button || this.ProgressType == ProgressType.None)
            {
                switch (state)
                {
                    case TaskState.InTransit:
                        if (TBNormal != null)
                            TBNormal.Visibility = Visibility.Visible;
                        ButtonPause.Visibility = Visibility.Visible;
                        ButtonStart.Visibility = Visibility.Hidden;
                        break;
                    case TaskState.ChangedPause:
                        // Falls back to the normal text when the template has no pause text; the
                        // cancel case below does the same.
                        if (TBPause != null)
                            TBPause.Visibility = Visibility.Visible;
                        else if (TBNormal != null)
                            TBNormal.Visibility = Visibility.Visible;

                        ButtonPause.Visibility = Visibility.Hidden;
                        ButtonStart.Visibility = Visibility.Visible;
                        break;
                    case TaskState.ChangedCanceled:
                        if (TBCancel != null)
                            TBCancel.Visibility = Visibility.Visible;
                        else if (TBNormal != null)
                            TBNormal.Visibility = Visibility.Visible;

                        ButtonPause.Visibility = Visibility.Hidden;
                        ButtonStart.Visibility = Visibility.Visible;
                        break;
                    default:
                        break;
                }
            }
            else 
            {
                switch (state)
                {
                    case TaskState.InTransit:
                        if (TBNormal != null)
                            TBNormal.Visibility = Visibility.Visible;
                        // For Bar, Bar_Value and Bar_Auto, Pause is left as it was, which
                        // InitProgressType set to hidden. Only the two button layouts show it
                        // again here.
                        if (this.ProgressType == ProgressType.Bar_Button || this.ProgressType == ProgressType.Value_Button)
                            ButtonPause.Visibility = Visibility.Visible;
                        ButtonStart.Visibility = Visibility.Hidden;
                        break;
                    case TaskState.ChangedPause:
                        if (TBPause != null)
                            TBPause.Visibility = Visibility.Visible;
                        else if (TBNormal != null)
                            TBNormal.Visibility = Visibility.Visible;

                        ButtonPause.Visibility = Visibility.Hidden;
                        if (this.ProgressType == ProgressType.Bar_Button || this.ProgressType == ProgressType.Value_Button)
                            ButtonStart.Visibility = Visibility.Visible;
                        break;
                    case TaskState.ChangedCanceled:
                        if (TBCancel != null)
                            TBCancel.Visibility = Visibility.Visible;
                        else if (TBNormal != null)
                            TBNormal.Visibility = Visibility.Visible;

                        // Unlike the pause case, cancel shows Start in every layout, including
                        // those whose InitProgressType hid all the buttons.
                        ButtonPause.Visibility = Visibility.Hidden;
                        ButtonStart.Visibility = Visibility.Visible;
                        break;
                    default:
                        break;
                }
            
            }
        }

        /// <summary>
        /// 继续按钮click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonStart_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised first, and its handlers run synchronously. If a handler changes
            // State, the visibilities set below replace those that SetUI just produced. State
            // itself is not changed by this handler.
            RaiseButtonStartClickEvent();
            if (TBNormal != null)
                TBNormal.Visibility = Visibility.Visible;
            if (TBPause != null)
                TBPause.Visibility = Visibility.Hidden;
            if (TBCancel != null)
                TBCancel.Visibility = Visibility.Hidden;
            if (this.ProgressType == ProgressType.Bar_Value_Button || this.ProgressType == ProgressType.None)
            {
                ButtonStart.Visibility = Visibility.Hidden;
                ButtonPause.Visibility = Visibility.Visible;
            }
            else 
            {
                // Outside the full layout, Pause is not shown again here. It returns only through
                // SetUI when State becomes InTransit in the Bar_Button or Value_Button layout.
                ButtonStart.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 暂停按钮click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonPause_Click(object sender, RoutedEventArgs e)
        {
            RaiseButtonPauseClickEvent();
            // The text switches to the pause text, or back to the normal text when the template
            // has none.
            if (TBNormal != null)
                TBNormal.Visibility = Visibility.Hidden;
            if (TBPause != null)
                TBPause.Visibility = Visibility.Visible;
            else if (TBNormal != null)
                TBNormal.Visibility = Visibility.Visible;
            if (TBCancel != null)
                TBCancel.Visibility = Visibility.Hidden;
            // Only the full layout swaps to the Start button here; other layouts keep their
            // buttons until State changes.
            if (this.ProgressType == ProgressType.Bar_Value_Button || this.ProgressType == ProgressType.None)
            {
                ButtonStart.Visibility = Visibility.Visible;
                ButtonPause.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 取消按钮click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancle_Click(object sender, RoutedEventArgs e)
        {
            // Only reports the click. The control's look changes only when the owner sets State to
            // ChangedCanceled, which makes SetUI show the cancel text and the Start button.
            RaiseButtonCancelClickEvent();
        }

        #endregion
    }
}
