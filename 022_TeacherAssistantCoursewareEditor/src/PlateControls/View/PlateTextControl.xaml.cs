/*
 * Keeps a text plate's host designer item in step with what the user types. On each text change,
 * given a PlateControlViewModel DataContext with a designerItem, it retitles the canvas page for
 * Content plates and resizes the item and inner controls to the text height. It also flips
 * RecVisibility so the placeholder shows only when the box is empty, then refreshes the list
 * marker style on the sender, which must be a BasicRichTextBox.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View
{
    /// <summary>
    /// PlateTextControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlateTextControl : UserControl
    {
        PlateTextControl plateTextControl;
        public PlateTextControl()
        {
            plateTextControl = this;
            InitializeComponent();
        }

        private void RichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var richTextBox = sender as RichTextBox;
            // Nothing happens until both the DataContext and its designerItem are set.
            if (this.DataContext != null)
            {
                if ((this.DataContext as PlateControlViewModel).designerItem != null)
                {
                    DesignerItem designerItem = (this.DataContext as PlateControlViewModel).designerItem;
                    // The canvas is the item's direct visual parent; if it is not a DesignerCanvas
                    // the title update is skipped, but resizing still runs.
                    DesignerCanvas designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
                    TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    PlateControlViewModel plateControlViewModel = this.DataContext as PlateControlViewModel;
                    if (plateControlViewModel.ControlExtendType == Model.PlateControls.PlateControlType.Content && designerCanvas != null && !designerCanvas.IsPageNameChanged)
                    {
                        // Only Content plates feed the page title, and only while
                        // IsPageNameChanged is false; line breaks and tabs are stripped, so
                        // "Intro\r\n" becomes "Intro".
                        designerCanvas.PlateControlInfo.TitleText = textRange.Text.Replace("\r\n", "").Replace("\t", "");
                    }
                    // 修改设计视图高度
                    if (richTextBox.MinHeight != 0)
                    {
                        // Auto-resize runs only when MinHeight is non-zero, and the height never
                        // drops below it. The designer item gets ITMEPADDING added, while the
                        // PlateControl, this control and the box get the bare height.
                        double height = Math.Max(RichTextBoxUtils.CalRichTextBoxHeight(richTextBox), richTextBox.MinHeight);
                        designerItem.Height = height + GlobalConfig.ITMEPADDING;
                        (designerItem.Content as UserControl).Height = ((designerItem.Content as UserControl).Content as UserControl).Height = richTextBox.Height = height;
                    }
                    // RecVisibility inverts the hasText test in PlateControl.JudgeVisibilty: it is
                    // Visible when the box is empty, or for SeqContent holds only a lone bullet,
                    // and Hidden once real text exists.
                    switch (plateControlViewModel.ControlExtendType)
                    {
                        case Model.PlateControls.PlateControlType.Content:
                        case Model.PlateControls.PlateControlType.NoSeqContent:
                            if (textRange != null && RichTextBoxUtils.ReplaceFirstStr(textRange.Text, "\r\n") != "")
                            {
                                plateControlViewModel.RecVisibility = Visibility.Hidden;
                            }
                            else
                            {
                                plateControlViewModel.RecVisibility = Visibility.Visible;
                            }
                            break;
                        case Model.PlateControls.PlateControlType.SeqContent:
                            if (textRange != null && RichTextBoxUtils.ReplaceFirstStr(textRange.Text, "\t\r\n") != "•"
                                && RichTextBoxUtils.ReplaceFirstStr(textRange.Text, "\r\n") != "")
                            {
                                plateControlViewModel.RecVisibility = Visibility.Hidden;
                            }
                            else
                            {
                                plateControlViewModel.RecVisibility = Visibility.Visible;
                            }
                            break;
                    }
                    #region 复制遗留项目符号列表项问题
                    (sender as BasicControl.BasicRichTextBox).RefreashMarkerStyle(sender as RichTextBox);
                    #endregion
                }
            }
        }
    }
}
