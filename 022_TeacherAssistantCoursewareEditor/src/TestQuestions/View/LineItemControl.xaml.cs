/*
 * Shows one line-item question in the courseware editor and converts it to and from XML. Load
 * deserializes a node into a LineItem model, sizes the control from its minimums and sets a
 * LineItemViewModel as DataContext. The first Loaded event after that has QuestionCreator build
 * the question into LayoutGrid. Save reuses the view model's stored XML outside edit mode and
 * otherwise rebuilds it from the control. ReleaseObject does more than stop and release the media
 * in MediaList: it also disposes the view model, clears DataContext and removes the built question
 * from LayoutGrid.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using System.IO;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View
{
    /// <summary>
    /// 连线题题目显示类
    /// </summary>
    public partial class LineItemControl : UserControl, IElementControl, IGetResourceXml,IQuestionsMedia
    {
        /// <summary>
        /// 已装载完成
        /// </summary>
        bool isLoaded = false;
        /// <summary>
        /// 课件对象
        /// </summary>
        public Courseware Course;

        public List<UserControl> MediaList { get; set; }

        /// <summary>
        /// 是否上课模式
        /// </summary>
        public bool IsPresent { get; set; }


        /// <summary>
        /// Also subscribes an Unloaded handler whose body is empty, so leaving the visual tree
        /// releases nothing; cleanup happens only through ReleaseObject.
        /// </summary>
        public LineItemControl(Courseware course,bool IsPresent=false)
        {
            Course = course;
            InitializeComponent();
            SizeChanged += new SizeChangedEventHandler(LineItemControl_SizeChanged);
            Loaded += new RoutedEventHandler(LineItemControl_Loaded);
            Unloaded += new RoutedEventHandler(LineItemControl_Unloaded);
            MediaList = new List<UserControl>();
            this.IsPresent = IsPresent;
        }

        void LineItemControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 装载时初始化选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LineItemControl_Loaded(object sender, RoutedEventArgs e)
        {
            // isLoaded blocks a second build when Loaded fires again. It is never reset, so after
            // ReleaseObject empties LayoutGrid, a later Loaded event does not rebuild the
            // question.
            if (DataContext != null && !isLoaded)
            {
                isLoaded = true;

                // The cast throws unless DataContext is a LineItemViewModel, and
                // ParentDesignerItem is passed as it stands at this moment.
                var control = QuestionCreator.CreateLineItem((LineItemViewModel)DataContext, this.ParentDesignerItem);
                control.HorizontalAlignment = HorizontalAlignment.Stretch;
                control.VerticalAlignment = VerticalAlignment.Stretch;
                control.Margin = new Thickness(0);
                LayoutGrid.Children.Add(control);
                Grid.SetRow(control, 0);
            }
        }

        /// <summary>
        /// Keeps Width and Height equal to the rendered size after every resize, replacing the
        /// values Load set.
        /// </summary>
        void LineItemControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Height = e.NewSize.Height;
            Width = e.NewSize.Width;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.GalleryShow.Visibility = Visibility.Visible;
        }
        #region IQuestionsMedia 成员
        /// <summary>
        /// 将视频、音频文件加入列表
        /// </summary>
        /// <param name="media"></param>
        public void AddMedia(UserControl media)
        {
            if (MediaList == null)
            {
                return;
            }
            // 加入播放列表
            MediaList.Add(media);
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void StopAllMedia()
        {
            if (MediaList == null)
            {
                return;
            }

            foreach (UserControl video in MediaList)
            {
                if (video != null)
                {
                    // The Content of each registered control must be a Grid, because the as-cast
                    // is dereferenced at once. Only VideoDisplayer players in the Playing state
                    // get wmStop.
                    foreach (var control in ((video.Content as Grid).Children))
                    {
                        if (control != null && control is ContentControl && (control as ContentControl).Content is VideoDisplayer)
                        {
                            VideoDisplayer displayer = (control as ContentControl).Content as VideoDisplayer;
                            if (displayer.playerStatus == PlayerStatus.Playing)
                            {
                                displayer.wmStop();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 清空列表
        /// </summary>
        public void ClearMediaList()
        {
            foreach (UserControl media in MediaList)
            {
                // ReleaseObject is called on audio and video entries before the list is cleared;
                // other entries are just removed.
                if (media is AudioControl)
                {
                    (media as AudioControl).ReleaseObject();
                }
                if (media is VideoControl)
                {
                    (media as VideoControl).ReleaseObject();
                }
            }
            MediaList.Clear();
        }
        #endregion

        #region IDeleteRelease 成员

        public bool CanDelete
        {
            get { return true; }
        }
        #endregion


        #region IPlayStop 成员

        public void StopAtPlayMode()
        {

            // Stops playing video only; MediaList and the view model stay, so playback can resume.
            StopAllMedia();
        }
        #endregion


        /// <summary>
        /// 释放模块
        /// </summary>
        public void ReleaseObject()
        {

            // Media go first: playing video is stopped, then the media controls are released and
            // MediaList emptied, all before the view model is disposed.
            StopAllMedia();
            ClearMediaList();
            LineItemViewModel viewModel = DataContext as LineItemViewModel;
            if (viewModel != null)
            {
                viewModel.Dispose();
            }
            // DataContext is cleared on this control and on each ContentControl in LayoutGrid
            // before the children are removed, so neither keeps the disposed view model as its
            // data context.
            DataContext = null;
            foreach (var control in (LayoutGrid.Children))
            {
                if ((control is ContentControl))
                {
                    (control as ContentControl).DataContext = null;
                }
            }
            LayoutGrid.Children.Clear();



        }


        #region IElementControl 成员
        /// <summary>
        /// 得到当前模块的xml
        /// </summary>
        /// <param name="rawitem"></param>
        /// <returns></returns>
        public XElement Save(XElement rawitem)
        {
            string strData = "";
            var viewmodel = DataContext as LineItemViewModel;
            // Outside edit mode with non-empty stored XML, the string is returned unchanged;
            // otherwise QuestionCreator regenerates it for QuestionsType.LineItem. After
            // ReleaseObject, DataContext is null and this line throws.
            if (!viewmodel.Model.IsEditedMode && !string.IsNullOrEmpty(viewmodel.XML))
            {
                strData = viewmodel.XML;
            }
            else
            {
                strData = QuestionCreator.GetQuestionData(this, QuestionsType.LineItem);
            }
            // Throws if the text is not a single well-formed XML element; the reader is closed
            // after a successful parse.
            StringReader str = new StringReader(strData);
            XElement element = XElement.Load(str);
            str.Close();
            return element;
        }

        /// <summary>
        /// 根据节点xml初始化当前视图模型
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isEdited"></param>
        /// <returns></returns>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            LineItem lineItem = XmlHelper.DeSerialize<LineItem>(item.ToString());
            // HasInterpretation is forced on. This Load never calls SetCheckedByAnswer, so edit
            // mode changes only the IsEditedMode flag here.
            lineItem.HasInterpretation = true;
            lineItem.IsEditedMode = isEdited;
            // DefaultNum takes the item count; for example, 4 items give 4.
            lineItem.DefaultNum = lineItem.Items.Count;

            // Width and MinWidth both get the model's MinWidth, and Height and MinHeight both get
            // its MinHeight, so the control opens at its minimum size.
            this.Width = this.MinWidth = lineItem.MinWidth;
            this.Height = this.MinHeight = lineItem.MinHeight;

            LineItemViewModel viewmodel = new LineItemViewModel(lineItem);
            DataContext = viewmodel;

            return this;
        }
        #endregion
        #region IGetResourceXml 成员
        public string ResourceName
        {
            get { return "TestQuestions"; }
        }
        List<string> IGetResourceXml.GetResourceXml()
        {
            List<string> mediaFiles = new List<string>();
            if (DataContext is LineItemViewModel)
            {
                var model = (DataContext as LineItemViewModel).Model;

                // Each item adds one entry, TestQuestions\ plus the bare file name, for each of
                // its non-empty FirstMedia, SecondMedia and ThirdMedia. An item with a first and a
                // third file adds two entries, and repeats are not removed.
                foreach (var item in model.Items)
                {
                    if (!string.IsNullOrEmpty(item.FirstMedia))
                    {
                        mediaFiles.Add("TestQuestions\\" + Path.GetFileName(item.FirstMedia));
                    }

                    if (!string.IsNullOrEmpty(item.SecondMedia))
                    {
                        mediaFiles.Add("TestQuestions\\" + Path.GetFileName(item.SecondMedia));
                    }

                    if (!string.IsNullOrEmpty(item.ThirdMedia))
                    {
                        mediaFiles.Add("TestQuestions\\" + Path.GetFileName(item.ThirdMedia));
                    }
                }
            }
            return mediaFiles;
        }
        #endregion
        #region IParentControl 成员

        public FrameworkElement ParentDesignerItem { get; set; }

        public FrameworkElement ParentDesignerCanvas { get; set; }

        #endregion
    }
}
