using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Models.Homework;
using TeacherAssistant.Modules.Homework.WorkComplexModule;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Homework
{
    /// <summary>
    /// The homework page: the days that have homework (HomeworkHWTime), the homework of the chosen
    /// day's month, and for the chosen one its completion (WorkCompleteVM) and detail (WorkDetailVM).
    /// </summary>
    public class HomeworkViewModel : NotifyBase
    {
        public HomeworkViewModel()
        {
            CompleteVM = new WorkCompleteVM();
            DetailVM = new WorkDetailVM();
            CreateCommand = new DelegateCommand(Create);
            DeleteCommand = new DelegateCommand<HomeworkEntity>(Delete);
            App.GetEvent<Events.RefreshEvent>().Subscribe(name =>
            {
                if (name == Events.EventNames.Event_Refresh_Homework)
                    App.Current.Dispatcher.BeginInvoke(new Action(QueryData));
            });
        }

        public WorkCompleteVM CompleteVM { get; private set; }
        public WorkDetailVM DetailVM { get; private set; }
        public DelegateCommand CreateCommand { get; private set; }
        public DelegateCommand<HomeworkEntity> DeleteCommand { get; private set; }

        /// <summary>The day whose month is listed.</summary>
        public DateTime SearchTime { get; set; } = DateTime.Now;

        private List<DateTime> homeworkDays;
        public List<DateTime> HomeworkDays
        {
            get { return homeworkDays; }
            set { homeworkDays = value; RaisePropertyChanged("HomeworkDays"); }
        }

        private ObservableCollection<HomeworkEntity> homeworkList = new ObservableCollection<HomeworkEntity>();
        public ObservableCollection<HomeworkEntity> HomeworkList
        {
            get { return homeworkList; }
            set { homeworkList = value; RaisePropertyChanged("HomeworkList"); }
        }

        private HomeworkEntity selectedHomework;
        public HomeworkEntity SelectedHomework
        {
            get { return selectedHomework; }
            set
            {
                selectedHomework = value;
                RaisePropertyChanged("SelectedHomework");
                DetailVM.HomeWorkNow = value;
                CompleteVM.QueryData(value);
            }
        }

        /// <summary>The days with homework, then the list.</summary>
        public void QueryData()
        {
            AsyncHelper.DoAsync(() => HomeworkManager.Instance.GetHomeworkHWTime(), e =>
            {
                if (e.Error == null && e.Result != null)
                {
                    var days = new List<DateTime>();
                    foreach (var text in e.Result)
                    {
                        DateTime day;
                        if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                            days.Add(day.Date);
                    }
                    HomeworkDays = days;
                }
            });
            QueryList();
        }

        public void QueryList()
        {
            string searchTime = SearchTime.ToString("yyyy-MM");
            AsyncHelper.DoAsync(() => HomeworkManager.Instance.GetAllHomeworkList(App.User.UserId, searchTime), e =>
            {
                if (e.Error == null && e.Result != null)
                {
                    HomeworkList = new ObservableCollection<HomeworkEntity>(e.Result);
                    SelectedHomework = HomeworkList.FirstOrDefault();
                }
                else
                {
                    if (e.Error != null) Log.Error("获取作业列表失败", e.Error);
                    HomeworkList = new ObservableCollection<HomeworkEntity>();
                    SelectedHomework = null;
                }
            });
        }

        private void Create()
        {
            var view = new CreateWorkView();
            var vm = new CreateWorkVM(() => view.Close());
            view.DataContext = vm;
            view.AddClickAction = vm.AddFile;
            view.ShowDialog(null, true);
            if (vm.Created) QueryData();
        }

        private void Delete(HomeworkEntity item)
        {
            if (item == null || !Msg.ShowConfirm("确定删除该作业吗？")) return;
            AsyncHelper.DoAsync(() => HomeworkManager.Instance.DeleteHomework(App.User.UserId, item.HwId, item.CId), e =>
            {
                if (e.Error == null && e.Result)
                {
                    HomeworkList.Remove(item);
                    if (SelectedHomework == item) SelectedHomework = HomeworkList.FirstOrDefault();
                }
                else
                {
                    Msg.ShowPrompt("删除作业失败", PromptEnum.Error);
                }
            });
        }
    }
}
