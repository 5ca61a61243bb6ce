using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using MireRa.Windows.Data;

namespace MireRa.Windows.Media.Imaging
{
	/// <summary>
	/// 将数据图片的uri绑定转换为表示图像源的uri绑定。
	/// </summary>
	[MarkupExtensionReturnType(typeof(BitmapSource))]
	public sealed class DataImageToBitmapSourceConverterExtension : ValueConverterExtension
	{
		/// <summary>
		/// 数据图片。
		/// </summary>
		private static readonly Regex regex = new Regex("data:image/(?:.+);base64,(?<Data>.+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		/// <summary>
		/// 创建<see cref="DataImageToBitmapSourceConverterExtension"/>类的新实例。
		/// </summary>
		public DataImageToBitmapSourceConverterExtension() { }

		/// <summary>
		/// 将绑定源值转换为绑定目标值。
		/// </summary>
		/// <param name="value">绑定源生成的值。</param>
		/// <param name="targetType">绑定目标属性的类型。</param>
		/// <param name="parameter">转换器参数。</param>
		/// <param name="culture">要用在转换器中的区域性。</param>
		/// <returns>
		/// 转换后的值。如果该方法返回 <see langword="null"/>，则使用有效的 <see langword="null"/> 值。
		/// </returns>
		/// <remarks>
		/// 如果<paramref name="value"/>无效，则返回<paramref name="parameter"/>。
		/// </remarks>
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null or non-string value matches nothing, and parameter is returned unchanged. The
			// match is not anchored, so text before "data:image/" is ignored. Base64 that fails to
			// decode also returns parameter.
			var match = regex.Match(value as string ?? string.Empty);
			if (!match.Success)
				return parameter;
			byte[] data;
			try { data = System.Convert.FromBase64String(match.Groups["Data"].Value); }
			catch (FormatException) { return parameter; }
			// 从数据创建。
			return BitmapFrame.Create(new MemoryStream(data));
		}
	}
}
