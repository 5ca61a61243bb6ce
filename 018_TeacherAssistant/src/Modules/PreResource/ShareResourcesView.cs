/*
 * Code-behind for the shared-resources screen. The constructor creates a ShareResourcesViewModel
 * and makes it the DataContext. The filter combo boxes then post statistics messages when they
 * open or when their selection changes. Each selection handler reads the current selection from
 * that same view model and maps its key or name to a statistics code; values without a case post
 * nothing. Querying and row actions stay in the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Quanevel.Common.Controls;
using TeacherAssistant.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.PreResource.InnerView;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// ShareResourcesView.xaml 的交互逻辑
    /// </summary>
    public partial class ShareResourcesView : TUserControl
    {
        /// <summary>
        /// Created once in the constructor and shared with the bindings as DataContext, so the
        /// handlers read the selection the bindings wrote.
        /// </summary>
        private ShareResourcesViewModel viewModel;
        public ShareResourcesView()
        {
            InitializeComponent();
            viewModel = new ShareResourcesViewModel();
            this.DataContext = viewModel;
        }

        private void AreaComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null checks cover events that fire before the view model exists or while nothing
            // is selected.
            if (viewModel != null && viewModel.SelectedResArea != null)
            {
                // Only keys "0" to "3" have a case here; any other area key posts no statistic.
                switch (viewModel.SelectedResArea.Key)
                {
                    case "0": MessageQueueManage.MessageQueue("JCZY-PC073"); break; // 统计：点击全部
                    case "1": MessageQueueManage.MessageQueue("JCZY-PC072"); break; // 统计：点击直属
                    case "2": MessageQueueManage.MessageQueue("JCZY-PC071"); break; // 统计：点击非直属
                    case "3": MessageQueueManage.MessageQueue("JCZY-PC070"); break; // 统计：点击个人空间
                }
            }
        }

        private void ResFormatComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (viewModel != null && viewModel.SelectedResFormat != null)
            {
                // Format keys "0" to "5" each map to their own statistics code; other keys post
                // nothing.
                switch (viewModel.SelectedResFormat.Key)
                {
                    case "0": MessageQueueManage.MessageQueue("JCZY-PC075"); break;//统计：全部
                    case "1": MessageQueueManage.MessageQueue("JCZY-PC076"); break;//统计：doc
                    case "2": MessageQueueManage.MessageQueue("JCZY-PC077"); break;//统计：ppt
                    case "3": MessageQueueManage.MessageQueue("JCZY-PC078"); break;//统计：xls
                    case "4": MessageQueueManage.MessageQueue("JCZY-PC079"); break;//统计：pdf
                    case "5": MessageQueueManage.MessageQueue("JCZY-PC080"); break;//统计：其他
                }
            }
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (viewModel != null && viewModel.SelectedResType != null)
            {
                // Types are matched by display name, not by id, so a type whose name is not listed
                // posts nothing.
                switch (viewModel.SelectedResType.ResTypeName)
                {
                    case "全部": MessageQueueManage.MessageQueue("JCZY-PC082"); break;//统计：全部
                    case "教案": MessageQueueManage.MessageQueue("JCZY-PC083"); break;//统计：教案
                    case "学案": MessageQueueManage.MessageQueue("JCZY-PC084"); break;//统计：学案
                    case "课件": MessageQueueManage.MessageQueue("JCZY-PC085"); break;//统计：课件
                    case "习题": MessageQueueManage.MessageQueue("JCZY-PC086"); break;//统计：习题
                    case "其他": MessageQueueManage.MessageQueue("JCZY-PC088"); break;//统计：其他
                }
            }
        }
        // 共享范围下拉框打开
        private void ComboBox_OnDropDownOpenedFanwei(object sender, EventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC069");//统计：展开共享范围下拉框
        }
        // 资源格式下拉框打开
        private void ComboBox_OnDropDownOpenedGeshi(object sender, EventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC074");//统计：展开资源格式下拉框
        }
        // 资源类别下拉框打开
        private void ComboBox_OnDropDownOpenedLeiBie(object sender, EventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC081");//统计：展开资源类别下拉框
        }
    }
}
