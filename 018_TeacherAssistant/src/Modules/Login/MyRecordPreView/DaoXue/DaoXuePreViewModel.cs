/*
 * Drives the guidance preview window. The constructor picks the PLearning entity from either the
 * collected wrapper or the shared wrapper, depending on the type string, and QueryDXResList
 * fetches that entity's resources and check exercises through AddViewCount. ShowResourceCallBack
 * stores the results and calls ShowExercisesInBrowser, which fills HTML templates with the
 * exercises, the task text and the resource list, writes the page to disk and points the CEF
 * browser at it. Preview and download clicks inside that page come back through a CefXHRAgent and
 * go to PreviewRes or DownRes, the same methods the commands use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using TeacherAssistant.Core;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Modules.Login.MyCollection;
using TeacherAssistant.Modules.Login.MyShare;
using TeacherAssistant.Services;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.Modules.Login.MyRecordPreView.DaoXue
{
    public class DaoXuePreViewModel : ViewModelBase
    {
        /// <summary>
        /// Public backing field for PreLearningEntity; assigning it directly skips the change
        /// notification that the property raises.
        /// </summary>
        public PLearning _prelearningEntity;
        /// <summary>
        /// The window sets this right after construction; while it is null, ShowExercisesInBrowser
        /// logs and returns without rendering anything.
        /// </summary>
        public WpfCefBrowser Browser
        { get; set; }
        /// <summary>
        ///  导学实体
        /// </summary>
        public PLearning PreLearningEntity
        {
            get { return _prelearningEntity; }
            set
            {
                // Notifies only when a different object is assigned, so changes made inside the
                // same PLearning need the explicit raise in ShowResourceCallBack.
                if (value != _prelearningEntity)
                {
                    _prelearningEntity = value;
                    this.RaisePropertyChanged(r => r.PreLearningEntity);
                }

            }
        }

        private bool _IsEmpty = false;
        /// <summary>
        /// 导学资源是否为空
        /// </summary>
        public bool IsEmpty
        {
            get { return _IsEmpty; }
            set
            {
                // Unlike the other notifying setters, this one raises even when the value is
                // unchanged. QueryDXResList resets it to false, and a failed load sets it to true.
                _IsEmpty = value;
                this.RaisePropertyChanged(r => r.IsEmpty);
            }
        }

        string title;
        /// <summary>
        /// 导学标题
        /// </summary>
        public string Title
        {
            get { return title; }
            // Plain property with no notification; the constructor assigns it once from the
            // entity's title.
            set { title = value; }
        }

        PLearningModelEx prelearningEx;
        /// <summary>
        /// 学习中心的导学实体
        /// </summary>
        public PLearningModelEx PreLearingExEntity
        {
            get { return prelearningEx; }
            set { prelearningEx = value; }
        }

        CMyLearnningViewModelEx plearningEx;
        /// <summary>
        /// 收藏的导学实体
        /// </summary>
        public CMyLearnningViewModelEx CPreLearingExEntity
        {
            get { return plearningEx; }
            set { plearningEx = value; }
        }

        DelegateCommand<Resource> previewCommand;
        /// <summary>
        /// 预览
        /// </summary>
        public DelegateCommand<Resource> PreviewCommand
        {
            get { return previewCommand; }
            set { previewCommand = value; }
        }

        DelegateCommand<Resource> downResCommand;
        /// <summary>
        /// 下载
        /// </summary>
        public DelegateCommand<Resource> DownResCommand
        {
            get { return downResCommand; }
            set { downResCommand = value; }
        }

        DelegateCommand retGetResListCommand;
        /// <summary>
        /// Bound to QueryDXResList, so the view can reload the resource list and the page on
        /// demand; each run calls AddViewCount again.
        /// </summary>
        public DelegateCommand RetGetResListCommand
        {
            get { return retGetResListCommand; }
            set { retGetResListCommand = value; }
        }

        DelegateCommand cancelCommand;
        /// <summary>
        /// 取消
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get { return cancelCommand; }
            set { cancelCommand = value; }
        }
        string _daoXueType;
        /// <summary>
        /// 导学打开类型：  0，打开收藏的导学； 1，分享的导学；2，其他用户分享的导学
        /// </summary>
        public string DaoXueType
        {
            get { return _daoXueType; }
            // This class only tests for "0": that value selects the collected entity and
            // CancelCollection, and every other value takes the shared path.
            set { _daoXueType = value; }
        }

        private bool _isCollection = false;
        /// <summary>
        /// 导学是否是自己收藏
        /// </summary>
        public bool IsCollection
        {
            get { return _isCollection; }
            set
            {
                if (value != _isCollection)
                {
                    _isCollection = value;
                    this.RaisePropertyChanged(r => r.IsCollection);
                }
            }
        }
        /// <summary>
        /// Difficulty bands used to label exercises. A degree d falls in the band where MinDegree
        /// &lt; d &lt;= MaxDegree, so upper bounds are inclusive. The first entry has an empty Id
        /// and no range set here.
        /// </summary>
        ObservableCollection<Difficulty> difficultyList = new ObservableCollection<Difficulty>() { new Difficulty(){Diffic_name="全部难度",Id=""}, 
                                                                                                     new Difficulty(){Diffic_name="容易",Id="xd1",MaxDegree=1,MinDegree=0.8,Sort_num=1}, 
                                                                                                     new Difficulty(){Diffic_name="较易",Id="xd2",MaxDegree=0.8,MinDegree=0.6,Sort_num=2}, 
                                                                                                     new Difficulty(){Diffic_name="一般",Id="xd3",MaxDegree=0.6,MinDegree=0.4,Sort_num=3}, 
                                                                                                     new Difficulty(){Diffic_name="较难",Id="xd4",MaxDegree=0.4,MinDegree=0.2,Sort_num=4}, 
                                                                                                     new Difficulty(){Diffic_name="困难",Id="xd5",MaxDegree=0.2,MinDegree=0,Sort_num=5}};

        /// <summary>
        /// 构造函数
        /// </summary>
        public DaoXuePreViewModel(CMyLearnningViewModelEx pl, PLearningModelEx plEx, string daoxueType)
        {
            // Any exception here is logged and swallowed. The commands are assigned before the
            // entity lookup, so they stay set even if a null wrapper makes the lookup or the Title
            // read fail.
            try
            {
                // The "0005" key matches the value passed to the javascript preview and download
                // links generated in ShowExercisesInBrowser; those links are how clicks in the
                // page reach this handler.
                CefXHRAgent _previewMySharedLearningXhrAgent = new CefXHRAgent("0005");
                _previewMySharedLearningXhrAgent.OnDataChanged = () =>
                {
                    var op = CefBrowserHelper.GetParameter(_previewMySharedLearningXhrAgent.Data, "op");
                    var id = CefBrowserHelper.GetParameter(_previewMySharedLearningXhrAgent.Data, "id");
                    // Looks up the resource by Fid in the list that ShowResourceCallBack fills.
                    // Before that list arrives, or for an unknown id, the click is only logged.
                    var res = PreLearningEntity.ResourceList.FirstOrDefault(r => r.Fid == id);
                    if(res == null)
                    {
                        Log.Error("素材列表中未找到该素材,素材Fid: " + id);
                        return;
                    }
                    // "1" previews and "2" downloads; any other op is ignored. Both actions are
                    // queued with BeginInvoke, so the dialogs run through the WPF dispatcher
                    // rather than inside the agent callback.
                    switch (op)
                    {
                        case "1":   //预览
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                PreviewRes(res);
                            }));
                            break;
                        case "2":       //下载
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                DownRes(res);
                            }));
                            break;
                    }
                };
                this.CPreLearingExEntity = pl;
                this.DaoXueType = daoxueType;
                this.PreLearingExEntity = plEx;
                this.CancelCommand = new DelegateCommand(Cancel);
                this.PreviewCommand = new DelegateCommand<Resource>(PreviewRes);
                this.DownResCommand = new DelegateCommand<Resource>(DownRes);
                this.RetGetResListCommand = new DelegateCommand(this.QueryDXResList);
                //判读是不是收藏的导学
                if (daoxueType == "0")
                {
                    // Type "0" takes the entity from the collected wrapper and marks it as the
                    // user's own collection; every other type takes it from the shared wrapper.
                    this.PreLearningEntity = pl.PLearingEntity;
                    this.IsCollection = true;
                }
                else
                {
                    this.PreLearningEntity = plEx.PLearningEntity;
                    this.IsCollection = false;
                }
                this.Title = this.PreLearningEntity.Title;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 取消收藏
        /// </summary>
        public void CancelCollection()
        {
            try
            {
                //判断是否离线状态
                if (!App.IsOnline)
                {
                    // When offline, shows the notice and stops before any request is made.
                    App.ShowUnOnlineSb();
                    return;
                }
                ///取消收藏，异步请求
                this.CPreLearingExEntity.Cancel();

            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // If starting the cancel request throws, the busy prompt is closed with an error
                // message.
                Msg.CloseBusyPrompt("取消收藏失败", Quanevel.Common.Controls.Windows.PromptEnum.Error);
            }
        }

        /// <summary>
        /// 取消分享
        /// </summary>
        public void CancelShare()
        {
            try
            {
                //判断是否离线状态
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }
                ///取消分享，异步请求
                this.PreLearingExEntity.Cancel();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                Msg.CloseBusyPrompt("取消分享失败", Quanevel.Common.Controls.Windows.PromptEnum.Error);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // The window is closed first, and then the collection or share is cancelled according
            // to DaoXueType. When offline, the window still closes and only the request is
            // skipped.
            this.Window.Close();
            if (DaoXueType == "0")
            {
                CancelCollection();
            }
            else
                CancelShare();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitializeData()
        {
            // Any failure while starting the load is swallowed here; errors reported by the load
            // itself arrive in ShowResourceCallBack.
            try
            {
                //获取导学素材
                this.QueryDXResList();
            }
            catch { }
        }


        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="r"></param>
        public void PreviewRes(Resource r)
        {
            //打开素材预览
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            // Passes the resource id and extension to the preview view, with IsUseH5 taken from
            // the resource's H5Data flag.
            var per = new Controls.PreviewView(r.Fid, r.ResourceExt) { IsUseH5 = r.H5Data };
            per.ShowDialog(null, true);
        }

        /// <summary>
        ///下载
        /// </summary>
        /// <param name="r"></param>
        public void DownRes(Resource r)
        {

            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }

            // The file name and filter come from the resource. For example, ResourceExt "pdf"
            // gives the filter "学习素材(*.pdf)|*.pdf".
            var sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.FileName = r.ResourceName;
            sfd.DefaultExt = r.ResourceExt;
            sfd.Filter = "学习素材(*." + sfd.DefaultExt + ")|*." + sfd.DefaultExt;
            var dlg = sfd.ShowDialog();
            if (dlg == System.Windows.Forms.DialogResult.OK)
            {
                // Queues the transfer to the chosen path, using a URL formed from
                // ResourceDownUrlFormat and the Fid. Nothing is queued if the dialog is cancelled.
                TeacherAssistant.Core.TransportService.AddToDownload(String.Format(Core.AppConfig.ResourceDownUrlFormat, r.Fid), r.ResourceName, sfd.FileName, null, r.Fid, true);
                Msg.ShowPrompt("请到 我的下载 查看下载进度。");
            }
        }

        /// <summary>
        /// 加载导学资源列表
        /// </summary>
        public void QueryDXResList()
        {
            // Clears any earlier empty state before the reload starts.
            IsEmpty = false;
            AsyncHelperEx.DoAsyncWithBusy(() =>
            {
                // AddViewCount returns a PLearning, and the callback copies its ResourceList and
                // CheckList into the current entity.
                return PreLearningManager.Instance.AddViewCount(this.PreLearningEntity.GuidanceId, DaoXueType);
            }, this.ShowResourceCallBack, "正在获取导学资源列表");
        }

        void ShowResourceCallBack(AsyncEventArgs<PLearning> e)
        {
            try
            {
                // When there is no error but Result is null, nothing changes and IsEmpty stays
                // false as set by QueryDXResList.
                if (e.Error == null)
                {
                    if (e.Result != null)
                    {
                        IsEmpty = false;
                        PreLearningEntity.ResourceList = e.Result.ResourceList;
                        // The entity reference has not changed, so its setter would not notify;
                        // raising here refreshes bindings to the new resource list.
                        this.RaisePropertyChanged(r => r.PreLearningEntity);
                        PreLearningEntity.CheckList = e.Result.CheckList;
                        ShowExercisesInBrowser(PreLearningEntity.CheckList);
                    }
                }
                else
                {
                    //无资源
                    IsEmpty = true;
                    Log.Warn("获取导学资源列表失败！", e.Error);
                }
            }
            catch (Exception ex)
            {
                // A failure while applying the result is treated the same way as a failed load.
                IsEmpty = true;
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 在浏览器中展示习题检测
        /// </summary>
        /// <param name="ExerciseList"></param>
        public void ShowExercisesInBrowser(List<ClassicExercise> ExerciseList)
        {
            try
            {
                if (Browser == null)
                {
                    Log.Error("CefBrowser的引用竟然是null。。");
                    return;
                }
                //创建习题检测
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Both templates are read from disk on every call. A missing file throws, the
                // outer catch logs it, and the browser stays on its current page.
                string templateDir = Path.Combine(dir, @"data\ExerciseTemplate\template\PreLearning\");
                string pageTemplate = File.ReadAllText(templateDir + "previewAllPage_template.txt");
                string exercisesTemplate = File.ReadAllText(templateDir + "previewItem_template.txt");
                if (ExerciseList != null && ExerciseList.Count > 0)
                {
                    // $CHECK_VISIBILITY$ becomes a CSS display value: block shows the exercise
                    // section, and none hides it when there are no exercises.
                    pageTemplate = pageTemplate.Replace("$CHECK_VISIBILITY$", "block");
                    // Numbers the items of PreLearningEntity.CheckList starting from 1.
                    // ShowResourceCallBack passes that same list here, so each rendered item's
                    // $EXERCISE_INDEX$ is its position.
                    UpdateExerciseIndex(0);
                    string items = "";
                    foreach (var exercise in ExerciseList)
                    {
                        string item = exercisesTemplate;
                        // A Degree that is not a number makes double.Parse throw, which aborts the
                        // whole page through the outer catch.
                        double degree = double.Parse(exercise.Degree);
                        // Picks the first band that contains the degree. For example, 0.6 fails
                        // xd2 because 0.6 < 0.6 is false, but fits xd3 (0.4 < 0.6 <= 0.6), giving
                        // 一般. An empty or unmatched Id falls to the default case, which writes an
                        // empty level.
                        string difficultyId = difficultyList.Where(r => r.MaxDegree >= degree).Where(r => r.MinDegree < degree).Select(r => r.Id).FirstOrDefault();
                        switch (difficultyId)   //难度
                        {
                            case "xd1": { item = item.Replace("$HARD_LEVEL$", "<span class=\"exeHard l1\">容易</span>"); break; }
                            case "xd2": { item = item.Replace("$HARD_LEVEL$", "<span class=\"exeHard l2\">较易</span>"); break; }
                            case "xd3": { item = item.Replace("$HARD_LEVEL$", "<span class=\"exeHard l3\">一般</span>"); break; }
                            case "xd4": { item = item.Replace("$HARD_LEVEL$", "<span class=\"exeHard l4\">较难</span>"); break; }
                            case "xd5": { item = item.Replace("$HARD_LEVEL$", "<span class=\"exeHard l5\">困难</span>"); break; }
                            default: { item = item.Replace("$HARD_LEVEL$", ""); break; }
                        }
                        // Question types other than t0 to t3 leave the $QUESTION_TYPE$ placeholder
                        // in the item text.
                        switch (exercise.QuestypeId)     //题型
                        {
                            case "t0": { item = item.Replace("$QUESTION_TYPE$", "单选"); break; }
                            case "t1": { item = item.Replace("$QUESTION_TYPE$", "多选"); break; }
                            case "t2": { item = item.Replace("$QUESTION_TYPE$", "填空"); break; }
                            case "t3": { item = item.Replace("$QUESTION_TYPE$", "简答"); break; }
                        }
                        item = item.Replace("$EXERCISE_INDEX$", exercise.ExerciseIndex.ToString());
                        item = item.Replace("$TITLE$", ". " + exercise.QuesContent);
                        item = item.Replace("$QUESTION_ID$", exercise.QuesId);
                        // Commas and spaces are stripped from the answer, so "A, C" becomes "AC".
                        // A null answer passed to Replace simply removes the placeholder.
                        item = item.Replace("$ANSWER$", exercise.Answer == null ? exercise.Answer : exercise.Answer.Replace(",", "").Replace(" ", ""));

                        string options = "";
                        // Options are appended in list order as tag plus text. Null entries are
                        // skipped, and a null list yields no options.
                        if (exercise.OptList != null)
                        {
                            foreach (var opt in exercise.OptList)
                            {
                                if (opt != null)
                                {
                                    options += "<div class=\"optItem\"><var class=\"optNum\">" + opt.OptTag + ". </var>" + opt.Opt + "</div>";
                                }
                            }
                        }
                        item = item.Replace("$OPTION_LIST$", options);
                        items += item;
                    }
                    pageTemplate = pageTemplate.Replace("$ITEMS$", items);
                }
                else
                {
                    pageTemplate = pageTemplate.Replace("$CHECK_VISIBILITY$", "none");
                }
                // The task content is inserted whether or not there are any exercises.
                pageTemplate = pageTemplate.Replace("$TASK$", PreLearningEntity.Content);
                if (PreLearningEntity.ResourceList != null && PreLearningEntity.ResourceList.Count > 0)
                {
                    pageTemplate = pageTemplate.Replace("$RESOURCE_VISIBILITY$", "block");
                    string resourceList = "";
                    foreach (var resource in PreLearningEntity.ResourceList)
                    {
                        // The name is HTML-encoded before it goes into both the title attribute
                        // and the heading.
                        string resourceName = System.Net.WebUtility.HtmlEncode(resource.ResourceName);
                        // Each entry gets its icon from GetTypeFileName. Its preview and download
                        // links pass the Fid together with "0005" back to the agent set up in the
                        // constructor.
                        resourceList += "<li><div class=\"pic\"><img src=\"images/PreLearning/resourceIcon/" + GetTypeFileName(resource.ResourceExt) + "\" alt=\"\"></div><div class=\"con\"><h3 title=\"" + resourceName + "\">" + resourceName + "</h3><p><a href='javascript:preview(\"" + resource.Fid + "\",\"0005\");' class=\"resPreview\"><i class=\"ico-eye\"></i>预览</a><a href='javascript:download(\"" + resource.Fid + "\",\"0005\");' class=\"resDownload\"><i class=\"ico-download\"></i>下载</a></p></div></li>";
                    }
                    pageTemplate = pageTemplate.Replace("$RESOURCELIST$", resourceList);
                }
                else
                {
                    pageTemplate = pageTemplate.Replace("$RESOURCE_VISIBILITY$", "none");
                }
                string finalPage = pageTemplate;
                //写入文件
                string filePath = Path.Combine(dir, @"data\ExerciseTemplate\", "PreviewMySharedLearningCheck.html");
                try
                {
                    FileStream netPageFile = File.OpenWrite(filePath);
                    // OpenWrite does not truncate the file, so the length is first cut to zero;
                    // otherwise a shorter page would keep the tail of an earlier, longer one.
                    netPageFile.SetLength(0);
                    StreamWriter fileSW = new StreamWriter(netPageFile);
                    fileSW.WriteLine(finalPage);
                    fileSW.Close();
                    netPageFile.Close();
                }
                catch (Exception e)
                {
                    Log.Error("IO异常", e);
                    // If the write fails, the browser is not navigated and keeps its previous
                    // page.
                    return;
                }

                // Loads the freshly written file through a file URL built from the same path.
                Browser.NavigateTo("file:///" + filePath);
            }
            catch (Exception e)
            {
                Log.Error("个人记录-分享的导学—预览界面习题检测展示出错", e);
            }
        }

        /// <summary>
        /// Sets ExerciseIndex to position plus one for every item from index onward; for example,
        /// index 0 over three items gives 1, 2 and 3. Earlier items are left unchanged.
        /// </summary>
        public void UpdateExerciseIndex(int index)
        {
            for (int i = index; i < PreLearningEntity.CheckList.Count; i++)
            {
                PreLearningEntity.CheckList[i].ExerciseIndex = i + 1;
            }
        }

        private string GetTypeFileName(string type)
        {
            string path;
            try
            {
                // Null or blank extensions become "default". Dots are removed and matching ignores
                // case, so ".docx" maps to word.png.
                if ((type ?? "").Trim().Length < 1) type = "default";
                type = type.Replace(".", "");
                switch (type.ToUpper())
                {
                    case "DOC":
                    case "DOCX": path = "word"; break;
                    case "EDU":
                    case "EDUX": path = "edu"; break;
                    case "XLS":
                    case "XLSX": path = "xls"; break;
                    case "HTML": path = "html"; break;
                    case "JPG":
                    case "PNG":
                    case "BMP":
                    case "GIF": path = "pic"; break;
                    case "MP3":
                    case "WMA":
                    case "WAV":
                    case "M4A": path = "music"; break;
                    case "PDF": path = "pdf"; break;
                    case "PPT":
                    case "PPTX": path = "ppt"; break;
                    case "TXT": path = "txt"; break;
                    case "SWF": path = "swf"; break;
                    case "AVI":
                    case "WMV":
                    case "RM":
                    case "RMVB":
                    case "3GP":
                    case "MPG":
                    case "MP4":
                    case "FLV":
                    case "MOV":
                    case "ASF": path = "video"; break;
                    case "ZIP":
                    case "7Z": path = "zip"; break;
                    case "RAR": path = "rar"; break;
                    case "导学": path = "prelearn"; break;
                    case "EXE": path = "exe"; break;
                    case "FILE": path = "default"; break;
                    case "MESSAGE": path = "message"; break;
                    case "MIXING": path = "mixingext"; break;
                    // Unlisted extensions fall back to the default icon, and so does any exception
                    // thrown above.
                    default: path = "default"; break;
                }
            }
            catch (Exception ex)
            {
                Log.Error("资源图标初始化错误");
                Log.Error(ex);
                path = "default";
            }
            return path + ".png";
        }
    }
}
