using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace WPFInterop.Interop
{
    /// <summary>
    /// Shows a WinForms control (the Flash player) inside WPF content, and tells its owner when the
    /// mouse moves over the hosted form so overlapping hosts can decide which one takes input.
    /// </summary>
    public class Win32HostRenderer : WindowsFormsHost
    {
        public class MouseMovingEventArgs : EventArgs
        {
            public System.Drawing.Point MousePosition { get; set; }
        }

        public event EventHandler<MouseMovingEventArgs> MouseMovingInEvent;

        public event EventHandler<System.Windows.Forms.KeyEventArgs> FormKeyDownEvent;

        /// <summary>The hosted control.</summary>
        public System.Windows.Forms.Control ContentControl
        {
            get { return Child; }
            set
            {
                if (Child != null)
                {
                    Child.MouseMove -= Child_MouseMove;
                    Child.KeyDown -= Child_KeyDown;
                }
                Child = value;
                if (value != null)
                {
                    value.MouseMove += Child_MouseMove;
                    value.KeyDown += Child_KeyDown;
                }
            }
        }

        /// <summary>The children of the panel that holds the designer item this host sits in.</summary>
        private UIElementCollection parentChildren;
        public UIElementCollection ParentChildren
        {
            set { parentChildren = value; }
            get
            {
                if (parentChildren != null) return parentChildren;
                DependencyObject item = this;
                while (item != null)
                {
                    DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(item);
                    if (parent is Panel && item is ContentControl)
                    {
                        return ((Panel)parent).Children;
                    }
                    item = parent;
                }
                return null;
            }
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
            SetInteropFormEnabled(true);
        }

        public void StopRendererTimer()
        {
            if (Child != null)
            {
                Child.MouseMove -= Child_MouseMove;
            }
        }

        public void Close()
        {
            Visibility = Visibility.Collapsed;
            ContentControl = null;
        }

        public void SetInteropFormEnabled(bool enabled)
        {
            if (Child != null)
            {
                Child.Enabled = enabled;
            }
        }

        private void Child_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SetInteropFormEnabled(true);
            MouseMovingInEvent?.Invoke(this, new MouseMovingEventArgs { MousePosition = System.Windows.Forms.Control.MousePosition });
        }

        private void Child_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            FormKeyDownEvent?.Invoke(this, e);
        }
    }
}
