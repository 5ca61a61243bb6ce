/*
 * Code-behind for the classical courseware list. It loads the XAML and gives each instance its own
 * ClassicalCoursewareViewListModel as DataContext, so the list, paging, preview and collect
 * bindings all resolve against that model.
 */
using System.Windows;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.Beike.InnerView;
using TeacherAssistant.Services;
using Quanevel.Common.Model;
using TeacherAssistant.Models.Beike;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// ClassicalCoursewareViewList.xaml 的交互逻辑
    /// </summary>
    public partial class ClassicalCoursewareViewList : TUserControl, IView
    {

        public ClassicalCoursewareViewList()
        {
            this.InitializeComponent();
            base.DataContext = new ClassicalCoursewareViewListModel();
        }

    }
}
