using Quanevel.Common.Controls;
using Quanevel.Common.ToolCenter.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Quanevel.Common.Utility;
using Logger = Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.ToolCenter.Tools
{
    /// <summary>
    /// 图片工具
    /// </summary>
    public class ImageTool : ITool
    {

        #region ITool 成员

        /// <summary>
        /// Shows the image at IconPath inside the host window's imageToolGrid. IconPath must be an
        /// absolute URI, or the Uri constructor throws and the error is logged.
        /// </summary>
        public void Show(ToolInfo toolInfo, ToolConfig toolConfig, ShellWindow hostWindow, string messageContent)
        {
            if (toolInfo == null)
            {
                return;
            }
            try
            {
                Grid mainContainer = FindChild<Grid>(hostWindow, "mainGrid");
                Grid toolGrid = FindChild<Grid>(mainContainer, "imageToolGrid");
                var imageShow = FindChild<TImage>(toolGrid, "imageShow");
                imageShow.Source = new BitmapImage(new Uri(toolInfo.IconPath));
                toolGrid.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("打开图片失败", ex);
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first element of type T with the given
        /// name. An empty name matches the first T found. Returns null when nothing matches.
        /// </summary>
        private T FindChild<T>(DependencyObject parent, string childName)
         where T : DependencyObject
        {
            // Confirm parent is valid. 
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                // Descends only into children that are not T. A T whose name does not match is not
                // searched below.
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)(object)child;
                        break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)(object)child;
                    break;
                }
            }

            return foundChild;
        }

        #endregion

    }
}
