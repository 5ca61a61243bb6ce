/*
 * Displays a picture loaded from the file path in Source. On load it decodes the file into the img
 * element if nothing is shown yet. On unload it clears the element, so the bitmap is dropped and
 * rebuilt from Source the next time the control loads. IsEnabledEx enables or disables the whole
 * grid. InitImage is a separate loader that reads a file fully into memory before decoding it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    /// <summary>
    /// ImageControl.xaml 的交互逻辑
    /// </summary>
    public partial class ImageControl : UserControl
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(ImageControl), null);

        public ImageControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ImageControl_Loaded);
            this.Unloaded += new RoutedEventHandler(ImageControl_Unloaded);
        }

        void ImageControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clearing the source and forcing a layout pass releases the bitmap as soon as the
            // control leaves the tree; the next Loaded then reloads it, because img.Source is null
            // again.
            if (img.Source != null)
            {
                this.img.Source = null;
                this.img.UpdateLayout();
            }
        }

        bool isLoaded = false;
        void ImageControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills only an empty image, so if Loaded fires again without an unload in between,
            // the file is not read again.
            if (img.Source == null)
            {
                img.Source = CommonUtils.Utils.PathToBitmapImage(Source);
            }
        }

        void ImageControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Height = e.NewSize.Height;
            Width = e.NewSize.Width;
        }

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        /// <summary>
        /// 内存换性能 2016/2/26
        /// </summary>
        private BitmapImage InitImage(string filePath)
        {
            // Any path that File.Exists rejects, including a null one, gives null instead of an
            // exception.
            if (!File.Exists(filePath)) return null;
            byte[] bytes = File.ReadAllBytes(filePath);
            BitmapImage image;
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = stream;
                // OnLoad decodes the whole image during EndInit. That is what lets the stream be
                // disposed when the using block ends while the bitmap stays usable and the file
                // stays unlocked.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
            }
            return image;
        }

        public static readonly DependencyProperty IsEnabledExProperty = DependencyProperty.Register(
"IsEnabledEx", typeof(bool), typeof(ImageControl),
new PropertyMetadata(IsEnabledExPropertyChangedCallback));
        public bool IsEnabledEx
        {
            get
            {
                return (bool)this.GetValue(IsEnabledExProperty);
            }
            set
            {
                this.SetValue(IsEnabledExProperty, value);
            }
        }

        private static void IsEnabledExPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageControl ctrl = d as ImageControl;
            ctrl.SetIsEnabled(ctrl.IsEnabledEx);
        }

        public void SetIsEnabled(bool isEnabled)
        {
            // Disabling the grid disables everything inside it, whereas the audio and video
            // controls toggle only their main image.
            this.grid.IsEnabled = isEnabled;
        }
    }
}
