using System;
using System.Linq;
using System.Text;
using System.Windows.Markup;

namespace MireRa.Windows.Markup
{
	/// <summary>
	/// 提供在枚举类型中返回一组常数值的扩展。
	/// </summary>
	/// <example>
	/// 扩展用法：
	/// <code>
	/// <![CDATA[
	/// <local:ViewModel Tag="{x:Static local:ViewModel.RemovedKeys}" />
	/// <Button IsEnabled="{Binding Tag, UpdateSourceTrigger=PropertyChanged, RelativeSource={RelativeSource AncestorType=local:ViewModel}, Converter={local:CollectionContainsManuallyConverter}, ConverterParameter={local:EnumValues Exclude=None|Dislocated|Perpendicular|Obtuse|Pentagonal|Hexagonal|Octagonal|Decagonal|Icosagonal|Triacontagonal}}" Command="{Binding CommandBindings[Remove].Command, ElementName=root}">禁用非预设按键(_R)</Button>]]>
	/// </code>
	/// </example>
	/// <remarks>
	/// <para>
	/// 您应了解，此标记扩展不支持设置空值。
	/// </para>
	/// <note type="warning">
	/// 如果<see cref="EnumType"/>属性不是枚举类型，则引发<see cref="ArgumentException"/>。
	/// </note>
	/// </remarks>
	[MarkupExtensionReturnType(typeof(System.Collections.IEnumerable))]
	public sealed class EnumValuesExtension : MarkupExtension
	{
		/// <summary>
		/// 获取或设置要获取的常数名称枚举列表的枚举类型。
		/// </summary>
		/// <value>要获取的常数名称枚举列表的枚举类型。</value>
		[ConstructorArgument("enumType")]
		public Type EnumType { get; set; }

		/// <summary>
		/// 获取或设置需要排除名称枚举的枚举类型。
		/// </summary>
		/// <value>需要排除名称枚举的枚举类型。</value>
		public string Exclude { get; set; }

		/// <summary>
		/// 创建<see cref="EnumValuesExtension"/>类的新实例。
		/// </summary>
		public EnumValuesExtension() { }

		/// <summary>
		/// 创建<see cref="EnumValuesExtension"/>类的新实例。
		/// </summary>
		/// <param name="enumType">枚举类型。</param>
		public EnumValuesExtension(Type enumType) => EnumType = enumType;

		/// <summary>
		/// 为派生类实现时，返回此标记扩展的使用该标记扩展的对象值。
		/// </summary>
		/// <param name="serviceProvider">可提供服务的服务提供程序帮助器。</param>
		/// <returns>
		/// 当在该扩展所在的属性上设置时所提供的对象值。
		/// </returns>
		/// <exception cref="ArgumentException"><see cref="EnumType"/> 不是枚举类型。</exception>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// EnumType must be set; a null type fails on IsEnum before the ArgumentException can
			// be raised.
			var enumType = EnumType;
			if (!enumType.IsEnum)
				throw new ArgumentException(string.Format("指定的“{0}”不是枚举类型。", enumType.FullName));
			var exclude = Exclude;
			// Without exclusions, the array from Enum.GetValues is returned. Otherwise a lazy
			// sequence is returned that filters again on each enumeration.
			if (string.IsNullOrEmpty(exclude))
				return Enum.GetValues(enumType);
			var entries = ResolveExclude(enumType, exclude);
			// Values are matched against the excluded names by their ToString text,
			// case-sensitively.
			return Enum.GetValues(enumType).Cast<object>().Where(predicate => !entries.Contains(predicate.ToString()));
		}

		/// <summary>
		/// 解析排除枚举名列表。
		/// </summary>
		/// <param name="enumType">枚举类型。</param>
		/// <param name="exclude">排除枚举名列表。</param>
		/// <returns>
		/// <see langword="string"/> 类型的数组。<paramref name="exclude"/> 中的字边界符以 <paramref name="exclude"/>（位于 <paramref name="enumType"/> 中）隔开的元素组成。
		/// </returns>
		/// <exception cref="FormatException"><paramref name="exclude"/> 无效。</exception>
		/// <exception cref="InvalidOperationException"><paramref name="exclude"/> 中的某个常数名在 <paramref name="enumType"/> 中不存在。</exception>
		private string[] ResolveExclude(Type enumType, string exclude)
		{
			// Names are split on '|' and not trimmed. "A||B" gives A and B, and "|" alone gives
			// nothing and throws FormatException. "A | B" yields "A " and " B", which then fail
			// the name check.
			var entries = exclude.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			if (entries.Length == 0) // 避免“|”。
				throw new FormatException(string.Format("指定的“{0}”格式无效，多个以“|”隔开。", exclude));
			var wrongEntries = entries.Except(Enum.GetNames(enumType)).ToArray();
			if (wrongEntries.Length == 0)
				return entries;
			// Names are joined as "X、Y、" and the trailing separator is cut off. wrongEntries is
			// non-empty here, so the length is at least 1.
			var wrongEntryNames = new StringBuilder(wrongEntries.Length);
			foreach (var wrongEntry in wrongEntries)
				wrongEntryNames.AppendFormat("{0}、", wrongEntry);
			throw new InvalidOperationException(string.Format("指定的“{0}”枚举中不存在以下常数名称：“{1}”。", enumType.FullName, wrongEntryNames.ToString(0, wrongEntryNames.Length - 1)));
		}
	}
}
