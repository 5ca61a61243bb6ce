/*
 * A TextBox subclass that adds no behavior beyond the base control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quanevel.Common.Controls
{
    public class TTextBox : TextBox
    {
        public TTextBox()
        {
        }
    }
}
