/*
 * Lets a WPF items control show a preview layout or a download layout for each tool item, chosen
 * by the item's OperateStatus.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.ToolCenter.ViewModel;

#endregion

namespace Quanevel.Common.ToolCenter.Models
{
    public class ToolTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PreviewTemplate { get; set; }
        public DataTemplate DownloadTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                var lessonViewModel = (ToolViewModel) item;
                // Only the exact text "Preview" picks PreviewTemplate; any other status, including
                // null, gets DownloadTemplate.
                return lessonViewModel.OperateStatus == "Preview"
                    ? PreviewTemplate
                    : DownloadTemplate;
            }
            catch (Exception)
            {
                // An item that is null or not a ToolViewModel ends here, and the null result
                // leaves WPF to use its default template.
                return null;
            }
        }
    }
}
