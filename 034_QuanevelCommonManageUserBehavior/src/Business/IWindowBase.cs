using System.Windows.Media;

namespace Quanevel.Common.Business
{
    /// <summary>
    /// 窗体的基本操作
    /// </summary>
    public interface IWindowBase
    {
        void Close();

        void Show();

        ImageSource Icon { get; set; }
    }
}
