/*
 * Shows a slideshow of example images for the question or activity type set through the ShowType
 * property. Setting ShowType picks an image folder and a page count. Becoming visible resets to
 * the first page and starts a 5-second timer that moves one page per tick until the last page,
 * then stops. The previous, next and restart buttons stop and restart that timer around each
 * manual page change, so the chosen page stays up for a full interval. All these handlers share
 * num, the 1-based number of the page on screen, and ShowImage turns a 0-based index into a pack
 * URI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl
{
    public partial class ShowExamplesControl
    {
        /// <summary>
        /// The format arguments are the folder chosen by ShowType and a 1-based file number; for
        /// example, path "SingleChoice" with index 0 gives .../ShowExamples/SingleChoice/1.png.
        /// </summary>
        private const string imageUrl =
            "pack://application:,,,/TeacherAssistant.CoursewareEditor.BasicElements;Component/Images/ShowExamples/{0}/{1}.png";

        /// <summary>
        /// The default "" matches no case in the callback, so path stays "" and imageNums stays 0
        /// until a known type is set.
        /// </summary>
        public static readonly DependencyProperty ShowTypeProperty = DependencyProperty.Register(
            "ShowType",
            typeof(string),
            typeof(ShowExamplesControl),
            new PropertyMetadata("", ShowTypeChangedCallBack));

        /// <summary>
        /// Holds the current canvas and bitmap so ReleaseObject can take them out of the grid and
        /// drop the references before the next page is built.
        /// </summary>
        private Canvas ImgCanvas;
        private BitmapImage Img;
        /// <summary>
        /// Page count for the current type; it is the upper clamp for num and the point where the
        /// timer stops.
        /// </summary>
        private int imageNums;

        private string path = "";
        /// <summary>
        /// The 1-based number of the page now shown, which is also the 0-based index of the next
        /// page the timer will show.
        /// </summary>
        private int num = 1;

        private readonly DispatcherTimer time = new DispatcherTimer();

        public ShowExamplesControl()
        {
            InitializeComponent();
            IsVisibleChanged += ShowExamplesControl_IsVisibleChanged;
            //5秒翻页一次
            time.Interval = TimeSpan.FromSeconds(5);
            time.Tick += time_Tick;
        }

        #region 轮播视图

        /// <summary>
        /// 时间Tick事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void time_Tick(object sender, EventArgs e)
        {
            // With imageNums 5, ticks start at num 1..4. At num 4, next is disabled before the
            // last page (index 4) is shown and num becomes 5. The following tick reaches the check
            // below and stops the timer.
            if (num == imageNums - 1)
            {
                next.IsEnabled = false;
            }
            if (num >= imageNums)
            {
                num = imageNums;
                time.Stop();
                return;
            }
            // Shows index num, that is page num+1; the increment then keeps num equal to the page
            // number on screen.
            ShowImage(num);
            pre.IsEnabled = true;
            num++;
        }

        /// <summary>
        /// 显示和隐藏的时候进行相应的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowExamplesControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //初始化为第0页
            num = 1;
            // These resets run on both show and hide, so the control always comes back on page 1.
            pre.IsEnabled = false;
            next.IsEnabled = true;
            //若为显示自动轮播
            if ((bool) e.NewValue)
            {
                // IsVisibleChanged also fires when FanhuiButton_Click collapses the control, and
                // that stops the timer below.
                time.Start();
                ShowImage(0);
                return;
            }
            //假的话不用播
            time.Stop();
        }

        #endregion

        /// <summary>
        /// 依赖属性
        /// </summary>
        public string ShowType
        {
            get { return (string) GetValue(ShowTypeProperty); }
            set { SetValue(ShowTypeProperty, value); }
        }

        /// <summary>
        /// 根据类型给张数，路径赋值
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ShowTypeChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ShowExamplesControl;
            // An unknown type matches no case and keeps the previous path and imageNums.
            switch (e.NewValue.ToString())
            {
                case "单选题":
                    control.path = "SingleChoice";
                    control.imageNums = 5;
                    break;
                case "多选题":
                    control.path = "MultipleChoice";
                    control.imageNums = 5;
                    break;
                case "判断题":
                    control.path = "Judgement";
                    control.imageNums = 5;
                    break;
                case "连线题":
                    control.path = "Line";
                    control.imageNums = 6;
                    break;
                case "分类题":
                    control.path = "Classification";
                    control.imageNums = 6;
                    break;
                case "排序题":
                    control.path = "Sort";
                    control.imageNums = 6;
                    break;
                case "画廊":
                    control.path = "Gallery";
                    control.imageNums = 6;
                    break;
                case "翻牌":
                    control.path = "Flop";
                    control.imageNums = 5;
                    break;
                case "时间轴":
                    control.path = "TimeAxis";
                    control.imageNums = 6;
                    break;
                case "转盘":
                    control.path = "Dial";
                    control.imageNums = 6;
                    break;
                case "知识树":
                    control.path = "KnowledgeTree";
                    control.imageNums = 5;
                    break;
                case "连词成句":
                    control.path = "Sentence";
                    control.imageNums = 6;
                    break;
                case "客观填空":
                    control.path = "ObjectiveFillTest";
                    control.imageNums = 6;
                    break;
                case "选词填空":
                    control.path = "FillTest";
                    control.imageNums = 6;
                    break;
                case "完形填空":
                    control.path = "ClozeTest";
                    control.imageNums = 6;
                    break;
            }
        }

        /// <summary>
        /// 关闭展示视图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FanhuiButton_Click(object sender, RoutedEventArgs e)
        {
            // Collapsing raises IsVisibleChanged, which stops the timer and resets num before
            // ReleaseObject clears the image.
            Visibility = Visibility.Collapsed;
            ReleaseObject();
        }

        /// <summary>
        /// 从头重新播放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CongZuoButton_Click(object sender, RoutedEventArgs e)
        {
            // Stopping before Start restarts the interval, so the first page again gets a full 5
            // seconds.
            time.Stop();
            num = 1;
            ShowImage(0);
            pre.IsEnabled = false;
            next.IsEnabled = true;
            time.Start();
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreButton_Click(object sender, RoutedEventArgs e)
        {
            time.Stop();
            // Decrements first, then shows num-1. From num 3 (index 2 on screen), num becomes 2
            // and index 1 is shown.
            num--;
            ShowImage(num - 1);
            next.IsEnabled = true;
            // Back on page 1 there is nothing earlier to show, so the previous button is disabled.
            if (num <= 1)
            {
                num = 1;
                pre.IsEnabled = false;
            }
            time.Start();
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            time.Stop();
            // From num 2, num becomes 3 and index 2 is shown. Reaching imageNums disables next.
            // The restarted timer's next tick then finds num >= imageNums and stops.
            num++;
            ShowImage(num - 1);
            pre.IsEnabled = true;
            if (num >= imageNums)
            {
                num = imageNums;
                next.IsEnabled = false;
            }
            time.Start();
        }

        /// <summary>
        /// 显示图片
        /// </summary>
        /// <param name="index"></param>
        private void ShowImage(int index)
        {
            // Drops the previous canvas and bitmap before the new page is built.
            ReleaseObject();
            var imageSource = string.Format(imageUrl, path, index + 1);
            ImgCanvas = new Canvas();
            Img = Utils.PathToBitmapImage(imageSource, default(Size));
            ImgCanvas.Background = new System.Windows.Media.ImageBrush(Img) {Stretch = System.Windows.Media.Stretch.Uniform};
            // Cleared again because ReleaseObject only clears when a canvas existed, so on the
            // first call too the grid ends up holding just the new canvas.
            grid.Children.Clear();
            grid.Children.Add(ImgCanvas);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        #region ReleaseObject

        private void ReleaseObject()
        {
            // The null checks let this run when no image was ever shown, as from
            // FanhuiButton_Click.
            if (ImgCanvas != null)
            {
                grid.Children.Clear();
                ImgCanvas.Background = null;
                ImgCanvas = null;
            }
            if (Img != null)
            {
                Img = null;
            }
        }

        #endregion
    }
}
