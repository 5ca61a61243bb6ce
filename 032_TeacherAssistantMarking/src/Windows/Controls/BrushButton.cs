/*
 * Button that adds dependency properties for a style to bind. They cover background and foreground
 * brushes for the mouse-over, pressed and disabled states, a corner radius and a trimmed-text
 * flag. The class has no behaviour of its own beyond these properties and its default style key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeacherAssistant.Marking.Windows.Controls
{
    public class BrushButton : Button
    {
        public Brush MouseOverBackground
        {
            get { return (Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }

        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Brush DisableBackground
        {
            get { return (Brush)GetValue(DisableBackgroundProperty); }
            set { SetValue(DisableBackgroundProperty, value); }
        }

        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }

        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }

        public Brush DisableForeground
        {
            get { return (Brush)GetValue(DisableForegroundProperty); }
            set { SetValue(DisableForegroundProperty, value); }
        }

        public bool EnableAutoShowTrimmedText
        {
            get { return (bool)GetValue(EnableAutoShowTrimmedTextProperty); }
            set { SetValue(EnableAutoShowTrimmedTextProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so this brush and the other brushes without a stated
        /// default start as null.
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.Register("MouseOverBackground", typeof(System.Windows.Media.Brush), typeof(BrushButton));

        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.Register("PressedBackground", typeof(System.Windows.Media.Brush), typeof(BrushButton));

        /// <summary>
        /// Corners default to a uniform radius of 8.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(BrushButton), new PropertyMetadata(new CornerRadius(8.0)));

        /// <summary>
        /// The default disabled background is one solid brush, parsed once from a hex colour string
        /// and shared as the default by every BrushButton.
        /// </summary>
        public static readonly DependencyProperty DisableBackgroundProperty =
            DependencyProperty.Register("DisableBackground", typeof(System.Windows.Media.Brush), typeof(BrushButton), new PropertyMetadata(new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#C6C6C6"))));

        public static readonly DependencyProperty PressedForegroundProperty =
            DependencyProperty.Register("PressedForeground", typeof(System.Windows.Media.Brush), typeof(BrushButton));

        public static readonly DependencyProperty MouseOverForegroundProperty =
            DependencyProperty.Register("MouseOverForeground", typeof(System.Windows.Media.Brush), typeof(BrushButton));

        public static readonly DependencyProperty DisableForegroundProperty =
            DependencyProperty.Register("DisableForeground", typeof(System.Windows.Media.Brush), typeof(BrushButton));

        public static readonly DependencyProperty EnableAutoShowTrimmedTextProperty =
            DependencyProperty.Register( "EnableAutoShowTrimmedText", typeof( bool ), typeof( BrushButton ), new PropertyMetadata( false ) );

        static BrushButton()
        {
            // Without this override the control would look up Button's default style instead of
            // the theme style keyed by BrushButton.
            DefaultStyleKeyProperty.OverrideMetadata( typeof( BrushButton ), new FrameworkPropertyMetadata( typeof( BrushButton ) ) );
        }
    }
}
