/*
 * Code-behind for the PDF reader window. It limits the page-number box to digits and sends entered
 * pages to a PdfViewViewModel. It lets the user pan the page image by dragging, keeps the same
 * spot centred while zooming, and maps Escape in a maximized window to InterstitialCommand. On
 * load and on the fit button, FullScreen passes ViewBorder's current size to GetFirst. Zoom
 * centring depends on call order: Scaln_PreviewMouseDown stores the visible centre in localPoint
 * before Scaln_OnValueChanged scrolls to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Image = System.Windows.Controls.Image;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.View
{
    /// <summary>
    /// PdfView.xaml 的交互逻辑
    /// </summary>
    public partial class PdfView : Window
    {
        public PdfView()
        {
            InitializeComponent();
            BindCommand();
            //埋点-PDF阅读器打开
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("JCYD-BC001");
        }

        /// <summary>
        /// Routed command that carries the Escape gesture; cb_Executed handles it.
        /// </summary>
        private RoutedCommand EscCmd = new RoutedCommand("EscCommand", typeof(PdfView));

        /// <summary>
        /// isDrag is true only between a left press on PdfImageView and the next mouse-up.
        /// </summary>
        private bool isDrag = false;
        /// <summary>
        /// startPoint is the press position in PdfImageView coordinates.
        /// </summary>
        private Point startPoint;//起点
        /// <summary>
        /// The zoom anchor, as fractions of the scroll extent; (0.5, 0.5) is the middle.
        /// </summary>
        private Point localPoint = new Point(0.5, 0.5);

        /// <summary>
        /// 判断是否可转换为数字
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        public static bool IsNumberic(string _string)
        {
            // Null and empty give false, as does any character that is not a digit, so "12" passes
            // while "-1" and "1.5" fail; char.IsDigit also accepts Unicode decimal digits other
            // than 0-9.
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            foreach (var item in _string)
            {
                if (!System.Char.IsDigit(item))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 限制只输入数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextPasting(object sender, DataObjectPastingEventArgs e)
        {
            // A paste goes through only if it is string data made entirely of digits; any other
            // data format is cancelled.
            if (e.DataObject.GetDataPresent(typeof(System.String)))
            {
                String text = (String)e.DataObject.GetData(typeof(System.String));
                if (!IsNumberic(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        /// <summary>
        /// 限制文本框为空时space不可用，数字可用，当回车时刷新区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is suppressed here, while typed text is filtered in TextPreviewTextInput.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
            // Enter copies the box text into PageShow as it is, so an empty box gives an empty
            // PageShow, and then runs GoPageCommand.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                var pdfViewViewModel = DataContext as PdfReader.ViewModel.PdfViewViewModel;
                if (pdfViewViewModel != null)
                {
                    var textBox = sender as TextBox;
                    if (textBox != null)
                    {
                        pdfViewViewModel.PageShow = textBox.Text;
                        pdfViewViewModel.GoPageCommand.Execute(null);
                    }
                }
            }
        }

        private void TextPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input is accepted only if every character is a digit; empty text is rejected too.
            if (!IsNumberic(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void BindCommand()
        {
            // Escape with no modifier raises EscCmd, which routes up to this window's binding.
            EscCmd.InputGestures.Add(new KeyGesture(Key.Escape, ModifierKeys.None));
            var cb = new CommandBinding();
            cb.Command = EscCmd;
            cb.Executed += new ExecutedRoutedEventHandler(cb_Executed);
            cb.CanExecute += new CanExecuteRoutedEventHandler(cb_CanExecute);
            CommandBindings.Add(cb);
        }

        void cb_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always executable, so this window always consumes Escape, even when
            // it then does nothing.
            e.Handled = e.CanExecute = true;
        }

        void cb_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // Only a maximized window reacts, and it passes itself as the command parameter; in
            // any other state Escape has no effect.
            if (WindowState == WindowState.Maximized)
            {
                var pdfViewViewModel = this.DataContext as PdfReader.ViewModel.PdfViewViewModel;
                if (pdfViewViewModel != null)
                {
                    pdfViewViewModel.InterstitialCommand.Execute(this);
                }
            }
        }

        private void PdfImageView_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                isDrag = true;
                startPoint = e.GetPosition(PdfImageView);
                PdfImageView.Cursor = Cursors.Hand;
                // Capturing the mouse keeps move and up events coming to PdfImageView even when
                // the pointer leaves it.
                PdfImageView.CaptureMouse();
            }
        }

        private void PdfImageView_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (isDrag)
            {
                Point currentPoint = e.GetPosition(PdfImageView);
                // Offsets move opposite to the pointer: dragging 30 pixels down from startPoint
                // lowers the vertical offset by 30, so the content follows the cursor.
                // ScrollViewer clamps offsets to its valid range.
                PdfScrollViewer.ScrollToVerticalOffset(PdfScrollViewer.VerticalOffset - currentPoint.Y + startPoint.Y);
                PdfScrollViewer.ScrollToHorizontalOffset(PdfScrollViewer.HorizontalOffset - currentPoint.X + startPoint.X);
            }
        }

        private void PdfImageView_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Runs on any mouse-up, so it clears the drag state and releases capture even when no
            // drag began.
            isDrag = false;
            PdfImageView.Cursor = Cursors.Arrow;
            PdfImageView.ReleaseMouseCapture();
        }

        private void WindowMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be held and returns only when it is released,
            // so the usage event is logged after the move ends.
            this.DragMove();
            //埋点-PDF阅读器 - 拖动窗口
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("JCYD-BC013");
        }

        /// <summary>
        /// 窗口显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PdfView_OnLoaded(object sender, RoutedEventArgs e)
        {
            FullScreen();
        }
        public void FullScreen()
        {
            var pdfViewViewModel = this.DataContext as PdfReader.ViewModel.PdfViewViewModel;
            if (pdfViewViewModel != null)
            {
                // ActualWidth and ActualHeight are the laid-out size of ViewBorder; by the time
                // Loaded fires, layout has already run.
                pdfViewViewModel.GetFirst(ViewBorder.ActualWidth, ViewBorder.ActualHeight);
            }
        }

        private void PdfView_OnStateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                // The 5-pixel margin is dropped while maximized.
                BodyBorder.Margin = new Thickness(0.0);
            }
            else
            {
                BodyBorder.Margin = new Thickness(5.0);
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            //埋点-PDF阅读器 - 点击适应窗口
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("JCYD-BC011");
            FullScreen();
        }

        private void Scaln_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //埋点-PDF阅读器 - 缩放
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("JCYD-BC010");
            // An axis is re-centred only when its content is larger than the viewport. The new
            // offset puts the anchor fraction of the extent at the viewport centre. Example:
            // extent height 2000, viewport 500 and localPoint.Y 0.5 give 2000 × 0.5 − 250 = 750,
            // which shows 750 to 1250 with 1000 in the middle.
            if (PdfScrollViewer.ExtentHeight > PdfScrollViewer.ViewportHeight)
            {
                double newVerticalOffset = PdfScrollViewer.ExtentHeight * localPoint.Y - PdfScrollViewer.ViewportHeight / 2.0;
                PdfScrollViewer.ScrollToVerticalOffset(newVerticalOffset);
            }
            if (PdfScrollViewer.ExtentWidth > PdfScrollViewer.ViewportWidth)
            {
                double newHorizontalOffset = PdfScrollViewer.ExtentWidth * localPoint.X - PdfScrollViewer.ViewportWidth / 2.0;
                PdfScrollViewer.ScrollToHorizontalOffset(newHorizontalOffset);
            }
        }

        private void Scaln_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The visible centre is stored as a fraction of the extent, but only when both offsets
            // are non-zero. Example: horizontal offset 600, viewport width 400 and extent width
            // 1000 give (600 + 200) / 1000 = 0.8. If either offset is zero, for example at the top
            // or left edge, the anchor falls back to (0.5, 0.5).
            if (PdfScrollViewer.ContentHorizontalOffset != 0.0 && PdfScrollViewer.ContentVerticalOffset != 0.0)
            {
                double p1 = (PdfScrollViewer.ContentHorizontalOffset + PdfScrollViewer.ViewportWidth / 2.0) / PdfScrollViewer.ExtentWidth;
                double p2 = (PdfScrollViewer.ContentVerticalOffset + PdfScrollViewer.ViewportHeight / 2.0) / PdfScrollViewer.ExtentHeight;
                localPoint = new Point(p1, p2);
            }
            else
            {
                localPoint = new Point(0.5, 0.5);
            }
        }
    }
}
