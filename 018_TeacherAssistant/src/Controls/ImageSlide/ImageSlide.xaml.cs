/*
 * Shows a slideshow of tool images with a list of position points, cycling through them on a
 * five-second DispatcherTimer. Assigning Imagelist shows the placeholder image, starts caching
 * each image under ToolCenter/ImageCache/<OperateID>, binds the list to the point list, selects
 * the first entry and starts the timer. Images already cached have their ImagePath switched to the
 * local file at once. The others are downloaded in work passed to AsyncHelper.DoAsync, written
 * under a temporary name and then moved into place. A static list shared by all instances records
 * the URLs being downloaded, so the same URL is not fetched twice at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Net;
using System.IO;
using System.Threading;
using Quanevel.Common.ToolCenter.Models;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Controls.ImageSlide
{
    /// <summary>
    /// ImageSlide.xaml 的交互逻辑
    /// </summary>
    public partial class ImageSlide : UserControl
    {
        public static readonly string ImageCachePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToolCenter", "ImageCache");
        /// <summary>
        /// Static and shared by every ImageSlide; it is always accessed under lock because the
        /// download work removes entries from it.
        /// </summary>
        private static List<string> downloadList = new List<string>();

        #region 依赖项属性值
        /// <summary>
        /// Used as the cache sub-folder name, so it needs to be set before Imagelist, whose change
        /// callback reads it.
        /// </summary>
        public static readonly DependencyProperty OperateIDProperty = DependencyProperty.Register("OperateID", typeof(string), typeof(ImageSlide),
                                            new PropertyMetadata(string.Empty));

        /// <summary>
        /// 操作编号
        /// 工具：toolcode
        /// 参数：toolid
        /// </summary>
        public string OperateID
        {
            get { return (string)GetValue(OperateIDProperty); }
            set { SetValue(OperateIDProperty, value); }
        }
        public static readonly DependencyProperty ImagelistProperty = DependencyProperty.Register("Imagelist", typeof(List<ToolImageInfo>), typeof(ImageSlide),
                                                                    new PropertyMetadata(null, ImagelistPropertyChangedCallback));
        public List<ToolImageInfo> Imagelist
        {
            get { return (List<ToolImageInfo>)GetValue(ImagelistProperty); }
            set { SetValue(ImagelistProperty, value); }
        }

        /// <summary>
        /// The Tick handler and the five-second interval are attached in UserControl_Loaded, so
        /// calling Play before loading runs a timer that has no handler.
        /// </summary>
        private DispatcherTimer switchPicTimer = new DispatcherTimer();
        private int defaultInterval = 5;
        #endregion
        public ImageSlide()
        {
            InitializeComponent();
            // Imagelist still holds its default null here; the property-changed callback sets the
            // real ItemsSource later.
            lbImagePointList.ItemsSource = this.Imagelist;
        }

        public void Play()
        {
            switchPicTimer.IsEnabled = true;
            switchPicTimer.Start();
        }
        public void Stop()
        {
            switchPicTimer.IsEnabled = false;
            switchPicTimer.Stop();
        }

        public void Distroy()
        {
            // Only detaches the tick handler; the timer keeps its enabled state until Stop is
            // called.
            switchPicTimer.Tick -= SwitchPicEvent;
        }

        /// <summary>
        /// 切换图片事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SwitchPicEvent(object sender, EventArgs e)
        {
            if (null != this.Imagelist)
            {
                // Starts a half-second fade of imgShow from 1 to 0.3; SwitchPic then immediately
                // advances the selection and starts an opacity animation from 0.3 to 1.
                DoHandlerStop(UIElement.OpacityProperty, 1, 0.3, 0.5, this.imgShow);
                SwitchPic(null, null);
            }
        }

        /// <summary>
        /// 切换图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SwitchPic(object sender, EventArgs e)
        {
            // Advances by one and wraps. With three images, index 2 becomes 0, and an index of -1
            // (nothing selected) also becomes 0.
            lbImagePointList.SelectedIndex = lbImagePointList.SelectedIndex < Imagelist.Count - 1 ? lbImagePointList.SelectedIndex + 1 : 0;
            DoHandlerStop(UIElement.OpacityProperty, 0.3, 1, 1.5, this.imgShow);
        }

        public void DoHandlerStop(DependencyProperty dp, double from, double to, double duration, UIElement element, EventHandler complateHander = null)
        {
            var da = new DoubleAnimation();
            da.From = from;
            da.To = to;
            da.Duration = TimeSpan.FromSeconds(duration);
            // With FillBehavior.Stop, the property returns to its base value when the animation
            // ends instead of holding the To value.
            da.FillBehavior = System.Windows.Media.Animation.FillBehavior.Stop;
            if (null != complateHander) da.Completed += complateHander;
            element.BeginAnimation(dp, da);
        }

        /// <summary>
        /// 下载幻灯片图片
        /// </summary>
        /// <param name="id"></param>
        /// <param name="imagelist"></param>
        public void DownLoadImamge(string id, List<ToolImageInfo> imagelist)
        {
            try
            {
                foreach (var item in imagelist)
                {
                    var dir = System.IO.Path.Combine(ImageCachePath, id);
                    var source = item.ImagePath;
                    var filename = System.IO.Path.Combine(dir, System.IO.Path.GetFileName(source));
                    // A cached file replaces the remote path right away and hides the placeholder
                    // image.
                    if (File.Exists(filename))
                    {
                        item.ImagePath = filename;
                        SetImageVisible(false);
                    }
                    else
                    {
                        lock (downloadList)
                        {
                            // If a download of this URL is already in progress, the method
                            // returns, and the remaining items of this list are not processed in
                            // this call.
                            if (downloadList.Contains(source))
                                return;
                            downloadList.Add(source);
                        }
                        AsyncHelper.DoAsync(() =>
                        {
                            // A GUID temporary name keeps a partly written file out of the final
                            // cache name, which the File.Exists check above relies on.
                            var temp = System.IO.Path.Combine(dir, Guid.NewGuid().ToString());

                            try
                            {
                                var result = DownloadFile(temp, source);
                                if (result)
                                {
                                    // DownloadFile closes its streams in its finally block before
                                    // it returns, so the temporary file can be moved here.
                                    File.Move(temp, filename);
                                    item.ImagePath = filename;
                                }
                                else
                                {
                                    Quanevel.Common.Utility.Logger.Log.Error("下载幻灯片图片失败：" + source);

                                    if (File.Exists(temp))
                                        File.Delete(temp);
                                }
                            }
                            catch (Exception ex)
                            {
                                Quanevel.Common.Utility.Logger.Log.Error(ex);
                            }
                            finally
                            {
                                // Removing the URL in finally lets a later call retry it after a
                                // failure or an exception.
                                lock (downloadList)
                                    downloadList.Remove(source);
                            }
                        }, null);

                    }
                }
            }
            catch (Exception ex)
            {
                Quanevel.Common.Utility.Logger.Log.Error("下载幻灯片图片出现异常", ex);
            }
        }
        private bool DownloadFile(string fileName, string url)
        {
            bool result = false;
            HttpWebRequest req = null;
            HttpWebResponse rsp = null;
            Stream inStream = null;
            Stream outStream = null;
            // Any file already at the target path is deleted, and the cache directory is created,
            // before the request starts.
            if (File.Exists(fileName)) File.Delete(fileName);
            var dir = System.IO.Path.GetDirectoryName(fileName);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            try
            {
                req = (HttpWebRequest)HttpWebRequest.Create(url);
                // The 5000 millisecond timeout applies to obtaining the response. Any failure, a
                // timeout included, ends in the catch and returns false.
                req.Timeout = 5000;
                rsp = (HttpWebResponse)req.GetResponse();
                inStream = rsp.GetResponseStream();
                outStream = new FileStream(fileName, FileMode.Create);
                // Copies the body in 1024-byte chunks until Read returns 0 at the end of the
                // stream.
                byte[] buffer = new byte[1024];
                int length = inStream.Read(buffer, 0, buffer.Length);
                while (length > 0)
                {
                    outStream.Write(buffer, 0, length);
                    length = inStream.Read(buffer, 0, buffer.Length);
                }
                // Hides the placeholder through the application dispatcher, which queues the
                // change for the UI thread.
                App.Current.Dispatcher.BeginInvoke(new Action(() => { SetImageVisible(false); }));
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (rsp != null) rsp.Close();
                if (req != null) req.Abort();
                if (outStream != null) outStream.Close();
                if (inStream != null) inStream.Close();
            }
            return result;
        }
        private void SetImageVisible(bool p)
        {
            imgDefault.Visibility = p ? Visibility.Visible : Visibility.Collapsed;
        }
        private static void ImagelistPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var c = (ImageSlide)sender;
            // Shows the placeholder while the new list is prepared; it is hidden once a cached
            // file is found or a download finishes.
            c.imgDefault.Visibility = System.Windows.Visibility.Visible;
            if (e.Property == ImagelistProperty)
            {
                c.Imagelist = (List<ToolImageInfo>)e.NewValue;
                c.DownLoadImamge(c.OperateID, c.Imagelist);
                c.lbImagePointList.ItemsSource = c.Imagelist;
                c.lbImagePointList.SelectedIndex = 0;
                c.Play();
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Tick is attached on every load and detached on unload, which keeps one subscription
            // while the control is loaded; the interval is defaultInterval, 5 seconds.
            switchPicTimer.Tick += SwitchPicEvent;
            switchPicTimer.Interval = new TimeSpan(0, 0, defaultInterval);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            switchPicTimer.Tick -= SwitchPicEvent;
        }
    }
}
