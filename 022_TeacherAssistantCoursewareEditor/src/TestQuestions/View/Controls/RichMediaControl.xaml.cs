/*
 * Shows one image, audio or video file inside a test question and lets the user pick, replace or
 * delete it while the question is being edited. On Loaded the control sorts Source into mediaType
 * by its extension, then builds a matching player control in mediaGrid that points at the file's
 * copy in the test-questions folder. A newly picked file first goes through AddElement(string),
 * which copies it into that folder once per original path and records it in the courseware's
 * TestQuestionsResource map; AddMedia then builds the child. The mediaType field is the state
 * AddMedia switches on, so it must be set before AddMedia runs. IsEdited gates the context menu,
 * hover border, key handling and file picking, and is bound into each child's IsEnabledEx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Interop;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using System.IO;
using System.Diagnostics;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Text.RegularExpressions;
using TeacherAssistant.CoursewareEditor.UIBaseLib.BusyLoadControl;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    public partial class RichMediaControl : UserControl
    {
        /// <summary>
        /// Makes the Loaded work run only once per instance; Unloaded does not reset this flag, so
        /// a control that is loaded again keeps the child it already built.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// 得到所在的课件容器
        /// </summary>
        private Courseware _course;
        /// <summary>
        /// Resolved lazily on first read and then cached; if no question host is found, null is
        /// returned and the lookup is repeated on the next read because _course stays null.
        /// </summary>
        public Courseware Course
        {
            get
            {
                if (_course == null)
                {
                    _course = GetParentCourse(this);
                }
                return _course;
            }
        }

        /// <summary>
        /// 向上找到父级课件（该控件已在课件之内）
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public Courseware GetParentCourse(FrameworkElement element)
        {
            // Walks up the visual tree until it reaches one of the eight question host types or
            // runs out of parents; the loop body is empty because all the work is in the condition
            // and step, and if element is itself a host no step is taken.
            for (; element != null && (!(element is LineItemControl) && !(element is SingleChoiceControl) && !(element is MultipleChoiceControl) && !(element is JudgementControl) && !(element is TeachingTemplate.View.SortQuestionControl) && !(element is TeachingTemplate.View.ClozeTest) && !(element is TeachingTemplate.View.ObjectiveFillTest) && !(element is TeachingTemplate.View.FillTest)); element = VisualTreeHelper.GetParent(element) as FrameworkElement)
            {
            }
            // If the walk ended at null, no branch below matches and null is returned.
            Courseware course = null;
            if (element is LineItemControl)
            {
                course = (element as LineItemControl).Course;
            }
            else if (element is SingleChoiceControl)
            {
                course = (element as SingleChoiceControl).Course;
            }
            else if (element is MultipleChoiceControl)
            {
                course = (element as MultipleChoiceControl).Course;
            }
            else if (element is JudgementControl)
            {
                course = (element as JudgementControl).Course;
            }
            else if (element is TeachingTemplate.View.SortQuestionControl)
            {
                course = (element as TeachingTemplate.View.SortQuestionControl).Course;
            }
            else if (element is TeachingTemplate.View.ClozeTest)
            {
                // The cloze, objective fill and fill hosts give the courseware through the view
                // model in their DataContext, not through a property on the view.
                TeachingTemplate.ViewModel.ClozeTestViewModel vm = element.DataContext as TeachingTemplate.ViewModel.ClozeTestViewModel;
                course = vm.Course;
            }
            else if (element is TeachingTemplate.View.ObjectiveFillTest)
            {
                TeachingTemplate.ViewModel.ObjectiveFillTestViewMoel vm = element.DataContext as TeachingTemplate.ViewModel.ObjectiveFillTestViewMoel;
                course = vm.Course;
            }
            else if (element is TeachingTemplate.View.FillTest)
            {
                TeachingTemplate.ViewModel.FillTestViewMoel vm = element.DataContext as TeachingTemplate.ViewModel.FillTestViewMoel;
                course = vm.Course;
            }
            return course;
        }

        /// <summary>
        /// Holds "Image", "Audio", "Video" or empty for none; set from the extension in Loaded or
        /// from the picker's type in SelectFile, and read by AddMedia to decide which child to
        /// build.
        /// </summary>
        private string mediaType = "";

        public RichMediaControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(RichMediaControl_Loaded);
            this.Unloaded += new RoutedEventHandler(RichMediaControl_Unloaded);
            this.MouseEnter += new MouseEventHandler(layoutGrid_MouseEnter);
            this.MouseLeave += new MouseEventHandler(layoutGrid_MouseLeave);
            this.ContextMenuOpening += new ContextMenuEventHandler(RichMediaControl_ContextMenuOpening);
        }

        /// <summary>
        /// Marking the event handled stops the menu from opening, so the delete menu can only be
        /// used in edit mode.
        /// </summary>
        void RichMediaControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!IsEdited)
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Builds a single-item menu whose item calls DeleteItemFile; a fresh menu is created each
        /// time one is attached.
        /// </summary>
        private ContextMenu CreateContextMune()
        {
            ContextMenu mnu = new ContextMenu();
            MenuItem delete = new MenuItem();
            delete.Padding = new Thickness(8, 4, 0, 0);
            delete.Click += new RoutedEventHandler(MenuItem_Delete_Click);
            delete.Header = "删除文件";
            Image deleteImg = new Image();
            deleteImg.Width = 16;
            deleteImg.Source = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Core;component/Images/Delete.png", UriKind.RelativeOrAbsolute));
            delete.Icon = deleteImg;
            mnu.Items.Add(delete);
            return mnu;
        }

        /// <summary>
        /// Restores the normal border when the pointer leaves; in view mode the border is left
        /// unchanged.
        /// </summary>
        void layoutGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsEdited)
            {
                rectangle.Stroke = BorderStroke;
            }
        }

        void layoutGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Uses the application-wide "Color4" brush and falls back to an opaque blue (39, 139,
            // 220) when that resource is missing or is not a SolidColorBrush.
            SolidColorBrush backgroundBrush = Application.Current.TryFindResource("Color4") as SolidColorBrush ?? new SolidColorBrush(Color.FromArgb(255, 39, 139, 220));
            if (IsEdited)
            {
                rectangle.Stroke = backgroundBrush;
            }
        }

        private void RichMediaControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoaded)
                return;
            isLoaded = true;
            // An empty Source hides the whole layout unless the control is being edited, so an
            // empty slot appears only as an editable placeholder.
            if (string.IsNullOrEmpty(this.Source))
            {
                if (!IsEdited)
                {
                    layoutGrid.Visibility = Visibility.Hidden;
                }
                return;//路径为空显示为空白
            }
            // Source can hold a marker text instead of a path; the text before the '@' is shown in
            // place of media and no player is built.
            if (Source.Contains("源文件不存在@30415586-2a06-4afd-b2e5-ae5258b36fa0"))
            {
                SetMessage("源文件不存在");
                return;
            }
            if (Source.Contains("文件复制失败@30415586-2a06-4afd-b2e5-ae5258b36fa0"))
            {
                SetMessage("文件复制失败");
                return;
            }

            // Lower-casing makes the match case-insensitive, e.g. "Photo.JPG" gives ".jpg" and so
            // "Image"; an extension not listed leaves mediaType unchanged, which on a first load
            // is empty, and AddMedia then adds nothing.
            string extension = Path.GetExtension(this.Source).ToLower(); 
            if (extension == ".png" || extension == ".jpg" || extension == ".bmp" || extension == ".gif")
            {
                mediaType = "Image";
            }
            else if (extension == ".mp3" || extension == ".wav" || extension == ".wma")
            {
                mediaType = "Audio";
            }
            else if (extension == ".wmv" || extension == ".avi" || extension == ".mp4" || extension == ".mkv" || extension == ".rmvb" || extension == ".mpg" || extension == ".3gp" || extension == ".mov" || extension == ".flv")
            {
                mediaType = "Video";
            }
            // The delete menu is attached only when the host question is not presenting; during a
            // presentation any menu is removed.
            if (!CheckIsPresent())
            {
                this.ContextMenu = CreateContextMune();       
            }
            else
            {
                this.ContextMenu = null;
            }
            // AddElement() rebuilds the path as the test-questions folder plus the file name of
            // Source, so "C:\x\a.png" resolves to that folder's "a.png".
            AddElement();
        }

        /// <summary>
        /// The message grid is focusable and wired to the same key and click handlers as a media
        /// child, so pressing Delete in edit mode can clear it.
        /// </summary>
        private void SetMessage(string message)
        {
            TextBlock text = new TextBlock();
            text.VerticalAlignment = VerticalAlignment.Center;
            text.HorizontalAlignment = HorizontalAlignment.Center;
            text.TextAlignment = TextAlignment.Center;
            text.FontSize = 14;
            text.Text = message;
            Grid showGrid = new Grid();
            showGrid.Children.Add(text);
            showGrid.Background = Brushes.White;
            showGrid.KeyDown += new KeyEventHandler(RichMediaControl_KeyDown);
            showGrid.Focusable = true;
            showGrid.MouseLeftButtonUp += new MouseButtonEventHandler(RichMediaControl_MouseLeftButtonUp);
            mediaGrid.Children.Add(showGrid);
        }

        /// <summary>
        /// Clears only mediaType; existing children and isLoaded are kept.
        /// </summary>
        private void RichMediaControl_Unloaded(object sender, RoutedEventArgs e)
        {
            mediaType = "";
        }

        private void AddElement()
        {
            string testQuestionFileName = Path.GetFileNameWithoutExtension(Source);
            string testQuestionFileType = Path.GetExtension(Source);
            string toAddPath = RootPathConfig.GetTestQuestionsPath() + testQuestionFileName + testQuestionFileType;
            AddMedia(toAddPath);
        }

        private void AddElement(string path)
        {
            // Does nothing unless a media type is set and the chosen file exists on disk.
            if (!string.IsNullOrEmpty(mediaType) && File.Exists(path))
            {
                string selectFile = path;
                string fileName = Path.GetFileNameWithoutExtension(selectFile);
                string extension = Path.GetExtension(selectFile);
                try
                {
                    // The map is keyed by the original path, so picking the same source file again
                    // reuses its earlier copy instead of copying a second time.
                    if (!Course.CoursewareStaticList.TestQuestionsResource.Keys.Contains(path))
                    {
                        string toAddFileFolder = RootPathConfig.GetTestQuestionsPath();
                        // Each run of characters other than ASCII letters, digits, CJK ideographs
                        // and spaces becomes one underscore, e.g. "my-photo(1)" gives
                        // "my_photo_1_"; the name is then cut to 30 characters.
                        fileName = Regex.Replace(fileName, @"[^a-zA-Z0-9\u4e00-\u9fff ]+", "_");
                        if (fileName.Length > 30)
                        {
                            fileName = fileName.Remove(30);
                        }
                        // On a name clash the smallest unused number from 1 is appended, e.g. with
                        // "a.png" and "a1.png" already present the copy becomes "a2.png".
                        if (File.Exists(toAddFileFolder + fileName + extension))
                        {
                            int i = 1;
                            while (File.Exists(toAddFileFolder + fileName + i + extension))
                            {
                                i++;
                            }
                            fileName += i;
                        }
                        // A busy window is created for every copy but only shown for files over
                        // 100,000,000 bytes; it is closed once the copy returns.
                        BusyLoadWindow b = new BusyLoadWindow(Course.EditorWindow.Top, Course.EditorWindow.Left, Course.EditorWindow.Width, Course.EditorWindow.Height, "插入文件中，请稍候...");
                        FileInfo source = new FileInfo(path);
                        long size = source.Length;
                        if (size > 100000000)
                        {
                            b.Show();
                        }
                        // Copies without overwriting, which the numbering above relies on to avoid
                        // a clash.
                        File.Copy(selectFile, toAddFileFolder + fileName + extension, false);
                        b.Close();
                        Course.CoursewareStaticList.TestQuestionsResource.Add(path, toAddFileFolder + fileName + extension);
                    }
                    // Source is switched to the copied path; if anything above throws, the error
                    // is logged and AddMedia still runs with whatever Source holds at that point.
                    Source = Course.CoursewareStaticList.TestQuestionsResource[path];
                }
                catch (Exception ex)
                {
                    Log.Debug(ex.ToString());
                }
                AddMedia(Source);               
            }
        }

        /// <summary>
        /// One binding to this control's IsEdited, created on first use and shared by every child,
        /// so toggling IsEdited flows into each child's IsEnabledEx.
        /// </summary>
        private Binding binding;
        /// <summary>
        /// Adds a new child to mediaGrid without removing earlier ones; a mediaType outside the
        /// three cases adds nothing.
        /// </summary>
        private void AddMedia(string path)
        {
            if (binding == null)
            {
                binding = new Binding("IsEdited");
                binding.Source = this;
            }
            switch (mediaType)
            {
                case "Image":         //添加图片
                    ImageControl iControl = new ImageControl() { Source = path, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Focusable = true };
                    iControl.KeyDown += new KeyEventHandler(RichMediaControl_KeyDown);
                    iControl.MouseLeftButtonUp += new MouseButtonEventHandler(RichMediaControl_MouseLeftButtonUp);
                    mediaGrid.Children.Add(iControl);
                    // A left press on the image goes to ac_MouseDownMain, which reopens the image
                    // picker in edit mode.
                    iControl.MouseLeftButtonDown += new MouseButtonEventHandler(ac_MouseDownMain);
                    BindingOperations.SetBinding(iControl, ImageControl.IsEnabledExProperty, binding);
                    // Applies the current edit state at once, in addition to the binding set just
                    // above.
                    iControl.SetIsEnabled(IsEdited);
                    break;
                case "Audio":         //添加音频
                    // Before a new audio child is added, the first existing child, if it is an
                    // AudioControl, has ReleaseObject called on it.
                    if (mediaGrid.Children.Count > 0)
                    {
                        AudioControl ac = mediaGrid.Children[0] as AudioControl;
                        if (ac != null)
                        {
                            ac.ReleaseObject();
                        }
                    }
                    AudioControl aControl = new AudioControl(Course) { Source = path, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Focusable = true };
                    aControl.KeyDown += new KeyEventHandler(RichMediaControl_KeyDown);
                    aControl.MouseLeftButtonUp += new MouseButtonEventHandler(RichMediaControl_MouseLeftButtonUp);
                    mediaGrid.Children.Add(aControl);
                    // Audio and video children are registered with the nearest IQuestionsMedia
                    // ancestor; DeleteItemFile later removes them from its MediaList.
                    IQuestionsMedia iQuestionsMedia = Utils.FindVisualParent<IQuestionsMedia>(this);
                    if (iQuestionsMedia != null)
                    {
                        iQuestionsMedia.AddMedia(aControl);
                    }
                    aControl.MouseDownMain += new MouseButtonEventHandler(ac_MouseDownMain);
                    BindingOperations.SetBinding(aControl, AudioControl.IsEnabledExProperty, binding);
                    aControl.SetIsEnabled(IsEdited);
                    break;
                case "Video":
                    //添加视频
                    VideoControl vControl = new VideoControl(Course) { Source = path, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Focusable = true };
                    vControl.KeyDown += new KeyEventHandler(RichMediaControl_KeyDown);
                    vControl.MouseLeftButtonUp += new MouseButtonEventHandler(RichMediaControl_MouseLeftButtonUp);
                    mediaGrid.Children.Add(vControl);
                    IQuestionsMedia iQuestionsMedia2 = Utils.FindVisualParent<IQuestionsMedia>(this);
                    if (iQuestionsMedia2 != null)
                    {
                        iQuestionsMedia2.AddMedia(vControl);
                    }
                    vControl.MouseDownMain += new MouseButtonEventHandler(ac_MouseDownMain);
                    BindingOperations.SetBinding(vControl, VideoControl.IsEnabledExProperty, binding);
                    vControl.SetIsEnabled(IsEdited);
                    break;
            }
        }

        /// <summary>
        /// Ignored outside edit mode; an ImageControl sender reopens the image picker, an Image
        /// sender uses its Tag as the media type, and any other sender does nothing here.
        /// </summary>
        void ac_MouseDownMain(object sender, MouseButtonEventArgs e)
        {
            if (!IsEdited)
            {
                return;
            }
            if (sender is ImageControl)
            {
                SelectFile("Image");
            }
            else if (sender is System.Windows.Controls.Image)
            {
                string fileType = (sender as System.Windows.Controls.Image).Tag.ToString();
                SelectFile(fileType);
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Takes the media type from the clicked Image's Tag; unlike ac_MouseDownMain it does
            // not check IsEdited.
            System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
            SelectFile(img.Tag.ToString());
        }

        private void SelectFile(string type)
        {
            // Set first so both the dialog filter below and the later AddMedia call use the chosen
            // type.
            mediaType = type;
            //打开文件
            Microsoft.Win32.OpenFileDialog fileDlg = new Microsoft.Win32.OpenFileDialog();//新建文件打开对话框
            fileDlg.Multiselect = false;//设置不允许多文件选择
            fileDlg.FileName = "";//默认文件名 
            fileDlg.DefaultExt = ".*";//默认文件拓展名
            if (mediaType == "Image")
            {
                fileDlg.Filter = "图片文件|*.png;*.jpg;*.bmp;*.gif;";
            }
            else if (mediaType == "Audio")
            {
                fileDlg.Filter = "音频文件|*.mp3;*.wav;*.wma;";
            }
            else if (mediaType == "Video")
            {
                fileDlg.Filter = "视频文件|*.wmv;*.avi;*.mp4;*.mkv;*.mpg;*.3gp;*.flv;*.mov;*.rmvb";
            }
            // On OK, Source briefly holds the raw chosen path, AddElement then replaces it with
            // the copy's path, and the delete menu is attached; Utils.SetDataBaseDir runs whether
            // or not a file was chosen.
            if (fileDlg.ShowDialog() == true)
            {
                this.Source = fileDlg.FileName;
                this.AddElement(Source);
                this.ContextMenu = CreateContextMune();
            }
            Utils.SetDataBaseDir();
        }

        /// <summary>
        /// 检查所在试题是否处于演示状态
        /// </summary>
        private bool CheckIsPresent()
        {
            // Ancestors are checked in a fixed order and the first host type found decides; with
            // none found the result is false.
            bool isPresent = false;
            if (Utils.FindVisualParent<SingleChoiceControl>(this) != null)
            {
                isPresent = Utils.FindVisualParent<SingleChoiceControl>(this).IsPresent;
            }
            else if (Utils.FindVisualParent<MultipleChoiceControl>(this) != null)
            {
                isPresent = Utils.FindVisualParent<MultipleChoiceControl>(this).IsPresent;
            }
            else if (Utils.FindVisualParent<LineItemControl>(this) != null)
            {
                isPresent = Utils.FindVisualParent<LineItemControl>(this).IsPresent;
            }
            else if (Utils.FindVisualParent<JudgementControl>(this) != null)
            {
                isPresent = Utils.FindVisualParent<JudgementControl>(this).IsPresent;
            }
            else if (Utils.FindVisualParent<FillBlanksControl>(this) != null)
            {
                isPresent = Utils.FindVisualParent<FillBlanksControl>(this).IsPresent;
            }
            return isPresent;
        }

        /// <summary>
        /// Focusing the clicked child lets it receive the Delete and Escape keys handled below.
        /// </summary>
        private void RichMediaControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            frameworkElement.Focus();
        }

        /// <summary>
        /// Ignored outside edit mode; Delete removes the media, Escape makes every video child
        /// leave full screen.
        /// </summary>
        void RichMediaControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (!IsEdited)
            {
                return;
            }
            if (e.Key == Key.Delete)
            {
                DeleteItemFile();
            }
            else if (e.Key == Key.Escape)
            {
                foreach (var item in mediaGrid.Children)
                {
                    if (item is VideoControl)
                    {
                        (item as VideoControl).videoDisplayer.ExitFullScreen();
                    }
                }
            }
        }

        private void DeleteItemFile()
        {
            // Only the first child of mediaGrid is handled; an empty grid means there is nothing
            // to delete.
            if (mediaGrid.Children.Count == 0)
            {
                return;
            }
            var child = mediaGrid.Children[0];
            UserControl uc = child as UserControl;
            // Audio is stopped before its control is removed from the tree.
            if (uc != null && uc is AudioControl)
            {
                (uc as AudioControl).Stop();
            }
            // The child is removed from the host's media list, the grid is emptied and the menu
            // removed before Source is reset.
            IQuestionsMedia iQuestionsMedia = Utils.FindVisualParent<IQuestionsMedia>(this);
            iQuestionsMedia.MediaList.Remove(child as UserControl);
            mediaGrid.Children.Clear();
            this.ContextMenu = null;
            // The copy's path is built from Source before Source is cleared below.
            string testQuestionFileName = Path.GetFileNameWithoutExtension(Source);
            string testQuestionFileType = Path.GetExtension(Source);
            string filePath = RootPathConfig.GetTestQuestionsPath() + testQuestionFileName + testQuestionFileType;
            mediaType = "";
            Source = "";
            // Releases this control's reference in the ResourceManager; if the name is still
            // listed, another user remains and the file is kept on disk.
            TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel.ResourceManager.Instance.RemoveResource(testQuestionFileName + testQuestionFileType);
            if (TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel.ResourceManager.Instance.ResDic.ContainsKey(testQuestionFileName + testQuestionFileType))
            {
                return;
            }
            if (File.Exists(filePath))
            {
                try
                {
                    // The file is deleted only when the static map is not empty; its entry whose
                    // value equals filePath is removed first, and if none matches, First throws,
                    // the error is logged and the file stays.
                    if (TestQuestionsResource.Count > 0)
                    {
                        TestQuestionsResource.Remove(TestQuestionsResource.First(w => w.Value == filePath).Key);
                        File.Delete(filePath);
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Copies the new size into explicit Height and Width values.
        /// </summary>
        private void RichMediaControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Height = e.NewSize.Height;
            this.Width = e.NewSize.Width;
        }

        /// <summary>
        /// Holds either a media file path or one of the marker texts checked in Loaded.
        /// </summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// 是否正在被编辑
        /// </summary>
        public bool IsEdited
        {
            get { return (bool)GetValue(IsEditedProperty); }
            set { SetValue(IsEditedProperty, value); }
        }

        /// <summary>
        /// Defaults to null and has no change callback, so setting Source alone does not rebuild
        /// the displayed media.
        /// </summary>
        public readonly static DependencyProperty SourceProperty =
     DependencyProperty.Register("Source", typeof(string), typeof(RichMediaControl), new PropertyMetadata(null));

        /// <summary>
        /// Its change callback updates the layout's visibility whenever the edit state changes.
        /// </summary>
        public readonly static DependencyProperty IsEditedProperty =
DependencyProperty.Register("IsEdited", typeof(bool), typeof(RichMediaControl), new PropertyMetadata(new PropertyChangedCallback(TextPropertyChangedCallback)));
        /// <summary>
        /// Hidden, not Collapsed, so the empty slot keeps its layout space while not editing.
        /// </summary>
        private static void TextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichMediaControl control = d as RichMediaControl;
            //非编辑模式空地址直接不显示
            if (string.IsNullOrEmpty(control.Source) && !control.IsEdited)
            {
                control.layoutGrid.Visibility = Visibility.Hidden;
                return;
            }
            control.layoutGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 关闭课件后清除图片列表
        /// </summary>
        public static void ClearTestQuestionsResource()
        {
            TestQuestionsResource.Clear();//清除资源文件
        }
        /// <summary>
        /// Static, so all instances share it; DeleteItemFile looks up entries in it by their value,
        /// the copied file path.
        /// </summary>
        private static Dictionary<string, string> TestQuestionsResource = new Dictionary<string, string>();

        private void MenuItem_Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteItemFile();
        }
        /// <summary>
        /// Has no effect.
        /// </summary>
        private void MenuItem_ResetFile_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The border brush the hover highlight returns to on mouse leave.
        /// </summary>
        public Brush BorderStroke
        {
            get { return (Brush)GetValue(BorderStrokeProperty); }
            set { SetValue(BorderStrokeProperty, value); }
        }
        /// <summary>
        /// Defaults to black.
        /// </summary>
        public static readonly DependencyProperty BorderStrokeProperty =
            DependencyProperty.Register("BorderStroke", typeof(Brush), typeof(RichMediaControl), new PropertyMetadata(Brushes.Black));
    }
}
