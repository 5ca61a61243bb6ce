/*
 * Backs the dialog that saves an edited audio or video file. It can file the result under a
 * textbook chapter and queue it for upload, or hand it off for publishing. InitProperty must run
 * after construction to bind the source and target paths, the owning windows and the last-used
 * textbook. Setting the source path also resets the target path and refreshes the name, creation
 * time and size shown. EnterCommand moves the file when the target differs, then calls UploadRes
 * when IsUpdateToMyResources is set, which reads the moved file; PublishCommand moves it and
 * raises PublishWeikeEvent instead. The add-textbook commands reuse the period, subject, edition
 * and volume cascade from AssociateBookViewModel and, on success, select the new book in the
 * shared TeachingSelectorControl1.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using TeacherAssistant.Core;
using Quanevel.Common.Utility;
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.Utility.Commands;
using System.IO;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Converter;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Models.AssociateBook;
using TeacherAssistant.Services;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Converter;
using TeacherAssistant.Modules.ResBase;
using TeacherAssistant.Modules.PreResource;
using Quanevel.Common.Business;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.AssociateBooks;

namespace TeacherAssistant.Controls.VideoEditer.ViewModel
{
    /// <summary>
    /// Takes the textbook-selection state (PeriodCurrent, AssociateBookList, TipsTxt, IsAdding and
    /// the like) and GetSubject, GetEdition and GetVolume from AssociateBookViewModel, and adds the
    /// file handling around them.
    /// </summary>
    public class VideoSaveViewModel : AssociateBookViewModel
    {

        #region 字段
        /// <summary>
        /// Each filter is a description|pattern pair in SaveFileDialog syntax.
        /// SelectDirectoryCommandExecuted joins the first three with '|' for common resources and
        /// uses MP4FILTER alone for Weike.
        /// </summary>
        private const string DEFAULTFILTER = "全部类型(*.mp3;*.wma;*.wav;*.m4a;*.flv;*.avi;*.wmv;*.asf)|*.mp3;*.wma;*.wav;*.m4a;*.flv;*.avi;*.wmv;*.asf";
        private const string AUDIOFILTER = "音频类型(*.mp3;*.wma;*.wav;*.m4a)|*.mp3;*.wma;*.wav;*.m4a";
        private const string VIDEOFILTER = "视频类型(*.flv;*.avi;*.wmv;*.asf)|*.flv;*.avi;*.wmv;*.asf";
        private const string MP4FILTER = "MP4类型(*.mp4)|*.mp4";

        /// <summary>
        /// Kept in step with _isResFromWeike only when assigned through ResSourceType; InitField
        /// writes both fields directly.
        /// </summary>
        private ResourcesSourceType _resSourceType = ResourcesSourceType.Common;
        private bool _isResFromWeike = false;
        private bool _isAddTeachingMaterial = false;
        private bool _isHasTeachingMaterial = false;
        private bool _isCanAddTeachingMaterial = false; // 视频保存可以添加教材权限
        /// <summary>
        /// Defaults to true, so EnterCommand uploads unless the view clears this flag.
        /// </summary>
        private bool _isUpdateToMyResources = true;

        /// <summary>
        /// Created in InitField. Its chapter tree supplies ChapterId and TextbookId for uploads,
        /// and its list box holds the user's textbooks.
        /// </summary>
        private TeachingSelectorControl1 _teachingSelectorCtrl;
        /// <summary>
        /// The window that opened this dialog. For common resources, EnterCommand closes it when it
        /// is a VideoEditerControl.
        /// </summary>
        private ShellWindow _lastWindow = null;

        private string _fileSourceFullPath;
        /// <summary>
        /// Target path of the save. It starts equal to the source path and differs only after the
        /// user picks another location or InitProperty passes one.
        /// </summary>
        private string _fileSaveFullPath = string.Empty;
        private string _errorMessages = "";
        /// <summary>
        /// Starts true and turns false only when a save or publish finds the source file missing.
        /// </summary>
        private bool _hasSourceFile = true;
        private ShellWindow _shellWin;
        /// <summary>
        /// Preview player created in InitField, loaded by InitProperty and disposed by
        /// WinClosedCommand.
        /// </summary>
        private PreviewBaseControl _vedioPlayer;

        /// <summary>
        /// These are filled only by the FileSourceFullPath setter, so they keep their earlier
        /// values when a path that does not exist is assigned.
        /// </summary>
        private string _vedioName;
        private string _vedioCreationTime;
        private string _vedioSize;
        #endregion

        #region 属性
        /// <summary>
        /// Changing the source type also sets IsResFromWeike. Weike and WeikeTong give true; Common
        /// and any other value give false. Only IsResFromWeike raises a change notification.
        /// </summary>
        public ResourcesSourceType ResSourceType
        {
            get
            {
                return _resSourceType;
            }
            set
            {
                _resSourceType = value;
                switch (value)
                {
                    case ResourcesSourceType.Weike:
                        IsResFromWeike = true;
                        break;
                    case ResourcesSourceType.Common:
                        IsResFromWeike = false;
                        break;
                    case ResourcesSourceType.WeikeTong:
                        IsResFromWeike = true;
                        break;
                    default:
                        IsResFromWeike = false;
                        break;
                }
            }
        }

        public bool IsResFromWeike
        {
            get
            {
                return this._isResFromWeike;
            }
            set
            {
                this._isResFromWeike = value;
                this.RaisePropertyChanged("IsResFromWeike");
            }
        }

        public bool IsAddTeachingMaterial
        {
            get
            {
                return this._isAddTeachingMaterial;
            }
            set
            {
                this._isAddTeachingMaterial = value;
                this.RaisePropertyChanged("IsAddTeachingMaterial");
            }
        }

        public bool IsHasTeachingMaterial
        {
            get
            {
                return _isHasTeachingMaterial;
            }
            set
            {
                _isHasTeachingMaterial = value;
                RaisePropertyChanged("IsHasTeachingMaterial");
            }
        }

        public bool IsUpdateToMyResources
        {
            get { return _isUpdateToMyResources; }
            set { _isUpdateToMyResources = value; RaisePropertyChanged("IsUpdateToMyResources"); }
        }

        public TeachingSelectorControl1 TeachingSelectorCtrl
        {
            get
            {
                return _teachingSelectorCtrl;
            }
            set
            {
                _teachingSelectorCtrl = value;
                RaisePropertyChanged("TeachingSelectorCtrl");
            }
        }

        public string ErrorMessages
        {
            get
            {
                return _errorMessages;
            }
            set
            {
                _errorMessages = value;
                this.RaisePropertyChanged("ErrorMessages");
            }
        }

        /// <summary>
        /// The setter raises no change notification, unlike the other properties.
        /// </summary>
        public ShellWindow LastWindow
        {
            get
            {
                return this._lastWindow;
            }
            set
            {
                this._lastWindow = value;

            }
        }

        /// <summary>
        /// Assigning a source path also overwrites FileSaveFullPath with the same value. A caller
        /// that wants a different target must set FileSaveFullPath afterwards, as InitProperty
        /// does.
        /// </summary>
        public string FileSourceFullPath
        {
            get { return _fileSourceFullPath; }
            set
            {
                _fileSourceFullPath = value;
                FileSaveFullPath = value;
                // Display details are refreshed only for an existing file. For example, a
                // 2,048-byte file gets its size text from ByteConverter.GetSizeText(2048), and its
                // creation time is shown as yyyy-MM-dd HH:mm:ss.
                if (System.IO.File.Exists(value))
                {
                    FileInfo fileinfo = new FileInfo(value);
                    _vedioName = fileinfo.Name;
                    _vedioCreationTime = fileinfo.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");
                    _vedioSize = Quanevel.Common.Controls.Converter.ByteConverter.GetSizeText(fileinfo.Length);
                    RaisePropertyChanged("VedioName");
                    RaisePropertyChanged("VedioCreationTime");
                    RaisePropertyChanged("VedioSize");
                }
            }
        }

        public string FileSaveFullPath
        {
            get
            {
                return _fileSaveFullPath;
            }
            set
            {
                this._fileSaveFullPath = value;
                this.RaisePropertyChanged("FileSaveFullPath");

            }
        }

        public bool IsCanAddTeachingMaterial
        {
            get
            {
                return _isCanAddTeachingMaterial;
            }
            set
            {
                this._isCanAddTeachingMaterial = value;
                this.RaisePropertyChanged("IsCanAddTeachingMaterial");
            }
        }

        public bool HasSourceFile
        {
            get
            {
                return _hasSourceFile;
            }
            set
            {
                _hasSourceFile = value;
                RaisePropertyChanged("HasSourceFile");
            }
        }

        public PreviewBaseControl VedioPlayer
        {
            get { return _vedioPlayer; }
            set { _vedioPlayer = value; RaisePropertyChanged("VedioPlayer"); }
        }

        /// <summary>
        /// VedioName, VedioCreationTime and VedioSize have no setters; they change only through
        /// FileSourceFullPath, which raises their notifications.
        /// </summary>
        public string VedioName
        {
            get { return _vedioName; }
        }

        public string VedioCreationTime
        {
            get { return _vedioCreationTime; }
        }

        public string VedioSize
        {
            get { return _vedioSize; }
        }

        /// <summary>
        /// The constructor creates these commands through InitCommand; the public setters let them
        /// be replaced.
        /// </summary>
        public ICommand SelectDirectoryCommand { get; set; }
        public ICommand WinClosedCommand { get; set; }
        public ICommand ShowAddControlCommand { get; set; }
        public ICommand AddTeachingMaterialCommand { get; set; }
        public ICommand EnterCommand { get; set; }
        public ICommand PublishCommand { get; set; }
        public ICommand PeriodSelectionChangeCommand { get; set; }
        public ICommand SubjectSelectionChangeCommand { get; set; }

        public ICommand EditionSelectionChangeCommand { get; set; }

        public ICommand VolumeSelectionChangeCommand { get; set; }

        #endregion
        #region 事件

        /// <summary>
        /// Raised by PublishCommandExecuted after the file has been moved to the target path; the
        /// rest of the publish step is left to subscribers.
        /// </summary>
        public event EventHandler<EventArgs> PublishWeikeEvent;

        #endregion
        #region 构造函数

        /// <summary>
        /// Paths, windows and the player's media stay unset until InitProperty is called.
        /// </summary>
        public VideoSaveViewModel()
        {
            this.InitField();
            this.InitCommand();
        }

        #endregion

        #region 初始化

        /// <summary>
        /// Must be called after construction, because it reads the TeachingSelectorCtrl and player
        /// that InitField creates.
        /// </summary>
        public void InitProperty(ResourcesSourceType resSourceType, ShellWindow shellWin, ShellWindow lastWin, String fileSourceFullPath, String fileSaveFullPath)
        {
            // Set through the property so that IsResFromWeike follows the source type.
            this.ResSourceType = resSourceType;
            this._shellWin = shellWin;
            if (this._shellWin != null)
            {
                // Ties the shell to the previous window and marks it as returnable. This step is
                // skipped when no shell is given.
                this._shellWin.LastWin = lastWin;
                this._shellWin.IsReturn = true;
            }
            this.LastWindow = lastWin;
            // Order matters here. The source setter resets the save path to the source, and the
            // next line then replaces it with the requested target.
            this.FileSourceFullPath = fileSourceFullPath;
            this.FileSaveFullPath = fileSaveFullPath;
            this.IsHasTeachingMaterial = this.TeachingSelectorCtrl.listBoxButton.listBox.HasItems;

            // Preselects the textbook whose Id matches the last one stored in CustomConfiguration.
            // With no match, FirstOrDefault yields null and nothing is selected.
            this.TeachingSelectorCtrl.listBoxButton.listBox.SelectedItem = this.TeachingSelectorCtrl.TeacherChapterList.FirstOrDefault(c => c.Id.ToString() == TeacherAssistant.Core.CustomConfiguration.LastTextBookId);

            // The player is loaded only for an existing file, so a missing source leaves it empty.
            if (System.IO.File.Exists(fileSourceFullPath))
            {
                this._vedioPlayer.InitMediaPlayer(fileSourceFullPath, false);
            }
        }

        /// <summary>
        /// Restores every default and builds a fresh selector and player; it is called from the
        /// constructor.
        /// </summary>
        private void InitField()
        {
            this._resSourceType = ResourcesSourceType.Common;
            this._isResFromWeike = false;
            this._isAddTeachingMaterial = false;
            this._isHasTeachingMaterial = false;
            this._isUpdateToMyResources = true;
            this._lastWindow = null;
            this._fileSaveFullPath = string.Empty;
            this._isCanAddTeachingMaterial = false;
            this._teachingSelectorCtrl = new TeachingSelectorControl1();
            // Routes the selector's add-textbook button to ClickAddTeachingMaterialActionDo, which
            // switches the view to the add panel.
            this._teachingSelectorCtrl.listBoxButton.ClickAddTeachingMaterialAction = ClickAddTeachingMaterialActionDo;
            this._hasSourceFile = true;
            // Set through the property so the view is notified. The new list box is checked for
            // items at this point.
            this.IsHasTeachingMaterial = this.TeachingSelectorCtrl.listBoxButton.listBox.HasItems;
            this._vedioPlayer = new PreviewBaseControl();
        }

        /// <summary>
        /// Each command wraps a private handler. The four selection commands drive the cascade from
        /// period to subject to edition to volume.
        /// </summary>
        private void InitCommand()
        {
            this.SelectDirectoryCommand = new DelegateCommand<object>(this.SelectDirectoryCommandExecuted);
            this.WinClosedCommand = new DelegateCommand<object>(this.WinClosedCommandExecuted);
            this.ShowAddControlCommand = new DelegateCommand<object>(this.ShowAddControlCommandExecuted);
            this.AddTeachingMaterialCommand = new DelegateCommand<object>(this.AddTeachingMaterialCommandExecuted);
            this.EnterCommand = new DelegateCommand<object>(this.EnterCommandExecuted);
            this.PublishCommand = new DelegateCommand<object>(this.PublishCommandExecuted);

            this.PeriodSelectionChangeCommand = new DelegateCommand<object>(this.PeriodSelectionChangeCommandExecuted);
            this.SubjectSelectionChangeCommand = new DelegateCommand<object>(this.SubjectSelectionChangeCommandExecuted);
            this.EditionSelectionChangeCommand = new DelegateCommand<object>(this.EditionSelectionChangeCommandExecuted);
            this.VolumeSelectionChangeCommand = new DelegateCommand<object>(this.VolumeSelectionChangeCommandExecuted);
        }


        #endregion

        #region 逻辑

        /// <summary>
        /// Records the saved file as a local resource and queues it for upload. It reads
        /// FileSaveFullPath, so it must run after the file has been moved there, and it needs a
        /// selected chapter for ChapterId and TextbookId.
        /// </summary>
        private void UploadRes()
        {
            string sourceFilename = this.FileSaveFullPath;
            // Upload type code: WeikeTong sources get one value and every other source type gets
            // this default.
            string resType = "jl06";
            if (this.ResSourceType == ResourcesSourceType.WeikeTong)
            {
                resType = "jl25"; // 微课通上传视频
            }

            bool isFromEdit = false;

            try
            {
                // The new GUID links the local record to the upload task created below. The MD5 is
                // computed from the file at the target path, and ResFormat is looked up from the
                // upper-cased extension; for example, '.mp4' becomes '.MP4'.
                LocalRes res = new LocalRes()
                {
                    Id = System.Guid.NewGuid().ToString(),
                    FilePath = sourceFilename,
                    Md5 = SerializableHelper.GetMD5HashFromFile(sourceFilename),
                    ChapterId = this.TeachingSelectorCtrl.CurrentTreeSelectedChapter.ChapterId,
                    TextbookId = this.TeachingSelectorCtrl.CurrentTreeSelectedChapter.TextbookId,
                    UserId = App.User.UserId,
                    UploadTime = System.DateTime.Now.ToString(),
                    LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode,
                    ResType = resType,
                    ResFormat = GetResFormatByExt.Convert(System.IO.Path.GetExtension(sourceFilename).ToUpper()),
                    IsUploading = "1",
                    IsJiBeiRes = "0"
                };
                // The local record is stored first, and the upload task refers to it through
                // res.Id.
                PreResourceManager.Instance.AddLocalRes(res);
                var task = new ResourceAddTaskInfo().Create(sourceFilename, res.Id, resType, App.User, this.TeachingSelectorCtrl.CurrentTreeSelectedChapter, false, "");
                TeacherAssistant.Core.TransportService.AddToUpload(task, (t) =>
                {
                    ResourceAddTaskInfo info = t.TaskInfo as ResourceAddTaskInfo;
                    if (isFromEdit)
                    {
                        if (File.Exists(sourceFilename))
                        {
                            File.Delete(sourceFilename);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Any failure while hashing, recording or queueing ends here. Because the
                // exception is not rethrown, EnterCommand goes on with its events, refresh and
                // closing.
                ErrorMessages = "上传资源出错！";
                HasSourceFile = true;
                Logger.Log.Error("上传资源出错", ex);
            }
        }

        /// <summary>
        /// Called by the selector's add button. It leaves the textbook-list state and opens the add
        /// panel.
        /// </summary>
        private void ClickAddTeachingMaterialActionDo()
        {
            IsHasTeachingMaterial = false;
            IsAddTeachingMaterial = true;
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// Opens a Windows Forms save dialog at the source file's name and folder. Only an OK
        /// result changes FileSaveFullPath, so cancelling keeps the current target. WeikeTong and
        /// other source types get no filter.
        /// </summary>
        private void SelectDirectoryCommandExecuted(object obj)
        {
            System.Windows.Forms.SaveFileDialog sfDialog = new System.Windows.Forms.SaveFileDialog();
            switch (this._resSourceType)
            {
                case ResourcesSourceType.Common:
                    sfDialog.Filter = DEFAULTFILTER + "|" + AUDIOFILTER + "|" + VIDEOFILTER;
                    break;
                case ResourcesSourceType.Weike:
                    sfDialog.Filter = MP4FILTER;
                    break;
            }
            // FilterIndex is one-based, so 1 picks the first pair: all types for common resources,
            // or MP4 for Weike.
            sfDialog.FilterIndex = 1;

            sfDialog.FileName = FileSourceFullPath;
            FileInfo fileInfo = new FileInfo(sfDialog.FileName);
            if (fileInfo != null)
            {
                sfDialog.InitialDirectory = fileInfo.DirectoryName;
            }
            if (sfDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileSaveFullPath = sfDialog.FileName;
            }
        }

        /// <summary>
        /// Releases the selector and the preview player when the window closes. Both are created
        /// only in InitField, so nothing here rebuilds them.
        /// </summary>
        private void WinClosedCommandExecuted(object obj)
        {
            switch (this._resSourceType)
            {
                case ResourcesSourceType.Common:
                    break;
                case ResourcesSourceType.Weike:
                    break;
                default:
                    break;
            }

            if (this._teachingSelectorCtrl != null)
            {
                this._teachingSelectorCtrl.Dispose();
            }

            if (this._vedioPlayer != null)
            {
                this._vedioPlayer.Dispose();
            }
        }

        private void ShowAddControlCommandExecuted(object obj)
        {
            this.IsAddTeachingMaterial = true;
        }

        /// <summary>
        /// Adds the textbook chosen in the four selectors to the user's books. Being offline or a
        /// false CheckOKComCanExcute returns early, and with any selector empty nothing happens.
        /// </summary>
        private void AddTeachingMaterialCommandExecuted(object obj)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            // Clears earlier error flags before a new attempt.
            IsEmpty = false;
            IsEmpty2 = false;
            // Queues the message code for this action through MessageQueueManage.
            MessageQueueManage.MessageQueue("JCZY-PC008");
            if (false == CheckOKComCanExcute())
                return;
            try
            {
                if (PeriodCurrent != null && SubjectCurrent != null && EditionCurrent != null && VolumeCurrent != null)
                {
                    // Hides the picker and shows progress; the callback clears IsAdding whatever
                    // the outcome.
                    IsShowAssociateBook = false;
                    IsAdding = true;

                    Func<Book> func = () =>
                    {
                        return AssociateBookManager.Instance.PostBookInfos(AssociateBookList, App.User.UserId, PeriodCurrent, SubjectCurrent, EditionCurrent, VolumeCurrent);
                    };
                    // PostBookInfos runs in the background, and the second delegate receives its
                    // Result or Error.
                    AsyncHelper.DoAsync(func, (e) =>
                    {
                        IsAdding = false;
                        if (e.Error == null)
                        {
                            if (e.Result != null && e.Result != null)
                            {
                                Book book = e.Result;
                                // The new node takes its Id and TextbookId from the book's
                                // FolderId. It is built before FolderName is trimmed, so
                                // TextbookName and ObjectName keep the full name.
                                TeachingChapter newNode = new TeachingChapter
                                {
                                    GradeId = string.Empty,
                                    PeriodId = book.PeriodId,
                                    SubjectId = book.SubjectId,
                                    ChapterId = string.Empty,
                                    ParentId = string.Empty,
                                    SubjectName = book.SubjectName,
                                    EditionId = book.EditionId,
                                    EditionName = book.EditionName,
                                    TextbookId = book.FolderId,
                                    TextbookName = book.FolderName,
                                    ObjectName = book.FolderName,
                                    VolumeId = book.VolumeId,
                                    VolumeName = book.VolumeName,
                                    IsExpanded = true,
                                    Id = book.FolderId,
                                    BookId = book.Id,
                                };

                                // Drops the first two characters of FolderName on the returned
                                // book before caching it; for example, a 6-character name keeps
                                // its last 4. The name must have at least two characters here.
                                e.Result.FolderName = e.Result.FolderName.Substring(2, e.Result.FolderName.Length - 2);
                                UserManager.Instance.UpdateTeachingChapterCache(e.Result, true);
                                AssociateBookManager.Instance.UpdateLocalTextBooksInfo();
                                // An empty AssociateBookList at this point sets App.IsOnlyOne.
                                if (AssociateBookList.Count <= 0)
                                {
                                    App.IsOnlyOne = true;
                                }
                                App.GetEvent<AssociateBookAddEvent>().Publish(e.Result);
                                App.Shell.Restore();

                                // Selecting the new node in the shared list box and flipping the
                                // two flags switches the view from the add panel back to the
                                // textbook list.
                                this._teachingSelectorCtrl.listBoxButton.listBox.SelectedItem = newNode;
                                this.IsAddTeachingMaterial = false;
                                this.IsHasTeachingMaterial = true;
                            }
                            else
                            {
                                IsEmpty = true;
                                IsEmpty2 = true;
                                WrongMessage = "获取教材数据失败，请";
                            }
                        }
                        else if (e.Error is System.ApplicationException)
                        {
                            // The three known ApplicationException messages are shown as tips and
                            // disable the OK button. DataNeedUpdate is shown as the book already
                            // existing, and any other error shows the generic failure text.
                            if (e.Error.Message == "该教材已经存在！" || e.Error.Message == "该教材不存在！" || e.Error.Message == "添加教材失败！")
                            {
                                TipsTxt = e.Error.Message;
                                IsEnableOKBtn = false;
                            }
                            else if (e.Error.Message == "DataNeedUpdate")
                            {
                                TipsTxt = "该教材已经存在！";
                                IsEnableOKBtn = false;
                            }
                            else
                            {
                                IsEmpty = true;
                                IsEmpty2 = true;
                                WrongMessage = "获取教材数据失败，请";
                            }
                        }
                        else
                        {
                            IsEmpty = true;
                            IsEmpty2 = true;
                            WrongMessage = "获取教材数据失败，请";
                        }
                    });
                }
            }
            catch
            {
                // Only exceptions thrown while starting the background work reach this block;
                // errors from PostBookInfos arrive through e.Error instead.
                IsAdding = false;
                IsEmpty = true;
                IsEmpty2 = true;
                WrongMessage = "获取教材数据失败，请";
            }
        }

        /// <summary>
        /// Save flow in this order: online, chapter chosen, list item selected, source exists,
        /// textbook present, move, optional upload, notify, refresh, close. Any failed check
        /// returns quietly except a missing source, which sets HasSourceFile false.
        /// </summary>
        private void EnterCommandExecuted(object obj)
        {
            try
            {
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }
                // Until a chapter with a ChapterId is selected in the tree, nothing happens and no
                // message is shown.
                if (this._teachingSelectorCtrl.CurrentTreeSelectedChapter != null && this._teachingSelectorCtrl.CurrentTreeSelectedChapter.ChapterId != null)
                {
                    if (this._teachingSelectorCtrl.listBoxButton.listBox.SelectedItem == null)
                    {
                        return;
                    }
                    if (System.IO.File.Exists(this._fileSourceFullPath) == false)
                    {
                        this.HasSourceFile = false;
                        return;
                    }
                    else
                    {
                        this.ErrorMessages = "文件不存在！";
                        this.HasSourceFile = true;
                    }

                    // IsHasTeachingMaterial is false while the add panel is open, so saving is
                    // skipped in that state.
                    if (!IsHasTeachingMaterial)
                    {
                        return;
                    }

                    // The move happens only when the target differs from the source. File.Move
                    // throws if the target already exists, and that lands in the catch below with
                    // the save-failure message.
                    if (this._fileSourceFullPath != this._fileSaveFullPath)
                    {
                        if (System.IO.File.Exists(this._fileSourceFullPath))
                        {
                            System.IO.File.Move(this._fileSourceFullPath, this._fileSaveFullPath);
                        }
                    }

                    // UploadRes catches its own errors, so a failed upload does not stop the
                    // events, refresh and closing that follow.
                    if (this.IsUpdateToMyResources)
                    {
                        UploadRes();
                    }
                    // Tells listeners that the user's books may have changed, then asks for a
                    // refresh of the view keyed by MyResourcesViewModel's type name.
                    App.GetEvent<AssociateBookChangeEvent>().Publish(0);
                    RefreshManager.AddToRefreshOrNow(typeof(MyResourcesViewModel).Name);//本地资源更新

                    // The view passes itself as the command parameter so it can be closed here.
                    if (obj is VideoSaveControl)
                    {
                        (obj as VideoSaveControl).Close();
                    }

                    // For common resources, the editor window that opened this dialog is closed
                    // too and the reference is dropped. Weike and other types leave it open.
                    switch (this._resSourceType)
                    {
                        case ResourcesSourceType.Common:
                            if (this._lastWindow != null && this._lastWindow is Quanevel.Common.Controls.VideoEditer.VideoEditerControl)
                            {
                                (this._lastWindow as Quanevel.Common.Controls.VideoEditer.VideoEditerControl).Close();
                                this._lastWindow = null;
                            }

                            break;
                        case ResourcesSourceType.Weike:
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.ErrorMessages = "文件保存失败！";
                this.HasSourceFile = true;
                Logger.Log.Error("文件保存失败!" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the same existence check and move as EnterCommand, but with no chapter or textbook
        /// checks and no upload. The remaining work is left to PublishWeikeEvent subscribers.
        /// </summary>
        private void PublishCommandExecuted(object obj)
        {
            try
            {
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }
                if (System.IO.File.Exists(this._fileSourceFullPath) == false)
                {
                    this.HasSourceFile = false;
                    return;
                }
                else
                {
                    this.HasSourceFile = true;
                }

                if (this._fileSourceFullPath != this._fileSaveFullPath)
                {
                    if (System.IO.File.Exists(this._fileSourceFullPath))
                    {
                        System.IO.File.Move(this._fileSourceFullPath, this._fileSaveFullPath);
                    }
                }

                if (null != PublishWeikeEvent)
                {
                    PublishWeikeEvent(this, new EventArgs());
                }
            }
            catch (System.Exception ex)
            {
                this.ErrorMessages = "微课导学发布失败！";
                this.HasSourceFile = true;
                Logger.Log.Error("微课导学发布失败!" + ex.Message);
            }
        }

        /// <summary>
        /// Each selection handler queues its message code only when the argument has the expected
        /// type. It then calls the loader for the next level even when the argument is null or of
        /// another type.
        /// </summary>
        private void PeriodSelectionChangeCommandExecuted(object obj)
        {
            var per = obj as Period;
            if (per != null)
            {
                MessageQueueManage.MessageQueue("JCZY-PC004");
            }
            this.GetSubject();
        }
        private void SubjectSelectionChangeCommandExecuted(object obj)
        {
            var sub = obj as Subject;
            if (sub != null)
            {
                MessageQueueManage.MessageQueue("JCZY-PC005");
            }
            this.GetEdition();
        }
        private void EditionSelectionChangeCommandExecuted(object obj)
        {
            var edi = obj as Edition;
            if (edi != null)
            {
                MessageQueueManage.MessageQueue("JCZY-PC006");
            }
            this.GetVolume();
        }
        /// <summary>
        /// The last level loads nothing further; it only stores the chosen volume, which
        /// AddTeachingMaterialCommandExecuted requires.
        /// </summary>
        private void VolumeSelectionChangeCommandExecuted(object obj)
        {
            var vol = obj as Volume;
            if (vol != null)
            {
                MessageQueueManage.MessageQueue("JCZY-PC007");
                this.VolumeCurrent = vol;
            }
        }

        #endregion
        #region 枚举类型

        /// <summary>
        /// WeikeTong acts like Weike in IsResFromWeike and has its own upload type. It gets no file
        /// filter in the save dialog and no special closing step.
        /// </summary>
        public enum ResourcesSourceType
        {
            Common = 0,
            Weike = 1,
            WeikeTong = 2,
        }
        #endregion
    }
}
