using System;
using System.Windows.Markup;

namespace MireRa.Windows.Markup
{
	/// <summary>
	/// 为指定的类型创建资源。
	/// </summary>
	[MarkupExtensionReturnType(typeof(object))]
	public sealed class InstanceResourceExtension : MarkupExtension
	{
		/// <summary>
		/// 获取要创建的实例的类型。
		/// </summary>
		public Type Type { get; }

		/// <summary>
		/// 初始化<see cref="InstanceResourceExtension"/>类的新实例。
		/// </summary>
		/// <param name="type">要创建的实例的类型。</param>
		public InstanceResourceExtension(Type type) => Type = type;

		/// <summary>
		/// 返回此标记扩展的使用该标记扩展的对象值。
		/// </summary>
		/// <param name="serviceProvider">可提供服务的服务提供程序帮助器。</param>
		/// <returns>
		/// 当在该扩展所在的属性上设置时所提供的对象值。
		/// </returns>
		public override object ProvideValue(IServiceProvider serviceProvider) => Activator.CreateInstance(Type);
	}
}
