/*
 * Static entry point that builds a DialogView, places it and shows it modally. It turns the
 * nullable dialog result into a MessageBoxResult.
 */
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.View
{
    
    /// <summary>
    /// 弹出的对话框的全局用法
    /// </summary>
    public class DialogShow
    {
            

        /// <summary>
        /// The private constructor leaves the static Show as the only way to use this class.
        /// </summary>
        private DialogShow()
        {
            
        }
        
        /// <summary>
        /// 弹出对话框 默认只有确定按钮1.显示框标题 2.显示SHOW框的信息。 
        /// </summary>
        /// <param name="title"></param>
        /// <param name="msg"></param>
        /// <param name="isOkAndNo">是否显示取消按钮</param>
        /// <param name="owner">父元素</param>
        /// <returns></returns>
        public static MessageBoxResult Show(string title, string msg, bool isOkAndNo = false, Window owner = null)
        {
            
            var dialogView = new DialogView(title, msg, isOkAndNo);
            var view = dialogView;
            // An owner is attached only if it is on screen, and the dialog is centred on it.
            // Otherwise the dialog is centred on the screen.
            if (owner != null && owner.IsVisible)
            {
                dialogView.Owner = owner;
                dialogView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                dialogView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            bool? result;
            // Only a true dialog result gives OK. For true, GetValueOrDefault is true and the
            // inner test yields HasValue, which is true. For false or null it is false, so the
            // answer is No.
            return (!(result = view.ShowDialog()).GetValueOrDefault() ? false : result.HasValue) ? MessageBoxResult.OK : MessageBoxResult.No;

        }
     
    }
}
