/*
 * Hosts one single-choice test question inside the courseware editor. Load turns question XML into
 * a SingleChoice model, sizes the control from it and sets a SingleChoiceViewModel as DataContext.
 * The Loaded handler then builds the visible question once through QuestionCreator. Save either
 * returns the view model's stored XML or rebuilds it from the control. Media controls registered
 * in MediaList are stopped by StopAllMedia and released by ReleaseObject. GetResourceXml lists the
 * media file names the question refers to.
 */
#region

using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.PageManager;

#endregion

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View
{
    /// <summary>
    ///     SingleChoiceControl.xaml 的交互逻辑
    /// </summary>
    public partial class SingleChoiceControl
        : UserControl, IElementControl, IGetResourceXml, IQuestionsMedia, IPlayStop, IDeleteRelease, IParentControl
    {
        /// <summary>
        /// Makes sure the question UI is built only once, even if Loaded is raised again, for
        /// example when the control is re-added to the visual tree.
        /// </summary>
        private bool isLoaded;

        public SingleChoiceControl(Courseware course, bool IsPresent = false)
        {
            this.Course = course;
            InitializeComponent();
            Loaded += SingleChoiceControl_Loaded;
            MediaList = new List<UserControl>();
            this.IsPresent = IsPresent;
        }

        public Courseware Course;

        public bool IsPresent { get; set; }

        /// <summary>
        ///     控件是否加载完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SingleChoiceControl_Loaded(object sender, RoutedEventArgs e)
        {
            // While DataContext is still null the flag stays false, so a later Loaded event can
            // still build the UI.
            if (DataContext != null && !isLoaded)
            {
                isLoaded = true;
                // Receives whatever ParentDesignerItem holds at this moment, so it has to be
                // assigned before the control is loaded.
                ContentControl contentControl = QuestionCreator.CreateSingleChoice((SingleChoiceViewModel)DataContext, ParentDesignerItem);
                contentControl.HorizontalAlignment = HorizontalAlignment.Stretch;
                contentControl.VerticalAlignment = VerticalAlignment.Stretch;
                contentControl.Margin = new Thickness(0);
                LayoutGrid.Children.Add(contentControl);
                Grid.SetRow(contentControl, 0);
            }
        }
        private void SingleChoiceControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Copies the new rendered size into Width and Height, so the explicit size follows
            // layout changes.
            this.Height = e.NewSize.Height;
            this.Width = e.NewSize.Width;
        }
        /// <summary>
        /// 本地示例浏览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            GalleryShow.Visibility = Visibility.Visible;
        }
        public List<UserControl> MediaList { get; set; }

        public void AddMedia(UserControl media)
        {
            if (MediaList == null)
            {
                return;
            }
            MediaList.Add(media);
        }

        public void StopAllMedia()
        {
            if (MediaList == null)
            {
                return;
            }
            foreach (UserControl userControl in MediaList)
            {
                if (userControl != null)
                {
                    // Each registered control's Content must be a Grid; the cast would give null
                    // for any other content type.
                    foreach (var item in (userControl.Content as Grid).Children)
                    {
                        if (item != null && item is ContentControl && (item as ContentControl).Content is VideoDisplayer)
                        {
                            VideoDisplayer controler = (item as ContentControl).Content as VideoDisplayer;
                            // Only videos found in the Playing state are stopped; audio controls
                            // are not touched here.
                            if (controler.playerStatus == PlayerStatus.Playing)
                            {
                                controler.wmStop();
                            }
                        }
                    }
                }
            }
        }
        public void ClearMediaList()
        {
            // Only AudioControl and VideoControl entries get ReleaseObject; entries of any other
            // type are just dropped from the list by Clear.
            foreach (UserControl element in MediaList)
            {
                if (element is AudioControl)
                {
                    (element as AudioControl).ReleaseObject();
                }
                if (element is VideoControl)
                {
                    (element as VideoControl).ReleaseObject();
                }
            }
            MediaList.Clear();
        }
        public bool CanDelete
        {
            get { return true; }
        }

        /// <summary>
        ///     演示模式下元素停止
        /// </summary>
        public void StopAtPlayMode()
        {
            StopAllMedia();
        }

        public void ReleaseObject()
        {
            // Playback is stopped first, and only then are the controls released and the list
            // emptied.
            StopAllMedia();
            ClearMediaList();
        }
        #region IElementControl 成员

        /// <summary>
        ///     保存xml
        /// </summary>
        /// <param name="rawitem"></param>
        /// <returns></returns>
        public XElement Save(XElement rawitem)
        {
            string xmlString = "";

            SingleChoiceViewModel vm = this.DataContext as SingleChoiceViewModel;
            // Outside edit mode, any non-empty stored XML is returned unchanged. In edit mode, or
            // when nothing is stored, the XML is regenerated from the control's current state.
            // This assumes Load has already set a SingleChoiceViewModel.
            if (!vm.Model.IsEditedMode && !string.IsNullOrEmpty(((SingleChoiceViewModel)this.DataContext).XML))
            {
                xmlString = ((SingleChoiceViewModel)this.DataContext).XML;
            }
            else
            {
                xmlString = QuestionCreator.GetQuestionData(this, QuestionsType.SingleChoice);
            }
            var xmlData = new StringReader(xmlString);
            XElement ele = XElement.Load(xmlData);
            xmlData.Close();
            return ele;
        }

        /// <summary>
        ///     载入xml
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            SingleChoice model = XmlHelper.DeSerialize<SingleChoice>(item.ToString());
            // HasInterpretation is forced on for every loaded question, whatever the XML says.
            model.HasInterpretation = true;
            model.IsEditedMode = isEdited;
            if (!isEdited)
            {
                // Runs only outside edit mode; in edit mode the checked state from the XML is
                // kept.
                model.SetCheckedByAnswer("");
            }
            // Records the option count at load time; a question with four options gives DefaultNum
            // 4.
            model.DefaultNum = model.Options.Count;
            // The model's minimum size sets both the starting size and the lower limit.
            Width = MinWidth = model.MinWidth;
            Height = MinHeight = model.MinHeight;

            SingleChoiceViewModel vm = new SingleChoiceViewModel(model);
            // Setting DataContext is what the Loaded handler waits for. If Load runs after Loaded
            // has already fired, no UI is built until Loaded fires again.
            DataContext = vm;
            return this;
        }
        #endregion

        #region IGetResourceXml 成员

        public string ResourceName
        {
            get { return "TestQuestions"; }
        }

        /// <summary>
        /// Paths are made relative to the TestQuestions folder: a Media value of a\b\pic.png
        /// becomes TestQuestions\pic.png. Duplicate names are not removed.
        /// </summary>
        List<string> IGetResourceXml.GetResourceXml()
        {
            List<string> items = new List<string>();
            if (DataContext is SingleChoiceViewModel)
            {
                SingleChoice data = (DataContext as SingleChoiceViewModel).Model;
                if (!string.IsNullOrEmpty(data.Media))
                {
                    items.Add("TestQuestions\\" + Path.GetFileName(data.Media));
                }
                foreach (var option in data.Options)
                {
                    if (!string.IsNullOrEmpty(option.Media))
                    {
                        items.Add("TestQuestions\\" + Path.GetFileName(option.Media));
                    }
                }
            }
            return items;
        }

        #endregion

        /// <summary>
        /// Passed to QuestionCreator when the question UI is built.
        /// </summary>
        public FrameworkElement ParentDesignerItem { get; set; }
        public FrameworkElement ParentDesignerCanvas { get; set; }
    }
}
