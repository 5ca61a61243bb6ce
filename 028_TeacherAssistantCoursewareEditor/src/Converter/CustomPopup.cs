using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.Converter
{
    /// <summary>
    /// 跟随所在窗口移动的弹出框（普通Popup在窗口移动时停在原处）
    /// </summary>
    public class CustomPopup : Popup
    {
        private Window _ownerWindow;

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            _ownerWindow = Window.GetWindow(PlacementTarget ?? this);
            if (_ownerWindow != null)
            {
                _ownerWindow.LocationChanged += OwnerWindow_LocationChanged;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_ownerWindow != null)
            {
                _ownerWindow.LocationChanged -= OwnerWindow_LocationChanged;
                _ownerWindow = null;
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// 偏移量改动一下再还原，弹出框即按新的窗口位置重新定位
        /// </summary>
        private void OwnerWindow_LocationChanged(object sender, EventArgs e)
        {
            double offset = HorizontalOffset;
            HorizontalOffset = offset + 1;
            HorizontalOffset = offset;
        }
    }
}
