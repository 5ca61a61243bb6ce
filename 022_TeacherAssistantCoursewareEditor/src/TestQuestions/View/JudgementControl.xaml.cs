/*
 * Shows one judgement question in the courseware editor and converts it to and from XML. Load
 * deserializes a node into a Judgement model, sizes the control from the model's minimums and sets
 * a JudgementViewModel as DataContext. The first Loaded event after that has QuestionCreator build
 * the question into LayoutGrid, so Load must run before the control first loads. Save reuses the
 * view model's stored XML outside edit mode and otherwise rebuilds it from the control. MediaList
 * holds audio and video controls for ReleaseObject to stop and release, and GetResourceXml lists
 * the media files the question refers to.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using System.IO;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View
{
    /// <summary>
    /// 判断题题目显示类
    /// </summary>
    public partial class JudgementControl : UserControl, IElementControl, IGetResourceXml,IQuestionsMedia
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

        public bool IsPresent { get; set; }


        /// <summary>
        /// Only wires events and creates an empty MediaList; the question content is built later in
        /// the Loaded handler.
        /// </summary>
        public JudgementControl(Courseware course,bool IsPresent=false)
        {
            Course = course;

            InitializeComponent();
            SizeChanged += new SizeChangedEventHandler(JudgementControl_SizeChanged);
            Loaded += new RoutedEventHandler(JudgementControl_Loaded);
            MediaList = new List<UserControl>();

            this.IsPresent = IsPresent;
        }

        /// <summary>
        /// 装载视图模型时调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void JudgementControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire each time the control re-enters the visual tree, so isLoaded keeps a
            // second copy of the question out of LayoutGrid. If Loaded fires before Load sets
            // DataContext, nothing is built and a later Loaded event can still build it.
            if (DataContext != null && !isLoaded)
            {
                isLoaded = true;

                // The cast throws if DataContext is not a JudgementViewModel, and
                // ParentDesignerItem must already be assigned to reach the created control.
                var control = QuestionCreator.CreateJudgement((JudgementViewModel)DataContext, this.ParentDesignerItem);
                control.HorizontalAlignment = HorizontalAlignment.Stretch;
                control.VerticalAlignment = VerticalAlignment.Stretch;
                control.Margin = new Thickness(0);
                LayoutGrid.Children.Add(control);
                Grid.SetRow(control, 0);
            }
        }

        /// <summary>
        /// Copies the rendered size into Width and Height, so the explicit size follows each resize
        /// instead of staying at the values Load set.
        /// </summary>
        void JudgementControl_SizeChanged(object sender, SizeChangedEventArgs e)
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
                    // Each registered control's Content must be a Grid, because the as-cast result
                    // is dereferenced directly. Only ContentControl children holding a
                    // VideoDisplayer are checked, and only those in the Playing state are stopped.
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
                // Audio and video controls are released before the list is emptied; any other
                // UserControl entry is simply dropped.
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
            // Stops playing video but keeps MediaList, unlike ReleaseObject, so the media stay
            // usable.
            StopAllMedia();
        }
        #endregion
        /// <summary>
        /// 释放模块
        /// </summary>
        public void ReleaseObject()
        {
            // Playing video is stopped before its control is released, and MediaList is empty
            // afterwards.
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
            JudgementViewModel viewmodel = DataContext as JudgementViewModel;
            // Outside edit mode with non-empty stored XML, that string is returned unchanged;
            // otherwise QuestionCreator rebuilds it from the current control. DataContext must
            // already hold a JudgementViewModel or this line throws.
            if (!viewmodel.Model.IsEditedMode && !string.IsNullOrEmpty(viewmodel.XML))
            {
                strData = viewmodel.XML;
            }
            else
            {
                strData = QuestionCreator.GetQuestionData(this, QuestionsType.Judgement);
            }
            // XElement.Load throws if the string is not one well-formed element.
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
            Judgement judge = XmlHelper.DeSerialize<Judgement>(item.ToString());
            // HasInterpretation is forced on whatever the XML said, and outside edit mode
            // SetCheckedByAnswer runs before the view model is built.
            judge.HasInterpretation = true;
            judge.IsEditedMode = isEdited;

            if (!isEdited)
            {
                judge.SetCheckedByAnswer("");
            }

            // DefaultNum records the option count, for example 2 for a question with two options.
            judge.DefaultNum = judge.Options.Count;
            // The chained assignment gives MinWidth the model's value and Width the same value. A
            // model MinWidth of 300 therefore starts the control 300 wide, and layout cannot
            // shrink it below that.
            this.Width = this.MinWidth = judge.MinWidth;
            this.Height = this.MinHeight = judge.MinHeight;

            JudgementViewModel viewmodel = new JudgementViewModel(judge);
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
            if (DataContext is JudgementViewModel)
            {
                var model = (DataContext as JudgementViewModel).Model;
                if (!string.IsNullOrEmpty(model.Media))
                {
                    // Path.GetFileName drops the directory, so a Media of D:\res\clip.mp4 becomes
                    // TestQuestions\clip.mp4.
                    mediaFiles.Add("TestQuestions\\" + Path.GetFileName(model.Media));
                }

                // Each option with media adds one entry, and duplicates are kept, so two options
                // using the same file give two entries.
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
