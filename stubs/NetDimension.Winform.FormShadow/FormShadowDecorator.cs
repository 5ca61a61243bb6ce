// Stand-in for NetDimension.Winform.FormShadow.FormShadowDecorator: draws no shadow. Like the real one it hooks the
// form's window as soon as it is made, which creates the form's handle (callers then BeginInvoke on the form at once).
using System.Windows.Forms;

namespace NetDimension.Winform.FormShadow
{
    public class FormShadowDecorator : NativeWindow
    {
        public FormShadowDecorator(Form form, bool enable)
        {
            Form = form;
            Enabled = enable;
            AssignHandle(form.Handle);
            form.HandleDestroyed += (s, e) => ReleaseHandle();
        }

        public Form Form { get; }
        public bool Enabled { get; }
        public bool ResizeEnabled { get; private set; }

        public void EnableResize(bool enable) => ResizeEnabled = enable;
    }
}
