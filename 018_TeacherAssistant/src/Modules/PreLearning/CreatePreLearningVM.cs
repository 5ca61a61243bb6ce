using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Converter;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Controls;
using TeacherAssistant.Controls.ResourceControl;
using TeacherAssistant.Converter;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// 新建/编辑导学: drives CreatePreLearningView (learningView). Saving posts the guide
    /// (PreLearningManager.AddPLearning, or UpdatePLearning when a guide is edited), pushing
    /// first asks for the classes (PushView2). A micro-lesson is recorded by TRecorder
    /// (StartWeikeCourse); the file it hands back is uploaded as my resource and put on the guide.
    /// </summary>
    public class CreatePreLearningVM : ViewModelBase
    {
        public CreatePreLearningView learningView;

        /// <summary>
        /// Runs after a successful save or push, with the chapter id.
        /// </summary>
        public Action<string> AddWorkSuccess;

        private readonly TeachingChapter tc;

        /// <summary>
        /// The guide being edited; null for a new one.
        /// </summary>
        private readonly PLearning guidance;

        /// <summary>
        /// 导学资源
        /// </summary>
        public ObservableCollection<LearnResModel> ResourceList { get; } = new ObservableCollection<LearnResModel>();

        public CreatePreLearningVM(TeachingChapter tc) : this(tc, null)
        {
        }

        public CreatePreLearningVM(TeachingChapter tc, PLearning guidance)
        {
            this.tc = tc;
            this.guidance = guidance;
            learningView = new CreatePreLearningView { IsNew = guidance == null };
            learningView.DataContext = this;
            learningView.Title = tc == null ? "新建导学" : tc.ChapterName;
            learningView.gd.tc = tc;
            learningView.gd.backToResource += () => { learningView.resource.IsChecked = true; };
            learningView.ItemsAdd.ItemsSource = ResourceList;
            learningView.AddClickAction = AddResource;
            learningView.baocun.Click += (s, e) => Save(null);
            learningView.tuisong.Click += (s, e) => Push();
            learningView.EnterWeike.Click += (s, e) => StartWeikeCourse();
            learningView.weike.Checked += (s, e) => learningView.gd.Visibility = Visibility.Visible;
            learningView.resource.Checked += (s, e) => learningView.gd.Visibility = Visibility.Collapsed;
            learningView.testing.Checked += (s, e) => learningView.gd.Visibility = Visibility.Collapsed;
            learningView.gd.Visibility = Visibility.Collapsed;
            learningView.resource.IsChecked = true;
            if (guidance != null)
            {
                learningView.EditableTtile.Text = guidance.Title;
                learningView.ContentTxt.Text = guidance.Content;
                learningView.cb.IsChecked = guidance.NeedAnswer != null && guidance.NeedAnswer != "0";
                if (guidance.ResourceList != null)
                {
                    foreach (var r in guidance.ResourceList)
                    {
                        ResourceList.Add(new LearnResModel { CourseId = r.ResourceId, ResName = r.ResourceName, FileSize = r.ResourceSize, ResExt = r.ResourceExt, Fid = r.ResourceUrl ?? r.Fid });
                    }
                }
            }
            else
            {
                learningView.EditableTtile.Text = tc == null ? "" : tc.ChapterName;
            }
        }

        /// <summary>
        /// Shows the window without waiting for it: ShowWeikeLearningView starts the recorder once
        /// it is up.
        /// </summary>
        public void ShowDialog()
        {
            learningView.Show();
            learningView.Activate();
        }

        /// <summary>
        /// A resource dropped on the guide; each resource once.
        /// </summary>
        private void AddResource(LearnResModel res)
        {
            if (ResourceList.All(r => r.CourseId != res.CourseId))
                ResourceList.Add(res);
        }

        /// <summary>
        /// 录制微课: starts TRecorder with the chapter name; the recorded file comes back over its pipe.
        /// </summary>
        public void StartWeikeCourse()
        {
            if (RecorderLoader.IsRunning())
            {
                Msg.ShowInfo("录屏工具已在运行！");
                return;
            }
            MessageQueueManage.MessageQueue("KQDX-PC095");
            var user = App.User;
            RecorderLoader.Start(AppDomain.CurrentDomain.BaseDirectory, "\"" + (tc == null ? "" : tc.ChapterName) + "\"", path =>
                learningView.Dispatcher.BeginInvoke(new Action(() => TRecorderCallback(tc, user, path))));
        }

        /// <summary>
        /// The recorded micro-lesson: uploaded as my resource, shown in the micro-lesson pane and
        /// put on the guide once its upload has given it a resource id.
        /// </summary>
        public void TRecorderCallback(TeachingChapter chapter, User user, string path)
        {
            if (chapter == null || user == null || !File.Exists(path))
            {
                Log.Warn("微课文件不存在：" + path);
                return;
            }
            try
            {
                const string resType = "jl06";
                var localRes = new LocalRes()
                {
                    Id = Guid.NewGuid().ToString(),
                    FilePath = path,
                    Md5 = SerializableHelper.GetMD5HashFromFile(path),
                    ChapterId = chapter.ChapterId,
                    TextbookId = chapter.TextbookId,
                    UserId = user.UserId,
                    UploadTime = DateTime.Now.ToString(),
                    LoginPlantFormCode = user.PlatformData.LoginPlantFormCode,
                    ResType = resType,
                    ResFormat = GetResFormatByExt.Convert(Path.GetExtension(path).ToUpper()),
                    IsUploading = "1",
                    IsJiBeiRes = "0"
                };
                PreResourceManager.Instance.AddLocalRes(localRes);
                var info = new ResourceAddTaskInfo().Create(path, localRes.Id, resType, user, chapter, false, "");
                INetTask task = TransportService.AddToUpload(info, null);
                var weike = new Resource
                {
                    ResourceName = Path.GetFileName(path),
                    ResourceExt = Path.GetExtension(path),
                    ResourceSize = ByteConverter.GetSizeText(task.FileSize),
                    FileName = path,
                    VisProgressBar = Visibility.Visible
                };
                var view = learningView.gd;
                // Completed comes on the upload's thread; the view takes the uploaded resource first.
                task.Completed += t => learningView.Dispatcher.BeginInvoke(new Action(() =>
                {
                    view.NetTask_Completed(t);
                    if (!string.IsNullOrEmpty(weike.ResourceId))
                        AddResource(new LearnResModel { CourseId = weike.ResourceId, ResName = weike.ResourceName, FileSize = weike.ResourceSize, ResExt = weike.ResourceExt, Fid = weike.Fid });
                }));
                weike.NetTask = task;
                view.vm.WeikeRes = weike;
                view.DataContext = weike;
                view.weikeTitle.Text = weike.ResourceName;
                learningView.weike.IsChecked = true;
                view.initVideo();
            }
            catch (Exception ex)
            {
                Log.Error("上传微课出错", ex);
            }
        }

        /// <summary>
        /// 推送: the classes and students chosen in PushView2 get the guide as it is saved.
        /// </summary>
        private void Push()
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            if (!CheckInput()) return;
            var view2 = new PushView2();
            view2.Model.SourceType = PushSource.MyDaoXue;
            view2.ClosedSuccessEvent += () => Save(view2.SelectedClassStudent);
            view2.ShowDialog();
        }

        private bool CheckInput()
        {
            string content = learningView.ContentTxt.Text;
            if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(content.Trim()))
            {
                Msg.ShowInfo("学习任务不能为空！");
                return false;
            }
            if (ResourceList.Count > 9)
            {
                Msg.ShowInfo("最多添加9个资源！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 保存 (classList null) or save and push (the chosen classes).
        /// </summary>
        private void Save(System.Collections.Generic.List<Class> classList)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            if (classList == null && !CheckInput()) return;
            string title = string.IsNullOrEmpty(learningView.EditableTtile.Text) ? tc.ChapterName : learningView.EditableTtile.Text;
            string content = learningView.ContentTxt.Text;
            string needAnswer = learningView.cb.IsChecked == true ? "1" : "0";
            const string answerType = "0";
            Msg.ShowBusyPrompt(classList == null ? "保存中，请稍候..." : "推送中，请稍候...");
            AsyncHelper.DoAsync(() => guidance == null
                    ? PreLearningManager.Instance.AddPLearning(tc, title, content, needAnswer, answerType, ResourceList, null, classList)
                    : PreLearningManager.Instance.UpdatePLearning(guidance.GuidanceId, title, content, needAnswer, answerType, ResourceList, null, classList),
                e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        Msg.CloseBusyPrompt(string.Empty);
                        if (AddWorkSuccess != null) AddWorkSuccess(tc.ChapterId);
                        learningView.Close();
                    }
                    else
                    {
                        Log.Error("保存导学失败！", e.Error);
                        Msg.CloseBusyPrompt(classList == null ? "保存失败" : "推送失败", PromptEnum.Error);
                    }
                });
        }
    }
}
