/*
 * Draws a horizontal progress bar from its template parts: a rectangle whose width is the filled
 * share, an ellipse marker at the end of the fill, and a text panel placed along the bar.
 * OnValueChange turns Value and MaxValue into pixel widths and margins, then writes the reached
 * stage back into CompleteType. The layout reruns when Value changes, when the template is applied
 * and whenever the control's ActualWidth changes. Nothing moves until the parts exist and all
 * three widths have been measured.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Expression.Shapes;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Controls
{
    public class ProgressComplete : Control
    {
        #region 模版部件名称

        //模版部件名称
        private const string PART_Rectangle = "PART_Rectangle";

        private const string PART_Ellipse = "PART_Ellipse";
        private const string PART_TextStackPanel = "PART_TextStackPanel";
        private const string PART_Value = "PART_Value";

        #endregion

        #region 模版部件

        //模版部件
        private Rectangle pRectangle;

        private Ellipse pEllipse;
        private StackPanel pStackPanel;
        private TextBlock pValue;

        #endregion

        private readonly PropertyChangeNotifier actualWidthPropertyChangeNotifier;

        #region 暴露给 前台 的属性

        //Value
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof (int), typeof (ProgressComplete),
                new PropertyMetadata(0, ValuePropertyCallBack));

        public int Value
        {
            get { return (int) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Forwards changes only once OnApplyTemplate has found PART_Value; before that,
        /// OnApplyTemplate does the first layout itself. OnValueChange reads the Value property, so
        /// the passed new value has no effect on the result.
        /// </summary>
        private static void ValuePropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as ProgressComplete;
            if (p != null)
            {
                if (p.pValue != null)
                {
                    p.OnValueChange(e.NewValue);
                }
            }
        }

        //MaxValue
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof (int), typeof (ProgressComplete), new PropertyMetadata(0));

        /// <summary>
        /// With the default of 0, a Value of 0 shows Start and any larger Value shows Complete.
        /// </summary>
        public int MaxValue
        {
            get { return (int) GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        //TextTop
        public static readonly DependencyProperty TextTopProperty =
            DependencyProperty.Register("TextTop", typeof (double), typeof (ProgressComplete), new PropertyMetadata(20.0));

        public double TextTop
        {
            get { return (double) GetValue(TextTopProperty); }
            set { SetValue(TextTopProperty, value); }
        }

        //已完成进度环节 名称/类型
        public static readonly DependencyProperty CompleteTypeProperty =
            DependencyProperty.Register("CompleteType", typeof (ProgressCompleteType), typeof (ProgressComplete),
                new PropertyMetadata(ProgressCompleteType.Start));

        public ProgressCompleteType CompleteType
        {
            get { return (ProgressCompleteType) GetValue(CompleteTypeProperty); }
            set { SetValue(CompleteTypeProperty, value); }
        }

        #endregion

        #region 构造函数

        //构造函数
        static ProgressComplete()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ProgressComplete),
                new FrameworkPropertyMetadata(typeof (ProgressComplete)));
        }

        public ProgressComplete()
        {
            actualWidthPropertyChangeNotifier = new PropertyChangeNotifier(this, ActualWidthProperty);
            // Each ActualWidth change reruns the layout with the current Value, because every
            // pixel position is proportional to the control's width.
            actualWidthPropertyChangeNotifier.ValueChanged += (s, e) => OnValueChange(Value);
        }

        #endregion

        #region 模版加载初始化
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            pRectangle = GetTemplateChild(PART_Rectangle) as Rectangle;
            pEllipse = GetTemplateChild(PART_Ellipse) as Ellipse;
            pStackPanel = GetTemplateChild(PART_TextStackPanel) as StackPanel;
            pValue = GetTemplateChild(PART_Value) as TextBlock;
            // If the control is not measured yet, this call changes nothing, and the ActualWidth
            // notifier lays the bar out later.
            OnValueChange(Value);
        }
        #endregion

        #region 属性改变
        public void OnValueChange(object value)
        {
            if (pValue != null)
            {
                // A null pValue means the template has not been applied yet. The width checks stop
                // the layout from running before measure, when zero widths would give wrong
                // positions.
                if (ActualWidth > 0 && pEllipse.ActualWidth > 0 && pStackPanel.ActualWidth > 0)
                {
                    // For an empty bar, the ellipse overhangs the start by 3 pixels and the text
                    // panel sits at the left edge.
                    if (Value == 0)
                    {
                        pRectangle.Width = 0;
                        pEllipse.Margin = new Thickness(-3, 0, 0, 0);
                        pStackPanel.Margin = new Thickness(0, TextTop, 0, 0);
                        CompleteType = ProgressCompleteType.Start;
                    }
                    else if (Value >= MaxValue)
                    {
                        pRectangle.Width = ActualWidth;
                        // This branch is also reached when Value exceeds MaxValue. The ellipse's
                        // right edge lands 3 pixels past the control's right edge, and the text
                        // panel is right-aligned.
                        pEllipse.Margin = new Thickness(ActualWidth - pEllipse.ActualWidth + 3, 0, -3, 0);
                        pStackPanel.Margin = new Thickness(ActualWidth - pStackPanel.ActualWidth, TextTop, 0, 0);
                        CompleteType = ProgressCompleteType.Complete;
                    }
                    else
                    {
                        double tempValue = Value;
                        // Value is copied to a double so the division is not integer division.
                        // Example: with ActualWidth 200, MaxValue 10 and Value 4, the fill width
                        // is 0.4 × 200 = 80.
                        double width = tempValue / MaxValue * ActualWidth;
                        pRectangle.Width = width;
                        // Maps the fraction between the two end positions above: 0 gives -3, and 1
                        // gives ActualWidth - ellipse width + 3. With a 12-pixel ellipse, 0.4 ×
                        // 194 - 3 = 74.6.
                        pEllipse.Margin = new Thickness(tempValue / MaxValue * (ActualWidth + 6 - pEllipse.ActualWidth) - 3, 0, -3, 0);
                        
                        // Centres the text panel on the end of the fill but clamps it inside the
                        // control. With a 40-pixel panel and a width of 80, both tests fail, so
                        // the left margin is 80 - 20 = 60.
                        if (width - pStackPanel.ActualWidth / 2 <= 0)
                        {
                            pStackPanel.Margin = new Thickness(0, TextTop, 0, 0);
                        }
                        else if (width + pStackPanel.ActualWidth / 2 >= ActualWidth)
                            pStackPanel.Margin = new Thickness(ActualWidth - pStackPanel.ActualWidth, TextTop, 0, 0);
                        else
                            pStackPanel.Margin = new Thickness(width - pStackPanel.ActualWidth / 2, TextTop, 0, 0);
                       
                        CompleteType = ProgressCompleteType.Ongoing;
                    }
                }
            }
        }

        #endregion
      
    }
}
