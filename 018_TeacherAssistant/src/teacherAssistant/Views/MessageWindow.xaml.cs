/*
 * Fills the primary screen with a notification that downloads an image or a video and displays it.
 * On load the window covers the screen and loops a progress GIF in the MediaElement as a
 * placeholder. Two seconds later a timer that fires once downloads the file named by the
 * NotifyData's Content URL. Depending on the Title code, it then shows the file as an image or
 * swaps it in for the GIF as the MediaElement's source.
 */
using System;
using System.IO;
using teacherAssistant.Apis;
using teacherAssistant.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace teacherAssistant.Views
{
    /// <summary>
    /// MessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindow : Window
    {
        EduApi eduApi = new EduApi();
        public MessageWindow()
        {
            InitializeComponent();
            this.Loaded += MessageWindow_Loaded;
        }

        private void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Left = 0;
            this.Top = 0;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
            picture.Height = this.Height;
            picture.Width = this.Width;

            string gifPath = AppDomain.CurrentDomain.BaseDirectory + "\\" + "progress_bar.gif";
            
            // Manual mode hands playback to Stop and Play, and the Loaded and MediaEnded handlers
            // below restart the media, so the GIF loops.
            video.LoadedBehavior = MediaState.Manual;
            video.Loaded += media_Loaded;
            video.MediaEnded += media_MediaEnded;
            video.Visibility = Visibility.Visible;
            video.Height = 100;
            video.Width = 300;
           
            video.BeginInit();
            video.Source = new Uri(gifPath, UriKind.RelativeOrAbsolute);
            video.EndInit();
            video.Stop();
            video.Play();
            DispatcherTimer timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(2)
            };

            // The tick stops the timer at its end, so this runs once; it waits for downFile to
            // return before it changes the view.
            timer.Tick += (object a, EventArgs b) =>
            {
                string type = "";
                string url = "";
                string fileName = "";
                string localFile = "";
                NotifyData dt = this.DataContext as NotifyData;

                if (dt != null)
                {
                    type = dt.Title;
                    url = dt.Content;
                    // The last URL segment becomes the local file name, so ".../a/b.png" gives
                    // "b.png".
                    fileName = System.IO.Path.GetFileName(url);
                    localFile = this.eduApi.downFile(url, fileName);

                    // Title is a type code: "1" shows an image and "2" a video, while any other
                    // value leaves the GIF playing.
                    if (type == "1")
                    {
                        BitmapImage bitImg = new BitmapImage();
                        bitImg.BeginInit();
                        bitImg.UriSource = new Uri(localFile);
                        // Decodes the image 320 pixels wide, and the height scales to keep its
                        // aspect ratio.
                        bitImg.DecodePixelWidth = 320;
                        bitImg.EndInit();
                        picture.Source = bitImg;
                        video.Visibility = Visibility.Hidden;
                        picture.Visibility = Visibility.Visible;
                    }
                    else if (type == "2")
                    {
                        // The GIF's MediaElement takes the video as its new source and grows to
                        // full screen, and its MediaEnded handler restarts whatever it plays.
                        video.Source = new Uri(localFile, UriKind.RelativeOrAbsolute);
                        video.Height = this.Height;
                        video.Width = this.Width;
                        picture.Visibility = Visibility.Hidden;
                        video.Visibility = Visibility.Visible;
                    }
                    
                }
                timer.Stop();
            };
            timer.Start();




        }


        /// <summary>
        /// Stop then Play rewinds to the start, which loops the media.
        /// </summary>
        private void media_MediaEnded(object sender, RoutedEventArgs e)
        {
            (sender as MediaElement).Stop();
            (sender as MediaElement).Play();
        }

        private void media_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as MediaElement).Stop();
            (sender as MediaElement).Play();
        }
        /// <summary>
        /// Moves one millisecond past the current position instead of rewinding.
        /// </summary>
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            var loadedElement = (MediaElement)sender;
            loadedElement.Position = loadedElement.Position.Add(TimeSpan.FromMilliseconds(1));
        }
    }
}
