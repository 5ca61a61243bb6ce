/*
 * Backs the preview page of one interactive classroom: the constructors take a ClassRoomEntity,
 * build a BlackBoardViewModel and a ClassRoomRecordViewModel over its ResourceCollection, then
 * decide which of the record, blackboard and comment tabs exist, which one starts selected and
 * which separators appear between them. The teacher constructor first reconciles files cached
 * under Core.ClassroomTaskInfo2.TempFolder with the entity through SaveLocalFile, so that renaming
 * happens before either child view model is created, and adds a CommentControlVM when comments are
 * pushed. ClassRecordSelectedCommand later switches tabs through SelectClassRecordOrBlackBoard,
 * and CancelPushCommand asks for confirmation, withdraws the push in the background and resets
 * PushStatus on success. HasLocalFile inspects the same cache folders to tell whether cached
 * content is present.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Controls.CommentControl;
using TeacherAssistant.Modules.Classroom.InnerView;
using TeacherAssistant.Models.Classroom;
using TeacherAssistant.Services;
using System.Windows;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Drawing.Imaging;

namespace TeacherAssistant.Modules.Classroom
{
    /// <summary>
    /// The two constructors prepare different members: only the teacher one sets
    /// PackClassroomModel, touches cached files and may create CommentVM, so those stay null after
    /// the student constructor.
    /// </summary>
    public class ClassroomPreviewControlViewModel : NotifyBase
    {
        /// <summary>
        /// 课堂实体
        /// </summary>
        public ClassRoomEntity ClassroomEntity { get; set; }

        /// <summary>
        /// 当前页签的Header
        /// </summary>
        private string title;
        /// <summary>
        /// 板书的ViewModel
        /// </summary>
        private BlackBoardViewModel blackBoard;

        /// <summary>
        /// Blackboard view model built over the entity's ResourceCollection; HasLocalFile reads its
        /// Count, so it has to be set before that property is queried, which both constructors do.
        /// </summary>
        public BlackBoardViewModel BlackBoard
        {
            get
            {
                return blackBoard;
            }
            set
            {
                blackBoard = value;
                RaisePropertyChanged("BlackBoard");
            }
        }

        /// <summary>
        /// 课堂实录的VM
        /// </summary>
        private ClassRoomRecordViewModel classRoomRecord;

        /// <summary>
        /// Record view model built from the same entity; HasLocalFile reads its ResourceCount
        /// alongside BlackBoard.Count.
        /// </summary>
        public ClassRoomRecordViewModel ClassRoomRecord
        {
            get
            {
                return classRoomRecord;
            }
            set
            {
                classRoomRecord = value;
                RaisePropertyChanged("ClassRoomRecord");
            }
        }


        /// <summary>
        /// 选中课堂板书
        /// </summary>
        private bool isBlackBoardSelected;

        /// <summary>
        /// Tab selection flag for the blackboard; every branch of SelectClassRecordOrBlackBoard
        /// leaves exactly one of the three selection flags true.
        /// </summary>
        public bool IsBlackBoardSelected
        {
            get
            {
                return isBlackBoardSelected;
            }
            set
            {
                isBlackBoardSelected = value;
                RaisePropertyChanged("IsSelected");

            }
        }

        /// <summary>
        /// 选中课堂实录
        /// </summary>
        private bool isClassRecordSelected;

        public bool IsClassRecordSelected
        {
            get
            {
                return isClassRecordSelected;
            }
            set
            {
                isClassRecordSelected = value;
                RaisePropertyChanged("IsClassRecordSelected");

            }
        }

        /// <summary>
        /// 选中留言区
        /// </summary>
        private bool isCommentSelected;

        public bool IsCommentSelected
        {
            get
            {
                return isCommentSelected;
            }
            set
            {
                isCommentSelected = value;
                RaisePropertyChanged("IsCommentSelected");

            }
        }

        /// <summary>
        /// 当前VM的title
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 课堂实录是否可见
        /// </summary>
        private Visibility isClassRecordHidden;

        /// <summary>
        /// Visible when ResourceCollection holds at least one item with ResourceType "0", which
        /// makes the record tab available, and Collapsed otherwise; it is decided once in
        /// SetFunctionPageState.
        /// </summary>
        public Visibility IsClassRecordHidden
        {
            get
            {
                return isClassRecordHidden;
            }
            set
            {
                isClassRecordHidden = value;
                RaisePropertyChanged("IsClassRecordHidden");
            }
        }
        /// <summary>
        /// 板书是否可见
        /// </summary>
        private Visibility isBlackBoardHidden;

        /// <summary>
        /// Visible when ResourceCollection holds at least one item with ResourceType "1", which
        /// makes the blackboard tab available; also decided once in SetFunctionPageState.
        /// </summary>
        public Visibility IsBlackBoardHidden
        {
            get
            {
                return isBlackBoardHidden;
            }
            set
            {
                isBlackBoardHidden = value;
                RaisePropertyChanged("IsBlackBoardHidden");
            }
        }

        /// <summary>
        /// 全部不可见
        /// </summary>
        private Visibility _IsNoShow = Visibility.Collapsed;

        /// <summary>
        /// Starts Collapsed and is switched to Visible only when the entity has no videos, no
        /// pictures and a PushTextTagVis of Collapsed; nothing in this class sets it back.
        /// </summary>
        public Visibility IsNoShow
        {
            get
            {
                return _IsNoShow;
            }
            set
            {
                _IsNoShow = value;
                RaisePropertyChanged("IsNoShow");
            }
        }

        /// <summary>
        /// 是否显示板书内容
        /// </summary>
        private Visibility isBlackBoardShow;

        /// <summary>
        /// The *Show properties pick which content panel is displayed, while the *Hidden ones say
        /// which tabs exist; both tab methods set the panel and selection flags together so they
        /// stay in step.
        /// </summary>
        public Visibility IsBlackBoardShow
        {
            get
            {
                return isBlackBoardShow;
            }
            set
            {
                isBlackBoardShow = value;
                RaisePropertyChanged("IsBlackBoardShow");
            }
        }
        /// <summary>
        /// 是否显示课堂实录内容
        /// </summary>
        private Visibility isClassRecordShow;

        public Visibility IsClassRecordShow
        {
            get
            {
                return isClassRecordShow;
            }
            set
            {
                isClassRecordShow = value;
                RaisePropertyChanged("IsClassRecordShow");
            }
        }
        /// <summary>
        /// 是否显示留言区
        /// </summary>
        private Visibility isCommentShow;

        public Visibility IsCommentShow
        {
            get
            {
                return isCommentShow;
            }
            set
            {
                isCommentShow = value;
                RaisePropertyChanged("IsCommentShow");
            }
        }

        /// <summary>
        /// 第一个分割线是否显示
        /// </summary>
        private Visibility isSepShow1 = Visibility.Collapsed;

        /// <summary>
        /// Starts Collapsed and becomes Visible only when both the record and the blackboard tabs
        /// exist.
        /// </summary>
        public Visibility IsSepShow1
        {
            get
            {
                return isSepShow1;
            }
            set
            {
                isSepShow1 = value;
                RaisePropertyChanged("IsSepShow1");
            }
        }
        /// <summary>
        /// 第二个分割线是否显示
        /// </summary>
        private Visibility isSepShow2 = Visibility.Collapsed;

        /// <summary>
        /// Becomes Visible when comments are pushed and at least one of the record or blackboard
        /// tabs exists; CancelPush collapses it again after a successful withdrawal.
        /// </summary>
        public Visibility IsSepShow2
        {
            get
            {
                return isSepShow2;
            }
            set
            {
                isSepShow2 = value;
                RaisePropertyChanged("IsSepShow2");
            }
        }

        private CommentControlVM commentVM;

        /// <summary>
        /// Created only by the teacher constructor and only when the entity's PushTextTagVis is
        /// Visible; otherwise it stays null.
        /// </summary>
        public CommentControlVM CommentVM
        {
            get { return commentVM; }
            set { commentVM = value; }
        }

        /// <summary>
        /// 互动课堂选择的命令：录像或是板书
        /// </summary>
        DelegateCommand<string> classRecordSelectedCommand;

        /// <summary>
        /// Bound to tab clicks; its string parameter is the tab label that
        /// SelectClassRecordOrBlackBoard compares against.
        /// </summary>
        public DelegateCommand<string> ClassRecordSelectedCommand
        {
            get { return classRecordSelectedCommand; }
            set { classRecordSelectedCommand = value; }
        }
        /// <summary>
        /// 撤消推送操作
        /// </summary>
        DelegateCommand<string> cancelPushCommand;

        /// <summary>
        /// Takes the classroom id to withdraw as its parameter; a null or empty id is logged and
        /// ignored by CancelPush.
        /// </summary>
        public DelegateCommand<string> CancelPushCommand
        {
            get { return cancelPushCommand; }
            set { cancelPushCommand = value; }
        }
        /// <summary>
        /// 打包互动课堂模型
        /// </summary>
        private PackClassroomModel packClassroomModel;

        /// <summary>
        /// Assigned only by the teacher constructor; CancelPush writes PushStatus into its Res on
        /// success.
        /// </summary>
        public PackClassroomModel PackClassroomModel
        {
            get { return packClassroomModel; }
            set { packClassroomModel = value; }
        }

        /// <summary>
        /// Checks in order: picture files when BlackBoard.Count &gt; 0, else video files when
        /// ClassRoomRecord.ResourceCount &gt; 0, else true when both counts are zero. For example,
        /// Count = 3 with an empty picture folder but ResourceCount = 2 and two files in Videos
        /// gives true; Count = 3, ResourceCount = 0 and no picture folder gives false.
        /// </summary>
        public bool HasLocalFile
        {
            get
            {
                bool local = false;
                // Local classrooms keep pictures in TempPic and others in BoardWritings;
                // Path.Combine supplies the separators here, whereas SaveLocalFile appends the id
                // to TempFolder by plain formatting.
                string ImageFolderPath = Path.Combine(Core.ClassroomTaskInfo2.TempFolder, ClassroomEntity.Id, ClassroomEntity.IsLocal ? "TempPic" : "BoardWritings");
                string VideoFolderPath = Path.Combine(Core.ClassroomTaskInfo2.TempFolder, ClassroomEntity.Id, "Videos");
                if (BlackBoard.Count > 0 && Directory.Exists(ImageFolderPath) && Directory.GetFiles(ImageFolderPath).Length > 0)//判断缓存的板书是否存在
                {
                    local = true;
                }
                else if (ClassRoomRecord.ResourceCount > 0 && Directory.Exists(VideoFolderPath) && Directory.GetFiles(VideoFolderPath).Length > 0)//判断缓存的视频是否存在
                {
                    local = true;
                }
                else if (BlackBoard.Count == 0 && ClassRoomRecord.ResourceCount == 0)//兼容旧课堂数据未能缓存成功问题
                {
                    // With neither pictures nor videos there is nothing that could be cached, so
                    // the preview counts as locally available.
                    local = true;
                }
                return local;
            }
        }

        /// <summary>
        /// 老师预览该课堂构造函数
        /// </summary>
        /// <param name="classRoomEntity"></param>
        public ClassroomPreviewControlViewModel(PackClassroomModel model, ClassRoomEntity classRoomEntity, ListBox imageListBox, PreviewBaseControl playControl, MyClassroomViewListModel parent)
        {
            this.PackClassroomModel = model;
            // ClassroomEntity must be assigned before SetFunctionPageState runs, because that
            // method reads the picture count through this property rather than through its
            // parameter.
            this.ClassroomEntity = classRoomEntity;
            SetWindowHeaderTitle(classRoomEntity);
            // Runs before the child view models are built, so any cached files listed in the JSON
            // manifest already carry the names taken from ResourceCollection by the time those
            // view models receive the entity.
            SaveLocalFile(classRoomEntity);
            BlackBoard = new BlackBoardViewModel(classRoomEntity.ResourceCollection, imageListBox, classRoomEntity);
            ClassRoomRecord = new ClassRoomRecordViewModel(classRoomEntity, playControl, parent);
            ClassRecordSelectedCommand = new DelegateCommand<string>(SelectClassRecordOrBlackBoard);
            CancelPushCommand = new DelegateCommand<string>(CancelPush);
            SetFunctionPageState(classRoomEntity);
            if (classRoomEntity.PushTextTagVis == System.Windows.Visibility.Visible)
            {
                // Comment area keyed by the classroom id; created under the same PushTextTagVis
                // condition that makes the comment tab reachable in SetFunctionPageState.
                CommentVM = new CommentControlVM(classRoomEntity.Id, "6", true, true);
            }
        }
        /// <summary>
        /// 学生预览该课堂构造函数
        /// </summary>
        /// <param name="classRoomEntity"></param>
        public ClassroomPreviewControlViewModel(ClassRoomEntity classRoomEntity, ListBox imageListBox, PreviewBaseControl playControl, MyClassroomViewListModel parent)
        {
            // Student path: no cache reconciliation, no PackClassroomModel and no CommentVM, but
            // the same tab setup as the teacher constructor.
            this.ClassroomEntity = classRoomEntity;
            SetWindowHeaderTitle(classRoomEntity);
            BlackBoard = new BlackBoardViewModel(classRoomEntity.ResourceCollection, imageListBox, classRoomEntity);
            ClassRoomRecord = new ClassRoomRecordViewModel(classRoomEntity, playControl, parent);
            ClassRecordSelectedCommand = new DelegateCommand<string>(SelectClassRecordOrBlackBoard);
            CancelPushCommand = new DelegateCommand<string>(CancelPush);
            SetFunctionPageState(classRoomEntity);
        }

        /// <summary>
        /// 取本地文件
        /// </summary>
        private void GetLocalFile(ClassRoomEntity classRoomEntity)
        {
            // Reads the manifest IntelligetClass.json from the entity's FilePath; without that
            // file the method returns and the collection is left as it was.
            string folder = classRoomEntity.FilePath + "\\";
            string JsonFile = folder + "IntelligetClass.json";
            if (File.Exists(JsonFile))
            {
                try
                {
                    string jsonData = File.ReadAllText(JsonFile);
                    var localFileList = JObject.Parse(jsonData).ToObject<LocalFileList>();
                    // The collection is replaced only after the manifest parses, so a parse
                    // failure is logged and leaves the previous collection untouched.
                    classRoomEntity.ResourceCollection = new List<ClassRoomResourceItem>();
                    // Video entries whose file is missing are skipped, so the rebuilt list can be
                    // shorter than the manifest; a null Video or Picture array throws, is logged
                    // by the catch and stops the rebuild part way.
                    for (int i = 0; i < localFileList.Video.Length; i++)
                    {
                        var model = localFileList.Video[i];
                        string path = folder + model.Path;
                        var file = new FileInfo(path);
                        if (file.Exists)
                        {
                            var item = new ClassRoomResourceItem();
                            // ClassTime.Value throws when ClassTime is null; the catch below then
                            // logs it and the rebuild stops at this item.
                            item.CreatTime = classRoomEntity.ClassTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                            item.ResourceId = model.ID;
                            item.ResourcePath = path;
                            item.ThumbnailPath = path;
                            item.ResourceSize = file.Length.ToString();
                            // Type "0" marks a video and "1" a picture, matching the filters in
                            // SaveLocalFile and SetFunctionPageState; the video file itself is
                            // used as its thumbnail path.
                            item.ResourceType = "0";
                            item.ResourceExt = Path.GetExtension(path).TrimStart('.');
                            classRoomEntity.ResourceCollection.Add(item);
                        }
                    }
                    // Pictures are copied into TempPic under the manifest path's file name without
                    // its extension, with a .tmb thumbnail beside each.
                    string PicDir = folder + "TempPic" + "\\";
                    for (int i = 0; i < localFileList.Picture.Length; i++)
                    {
                        var model = localFileList.Picture[i];
                        string path = folder + model.Path;
                        var file = new FileInfo(path);
                        if (file.Exists)
                        {
                            string picPath = PicDir + Path.GetFileNameWithoutExtension(model.Path);
                            string tmbPath = picPath + ".tmb";
                            // The copy and thumbnail are regenerated when either is missing; for
                            // example a picture whose .tmb was deleted is copied again, with
                            // File.Copy overwriting the existing picture.
                            if (!File.Exists(picPath) || !File.Exists(tmbPath))
                            {
                                if (!Directory.Exists(PicDir))
                                {
                                    Directory.CreateDirectory(PicDir);
                                }
                                // The source is first copied to a .tmp file, which feeds both the
                                // overwriting copy and ImageHelper.PicSized with 100, 75 and JPEG
                                // before being deleted.
                                string tmpPic = picPath + ".tmp";
                                file.CopyTo(tmpPic);
                                File.Copy(tmpPic, picPath, true);
                                ImageHelper.PicSized(tmpPic, tmbPath, 100, 75, ImageFormat.Jpeg);
                                File.Delete(tmpPic);
                            }
                            var item = new ClassRoomResourceItem();
                            item.ResourceId = model.ID;
                            item.ResourcePath = picPath;
                            item.ThumbnailPath = tmbPath;
                            item.ResourceType = "1";
                            item.ResourceExt = Path.GetExtension(path).TrimStart('.');
                            classRoomEntity.ResourceCollection.Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("缓存互动课堂本地文件异常", ex);
                }
            }
        }

        /// <summary>
        /// 保存本地文件
        /// </summary>
        private void SaveLocalFile(ClassRoomEntity classRoomEntity)
        {
            // Assumes TempFolder ends with a path separator, because the id is appended directly;
            // each classroom keeps its manifest and cached files in this folder.
            string folder = string.Format("{0}{1}\\", Core.ClassroomTaskInfo2.TempFolder, classRoomEntity.Id);
            string JsonFile = folder + "IntelligetClass.json";
            // Without a manifest there is nothing to reconcile and the method does nothing.
            if (File.Exists(JsonFile))
            {
                try
                {
                    string jsonData = File.ReadAllText(JsonFile);
                    var localFileList = JObject.Parse(jsonData).ToObject<LocalFileList>();
                    // Manifest entries are paired with resource items by position: the i-th Video
                    // entry with the i-th item of type "0".
                    var videoItems = classRoomEntity.ResourceCollection.FindAll(item => item.ResourceType == "0");
                    for (int i = 0; i < localFileList.Video.Length; i++)
                    {
                        // Extra manifest entries beyond the item count are ignored; for example
                        // three manifest videos and two video items rename only the first two
                        // files.
                        if (i > videoItems.Count - 1)
                        {
                            break;
                        }
                        string path = folder + localFileList.Video[i].Path;
                        var file = new FileInfo(path);
                        if (file.Exists)
                        {
                            // The file stays in its directory but takes the file name of the
                            // matching item's ResourcePath; FileInfo.MoveTo throws if that name
                            // already exists, which sends control to the catch and leaves the
                            // remaining entries untouched.
                            string tmpPath = Path.Combine(file.DirectoryName, Path.GetFileName(videoItems[i].ResourcePath));
                            file.MoveTo(tmpPath);
                        }
                    }
                    var picItems = classRoomEntity.ResourceCollection.FindAll(item => item.ResourceType == "1");
                    for (int i = 0; i < localFileList.Picture.Length; i++)
                    {
                        if (i > picItems.Count - 1)
                        {
                            break;
                        }
                        string path = folder + localFileList.Picture[i].Path;
                        var file = new FileInfo(path);
                        if (file.Exists)
                        {
                            // Pictures are named after the file-name part of the item's ResourceId
                            // rather than its ResourcePath, and get a .tmb thumbnail next to them.
                            string picPath = Path.Combine(file.DirectoryName, Path.GetFileName(picItems[i].ResourceId));
                            string tmbPath = picPath + ".tmb";
                            string tmpPic = picPath + ".tmp";
                            // Moving to .tmp frees the source name; the temp file is copied to
                            // picPath, passed to ImageHelper.PicSized with 100, 75 and JPEG to
                            // write tmbPath, then deleted, so only picPath and its .tmb remain.
                            file.MoveTo(tmpPic);
                            File.Copy(tmpPic, picPath, true);
                            ImageHelper.PicSized(tmpPic, tmbPath, 100, 75, ImageFormat.Jpeg);
                            File.Delete(tmpPic);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("缓存互动课堂本地文件异常", ex);
                }
                finally
                {
                    try
                    {
                        // Cleanup runs whether renaming succeeded or not, so a manifest is
                        // processed at most once: the next construction finds no JSON and skips
                        // the work. Errors raised during cleanup are swallowed.
                        File.Delete(JsonFile);
                        // TempPic under this classroom folder is removed together with its
                        // contents.
                        string PicDir = folder + "TempPic";
                        if (Directory.Exists(PicDir))
                            Directory.Delete(PicDir, true);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 设置此互动课堂有哪些功能模块
        /// </summary>
        /// <param name="classRoomEntity"></param>
        void SetFunctionPageState(ClassRoomEntity classRoomEntity)
        {
            //添加课堂实录
            IsClassRecordHidden = classRoomEntity.ResourceCollection.FindAll(item => item.ResourceType == "0").Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            //添加课堂板书
            IsBlackBoardHidden = ClassroomEntity.ResourceCollection.FindAll(item => item.ResourceType == "1").Count > 0 ? Visibility.Visible : Visibility.Collapsed;

            // Initial tab priority is record, then blackboard, then comments; for example an
            // entity with pictures and pushed text but no videos opens on the blackboard.
            if (IsClassRecordHidden == System.Windows.Visibility.Visible)
            {
                IsBlackBoardSelected = true;
                IsBlackBoardShow = System.Windows.Visibility.Collapsed;
                IsClassRecordShow = System.Windows.Visibility.Visible;
                IsClassRecordSelected = true;
                IsBlackBoardSelected = false;
                IsCommentSelected = false;
                IsCommentShow = System.Windows.Visibility.Collapsed;
            }
            else if (IsBlackBoardHidden == System.Windows.Visibility.Visible)
            {
                IsBlackBoardSelected = false;
                IsBlackBoardShow = System.Windows.Visibility.Visible;
                IsClassRecordShow = System.Windows.Visibility.Collapsed;
                IsClassRecordSelected = false;
                IsBlackBoardSelected = true;
                IsCommentSelected = false;
                IsCommentShow = System.Windows.Visibility.Collapsed;
            }
            else if (classRoomEntity.PushTextTagVis == System.Windows.Visibility.Visible)
            {
                // Comments open first only when there are neither videos nor pictures.
                IsBlackBoardShow = System.Windows.Visibility.Collapsed;
                IsBlackBoardSelected = false;
                IsClassRecordShow = System.Windows.Visibility.Collapsed;
                IsClassRecordSelected = false;
                IsCommentSelected = true;
                IsCommentShow = System.Windows.Visibility.Visible;
            }
            else if (IsBlackBoardHidden == System.Windows.Visibility.Collapsed && IsClassRecordHidden == System.Windows.Visibility.Collapsed && classRoomEntity.PushTextTagVis == System.Windows.Visibility.Collapsed)
            {
                // Reached when nothing is available: no selection flag is set and only IsNoShow
                // turns Visible. A PushTextTagVis of Hidden with no resources matches none of the
                // branches and leaves the panel flags at their field defaults.
                IsBlackBoardShow = System.Windows.Visibility.Collapsed;
                IsClassRecordShow = System.Windows.Visibility.Collapsed;
                IsCommentShow = System.Windows.Visibility.Collapsed;
                IsNoShow = System.Windows.Visibility.Visible;
            }

            // IsSepShow1 needs both record and blackboard; IsSepShow2 needs comments plus at least
            // one other tab. With videos, pictures and comments both become Visible; with only
            // pictures and comments just IsSepShow2 does.
            if (IsClassRecordHidden == Visibility.Visible)//显示课堂实录
            {
                if (IsBlackBoardHidden == Visibility.Visible)//显示课堂板书
                {
                    IsSepShow1 = Visibility.Visible;
                    if (classRoomEntity.PushTextTagVis == System.Windows.Visibility.Visible)  //显示留言
                    {
                        IsSepShow2 = Visibility.Visible;
                    }
                }
                else
                {
                    if (classRoomEntity.PushTextTagVis == System.Windows.Visibility.Visible)  //显示留言
                    {
                        IsSepShow2 = Visibility.Visible;
                    }
                }
            }
            else if (IsBlackBoardHidden == Visibility.Visible)//显示课堂板书
            {
                if (classRoomEntity.PushTextTagVis == System.Windows.Visibility.Visible)  //显示留言
                {
                    IsSepShow2 = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 设置viewModle的Header title
        /// </summary>
        /// <param name="classRoomEntity"></param>
        void SetWindowHeaderTitle(ClassRoomEntity classRoomEntity)
        {
            // Builds "ClassName , time", or only the time when ClassName is empty; the time is
            // PushTime when PushStatus is "1" and PushTime has a value, otherwise ClassTime.
            Title = string.IsNullOrEmpty(classRoomEntity.ClassName) ? string.Empty : classRoomEntity.ClassName;
            if (classRoomEntity.PushStatus == "1" && classRoomEntity.PushTime.HasValue)
            {
                Title = string.IsNullOrEmpty(Title) ? classRoomEntity.PushTime.ToString() : Title + " , " + classRoomEntity.PushTime;
            }
            else
            {
                // A null ClassTime converts to an empty string, so the title becomes "ClassName ,
                // " or empty.
                Title = string.IsNullOrEmpty(Title) ? classRoomEntity.ClassTime.ToString() : Title + " , " + classRoomEntity.ClassTime;
            }
        }

        /// <summary>
        /// 选中课堂一、二、三级菜单
        /// </summary>
        /// <param name="selectedName"></param>
        void SelectClassRecordOrBlackBoard(string selectedName)
        {
            // Matches the tab label exactly; any other value, including null, falls through to the
            // comment tab.
            if (selectedName == "课堂实录")
            {
                IsBlackBoardSelected = true;
                IsBlackBoardShow = System.Windows.Visibility.Collapsed;
                IsClassRecordShow = System.Windows.Visibility.Visible;
                IsClassRecordSelected = true;
                IsBlackBoardSelected = false;
                IsCommentSelected = false;
                IsCommentShow = System.Windows.Visibility.Collapsed;
            }
            else if (selectedName == "课堂板书")
            {
                IsBlackBoardSelected = false;
                IsBlackBoardShow = System.Windows.Visibility.Visible;
                IsClassRecordShow = System.Windows.Visibility.Collapsed;
                IsClassRecordSelected = false;
                IsBlackBoardSelected = true;
                IsCommentSelected = false;
                IsCommentShow = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Only the comment tab queues this message code through MessageQueueManage before
                // switching panels.
                MessageQueueManage.MessageQueue("PFPL-PC083");
                IsBlackBoardShow = System.Windows.Visibility.Collapsed;
                IsBlackBoardSelected = false;
                IsClassRecordShow = System.Windows.Visibility.Collapsed;
                IsClassRecordSelected = false;
                IsCommentSelected = true;
                IsCommentShow = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// 撤消推送互动课堂
        /// </summary>
        /// <param name="id"></param>
        void CancelPush(string id)
        {
            // This path only logs; the user sees no message.
            if (string.IsNullOrEmpty(id))
            {
                Log.Error("互动课堂撤消推送操作失败,出现数据异常！");
                return;
            }

            // The withdrawal runs only when the dialog returns OK; any other result leaves the
            // push in place.
            var msgres = Update.LocalMessageBoxShow.Show("确认信息", "你确定要撤消本次推送吗?", true);

            if (msgres == MessageBoxResult.OK)
            {
                // ClassroomManager.Instance.CancelPushClassroom runs through AsyncHelper.DoAsync,
                // and the callback receives its Error and Result.
                AsyncHelper.DoAsync(() => ClassroomManager.Instance.CancelPushClassroom(id), e =>
                {
                    // Success needs no error and the exact result string "000000"; any other
                    // outcome, including a thrown call, takes the error branch.
                    if (e.Error == null && e.Result == "000000")
                    {
                        IsSepShow2 = System.Windows.Visibility.Collapsed;
                        ClassroomEntity.PushStatus = "0";
                        // PackClassroomModel is assigned only in the teacher constructor, so this
                        // line relies on that path.
                        this.PackClassroomModel.Res.PushStatus = "0";
                        Msg.CloseBusyPrompt();
                    }
                    else
                    {

                        // On failure PushStatus and the separators stay as they were, and the user
                        // is asked to try again.
                        Log.Error("互动课堂撤消推送失败！");
                        Msg.ShowPrompt("撤消推送失败，请稍后重试", PromptEnum.Error);

                    }

                });
            }
        }
    }
}
