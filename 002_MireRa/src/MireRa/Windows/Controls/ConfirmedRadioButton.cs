using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace MireRa.Windows.Controls
{
	/// <summary>
	/// 表示一个可确认选取状态的<see cref="RadioButton"/>。
	/// </summary>
	public class ConfirmedRadioButton : RadioButton
	{
		/// <summary>
		/// 获取或设置一个值，该值指示该控件的状态是否是已确认的选取状态。
		/// </summary>
		public bool IsConfirmed
		{
			get => (bool)GetValue(IsConfirmedProperty);
			set => SetValue(IsConfirmedProperty, value);
		}

		/// <summary>
		/// 获取或设置一个值，该值指示是否使用原始的<see cref="RadioButton"/>来响应鼠标左键单击事件。
		/// </summary>
		/// <value>
		/// <see langword="true"/>，使用原始的<see cref="RadioButton"/>来响应鼠标左键单击事件；否则为<see langword="false"/>。
		/// </value>
		public bool UseRawRadioButton
		{
			get => (bool)GetValue(UseRawRadioButtonProperty);
			set => SetValue(UseRawRadioButtonProperty, value);
		}

		// 表示一个值，该值指示该控件的状态是否是已确认的选取状态。
		/// <summary>
		/// <see cref="IsConfirmed"/>的依赖属性。
		/// </summary>
		public static readonly DependencyProperty IsConfirmedProperty =
			DependencyProperty.Register(nameof(IsConfirmed), typeof(bool), typeof(ConfirmedRadioButton), new PropertyMetadata(BooleanBoxes.FalseBox, OnIsConfirmedChanged));

		// 表示一个值，该值指示是否使用原始的<see cref="RadioButton"/>行为。
		/// <summary>
		/// <see cref="UseRawRadioButton"/>的依赖属性。
		/// </summary>
		public static readonly DependencyProperty UseRawRadioButtonProperty =
			DependencyProperty.Register(nameof(UseRawRadioButton), typeof(bool), typeof(ConfirmedRadioButton), new PropertyMetadata(false));

		/// <summary>
		/// 初始化<see cref="ConfirmedRadioButton"/>类的新实例。
		/// </summary>
		public ConfirmedRadioButton() { }

		/// <summary>
		/// 引发 <see cref="System.Windows.Controls.Primitives.ButtonBase.Click"/> 路由事件。
		/// 已选取时，切换<see cref="IsConfirmed"/>。
		/// </summary>
		protected override void OnClick()
		{
			// The check runs before base.OnClick, which checks an unchecked button. The first
			// click therefore only checks, and a click on a checked button toggles IsConfirmed.
			// Unless UseRawRadioButton is true, OnIsConfirmedChanged copies the old value into
			// IsHitTestVisible. Confirming then makes the button ignore the mouse, and
			// unconfirming makes it hit-testable again.
			if (IsChecked == true)
				SetCurrentValue(IsConfirmedProperty, !IsConfirmed);
			base.OnClick();
		}

		/// <summary>
		/// 在控件取消选取时调用，并取消确认状态。
		/// </summary>
		/// <param name="e">事件数据。</param>
		protected override void OnUnchecked(RoutedEventArgs e)
		{
			// Losing the check always clears confirmation, and SetCurrentValue keeps any binding
			// on IsConfirmed.
			SetCurrentValue(IsConfirmedProperty, BooleanBoxes.FalseBox);
			base.OnUnchecked(e);
		}

		// <see cref="IsConfirmed"/>的更改处理程序。
		// <param name="d">更改可用范围的依赖属性。</param>
		// <param name="e">事件数据。</param>
		private static void OnIsConfirmedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// 如果未使用原始<see cref="RadioButton"/>，则以旧值设置命中测试可见性。
			if (!(bool)d.GetValue(UseRawRadioButtonProperty))
				d.SetCurrentValue(UIElement.IsHitTestVisibleProperty, e.OldValue);
		}
	}
}
