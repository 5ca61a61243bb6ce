/*
 * Shows an offline notice whose text comes from the ContentText dependency property, and keeps the
 * OfflineAnimation storyboard found in resources at construction. A left click on the layout root
 * stops that storyboard when it was found.
 */
namespace Quanevel.Common.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Xaml;
    using System.Windows.Media.Animation;

    public partial class OfflineAnimationControl : UserControl
    {
        public static readonly DependencyProperty ContentTextProperty =
            DependencyProperty.Register("ContentText", typeof(string), typeof(OfflineAnimationControl),
                                        new PropertyMetadata("当前为离线状态，请检查网络设置"));


        private Storyboard sb;

        public OfflineAnimationControl()
        {
            InitializeComponent();
            // FindResource throws if the key cannot be resolved; the as cast gives null when the
            // resource is not a Storyboard, which the click handler checks before stopping.
            sb = this.FindResource("OfflineAnimation") as Storyboard;
        }
        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sb != null)
            {
                sb.Stop();
            }
        }

        public string ContentText
        {
            get { return (string)GetValue(ContentTextProperty); }
            set { this.SetValue(ContentTextProperty, value); }
        }
    }
}
