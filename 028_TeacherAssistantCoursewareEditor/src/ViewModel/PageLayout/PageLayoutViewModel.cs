/*
 * Backs a page-layout panel for the courseware's current page: it picks a fill type (color or
 * image), an entrance animation name, and lets the user import a background image. The designer
 * canvas is looked up through the courseware on every access, so every read and write goes to
 * whichever page is current at that moment. The constructor must run in its order: the layout
 * model is seeded from the canvas background before the canvas is bound to it, and the stored
 * animation and fill type are read back last. Image import copies the file into the courseware's
 * Resources folder, updates the page and pushes an undo action.
 */
using Microsoft.Win32;
using System.IO;
using System.Collections.Generic;
using System.Windows.Ink;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.PageLayout;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements;
using System.Windows;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.Core;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.SaveAndLoad;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using System.Linq;
using System.Text.RegularExpressions;
using System;
using TeacherAssistant.CoursewareEditor.UIBaseLib.BusyLoadControl;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.PageLayout
{
    public class PageLayoutViewModel : ObservableObject
    {
        /// <summary>
        /// Resolved from the courseware's current page on each use rather than cached, and null
        /// when no courseware is set.
        /// </summary>
        private DesignerCanvas _currentDesignerCanvas
        {
            get
            {
                if (_courseware != null)
                    return _courseware.CurrentPage.DesingerCanvas;
                else
                    return null;
            }
        }

        private string _showUpName = "无";
        private string _fillType = "颜色填充";
        private bool _isBackgroundChanged;
        public bool IsBackgroundChanged 
        {
            get { return _isBackgroundChanged; }
            set {
                _isBackgroundChanged = value;
                Notify("IsBackgroundChanged");
            }
        }
        public DelegateCommand<string> pageBackgroundSelected { get; private set; }
        public DelegateCommand<UserControl> loadImage { get; private set; }

        private Courseware _courseware;
        List<string> _lstAnimationType;
        public List<string> LstAnimationType
        {
            get
            {
                if (_lstAnimationType == null)
                {
                    _lstAnimationType = new List<string>();
                }
                return _lstAnimationType;
            }
            set
            {
                _lstAnimationType = value;
                this.Notify("LstAnimationType");
            }
        }

        private PageLayoutModel _layoutModel;
        public PageLayoutModel LayoutModel
        {
            get
            {
                return _layoutModel;
            }
            set
            {
                _layoutModel = value;
                Notify("LayoutModel");
            }
        }
        
        /// <summary>
        /// 出现动画
        /// </summary>
        public string ShowUpName
        {
            get { return _showUpName; }
            set
            {
                this._showUpName = value;
                // Writes straight through to the canvas, so the choice is stored per page; the
                // constructor reads the canvas value back through this setter.
                this._currentDesignerCanvas.AnimationName = value;
                Notify("ShowUpName");
            }
        }        

        /// <summary>  
        /// 背景填充类型  
        /// </summary>  
        public string FillType
        {
            get { return _fillType; }
            set
            {
                this._fillType = value;
                // The panel visibility is switched before the value is stored on the canvas; a
                // value matching neither fill string leaves both panels as they were.
                this.PageBackgroundSelected(value);
                this._currentDesignerCanvas.FillBrushType = value;
                Notify("FillType");
            }
        }


        public DelegateCommand<object> PreviewAnimationCommand { get; set; }
        public PageLayoutViewModel(Courseware course)
        {
            _courseware = course;
            IsBackgroundChanged = course.CurrentPage.IsChangedBackground;
            this.pageBackgroundSelected = new DelegateCommand<string>((p) =>
            {
                this.PageBackgroundSelected(p);
            });

            this.loadImage = new DelegateCommand<UserControl>((w) =>
            {
                this.LoadImage();
            });

            // Seeding FillBrush with the canvas's existing Background means the binding made in
            // SetBinding reapplies the same brush instead of clearing it.
            this.LayoutModel = new PageLayoutModel { FillBrush = _currentDesignerCanvas.Background };
            this.PageBackgroundSource.Add("颜色填充");
            this.PageBackgroundSource.Add("图片填充");
            SetBinding();

            // The animation names are listed before ShowUpName is assigned so the list already
            // holds the value being selected.
            LstAnimationType.Add("无"); LstAnimationType.Add("淡入"); LstAnimationType.Add("缩放");

            ShowUpName = _currentDesignerCanvas.AnimationName;
            PreviewAnimationCommand = new DelegateCommand<object>(PreviewAnimation);
            
            // Assigned last so the color or image panel matches the fill type saved on the canvas.
            FillType = _currentDesignerCanvas.FillBrushType;

        }
        private void PreviewAnimation(object obj) {
            _currentDesignerCanvas.AnimationService.PageAnimationBegin(ShowUpName, _currentDesignerCanvas, _currentDesignerCanvas.ActualWidth, _currentDesignerCanvas.ActualHeight);
        }

        private void LoadImage()
        {
            LoadImageFromLocal();
            // Runs even when the dialog is cancelled, so the image panel is shown either way.
            this.ImageBackgroundVisiable = System.Windows.Visibility.Visible;
        }
        void LoadImageFromLocal()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "打开文件";
            dlg.Filter = "图片文件|*.jpg;*.png;*.gif;*.bmp";
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = false;
            dlg.InitialDirectory = @"c:\";
            dlg.Multiselect = false;
            if (dlg.ShowDialog() == true)
            {
                string path = dlg.FileName;

                //目标文件
                //文件名 
                string FileName = "";
                string FileLocalPath = "";
                string FileSuffix = "";

                FileName = Path.GetFileNameWithoutExtension(path);
                FileSuffix = Path.GetExtension(path);

                string uri = "";
                try
                {
                    // BackgroundImages maps an original file path to its copy under Resources, so
                    // choosing the same source file again reuses the existing copy instead of
                    // copying it a second time.
                    if (_courseware.CoursewareStaticList.BackgroundImages.Count(x => x.Key == path) == 0)
                    {
                        // Each run of characters other than ASCII letters, digits, the listed CJK
                        // range and space becomes one underscore, then the name is cut to 30
                        // characters; for example "my photo (1)" becomes "my photo _1_".
                        FileName = Regex.Replace(FileName, "[^a-zA-Z0-9一-\u9fff ]+", "_");
                        if (FileName.Length > 30)
                        {
                            FileName = FileName.Remove(30);
                        }
                        FileLocalPath = Path.Combine(_courseware.RootPath, "Resources");

                        //检验是否同名，如果同名，在文件名后加序号
                        if (File.Exists(Path.Combine(FileLocalPath, FileName + FileSuffix)))
                        {
                            int i = 1;
                            // Tries name1, name2, … until a free name is found; with "a.png" and
                            // "a1.png" already present, the copy is saved as "a2.png".
                            while (File.Exists(Path.Combine(FileLocalPath, FileName + i.ToString() + FileSuffix)))
                            {
                                i++;
                            }
                            FileName += i.ToString();
                        }
                        uri = Path.Combine(FileLocalPath, FileName + FileSuffix);

                        var bw = new BusyLoadWindow(_courseware.EditorWindow.Top, _courseware.EditorWindow.Left, _courseware.EditorWindow.Width, _courseware.EditorWindow.Height, "插入文件中，请稍候...");

                        FileInfo fileInfo = new FileInfo(path);
                        long size = fileInfo.Length;
                        // The busy window is only shown for files over 100,000,000 bytes; smaller
                        // copies run without it.
                        if (size > 100000000)//100M
                        {
                            bw.Show();
                        }
                        System.IO.File.Copy(path, uri, true);
                        bw.Close();
                        _courseware.CoursewareStaticList.BackgroundImages.Add(path, uri);
                    }
                    else
                    {
                        uri = _courseware.CoursewareStaticList.BackgroundImages.FirstOrDefault(x => x.Key == path).Value;
                    }
                }
                catch (Exception dsd)
                {
                    // Any failure during naming or copying shows the message and returns before
                    // the page is touched, so no undo action is recorded.
                    UIBaseLib.LocalMessageBoxShow.Show("", dsd.Message);
                    return;
                }
                // Created while the page still holds its previous background, before the
                // assignments below change it.
                var dif = new ChangePageBackground(_courseware.CurrentPage);

                _courseware.CurrentPage.BackgroundImagePath = uri;
                _courseware.CurrentPage.IsBKChangeWithThemeChange = false;
                _courseware.CurrentPage.BackgroundImagePathBig = "";
                _courseware.CurrentPage.IsChangedBackground = true;
                IsBackgroundChanged = true;
                dif.NewBackgroundType = ChangePageType.Image;
                dif.NewImagePath = uri;
                dif.ResetBackgroundMethod = this.ResetBackgroundMethod;
                _courseware.UndoRedo.PushActionUndoActionList(dif);
            }
        

        }
        /// <summary>
        /// Assigned from outside this class and handed to each background undo action; it stays
        /// null unless a caller sets it.
        /// </summary>
        public System.Action<CoursePage> ResetBackgroundMethod;
        /// <summary>  
        /// 填充页面背景颜色  
        /// </summary>  
        /// <param name="p"></param>  
        private void PageBackgroundSelected(string p)
        {
            // Only the two entries added to PageBackgroundSource are handled; any other string
            // leaves visibility unchanged.
            switch (p)
            {
                case "颜色填充":
                    {
                        this.ImageBackgroundVisiable = System.Windows.Visibility.Collapsed;
                        this.ColorBackgroundVisiable = System.Windows.Visibility.Visible;
                    }; break;
                case "图片填充": this.ImageBackgroundVisiable = System.Windows.Visibility.Visible;
                    this.ColorBackgroundVisiable = System.Windows.Visibility.Collapsed;
                    break;
                default: break;
            }
        }

        #region Properties

        private List<string> pageBackgroundSource = new List<string>();

        public List<string> PageBackgroundSource
        {
            get { return pageBackgroundSource; }
            // Replacing the list does not raise a change notification.
            set { pageBackgroundSource = value; }
        }

        private Visibility imageBackgroundVisiable = Visibility.Collapsed;

        public Visibility ImageBackgroundVisiable
        {
            get { return imageBackgroundVisiable; }
            set
            {
                imageBackgroundVisiable = value;
                this.Notify("ImageBackgroundVisiable");
            }
        }
        private Visibility colorBackgroundVisiable = Visibility.Collapsed;

        public Visibility ColorBackgroundVisiable
        {
            get { return colorBackgroundVisiable; }
            set
            {
                colorBackgroundVisiable = value;
                this.Notify("ColorBackgroundVisiable");
            }
        }

        /// <summary>
        /// The binding keeps this LayoutModel instance as its source, so assigning a new
        /// LayoutModel later does not rebind the canvas background unless this method runs again.
        /// </summary>
        public void SetBinding() {

            Binding bind = new Binding();
            bind.Source = this.LayoutModel;
            bind.Path = new PropertyPath("FillBrush");
            this._currentDesignerCanvas.SetBinding(Panel.BackgroundProperty, bind);
        }

        #endregion
    }
}
