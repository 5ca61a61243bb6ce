/*
 * Shows one multiple-choice question in the courseware editor and converts it to and from XML.
 * Load deserializes a node into a MultipleChoice model and records its option count. Outside edit
 * mode it also calls SetCheckedByAnswer, then sizes the control and sets a MultipleChoiceViewModel
 * as DataContext. The first Loaded event with that DataContext has QuestionCreator build the
 * question into LayoutGrid, so Load must come first. Save reuses stored XML outside edit mode and
 * otherwise rebuilds it. MediaList tracks audio and video controls for stopping and release, and
 * GetResourceXml lists the referenced media files.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using System.IO;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View
{
    /// <summary>
    /// 多项选择题目显示类
    /// </summary>
    public partial class MultipleChoiceControl : UserControl, IElementControl, IGetResourceXml,IQuestionsMedia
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
        /// Sets IsPresent before creating MediaList; neither depends on the other, and no content
        /// exists until the Loaded handler runs.
        /// </summary>
        public MultipleChoiceControl(Courseware course,bool IsPresent=false)
        {
            Course = course;

            InitializeComponent();
            SizeChanged += new SizeChangedEventHandler(MultipleChoiceControl_SizeChanged);
            Loaded += new RoutedEventHandler(MultipleChoiceControl_Loaded);
            this.IsPresent = IsPresent;
            MediaList = new List<UserControl>();
        }

        /// <summary>
        /// 装载时初始化选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MultipleChoiceControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs the build at most once. A Loaded event before Load leaves isLoaded false, so a
            // later one can still build the question.
            if (DataContext != null && !isLoaded)
            {
                isLoaded = true;

                // Throws unless DataContext is a MultipleChoiceViewModel. ParentDesignerItem is
                // read now, so it must be set before the control first loads.
                var control = QuestionCreator.CreateMultipleChoice((MultipleChoiceViewModel)DataContext, this.ParentDesignerItem);
                control.HorizontalAlignment = HorizontalAlignment.Stretch;
                control.VerticalAlignment = VerticalAlignment.Stretch;
                control.Margin = new Thickness(0);
                LayoutGrid.Children.Add(control);
                Grid.SetRow(control, 0);
            }
        }

        /// <summary>
        /// Pins Width and Height to the rendered size after every resize, overriding the width and
        /// height set in Load.
        /// </summary>
        void MultipleChoiceControl_SizeChanged(object sender, SizeChangedEventArgs e)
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
                    // Relies on each registered control's Content being a Grid, since the as-cast
                    // is not null-checked. Within it, only VideoDisplayer players that are Playing
                    // are stopped, and others are left as they are.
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
                // Audio and video entries are released; any other kind is only removed by the
                // Clear that follows.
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
            // Only stops video; MediaList is kept, so the media remain usable afterwards.
            StopAllMedia();
        }
        #endregion

        /// <summary>
        /// 释放模块
        /// </summary>
        public void ReleaseObject()
        {
            // Stopping comes before release, so no video is still playing when its control is
            // released. The view model and LayoutGrid content are left in place.
            StopAllMedia();
            ClearMediaList();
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
            MultipleChoiceViewModel viewmodel = DataContext as MultipleChoiceViewModel;
            // Outside edit mode with non-empty stored XML, that text is returned unchanged;
            // otherwise QuestionCreator rebuilds it for QuestionsType.MultipleChoice. A
            // DataContext of another type makes viewmodel null and this line throw.
            if (!viewmodel.Model.IsEditedMode && !string.IsNullOrEmpty(viewmodel.XML))
            {
                strData = viewmodel.XML;
            }
            else
            {
                strData = QuestionCreator.GetQuestionData(this, QuestionsType.MultipleChoice);
            }
            // Parsing throws if the text is not one well-formed element.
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
            MultipleChoice multipleChoice = XmlHelper.DeSerialize<MultipleChoice>(item.ToString());
            multipleChoice.HasInterpretation = true;
            multipleChoice.IsEditedMode = isEdited;
            // DefaultNum is taken before SetCheckedByAnswer runs, for example 4 for four options,
            // and SetCheckedByAnswer is skipped in edit mode.
            multipleChoice.DefaultNum = multipleChoice.Options.Count;
            if (!isEdited)
            {
                multipleChoice.SetCheckedByAnswer();
            }

            // Both the width and its minimum come from the model's MinWidth, and the same holds
            // for height. A MinHeight of 200 therefore opens the control 200 high, and layout
            // keeps it at least that high.
            this.Width = this.MinWidth = multipleChoice.MinWidth;
            this.Height = this.MinHeight = multipleChoice.MinHeight;

            MultipleChoiceViewModel viewmodel = new MultipleChoiceViewModel(multipleChoice);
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
            if (DataContext is MultipleChoiceViewModel)
            {
                var model = (DataContext as MultipleChoiceViewModel).Model;
                if (!string.IsNullOrEmpty(model.Media))
                {
                    // The question's own media comes first, reduced to TestQuestions\ plus its
                    // file name; for example, D:\res\pic.png gives TestQuestions\pic.png.
                    mediaFiles.Add("TestQuestions\\" + Path.GetFileName(model.Media));
                }

                // Then comes one entry per option with non-empty Media, with duplicates kept; a
                // DataContext of any other type returns an empty list.
                foreach (var item in model.Options)
                {
                    if (!string.IsNullOrEmpty(item.Media))
                    {
                        mediaFiles.Add("TestQuestions\\" + Path.GetFileName(item.Media));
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
