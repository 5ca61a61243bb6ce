/*
 * Backs the courseware editor's main window: it holds the open Courseware, the window title and
 * canvas scale, and exposes button commands that the constructor wires to private handlers. Undo
 * and redo log an operator code and then pass the whole course to UndoRedoManager. The
 * presentation commands stop videos on the current page, optionally switch display mode with
 * DisplaySwitch, and open a full-screen SlideShowView or PresenterView over the course. Paste
 * checks the clipboard in a fixed order (file drop list, OEM text, bitmap, then XAML data) and
 * turns the first match into designer items on the current page's DesignerCanvas; the XAML path
 * also rebuilds animations, undo entries and group parents. Full-screen state is shared by
 * FullFlashPlayer, FullPlayerVisiable and MainViewHide, while the static video helpers save and
 * restore the editor window bounds in static fields.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View;
using TeacherAssistant.CoursewareEditor.BasicElements.RichEditorBox.View;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.DAL;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.UndoRedo;
using TeacherAssistant.CoursewareEditor.PageManager;
using Point = System.Windows.Point;

#endregion

using Courseware = TeacherAssistant.CoursewareEditor.PageManager.Courseware;
using TeacherAssistant.CoursewareEditor.Play.View;
using TeacherAssistant.CoursewareEditor.Play.ViewModel;
namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    /// <summary>
    /// 主窗口中memvvm数据模型。
    /// </summary>
    public class EditorWindowViewModel : ObservableObject
    {
       public double width;
        /// <summary>
        /// 课件窗口标题。
        /// </summary>
        private string title;

        /// <summary>
        /// 画布缩放值。
        /// </summary>
        private double scale;

        #region Private members
        /// <summary>
        /// 课件数据。
        /// </summary>
        private Courseware course = new Courseware();
        // 是否在播放中
        private bool _fullPlayerVisiable;

        // 是否显示或隐藏 
        private bool _mainViewHide;

        /// <summary>
        /// 播放控件
        /// </summary>
        private UserControl _fullFlashPlayer;
        /// <summary>
        /// 退出播放模式前的窗口高度
        /// </summary>
        private double _normalScreenHeight;

        /// <summary>
        /// 退出播放模式前的窗口宽度
        /// </summary>
        private double _normalScreenWidth;

        /// <summary>
        /// 退出播放模式前的窗口位置X坐标
        /// </summary>
        private double _normalScreenLocationX;

        /// <summary>
        /// 退出播放模式前的窗口位置Y坐标
        /// </summary>
        private double _normalScreenLocationY;

        // 是否显示预览界面
        private bool _previewControlVisiable;

        /// <summary>
        /// 预览窗口
        /// </summary>
        private UserControl _previewControl;

        /// <summary>
        /// 意外还原的保存
        /// </summary>
        private SaveAndLoad.SaveAndLoadInstance SaveInstance;

        public DispatcherTimer dispatchertimer; 

    
        private int _savingRate; 
        public bool _isSaving;

        public System.Threading.Timer timer;

        /// <summary>
        /// Window bounds saved by VideoFullScreen and restored by ExitVideoFullScreen. Being
        /// static, they are shared by every instance and hold 0 until VideoFullScreen has run once,
        /// so an exit before any entry would size the window to 0 by 0.
        /// </summary>
        private static double tempTop;
        private static double tempLeft;
        private static double tempHeight;
        private static double tempWidth;
       
        #endregion

        /// <summary>
        /// 可对外开放的课件内容。
        /// </summary>
        public Courseware Course
        {
            get
            {
                return this.course;
            }
            set
            {
                this.course = value;
                // The undo and redo buttons follow Course.IsUndoEnabled/IsRedoEnabled, also of a loaded course.
                this.Notify(() => this.Course);
            }
        }

        /// <summary>
        ///     获取或设置课件窗口标题。
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
                this.Notify(() => this.Title);
            }
        }

        /// <summary>
        ///     获取或设置编辑器画布缩放值。
        /// </summary>
        public double Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
                this.Notify(() => this.Scale);
            }
        }

        /// <summary>
        /// 退出播放模式前的窗口高度
        /// </summary>
        public double NormalScreenHeight
        {
            get
            {
                return this._normalScreenHeight;
            }
            // These window-position properties only store their value and raise no change
            // notification, so bindings do not update when they are set.
            set
            {
                this._normalScreenHeight = value;
            }
        }
        /// <summary>
        /// 退出播放模式前的窗口宽度
        /// </summary>
        public double NormalScreenWidth
        {
            get
            {
                return this._normalScreenWidth;
            }
            set
            {
                this._normalScreenWidth = value;

            }
        }

        /// <summary>
        /// 退出播放模式前的窗口位置X坐标
        /// </summary>
        public double NormalScreenLocationX
        {
            get
            {
                return this._normalScreenLocationX;
            }
            set
            {
                this._normalScreenLocationX = value;

            }
        }

        /// <summary>
        /// 退出播放模式前的窗口位置Y坐标
        /// </summary>
        public double NormalScreenLocationY
        {
            get
            {
                return this._normalScreenLocationY;
            }
            set
            {
                this._normalScreenLocationY = value;
            }

        }


        /// <summary>
        /// 构造。
        /// </summary>
        /// <param name="coursewareGuid">
        /// 课件Guid，可唯一标识一个课件。
        /// </param>
        public EditorWindowViewModel(string coursewareGuid = "")
        {
            // Starts with a fixed default title and a scale of 1.0, meaning no zoom.
            this.Title = "静夜思课件";
            this.Scale = 1.0;

            // Undo, redo and save-as receive their command parameter as a string, and the handlers
            // compare it with "true" to choose which operator code to log.
            this.SaveAsButtonClick = new DelegateCommand<string>(w => this.SaveAsButtonClickExecuted(w));
            this.BackStepButtonClick = new DelegateCommand<string>(w => this.BackStepButtonClickExecuted(w));
            this.ForwardStepButtonClick = new DelegateCommand<string>(w => this.ForwardStepButtonClickExecuted(w));
            // Both paste commands run the same PasteButtonClickExecuted and differ only in the
            // operator code logged first, so the log can tell the two entry points apart.
            this.PasteButton_ContextMenu = new DelegateCommand<UserControl>(w =>
            {
                CommMethod.AddOperatorLog("CRWJ-BC003");
                this.PasteButtonClickExecuted();
            }
            );

            this.PasteButton_Key = new DelegateCommand<UserControl>(w =>
            {
                CommMethod.AddOperatorLog("CRWJ-BC004");
                this.PasteButtonClickExecuted();
            }
            );           
            this.ExportButtonClick = new DelegateCommand<UserControl>(w => this.ExportButtonClickExecuted());
            this.ExitPlayModeCommand = new DelegateCommand<UserControl>(w =>
            {
                this.ExitPlayModeCommandExecuted();
            });
          
            // PlayClick and ShowClick pass their bool parameter through unchanged as the
            // IsTeaching flag of the view they open.
            this.PlayClick = new DelegateCommand<bool>(w => this.PlayClickExecuted(w));
            this.ShowClick = new DelegateCommand<bool>(w => this.ShowClickExecuted(w));

          

            // An empty string keeps the id the Courseware was constructed with. Any other value
            // must be a parseable GUID, because Guid.Parse throws a FormatException otherwise.
            if (coursewareGuid != "")
            {
                this.Course.CoursewareID = Guid.Parse(coursewareGuid);
            }

            // Set through the fields rather than the properties, so no change notification is
            // raised during construction.
            this._fullPlayerVisiable = false;
            this._previewControlVisiable = false;
        }


        /// <summary>
        /// Opens the SlideShowView. It first stops every VideoDisplayer hosted directly by a
        /// DesignerItem on the current page, mirrors displays when more than one screen is present,
        /// and then shows the view with a PresenterViewModel built over the whole course.
        /// </summary>
        private void ShowClickExecuted(bool IsTeaching)
        {
            var designerItems = Course.CurrentPage.DesingerCanvas.Children;
            foreach (var item in designerItems)
            {
                if (item is DesignerItem)
                {
                    DesignerItem designerItem = item as DesignerItem;
                    if (designerItem.Content is VideoDisplayer)
                    {
                        VideoDisplayer vd = designerItem.Content as VideoDisplayer;
                        vd.StopAtChangeShowModel();
                    }
                }
            }
            // DisplaySwitch runs only with more than one screen and only when the executable
            // exists. /clone mirrors the displays, and WaitForExit blocks the UI thread until the
            // switch finishes, with an extra one-second sleep on Windows 8 before waiting.
            if (TeacherAssistant.CoursewareEditor.CommonUtils.SystemUtils.GetScreenCount() > 1 && System.IO.File.Exists(@"C:\Windows\System32\DisplaySwitch.exe"))
            {

                Process myp = new Process();
                myp.EnableRaisingEvents = false;
                myp.StartInfo.FileName = @"C:\Windows\System32\DisplaySwitch.exe";
                myp.StartInfo.Arguments = "/clone";
                myp.StartInfo.UseShellExecute = false;
                myp.Start();
                if (CoursewareEditor.CommonUtils.SystemUtils.IsWin8())
                {

                    Thread.Sleep(1000);
                }
                myp.WaitForExit();
 

            }
            SlideShowView presenterView = new SlideShowView();
            // The view covers the bounds of the first entry of Screen.AllScreens and is placed at
            // 0,0.
            System.Windows.Forms.Screen[] sc = System.Windows.Forms.Screen.AllScreens;
            Rectangle r = sc[0].Bounds; //主屏
            // Wires the view's teaching notification to NotifyTeachingDo, which forwards the
            // course root path to TeachingAction.
            presenterView.NotifyTeaching = NotifyTeachingDo;
            presenterView.Owner = CoursewareEditorApp.Editor;
            presenterView.IsTeaching = IsTeaching;
            presenterView.Height = r.Height;
            presenterView.Width = r.Width;
            presenterView.Owner = CoursewareEditorApp.Editor;
            presenterView.Left = 0;
            presenterView.Top = 0;
            var vm = new PresenterViewModel(1, 1, Course);
            vm.BindingView = presenterView;
            presenterView.DataContext = vm;
            // Lets the presenter course move the view to another page through the view's
            // ChangePage.
            vm.PresenterCourse.ChangeThumbListIndexPlay = presenterView.ChangePage;
            presenterView.Show();
            var busyer = presenterView.FindName("busyer") as CustomBusyIndicator;
            if (busyer != null)
                busyer.Visibility = Visibility.Visible;
            var busyer1 = presenterView.FindName("busyer") as CustomBusyIndicator;
            if (busyer1 != null)
                busyer1.Visibility = Visibility.Collapsed;
        }      
        /// <summary>
        /// Set by the host to receive Course.RootPath when a SlideShowView raises its teaching
        /// notification. While it is null, the notification is ignored.
        /// </summary>
        public Action<string> TeachingAction { get; set; }
        private void NotifyTeachingDo()
        {
            if (TeachingAction!=null)
            {
               TeachingAction(Course.RootPath);
            }
        }

        /// <summary>
        /// Does the same preparation as ShowClickExecuted but switches displays with /extend and
        /// opens a PresenterView. Its DataContext is assigned only after Show, with the busy
        /// indicator made visible around that assignment.
        /// </summary>
        private void PlayClickExecuted(bool IsTeaching)
        {
            var designerItems = Course.CurrentPage.DesingerCanvas.Children;
            foreach (var item in designerItems)
            {
                if (item is DesignerItem)
                {
                    DesignerItem designerItem = item as DesignerItem;
                    if (designerItem.Content is VideoDisplayer)
                    {
                        VideoDisplayer vd = designerItem.Content as VideoDisplayer;
                        vd.StopAtChangeShowModel();
                    }
                }
            }
            if (TeacherAssistant.CoursewareEditor.CommonUtils.SystemUtils.GetScreenCount() > 1 && System.IO.File.Exists(@"C:\Windows\System32\DisplaySwitch.exe")) 
            {
  
                Process myp = new Process();
                myp.EnableRaisingEvents = false;
                myp.StartInfo.FileName = @"C:\Windows\System32\DisplaySwitch.exe";
                myp.StartInfo.Arguments = "/extend";
                myp.StartInfo.UseShellExecute = false;
                myp.Start();
                if (CoursewareEditor.CommonUtils.SystemUtils.IsWin8())
                {
                    
                    Thread.Sleep(1000);
                }
                myp.WaitForExit();


            }
            PresenterView presenterView = new PresenterView();
            System.Windows.Forms.Screen[] sc = System.Windows.Forms.Screen.AllScreens;
            Rectangle r = sc[0].Bounds; //主屏
            presenterView.Height = r.Height;
            presenterView.Width = r.Width;
            presenterView.IsTeaching = IsTeaching;
            presenterView.Left = 0;
            presenterView.Top = 0;
            presenterView.Owner = CoursewareEditorApp.Editor;
            // The direct casts below require the view to contain an element named busyer; if
            // FindName returned null, they would throw.
            presenterView.Show();
            ((CustomBusyIndicator)presenterView.FindName("busyer")).Visibility = Visibility.Visible;
            presenterView.DataContext = new PresenterViewModel(1, 1, Course) { BindingView = presenterView };
           ((CustomBusyIndicator)presenterView.FindName("busyer")).Visibility = Visibility.Collapsed;
        }

        private void ExportButtonClickExecuted()
        {
        }

        /// <summary>
        /// Resets the current canvas to common-control mode and clears the selection and the
        /// current item list. It then builds a Chapter from the course's ChapterId, Gridid and
        /// VersionType and logs the operator code chosen by isButtonClick. Any exception, such as
        /// int.Parse failing on a non-numeric Gridid or VersionType, is logged and swallowed.
        /// </summary>
        private void SaveAsButtonClickExecuted(string  isButtonClick)
        {
            try
            {

                Course.CurrentPage.DesingerCanvas.designerItemType = DesignerItemType.CommonControl;
                Course.CurrentPage.DesingerCanvas.SelectionService.ClearSelection();
                Course.CurrentPage.DesingerCanvas.CurrentItemList = null;
                //处理保存的参数
                Chapter chapter=new Chapter();
                chapter.Chapterid = Course.ChapterId;
                chapter.Gridid = int.Parse(Course.Gridid);
                chapter.Versiontype = int.Parse(Course.VersionType);

                if (isButtonClick == "true")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC004");
                }
                else
                {
                    CommMethod.AddOperatorLog("KJBJ-BC006");
                }
            }
            catch (Exception exp)
            {
                Log.Error(exp);
            }
        }

        #region Propoties
        /// <summary>
        /// Each command is created once in the constructor, and the private setters keep bindings
        /// pointing at the same instances.
        /// </summary>
        public DelegateCommand<string> SaveAsButtonClick
        {
            get;
            private set;
        }

        public DelegateCommand<string> BackStepButtonClick
        {
            get;
            private set;
        }

        public DelegateCommand<string> ForwardStepButtonClick
        {
            get;
            private set;
        }

       

        public DelegateCommand<UserControl> PrintButtonClick
        {
            get;
            private set;
        }

        public DelegateCommand<UserControl> PasteButtonClick
        {
            get;
            private set;
        }

        public DelegateCommand<UserControl> ExportButtonClick
        {
            get;
            private set;
        }

        public DelegateCommand<UserControl> PasteButton_Key
        {
            get;
            private set;
        }

        public DelegateCommand<UserControl> PasteButton_ContextMenu
        {
            get;
            private set;
        }

        public DelegateCommand<UserControl> ExitPlayModeCommand
        {
            get;
            private set;
        }

        //演示课件按钮绑定/流程图按钮绑定
        public DelegateCommand<bool> PlayClick
        {
            get;
            private set;
        }

        public DelegateCommand<bool> ShowClick
        {
            get;
            private set;
        }

        //保存按钮(方向朝上)
        public DelegateCommand<UserControl> SaveButtonClick
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// 上次保存的进度
        /// </summary>
        public int SavingRate
        {
            get
            {
                return this._savingRate;
            }
            set
            {
                // Notifies on every set, even when the value is unchanged.
                this._savingRate = value;
                Notify(() => SavingRate);
            }
        }

        /// <summary>
        /// 正在保存
        /// </summary>
        public bool IsSaving
        {
            get
            {
                return this._isSaving;
            }
            set
            {
                this._isSaving = value;
                Notify(() => IsSaving);
            }
        }

        /// <summary>
        /// 恢复保存
        /// </summary>
        /// <param name="isButtonClick"></param>
        private void ForwardStepButtonClickExecuted(string isButtonClick)
        {
            // The operator code is logged only when the redo stack of the current page's canvas is
            // non-empty, but UndoRedoManager.Redo is called either way and receives the whole
            // course, not just the canvas.
            if (Course.CurrentPage.DesingerCanvas.UndoRedo.GetRedoStackCount() > 0)//判断是否有恢复操作
            {
                // Only the exact string "true" selects the first code; any other value, null
                // included, selects the second.
                if (isButtonClick == "true")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC009");
                }
                else
                {
                    CommMethod.AddOperatorLog("KJBJ-BC010");
                }
            }
            //恢复上一步操作
            UndoRedoManager.Redo(Course);
        }

        /// <summary>
        /// 撤销最后一步操作
        /// </summary>
        /// <param name="isButtonClick"></param>
        private void BackStepButtonClickExecuted(string isButtonClick)
        {
            // Same rule as redo: logging depends on the undo stack being non-empty, while
            // UndoRedoManager.Undo always runs on the whole course.
            if (Course.CurrentPage.DesingerCanvas.UndoRedo.GetUndoStackCount() > 0)//判断是否有撤消操作
            {
                if (isButtonClick == "true")
                {
                    CommMethod.AddOperatorLog("KJBJ-BC007");
                }
                else
                {
                    CommMethod.AddOperatorLog("KJBJ-BC008");
                }
            }
            //撤销上一步操作
            UndoRedoManager.Undo(Course);
        }

        #region Paste
        /// <summary>
        /// BitmapSourceToBitmap
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public Bitmap WpfBitmapSourceToBitmap(BitmapSource s)
        {
            // Creates a GDI+ bitmap of the same pixel size and copies the WPF pixels straight into
            // it. Format32bppRgb uses four bytes per pixel and ignores the fourth byte.
            Bitmap bitmap = new Bitmap(s.PixelWidth, s.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            System.Drawing.Imaging.BitmapData bmpdata = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            // Int32Rect.Empty copies the whole source into a buffer of Height times Stride bytes.
            // For example, 100 by 50 pixels gives a stride of 400 and 20000 bytes, written
            // directly into the locked bits.
            s.CopyPixels(System.Windows.Int32Rect.Empty, bmpdata.Scan0, ((bmpdata.Height) * bmpdata.Stride), bmpdata.Stride);
            // UnlockBits must follow the copy so that GDI+ takes back the written pixels before
            // the bitmap is returned. The caller owns the result and must dispose it.
            bitmap.UnlockBits(bmpdata);
            return bitmap;
        }

        /// <summary>
        /// Builds a file control for one image path through FileControlFactory, sizes it, and wraps
        /// it in a new DesignerItem on the current canvas together with a FileModel, shifted by
        /// fileIndex. It returns the control, or null when the factory returns null, in which case
        /// nothing is added.
        /// </summary>
        public UserControl CreateCopyControl(int fileIndex, string file)
        {
            //粘贴类型
            var fileType = DesignerItemType.Files;
            var filePath = string.Empty;
            var soureName = string.Empty;

            // 文件图片，文件视频 
            filePath = file;
            // 创建关联文件实体
            UserControl fileControl = FileControlFactory.CreateFileControl(Course, ref fileType,
                ref filePath, ref soureName, Course.RootPath + @"\Resources", file);

            if (fileControl != null)
            {
                // 获取原始大小
                System.Drawing.Size originSize = FileControlFactory.GetImageSize(filePath);

                // Images up to 1024 by 768 keep their pixel size; larger ones are scaled to fit
                // that box with their aspect ratio kept. For 1600 by 900 the ratio 1.78 exceeds
                // 4/3, giving 1024 by 576. For 800 by 1200 the ratio 0.67 gives 512 by 768.
                if (originSize.Width <= 1024 && originSize.Height <= 768)
                {
                    fileControl.Width = originSize.Width;
                    fileControl.Height = originSize.Height;
                }
                else
                {
                    // 等比缩放
                    double ratio = (double)originSize.Width / (double)originSize.Height;
                    if (ratio > 4.0 / 3.0)
                    {
                        fileControl.Width = 1024;
                        fileControl.Height = 1024 / ratio;
                    }
                    else
                    {
                        fileControl.Width = 768 * ratio;
                        fileControl.Height = 768;
                    }
                }
               
                // The canvas's designerItemType is set to Files before the item is created, and
                // the new item's ChildTypeExtend is set to the same type.
                this.Course.CurrentPage.DesingerCanvas.designerItemType = DesignerItemType.Files;
                // 插入关联文件
                DesignerItem newItem = this.Course.CurrentPage. DesingerCanvas.CreateDesignerItem(fileControl);
                newItem.ChildTypeExtend = DesignerItemType.Files;
                FileModel fileModel = new FileModel();
                fileModel.ArrangeVM = newItem.ItemArrangementModel;
                // Each file in a multi-file paste is shifted by 10 units per index, so index 2
                // lands 20 right of and 20 below the position given to index 0.
                fileModel.ArrangeVM.LocationX += fileIndex * 10;
                fileModel.ArrangeVM.LocationY += fileIndex * 10;
                fileModel.SourcePath = filePath;
                // SourceName joins the name returned by the factory with the extension of the
                // possibly updated path.
                fileModel.SourceName = soureName + System.IO.Path.GetExtension(filePath);
                var control = newItem.Content as Control;
                if (control != null)
                {
                    if (newItem.ChildTypeExtend == DesignerItemType.Flash)
                    {
                        (control.DataContext as FlashDisplayerViewModel).FileModel = fileModel;
                    }
                    else
                    {
                        control.DataContext = fileModel;
                    }

                }
              
                // Links the control to its DesignerItem using the file type the factory reported.
                FileControlFactory.SetFileParent(fileControl, newItem, fileType);
               }
            return fileControl;
        }

        /// <summary>
        /// 精确粘贴
        /// </summary>
        public void PasteButtonClickExecuted()
        {
            // Only the first matching clipboard format is pasted, tried in this order: a file drop
            // list, OEM text, a bitmap, and otherwise XAML data with a Root element.
            if (System.Windows.Clipboard.ContainsFileDropList())//拷贝文件或文件夹
            {
                System.Collections.Specialized.StringCollection fileNameList = null;
                fileNameList = System.Windows.Clipboard.GetFileDropList();
                var path = string.Empty;
                var filePath = string.Empty;
                var suffix = string.Empty;
                int index = 0;

               foreach (var file in fileNameList) //文件数组
                {
                    // index counts only controls actually created, so non-image files are skipped
                    // without using a slot. The loop ends once 11 images have been placed, when
                    // index reaches 11.
                    if (index > 10) break; // 大于10个文件则不处理
                    string[] str = file.Split(new char[] { '.' });
                    // The suffix is the text after the last dot. A name with no dot yields the
                    // whole name, which then fails the extension test. The comparison is
                    // case-insensitive, so PNG and png both pass.
                    suffix = str[file.Split(new char[] { '.' }).Length - 1];//文件后缀名
                    if (suffix != "")
                    {
                      if (suffix.ToLower() == "jpg" || suffix.ToLower() == "png" || suffix.ToLower() == "gif" || suffix.ToLower() == "bmp")
                      {

                          UserControl un = CreateCopyControl(index, file);
                          if (un != null) index += 1;
                      }
                    }
                }
            }
            else if (System.Windows.Clipboard.ContainsData(DataFormats.OemText))
            {
                // A new text editor element is created through the factory. The text is appended
                // to the RTBText of the first entry in the current selection, and the caret is
                // moved to the end of the document.
                string context = System.Windows.Clipboard.GetText();
                ElementFactory<TextEditor>.CreateElementControlByT(Course);
                DesignerItem item = Course.CurrentPage.DesingerCanvas.SelectionService.CurrentSelection[0] as DesignerItem;
                if (item != null)
                {
                    var rtbText = item.Content as RTBText;
                    if (rtbText != null)
                    {
                        var rtbTextBlock = rtbText.TextEditTextBox;
                        if (rtbTextBlock != null)
                        {
                            rtbTextBlock.AppendText(context);
                            rtbTextBlock.CaretPosition = rtbTextBlock.Document.ContentEnd;

                        }
                    }
                }


            }
            else if (System.Windows.Clipboard.ContainsImage())
            {

                // The clipboard bitmap is written as a .bmp with a GUID name under Temp in the
                // course root and then passed to CreateCopyControl. The Temp folder is removed
                // only after that call, since the control is built from that file path.
                System.Windows.Media.Imaging.BitmapSource d = System.Windows.Clipboard.GetImage();
                Bitmap bitmap = WpfBitmapSourceToBitmap(d);
                var path = Course.RootPath + "\\Temp";
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                string backgroundImageFile = path + "\\" + System.Guid.NewGuid().ToString() + ".bmp";
                bitmap.Save(backgroundImageFile);
                CreateCopyControl(0, backgroundImageFile);

                TeacherAssistant.CoursewareEditor.CommonUtils.Utils.RemovePath(path);
                // The GDI+ bitmap is disposed last; it was only needed for Save.
                bitmap.Dispose();


            }

            else
            {

                // Returns without changing anything when the clipboard holds no parsable XAML or
                // when its root element is not named Root.
                XElement root = LoadSerializedDataFromClipBoard();
               
                if (root == null) return;
                if (root.Name != "Root")
                    return;
                var temp = root.Element("DesignerItems");

                string file = root.ToString();
             
                // GetFiles returns lists of strings found under DesignerItems. For each list with
                // exactly two entries, the first is used as a regular-expression pattern and
                // replaced by the second throughout the serialized text, going from the last list
                // to the first.
                List<List<string>> fileList = SaveAndLoad.SaveAndLoadInstance.GetInstance(Course).CoursewareLoadInstance.GetFiles(temp);

                for (int i = fileList.Count - 1; i > -1; i--)
                {
                    if (fileList[i].Count == 2)
                    {
                        file = Regex.Replace(file, fileList[i][0], fileList[i][1]);
                    }
                }

                // The root is parsed again only when the list was non-empty, so that the rewritten
                // text becomes the data used below.
                if (fileList.Count > 0) root = XElement.Load(new StringReader(file));

                // Maps each pasted item's old ID to the fresh GUID it receives, so that ParentID
                // links inside the pasted set can be redirected once every item exists.
                Dictionary<Guid, Guid> originalGuids = new Dictionary<Guid, Guid>();

                List<ISelectable> newItemList = new List<ISelectable>();
                var designerItems = root.Elements("DesignerItems").Elements("DesignerItem");

                // Items are placed 10 units beyond the canvas's current paste offset, and the new
                // offset is stored back afterwards. With XOffset at 0, the first paste adds 10 to
                // each Left and the next adds 20, so repeated pastes step down and to the right.
                double offsetX = Course.CurrentPage.DesingerCanvas.XOffset + 10;
                double offsetY = Course.CurrentPage.DesingerCanvas.YOffset + 10;

                var newObjects = new List<ChangeRepresentationObject>();
                var animations = new List<AnimationBase>();

                foreach (XElement itemXML in designerItems)
                {
                    // The ID element must hold a valid GUID, and a repeated ID in the same data
                    // would make Dictionary.Add throw.
                    Guid oldGuid = new Guid(itemXML.Element("ID").Value);
                    Guid newGuid = Guid.NewGuid();
                    originalGuids.Add(oldGuid, newGuid);
                    DesignerItem item = DeserializeDesignerItem(itemXML, newGuid, offsetX, offsetY,
                                                               Course.CurrentPage.DesingerCanvas, animations);
                    Course.CurrentPage.DesingerCanvas.Children.Add(item);
                    newItemList.Add(item);

                    // Each inserted item is registered for undo. The returned change objects are
                    // collected and, when at least one was returned, passed to
                    // InsertObjectforUndoRedo together after the loop.
                    var newObject = this.Course.CurrentPage.DesingerCanvas.UndoRedo.PushInUndoForInsert(item);
                    if (newObject != null)
                    {
                        newObjects.Add(newObject);
                    }
                }
                // Animations from all pasted items are sorted by their saved Index, appended to
                // the canvas list and renumbered to their list positions. With 3 existing
                // animations, pasted indexes 2 and 5 become 3 and 4, in that order.
                animations = animations.OrderBy(item => item.Index).ToList();
                foreach (var animationBase in animations)
                {
                    Course.CurrentPage.DesingerCanvas.AniManager.AnimationList.Add(animationBase);
                    animationBase.Index = Course.CurrentPage.DesingerCanvas.AniManager.AnimationList.IndexOf(animationBase);
                }
                if(newObjects.Count>0) Course.CurrentPage.DesingerCanvas.UndoRedo.InsertObjectforUndoRedo(newObjects);
                Course.CurrentPage.DesingerCanvas.SelectionService.ClearSelection();

                // Parent links are remapped only after every item has been created, so a child may
                // come before its parent in the XML.
                foreach (DesignerItem item in newItemList)
                {
                    if (item.ParentID != Guid.Empty)
                        item.ParentID = originalGuids[item.ParentID];
                }

                // Only items without a parent are added to the selection, after which BringToFront
                // is executed on the canvas.
                foreach (DesignerItem item in newItemList)
                {
                    if (item.ParentID == Guid.Empty)
                        Course.CurrentPage.DesingerCanvas.SelectionService.AddToSelection(item, true);
                }
                DesignerCanvas.BringToFront.Execute(null, Course.CurrentPage.DesingerCanvas);
                // int.Parse on the double's string form requires the offset to be a whole number,
                // which holds while XOffset is integral, since only 10 is added.
                Course.CurrentPage.DesingerCanvas.XOffset = int.Parse(offsetX.ToString());
                Course.CurrentPage.DesingerCanvas.YOffset = int.Parse(offsetY.ToString());

                // The clipboard is overwritten with the possibly rewritten root, so the next paste
                // of the same data starts from the rewritten text.
                System.Windows.Clipboard.SetData(DataFormats.Xaml, root.ToString());
            }
        }

        /// <summary>
        /// Returns the clipboard's XAML-format text parsed as an XElement. It returns null when
        /// that format is absent, when the text is null or empty, or when parsing fails, and a
        /// parse failure also shows a message box.
        /// </summary>
        public XElement LoadSerializedDataFromClipBoard()
        {
            if (System.Windows.Clipboard.ContainsData(DataFormats.Xaml))
            {
                string rawString = System.Windows.Clipboard.GetData(DataFormats.Xaml) as string;
                if (String.IsNullOrEmpty(rawString)) return null;
                try
                {
                    // DTDs are prohibited and no resolver is set, so the parser processes no DTD
                    // declarations and fetches no external resources; input containing a DTD
                    // throws and goes to the failure path.
                    var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    return XElement.Load(XmlReader.Create(new StringReader(rawString), settings));
                }
                catch (Exception)
                {
                    LocalMessageBoxShow.Show("系统提示", "粘贴失败，请重新操作！");
                }
            }
            // no valid content in the clipboard
            return null;
        }

        /// <summary>
        /// Builds a DesignerItem with the given id from one DesignerItem element. It copies flags
        /// and numbers, loads the arrangement and animation-name models from embedded XAML, shifts
        /// the position by the offsets, rebuilds the content control on the designer, reconnects
        /// file-control events and collects the item's animations into loadAnimationBases. Any
        /// exception is logged and the partly built item is still returned.
        /// </summary>
        public DesignerItem DeserializeDesignerItem(XElement itemXML, Guid id, double OffsetX, double OffsetY, DesignerCanvas designer, List<AnimationBase> loadAnimationBases)
        {
            var newItem = new DesignerItem(id);

            try
            {
                // Each child element read through .Value must exist; a missing one throws a
                // NullReferenceException, which the catch below turns into a log entry.
                newItem.ParentID = new Guid(itemXML.Element("ParentID").Value);
                newItem.IsGroup = bool.Parse(itemXML.Element("IsGroup").Value);
             
                newItem.IsEditing = bool.Parse(itemXML.Element("IsEditing").Value);
                newItem.IsSelected = bool.Parse(itemXML.Element("IsSelected").Value);
                newItem.IsDragConnectionOver = bool.Parse(itemXML.Element("IsDragConnectionOver").Value);
                newItem.Frame = int.Parse(itemXML.Element("Frame").Value);
                newItem.IsFixScale = bool.Parse(itemXML.Element("IsFixScale").Value);
                newItem.HideDecoratorAlways = bool.Parse(itemXML.Element("HideDecoratorAlways").Value);
                newItem.ShowDragDecorator = bool.Parse(itemXML.Element("ShowDragDecorator").Value);
                newItem.ShowDecorator = bool.Parse(itemXML.Element("ShowDecorator").Value);
                newItem.AllowedRotate = bool.Parse(itemXML.Element("AllowedRotate").Value);
                newItem.ShowCenterResizer = bool.Parse(itemXML.Element("ShowCenterResizer").Value);
                newItem.ShowCornerResizer = bool.Parse(itemXML.Element("ShowCornerResizer").Value);
                newItem.CanCopy = bool.Parse(itemXML.Element("CanCopy").Value);
                newItem.CanResizeHeight= bool.Parse(itemXML.Element("CanResizeHeight").Value);
                newItem.ChildTypeExtend = (DesignerItemType)Enum.Parse(typeof(DesignerItemType), itemXML.Element("ChildTypeExtend").Value);
                // Both models are stored as XAML strings and go through LoadModelXaml, which
                // checks the node types before loading.
                newItem.ItemArrangementModel = (ArrangementModel)LoadModelXaml(itemXML.Element("ItemArrangementModel").Value, typeof(ArrangementModel));
                newItem.ItemAnimationNameModel = (AnimationNameModel)LoadModelXaml(itemXML.Element("ItemAnimationNameModel").Value, typeof(AnimationNameModel));


                // Left and Top are parsed with the invariant culture, so a dot is the decimal
                // separator whatever the system locale. The paste offset is added, and the
                // resulting point also becomes OriginalPoint.
                newItem.ItemArrangementModel.LocationX = double.Parse(itemXML.Element("Left").Value, CultureInfo.InvariantCulture) + OffsetX;
                newItem.ItemArrangementModel.LocationY = double.Parse(itemXML.Element("Top").Value, CultureInfo.InvariantCulture) + OffsetY;
                newItem.OriginalPoint = new Point(newItem.ItemArrangementModel.LocationX, newItem.ItemArrangementModel.LocationY);

                // ElementBase items are never plate controls, and the first child of
                // DesignerItemControl is marked IsPlateControlCopy="true" before the control is
                // rebuilt from it. Other types read IsPlateControl from the XML.
                if (newItem.ChildTypeExtend == DesignerItemType.ElementBase )
                {
                    newItem.IsPlateControl = false;
                    ((itemXML.Element("DesignerItemControl").FirstNode) as XElement).SetAttributeValue("IsPlateControlCopy", "true");
                }
                else
                {
                    newItem.IsPlateControl = bool.Parse(itemXML.Element("IsPlateControl").Value);
                }
               
                // The item name is generated by the canvas for the item's type rather than copied
                // from the XML.
                newItem.ItemName = Course.CurrentPage.DesingerCanvas.GetAnimationName(newItem.ChildTypeExtend);

                SaveInstance = SaveAndLoad.SaveAndLoadInstance.GetInstance(Course);
                SaveInstance.CoursewareLoadInstance.GetBasicControl(designer, itemXML.Element("DesignerItemControl"),
                                                                    newItem, newItem.ChildTypeExtend.ToString(),
                                                                    false, false);
                // When GetBasicControl leaves no content, the item gets a message text instead of
                // being dropped.
                if(newItem.Content==null)
                    SaveInstance.CoursewareLoadInstance.SetMessageInItem(newItem,"学科工具不支持\n跨学科复制");

                //处理事件解除问题
                newItem.Deleted -= FileBase.item_Deleted;
                // Removing the handler before adding it keeps FileBase.item_Deleted attached
                // exactly once, even if it was already attached.
                newItem.Deleted += FileBase.item_Deleted;
                // Flash and PdfMaterial items are picked by their type tag and videos by their
                // content type. Each gets FileBase.InitEvent, and videos are also flagged
                // IsAddAudioByAddFile.
                if (newItem.ChildTypeExtend == DesignerItemType.Flash)
                {
                    var control = newItem.Content as TeacherAssistant.CoursewareEditor.BasicElements.FileControls.FlashDisplayer;
                    FileBase.InitEvent(control);
                }
                else if (newItem.ChildTypeExtend == DesignerItemType.PdfMaterial)
                {
                    var control = newItem.Content as PdfMaterialControl;
                    FileBase.InitEvent(control);
                }
                else if (newItem.Content is TeacherAssistant.CoursewareEditor.BasicElements.FileControls.VideoDisplayer)
                {
                    var control = newItem.Content as TeacherAssistant.CoursewareEditor.BasicElements.FileControls.VideoDisplayer;
                    control.IsAddAudioByAddFile = true;
                    FileBase.InitEvent(control);
                }

                // Each child of NewAnimations is deserialized into an AnimationBase that keeps its
                // saved Index for the later sort, is bound to the new item, and is added to the
                // caller's list rather than to the canvas.
                var temps = itemXML.Elements("NewAnimations");
                if (temps != null && temps.Count() > 0)
                {
                    var assinationsDom = temps.FirstOrDefault();
                    if (assinationsDom != null)
                        foreach (var item in assinationsDom.Elements())
                        {
                            AnimationBase animationbase = null;
                            animationbase = AnimationBase.DeserializeFromXml(item.ToString());

                            animationbase.Index = int.Parse(item.Element("Index").Value);
                            animationbase.UiControl = newItem;
                            loadAnimationBases.Add(animationbase);
                        }
                }
            }
            catch (Exception e)
            {
                Log.Error("Paste Control Error:" + e.Message.ToString());
            }
           
            return newItem;
        }

        /// <summary>
        /// Loads a model object from XAML in two passes. A XamlXmlReader with the WPF schema
        /// context first checks every StartObject node, then XamlReader.Load builds the object,
        /// which must be an instance of expectedType. Either check failing throws
        /// InvalidDataException, which DeserializeDesignerItem logs.
        /// </summary>
        private static object LoadModelXaml(string xaml, Type expectedType)
        {
            using (var reader = new System.Xaml.XamlXmlReader(new StringReader(xaml), System.Windows.Markup.XamlReader.GetWpfSchemaContext()))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != System.Xaml.XamlNodeType.StartObject) continue;
                    Type t = reader.Type == null ? null : reader.Type.UnderlyingType;
                    // Allowed node types are those from expectedType's assembly, primitives,
                    // enums, string and NullExtension. A node whose type cannot be resolved is
                    // rejected.
                    if (t == null || !(t.Assembly == expectedType.Assembly || t.IsPrimitive || t.IsEnum
                        || t == typeof(string) || t == typeof(System.Windows.Markup.NullExtension)))
                    {
                        throw new InvalidDataException("Unexpected type in model XAML.");
                    }
                }
            }
            object result = System.Windows.Markup.XamlReader.Load(System.Xml.XmlReader.Create(new StringReader(xaml)));
            if (!expectedType.IsInstanceOfType(result))
            {
                throw new InvalidDataException("Unexpected type in model XAML.");
            }
            return result;
        }
        #endregion



        /// <summary>
        /// Leaves full-screen playback for the control held in FullFlashPlayer, but only while
        /// FullPlayerVisiable is true. Flash and PDF controls run their view model's
        /// ExitFullScreenCommand with the control as parameter, and VideoFullScreen calls
        /// ExitFullScreen. Any other type, or null, leaves the state unchanged.
        /// </summary>
        private void ExitPlayModeCommandExecuted()
        {
            if (this.FullFlashPlayer != null && this.FullFlashPlayer is TeacherAssistant.CoursewareEditor.BasicElements.FileControls.FlashDisplayer)
            {
                FlashDisplayer flashdiplayer = this.FullFlashPlayer as FlashDisplayer;
                if (this.FullPlayerVisiable)
                {
                    flashdiplayer.VM.ExitFullScreenCommand.Execute(this.FullFlashPlayer);
                }
            }
            else if (this.FullFlashPlayer != null && this.FullFlashPlayer is TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View.PdfMaterialControl)
            {
                PdfMaterialControl pdfmaterial = this.FullFlashPlayer as PdfMaterialControl;
                if (this.FullPlayerVisiable)
                {
                    pdfmaterial.VM.ExitFullScreenCommand.Execute(this.FullFlashPlayer);
                }
            }
            if (this.FullFlashPlayer != null && this.FullFlashPlayer is TeacherAssistant.CoursewareEditor.BasicElements.FileControls.VideoFullScreen)
            {
                TeacherAssistant.CoursewareEditor.BasicElements.FileControls.VideoFullScreen videoFullScreen = this.FullFlashPlayer as TeacherAssistant.CoursewareEditor.BasicElements.FileControls.VideoFullScreen;
                if (this.FullPlayerVisiable && videoFullScreen != null)
                {
                    videoFullScreen.ExitFullScreen();
                }
            }
        }

        /// <summary>
        /// 全屏播放状态
        /// 是否在播放中。
        /// </summary>
        public bool FullPlayerVisiable
        {
            get { return this._fullPlayerVisiable; }
            set
            {
                this._fullPlayerVisiable = value;
                this.Notify(() => this.FullPlayerVisiable);
                // Each set also sets MainViewHide to the inverse value, so both notifications
                // fire.
                this.MainViewHide = !this._fullPlayerVisiable;
            }
        }


        /// <summary>
        /// 编辑视图窗口是否隐藏。 
        /// </summary>
        public bool MainViewHide
        {
            get
            {
                // The getter returns the inverse of _fullPlayerVisiable; setting this property
                // stores the value and raises its change notification.
                return !this._fullPlayerVisiable;
            }
            set
            {
                this._mainViewHide = value;
                this.Notify(() => this.MainViewHide);
            }
        }

        /// <summary>
        /// 获取或设置相应关联文件的控件
        /// </summary>
        public UserControl FullFlashPlayer
        {
            get
            {
                return this._fullFlashPlayer;
            }
            set
            {
                this._fullFlashPlayer = value;
                this.Notify(() => this.FullFlashPlayer);
            }
        }


        public Visibility ShowMath
        {
            get
            {
                // ShowMath is Visible for the subject IDs listed here and Collapsed for any other
                // value. ShowChn below is always its opposite, so exactly one of the two is
                // Visible. Neither raises a change notification.
                if (CoursewareEditorApp.SubjectID == "1" || CoursewareEditorApp.SubjectID == "4" || CoursewareEditorApp.SubjectID == "5")
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility ShowChn
        {
            get
            {
                if (ShowMath == Visibility.Visible) return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }


        /// <summary>
        /// 是否显示预览界面
        /// </summary>
        public bool PreviewControlVisiable
        {
            get { return this._previewControlVisiable; }
            set
            {
                this._previewControlVisiable = value;
                this.Notify(() => this.PreviewControlVisiable);
            }
        }

        /// <summary>
        /// 预览窗口
        /// </summary>
        public UserControl PreviewControl
        {
            get
            {
                return this._previewControl;
            }
            set
            {
                this._previewControl = value;
                this.Notify(() => this.PreviewControl);
            }
        }

        /// <summary>
        /// Reverses VideoFullScreen. obj must be a VideoDisplayer, because the cast result is used
        /// without a null check. RemoveViewForVlc runs first; then the editor's controls are
        /// restored, play mode is cleared, the saved bounds are written back and Topmost is turned
        /// off.
        /// </summary>
        public static void ExitVideoFullScreen(UserControl obj)
        {
            Trace.WriteLine("ExitVideoFullScreen Set Windows Size");
            VideoDisplayer vo = obj as VideoDisplayer;
            vo.RemoveViewForVlc();
            var main = CoursewareEditorApp.Editor;
            if (main != null)
            {
                main.AddAllControl();
                main.VM.FullPlayerVisiable = false;
                main.Top = tempTop;
                main.Left = tempLeft;
                main.Height = tempHeight;
                main.Width = tempWidth;
                main.Topmost = false;
            }
        }
        /// <summary>
        /// Puts the editor window into video full screen. Its controls are removed, obj becomes
        /// FullFlashPlayer and play mode is switched on, the current bounds are saved to the static
        /// fields, and the window is moved to 0,0 and sized to the primary screen. Saving must come
        /// before the resize, or the full-screen size would be restored on exit.
        /// </summary>
        public static void VideoFullScreen(UserControl obj)
        {
            var main = CoursewareEditorApp.Editor;
            if (main != null)
            {
                main.RemoveAllControl();
                // FullFlashPlayer is set before FullPlayerVisiable, so ExitPlayModeCommandExecuted
                // already finds the control once play mode is on.
                main.VM.FullFlashPlayer = obj;
                main.VM.FullPlayerVisiable = true;
                tempTop = main.Top;
                tempLeft = main.Left;
                tempHeight = main.Height;
                tempWidth = main.Width;
                main.Top = 0;
                main.Left = 0;
                main.Height = SystemParameters.PrimaryScreenHeight;
                main.Width = SystemParameters.PrimaryScreenWidth;
            }
        }
  
    }
}
