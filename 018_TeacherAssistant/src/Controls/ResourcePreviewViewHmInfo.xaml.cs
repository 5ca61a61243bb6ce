/*
 * Loads the control's XAML through InitializeComponent; everything it shows comes from the markup,
 * and the code adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Quanevel.Common.Utility;
using Quanevel.Common;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Controls
{
	/// <summary>
	/// Control.xaml 的交互逻辑
	/// 资源预览的互动信息
	/// </summary>
	public partial class ResourcePreviewViewHmInfo : System.Windows.Controls.UserControl
	{
		public ResourcePreviewViewHmInfo()
		{
            this.InitializeComponent();
		}
	}
}
