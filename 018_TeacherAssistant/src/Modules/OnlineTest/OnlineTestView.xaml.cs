/*
 * Code-behind for the online test view; the constructor only builds the visual tree declared in
 * the matching XAML and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using Quanevel.Common.Utility.Commands;


namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// OnlineTestView.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineTestView : TUserControl 
    {
        public OnlineTestView()
        {
            InitializeComponent();
        }
    }
}
