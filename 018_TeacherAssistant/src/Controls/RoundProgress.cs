/*
 * Shows progress as a ring: an image clipped to an arc whose sweep grows with ValueNow /
 * ValueTotal, plus text blocks for a caption, the current count and the total. OnApplyTemplate
 * fetches the parts and writes the caption and total; their callbacks refresh them later. InitImag
 * draws the arc and the current count, first when the total text block loads and then on each
 * ValueNow change. ValueNow and ValueTotal are objects read through Convert.ToInt32, so numeric
 * strings work too.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Expression.Shapes;

namespace TeacherAssistant.Controls
{
    public class RoundProgress : Control
    {
        private const string PART_Img = "PART_Img";
        private const string PART_Arc = "PART_Arc";
        private const string PART_Text = "PART_Text";
        private const string PART_ValueNow = "PART_ValueNow";
        private const string PART_ValueTotal = "PART_ValueTotal";
        /// <summary>
        /// Start angle of the arc in degrees. InitImag adds at most 260 degrees to it, so a full
        /// ring spans -130 to 130 and leaves 100 degrees uncovered.
        /// </summary>
        private const int starAngle = -130;
        #region 模版部件
        //模版部件
        private Image p_img;
        private Arc p_arc;
        private TextBlock p_text;
        private TextBlock p_valueNow;
        private TextBlock p_valueTotal;
        #endregion

        #region 暴露给 前台 的属性

        public static readonly DependencyProperty TextStrProperty =
        DependencyProperty.Register("TextStr", typeof(string), typeof(RoundProgress), new PropertyMetadata("参与人数", TextStrPropertyCallBack));
        public string TextStr
        {
            get { return (string)GetValue(TextStrProperty); }
            set { SetValue(TextStrProperty, value); }
        }

        //TextStr
        private static void TextStrPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as RoundProgress;
            if (p != null)
            {
                if (p.p_text != null)
                {
                    p.p_text.Text = e.NewValue.ToString();
                }
            }
        }

        //ValueNow
        public static readonly DependencyProperty ValueNowProperty =
            DependencyProperty.Register("ValueNow", typeof(object), typeof(RoundProgress), new PropertyMetadata(0, ValueNowPropertyCallBack));

        public object ValueNow
        {
            get { return GetValue(ValueNowProperty); }
            set { SetValue(ValueNowProperty, value); }
        }

        /// <summary>
        /// Redraws only after the template has supplied PART_Text; InitImag checks the other parts
        /// itself.
        /// </summary>
        private static void ValueNowPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as RoundProgress;
            if (p != null)
            {
                if (p.p_text != null)
                {
                    p.InitImag(e.NewValue);
                }
            }

        }

        //ValueTotal
        public static readonly DependencyProperty ValueTotalProperty =
            DependencyProperty.Register("ValueTotal", typeof(object), typeof(RoundProgress), new PropertyMetadata(0, ValueTotalPropertyCallBack));

        public object ValueTotal
        {
            get { return GetValue(ValueTotalProperty); }
            set { SetValue(ValueTotalProperty, value); }
        }

        private static void ValueTotalPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as RoundProgress;
            if (p != null)
            {
                if (p.p_valueTotal != null)
                {
                    p.p_valueTotal.Text = e.NewValue.ToString();
                }
            }

        }

        #endregion

        #region 构造函数

        static RoundProgress()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RoundProgress), new FrameworkPropertyMetadata(typeof(RoundProgress)));
        }

        #endregion


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            p_img = GetTemplateChild(PART_Img) as Image;
            p_arc = GetTemplateChild(PART_Arc) as Arc;
            p_text = GetTemplateChild(PART_Text) as TextBlock;
            if (p_text != null)
            { p_text.Text = TextStr; }
            p_valueNow = GetTemplateChild(PART_ValueNow) as TextBlock;
            p_valueTotal = GetTemplateChild(PART_ValueTotal) as TextBlock;
            if (p_valueTotal != null)
            { p_valueTotal.Text = ValueTotal.ToString(); }
           // The first InitImag call is deferred to this text block's Loaded event instead of
           // being made here.
           p_valueTotal.Loaded += RoundProgress_Loaded;
        }

        private void RoundProgress_Loaded(object sender, RoutedEventArgs e)
        {
            InitImag(ValueNow);
        }

        private void InitImag(object valueNow)
        {
            // Both counts are converted before the part check, and a null value converts to 0.
            int totalcount = Convert.ToInt32(ValueTotal);
            int nowcount = Convert.ToInt32(valueNow);
            if (p_img == null || p_arc == null || p_valueNow == null)
            {
                return;
            }
            // A zero total leaves the arc and the current-count text as they were, so no division
            // by zero happens.
            if (totalcount == 0)
            {
                return;
            }
            // A count above the total is capped, and the total itself is shown as the current
            // count.
            if (nowcount > totalcount)
            {
                valueNow = ValueTotal;
                nowcount = totalcount;
            }
            double percent = (Convert.ToDouble(nowcount) / Convert.ToDouble(totalcount)) * 100;
            // Example: 13 of 20 is 65 percent, and 65 × 2.6 = 169 degrees, so EndAngle = -130 +
            // 169 = 39.
            double result = percent * 2.6;
            double endAngle = starAngle + result;
            p_arc.EndAngle = endAngle;
            // Forces layout so that RenderedGeometry reflects the new EndAngle before it is copied
            // as the image's clip.
            p_arc.UpdateLayout();
            p_img.Clip = p_arc.RenderedGeometry;
            // Shows the passed value as given when it is not null, and otherwise shows the
            // converted count.
            p_valueNow.Text = (valueNow ?? nowcount).ToString();
        }

    }
}
