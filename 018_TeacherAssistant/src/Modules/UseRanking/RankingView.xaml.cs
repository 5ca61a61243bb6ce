/*
 * Shows tool usage rankings: InitData creates the view model and runs the first query, and
 * changing the order combo box sets a new order type and queries again.
 */
using System;
using TeacherAssistant.Controls;
using Quanevel.Common.Controls;
using Visifire.Charts;
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.Modules.UseRanking
{
    /// <summary>
    /// RankingView.xaml 的交互逻辑
    /// </summary>
    public partial class RankingView
    {
        private RankingViewModel viewModel;

        public RankingView()
        {
            InitializeComponent();
        }

        public override void InitData()
        {
            // Each call replaces the view model and data context with new ones.
            viewModel = new RankingViewModel();
            viewModel.MRankingView = this;
            DataContext = viewModel;
            if (viewModel != null)
                viewModel.QueryData();
        }

        //选择分类条件
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes before InitData, such as during InitializeComponent, are ignored.
            if (viewModel != null)
            {
                // The selected item's Tag holds the order type.
                string type =
                    ((TComboBoxItem) ((TComboBox) sender).SelectedItem).Tag.ToString();
                // Reselecting the current type does not query again.
                if (viewModel.Ordertype != type)
                {
                    viewModel.Ordertype = type;
                    // The query is queued on the dispatcher instead of running inside the
                    // selection handler.
                    App.Current.Dispatcher.BeginInvoke(new Action(() => viewModel.QueryData()));
                }
            }
        }
    }
}
