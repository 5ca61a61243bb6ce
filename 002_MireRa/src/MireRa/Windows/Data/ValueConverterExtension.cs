using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MireRa.Windows.Data
{
	/// <summary>
	/// 多绑定单选择角色。
	/// </summary>
	[MarkupExtensionReturnType(typeof(IValueConverter))]
	public abstract class ValueConverterExtension : MireRa.Windows.Markup.MarkupExtensionBase, IValueConverter
	{
		/// <summary>
		/// 初始化 <see cref="ValueConverterExtension"/> 类的新实例。
		/// </summary>
		protected ValueConverterExtension() { }

		/// <summary>
		/// 将绑定源值转换为绑定目标值。
		/// </summary>
		/// <param name="value">绑定源生成的值。</param>
		/// <param name="targetType">绑定目标属性的类型。</param>
		/// <param name="parameter">要使用的转换器参数。</param>
		/// <param name="culture">要用在转换器中的区域性。</param>
		/// <returns>
		/// 转换后的值。
		/// - <see langword="null"/>：使用<see cref="Binding.TargetNullValue"/>值。如果此值也为<see langword="null"/>，则使用 <see cref="MultiBinding.TargetNullValue"/> 属性值。如果为<see langword="unset"/>，则使用<see cref="DependencyProperty.UnsetValue"/>。
		/// - <see cref="DependencyProperty.UnsetValue"/>：指示该转换器未生成值、<see cref="BindingExpressionBase.UpdateTarget()"/> 不应影响目标属性值。
		/// - 如果<paramref name="targetType"/><c>==</c><see langword="typeof"/>(<see cref="object"/>)：可以直接返回<paramref name="value"/>参数进行转换。
		/// </returns>
		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

		/// <summary>
		/// 将绑定目标值转换为绑定源值。
		/// </summary>
		/// <param name="value">绑定目标属性的值。</param>
		/// <param name="targetType">要转换为的类型。</param>
		/// <param name="parameter">要使用的转换器参数。</param>
		/// <param name="culture">要用在转换器中的区域性。</param>
		/// <returns>
		/// 转换后的值。
		/// </returns>
		/// <exception cref="NotImplementedException">总是引发——不支持向后转换。</exception>
		public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
	}
}
