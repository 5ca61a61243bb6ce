using System.Windows;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// 模式对话框显示
    /// </summary>
    public static class DialogHelper
    {
        /// <summary>
        /// 以owner为所有者模式显示dialog，owner为null、不可见或就是dialog时不设所有者
        /// </summary>
        public static bool? ShowDialog(Window owner, Window dialog)
        {
            if (owner != null && owner != dialog && owner.IsVisible && dialog.Owner != owner)
            {
                dialog.Owner = owner;
            }
            return dialog.ShowDialog();
        }
    }
}
