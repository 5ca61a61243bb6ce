using System;
using System.Windows;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 习题编辑页（CKEditor）的公式编辑器弹出的窗口
    /// </summary>
    public partial class CkeFormulaWindow : Window
    {
        public CkeFormulaWindow()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            browser.Dispose();
        }
    }
}
