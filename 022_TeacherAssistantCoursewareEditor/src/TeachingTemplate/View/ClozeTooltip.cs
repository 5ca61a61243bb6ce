/*
 * Tooltip control that shows a cloze item's candidate content, built from its markup.
 */
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// 填空项备选内容tooltip。
    /// </summary>
    public partial class ClozeToolTip
    {
        public ClozeToolTip()
        {
            this.InitializeComponent();
        }
    }
}
