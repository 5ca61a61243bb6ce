using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quanevel.Common.Controls;
using TeacherAssistant.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.Beike;
using TeacherAssistant.Modules.Classroom;
using TeacherAssistant.Modules.OnlineTest;
using TeacherAssistant.Modules.PreLearning;
using TeacherAssistant.Modules.PreResource;

namespace TeacherAssistant
{
    public partial class MainWindow
    {
        /// <summary>
        /// The menu module each shell view opens (the view types MainWindowViewModel's menu uses);
        /// the index passed with it counts that module's pages.
        /// </summary>
        private static readonly Dictionary<ShellViewEnum, Type> ShellViewTypes = new Dictionary<ShellViewEnum, Type>
        {
            { ShellViewEnum.ResourceCenter, typeof(PreResourceView) },
            { ShellViewEnum.MyResource, typeof(PreResourceView) },
            { ShellViewEnum.LocalMyResource, typeof(PreResourceView) },
            { ShellViewEnum.GetMyResources, typeof(PreResourceView) },
            { ShellViewEnum.ShareResource, typeof(PreResourceView) },
            { ShellViewEnum.MainView, typeof(PreLearningView) },
            { ShellViewEnum.PreLearing, typeof(PreLearningView) },
            { ShellViewEnum.PreLearningBoard, typeof(PreLearningView) },
            { ShellViewEnum.Beike, typeof(BeikeView) },
            { ShellViewEnum.WeikeEdit, typeof(BeikeView) },
            { ShellViewEnum.XueXi, typeof(BeikeView) },
            { ShellViewEnum.Classroom, typeof(ClassroomView) },
            { ShellViewEnum.Interaction, typeof(ClassroomView) },
            { ShellViewEnum.ClassicalContentArea, typeof(OnlineTestView) },
            { ShellViewEnum.PersonalSpace, typeof(OnlineTestView) },
            { ShellViewEnum.MyStudyView, typeof(OnlineTestView) }
        };

        /// <summary>
        /// Switches the main window to a module and its page number index (as the menu and the
        /// module's tabs would) and returns that page's view; null when the licence gave no such
        /// menu or page.
        /// </summary>
        public FrameworkElement Select(ShellViewEnum view, int index)
        {
            var vm = DataContext as MainWindowViewModel;
            Type viewType;
            if (vm == null || vm.ActionMenuItemList == null || !ShellViewTypes.TryGetValue(view, out viewType))
                return null;
            var menuItem = vm.ActionMenuItemList.FirstOrDefault(r => r.ContentViewType == viewType);
            if (menuItem == null)
                return null;
            menuItem.IsChecked = true;
            var layout = vm.ContentView as NavViewShellLayout;
            if (layout == null)
                return vm.ContentView as FrameworkElement;
            if (layout.NavItems == null || index < 0 || index >= layout.NavItems.Count)
                return null;
            var navItem = layout.NavItems[index];
            navItem.IsChecked = true;
            return navItem.View as FrameworkElement;
        }
    }
}
