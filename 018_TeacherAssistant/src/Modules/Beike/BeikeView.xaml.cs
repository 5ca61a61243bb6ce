/*
 * Code-behind for the Beike view that only loads its XAML markup; it has no handlers or state of
 * its own.
 */
using System.Windows;
using Quanevel.Common.Controls;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Services;
using TeacherAssistant.Models;
using Quanevel.Common.Business;
using TeacherAssistant.Core.Utility;
using Quanevel.Common.Utility.Logger;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// BeikeView.xaml 的交互逻辑
    /// </summary>
    public partial class BeikeView
    {
   
        public BeikeView()
        {
            this.InitializeComponent();
        }
    }
}
