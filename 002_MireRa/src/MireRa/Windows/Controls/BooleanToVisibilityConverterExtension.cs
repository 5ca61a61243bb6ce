using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using MireRa.Windows.Controls;
using MireRa.Windows.Data;

namespace MireRa.Windows.Controls
{
	/// <summary>
	/// 将布尔值绑定转换为表现绑定的 Visibility、Visibility 绑定转换为布尔值绑定的转换器。
	/// </summary>
	/// <remarks>
	/// <para>
	/// <see cref="Visibility.Collapsed"/> 和 <see cref="Visibility.Hidden"/> 转换为 <see langword="false"/>。
	/// </para>
	/// <para>
	/// 如果布尔值的绑定结果是 <see cref="Nullable{Boolean}"/> 且为 <see langword="true"/> 可转换为表现绑定的 <see cref="Visibility"/> 的 <see cref="Visibility.Visible"/>，为 <see langword="false"/> 可转换为表现绑定的 <see cref="Visibility"/> 的 <see cref="Visibility.Collapsed"/>；如果为 <see langword="null"/>，则按 <see langword="false"/> 处理。
	/// </para>
	/// </remarks>
	[Localizability(LocalizationCategory.NeverLocalize)]
	public sealed class BooleanToVisibilityConverterExtension : ValueConverterExtension
	{
		/// <summary>
		/// 创建 <see cref="BooleanToVisibilityConverterExtension"/> 类的新实例。
		/// </summary>
		public BooleanToVisibilityConverterExtension() { }

		/// <summary>
		/// 将绑定源值转换为绑定目标值。
		/// </summary>
		/// <param name="value"><see cref="bool"/>绑定的结果。</param>
		/// <param name="targetType">绑定目标属性的类型。</param>
		/// <param name="parameter">如果不为 <see langword="null"/>，则对结果取反。</param>
		/// <param name="culture">要用在转换器中的区域性。</param>
		/// <returns>
		/// 转换后的值。
		/// </returns>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Anything that is not a bool, including null and a null bool?, counts as false.
			bool booleanValue = value is bool ? (bool)value :
				value is bool? ? ((bool?)value).GetValueOrDefault() : false;
			// Only the presence of parameter matters: ConverterParameter=False inverts just as
			// True does.
			if (parameter != null)
				booleanValue = !booleanValue;
			// false always maps to Collapsed, never Hidden.
			return booleanValue ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// 将绑定目标值转换为绑定源值。
		/// </summary>
		/// <param name="value"><see cref="Visibility"/>绑定的结果。</param>
		/// <param name="targetType">要转换为的类型。</param>
		/// <param name="parameter">如果不为 <see langword="null"/>，则对结果取反。</param>
		/// <param name="culture">要用在转换器中的区域性。</param>
		/// <returns>
		/// 转换后的值。
		/// </returns>
		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Hidden, Collapsed and any non-Visibility value give false before inversion.
			bool booleanValue = value is Visibility && (Visibility)value == Visibility.Visible;
			if (parameter != null)
				booleanValue = !booleanValue;
			// The result is a bool whatever targetType asks for.
			return booleanValue;
		}
	}
}
