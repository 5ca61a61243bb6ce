/*
 * Builds a preview of one teaching resource and, through its use command, places that resource on
 * the current courseware page as a downloadable control. The constructor picks the source from
 * resourcetype. Material and resource previews post a JSON request, shared resources are copied at
 * once from the passed network model, and subject tools request their media list and record a
 * download. Server replies arrive through xmltoModel_ResultModel, which hands the list to
 * InitData, InitResource or InitShareResource; each of these copies only the first entry into
 * SubPreviewModel. SourceType, set by the constructor, later decides the log code and
 * local-library lookup in downloadUser and is handed to the control, whose DownLoadEnded handler
 * stores the file in the local library and wires full-screen handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.BasicElements;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.Model.SubjectTools;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using Quanevel.Common.ManageMyResource;

using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
namespace TeacherAssistant.CoursewareEditor.ViewModel.SubjectTools
{
    public class SubjectPreviewViewModel : ObservableObject
    {
        /// <summary>
        /// course is the courseware whose current page receives used resources, and coursewareid is
        /// the resource id sent to the server. ctm is read only when non-null: its ChapterId
        /// becomes CurrentChapterID, which InitResource later copies, and the shared branch builds
        /// the whole preview from it.
        /// </summary>
        public SubjectPreviewViewModel(Courseware course, string coursewareid, CallbackResultEnum resourcetype, Model.CallResource.NetworkResourceModel ctm=null)
        {
            Course = course;
            coursewareID = coursewareid;
            if (ctm != null)
            {
                CurrentChapterID = ctm.ChapterId;
            }
            #region 教材工具
            // Posts the session id, resource id and both platform codes as one JSON string. The
            // reply's MediaResourcesModels list reaches xmltoModel_ResultModel as MaterialPreview,
            // so InitResource fills the preview. SourceType 0 selects the first log code and the
            // local-library check in downloadUser.
            if (resourcetype == CallbackResultEnum.MaterialPreview)
            {
                JObject loginUser = new JObject();
                loginUser.Add(new JProperty("userSessionId", CoursewareEditorApp.ShowUser.UserSessionId));     
                loginUser.Add(new JProperty("resId", coursewareID));
                loginUser.Add(new JProperty("platformCode", CoursewareEditorApp.ShowUser.Platform.PlatformID));
                loginUser.Add(new JProperty("loginPlatformCode", CoursewareEditorApp.ShowUser.Platform.LoginPlatformID));

                // The preview fields are filled only when this callback runs; until then
                // SubPreviewModel holds whatever it already had, at first the empty instance from
                // its getter.
                ModelFactory<PreMediaResourcesInfoJsonModel>.GetModel(new { json = loginUser.ToString() }, model => xmltoModel_ResultModel(model.MediaResourcesModels, CallbackResultEnum.MaterialPreview), method: "post");
                courseType = 4;
                this.SourceType = 0;
            }
            else  if (resourcetype == CallbackResultEnum.ResourcePreview)
            {
                JObject loginUser = new JObject();
                loginUser.Add(new JProperty("userSessionId", CoursewareEditorApp.ShowUser.UserSessionId));
                loginUser.Add(new JProperty("resId", coursewareID));
                loginUser.Add(new JProperty("platformCode", CoursewareEditorApp.ShowUser.Platform.PlatformID));
                loginUser.Add(new JProperty("loginPlatformCode", CoursewareEditorApp.ShowUser.Platform.LoginPlatformID));

                ModelFactory<PreMediaResourcesInfoJsonModel>.GetModel(new { json = loginUser.ToString() }, model => xmltoModel_ResultModel(model.MediaResourcesModels, CallbackResultEnum.MaterialPreview), method: "post");
                courseType = 4;
                this.SourceType = 1;
            }
            else if (resourcetype == CallbackResultEnum.ShareResourcePreview)
            {
                // No request is made here: the preview is built directly from ctm, and its preview
                // and download URLs come from the Fid through IPConfig. If ctm is null,
                // SubPreviewModel is left unchanged and only SourceType is set.
                if (ctm != null)
                {
                    // IsNeedScore is false only when ResourceType is exactly "0"; any other value,
                    // null included, gives true. Provider and CreatorName both take CreatorName,
                    // and ToolsType and ClassfiitonId both take ClassfiitonId. Assigning through
                    // the setter raises the change notification.
                    SubPreviewModel = new SubjectPreviewModel {
                        FileSize=ctm.FileSize,
                        PreviewFilePath=IPConfig.GetResViewUrl(ctm.Fid),
                        FileSavePath=IPConfig.GetResDownloadUrl(ctm.Fid),
                        FileName = ctm.ResourceName,
                        FileFormat=ctm.FileExt,
                        ToolsType=ctm.ClassfiitonId,
                        FileLength = ctm.FileLength,
                        ChapterId = ctm.ChapterId,
                        ClassfiitonId = ctm.ClassfiitonId,
                        CollectedCount = ctm.CollectedCount,
                        CommentCount = ctm.CommentCount,
                        CreateTime = ctm.CreateTime,
                        CreatorId = ctm.CreatorId,
                        CourseId = ctm.CourseId,
                        CreatorName = ctm.CreatorName,
                        Provider=ctm.CreatorName,
                        DownCount = ctm.DownCount,
                        DownUrl = ctm.DownUrl,
                        Fid = ctm.Fid,
                        H5Data = ctm.H5Data,
                        FileDiscrip=ctm.ResourceDescrible,
                        ModifyTime = ctm.ModifyTime,
                        ResId = ctm.ResourceId,
                        Score = ctm.Score,
                        IsNeedScore = ctm.ResourceType == "0" ? false : true,
                        Source = ctm.Source,
                        ThumbnailUrl = ctm.ThumbnailUrl,
                        Title = ctm.Title,
                        ViewCount = ctm.ViewCount
                    };
                }
                this.SourceType = 2;
            }
            #endregion
            else if (resourcetype == CallbackResultEnum.SubjectToolPreview)
            {
                // Asks for the media list by courseware id; the reply goes to InitData. SourceType
                // is not set in this branch, so it keeps its default 0 and downloadUser treats the
                // result like a material preview.
                ModelFactory<PreviewSubjectToolMediaXmlModel>.GetModel(new { coursewareId = coursewareid }, model => xmltoModel_ResultModel(model.PreviewSubjectToolMediaModels, CallbackResultEnum.SubjectToolPreview), method:"post");
                // A second post records a download entry for this resource and user; its callback
                // is null, so no reply is handled here.
                ModelFactory<AddDownloadCollectInfoXmlModel>.GetModel(new { resId = coursewareid, userId = CoursewareEditorApp.ShowUser.UserID, downloadSource = 1, resType = 5 }, (Action<AddDownloadCollectInfoXmlModel>)null, true, false, 0, "post", true);
                courseType = 5;
            }
            // The command passes its parameter to downloadUser, which acts only on a
            // SubjectPreviewModel.
            downloadUseCommand = new DelegateCommand<Object>(downloadUser);
        }

        public DelegateCommand<object> downloadUseCommand { get; set; }

        /// <summary>
        /// 0 for material and subject-tool previews, 1 for resource previews, 2 for shared
        /// resources. downloadUser reads it and passes it to the NetworkTempCtrl constructor.
        /// </summary>
        public int SourceType { get; set; }

        public string CurrentChapterID { get; set; }


        private SubjectPreviewModel _subPreviewModel;
        /// <summary>
        /// 
        /// 学科工具预览
        /// </summary>
        public SubjectPreviewModel SubPreviewModel
        {
            // Created on first read, so the getter never returns null and the Init methods can
            // write fields without a null check.
            get
            {
                if (_subPreviewModel == null)
                {
                    _subPreviewModel = new SubjectPreviewModel();
                }
                return this._subPreviewModel;
            }
            set
            {
                this._subPreviewModel = value;
                this.Notify("SubPreviewModel");
            }
        }
        /// <summary>
        /// 
        /// 教材、资源预览
        /// </summary>
        private PreviewMediaResourcesModel _resPreviewModel;
        /// <summary>
        /// Created on first read in the same way as SubPreviewModel.
        /// </summary>
        public PreviewMediaResourcesModel ResPreviewModel
        {
            get
            {
                if (_resPreviewModel == null)
                {
                    _resPreviewModel = new PreviewMediaResourcesModel();
                }
                return this._resPreviewModel;
            }
            set
            {
                this._resPreviewModel = value;
                this.Notify("SubPreviewModel");
            }
        }


        private int courseType;
        private string coursewareID = "";
        private Courseware Course;
        /// <summary>
        /// The last reply lists from xmltoModel_ResultModel; each Init method uses only their first
        /// element.
        /// </summary>
        private List<PreviewSubjectToolMediaModel> lstPreviewSubject = new List<PreviewSubjectToolMediaModel>();
        private List<PreviewMediaResourcesModel> lstPreviewResource = new List<PreviewMediaResourcesModel>();
        private List<PreviewShareMediaResourcesModel> lstPreviewShareRes = new List<PreviewShareMediaResourcesModel>();
        /// <summary>
        /// The model most recently passed to downloadUser.
        /// </summary>
        private SubjectPreviewModel stm;
        /// <summary>
        /// 使用按钮
        /// </summary>
        /// <param name="obj"></param>
        void downloadUser(object obj)
        {
            string tempCrumb = "";
            // The log code is chosen and written before obj is checked, so a null parameter still
            // produces a log entry. A SourceType outside 0 to 2 writes nothing.
            if (SourceType == 0)
            {
                tempCrumb = "DYZY-PC009";
            }
            else if (SourceType == 1)
            {
                tempCrumb = "DYZY-PC016";
            }
            else if (SourceType == 2)
            {
                tempCrumb = "DYZY-PC023";
            }
            if (!string.IsNullOrEmpty(tempCrumb))
            {
                CommMethod.AddOperatorLog(tempCrumb);
            }
            if (obj == null)
                return;
            #region 使用学科工具
            // Any parameter that is not a SubjectPreviewModel does nothing beyond the log entry.
            if (obj is SubjectPreviewModel)
            {                
                stm = (SubjectPreviewModel)obj;

                if (this.SourceType == 0)
                {
                    string resFileName = "0";
                    // CheckRes returning the string "0" is treated as not found. Any other value
                    // is used as the local file for FileBase.InitFileControl, its last-used time
                    // is refreshed, and no download control is created.
                    resFileName = MyResourceManager.CheckRes(stm.CourseId, CoursewareEditorApp.ShowUser.UserID);
                    if ("0" != resFileName)
                    {
                        FileBase.InitFileControl(Course, false, resFileName, "AllType");
                        MyResourceManager.UpdateResCurrentUsedTime(stm.CourseId, CoursewareEditorApp.ShowUser.UserID, DateTime.Now);
                        return;
                    }
                }
                // A missing save path ends the use here, before anything is added to the page.
                if (stm.FileSavePath == null)
                {
                    LocalMessageBoxShow.Show("系统提示", "资源路径错误!");
                    return;
                }
               

                var pageId = Course;
                DesignerItemType type = DesignerItemType.Video;
                #region 文件名字
                // Builds the name as base plus one extension. With FileFormat "mp4", "lesson.mp4"
                // becomes "lesson" plus ".mp4"; "lesson" becomes "lesson.mp4"; "a.mp4.old" is cut
                // at the first ".mp4" and becomes "a.mp4".
                string sd = "."+stm.FileFormat;
                string filefixedname = "";
                if (stm.FileName.IndexOf(sd)!=-1)
                {
                     filefixedname = stm.FileName.Substring(0, stm.FileName.IndexOf(sd));
                }
                else
                {
                    filefixedname = stm.FileName;
                }
                filefixedname = filefixedname + sd;
                #endregion
              
              
                // ResourceInfoOBJ keeps the preview on the control so control_DownLoadEnded can
                // read it back after the download.
                var ctrl = new NetworkTempCtrl(pageId, this.SourceType)
                {
                    NetworkFileName = filefixedname
                };
                ctrl.ResourceInfoOBJ = stm;
              

                if (ctrl != null)
                {
                    // Removing before adding keeps the handler from being attached twice to the
                    // same control.
                    ctrl.DownLoadEnded -= new EventHandler<EventArgs>(control_DownLoadEnded);
                    ctrl.DownLoadEnded += new EventHandler<EventArgs>(control_DownLoadEnded);

                    // The control is wrapped in a designer item on the current page's canvas, and
                    // its arrangement model is shared with a new FileModel.
                    var canvas = pageId.CurrentPage.DesingerCanvas;
                    var item = canvas.CreateDesignerItem(ctrl);


                    var model = new FileModel();
                    model.ArrangeVM = item.ItemArrangementModel;

                    Control ctl = (item.Content as Control);
                    if (ctl != null)
                    {
                        // The check reads ChildTypeExtend as CreateDesignerItem left it, since it
                        // is changed to KFResource only further down. Flash content receives the
                        // model through its view model; other content takes it as DataContext.
                        if (item.ChildTypeExtend == DesignerItemType.Flash)
                        {

                            (ctl.DataContext as FlashDisplayerViewModel).FileModel = model;
                        }
                        else
                        {
                            ctl.DataContext = model;
                        }
                    }


                    // The item is locked against resizing, copying and rotating and marked as
                    // KFResource.
                    FileControlFactory.SetFileParent(ctrl, item, type);
                    item.CanResizeHeight = false;
                    item.CanResizeWidth = false;
                    item.CanCopy = false;
                    item.AllowedRotate = false;
                    item.ChildTypeExtend = DesignerItemType.KFResource;
                    item.Loaded -= new RoutedEventHandler(item_Loaded);
                    item.Loaded += new RoutedEventHandler(item_Loaded);
                }


                string uri= "";
                if (stm.FileSavePath != null)
                {
                    uri = stm.FileSavePath;
                    ctrl.FileExt = stm.FileFormat;
                    ctrl.FileSize = stm.FileLength;
                    // A string that Uri cannot parse as an absolute URI shows the path error;
                    // ctrl.uri is then not assigned, while the item stays on the canvas. FileExt
                    // and FileSize are set before uri.
                    try
                    {
                        ctrl.uri = new Uri(uri);
                    }
                    catch (Exception)
                    {
                        LocalMessageBoxShow.Show("系统提示", "资源路径错误!");
                    }
                }
                
               
            }
            #endregion

           
        }

        //高级权限弹窗检测
        private bool CheckpowerAndShow(ProductEnum mEnum, Courseware courseware)
        {
            try
            {
                // The enum's numeric value, formatted with the invariant culture, is the id passed
                // to CheckPower.
                var idd = ((int)mEnum).ToString(System.Globalization.CultureInfo.InvariantCulture);
                string expiretime = "";

                var hasPower = CommMethod.CheckPower(CoursewareEditorApp.ShowUser, idd, CoursewareEditorApp.SystemTime, courseware.Gridid, courseware.VersionType, ref expiretime);

                //没有权限
                if (!hasPower)
                {
                    // Returns true when the user lacks the permission and false when the user has
                    // it; an exception is logged and also gives false.
                    return true;

                }
                else
                {
                    return false;
                }
                
                
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                return false;
            }
        }


        void control_DownLoadEnded(object sender, EventArgs e)
        {
            NetworkTempCtrl ctrl = sender as NetworkTempCtrl;

            // Only a control created with source type 0 and carrying a SubjectPreviewModel is
            // saved to the local library, and only if CheckRes does not already find it.
            if (ctrl != null && ctrl.sourceType == 0 && ctrl.ResourceInfoOBJ is SubjectPreviewModel)
            {
                var resourceinfo = ctrl.ResourceInfoOBJ as SubjectPreviewModel;

                string resFileName = "0";
                resFileName = MyResourceManager.CheckRes(resourceinfo.CourseId, CoursewareEditorApp.ShowUser.UserID);

                if ("0" == resFileName)
                {


                    // Title comes from the control's realname, the downloaded file's name, rather
                    // than from the preview.
                    var resourceInfo = new MyResourceEx
                    {
                        ChapterId = resourceinfo.ChapterId, 
                        ClassfiitonId = resourceinfo.ClassfiitonId, 
                        CollectedCount = resourceinfo.CollectedCount, 
                        CommentCount = resourceinfo.CommentCount, 
                        CreatorId = resourceinfo.CreatorId,  
                        CreatorName = resourceinfo.CreatorName, 
                        DownCount = resourceinfo.DownCount, 
                        DownUrl = resourceinfo.DownUrl, 
                        Fid = resourceinfo.Fid, 
                        FileExt = resourceinfo.FileFormat, 
                        FileSize = resourceinfo.FileSize, 
                        Intro = resourceinfo.FileDiscrip, 
                        ResId = resourceinfo.ResId, 
                        CourseId = resourceinfo.CourseId,
                        Source = resourceinfo.Source, 
                        Score = resourceinfo.Score, 
                        ThumbnailUrl = resourceinfo.ThumbnailUrl, 
                        Title = ctrl.realname,
                        ViewCount =  resourceinfo.ViewCount, 
                        UserId = CoursewareEditorApp.ShowUser.UserID, 
                        UserName = CoursewareEditorApp.ShowUser.UserName,
                        CurrentUsedTime=DateTime.Now
                    };
                    // A null or unparsable CreateTime or ModifyTime is replaced by the current
                    // time.
                    DateTime timetemp=DateTime.Now;
                    var isParse = DateTime.TryParse( resourceinfo.CreateTime,out timetemp);

                    resourceInfo.CreateTime = isParse == true ? timetemp : DateTime.Now;
                    isParse = DateTime.TryParse(resourceinfo.ModifyTime, out timetemp);
                    resourceInfo.ModifyTime = isParse == true ? timetemp : DateTime.Now;



                    // The downloaded file is resourcelocation joined directly with realname;
                    // without that file nothing is saved or copied.
                    if (File.Exists(ctrl.resourcelocation + ctrl.realname))
                    {
                        // SaveRes returns the target path. Its folder is found by removing
                        // realname from that path; Replace removes every occurrence, not just the
                        // last. The copy overwrites an existing file.
                        var resStr = MyResourceManager.SaveRes(resourceInfo);


                        var resDir = resStr.Replace(ctrl.realname, "");
                        if (!Directory.Exists(resDir))
                        {
                            Directory.CreateDirectory(resDir);
                        }
                        File.Copy(ctrl.resourcelocation + ctrl.realname, resStr, true);
                    }
                }
            }

            // For every finished download, full-screen handlers are attached to the player the
            // item holds; remove-then-add keeps each handler attached once.
            if (ctrl.ParentDesignerItem != null)
            {
                DesignerItem designerItem = ctrl.ParentDesignerItem as DesignerItem;
                if (designerItem != null)
                {
                    if (designerItem.Content is  FlashDisplayer)
                    {
                        var player = (designerItem.Content as FlashDisplayer);
                        if (player != null)
                        {
                            player.FullScreenBtnClick -= new EventHandler<EventArgs>(player_FullScreenBtnClick);
                            player.FullScreenBtnClick += new EventHandler<EventArgs>(player_FullScreenBtnClick);
                        }
                    }
                    if (designerItem.Content is VideoDisplayer)
                    {
                        var player = (designerItem.Content as VideoDisplayer);
                        if (player != null)
                        {
                            player.OnVideoFullScreen -= player_OnVideoFullScreen;
                            player.OnVideoFullScreen += player_OnVideoFullScreen;
                            player.OnExitVideoFullScreen -= player_OnExitVideoFullScreen;
                            player.OnExitVideoFullScreen += player_OnExitVideoFullScreen;
                            player.OnResetFileForVideoFullScreen -= player_OnResetFileForVideoFullScreen;
                            player.OnResetFileForVideoFullScreen += player_OnResetFileForVideoFullScreen;
                        }
                    }
                   
                }              
            }
        }

        /// <summary>
        /// After a video file is reset, the enter and exit full-screen handlers are attached again.
        /// Because the handlers are static, removal matches the same delegate on any player.
        /// </summary>
        static void player_OnResetFileForVideoFullScreen(UserControl obj)
        {
            if (obj != null)
            {
                (obj as VideoDisplayer).OnExitVideoFullScreen -= player_OnExitVideoFullScreen;
                (obj as VideoDisplayer).OnExitVideoFullScreen += player_OnExitVideoFullScreen;
                (obj as VideoDisplayer).OnVideoFullScreen -= player_OnVideoFullScreen;
                (obj as VideoDisplayer).OnVideoFullScreen += player_OnVideoFullScreen;
            }
            
        }

        /// <summary>
        /// Both video handlers forward the player to the matching static method on
        /// EditorWindowViewModel.
        /// </summary>
        static void player_OnExitVideoFullScreen(UserControl obj)
        {
            EditorWindowViewModel.ExitVideoFullScreen(obj);
        }

        static void player_OnVideoFullScreen(UserControl obj)
        {
            EditorWindowViewModel.VideoFullScreen(obj);
        }

        void player_FullScreenBtnClick(object sender, EventArgs e)
        {
            // Hands the Flash player to the first open EditorWindow found; if none is open,
            // nothing happens.
            var flash = sender as FlashDisplayer;
            if (flash == null)
                return;
            var window = System.Windows.Application.Current.Windows.GetEnumerator();
            while (window.MoveNext())
            {
                if (window.Current == null || !(window.Current is EditorWindow))
                    continue;
                var player = (window.Current as EditorWindow);
                player.FlashPlayerFullScreen(flash);
                break;
            }
        }

        void item_Loaded(object sender, RoutedEventArgs e)
        {
        }
        
       

        //学科工具的返回值
        private void xmltoModel_ResultModel(object obj, CallbackResultEnum resultenum, string resultCode = null)
        {
            // The cast must match the list type the caller passes for that enum value, and an enum
            // value with no case does nothing.
            switch (resultenum)
            {
                case CallbackResultEnum.SubjectToolPreview:
                    {
                        lstPreviewSubject = (List<PreviewSubjectToolMediaModel>)obj;
                        InitData();
                        break;
                    }
                case CallbackResultEnum.MaterialPreview:
                    {
                        lstPreviewResource = (List<PreviewMediaResourcesModel>)obj;
                        InitResource();
                        break;
                    }
                case CallbackResultEnum.ResourcePreview:
                    {
                        lstPreviewShareRes = (List<PreviewShareMediaResourcesModel>)obj;
                        InitShareResource();
                        break;
                    }
            }
        }

        private void InitData()
        {
            // An empty or null list leaves the preview unchanged. DateTime.Parse throws on an
            // unparsable Update_time, so the fields after it stay unset in that case.
            if (lstPreviewSubject != null && lstPreviewSubject.Count > 0)
            {
                PreviewSubjectToolMediaModel model = lstPreviewSubject[0];
                SubPreviewModel.FileDiscrip = model.Course_ware_describe;
                SubPreviewModel.FileFormat = model.File_flmoat;
                SubPreviewModel.FileSize = model.File_size;
                SubPreviewModel.ListFileImage = Select5Images(model.ImageUrl);
                SubPreviewModel.Provider = model.Src_source;
                SubPreviewModel.UpdateTime = DateTime.Parse(model.Update_time).ToString("yyyy-MM-dd");
                SubPreviewModel.ToolsType = model.Resource_type;
                SubPreviewModel.FileSavePath = model.File_save_path;
                SubPreviewModel.FileName = model.Course_ware_name;
            }
        }

        /// <summary>
        /// Keeps at most the first five URLs in order: seven inputs give five, three give three. A
        /// null list throws.
        /// </summary>
        private List<string> Select5Images(List<string> imgUrl)
        {
            List<string> lstImage = new List<string>();
            for (int i = 0; i < imgUrl.Count; i++)
            {
                if (i >= 5)
                {
                    break;
                }
                lstImage.Add(imgUrl[i]);

            }
            return lstImage;
        }

        private void InitResource()
        {
            if (lstPreviewResource != null && lstPreviewResource.Count > 0)
            {
                PreviewMediaResourcesModel model = lstPreviewResource[0];
                SubPreviewModel.FileDiscrip = model.Course_ware_describe;
                SubPreviewModel.FileFormat = model.File_flmoat;
                SubPreviewModel.FileSize = model.File_size;
                SubPreviewModel.FileLength = model.File_length;
                SubPreviewModel.ListFileImage = Select5Images(model.LstImg);
                SubPreviewModel.Provider = model.Course_ware_author;
                SubPreviewModel.UpdateTime = DateTime.Parse(model.Update_time).ToString("yyyy-MM-dd");
                SubPreviewModel.ToolsType = model.Resource_type;
                SubPreviewModel.FileSavePath = model.File_save_path;
                SubPreviewModel.FileName = model.Course_ware_name;
                SubPreviewModel.ClassfiitonId = model.ClassfiitonId;
                SubPreviewModel.CollectedCount = model.CollectedCount;
                SubPreviewModel.CommentCount = model.CommentCount;
                SubPreviewModel.CreateTime = model.CreateTime;
                SubPreviewModel.CreatorName = model.Course_ware_author;
                SubPreviewModel.Fid = model.Fid;
                SubPreviewModel.ResId = model.Course_ware_id;
                SubPreviewModel.H5Data = model.H5Data;
                SubPreviewModel.CourseId = model.CourseId;
                SubPreviewModel.CreatorId = model.CreatorId;
                // ChapterId comes from the constructor's network model, not from the reply, and
                // stays null when none was given.
                SubPreviewModel.ChapterId = this.CurrentChapterID;
                SubPreviewModel.DownCount = model.DownCount;
                SubPreviewModel.DownUrl = model.DownUrl;
                SubPreviewModel.ModifyTime = model.ModifyTime;
                SubPreviewModel.Score = model.Score;
                SubPreviewModel.Source = model.Source;
                SubPreviewModel.ThumbnailUrl = model.ThumbnailUrl;
                SubPreviewModel.Title = model.Title;
                SubPreviewModel.ViewCount = model.ViewCount;
                // Drops the extension when the name ends with it, ignoring case: "Unit1.PPTX" with
                // File_flmoat "pptx" has its last dot at index 5 and becomes "Unit1".
                if (this.SubPreviewModel.FileName.EndsWith("." + model.File_flmoat,StringComparison.CurrentCultureIgnoreCase) == true)
                {


                    int sd = SubPreviewModel.FileName.LastIndexOf(".");
                    SubPreviewModel.FileName = SubPreviewModel.FileName.Substring(0, sd);


                }

                //教材中属性为空的处理---打开资源预览而没有元素可预览
                if (model.RunTime != null)
                {
                    SubPreviewModel.RunTime = model.RunTime;
                }

                if (model.File_Path != null)
                {
                    SubPreviewModel.PreviewFilePath  = IPConfig.GetResViewUrl(model.Fid);
                }
            }
        }

        private void InitShareResource()
        {
            if (lstPreviewShareRes != null && lstPreviewShareRes.Count > 0)
            {
                PreviewShareMediaResourcesModel model = lstPreviewShareRes[0];
                SubPreviewModel.FileDiscrip = model.Describle;
                SubPreviewModel.FileFormat = model.FileExt;
                SubPreviewModel.FileSize = model.FileSize;
                // UpdateTime is the first ten characters of ModifyTime. An empty or null value
                // gives "", and a non-empty value shorter than ten characters throws.
                SubPreviewModel.UpdateTime = string.IsNullOrEmpty(model.ModifyTime) ? "" : model.ModifyTime.Substring(0, 10);
                SubPreviewModel.FileSavePath = model.DownloadUrl;
                SubPreviewModel.FileName = model.FileName;
                SubPreviewModel.ToolsType = model.TypeName;
                if (this.SubPreviewModel.FileName.EndsWith("." + model.FileExt,StringComparison.CurrentCultureIgnoreCase) == true)
                {


                    int sd = SubPreviewModel.FileName.LastIndexOf(".");
                    SubPreviewModel.FileName = SubPreviewModel.FileName.Substring(0, sd);


                }

                // mp4 and flv take FlvUrl as the preview. wmv and avi take DownloadUrl, but only
                // when PreviewUrl is non-null. Any other type builds DocPreviewHtml by joining
                // PreviewUrl, P1 and P2 with "&", so "u", "a" and "b" give "u&a&b".
                string exe = model.FileExt.ToLower();
                if (exe == "mp4" || exe == "flv")
                {
                    SubPreviewModel.PreviewFilePath = model.FlvUrl;
                }
                else if (exe == "wmv" || exe == "avi")
                {
                    if (model.PreviewUrl != null)
                    {
                        SubPreviewModel.PreviewFilePath = model.DownloadUrl;
                    }
                }
                else
                {
                    if (model.PreviewUrl != null)
                    {
                        SubPreviewModel.DocPreviewHtml = model.PreviewUrl + "&" + model.P1 + "&" + model.P2;
                    }
                }


            }
        }
    }
}
