/*
 * Implements a video trimming bar: two handle sliders mark a cut's start and end, a third slider
 * shows the playback position, and integer values in Minimum..Maximum map onto TotalDuration.
 * Dragging a handle runs its PreviewMouse handlers, which keep the cut at least 5 seconds long and
 * update StartValue or EndValue. They also recompute the StartRect/EndRect split in ClipSilder,
 * restyle the sliders and write the handle's time into its Tag. The isDrag flag and TempValue are
 * shared by all handlers: mouse-down sets isDrag, move handlers act only while it is set, and
 * mouse-up uses TempValue to keep DstValue inside the cut. Hosts observe changes through the
 * public Action fields and CutErroHandle.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Quanevel.Common.Controls.VideoPlayer
{
    /// <summary>
    /// DoubleSliderNew.xaml 的交互逻辑
    /// </summary>
    public partial class DoubleSliderNew : TUserControl
    {
        /// <summary>
        /// Raised with a boxed bool as sender: true when a drag hit the 5-second limit and was
        /// stopped or clamped, false when a drag step stayed within it; the event args are always
        /// null.
        /// </summary>
        public event EventHandler CutErroHandle;
        /// <summary>
        /// These statics supply the defaults of the dependency properties below; _max is also the
        /// value EndValue starts at.
        /// </summary>
        private static int _width = 150;
        private static int _height = 50;
        private static int _min = 0;
        private static int _max = 1000;
        private static double _freq = 1;

        /// <summary>
        /// Holds the left part of the bar, up to the midpoint of the cut; ClipSilder is the only
        /// code here that writes it and EndRect.
        /// </summary>
        private Rect StartRect
        {
            get { return (Rect)GetValue(StartRectProperty); }
            set { SetValue(StartRectProperty, value); }
        }

        private Rect EndRect
        {
            get { return (Rect)GetValue(EndRectProperty); }
            set { SetValue(EndRectProperty, value); }
        }

        private static readonly DependencyProperty StartRectProperty = DependencyProperty.Register("StartRect", typeof(Rect), typeof(DoubleSliderNew));
        private static readonly DependencyProperty EndRectProperty = DependencyProperty.Register("EndRect", typeof(Rect), typeof(DoubleSliderNew));
        public static readonly DependencyProperty SliderTickFrequencyProperty = DependencyProperty.Register("SliderTickFrequency", typeof(double), typeof(DoubleSliderNew), new PropertyMetadata(_freq));
        public static readonly DependencyProperty SilderHeightProperty = DependencyProperty.Register("SilderHeight", typeof(int), typeof(DoubleSliderNew), new PropertyMetadata(_height));
        public static readonly DependencyProperty SilderWidthProperty = DependencyProperty.Register("SliderWidth", typeof(int), typeof(DoubleSliderNew), new PropertyMetadata(_width));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(DoubleSliderNew), new PropertyMetadata(_min));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(DoubleSliderNew), new PropertyMetadata(_max));
        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register("StartValue", typeof(int), typeof(DoubleSliderNew), new PropertyMetadata(_min));
        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register("EndValue", typeof(int), typeof(DoubleSliderNew), new PropertyMetadata(_max));
        public static readonly DependencyProperty DstValueProperty = DependencyProperty.Register("DstValue", typeof(int), typeof(DoubleSliderNew), new PropertyMetadata(_min));
        /// <summary>
        /// Registered without metadata, so TotalDuration defaults to TimeSpan.Zero; with that
        /// default every computed time is zero, and the move handlers treat the clip as too short
        /// to cut.
        /// </summary>
        public static readonly DependencyProperty TotalDurationProperty = DependencyProperty.Register("TotalDuration", typeof(TimeSpan), typeof(DoubleSliderNew), (PropertyMetadata)null);

        public DoubleSliderNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 刷新滑块
        /// </summary>
        public Action DoubleSliderValueChanged;

        /// <summary>
        /// 是否允许拖拽
        /// </summary>
        public bool isDrag = false;

        public double SliderTickFrequency
        {
            get { return (double)GetValue(SliderTickFrequencyProperty); }
            set
            {
                SetValue(SliderTickFrequencyProperty, value);
            }
        }

        /// <summary>
        /// 滑块高度
        /// </summary>
        public int SilderHeight
        {
            get { return (int)GetValue(SilderHeightProperty); }
            set
            {
                SetValue(SilderHeightProperty, value);
            }
        }

        /// <summary>
        /// 滑块的总长度
        /// </summary>
        public int SliderWidth
        {
            get { return (int)GetValue(SilderWidthProperty); }
            set
            {
                SetValue(SilderWidthProperty, value);
            }
        }

        /// <summary>
        /// 滑块的最小值
        /// </summary>
        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        /// <summary>
        /// 滑块的最大值
        /// </summary>
        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        /// <summary>
        /// 设置滑块起始值
        /// </summary>
        public int StartValue
        {
            get { return (int)GetValue(StartValueProperty); }
            set
            {
                SetValue(StartValueProperty, value);
            }
        }

        /// <summary>
        /// 设置滑块的终点值
        /// </summary>
        public int EndValue
        {
            get { return (int)GetValue(EndValueProperty); }
            set
            {
                SetValue(EndValueProperty, value);
            }
        }

        /// <summary>
        /// 设置播放进度动态变化
        /// </summary>
        public int DstValue
        {
            get
            {
                return (int)GetValue(DstValueProperty);
            }
            // Only assignments through this wrapper move and relabel tb_now; WPF bindings and
            // direct SetValue calls bypass CLR wrappers, so they change the value without updating
            // the label.
            set
            {
                SetValue(DstValueProperty, value);
                if (tb_now != null)
                {
                    // Example: Maximum 1000, SliderWidth 150, DstValue 200 gives 30; since 400 <
                    // 1000 the label shifts a further 60, to 90. With a 60-second TotalDuration, t
                    // is 12000 ms and the text reads 00:12:00 as minutes, seconds and hundredths.
                    double left = DstValue / (double)Maximum * SliderWidth;
                    if (DstValue * 2 < Maximum)
                    {
                        left += 60;
                    }
                    tb_now.Margin = new Thickness(left, 0, 0, 0);
                    int t = (int)(DstValue / (double)Maximum * TotalDuration.TotalMilliseconds);
                    // A negative t, from a negative DstValue, leaves the previous text in place.
                    if (t >= 0)
                    {
                        tb_now.Text = new TimeSpan(0, 0, 0, 0, t).ToString("mm\\:ss\\:ff");
                    }
                }
            }
        }

        /// <summary>
        /// 视频总时长
        /// </summary>
        public TimeSpan TotalDuration
        {
            get { return (TimeSpan)GetValue(TotalDurationProperty); }
            set { SetValue(TotalDurationProperty, value); }
        }

        private void ClipSilder()
        {
            // Splits the bar at the pixel offset of the cut's midpoint: StartRect reaches 78 units
            // left of zero, and EndRect starts at the midpoint. All arithmetic is integer, so the
            // half length and the final division truncate, and Maximum equal to Minimum throws
            // DivideByZeroException.
            int length = EndValue - StartValue;
            int valueLen = Maximum - Minimum;
            // Example: width 150, range 0..1000, start 200, end 600: length 400, half 200,
            // 150*400/1000 = 60, giving StartRect (-78,0,138,height) and EndRect
            // (60,0,228,height).
            double head = SliderWidth * (StartValue - Minimum + (length) / 2) / valueLen;
            StartRect = new Rect(-78, 0, head + 78, SilderHeight);
            EndRect = new Rect(head, 0, SliderWidth + 78, SilderHeight);
        }

        private void UC_Arrange_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces the SliderWidth default with the rendered width before the first split, so
            // ClipSilder maps values onto the real control size.
            SliderWidth = (int)ActualWidth;
            ClipSilder();
        }

        private void SL_Bat1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void SL_Bat2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        /// <summary>
        /// 设置滑块滑块样式
        /// </summary>
        private void SetSliderStyle()
        {
            // Returns quietly until all three template sliders exist.
            if (SL_Bat1 == null || SL_Bat2 == null || dstSlider == null)
            {
                return;
            }
            // Start handle at 0 and end handle at its Maximum means nothing is trimmed.
            // SnapsToDevicePixels doubles as a per-handle flag for "moved off its end", which the
            // DoubleSliderCanCut call reads back. FindResource throws if a style key is missing.
            if (SL_Bat1.Value == 0 && SL_Bat2.Value == SL_Bat2.Maximum)
            {
                SL_Bat1.SnapsToDevicePixels = false;
                SL_Bat2.SnapsToDevicePixels = false;
                dstSlider.Style = FindResource("Slider_CustomStyle3") as Style;

            }
            else
            {
                dstSlider.Style = FindResource("Slider_EditeStyle3") as Style;
                SL_Bat1.SnapsToDevicePixels = SL_Bat1.Value > 0;
                SL_Bat2.SnapsToDevicePixels = SL_Bat2.Value < SL_Bat2.Maximum;
            }
            //判断是否还能剪切
            if (DoubleSliderCanCut != null)
            {
                // Reports true when either handle has moved inward.
                DoubleSliderCanCut.Invoke(SL_Bat1.SnapsToDevicePixels || SL_Bat2.SnapsToDevicePixels);
            }
        }

        /// <summary>
        ///  开始剪切
        /// </summary>
        public Action<object, MouseButtonEventArgs> DoubleSliderMouseDown;

        /// <summary>
        /// 结束剪切
        /// </summary>
        public Action<object, MouseButtonEventArgs> DoubleSliderMouseUp;

        /// <summary>
        /// 拖动
        /// </summary>
        public Action<object, MouseEventArgs> DoubleSliderMouseMove;

        /// <summary>
        /// 判断是否还能剪切
        /// </summary>
        public Action<bool> DoubleSliderCanCut;

        /// <summary>
        /// Counts the slider units equal to 5 seconds of video; it keeps its value from the last
        /// drag step that computed it.
        /// </summary>
        private int minCutValue;
        /// <summary>
        /// Holds the value of whichever handle moved last; the mouse-up handlers compare it with
        /// DstValue to keep playback inside the cut.
        /// </summary>
        public int TempValue = 0;
        /// <summary>
        /// Starts a drag; isDrag is shared with the end handle and dstSlider.
        /// </summary>
        private void SL_Bat1_PreviewMouseDown_1(object sender, MouseButtonEventArgs e)
        {
            isDrag = true;
            if (DoubleSliderMouseDown != null)
            {
                DoubleSliderMouseDown(sender, e);
            }
        }

        private void SL_Bat1_PreviewMouseMove_1(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && isDrag)
            {
                //剩余剪切时长少于5s，不允许剪切
                if (TotalDuration.TotalMilliseconds <= 5000)
                {
                    Mouse.Capture(null);
                    StartValue = 0;
                    if (CutErroHandle != null)
                    {
                        CutErroHandle(true, null);
                    }
                    return;
                }
                if (TotalDuration.TotalMilliseconds != 0)
                {
                    // Example: Maximum 1000, TotalDuration 60 s: 5000*1000/60000 = 83.33, rounded
                    // to 83 units. 5000*Maximum is computed in int before the division by the
                    // double.
                    minCutValue = Convert.ToInt32(5000 * Maximum / TotalDuration.TotalMilliseconds);
                }
                // Keeps the start at least minCutValue before the end; the clamped start also
                // drags DstValue forward, and releasing capture ends the drag.
                if (SL_Bat1.Value > EndValue - minCutValue)
                {
                    StartValue = EndValue - minCutValue;
                    TempValue = StartValue;
                    if (TempValue > DstValue)
                    {
                        DstValue = TempValue;
                    }
                    if (DoubleSliderValueChanged != null)
                    {
                        DoubleSliderValueChanged.Invoke();
                    }
                    Mouse.Capture(null);
                    if (CutErroHandle != null)
                    {
                        CutErroHandle(true, null);
                    }
                }
                else
                {
                    if (CutErroHandle != null)
                    {
                        CutErroHandle(false, null);
                    }
                }
                //判断样式
                SetSliderStyle();
                // Runs on every drag step, clamped or not, so the split and the styles follow the
                // handle.
                ClipSilder();
                TempValue = StartValue;
                // The label comes from StartValue, truncated to whole ms; the hh:mm:ss.ff Tag
                // format is what DstSlider_OnPreviewMouseMove parses back with TimeSpan.Parse.
                int t = (int)(StartValue / (double)Maximum * TotalDuration.TotalMilliseconds);
                if (t >= 0)
                {
                    SL_Bat1.Tag = new TimeSpan(0, 0, 0, 0, t).ToString("hh\\:mm\\:ss\\.ff");
                }
            }
        }

        private void SL_Bat1_PreviewMouseUp_1(object sender, MouseButtonEventArgs e)
        {
            // Ends a start-handle drag; if the start passed the playback position, DstValue moves
            // up to it before hosts are notified.
            isDrag = false;
            if (TempValue > DstValue)
            {
                DstValue = TempValue;
            }
            if (DoubleSliderValueChanged != null)
            {
                DoubleSliderValueChanged.Invoke();
            }
            if (DoubleSliderMouseUp != null)
            {
                DoubleSliderMouseUp(sender, e);
            }
        }

        private void SL_Bat2_PreviewMouseDown_1(object sender, MouseButtonEventArgs e)
        {
            isDrag = true;
            if (DoubleSliderMouseDown != null)
            {
                DoubleSliderMouseDown(sender, e);
            }
        }

        private void SL_Bat2_PreviewMouseMove_1(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && isDrag)
            {
                //剩余剪切时长少于5s，不允许剪切
                if (TotalDuration.TotalMilliseconds <= 5000)
                {
                    Mouse.Capture(null);
                    // Resets the end to the literal 1000, which matches the registered default of
                    // Maximum.
                    EndValue = 1000;
                    if (CutErroHandle != null)
                    {
                        CutErroHandle(true, null);
                    }
                    return;
                }

                if (TotalDuration.TotalMilliseconds != 0)
                {
                    minCutValue = Convert.ToInt32(5000 * Maximum / TotalDuration.TotalMilliseconds);
                }
                // Too close to the start: clamp the end to StartValue + minCutValue and refresh.
                // Then call the mouse-up handler directly with a synthesized left-button event, so
                // the drag ends and DstValue is pulled back; the host callbacks receive a null
                // sender.
                if (SL_Bat2.Value < StartValue + minCutValue)
                {
                    Mouse.Capture(null);
                    EndValue = StartValue + minCutValue;
                    ShowEndValue();
                    if (CutErroHandle != null)
                    {
                        CutErroHandle(true, null);
                    }
                    SL_Bat2_PreviewMouseUp_1(null, new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left));
                    return;
                }

                if (CutErroHandle != null)
                {
                    CutErroHandle(false, null);
                }

                //判断样式
                ShowEndValue();
            }
        }

        /// <summary>
        /// Refreshes the style, the clip and the end handle's time after EndValue changed.
        /// </summary>
        private void ShowEndValue()
        {
            SetSliderStyle();
            ClipSilder();
            TempValue = EndValue;
            // Unlike the start handle, the time is rounded, not truncated, and any positive time
            // below 5000 ms is shown as 5 seconds. Example: EndValue 50, Maximum 1000 and a 60 s
            // clip give 3000 ms, displayed as 00:00:05.00.
            int t = (int)Math.Round(EndValue / (double)Maximum * TotalDuration.TotalMilliseconds, 0);
            if (t > 0)
            {
                if (t < 5000)
                {
                    t = 5000;
                }
                SL_Bat2.Tag = new TimeSpan(0, 0, 0, 0, t).ToString("hh\\:mm\\:ss\\.ff");
            }
        }

        private void SL_Bat2_PreviewMouseUp_1(object sender, MouseButtonEventArgs e)
        {
            // Ends an end-handle drag; if playback lies past the end, DstValue is pulled back to
            // it. Hosts get DoubleSliderMouseMove, then DoubleSliderMouseUp, but not
            // DoubleSliderValueChanged.
            isDrag = false;
            if (TempValue < DstValue)
            {
                DstValue = TempValue;
            }
            if (DoubleSliderMouseMove != null)
            {
                DoubleSliderMouseMove(sender, e);
            }
            if (DoubleSliderMouseUp != null)
            {
                DoubleSliderMouseUp(sender, e);
            }
        }

        private void dstSlider_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void dstSlider_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void DstSlider_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets dstSlider drags pass the isDrag check in its move handler.
            isDrag = true;
        }

        private void DstSlider_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            isDrag = false;
        }

        private void DstSlider_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && isDrag)
            {
                // Both Tags must already hold parseable time strings; a null Tag throws
                // NullReferenceException here.
                TimeSpan startTime = TimeSpan.Parse(SL_Bat1.Tag.ToString());
                TimeSpan endTime = TimeSpan.Parse(SL_Bat2.Tag.ToString());
                // dstSlider's value is read as a fraction of 1000, whatever Maximum is. Example:
                // value 250 on a 60 s clip gives 15000 ms; with a start tag of 00:00:20.00, the
                // start tag becomes 00:00:15.00. Only the Tags change, not StartValue or EndValue.
                int dt = (int)((dstSlider.Value / 1000) * TotalDuration.TotalMilliseconds);
                if (dt < startTime.TotalMilliseconds)
                {
                    SL_Bat1.Tag = new TimeSpan(0, 0, 0, 0, dt).ToString("hh\\:mm\\:ss\\.ff");
                }
                if (dt > endTime.TotalMilliseconds)
                {
                    SL_Bat2.Tag = new TimeSpan(0, 0, 0, 0, dt).ToString("hh\\:mm\\:ss\\.ff");
                }
                SetSliderStyle();
            }
        }
    }

}
