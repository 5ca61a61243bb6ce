using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MireRa.Windows.Markup
{
	/// <summary>
	/// 支持自定义标签扩展的基类。
	/// </summary>
	public abstract class MarkupExtensionBase : MarkupExtension
	{
		/// <summary>
		/// 创建 <see cref="MarkupExtensionBase"/> 类的新实例。
		/// </summary>
		protected MarkupExtensionBase() { }

		/// <summary>
		/// 返回此标记扩展的使用该标记扩展的对象值。
		/// </summary>
		/// <param name="serviceProvider">可提供服务的服务提供程序帮助器。</param>
		/// <returns>
		/// 当在该扩展所在的属性上设置时所提供的对象值。
		/// </returns>
		public override object ProvideValue(System.IServiceProvider serviceProvider) => this;
	}

	/// <summary>
	/// 提供支持绑定的标记扩展的基类。
	/// </summary>
	/// <typeparam name="T">类型。绑定解析后的类型将转换为此类型或值。</typeparam>
	public abstract class MarkupExtensionBase<T> : MarkupExtensionBase
	{
		/// <summary>
		/// 参数，可以是 <see cref="BindingBase"/>。
		/// </summary>
		private readonly object parameter = null;

		/// <summary>
		/// 创建 <see cref="MarkupExtensionBase{T}"/> 类的新实例。
		/// </summary>
		/// <param name="parameter">参数，可以是 <see cref="Binding"/>。</param>
		protected MarkupExtensionBase(object parameter) => this.parameter = parameter;

		/// <summary>
		/// 尝试获取绑定的目标值。
		/// </summary>
		/// <param name="serviceProvider">提供标记扩展服务的提供程序帮助器。</param>
		/// <param name="value">返回的目标值。</param>
		/// <returns>如果获取成功为 <see langword="true"/>，否则<see langword="false"/>。</returns>
		protected bool TryGetValue(System.IServiceProvider serviceProvider, out T value)
		{
			// 判断支持绑定的标记扩展。
			if (parameter is BindingBase binding)
			{
				// A binding is resolved only when the target object is a DependencyObject.
				// Otherwise the method falls through and returns false.
				var valueTarget = serviceProvider.GetService<IProvideValueTarget>();
				// 判断依赖对象。
				if (valueTarget?.TargetObject is DependencyObject dependencyObject)
					try
					{
						// 将绑定设置为附加依赖属性以激活目标值。
						BindingOperations.SetBinding(dependencyObject, ValueProperty, binding);
						// 获取解析后的目标值。
						value = (T)dependencyObject.GetValue(ValueProperty);
						// The value is read right after SetBinding. A source that cannot resolve
						// yet gives the property default, default(T), unless the binding supplies
						// a fallback, and still returns true.
						return true;
					}
					finally
					{
						// Runs after the value is read, so the binding never stays on the target's
						// Value property.
						BindingOperations.ClearBinding(dependencyObject, ValueProperty);
					}
			}
			value = default(T);
			return false;
		}

		/// <summary>
		/// 标识用于解析 <see cref="BindingBase"/> 参数的附加依赖属性，类型为 <typeparamref name="T"/>。指示解析后的目标值。
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(T), typeof(MarkupExtensionBase<T>), new PropertyMetadata(default(T)));
	}
}
