/*
 * Read-only star display. Setting the Stars dependency property rebuilds a panel of five images
 * from full, half and empty bitmaps. StarsChangedCallback converts the new value and hands it to
 * setStars, which clears sp and refills it with Image controls made by initImage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.ScreeningStarsControl {
    /// <summary>
    /// StarsShowControl.xaml 的交互逻辑
    /// </summary>
    public partial class StarsShowControl : UserControl {
        /// <summary>
        /// 依赖属性
        /// 星级
        /// </summary>
        public static readonly DependencyProperty StarsProperty =
            DependencyProperty.Register("Stars", typeof(double), typeof(StarsShowControl),
            new PropertyMetadata(-1.0, StarsChangedCallback));

        BitmapImage Star = new BitmapImage(new System.Uri("../Images/Stars/Full.png", UriKind.Relative));
        BitmapImage HalfStar = new BitmapImage(new System.Uri("../Images/Stars/Half.png", UriKind.Relative));
        BitmapImage ZeroStar = new BitmapImage(new System.Uri("../Images/Stars/Empty.png", UriKind.Relative));

        public StarsShowControl() {
            InitializeComponent();
        }

        /// <summary>
        /// 设置星级
        /// </summary>
        private void setStars(double stars, StarsShowControl sc = null) {
            // The panel is emptied first, so a value outside 0 to 5, such as the default -1,
            // leaves no stars at all.
            sc.sp.Children.Clear();

            if(sc == null || stars < 0 || stars > 5)
                return;

            //满星个数
            int fullStarNum = (int)(stars * 10 / 10);
            // The cast truncates toward zero, and the *10/10 leaves the value itself as it was, so
            // 3.7 gives 3 full stars.
            for(var j = 0; j < fullStarNum; j++) {
                sc.sp.Children.Add(sc.initImage(Star));
            }

            // Any fractional part, however small, becomes one half star, and the empty count
            // shrinks so slots still total five. For example, 3.2 gives 3 full, 1 half and 1
            // empty, while 5.0 takes the else branch with 5 full and no empty.
            if((stars - fullStarNum) != 0) {
                sc.sp.Children.Add(sc.initImage(HalfStar));

                for(var i = 0; i < (4 - fullStarNum); i++) {
                    sc.sp.Children.Add(sc.initImage(ZeroStar));
                }
            } else {
                for(var i = 0; i < (5 - fullStarNum); i++) {
                    sc.sp.Children.Add(sc.initImage(ZeroStar));
                }
            }
        }

        /// <summary>
        /// 初始化星星显示
        /// </summary>
        private Image initImage(BitmapImage bi) {
            // Stretch None shows the bitmap at its own pixel size, and the 2-unit side margins
            // space the stars apart.
            var tempImg = new Image {
                Source = bi,
                Stretch = System.Windows.Media.Stretch.None,
                UseLayoutRounding = true,
                Margin = new Thickness(2, 0, 2, 0)
            };

            return tempImg;
        }

        /// <summary>
        /// 星级
        /// </summary>
        public double Stars {
            get {
                return (double)GetValue(StarsProperty);
            }
            set {
                SetValue(StarsProperty, value);
            }
        }

        /// <summary>
        /// 值修改的时候触发的事件
        /// </summary>
        static void StarsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sc = d as StarsShowControl;

            double Stars = 0;
            // The boxed double is turned into text and parsed back. If parsing fails, Stars stays
            // 0 and five empty stars are drawn.
            double.TryParse(e.NewValue.ToString(), out Stars);

            sc.setStars(Stars, sc);
        }
    }
}
