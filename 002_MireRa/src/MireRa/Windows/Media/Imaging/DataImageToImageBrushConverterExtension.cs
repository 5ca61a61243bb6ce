using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MireRa.Windows.Data;

namespace MireRa.Windows.Media.Imaging
{
	/// <summary>
	/// 将数据图片的uri绑定转换为表示图像源的伸展填充模式的图像画笔绑定。
	/// </summary>
	[MarkupExtensionReturnType(typeof(Brush))]
	public sealed class DataImageToImageBrushConverterExtension : ValueConverterExtension
	{
		/// <summary>
		/// 获取或设置描述图片的<see cref="ImageBrush"/>的伸展填充模式。
		/// </summary>
		public Stretch Stretch { get; set; }

		/// <summary>
		/// 描述图片。
		/// </summary>
		private readonly DataImageToBitmapSourceConverterExtension converter = new DataImageToBitmapSourceConverterExtension();

		/// <summary>
		/// 创建<see cref="DataImageToImageBrushConverterExtension"/>类的新实例。
		/// </summary>
		public DataImageToImageBrushConverterExtension() { }

		/// <summary>
		/// 创建<see cref="DataImageToImageBrushConverterExtension"/>类的新实例。
		/// </summary>
		/// <param name="stretch">描述图片的<see cref="ImageBrush"/>的伸展填充模式。</param>
		public DataImageToImageBrushConverterExtension(Stretch stretch) => Stretch = stretch;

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
			// The inner converter returns parameter on failure, so a BitmapSource passed as
			// parameter is itself turned into a brush. Any other parameter is returned as it is.
			if (!(converter.Convert(value, typeof(BitmapSource), parameter, culture) is BitmapSource bitmapSource))
				return parameter;
			// With the parameterless constructor, Stretch is Stretch.None, not the Fill default of
			// a new ImageBrush.
			return new ImageBrush(bitmapSource)
			{
				Stretch = Stretch,
			};
		}
	}
}
