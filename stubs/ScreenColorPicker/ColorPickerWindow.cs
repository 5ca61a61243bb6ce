// Stand-in for ScreenColorPicker's colour picker window (the real one also samples colours from the
// screen): a plain dialog choosing a colour with red, green and blue sliders.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ScreenColorPicker
{
    public class ColorPickerWindow : Window
    {
        private readonly Slider[] sliders = new Slider[3];
        private readonly Rectangle preview = new Rectangle { Height = 30, Margin = new Thickness(4) };

        /// <summary>
        /// The chosen colour; set before ShowDialog to start from it.
        /// </summary>
        public Color SelectedColor { get; set; }

        public ColorPickerWindow()
        {
            Title = "颜色";
            Width = 260;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            StackPanel panel = new StackPanel();
            panel.Children.Add(preview);
            for (int i = 0; i < 3; i++)
            {
                sliders[i] = new Slider { Minimum = 0, Maximum = 255, Margin = new Thickness(4) };
                sliders[i].ValueChanged += (s, e) => UpdatePreview();
                panel.Children.Add(sliders[i]);
            }
            Button ok = new Button { Content = "确定", IsDefault = true, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            panel.Children.Add(ok);
            Content = panel;
            Loaded += (s, e) =>
            {
                Color start = SelectedColor;
                sliders[0].Value = start.R;
                sliders[1].Value = start.G;
                sliders[2].Value = start.B;
            };
        }

        private void UpdatePreview()
        {
            SelectedColor = Color.FromRgb((byte)sliders[0].Value, (byte)sliders[1].Value, (byte)sliders[2].Value);
            preview.Fill = new SolidColorBrush(SelectedColor);
        }
    }
}
