/*
 * Adds file-based elements to the current courseware page and prepares their property panel.
 * InitFileControl asks FileControlFactory for a control, optionally through a file dialog. It then
 * sizes the control by its DesignerItemType, wraps it in a DesignerItem on the page's
 * DesignerCanvas, attaches a FileModel and sets the resize, rotate and copy flags.
 * InitFileProperty later takes a selected DesignerItem and fills the three tabs of a
 * FilePropertyControl (arrangement, animation, new animation) from that item's models. InitEvent
 * and the static handlers send full-screen, load, reset and delete events from Flash, video and
 * PDF controls to the editor window or EditorWindowViewModel.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.ViewModel;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    /// <summary>
    /// Has only static members, so each handler is shared by every control subscribed to it, and
    /// subscribing the same handler twice would make it fire twice.
    /// </summary>
    public class FileBase
    {
        /// <summary>
        /// 初始化属性页面的文件属性
        /// </summary>
        /// <param name="item">设计组件</param>
        /// <param name="Course">课件</param>
        /// <returns>返回文件属性页面</returns>
        public static UserControl InitFileProperty(object item, Courseware Course)
        {
            // item must be a DesignerItem; any other object leaves DesignItem null and the next
            // line throws. The control can come from the cache already filled, so each tab's view
            // model is created only when missing and is then overwritten with this item's data.
            var DesignItem = item as DesignerItem;
            var userCtrl = PropertyControlCache.GetInstance(Course).GetControl(DesignItem.ChildTypeExtend, Course) as FilePropertyControl;

            TabControl tabControl = (userCtrl.Content as TabControl);

            // The tab layout is fixed: tab 0 is a ScrollViewer around the ArrangementControl, tab
            // 1 the AnimationControl and tab 2 the NewAnimationControl, and these index lookups
            // depend on that order.
            ArrangementControl arrangementCtrl = ((tabControl.Items[0] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
            arrangementCtrl.InitIntegerCourse(Course);
            if (!(arrangementCtrl.DataContext is ArrangementViewModel))
            {
                arrangementCtrl.DataContext = new ArrangementViewModel(Course);
            }
            ArrangementViewModel arrangementVM = arrangementCtrl.DataContext as ArrangementViewModel;
            // Points the panel at this item's arrangement model before the size limits are copied
            // into it below.
            arrangementVM.ArrangementModel = DesignItem.ItemArrangementModel;
            UserControl userControl = (DesignItem.Content as UserControl);

            // File-type items copy the min and max sizes of their content control. FilePlate
            // copies those of the property control itself. All other types leave the arrangement
            // model's limits as they were.
            switch (DesignItem.ChildTypeExtend)
            {
                case DesignerItemType.Audio:
                case DesignerItemType.Flash:
                case DesignerItemType.Screens:
                case DesignerItemType.Video:
                case DesignerItemType.Excel:
                case DesignerItemType.Word:
                case DesignerItemType.Archive:
                case DesignerItemType.PPT:
                    arrangementVM.ArrangementModel.ItemMaxWidth = userControl.MaxWidth;
                    arrangementVM.ArrangementModel.ItemMaxHeight = userControl.MaxHeight;
                    arrangementVM.ArrangementModel.ItemMinHeight = userControl.MinHeight;
                    arrangementVM.ArrangementModel.ItemMinWidth = userControl.MinWidth;
                    break;
                case DesignerItemType.FilePlate:
                    arrangementVM.ArrangementModel.ItemMaxWidth = userCtrl.MaxWidth;
                    arrangementVM.ArrangementModel.ItemMaxHeight = userCtrl.MaxHeight;
                    arrangementVM.ArrangementModel.ItemMinHeight = userCtrl.MinHeight;
                    arrangementVM.ArrangementModel.ItemMinWidth = userCtrl.MinWidth;
                    break;
                case DesignerItemType.MusicPlate:
                    break;
                case DesignerItemType.QrMuicPlate:
                    break;
                case DesignerItemType.ImgPlate:
                    break;
                case DesignerItemType.TextPlate:
                    break;
                case DesignerItemType.Resource:
                    break;
                case DesignerItemType.Material:
                    break;
                default:
                    break;
            }
            AnimationControl animationCtrl;
            AnimationViewModel animationVM;
            NewAnimationControl newAnimationCtrl;
            // There are three outcomes. Plate content and PDF material fill the animation tabs and
            // show tab 2. Other file controls do the same only when a FileModel can be found, and
            // also bind the panel to it. Otherwise the method returns null.
            if (((DesignItem.Content as UserControl).Content) is PlateFileControl)//平台组件
            {
                animationCtrl = (tabControl.Items[1] as TabItem).Content as AnimationControl;
                if (!(animationCtrl.DataContext is AnimationViewModel))
                {
                    animationCtrl.DataContext = new AnimationViewModel(Course);
                }
                animationVM = animationCtrl.DataContext as AnimationViewModel;
                animationVM.NameModel = DesignItem.ItemAnimationNameModel;
                animationVM.ItemName = DesignItem.ItemName;

                (tabControl.Items[2] as TabItem).Visibility = Visibility.Visible;
                newAnimationCtrl = (tabControl.Items[2] as TabItem).Content as NewAnimationControl;
                // Templates are loaded for this course first, then UpdateProperty refreshes the
                // tab; the same pair of calls ends every branch that returns the panel.
                newAnimationCtrl.VM.InitAnimationTemplate(Course);
                newAnimationCtrl.VM.UpdateProperty();
                return userCtrl;
            }
            else//资料型组件
            {
                // The PDF check looks at the item's content itself, while the plate check above
                // looks one level deeper, at the content's content.
                if (DesignItem.Content is PdfMaterialControl)
                {
                    animationCtrl = (tabControl.Items[1] as TabItem).Content as AnimationControl;
                    if (!(animationCtrl.DataContext is AnimationViewModel))
                    {
                        animationCtrl.DataContext = new AnimationViewModel(Course);
                    }
                    animationVM = animationCtrl.DataContext as AnimationViewModel;
                    animationVM.NameModel = DesignItem.ItemAnimationNameModel;
                    animationVM.ItemName = DesignItem.ItemName;

                    (tabControl.Items[2] as TabItem).Visibility = Visibility.Visible;
                    newAnimationCtrl = (tabControl.Items[2] as TabItem).Content as NewAnimationControl;
                    newAnimationCtrl.VM.InitAnimationTemplate(Course);
                    newAnimationCtrl.VM.UpdateProperty();
                    return userCtrl;
                }

                FileModel model = null;
                // Flash keeps its FileModel inside FlashDisplayerViewModel, where InitFileControl
                // puts it through player.VM.FileModel; other file controls hold the FileModel as
                // their DataContext.
                if (DesignItem.ChildTypeExtend == DesignerItemType.Flash)
                {
                    model = ((DesignItem.Content as Control).DataContext as FlashDisplayerViewModel).FileModel;
                }
                else
                {
                    model = (DesignItem.Content as Control).DataContext as FileModel;
                }
                // Without a FileModel, such as content that is not a Control or whose DataContext
                // is something else, the method falls through to return null and the caller gets
                // no panel.
                if (model != null)
                {
                    // Gives the model the same arrangement model the DesignerItem uses.
                    model.ArrangeVM = DesignItem.ItemArrangementModel;
                    animationCtrl = (tabControl.Items[1] as TabItem).Content as AnimationControl;
                    if (!(animationCtrl.DataContext is AnimationViewModel))
                    {
                        animationCtrl.DataContext = new AnimationViewModel(Course);
                    }

                    animationVM = animationCtrl.DataContext as AnimationViewModel;
                    animationVM.NameModel = DesignItem.ItemAnimationNameModel;
                    animationVM.ItemName = DesignItem.ItemName;

                    // Only this branch binds the panel itself to the file's model; the plate and
                    // PDF branches leave its DataContext as it was.
                    userCtrl.DataContext = model;
                    newAnimationCtrl = (tabControl.Items[2] as TabItem).Content as NewAnimationControl;
                    newAnimationCtrl.VM.InitAnimationTemplate(Course);
                    newAnimationCtrl.VM.UpdateProperty();
                    return userCtrl;
                }
            }
            return null;
        }

        /// <summary>
        /// 初始化属性页面的文件属性
        /// </summary>
        /// <returns></returns>
        public static UserControl InitFilePropertyCache()
        {
            // Creates an empty FilePropertyControl with no tab view models; InitFileProperty
            // creates them on first use.
            return new FilePropertyControl();
        }

        /// <summary>
        /// 初始化文件组件
        /// </summary>
        /// <param name="isNeedOpenFileDialog">是否需要打开文件选择框</param>
        /// <param name="filePath">文件路径</param>
        /// <param name="fileType">文件类型</param>
        public static void InitFileControl(Courseware Course, bool isNeedOpenFileDialog = true, string filePath = "", string fileType = "AllType")
        {
            // Pictures is only the starting value; GetFileControl receives the type, source path
            // and file name by ref and can overwrite them.
            DesignerItemType designerItemType = DesignerItemType.Pictures;
            string sourcePath = string.Empty;
            string fileName = string.Empty;

            // With no courseware, nothing is inserted and GetFileControl is never called.
            if (Course == null)
                return;

            // The Resources folder under the course root is passed to the factory; a null element
            // means nothing is inserted.
            UIElement element = FileControlFactory.GetFileControl(Course, ref designerItemType, ref sourcePath, ref fileName, Course.RootPath + "\\Resources", fileType, isNeedOpenFileDialog, filePath);

            if (element != null)
            {
                // Items go onto the current page's canvas, and the canvas is told the item type
                // before CreateDesignerItem is called below.
                DesignerCanvas designerCanvas = Course.CurrentPage.DesingerCanvas;
                if (designerCanvas == null)
                    return;

                designerCanvas.designerItemType = designerItemType;

                // Each branch logs the insert and sets the control's starting size. Flash and
                // video start at 720 by 540, the same 4:3 box that large pictures are fitted into.
                if (designerItemType == DesignerItemType.Flash || designerItemType == DesignerItemType.Video)
                {
                    if (designerItemType == DesignerItemType.Flash)
                    {
                        CommMethod.AddOperatorLog(OtherName.FlashInsert);
                    }

                    if (designerItemType == DesignerItemType.Video)
                    {
                        CommMethod.AddOperatorLog(OtherName.VideoInsert);
                    }

                    if (element is UserControl)
                    {
                        (element as UserControl).Width = 720;
                        (element as UserControl).Height = 540;
                    }
                }
                else if (designerItemType == DesignerItemType.Pictures)
                {
                    CommMethod.AddOperatorLog(OtherName.PictureInsert);
                    var size = FileControlFactory.GetImageSize(sourcePath);

                    // Pictures that fit inside 720 by 540 keep their own pixel size.
                    if (size.Width <= 720 && size.Height <= 540)
                    {
                        if (element is UserControl)
                        {
                            (element as UserControl).Width = size.Width;
                            (element as UserControl).Height = size.Height;
                        }
                    }
                    else
                    {
                        // Larger pictures are scaled to fit the box with their aspect ratio kept.
                        // A 1440 by 900 image has proportion 1.6, which is above 1024/768 (about
                        // 1.333), so it becomes 720 by 450. An 800 by 1200 image has about 0.667,
                        // so it becomes 360 by 540.
                        double proportion = (double)size.Width / (double)size.Height;
                        if (proportion > (double)1024 / (double)768)
                        {
                            if (element is UserControl)
                            {
                                (element as UserControl).Width = 720;
                                (element as UserControl).Height = 720 / proportion;
                            }
                        }
                        else
                        {
                            if (element is UserControl)
                            {
                                (element as UserControl).Width = 540 * proportion;
                                (element as UserControl).Height = 540;
                            }
                        }
                    }
                }
                else if (designerItemType == DesignerItemType.MusicPlate)
                {
                    // Music plates get a fixed 228 by 120 size, and resizing is turned off further
                    // down.
                    CommMethod.AddOperatorLog(OtherName.PlateInsert);
                    if (element is UserControl)
                    {
                        (element as UserControl).Width = 228;
                        (element as UserControl).Height = 120;
                    }
                }
                else if (designerItemType == DesignerItemType.Material)
                {
                    // Material items start at 115 by 125 and are logged as a document insert.
                    CommMethod.AddOperatorLog(OtherName.DociumInsert);
                    if (element is UserControl)
                    {
                        (element as UserControl).Width = 115;
                        (element as UserControl).Height = 125;
                    }
                }
                else if (designerItemType == DesignerItemType.Tudatu)
                {
                    // Tudatu items start at 1024 by 768 and log no insert.
                    if (element is UserControl)
                    {
                        (element as UserControl).Width = 1024;
                        (element as UserControl).Height = 768;
                    }
                }
                else if (designerItemType == DesignerItemType.ImgPlate)
                {
                    // Image plates start at 100 by 100 with no log, and the DesignerItem is fixed
                    // at this size further down.
                    if (element is UserControl)
                    {
                        (element as UserControl).Width = 100;
                        (element as UserControl).Height = 100;
                    }
                }
                else
                {
                    // Any other type starts at 250 by 222 and is logged as a document insert.
                    CommMethod.AddOperatorLog(OtherName.DociumInsert);
                    if (element is UserControl)
                    {
                        (element as UserControl).Width = 250;
                        (element as UserControl).Height = 222;
                    }
                }

                // If the canvas returns no item, the element gets no handlers and no model.
                DesignerItem designerItem = designerCanvas.CreateDesignerItem((FrameworkElement)element);
                if (designerItem == null)
                    return;
                // On deletion, item_Deleted releases Flash content.
                designerItem.Deleted += item_Deleted; //Delete Item
                // The display name is the file name plus the source's extension; for example,
                // fileName "lesson" with a source ending in .mp4 gives "lesson.mp4".
                FileModel model = new FileModel();
                model.ArrangeVM = designerItem.ItemArrangementModel;
                model.SourcePath = sourcePath;
                model.SourceName = fileName + Path.GetExtension(sourcePath);
                Control content = designerItem.Content as Control;

                if (content != null)
                {
                    // InitEvent removes each handler before adding it, so calling it again for the
                    // same control adds no duplicate.
                    InitEvent(content);
                    // Flash receives the model through its view model instead of its DataContext,
                    // which is where InitFileProperty reads it back.
                    if (content is FlashDisplayer)
                    {
                        FlashDisplayer player = content as FlashDisplayer;
                        player.VM.FileModel = model;
                    }
                    else
                    {
                        // Every non-Tudatu control takes the model as its DataContext. A Tudatu
                        // item gets it only when its content is a VideoDisplayer, and that branch
                        // also re-subscribes the video full-screen handlers.
                        if (designerItemType != DesignerItemType.Tudatu)
                        {
                            content.DataContext = model;
                        }
                        else if (content is VideoDisplayer)
                        {
                            content.DataContext = model;
                            var player = content as VideoDisplayer;
                            player.OnVideoFullScreen -= player_OnVideoFullScreen;
                            player.OnVideoFullScreen += player_OnVideoFullScreen;
                            player.OnExitVideoFullScreen -= player_OnExitVideoFullScreen;
                            player.OnExitVideoFullScreen += player_OnExitVideoFullScreen;
                            player.OnResetFileForVideoFullScreen -= player_OnResetFileForVideoFullScreen;
                            player.OnResetFileForVideoFullScreen += player_OnResetFileForVideoFullScreen;
                        }
                    }
                }

                // Links the element to its DesignerItem for this type; the per-type behaviour
                // flags follow.
                FileControlFactory.SetFileParent(element, designerItem, designerItemType);
                // Music and image plates are locked in size and rotation. Flash may be copied but
                // not rotated. Video and Tudatu cannot rotate. Other types keep the item's default
                // flags.
                if (designerItemType == DesignerItemType.MusicPlate)
                {
                    designerItem.CanResizeHeight = false;
                    designerItem.CanResizeWidth = false;
                    designerItem.AllowedRotate = false;
                }
                else if (designerItemType == DesignerItemType.Flash)
                {
                    designerItem.CanCopy = true;
                    designerItem.AllowedRotate = false;
                }
                else if (designerItemType == DesignerItemType.Video || designerItemType == DesignerItemType.Tudatu)
                {
                    designerItem.AllowedRotate = false;
                }
                else if (designerItemType == DesignerItemType.ImgPlate)
                {
                    designerItem.AllowedRotate = false;
                    designerItem.CanCopy = true;
                    designerItem.Height = 100;
                    designerItem.Width = 100;
                    designerItem.CanResizeHeight = false;
                    designerItem.CanResizeWidth = false;
                }
            }
        }
        /// <summary>
        /// Runs when a video control resets its file and re-subscribes its three video handlers;
        /// removing before adding leaves exactly one subscription each.
        /// </summary>
        public static void player_OnResetFileForVideoFullScreen(UserControl obj)
        {
            if (obj != null)
            {
                (obj as VideoDisplayer).OnExitVideoFullScreen -= player_OnExitVideoFullScreen;
                (obj as VideoDisplayer).OnExitVideoFullScreen += player_OnExitVideoFullScreen;
                (obj as VideoDisplayer).OnVideoFullScreen -= player_OnVideoFullScreen;
                (obj as VideoDisplayer).OnVideoFullScreen += player_OnVideoFullScreen;
                (obj as VideoDisplayer).OnResetFileForVideoFullScreen -= player_OnResetFileForVideoFullScreen;
                (obj as VideoDisplayer).OnResetFileForVideoFullScreen += player_OnResetFileForVideoFullScreen;
            }
        }
        /// <summary>
        /// The video control itself is passed to EditorWindowViewModel to leave full-screen.
        /// </summary>
        public static void player_OnExitVideoFullScreen(UserControl obj)
        {
            EditorWindowViewModel.ExitVideoFullScreen(obj);
        }        
        /// <summary>
        /// The video control itself is passed to EditorWindowViewModel to enter full-screen.
        /// </summary>
        public static void player_OnVideoFullScreen(UserControl obj)
        {
            EditorWindowViewModel.VideoFullScreen(obj);
        }
   
        public static void player_ResetFileEvent(object sender, EventArgs e)
        {
            // A player that resets its file has its handlers re-wired; a sender that is not a
            // Control passes null, which matches no branch in InitEvent.
            InitEvent(sender as Control);
        }
        /// <summary>
        /// Once a Flash player has loaded, its host gets the Children collection of the
        /// DesignerCanvas it sits on. Nothing happens if the player's content is not an
        /// IParentControl or no canvas is found.
        /// </summary>
        public static void player_FlashPlayerLoaded(object sender, EventArgs e)
        {
            FlashDisplayer flashDisplayer = sender as FlashDisplayer;
            if (flashDisplayer != null && flashDisplayer.Content is IParentControl)
            {
                DesignerCanvas designerCanvas = (flashDisplayer as IParentControl).ParentDesignerCanvas as DesignerCanvas;
                if (designerCanvas != null)
                {
                    flashDisplayer.Host.ParentChildren = designerCanvas.Children;
                }
            }
        }

        /// <summary>
        /// DesignerItem子项删除事件
        /// </summary>
        public static void item_Deleted(object sender, EventArgs e)
        {
            DesignerItem item = sender as DesignerItem;
            // Only Flash content is released on delete; other content types are left alone here.
            if (item.Content is FlashDisplayer)
            {
                IDeleteRelease child = item.Content as IDeleteRelease;
                child.ReleaseObject();
            }
        }
        //全屏播放
        public static void player_FullScreenBtnClick(object sender, EventArgs e)
        {
            // Walks the application's open windows and hands the player to the first EditorWindow;
            // if no editor window is open, the click does nothing.
            FlashDisplayer f = sender as FlashDisplayer;
            if (f != null)
            {
                var windows = System.Windows.Application.Current.Windows.GetEnumerator();
                while (windows.MoveNext())
                {
                    if (windows.Current != null && windows.Current is EditorWindow)
                    {
                        EditorWindow editor = windows.Current as EditorWindow;
                        editor.FlashPlayerFullScreen(f);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Every subscription is removed before it is added, so repeated calls for the same
        /// control, from InitFileControl or from a reset event, leave one handler per event.
        /// Controls are matched by type, and a null or unmatched control gets nothing.
        /// </summary>
        internal static void InitEvent(Control content)
        {
            if (content is FlashDisplayer)
            {
                FlashDisplayer player = content as FlashDisplayer;
                player.FullScreenBtnClick -= player_FullScreenBtnClick;
                player.FullScreenBtnClick += player_FullScreenBtnClick;
                player.FlashPlayerLoaded -= player_FlashPlayerLoaded;
                player.FlashPlayerLoaded += player_FlashPlayerLoaded;
                player.ResetFileEvent -= player_ResetFileEvent;
                player.ResetFileEvent += player_ResetFileEvent;
            }
            if (content is PdfMaterialControl)
            {
                PdfMaterialControl pdfCtrl = content as PdfMaterialControl;
                pdfCtrl.FullScreenBtnClick -= pdfCtrl_FullScreenBtnClick;
                pdfCtrl.FullScreenBtnClick += pdfCtrl_FullScreenBtnClick;
            }

            if (content is VideoDisplayer)
            {
                VideoDisplayer player = content as VideoDisplayer;
                player.OnVideoFullScreen -= player_OnVideoFullScreen;
                player.OnVideoFullScreen += player_OnVideoFullScreen;
                player.OnExitVideoFullScreen -= player_OnExitVideoFullScreen;
                player.OnExitVideoFullScreen += player_OnExitVideoFullScreen;
                player.OnResetFileForVideoFullScreen -= player_OnResetFileForVideoFullScreen;
                player.OnResetFileForVideoFullScreen += player_OnResetFileForVideoFullScreen;
            }
        }

        /// <summary>
        /// pdfMaterial全屏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void pdfCtrl_FullScreenBtnClick(object sender, EventArgs e)
        {
            // Uses the same window search as player_FullScreenBtnClick but calls
            // PdfControlFullScreen.
            PdfMaterialControl p = sender as PdfMaterialControl;
            if (p != null)
            {
                var windows = System.Windows.Application.Current.Windows.GetEnumerator();
                while (windows.MoveNext())
                {
                    if (windows.Current != null && windows.Current is EditorWindow)
                    {
                        EditorWindow editor = windows.Current as EditorWindow;
                        editor.PdfControlFullScreen(p);
                        break;
                    }
                }
            }
        }
    }
}
