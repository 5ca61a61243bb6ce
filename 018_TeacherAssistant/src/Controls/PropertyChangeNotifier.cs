using System;
using System.Windows;
using System.Windows.Data;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// Raises ValueChanged whenever the watched dependency property of the source changes
    /// (ProgressComplete watches its ActualWidth). It binds its own Value to that property.
    /// </summary>
    public sealed class PropertyChangeNotifier : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(PropertyChangeNotifier),
                new FrameworkPropertyMetadata(null, OnValueChanged));

        public event EventHandler ValueChanged;

        public PropertyChangeNotifier(DependencyObject source, DependencyProperty property)
        {
            var binding = new Binding { Path = new PropertyPath(property), Mode = BindingMode.OneWay, Source = source };
            BindingOperations.SetBinding(this, ValueProperty, binding);
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var notifier = (PropertyChangeNotifier)d;
            notifier.ValueChanged?.Invoke(notifier, EventArgs.Empty);
        }
    }
}
