// Stand-in for Xceed.Wpf.Toolkit.Core.Input.InputValidationErrorEventArgs (Xceed Extended WPF
// Toolkit): the error a toolkit input control reports for text it cannot parse.
using System;

namespace Xceed.Wpf.Toolkit.Core.Input
{
    public class InputValidationErrorEventArgs : EventArgs
    {
        public InputValidationErrorEventArgs(Exception e)
        {
            Exception = e;
        }

        public Exception Exception { get; private set; }
    }
}
