using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace MireRa.Windows.Data
{
	/// <summary>
	/// 多绑定多选择角色。
	/// </summary>
	[MarkupExtensionReturnType(typeof(IMultiValueConverter))]
	public class MultiValueConverterExtension : MireRa.Windows.Markup.MarkupExtensionBase, IMultiValueConverter
	{
		/// <summary>
		/// 初始化 <see cref="MultiValueConverterExtension"/> 类的新实例。
		/// </summary>
		public MultiValueConverterExtension() { }

		/// <summary>
		/// 将绑定源值转换为绑定目标值。
		/// </summary>
		/// <param name="values">绑定源生成的值的 <see cref="Array"/>。</param>
		/// <param name="targetType">绑定目标属性的类型。</param>
		/// <param name="parameter">要使用的转换器参数。</param>
		/// <param name="culture">要用在转换器中的区域性。</param>
		/// <returns>
		/// 转换后的值。
		/// - <see langword="null"/>：使用<see cref="Binding.TargetNullValue"/>值。如果此值也为<see langword="null"/>，则使用 <see cref="MultiBinding.TargetNullValue"/> 属性值。如果为<see langword="unset"/>，则使用<see cref="DependencyProperty.UnsetValue"/>。
		/// - <see cref="DependencyProperty.UnsetValue"/>：指示该转换器未生成值、<see cref="BindingExpressionBase.UpdateTarget()"/> 不应影响目标属性值。
		/// - 如果<paramref name="targetType"/><c>==</c><see langword="typeof"/>(<see cref="object"/>)：可以直接返回<paramref name="values"/>参数进行转换。
		/// </returns>
		public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) => values.Clone();

		/// <summary>
		/// 将绑定目标值转换为绑定源值。
		/// </summary>
		/// <param name="value">绑定目标属性的值。</param>
		/// <param name="targetTypes">用以下列顺序指定原语类型的数组：<br/>
		/// 1. 索引“0”：与<paramref name="value"/>相同的原语类型。
		/// 2. 连续或非连续的数组成员中的一个或多个原语<see cref="Type"/>。数组成员的顺序与<see cref="MultiBinding"/>的<see cref="MultiBinding.Bindings"/>属性中的源绑定列表的顺序相同。结果中的任何 <see langword="null"/> 元素均表示一个 <see cref="Binding"/>，后者不应接收任何值。如果源绑定的异常被忽略，将传递一个“null”<see cref="Array"/>（注意：该方法不直接返回异常）。
		/// </param>
		/// <param name="parameter">要使用的转换器参数。</param>
		/// <param name="culture">要用在转换器中的区域性。</param>
		/// <returns>
		/// 转换后的值的 <see cref="Array"/>。
		/// </returns>
		/// <exception cref="NotImplementedException">总是引发——不支持向后转换。</exception>
		public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
	}
}
