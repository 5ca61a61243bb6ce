using System;
using System.Windows;
using System.Windows.Controls;

namespace MireRa.Windows.Controls
{
    /// <summary>
    /// 板擦选项：擦法（<see cref="EraserType"/>）和清空
    /// </summary>
    public partial class EraserControl : UserControl
    {
        public static readonly RoutedEvent EraserAllEvent =
            EventManager.RegisterRoutedEvent(nameof(EraserAll), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EraserControl));

        public static readonly RoutedEvent EraserTypeChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(EraserTypeChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<EraserType>), typeof(EraserControl));

        public static readonly DependencyProperty EraserTypeProperty =
            DependencyProperty.Register(nameof(EraserType), typeof(EraserType), typeof(EraserControl), new PropertyMetadata(EraserType.DirtyPoint, OnEraserTypeChanged));

        public EraserType EraserType
        {
            get { return (EraserType)GetValue(EraserTypeProperty); }
            set { SetValue(EraserTypeProperty, value); }
        }

        /// <summary>
        /// 点了清空
        /// </summary>
        public event RoutedEventHandler EraserAll
        {
            add { AddHandler(EraserAllEvent, value); }
            remove { RemoveHandler(EraserAllEvent, value); }
        }

        public event RoutedPropertyChangedEventHandler<EraserType> EraserTypeChanged
        {
            add { AddHandler(EraserTypeChangedEvent, value); }
            remove { RemoveHandler(EraserTypeChangedEvent, value); }
        }

        public EraserControl()
        {
            InitializeComponent();
        }

        private static void OnEraserTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as EraserControl;
            control.RaiseEvent(new RoutedPropertyChangedEventArgs<EraserType>((EraserType)e.OldValue, (EraserType)e.NewValue, EraserTypeChangedEvent));
        }

        private void EraserType_Checked(object sender, RoutedEventArgs e)
        {
            EraserType = (EraserType)Enum.Parse(typeof(EraserType), (sender as RadioButton).Tag.ToString());
        }

        private void EraserAll_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(EraserAllEvent, this));
        }
    }
}
