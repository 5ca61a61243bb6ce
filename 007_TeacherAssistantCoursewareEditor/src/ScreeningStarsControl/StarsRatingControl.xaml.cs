/*
 * Five-star rating input. The Score dependency property and the mouse handlers both drive
 * setStars, which paints the five image slots with full or empty star bitmaps, writes a caption
 * and writes the value back to Score. Hovering a star previews that rating, clicking stores it in
 * num, and leaving the panel restores num. Because setStars also assigns Score, a hover preview
 * changes Score as well, and its change callback runs setStars once more with the same value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;


namespace TeacherAssistant.CoursewareEditor.UIBaseLib.ScreeningStarsControl {
    /// <summary>
    /// StarsRatingControl.xaml 的交互逻辑
    /// </summary>
    public partial class StarsRatingControl : UserControl {
        /// <summary>
        /// 内部变量 评分
        /// </summary>
        int num = 0;

        /// <summary>
        /// 依赖属性
        /// 星级
        /// </summary>
        public static readonly DependencyProperty ScoreProperty = DependencyProperty.Register(
            "Score",
            typeof(int),
            typeof(StarsRatingControl),
            new PropertyMetadata(0, ScoreValueChange));

        /// <summary>
        /// 评分,可获取，默认为0
        /// </summary>
        public int Score {
            get {
                return (int)GetValue(ScoreProperty);
            }
            set {
                SetValue(ScoreProperty, value);
            }
        }

        /// <summary>
        /// 值修改的时候触发的事件
        /// </summary>
        static void ScoreValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // The as-cast with a null check means an owner that is not a StarsRatingControl is
            // ignored.
            var sc = d as StarsRatingControl;
            if(sc != null) {
                sc.setStars(sc.Score);
            }
        }

        /// <summary>
        /// Relative URIs. Every filled or empty slot shows one of these two BitmapImage instances.
        /// </summary>
        BitmapImage Star = new BitmapImage(new System.Uri("../Images/Stars/Full.png", UriKind.Relative));
        BitmapImage ZeroStar = new BitmapImage(new System.Uri("../Images/Stars/Empty.png", UriKind.Relative));

        public StarsRatingControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Never set to false in this file, so every hover handler below always previews.
        /// </summary>
        bool starFirst = true;

        /// <summary>
        /// 设置星级
        /// </summary>
        private void setStars(int stars = 0) {
            // Each case sets all five slots, so no image from an earlier rating survives. For
            // example, stars 3 fills im1 to im3, empties im4 and im5 and shows the 3-point
            // caption. Values outside 0 to 5 fall to default and change nothing, so Score keeps
            // the out-of-range value while the images keep the previous rating.
            switch(stars) {
            case 0:
                im1.Source = ZeroStar;
                im2.Source = ZeroStar;
                im3.Source = ZeroStar;
                im4.Source = ZeroStar;
                im5.Source = ZeroStar;
                // WPF raises ScoreValueChange only when the stored value differs, as after a
                // click. The callback then calls setStars again with the same number, which
                // rewrites identical images and sets an unchanged Score, so the loop stops there.
                Score = 0;
                tb.Text = "";
                break;
            case 1:
                im1.Source = Star;
                im2.Source = ZeroStar;
                im3.Source = ZeroStar;
                im4.Source = ZeroStar;
                im5.Source = ZeroStar;
                Score = 1;
                tb.Text = "对我没用 1分";
                break;
            case 2:
                im1.Source = Star;
                im2.Source = Star;
                im3.Source = ZeroStar;
                im4.Source = ZeroStar;
                im5.Source = ZeroStar;
                Score = 2;
                tb.Text = "很一般 2分";
                break;
            case 3:
                im1.Source = Star;
                im2.Source = Star;
                im3.Source = Star;
                im4.Source = ZeroStar;
                im5.Source = ZeroStar;
                Score = 3;
                tb.Text = "一般 3分";
                break;
            case 4:
                im1.Source = Star;
                im2.Source = Star;
                im3.Source = Star;
                im4.Source = Star;
                im5.Source = ZeroStar;
                Score = 4;
                tb.Text = "很好，值得推荐 4分";
                break;
            case 5:
                im1.Source = Star;
                im2.Source = Star;
                im3.Source = Star;
                im4.Source = Star;
                im5.Source = Star;
                Score = 5;
                tb.Text = "超赞，值得推荐 5分";
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Hover preview: fills star 1 and, through setStars, sets Score to 1 and shows its
        /// caption.
        /// </summary>
        private void im1_MouseEnter(object sender, MouseEventArgs e) {
            if(starFirst) {
                setStars(1);
            }
        }

        /// <summary>
        /// Clears only the slots this star filled. Score and the caption keep the preview value
        /// until another star is entered or sp_MouseLeave repaints num.
        /// </summary>
        private void im1_MouseLeave(object sender, MouseEventArgs e) {
            if(starFirst) {
                im1.Source = ZeroStar;
            }
        }

        /// <summary>
        /// A click commits the rating. num remembers it for sp_MouseLeave, and setStars pushes it
        /// to Score.
        /// </summary>
        private void im1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            num = 1;
            setStars(num);
        }

        private void im2_MouseEnter(object sender, MouseEventArgs e) {
            if(starFirst) {
                setStars(2);
            }
        }

        private void im2_MouseLeave(object sender, MouseEventArgs e) {
            if(starFirst) {
                im1.Source = ZeroStar;
                im2.Source = ZeroStar;
            }
        }

        private void im2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            num = 2;
            setStars(num);
        }

        private void im3_MouseEnter(object sender, MouseEventArgs e) {
            if(starFirst) {
                setStars(3);
            }
        }

        private void im3_MouseLeave(object sender, MouseEventArgs e) {
            if(starFirst) {
                im1.Source = ZeroStar;
                im2.Source = ZeroStar;
                im3.Source = ZeroStar;
            }
        }

        private void im3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            num = 3;
            setStars(num);
        }

        private void im4_MouseEnter(object sender, MouseEventArgs e) {
            if(starFirst) {
                setStars(4);
            }
        }

        private void im4_MouseLeave(object sender, MouseEventArgs e) {
            if(starFirst) {
                im1.Source = ZeroStar;
                im2.Source = ZeroStar;
                im3.Source = ZeroStar;
                im4.Source = ZeroStar;
            }
        }

        private void im4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            num = 4;
            setStars(num);
        }

        private void im5_MouseEnter(object sender, MouseEventArgs e) {
            if(starFirst) {
                setStars(5);
            }
        }

        /// <summary>
        /// Clears all five slots. If the pointer is leaving the panel, sp_MouseLeave then repaints
        /// num.
        /// </summary>
        private void im5_MouseLeave(object sender, MouseEventArgs e) {
            if(starFirst) {
                im1.Source = ZeroStar;
                im2.Source = ZeroStar;
                im3.Source = ZeroStar;
                im4.Source = ZeroStar;
                im5.Source = ZeroStar;
            }

        }

        private void im5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            num = 5;
            setStars(num);
        }

        /// <summary>
        /// Leaving the whole panel undoes any hover preview by repainting num, which also sets
        /// Score back to num. With no click yet, num is 0, which empties every star and the
        /// caption.
        /// </summary>
        private void sp_MouseLeave(object sender, MouseEventArgs e) {
            setStars(num);
        }

    }
}
