using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Controls.ResourceControl;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Homework
{
    /// <summary>
    /// 布置作业 (CreateWorkView): the text, the finish time, the classes ticked and the resources
    /// dropped or added; Submit sends it (HomeworkManager.AddHomework) and closes the dialog.
    /// </summary>
    public class CreateWorkVM : NotifyBase
    {
        private readonly Action close;

        public CreateWorkVM(Action close)
        {
            this.close = close;
            Classes = UserManager.Instance.GetAllClass() ?? new List<Class>();
            SubmitCommand = new DelegateCommand(Submit);
        }

        public List<Class> Classes { get; private set; }
        public ObservableCollection<LearnResModel> Files { get; } = new ObservableCollection<LearnResModel>();
        public string HwContent { get; set; }
        public string PlanFinishTime { get; set; } = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
        public DelegateCommand SubmitCommand { get; private set; }
        /// <summary>Whether a homework was set.</summary>
        public bool Created { get; private set; }

        public void AddFile(LearnResModel file)
        {
            if (Files.All(f => f.Fid != file.Fid)) Files.Add(file);
        }

        private void Submit()
        {
            var classes = Classes.Where(c => c.IsChecked).ToList();
            if (classes.Count == 0)
            {
                Msg.ShowPrompt("请选择班级", PromptEnum.Error);
                return;
            }
            if (string.IsNullOrWhiteSpace(HwContent) && Files.Count == 0)
            {
                Msg.ShowPrompt("请输入作业内容", PromptEnum.Error);
                return;
            }
            AsyncHelper.DoAsync(() => HomeworkManager.Instance.AddHomework("1", PlanFinishTime, HwContent, Files.ToList(), classes, null), e =>
            {
                if (e.Error == null && e.Result)
                {
                    Created = true;
                    close();
                }
                else
                {
                    Msg.ShowPrompt("布置作业失败，请稍后重试", PromptEnum.Error);
                }
            });
        }
    }
}
