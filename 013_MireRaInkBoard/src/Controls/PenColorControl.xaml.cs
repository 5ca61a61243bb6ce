/*
 * Lets the user pick one of three fixed pen colors with radio buttons and exposes the choice as
 * the FillColor dependency property, so bindings and the converters below can follow it. Each
 * checked button's Tag selects an RGB value, and checks raised before the control has loaded are
 * ignored so the current value stays in place during startup.
 */
using System.Windows;
using System.Windows.Controls;

namespace MireRa.InkBoard.Controls
{
    public partial class PenColorControl : UserControl
    {
        /// <summary>
        /// The default is 255,17,0, the same value the first tag branch sets, so it formats as
        /// #FFFF1100 and both converters resolve it to their first image.
        /// </summary>
        public static readonly System.Windows.DependencyProperty FillColorProperty =
         System.Windows.DependencyProperty.Register("FillColor", typeof(System.Windows.Media.Color)
             , typeof(PenColorControl), new System.Windows.PropertyMetadata(System.Windows.Media.Color.FromRgb(255, 17, 0), null));

        public System.Windows.Media.Color FillColor
        {
            get { return (System.Windows.Media.Color)GetValue(FillColorProperty); }
            set
            {
                SetValue(FillColorProperty, value);
            }
        }

        public PenColorControl()
        {
            InitializeComponent();
            this.Loaded += PenColorControl_Loaded;
        }

        private void PenColorControl_Loaded(object sender, RoutedEventArgs e)
        {
            string str = FillColor.ToString();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {

            // Any Checked event raised before Loaded, such as from a button marked as checked in
            // XAML, is dropped so it cannot overwrite FillColor while the control is still being
            // built.
            if (!this.IsLoaded)
            {
                return;
            }
            RadioButton radioButton = sender as RadioButton;
            if (radioButton != null)
            {
                if ((radioButton.IsChecked == true))
                {
                    // A Tag other than the three listed leaves FillColor unchanged.
                    if (radioButton.Tag.ToString() == "红")
                    {

                        FillColor = System.Windows.Media.Color.FromRgb(255, 17, 0);
                    }
                    else if (radioButton.Tag.ToString() == "黄")
                    {
                        FillColor = System.Windows.Media.Color.FromRgb(255, 203, 6);
                    }
                    else if (radioButton.Tag.ToString() == "蓝")
                    {
                        FillColor = System.Windows.Media.Color.FromRgb(0, 122, 255);
                    }
                }
            }
        }
    }
}
