/*
 * Implements a WPF classification exercise in which items sit in up to four basket lists plus a
 * shared listAll. The ClassNums property is bound two-way to the view model's DefaultNum, and it
 * decides how many baskets are visible and how wide each one is. While editing, the drag handlers
 * do nothing. In play mode, when the view model allows checking, mouse or touch input starts a
 * drag. OnDrop adds a clone of the item to the target list and sets flag, and the source list
 * reads flag after DoDragDrop returns to decide whether to remove the original. Save and Load turn
 * the view model into XML and back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;
using Quanevel.Common.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// 分类题
    /// </summary>
    public partial class ClassificationBasketControl : UserControl, IElementControl, IDeleteRelease, IGetResourceXml
        , IPlayStop
    {

        #region Class Num Mgr
        /// <summary>
        /// Number of visible baskets, kept in step with the view model's DefaultNum by the binding
        /// in DataBinding, so setting either one updates the other.
        /// </summary>
        public int ClassNums
        {
            get { return (int)GetValue(ClassNumsProperty); }
            set { SetValue(ClassNumsProperty, value); }
        }
        public static readonly DependencyProperty ClassNumsProperty =
            DependencyProperty.Register("ClassNums", typeof(int), typeof(ClassificationBasketControl)
            , new PropertyMetadata(3, new PropertyChangedCallback(ClassNumsChangedCallBack)));

        /// <summary>
        /// Runs only when the value actually changes, so the default of 3 never reaches here; the
        /// start-up layout comes from the defaults of Class3Visibility, Class4Visibility and
        /// ClassWidth, which match the 3-basket case.
        /// </summary>
        private static void ClassNumsChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ClassificationBasketControl ctrl = d as ClassificationBasketControl;
            int classNums;
            // Values outside 2 to 4 are ignored, and the previous layout stays; for example 5 or 1
            // leaves the baskets as they were.
            if (!int.TryParse(e.NewValue.ToString(), out classNums)
                || classNums > 4 || classNums < 2)
            {
                return;
            }
            ctrl.InitClassBasket(classNums);
        }

        /// <summary>
        /// Sets the visible baskets and their width so the total width stays at 840: 2×420, 3×280
        /// and 4×210. The default branch is only reachable if this is called directly with another
        /// number, and it falls back to the 3-basket layout.
        /// </summary>
        private void InitClassBasket(int num)
        {
            int classNums = num;
            switch (classNums)
            {
                case 2:
                    this.Class3Visibility = Visibility.Collapsed;
                    this.Class4Visibility = Visibility.Collapsed;
                    this.ClassWidth = 420;
                    break;
                case 3:
                    this.Class3Visibility = Visibility.Visible;
                    this.Class4Visibility = Visibility.Collapsed;
                    this.ClassWidth = 280;
                    break;
                case 4:
                    this.Class3Visibility = Visibility.Visible;
                    this.Class4Visibility = Visibility.Visible;
                    this.ClassWidth = 210;
                    break;
                default:
                    this.Class3Visibility = Visibility.Visible;
                    this.Class4Visibility = Visibility.Collapsed;
                    this.ClassWidth = 280;
                    break;
            }
        }

        /// <summary>
        /// Width of each basket, written only by InitClassBasket; its default of 280.0 matches the
        /// 3-basket layout.
        /// </summary>
        public double ClassWidth
        {
            get { return (double)GetValue(ClassWidthProperty); }
            set { SetValue(ClassWidthProperty, value); }
        }
        public static readonly DependencyProperty ClassWidthProperty
            = DependencyProperty.Register("ClassWidth", typeof(double), typeof(ClassificationBasketControl), new PropertyMetadata(280.0));
        #endregion

        #region Class 3 Show Mgr
        /// <summary>
        /// Visible when at least three baskets are shown.
        /// </summary>
        public Visibility Class3Visibility
        {
            get { return (Visibility)GetValue(Class3VisibilityProperty); }
            set { SetValue(Class3VisibilityProperty, value); }
        }
        public static readonly DependencyProperty Class3VisibilityProperty =
            DependencyProperty.Register("Class3Visibility", typeof(Visibility), typeof(ClassificationBasketControl)
            , new PropertyMetadata(Visibility.Visible));
        #endregion

        #region Class 4 Show Mgr
        /// <summary>
        /// Visible only in the 4-basket layout.
        /// </summary>
        public Visibility Class4Visibility
        {
            get { return (Visibility)GetValue(Class4VisibilityProperty); }
            set { SetValue(Class4VisibilityProperty, value); }
        }
        public static readonly DependencyProperty Class4VisibilityProperty =
          DependencyProperty.Register("Class4Visibility", typeof(Visibility), typeof(ClassificationBasketControl)
          , new PropertyMetadata(Visibility.Collapsed));
        #endregion




        /// <summary>
        /// Course passed to the view model's Init; the instance Load passes null here.
        /// </summary>
        private Courseware Course;
        public RichTextBox PublicTopTextBox { get { return TopTextBox; } }

        /// <summary>
        /// Each call builds a new array of the four basket title boxes in basket order; listAll is
        /// not included.
        /// </summary>
        public RichTextBox[] PublicTitleTextBox { get { return new RichTextBox[] { TitleTextBox1, TitleTextBox2, TitleTextBox3, TitleTextBox4 }; } }

        public ListBox[] PublicListBox { get { return new ListBox[] { list1, list2, list3, list4 }; } }

        /// <summary>
        /// Falls back to creating an empty view model when no DataContext is set yet. The getter
        /// returns null if the DataContext holds some other type.
        /// </summary>
        public ClassificationCtrlViewModel VM
        {
            get
            {
                if (this.DataContext == null)
                {
                    this.DataContext = new ClassificationCtrlViewModel();
                }

                return this.DataContext as ClassificationCtrlViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public ClassificationBasketControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a control for a newly inserted exercise: it starts in edit mode with three
        /// baskets, and the binding then pushes DefaultNum into ClassNums.
        /// </summary>
        public ClassificationBasketControl(Courseware course)
        {
            this.Course = course;
            InitializeComponent();
            ClassificationCtrlViewModel model = new ClassificationCtrlViewModel();
            model.Init(Course);
            model.IsEditedMode = true;
            model.DefaultNum = 3;
            this.DataContext = model;
            DataBinding();
            AddEvent();
        }
        /// <summary>
        /// Creates a control for a loaded exercise; play mode is derived as the opposite of the
        /// stored edit flag before Init runs.
        /// </summary>
        public ClassificationBasketControl(Courseware course, ClassificationCtrlViewModel model)
        {
            this.Course = course;
            InitializeComponent();
            model.IsPlayMode = !model.IsEditedMode;
            model.Init(Course);

            this.DataContext = model;
            DataBinding();
            AddEvent();

            // Re-arranges the collections into play state each time the control is loaded.
            this.Loaded += (sender, e) =>
            {
                //非页面加载模式，需要重新组织集合到被点击的播放状态上
                model.IniPlay();
            };

        }
        /// <summary>
        /// Binds ClassNums to the current VM instance. It has to be called again whenever VM is
        /// replaced, or the basket count keeps following the old model.
        /// </summary>
        private void DataBinding()
        {
            Binding bind = new Binding()
            {
                Source = VM,
                Path = new PropertyPath("DefaultNum"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(this, ClassNumsProperty, bind);
        }


        /// <summary>
        /// All five lists, including listAll, act both as drag sources and as drop targets, for
        /// mouse and for touch.
        /// </summary>
        private void AddEvent()
        {
            ListBox[] lists = new ListBox[] { list1, list2, list3, list4, listAll };
            foreach (ListBox list in lists)
            {
                list.PreviewMouseLeftButtonDown += mListBox_PreviewMouseLeftButtonDown;
                list.PreviewMouseLeftButtonUp += list_PreviewMouseLeftButtonUp;
                list.PreviewMouseMove += mListBox_PreviewMouseMove;

                list.Drop += OnDrop;
                list.AllowDrop = true;

                list.PreviewTouchDown += list_PreviewTouchDown;
                list.PreviewTouchUp += list_PreviewTouchUp;
                list.PreviewTouchMove += list_PreviewTouchMove;
            }
        }
        /// <summary>
        /// 防止响应多次触摸消息
        /// </summary>
        private bool isTouchDown = false;
        /// <summary>
        /// Records the item under the finger at touch-down so that touch-move can drag it. The
        /// RichTextBox under the finger is disabled so that it does not take the touch as text
        /// input; RestoreRichTextBox enables it again.
        /// </summary>
        private void list_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (isTouchDown)
            {
                return;
            }
            // The flag is set before the mode check, so in edit mode it still blocks further
            // touch-downs until a touch-up clears it.
            isTouchDown = true;
            ListBox list = sender as ListBox;
            if (this.VM.IsEditedMode || !this.VM.ShowCheckBtn)
            {
                return;
            }
            Point p = e.GetTouchPoint(list).Position;
            HitTestResult result = VisualTreeHelper.HitTest(list, p);
            if (result != null)
            {
                rich = Utils.FindVisualParent<RichTextBox>(result.VisualHit);
                if (rich != null)
                {
                    rich.IsEnabled = false;
                }
                listBoxItem = Utils.FindVisualParent<ListBoxItem>(result.VisualHit);
            }
            else
            {
                listBoxItem = null;
            }
        }
        /// <summary>
        /// Clears the touch guard and enables again any RichTextBox that touch-down disabled.
        /// </summary>
        private void list_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            this.isTouchDown = false;
            RestoreRichTextBox();
        }
        /// <summary>
        /// Touch counterpart of mListBox_PreviewMouseMove; it takes the dragged item from the
        /// ListBoxItem captured at touch-down instead of from the selection.
        /// </summary>
        private void list_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            if (this.VM.IsEditedMode || !this.isTouchDown || !this.VM.ShowCheckBtn)
            {
                return;
            }
            if (listBoxItem == null)
            {
                return;
            }
            ListBox list = sender as ListBox;
            ClassificationItemModel data = listBoxItem.DataContext as ClassificationItemModel;
            if (data == null || list == null)
            {
                return;
            }
            // DoDragDrop blocks until the drop ends, so by the next line OnDrop has already set or
            // cleared flag.
            DragDrop.DoDragDrop(list, data, DragDropEffects.Move);
            // flag is true only when a different list accepted a clone, so the original is removed
            // here to complete the move; a drop onto the same list or a cancelled drag leaves the
            // item where it was.
            if (flag)
            {
                flag = false;
                ObservableCollection<ClassificationItemModel> pList = list.ItemsSource as ObservableCollection<ClassificationItemModel>;
                if (pList == null)
                {
                    return;
                }
                pList.Remove(data);
            }
            else
            {
                RestoreRichTextBox();
            }

        }


        /// <summary>
        /// Serializes the live view model while editing, or when no XML is stored; otherwise it
        /// returns the stored XML unchanged.
        /// </summary>
        public XElement Save(XElement rawitem)
        {

            if (this.VM.IsEditedMode || string.IsNullOrEmpty(this.VM.XML))
            {
                return XDocument.Parse(VM.SerializeToXml()).Root;
            }
            else
            {
                return XDocument.Parse(this.VM.XML).Root;
            }
        }

        /// <summary>
        /// Creates a control from saved XML without a course: it is built with a null course, and
        /// the deserialized model then replaces the default one.
        /// </summary>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            ClassificationCtrlViewModel model = ClassificationCtrlViewModel.DeserializeDataContractFromXml(item.ToString());
            ClassificationBasketControl ctrl = new ClassificationBasketControl(null)
            {
                VM = model
            };
            // Rebinds so that ClassNums follows the deserialized model rather than the one created
            // by the constructor.
            ctrl.DataBinding();
            return ctrl;
        }

        /// <summary>
        /// Course-aware loader; isEdited decides whether the control opens for editing or for
        /// playing.
        /// </summary>
        public static IElementControl Load(XElement item, Courseware course, bool isEdited = false)
        {
            // Points image view models at the course's Resources folder, the same folder name that
            // ResourceName reports.
            ImageContentViewModel.SetRootPath(System.IO.Path.Combine(course.RootPath, "Resources"));

            ClassificationCtrlViewModel model = ClassificationCtrlViewModel.DeserializeDataContractFromXml(item.ToString());
            model.IsEditedMode = isEdited;
            return new ClassificationBasketControl(course, model);

        }

        #region IGetResourceXml Members

        /// <summary>
        /// Name of the resource folder that the files listed by GetResourceXml belong to.
        /// </summary>
        public string ResourceName
        {
            get
            {
                return "Resources";
            }
        }

        /// <summary>
        /// Returns the view model's own list, not a copy.
        /// </summary>
        List<string> IGetResourceXml.GetResourceXml()
        {
            return this.VM.ResourceList;
        }

        #endregion

        #region IDeleteRelease Members

        public void ReleaseObject()
        {
        }

        #endregion

        #region IPlayStop 成员

        public void StopAtPlayMode()
        {
        }

        #endregion

        public bool CanDelete
        {
            get { return true; }
        }

        private void ContentTextBox_FocusEvent(RichTextBox box, bool flag)
        {
        }

        /// <summary>
        /// Queues the view model's LostFocusCommand on the dispatcher, so it runs after the current
        /// input event has finished.
        /// </summary>
        private void Delete(RichTextBox box)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                VM.LostFocusCommand.Execute(box);
            }));
        }

        /// <summary>
        /// Shows the GalleryShow element.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            GalleryShow.Visibility = System.Windows.Visibility.Visible;
        }


        /// <summary>
        /// Mouse entry point for a drag in play mode. It disables a RichTextBox that is hit so the
        /// press is not taken as text editing; otherwise a press on a Button opens the image
        /// viewer.
        /// </summary>
        private void mListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (VM.IsEditedMode || !VM.ShowCheckBtn)
            {
                return;
            }
            ListBox list = sender as ListBox;
            Point p = e.GetPosition(list);
            HitTestResult result = VisualTreeHelper.HitTest(list, p);
            if (result != null)
            {
                rich = Utils.FindVisualParent<RichTextBox>(result.VisualHit);
                if (rich != null)
                {
                    rich.IsEnabled = false;
                }
                else
                {
                    Button btn = Utils.FindVisualParent<Button>(result.VisualHit);
                    if (btn != null)
                    {
                        // Called directly with null event arguments; Button_Click_1 only reads the
                        // sender.
                        Button_Click_1(btn, null);
                    }
                }
                // Selection is updated on every hit, and mListBox_PreviewMouseMove reads it to
                // choose the item to drag.
                ListBoxItem item = Utils.FindVisualParent<ListBoxItem>(result.VisualHit);
                list.SelectedItem = item;
            }
            else
            {
                list.SelectedItem = null;
            }
        }

        private void list_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RestoreRichTextBox();
        }
        /// <summary>
        /// Enables again the RichTextBox disabled at press time; in edit mode it is left alone.
        /// </summary>
        private void RestoreRichTextBox()
        {
            if (!VM.IsEditedMode && rich != null && !rich.IsEnabled)
            {
                rich.IsEnabled = true;
            }
        }
        /// <summary>
        /// Starts a drag only while the left button is held in play mode and the view model allows
        /// checking.
        /// </summary>
        private void mListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (VM.IsEditedMode || Mouse.LeftButton != MouseButtonState.Pressed || !VM.ShowCheckBtn)
            {
                return;
            }
            ListBox list = sender as ListBox;
            ClassificationItemModel data = list.SelectedItem as ClassificationItemModel;
            if (data == null)
            {
                return;
            }
            DragDrop.DoDragDrop(list, data, DragDropEffects.Move);
            if (flag)
            {
                flag = false;
                ObservableCollection<ClassificationItemModel> pList = list.ItemsSource as ObservableCollection<ClassificationItemModel>;
                // Removes the original only after a different list has accepted its clone in
                // OnDrop.
                pList.Remove(data);
            }
            else
            {
                RestoreRichTextBox();
            }
        }
        /// <summary>
        /// Set by OnDrop and read, then reset, by the drag source once DoDragDrop returns.
        /// </summary>
        private bool flag = false;
        /// <summary>
        /// ListBoxItem under the finger at touch-down; it is null when nothing was hit.
        /// </summary>
        private ListBoxItem listBoxItem;
        private DelayerDelete delayer;
        /// <summary>
        /// RichTextBox disabled at press or touch-down, kept so that RestoreRichTextBox can enable
        /// it again.
        /// </summary>
        private RichTextBox rich;

        /// <summary>
        /// Drop target for all five lists.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            ListBox list = sender as ListBox;
            ClassificationItemModel data = e.Data.GetData(typeof(ClassificationItemModel)) as ClassificationItemModel;

            if (list != null && data != null)
            {
                ObservableCollection<ClassificationItemModel> pList = list.ItemsSource as ObservableCollection<ClassificationItemModel>;
                // Adds a clone only when the target does not already hold the dragged item; a drop
                // back onto its own list clears flag, so nothing is removed.
                if (!pList.Contains(data))
                {
                    pList.Add(data.Clone() as ClassificationItemModel);
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }

        }

        /// <summary>
        /// Opens the image viewer at the clicked item's image, using the window that contains this
        /// control as the owner.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            ClassificationItemModel model = btn.DataContext as ClassificationItemModel;
            int index = 0;
            // GetAllImage gathers the images and sets index through the ref argument; the viewer
            // opens at that position.
            List<ImageText> images = VM.GetAllImage(ref index, model);
            ZoomOutNew zoomNew = new ZoomOutNew(images, index, "分类题", true);
            zoomNew.Topmost = false;
            Window parent = Utils.FindVisualParent<Window>(this);
            DialogHelper.ShowDialog(parent, zoomNew);
        }
    }
}
