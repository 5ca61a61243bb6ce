/*
 * A color palette control whose preset buttons each carry a hex color string as their
 * CommandParameter. A separate button asks for more colors. A preset click turns that string into
 * an opaque SolidColorBrush, stores it as SelectedColor and raises ColorButtonClick. A more-colors
 * click only raises MoreColorButtonClick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class ColorPicker : UserControl
    {
        private Brush _selectedColor;

        public event EventHandler MoreColorButtonClick;

        public event EventHandler ColorButtonClick;

        public Brush SelectedColor
        {
            get { return _selectedColor; }
        }
        public ColorPicker()
        {
            InitializeComponent();
            // SelectedColor is non-null before any preset is clicked.
            _selectedColor = new SolidColorBrush();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The selection only changes while a ColorButtonClick handler is subscribed.
            if (ColorButtonClick != null)
            {
                string s = (sender as Button).CommandParameter.ToString();
                // Characters 1–2, 3–4 and 5–6 are read as hex red, green and blue, with alpha
                // fixed at 255. For example, "#FF8000" gives R=255, G=128, B=0.
                _selectedColor = new SolidColorBrush(Color.FromArgb(255, byte.Parse(s.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier), byte.Parse(s.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier), byte.Parse(s.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier)));
                // Handlers receive the raw parameter string as sender, not the control; the parsed
                // brush is read from SelectedColor.
                ColorButtonClick((sender as Button).CommandParameter, e);

            }
        }
        private void MoreColorButton_Click(object sender, RoutedEventArgs e)
        {
            if (MoreColorButtonClick != null)
            {
                // Unlike ColorButtonClick, the sender here is the picker itself.
                MoreColorButtonClick(this, e);
            }
        }
        public Visibility CustomerColor
        {
            get { return (Visibility)GetValue(CustomerColorProperty); }
            set { SetValue(CustomerColorProperty, value); }
        }
        /// <summary>
        /// A bindable Visibility that defaults to Visible.
        /// </summary>
        public static readonly DependencyProperty CustomerColorProperty = DependencyProperty.Register("CustomerColor", typeof(Visibility), typeof(ColorPicker), new PropertyMetadata(Visibility.Visible));
    }
}
