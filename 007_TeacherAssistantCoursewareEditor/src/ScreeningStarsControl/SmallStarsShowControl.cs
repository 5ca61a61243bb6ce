/*
 * Shows a rating as a row of five small star images in the sp panel. Setting Stars rebuilds the
 * row: a value from 1 to 5 adds that many full stars followed by empty ones up to five, and any
 * other value leaves the row empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.ScreeningStarsControl
{
    /// <summary>
    /// SmallStarsShowControl.xaml 的交互逻辑
    /// </summary>
    public partial class SmallStarsShowControl : UserControl
    {
        public SmallStarsShowControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both bitmaps belong to this instance and serve as the Source of every image it adds.
        /// </summary>
        BitmapImage Star = new BitmapImage(new Uri("../Images/Stars/SmallFull.png", UriKind.Relative));
        BitmapImage ZeroStar = new BitmapImage(new Uri("../Images/Stars/SmallEmpty.png", UriKind.Relative));


        private void setStars(int stars, SmallStarsShowControl sc = null)
        {
            // The row is cleared first, so each change replaces the images instead of appending to
            // them.
            sc.sp.Children.Clear();
            if (sc == null || stars <= 0 || stars > 5)
            {
                return;
            }
            for (int i = 0; i < stars; i++)
            {
                sc.sp.Children.Add(initImage(Star));
            }

            // With Stars = 3, the first loop adds three full images and this loop adds 5 - 3 = 2
            // empty ones.
            for (int x = 0; x < 5 - stars; x++)
            {
                sc.sp.Children.Add(initImage(ZeroStar));
            }

        }

        private Image initImage(BitmapImage bi)
        {
            return new Image { Source = bi, Stretch = Stretch.Uniform, Width=12, UseLayoutRounding=true,
                Margin= new Thickness(2, 0, 2, 0) };
        }


        //动态依赖属性，英文+Poperty后缀
        public static readonly DependencyProperty StarsProperty =
            DependencyProperty.Register(
                "Stars",  //属性名
                typeof(int),  //属性类型
                    typeof(SmallStarsShowControl),  //本控件类型，固定写法
                    new PropertyMetadata(-1, StarsChangedCallback)); //默认值

        /// <summary>
        /// The default is -1, so setting any other value, 0 included, runs the callback and
        /// rebuilds the row.
        /// </summary>
        public int Stars
        {
            get { return (int)GetValue(StarsProperty); }
            set { SetValue(StarsProperty, value); }
        }

        private static void StarsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as SmallStarsShowControl;
            int i = 0;
            int.TryParse(e.NewValue.ToString(), out i);
            uc.setStars(i, uc);
        }
    }
}
