/*
 * A tip window whose only logic is the OK handler, which sets DialogResult to true and closes the
 * window, so the code that showed it receives true.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Model;
using Quanevel.Common.Controls;
using Quanevel.Common.Tool.Preview;

namespace TeacherAssistant.Modules.Homework
{
    /// <summary>
    /// UpLoadTipView.xaml 的交互逻辑
    /// </summary>
    public partial class UpLoadTipView : TWindow
    {
        
        public UpLoadTipView()
        {
            InitializeComponent();            
        }

        #region Common

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();   
        }

        #endregion        
    }
}
