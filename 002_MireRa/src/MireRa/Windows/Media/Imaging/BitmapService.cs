using System;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shell;

namespace MireRa.Windows.Media.Imaging
{
	/// <summary>
	/// 提供与界面相关的图像服务。
	/// </summary>
	public static class BitmapService
	{
		// 0。
		private static readonly object ZERO_BOX = 0;

		// “目标属性类型“{0}”不是“{1}”、“{2}”或从其派生的类型。”
		private const string EM_NOT_IMPLEMENTED = "目标属性类型“{0}”不是“{1}”、“{2}”或从其派生的类型。";

		// “当前图像“{0}”中的总帧数为 {1}，附加依赖属性“SelectedFrame”的值必须大于等于零，且小于该数值。\r\n当前值为：{2}”
		private const string EM_INDEX_OUT_OF_RANGE = "当前图像“{0}”中的总帧数为 {1}，附加依赖属性“SelectedFrame”的值必须大于等于零，且小于该数值。\r\n当前值为：{2}";

		/// <summary>
		/// 获取用于界面呈现的图像。
		/// </summary>
		/// <param name="obj">要读取值的依赖关系对象。</param>
		/// <returns>
		/// <see cref="ImageSource"/>。用于界面呈现的图像。
		/// </returns>
		public static ImageSource GetSource(this DependencyObject obj) => (ImageSource)obj.GetValue(SourceProperty);

		/// <summary>
		/// 设置用于界面呈现的图像。
		/// </summary>
		/// <param name="obj">要设置值的依赖关系对象。</param>
		/// <param name="value">用于界面呈现的图像。</param>
		public static void SetSource(this DependencyObject obj, ImageSource value) => obj.SetValue(SourceProperty, value);

		/// <summary>
		/// 获取目标属性的属性路径。
		/// </summary>
		/// <param name="obj">要读取值的依赖关系对象。</param>
		/// <returns>
		/// <see cref="PropertyPath"/>。目标属性的属性路径。
		/// </returns>
		public static PropertyPath GetTargetProperty(this DependencyObject obj)
		{
			// An explicit TargetProperty always wins; the type defaults below apply only while it
			// is unset. The Control default resolves only when Background already holds an
			// ImageBrush.
			object value = obj.GetValue(TargetPropertyProperty);
			if (value is PropertyPath)
				// 如果指定了目标属性，则直接返回。
				return (PropertyPath)value;
			else if (obj is Image)
				// 如果依赖关系对象是<see cref="Image"/>，则返回<see cref="Image.Source"/>。
				return new PropertyPath(Image.SourceProperty);
			else if (obj is ImageBrush)
				// 如果依赖关系对象是<see cref="ImageBrush"/>，则返回<see cref="ImageBrush.ImageSource"/>。
				return new PropertyPath(ImageBrush.ImageSourceProperty);
			else if (obj is Control)
				// 如果依赖关系对象是<see cref="Control"/>，则返回<see cref="Control.Background"/>的<see cref="ImageBrush.ImageSource"/>路径。
				return new PropertyPath("(0).(1)", Control.BackgroundProperty, ImageBrush.ImageSourceProperty);
			// Any other type gets null. SetBinding then binds SourceCore to SourceProperty, and
			// SelectBitmapFrame returns without animating.
			return null;
		}

		/// <summary>
		/// 设置目标属性的属性路径。
		/// </summary>
		/// <param name="obj">要设置值的依赖关系对象。</param>
		/// <param name="value">目标属性的属性路径。</param>
		public static void SetTargetProperty(this DependencyObject obj, PropertyPath value) => obj.SetValue(TargetPropertyProperty, value);

		/// <summary>
		/// 获取所选的图片帧号。
		/// </summary>
		/// <param name="obj">要读取值的依赖关系对象。</param>
		/// <returns>
		/// 所选的图片帧号。
		/// </returns>
		public static int GetSelectedFrame(this DependencyObject obj) => (int)obj.GetValue(SelectedFrameProperty);

		/// <summary>
		/// 设置所选的图片帧号。
		/// </summary>
		/// <param name="obj">要设置值的依赖关系对象。</param>
		/// <param name="value">所选的图片帧号。</param>
		public static void SetSelectedFrame(this DependencyObject obj, int value) => obj.SetValue(SelectedFrameProperty, value);

		/// <summary>
		/// 获取一个值，该值指示是否使用图片的缩略图来代替图片。
		/// </summary>
		/// <param name="obj">要读取值的依赖关系对象。</param>
		/// <returns>
		/// <see langword="true"/>，使用图片的缩略图来代替图片；否则为<see langword="false"/>。
		/// </returns>
		public static bool GetUseThumbnail(this DependencyObject obj) => (bool)obj.GetValue(UseThumbnailProperty);

		/// <summary>
		/// 设置一个值，该值指示是否使用图片的缩略图来代替图片。
		/// </summary>
		/// <param name="obj">要设置值的依赖关系对象。</param>
		/// <param name="value"><see langword="true"/>，使用图片的缩略图来代替图片；否则为<see langword="false"/>。</param>
		public static void SetUseThumbnail(this DependencyObject obj, bool value) => obj.SetValue(UseThumbnailProperty, value);

		/// <summary>
		/// 获取图片的总帧数。
		/// </summary>
		/// <param name="obj">要读取值的依赖关系对象。</param>
		/// <returns>
		/// 图片的总帧数。
		/// </returns>
		public static int GetFrameCount(this DependencyObject obj) => (int)obj.GetValue(FrameCountProperty);

		// 设置图片的总帧数。
		// 如果此属性的当前值不是由动画系统提供，则此属性的任何值设置将删除先前设置的值。
		private static void SetFrameCount(this DependencyObject obj, int value) => obj.SetValue(FrameCountPropertyKey, value);

		// 获取用于界面呈现的图像。
		// 默认值为<see langword="null"/>，如果此属性的当前值不是由动画系统提供，则此属性的任何值设置将删除先前设置的值。
		private static ImageSource GetSourceCore(this DependencyObject obj) => (ImageSource)obj.GetValue(SourceCoreProperty);

		// 创建一个用于获取指定类型和名称的成员值的委托。
		private static Func<T, TResult> CreateGetFieldValueDelegate<T, TResult>(string fieldName)
		{
			// The named non-public instance field must exist on T. Without it, building the
			// expression throws while the static delegate field is initialized. Compiling once
			// lets each later read skip reflection.
			Type type = typeof(T);
			var fieldInfo = type.GetField(fieldName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			var objArgParameter = Expression.Parameter(type);
			return Expression.Lambda<Func<T, TResult>>(Expression.MakeMemberAccess(objArgParameter, fieldInfo), objArgParameter).Compile();
		}

		// 绑定到实际属性以进行更新。
		private static void SetBinding(this DependencyObject d, PropertyPath propertyPath)
		{
			// SourceCore is bound to d itself in OneWay mode. The path is SourceProperty
			// whenever Source is set or no target path resolves, so an explicit Source takes
			// priority over the target property.
			BindingOperations.SetBinding(d, SourceCoreProperty, new Binding
			{
				Path = propertyPath == null || GetSource(d) != null ? new PropertyPath(SourceProperty) : propertyPath,
				Mode = BindingMode.OneWay,
				Source = d,
			});
		}

		// 获取图像的解码器。
		private static BitmapDecoder GetBitmapDecoder(this ImageSource imageSource)
		{
			// Only BitmapFrame and BitmapImage give a decoder. Any other ImageSource, such as a
			// DrawingImage, throws NotImplementedException here, including when called from
			// OnSourceCoreChanged.
			if (imageSource == null)
				throw new ArgumentNullException(nameof(imageSource));
			if (imageSource is BitmapFrame)
				return ((BitmapFrame)imageSource).Decoder;
			if (imageSource is BitmapImage)
				return getBitmapImageDecoder((BitmapImage)imageSource);	// 获取<see cref="BitmapImage"/>的解码器。
			throw new NotImplementedException(string.Format(EM_NOT_IMPLEMENTED, imageSource.GetType().FullName, typeof(BitmapImage).FullName, typeof(BitmapFrame).FullName));
		}

		// 获取或设置实际的图片帧。
		private static void SelectBitmapFrame(this DependencyObject d)
		{
			var sourceCore = GetSourceCore(d);
			if (sourceCore != null)
				SelectBitmapFrame(d, GetBitmapDecoder(sourceCore));
		}

		// 获取或设置实际的图片帧。
		private static void SelectBitmapFrame(this DependencyObject d, BitmapDecoder bitmapDecoder)
		{
			if (bitmapDecoder == null)
				return;
			var targetProperty = GetTargetProperty(d);
			if (targetProperty == null)
				return;
			var bitmapFrameCollection = bitmapDecoder.Frames;
			var selectedFrame = GetSelectedFrame(d);
			// An index outside [0, Count) shows frame 0 without changing SelectedFrame. With 3
			// frames, SelectedFrame 5 shows frame 0 and still reads 5.
			if (selectedFrame < 0 || selectedFrame >= bitmapFrameCollection.Count)
				selectedFrame = 0;  // 如果帧号无效，则使用0号帧。
			var bitmapFrame = bitmapFrameCollection[selectedFrame];
			// With Source set, the frame is always reapplied. With only a target path, nothing
			// happens when SourceCore already holds this exact frame.
			if (GetSource(d) != null || GetSourceCore(d) != bitmapFrame)
			{
				// The frame is written by a zero-length storyboard instead of SetValue. This gives
				// it animation precedence over local values and bindings on the target, and the
				// default HoldEnd fill keeps it after the storyboard completes.
				var bitmapFrameAnimation = new BitmapFrameAnimation(GetUseThumbnail(d) ? bitmapFrame.Thumbnail : bitmapFrame);
				var storyboard = new Storyboard();
				Storyboard.SetTarget(bitmapFrameAnimation, d);
				Storyboard.SetTargetProperty(bitmapFrameAnimation, targetProperty);
				// Target and target property must be attached before Freeze, since a frozen
				// timeline can no longer be modified.
				bitmapFrameAnimation.Freeze();
				storyboard.Children.Add(bitmapFrameAnimation);
				storyboard.Freeze();
				storyboard.Begin();
			}
		}

		/// <summary>
		/// 获取一个<see cref="Func{BitmapImage, BitmapDecoder}"/>委托，该委托用于获取私有成员——返回<see cref="BitmapImage"/>私有字段“_decoder”的值。
		/// </summary>
		private static readonly Func<BitmapImage, BitmapDecoder> getBitmapImageDecoder = CreateGetFieldValueDelegate<BitmapImage, BitmapDecoder>("_decoder");

		/// <summary>
		/// 表示一个用于动画图片的动画时间线对象。
		/// </summary>
		/// <remarks>
		/// 应用<see cref="Freezable.Freeze()"/>方法并使用之。
		/// </remarks>
		private sealed class BitmapFrameAnimation : AnimationTimeline
		{
			// 动画结束后的动画值。
			private readonly BitmapSource toValue;

			/// <summary>
			/// 获取应用动画的目标属性的类型。
			/// </summary>
			/// <value>
			/// 应用动画的目标属性的类型。
			/// </value>
			public override Type TargetPropertyType => typeof(BitmapFrame);

			// 静态构造函数。
			static BitmapFrameAnimation() =>
				// 强制动画的持续时间为0。
				DurationProperty.AddOwner(typeof(BitmapFrameAnimation), new PropertyMetadata(new Duration(TimeSpan.Zero)));

			// 创建<see cref="BitmapFrameAnimation"/>类的新实例。
			internal BitmapFrameAnimation(BitmapSource toValue) => this.toValue = toValue;

			// 创建当前<see cref="BitmapFrameAnimation"/>实例的可修改的克隆。
			protected override Freezable CreateInstanceCore() => new BitmapFrameAnimation(toValue);

			// 获取此<see cref="BitmapFrameAnimation"/>实例的当前目标值。
			public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock) => toValue;
		}

		/// <summary>
		/// 用于获取或设置图像的依赖属性。
		/// </summary>
		/// <remarks>
		/// 此属性将强制转换的<see cref="BitmapFrame"/>或备用的<see cref="BitmapImage"/>中的<see cref="BitmapFrame"/>设置到<see cref="TargetPropertyProperty"/>所指向的属性上。
		/// 如果此属性(<see cref="DependencyProperty"/>)的值不是<see cref="BitmapFrame"/>或<see cref="BitmapImage"/>，则不对<see cref="TargetPropertyProperty"/>所指向的属性起作用。
		/// </remarks>
		public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached(nameof(GetSource).Substring(3), typeof(ImageSource), typeof(BitmapService), new PropertyMetadata(null, OnSourceChanged));

		/// <summary>
		/// 用于获取或设置目标属性的属性路径。
		/// </summary>
		/// <remarks>
		/// 未设置时，<see cref="Image"/>使用<see cref="Image.Source"/>，<see cref="ImageBrush"/>使用<see cref="ImageBrush.ImageSource"/>，<see cref="Control"/>使用<see cref="Control.Background"/>的<see cref="ImageBrush.ImageSource"/>。
		/// </remarks>
		public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached(nameof(GetTargetProperty).Substring(3), typeof(PropertyPath), typeof(BitmapService), new PropertyMetadata(null, OnTargetPropertyChanged));

		/// <summary>
		/// 用于获取或设置图片帧索引的依赖属性。
		/// </summary>
		/// <remarks>
		/// 此属性指定多页<see cref="Image"/>图像的实际帧。
		/// </remarks>
		public static readonly DependencyProperty SelectedFrameProperty = DependencyProperty.RegisterAttached(nameof(GetSelectedFrame).Substring(3), typeof(int), typeof(BitmapService), new PropertyMetadata(ZERO_BOX, OnSelectedFrameChanged));

		/// <summary>
		/// 用于获取或设置图片是否使用缩略图的依赖属性。
		/// </summary>
		/// <remarks>
		/// 如果此属性确定为<see langword="true"/>，则表示使用缩略图来代替图片。
		/// </remarks>
		public static readonly DependencyProperty UseThumbnailProperty = DependencyProperty.RegisterAttached(nameof(GetUseThumbnail).Substring(3), typeof(bool), typeof(BitmapService), new PropertyMetadata(false, OnUseThumbnailChanged));

		/// <summary>
		/// 计算总帧数的只读依赖属性标识符。
		/// </summary>
		private static readonly DependencyPropertyKey FrameCountPropertyKey = DependencyProperty.RegisterAttachedReadOnly(nameof(GetFrameCount).Substring(3), typeof(int), typeof(BitmapService), new PropertyMetadata(ZERO_BOX));

		/// <summary>
		/// 用于获取或设置图片的总帧数的依赖属性。
		/// </summary>
		public static readonly DependencyProperty FrameCountProperty = FrameCountPropertyKey.DependencyProperty;

		// 用于获取用于界面呈现的图像的依赖属性。
		private static readonly DependencyProperty SourceCoreProperty = DependencyProperty.RegisterAttached(nameof(GetSourceCore).Substring(3), typeof(ImageSource), typeof(BitmapService), new PropertyMetadata(null, OnSourceCoreChanged));

		/// <summary>
		/// <see cref="SourceProperty"/>的更改处理程序。
		/// </summary>
		/// <param name="d">更改可用范围的依赖属性。</param>
		/// <param name="e">事件数据。</param>
		private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// 如果设置了源图像，则绑定属性。
			SetBinding(d, GetTargetProperty(d));
			// 选择帧。
			SelectBitmapFrame(d);
		}

		/// <summary>
		/// <see cref="TargetPropertyProperty"/>的更改处理程序。
		/// </summary>
		/// <param name="d">更改可用范围的依赖属性。</param>
		/// <param name="e">事件数据。</param>
		private static void OnTargetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// If SourceCore held an image, clearing the binding drops it back to its null default.
			// OnSourceCoreChanged then resets SelectedFrame to 0 and FrameCount to its default.
			if (e.NewValue is PropertyPath)
			{
				// 如果设置了目标属性，则绑定属性。
				SetBinding(d, (PropertyPath)e.NewValue);
				// 选择帧。
				SelectBitmapFrame(d);
			}
			else
				// 如果目标属性无效，则清除绑定。
				BindingOperations.ClearBinding(d, SourceCoreProperty);
		}

		/// <summary>
		/// <see cref="SelectedFrameProperty"/>的更改处理程序。
		/// </summary>
		/// <param name="d">更改可用范围的依赖属性。</param>
		/// <param name="e">事件数据。</param>
		private static void OnSelectedFrameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// 如果没有绑定到源图像，默认绑定到目标属性。
			if (BindingOperations.GetBinding(d, SourceCoreProperty) == null)
				// 绑定属性。
				SetBinding(d, GetTargetProperty(d));
			// 否则，选择帧。
			else
				SelectBitmapFrame(d);
		}

		/// <summary>
		/// <see cref="UseThumbnailProperty"/>的更改处理程序。
		/// </summary>
		/// <param name="d">更改可用范围的依赖属性。</param>
		/// <param name="e">事件数据。</param>
		private static void OnUseThumbnailChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
			// 选择帧。
			SelectBitmapFrame(d);

		/// <summary>
		/// <inheriteddoc cref="SourceCoreProperty"/>
		/// </summary>
		private static void OnSourceCoreChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is ImageSource)
			{
				// Only a change of decoder resets SelectedFrame to 0. Moving between frames of one
				// 4-frame file keeps SelectedFrame as it is and FrameCount at 4. The reset uses
				// SetCurrentValue, so a binding on SelectedFrame survives it.
				var bitmapDecoder = GetBitmapDecoder((ImageSource)e.NewValue);
				if (bitmapDecoder != null)
					// 设置总帧数。
					SetFrameCount(d, bitmapDecoder.Frames.Count);
				else
					// 无效图像。
					d.ClearValue(FrameCountPropertyKey);
				// 如果旧图像不是新图像，则恢复此依赖属性为默认值。
				if (e.OldValue is ImageSource && GetBitmapDecoder((ImageSource)e.OldValue) != bitmapDecoder)
					d.SetCurrentValue(SelectedFrameProperty, ZERO_BOX);
				// 选择帧。
				SelectBitmapFrame(d, bitmapDecoder);
			}
			else
			{
				// 无效图像。
				d.SetCurrentValue(SelectedFrameProperty, ZERO_BOX);
				// A null or non-image value resets SelectedFrame to 0 through SetCurrentValue,
				// which keeps any binding on it. FrameCount returns to its default of 0.
				d.ClearValue(FrameCountPropertyKey);
			}
		}
	}
}
