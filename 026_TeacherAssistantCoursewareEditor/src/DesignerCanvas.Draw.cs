using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// Drawing a shape or line by dragging on the canvas (the press gives GetDrawPosition, each
    /// move DrawLineMethod, the release DrawCompleteLineMethod), the video full-screen
    /// notifications of the media elements, and the undo record of an element whose content is
    /// replaced (plate placeholders filled with a file and back).
    /// </summary>
    public partial class DesignerCanvas
    {
        public delegate void DrawLine(Point position);

        public delegate void DrawCompleteLine(DesignerCanvas canvas);

        private DrawLine getDrawPosition;
        private bool drawHandlersAdded;
        private bool isDrawing;

        public DrawLine DrawLineMethod { get; set; }

        public DrawCompleteLine DrawCompleteLineMethod { get; set; }

        /// <summary>
        /// Set while a shape waits to be drawn: the next left press on the canvas starts it there.
        /// </summary>
        public DrawLine GetDrawPosition
        {
            get { return getDrawPosition; }
            set
            {
                getDrawPosition = value;
                if (value != null && !drawHandlersAdded)
                {
                    drawHandlersAdded = true;
                    AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(DrawMouseDown), true);
                    AddHandler(PreviewMouseMoveEvent, new MouseEventHandler(DrawMouseMove), true);
                    AddHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(DrawMouseUp), true);
                }
            }
        }

        private void DrawMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (getDrawPosition == null || isDrawing)
            {
                return;
            }
            isDrawing = true;
            CaptureMouse();
            getDrawPosition(e.GetPosition(this));
            e.Handled = true;
        }

        private void DrawMouseMove(object sender, MouseEventArgs e)
        {
            if (isDrawing && DrawLineMethod != null)
            {
                DrawLineMethod(e.GetPosition(this));
            }
        }

        private void DrawMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!isDrawing)
            {
                return;
            }
            isDrawing = false;
            ReleaseMouseCapture();
            if (DrawCompleteLineMethod != null)
            {
                DrawCompleteLineMethod(this);
            }
            e.Handled = true;
        }

        public void SetCursorStyle()
        {
            Cursor = Cursors.Cross;
        }

        public void SetDefaultCursorStyle()
        {
            Cursor = null;
        }

        public void NotifyVideoFullScreen(UserControl control)
        {
            if (OnVideoFullScreen != null)
            {
                OnVideoFullScreen(control);
            }
        }

        public void NotifyExitVideoFullScreen(UserControl control)
        {
            if (OnExitVideoFullScreen != null)
            {
                OnExitVideoFullScreen(control);
            }
        }

        public void NotifyResetFileForVideoFullScreen(UserControl control)
        {
            if (OnResetFileForVideoFullScreen != null)
            {
                OnResetFileForVideoFullScreen(control);
            }
        }

        /// <summary>
        /// Records for undo that item's content oldContent is being replaced.
        /// </summary>
        public void ResetWrapper(FrameworkElement oldContent, DesignerItem item)
        {
            if (item == null)
            {
                return;
            }
            UndoRedo.InsertObjectforUndoRedo(new List<ChangeRepresentationObject> { UndoRedo.PushInUndoForPlateControlChange(oldContent, item, this) });
            IsChanged = true;
        }

        /// <summary>
        /// Records for undo the current content of item before it is replaced.
        /// </summary>
        public void PushControlChange(DesignerItem item)
        {
            if (item != null)
            {
                ResetWrapper(item.Content as FrameworkElement, item);
            }
        }
    }
}
