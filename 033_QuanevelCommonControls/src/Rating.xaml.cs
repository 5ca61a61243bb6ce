/*
 * Shows a five-star score. The Score property redraws the stars through its change callback: whole
 * stars get the score colours, the last fractional star gets a hard-edged horizontal gradient, and
 * the tbkScore text and ScoreStr label are updated. When IsAllowsSet becomes true, mouse handlers
 * are attached. Hovering then previews the score held in the star's Tag, leaving the control
 * restores the committed Score, and clicking commits the Tag as Score and raises the bubbling
 * ScoreChanged event. Every redraw first resets all five stars to the default colours through
 * InitStar, so each paint starts clean. Colours are read only when brushes are built, so changing
 * a colour property alone does not repaint.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using Quanevel.Common.ManageUserBehavior;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// 评分结合
    /// </summary>
    public partial class Rating : UserControl
    {
        /// <summary>
        /// Holds star1 to star5 in order, so index i is the star for score i+1. It is filled in the
        /// constructor right after InitializeComponent, and the redraw methods index it without
        /// null checks.
        /// </summary>
        private List<object> starList;

        #region Public Property

        /// <summary>
        /// 背景色表个态默认色
        /// </summary>
        public Color BackgroundDefual
        {
            get { return (Color)GetValue(BackgroundDefualProperty); }
            set { SetValue(BackgroundDefualProperty, value); }
        }
        /// <summary>
        /// Fill for unscored stars and for the unfilled part of a partial star; defaults to opaque
        /// white.
        /// </summary>
        public static readonly DependencyProperty BackgroundDefualProperty =
            DependencyProperty.Register("BackgroundDefual", typeof(Color), typeof(Rating), new PropertyMetadata(Color.FromArgb(255, 255, 255, 255)));

        /// <summary>
        /// BrushBorder表个态默认色
        /// </summary>
        public Color BorderBrushDefual
        {
            get { return (Color)GetValue(BorderBrushDefualProperty); }
            set { SetValue(BorderBrushDefualProperty, value); }
        }
        /// <summary>
        /// Outline for unscored stars, and the colour past the split point of a partial star's
        /// outline gradient.
        /// </summary>
        public static readonly DependencyProperty BorderBrushDefualProperty =
            DependencyProperty.Register("BorderBrushDefual", typeof(Color), typeof(Rating), new PropertyMetadata(Color.FromArgb(255, 255, 182, 31)));

        /// <summary>
        /// 背景色选中打分的颜色
        /// </summary>
        public Color BackgroundScore
        {
            get { return (Color)GetValue(BackgroundScoreProperty); }
            set { SetValue(BackgroundScoreProperty, value); }
        }
        /// <summary>
        /// Fill for whole scored stars and for the left part of a partial star.
        /// </summary>
        public static readonly DependencyProperty BackgroundScoreProperty =
            DependencyProperty.Register("BackgroundScore", typeof(Color), typeof(Rating), new PropertyMetadata(Color.FromArgb(255, 255, 182, 31)));

        /// <summary>
        /// Border 色选中打分的颜色
        /// </summary>
        public Color BorderBrushScore
        {
            get { return (Color)GetValue(BorderBrushScoreProperty); }
            set { SetValue(BorderBrushScoreProperty, value); }
        }
        /// <summary>
        /// Outline for whole scored stars and for the left part of a partial star's outline.
        /// </summary>
        public static readonly DependencyProperty BorderBrushScoreProperty =
            DependencyProperty.Register("BorderBrushScore", typeof(Color), typeof(Rating), new PropertyMetadata(Color.FromArgb(255, 255, 182, 31)));

        /// <summary>
        /// 背景色 鼠标移动时的颜色
        /// </summary>
        public Color BackgroundHover
        {
            get { return (Color)GetValue(BackgroundHoverProperty); }
            set { SetValue(BackgroundHoverProperty, value); }
        }
        /// <summary>
        /// Fill for the stars between the hovered star and the committed Score while a lower score
        /// is previewed; their outline stays at the default colour.
        /// </summary>
        public static readonly DependencyProperty BackgroundHoverProperty =
            DependencyProperty.Register("BackgroundHover", typeof(Color), typeof(Rating), new PropertyMetadata(Color.FromArgb(255, 255, 212, 157)));

        /// <summary>
        /// 评价文字
        /// </summary>
        public string ScoreStr
        {
            get { return (string)GetValue(ScoreStrProperty); }
            set { SetValue(ScoreStrProperty, value); }
        }
        /// <summary>
        /// Label text. InitScoreStr overwrites it on every redraw whose rounded score is 0 to 5;
        /// any other value keeps the previous text.
        /// </summary>
        public static readonly DependencyProperty ScoreStrProperty =
            DependencyProperty.Register("ScoreStr", typeof(string), typeof(Rating), new PropertyMetadata("表个态"));

        /// <summary>
        /// 打分
        /// </summary>
        public double Score
        {
            get { return (double)GetValue(ScoreProperty); }
            set { SetValue(ScoreProperty, value); }
        }
        /// <summary>
        /// No default is given in the metadata, so Score starts at 0.0. The callback runs only when
        /// the value actually changes, so setting the same score twice does not repaint.
        /// </summary>
        public static readonly DependencyProperty ScoreProperty =
            DependencyProperty.Register("Score", typeof(double), typeof(Rating), new PropertyMetadata(OnScorePropertyChanged));

        /// <summary>
        /// Redraws from the new value. It runs for programmatic sets as well as clicks, but it does
        /// not raise ScoreChanged; only path_MouseDown does that.
        /// </summary>
        private static void OnScorePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Rating rating = d as Rating;
            rating.OnInitControlByScore(e.NewValue);
        }

        /// <summary>
        /// 自定义ScoreChanged事件
        /// </summary>
        public event TextChangeRoutedEventHandler ScoreChanged
        {
            // Handlers are stored by the routed-event system under ScoreChangedEvent rather than
            // in a delegate field.
            add { this.AddHandler(ScoreChangedEvent, value); }
            remove { this.RemoveHandler(ScoreChangedEvent, value); }
        }

        /// <summary>
        ///  Score改变事件
        /// </summary>
        public static readonly RoutedEvent ScoreChangedEvent = EventManager.RegisterRoutedEvent("ScoreChanged", RoutingStrategy.Bubble, typeof(TextChangeRoutedEventHandler), typeof(Rating));

        /// <summary>
        ///  评价改变调用的事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnTextChanged(TextChangeEventArgs e)
        {
            // Raises the routed event from this control; with the Bubble strategy it travels up
            // the element tree to handlers on ancestors.
            this.RaiseEvent(e);
        }

        /// <summary>
        /// 分数是否允许被设置
        /// </summary>
        public bool IsAllowsSet
        {
            get { return (bool)this.GetValue(IsAllowsSetProperty); }
            set { this.SetValue(IsAllowsSetProperty, value); }
        }
        /// <summary>
        /// Defaults to false, so the stars ignore the mouse until this is set to true; the change
        /// callback attaches or detaches the handlers.
        /// </summary>
        public static DependencyProperty IsAllowsSetProperty =
            DependencyProperty.Register("IsAllowsSet", typeof(bool), typeof(Rating), new PropertyMetadata(false, OnIsAllowsSetPropertyChanged));

        /// <summary>
        /// 星星边框的粗细
        /// </summary>
        public double StrokeThicknessRating
        {
            get { return (double)GetValue(StrokeThicknessRatingProperty); }
            set { SetValue(StrokeThicknessRatingProperty, value); }
        }
        /// <summary>
        /// The 2.0 default does not invoke the callback, so the stars keep the thickness given in
        /// XAML until this property is set.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessRatingProperty =
            DependencyProperty.Register("StrokeThicknessRating", typeof(double), typeof(Rating), new PropertyMetadata(2.0, OnStrokeThicknessRatingChanged));

        private static void OnStrokeThicknessRatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Rating rating = d as Rating;
            double value = (double)e.NewValue;
            // Applies the same thickness to all five stars.
            rating.star1.StrokeThickness = value;
            rating.star2.StrokeThickness = value;
            rating.star3.StrokeThickness = value;
            rating.star4.StrokeThickness = value;
            rating.star5.StrokeThickness = value;
        }

        /// <summary>
        /// 是否展示评分和表态文字
        /// </summary>
        public bool IsShowScore
        {
            get { return (bool)GetValue(IsShowScoreProperty); }
            set { SetValue(IsShowScoreProperty, value); }
        }
        public static readonly DependencyProperty IsShowScoreProperty =
            DependencyProperty.Register("IsShowScore", typeof(bool), typeof(Rating), new PropertyMetadata(true));

        /// <summary>
        /// 发布评分触发的的日志，只有在允许设置分数为True时有效
        /// </summary>
        public string ScoreMessageQueueText
        {
            get { return (string)this.GetValue(ScoreMessageQueueTextProperty); }
            set { this.SetValue(ScoreMessageQueueTextProperty, value); }
        }
        /// <summary>
        /// Read only in path_MouseDown, which is reachable only while IsAllowsSet is true; an empty
        /// value skips the message queue call.
        /// </summary>
        public static readonly DependencyProperty ScoreMessageQueueTextProperty =
           DependencyProperty.Register("ScoreMessageQueueText", typeof(string), typeof(Rating), new PropertyMetadata(string.Empty));

        private static void OnIsAllowsSetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Rating rating = d as Rating;
            rating.OnRegisterMourseEvent((bool)e.NewValue);
        }

        #endregion

        #region Contructor

        public Rating()
        {
            InitializeComponent();
            starList = new List<object>();
            starList.Add(star1);
            starList.Add(star2);
            starList.Add(star3);
            starList.Add(star4);
            starList.Add(star5);
            // InitStar must run after InitializeComponent, because it paints the star and tbkScore
            // elements that the XAML creates.
            InitStar();
        }
        #endregion

        #region Public Method

        /// <summary>
        /// 注册鼠标事件
        /// </summary>
        /// <param name="isAllows"></param>
        public void OnRegisterMourseEvent(bool isAllows)
        {
            // Each pass first removes the handlers and then adds them back only when allowed.
            // Repeated calls with true therefore do not stack subscriptions, and a call with false
            // leaves none.
            if (starList != null && starList.Count > 0)
            {
                foreach (Path star in starList)
                {
                    star.MouseEnter -= path_MouseEnter;
                    // MouseLeave is attached to the whole control, not to each star, so moving
                    // between stars does not reset the preview; only leaving the control restores
                    // the committed Score.
                    this.MouseLeave -= path_MouseLeave;
                    star.MouseDown -= path_MouseDown;
                }

                if (isAllows)
                {
                    foreach (Path star in starList)
                    {
                        star.MouseEnter += path_MouseEnter;
                        this.MouseLeave += path_MouseLeave;
                        star.MouseDown += path_MouseDown;
                    }
                }
            }
        }
        /// <summary>
        /// 星星点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The message queue call comes before the star check, so it fires for any click that
            // reaches this handler.
            if (!string.IsNullOrEmpty(this.ScoreMessageQueueText))
            {
                MessageQueueManage.MessageQueue(this.ScoreMessageQueueText);
            }
            // e.Source is the clicked star. Its Tag holds the score that star represents and must
            // convert to a double.
            Path path = e.Source as Path;
            if (path != null)
            {
                // Assigning Score triggers OnScorePropertyChanged and a redraw only when the value
                // differs, yet the event below is raised even when the same star is clicked again.
                Score = Convert.ToDouble(path.Tag);
                OnTextChanged(new TextChangeEventArgs(ScoreChangedEvent, this));
            }
        }

        /// <summary>
        /// 初始化Start样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Repaints from the committed Score, discarding any hover preview.
            OnInitControlByScore(Score);
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void path_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Path path = e.Source as Path;
            if (path != null)
            {
                // Previews the hovered star's Tag value without changing Score.
                OnInitControlByMouse(path.Tag);
            }
        }

        /// <summary>
        /// 点击显示分数
        /// </summary>
        /// <param name="value"></param>
        public void OnInitControlByScore(object value)
        {
            #region Start STYLE

            // Resets every star to the defaults and the text to "0", so stars filled by an
            // earlier, higher score do not linger.
            InitStar();

            #endregion

            // Rounds by passing through a one-decimal string: 3.47 becomes "3.5" and then 3.5, so
            // the partial star and the text agree.
            double val = Convert.ToDouble(string.Format("{0:f1}", value));

            // Runs before the range check. An out-of-range value therefore leaves ScoreStr as it
            // was, while the stars stay at the defaults and the text stays "0".
            InitScoreStr(val);

            if (val >= 0 && val <= 5)
            {
                tbkScore.Text = val.ToString("f1");
                int i = 0;
                // Fills whole stars. For 3.5, (int)val is 3, so indexes 0 to 2 get the score
                // colours; i is kept after the loop as the index of the next star.
                for (; i < (int)val; i++)
                {
                    ((Path)starList[i]).Fill = new SolidColorBrush(BackgroundScore);
                    ((Path)starList[i]).Stroke = new SolidColorBrush(BorderBrushScore);
                }

                // For val 5 the loop fills every star and i ends at 5, so there is no partial
                // star.
                if (i < 5)
                {
                    double v = val - i;
                    // v is the fractional part. For 3.5 it is 0.5 and star index 3 is half filled;
                    // for whole scores v is 0 and nothing extra is drawn.
                    if (v < 1 && v > 0)
                    {
                        ((Path)starList[i]).Fill = GetEndStarFill(v);
                        ((Path)starList[i]).Stroke = GetEndStarBorder(v);
                    }
                }
            }
        }

        /// <summary>
        /// 鼠标移动到某个STAR显示
        /// </summary>
        /// <param name="value"></param>
        public void OnInitControlByMouse(object value)
        {
            #region Start STYLE

            // Resets to the defaults before painting the preview.
            InitStar();

            #endregion

            // No range check here; the value comes from the hovered star's Tag.
            double val = Convert.ToDouble(value);

            InitScoreStr(val);

            tbkScore.Text = val.ToString("f1");

            // Fills the stars up to and including the hovered one in the score colours.
            for (int i = 0; i < (int)val; i++)
            {
                ((Path)starList[i]).Fill = new SolidColorBrush(BackgroundScore);
                ((Path)starList[i]).Stroke = new SolidColorBrush(BorderBrushScore);
            }

            // When the preview is below the committed score, the stars in between keep a hint of
            // it. Example: with Score 4, hovering star 2 paints indexes 0 and 1 in the score
            // colours, 2 and 3 with the hover fill, and index 4 in the defaults.
            if (val < Score)
            {
                for (int i = (int)val; i < (int)Score; i++)
                {
                    ((Path)starList[i]).Fill = new SolidColorBrush(BackgroundHover);
                }
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// 初始化Start样式
        /// </summary>
        private void InitStar()
        {
            // Brushes are built from the current colour properties, so a colour change shows only
            // on the next reset.
            tbkScore.Text = "0";
            star1.Fill = new SolidColorBrush(BackgroundDefual);
            star2.Fill = new SolidColorBrush(BackgroundDefual);
            star3.Fill = new SolidColorBrush(BackgroundDefual);
            star4.Fill = new SolidColorBrush(BackgroundDefual);
            star5.Fill = new SolidColorBrush(BackgroundDefual);

            star1.Stroke = new SolidColorBrush(BorderBrushDefual);
            star2.Stroke = new SolidColorBrush(BorderBrushDefual);
            star3.Stroke = new SolidColorBrush(BorderBrushDefual);
            star4.Stroke = new SolidColorBrush(BorderBrushDefual);
            star5.Stroke = new SolidColorBrush(BorderBrushDefual);
        }

        /// <summary>
        /// 获取星星的颜色
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private LinearGradientBrush GetEndStarFill(double value)
        {
            // Horizontal gradient across the star's bounds. The score colour runs from 0 to value
            // and becomes the default colour by value+0.01, giving a near-hard edge; for value 0.5
            // the left half is filled.
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush()
            {
                StartPoint = new Point(0.0, 0.5),
                EndPoint = new Point(1.0, 0.5),
                GradientStops =
                     {
                            new GradientStop(BackgroundScore,0.0),
                            new GradientStop(BackgroundScore,value),
                            new GradientStop(BackgroundDefual,value+0.01)
                     }
            };
            return linearGradientBrush;
        }

        /// <summary>
        /// 获取星星的边框颜色
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private LinearGradientBrush GetEndStarBorder(double value)
        {
            // Uses the same split as GetEndStarFill, applied to the outline so it matches the
            // fill.
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush()
            {
                StartPoint = new Point(0.0, 0.5),
                EndPoint = new Point(1.0, 0.5),
                GradientStops =
                     {
                            new GradientStop(BorderBrushScore,0.0),
                            new GradientStop(BorderBrushScore,value),
                            new GradientStop(BorderBrushDefual,value+0.01)
                     }
            };
            return linearGradientBrush;
        }

        /// <summary>
        /// 初始化评分对应的的文字
        /// </summary>
        /// <param name="score"></param>
        private void InitScoreStr(double score)
        {
            // Convert.ToInt32 rounds half to even, so 3.5 maps to 4 but 2.5 maps to 2. A rounded
            // result outside 0 to 5 matches no branch and keeps the previous ScoreStr.
            int value = Convert.ToInt32(score);
            if (value == 0)
            {
                ScoreStr = "表个态";
            }
            else if (value == 1)
            {
                ScoreStr = "对我没用 1 分";
            }
            else if (value == 2)
            {
                ScoreStr = "很一般 2 分";
            }
            else if (value == 3)
            {
                ScoreStr = "一般 3 分";
            }
            else if (value == 4)
            {
                ScoreStr = "很好，值得推荐 4 分";
            }
            else if (value == 5)
            {
                ScoreStr = "超赞，值得推荐 5 分";
            }
        }

        #endregion

    }
}
