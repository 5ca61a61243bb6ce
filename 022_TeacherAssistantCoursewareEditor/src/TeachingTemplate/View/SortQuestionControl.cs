/*
 * A sort-question element of the courseware editor, whose state lives in a
 * SortQuestionCtrlViewModel used as DataContext. The constructors tie that view model to a
 * courseware and call IniPlay once the control is loaded. The static Load builds the control from
 * stored XML, and Save writes it back, either as the view model's kept XML or freshly serialized.
 * Media controls registered through AddMedia are stopped by StopAllMedia, which StopAtPlayMode and
 * ReleaseObject both call, and released by ClearMediaList. Mouse-wheel input goes to the scroll
 * viewer chosen by which panel is visible.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;


namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// SortQuestionControl.xaml 的交互逻辑
    /// </summary>
    public partial class SortQuestionControl :IElementControl, IDeleteRelease, IGetResourceXml, IPlayStop, IQuestionsMedia, ITeachingTemplate
    {
        #region Field

        /// <summary>
        /// Courseware passed to the constructors; the instance Load passes null.
        /// </summary>
        public Courseware Course;
        /// <summary>
        /// Holds media controls added through AddMedia; the MediaList setter may replace it with
        /// null, which AddMedia and StopAllMedia check for.
        /// </summary>
        private List<UserControl> mediaList = new List<UserControl>();
        #endregion
        #region Property
        #endregion
        #region Constructors
        /// <summary>
        /// Leaves DataContext unset; the VM getter creates an empty view model on first use.
        /// </summary>
        public SortQuestionControl()
        {
            InitializeComponent();
        } 

        public SortQuestionControl(Courseware course)
        {
            Course = course;
            InitializeComponent();
            SortQuestionCtrlViewModel model = new SortQuestionCtrlViewModel();
            model.Model.Course = course;
            // A new question starts with four options.
            model.Model.DefaultNum = 4;
            this.DataContext = model;
                 // Loaded can be raised more than once, for example when the control leaves and
                 // re-enters the visual tree, so IniPlay may run again.
                 Loaded+=(sender,e) =>
                      {
                          model.IniPlay();
                      };
        }

        public SortQuestionControl(Courseware course,SortQuestionCtrlViewModel model)
        { 
            mediaList = new List<UserControl>();
            Course = course;
            InitializeComponent();
            model.Model.Course = course;
            // A question loaded for editing is not in play mode, and the reverse. IsEditedMode
            // must be set before this constructor runs, as the static Load does.
            model.Model.IsPlayMode = !model.Model.IsEditedMode;
            // The option count comes from the stored options, so a saved question with six options
            // keeps six.
            model.Model.DefaultNum = model.Model.Options.Count;
            this.DataContext = model;

            Loaded += (sender, e) =>
            {
                model.IniPlay();
            };
        }
        #endregion

        #region Events

        #endregion 

        #region Method
        /// <summary>
        /// XAML元素序列化为Xml
        /// </summary>
        public XElement Save(XElement rawitem)
        {
            //为了展示数据加载后的Xml，选用序列化
            if (!VM.Model.IsEditedMode && !string.IsNullOrEmpty(VM.XML))
            {
                // Outside edit mode, the stored XML is returned unchanged when there is any;
                // XDocument.Parse throws on malformed text in either branch.
                return XDocument.Parse(VM.XML).Root;
            }
            // In edit mode, or with no stored XML, the current view model is serialized.
            return XDocument.Parse(VM.SerializeToXml()).Root;
        }

        /// <summary>
        /// Xml反序列化为XAML元素
        /// </summary>
        public IElementControl Load(XElement item,bool isEdited=false)
        {
            // This constructor's Loaded handler calls IniPlay on the model it created itself, not
            // on the one assigned to VM below.
            SortQuestionControl rc = new SortQuestionControl((Courseware)null);
            // Deserializes the whole element markup, as the static Load does; this control gets
            // no courseware.
            rc.VM = SortQuestionCtrlViewModel.DeserializeDataContractFromXml(item.ToString());           
            return rc;
        }

        public static IElementControl Load(XElement item, Courseware course,bool isEdited = false)
        {
            // The root path comes from the courseware and is set before deserializing, so course
            // must not be null here.
            ImageContentViewModel.SetRootPath(Path.Combine(course.RootPath, "Resources"));
            var model = SortQuestionCtrlViewModel.DeserializeDataContractFromXml(item.ToString());
            // isEdited is stored before construction because the constructor derives IsPlayMode
            // from it.
            model.Model.IsEditedMode = isEdited;
           return new SortQuestionControl(course, model);
        }
        #region IGetResourceXml 成员
        /// <summary>
        ///  IGetResourceXml 成员  资源文件夹
        /// </summary>
        public string ResourceName
        {
            // Same folder name as the one combined with the course root in the static Load.
            get { return "Resources"; }
        }

        /// <summary>
        ///   获取资源文件
        /// </summary>
        List<string> IGetResourceXml.GetResourceXml()
        {
            List<string> list = new List<string>();
            SortQuestionModel model = VM.Model;
            if (!string.IsNullOrEmpty(model.Media))
            {
                // Only the file name of Media is kept, under a TestQuestions folder; with no media
                // the list is empty.
                list.Add("TestQuestions\\" + System.IO.Path.GetFileName(model.Media));
            }
            return list;
        }
        #endregion

        #region IDeleteRelease 成员
        /// <summary>
        /// 删除释放
        /// </summary>
        public void ReleaseObject()
        {
            //释放媒体
             StopAllMedia();
            interpretation = null;
            // The model is cleared before VM is set to null; once DataContext is null, reading VM
            // would create a new empty view model instead.
            VM.Model.Clear();
            VM = null;
            // Forces a full collection after the references above are dropped.
            GC.Collect();
        }
        #endregion

        #region 媒体管理

        #region IPlayStop 成员

        /// <summary>
        /// 暂停关闭视频
        /// </summary>
        public void StopAtPlayMode()
        {
            StopAllMedia();
        }

        #endregion

        /// <summary>
        /// 是否可以删除
        /// </summary>
        public bool CanDelete
        {
            get { return true; }
        }

        /// <summary>
        /// 媒体集合
        /// </summary>
        public List<UserControl> MediaList
        {
            get { return mediaList; }
            set { mediaList = value; }
        }

        /// <summary>
        /// 加入媒体控件
        /// </summary>
        public void AddMedia(UserControl media)
        {
            // With a null list the media control is dropped without notice.
            if (MediaList == null) return;
            MediaList.Add(media);
        }

        /// <summary>
        ///  停止集合内的所有的WmPlayer控件
        /// </summary>
        public void StopAllMedia()
        {
            if (MediaList == null) return;
            foreach (var item in MediaList)
            {
                if (item == null)
                    continue;
                // Each media control must have a Grid as its Content; otherwise the as-cast gives
                // null and reading Children throws.
                foreach (var playerItem in (item.Content as Grid).Children)
                {
                    if (playerItem == null)
                        continue;
                    var wmpControl = (playerItem as ContentControl);
                    if (wmpControl == null || !(wmpControl.Content is VideoDisplayer))
                        continue;
                    var content = wmpControl.Content as VideoDisplayer;
                    // Only players in the Playing state are stopped; the others are left as they
                    // are.
                    if (content.playerStatus == PlayerStatus.Playing)
                        content.wmStop();
                }

            }
        }

        /// <summary>
        /// 释放控件
        /// </summary>
        public void ClearMediaList()
        {
            // Audio and video controls are released before the list is emptied, while other
            // control types are removed without release. This method does not check for a null
            // list.
            foreach (var item in MediaList)
            {
                if (item is TestQuestions.View.Controls.AudioControl)
                {
                    (item as TestQuestions.View.Controls.AudioControl).ReleaseObject();
                }
                if (item is TestQuestions.View.Controls.VideoControl)
                {
                    (item as TestQuestions.View.Controls.VideoControl).ReleaseObject();
                }
            }
            MediaList.Clear();
        }
        #endregion
           #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Wired to a button in the XAML; shows the gallery panel.
            GalleryShow.Visibility = System.Windows.Visibility.Visible;
        }
        #region IGetInterface 成员

        public SortQuestionCtrlViewModel VM
		{
            get
            {
            // A missing DataContext is replaced by a fresh view model, so this returns non-null
            // unless DataContext holds another type, when the as-cast gives null.
            if(this.DataContext==null)
            {
            DataContext =new SortQuestionCtrlViewModel ();
            }
            return DataContext as SortQuestionCtrlViewModel ;
            }
            set{ DataContext = value;}
        } 
		public System.Windows.Controls.RichTextBox PublicTitelTextBox 
		{
            get { return this.TitelTextBox; }
        } 
		public System.Windows.Controls.RichTextBox PublicInterpretation
		{
            get { return this.interpretation; }
        } 
		public System.Windows.Controls.ListBox PublicOptionView
		{
            get { return this.optionView; }
        } 
        /// <summary>
        /// 获取集接口名
        /// </summary>
        /// <returns></returns>
        public string GetInterfaceName()
        {
            // Returns the runtime type name, so a subclass reports its own name.
            return this.GetType().Name;
        }
        #endregion

		protected override void OnPreviewMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            // contentGrid's visibility picks the scroller: scrollViewer1 while it is visible,
            // otherwise scrollViewer2.
            if (this.contentGrid.Visibility == System.Windows.Visibility.Visible)
            {
                this.scrollViewer1.MyMouseWheel(e);
            }
            else
            {
                this.scrollViewer2.MyMouseWheel(e);
            }
            // Handling the preview event also stops the MouseWheel event that follows, so inner
            // controls do not scroll a second time.
            e.Handled = true;
        }
    }
}
