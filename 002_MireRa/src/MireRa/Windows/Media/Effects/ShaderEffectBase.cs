using System;
using System.Reflection;
using System.Windows.Media.Effects;

namespace MireRa.Windows.Media.Effects
{
	/// <summary>
	/// 提供用于派生<see cref="ShaderEffect"/>类的可自动拼接的模板。
	/// </summary>
	public abstract class ShaderEffectBase : ShaderEffect
	{
		// 保存程序集的简单名称（可格式化的值）。
		private static readonly string assemblyShortName = typeof(ShaderEffectBase).Assembly.GetName().Name;

		/// <summary>
		/// 获取<see cref="PixelShader"/>对象加载的像素着色器文件的本地名称(<see langword="nameof"/>(<see cref="ShaderEffect"/>))。
		/// </summary>
		/// <value>
		/// 如果派生类未重写则为<c><see langword="typeof"/>(派生类).name</c>。
		/// </value>
		protected virtual string ShaderName => null;

		/// <summary>
		/// 初始化<see cref="ShaderEffectBase"/>类的新实例。
		/// </summary>
		protected ShaderEffectBase() =>
			// 拼接所有ShaderEffect的像素着色器文件统一资源标识符。
			PixelShader = new PixelShader()
			{
				UriSource = new Uri($"pack://application:,,,/{assemblyShortName};component/Resources/Shaders/{ShaderName ?? GetType().Name}.ps", UriKind.Absolute),
			};
	}
}
