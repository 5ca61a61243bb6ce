using System.Windows.Forms.Integration;

namespace Quanevel.Common.Tool.WPFInterop.Interop
{
    /// <summary>
    /// Shows a WinForms control inside WPF content.
    /// </summary>
    public class Win32HostRenderer : WindowsFormsHost
    {
        /// <summary>
        /// The hosted control.
        /// </summary>
        public System.Windows.Forms.Control ContentControl
        {
            get { return Child; }
            set { Child = value; }
        }
    }
}
