/*
 * A question element that edits or previews a fill-in-the-blanks question stored as XML. Load
 * deserializes the XML into a FillBlanks model, wraps it in a FillBlanksViewModel and sets that as
 * DataContext; the visual content is built later, on the Loaded event, by QuestionCreator from
 * that view model. Save asks QuestionCreator for the current question data as an XML string and
 * parses it back into an element. For content to appear, Load must have set DataContext before a
 * Loaded event fires.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.Interface;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using System.IO;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View
{
    /// <summary>
    /// FillBlanksControl.xaml 的交互逻辑
    /// FB
    /// </summary>
    public partial class FillBlanksControl : UserControl, IElementControl
    {
        /// <summary>
        /// 是否已经初始化试题
        /// </summary>
        private bool isLoaded = false;

        #region 成员变量

        /// <summary>
        /// 课件包
        /// </summary>
        public Courseware course { get; set; }

        /// <summary>
        /// 设计器模式 还是 预览模式
        /// false : 设计模式
        /// true ： 预览模式
        /// </summary>
        public bool IsPresent { get; set; }

        #endregion

        public FillBlanksControl(Courseware course, bool IsPresent = false)
        {
            InitializeComponent();
            this.SizeChanged += FillBlanksControl_SizeChanged;
            this.Loaded += FillBlanksControl_Loaded;
            this.course = course;
            this.IsPresent = IsPresent;
        }

        void FillBlanksControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The isLoaded guard keeps repeated Loaded events, such as after re-parenting, from
            // adding a second copy; while DataContext is still null the flag stays false, so a
            // later Loaded can still build the content.
            if (DataContext != null && !isLoaded)
            {
                // DataContext must be a FillBlanksViewModel, as Load sets it; any other type makes
                // the cast below throw.
                isLoaded = true;
                // 填空
                var FillBlanks = QuestionCreator.CreateFillBlanks((FillBlanksViewModel)DataContext);
                FillBlanks.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                FillBlanks.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                FillBlanks.Margin = new Thickness(0);
                LayoutGrid.Children.Add(FillBlanks);
                // Placed in the first row of LayoutGrid and stretched with no margin to fill it.
                Grid.SetRow(FillBlanks, 0);
            }
        }

        void FillBlanksControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Pins explicit Height and Width to the size just laid out.
            this.Height = e.NewSize.Height;
            this.Width = e.NewSize.Width;
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public XElement Save(XElement rawitem)
        {
            string xmlstring = QuestionCreator.GetQuestionData(this, QuestionsType.FillBlanks);
            StringReader sr = new StringReader(xmlstring);
            // Parses the generated string into a fresh XElement; the reader is closed once parsing
            // finishes.
            XElement xe = XElement.Load(sr);
            sr.Close();
            return xe;
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            var fb = XmlHelper.DeSerialize<FillBlanks>(item.ToString());
            fb.IsEditedMode = isEdited;
            // In preview mode (isEdited false) the model runs SetAnswerByBlanks before the view
            // model is built; edit mode skips it.
            if (!isEdited)
            {
                fb.SetAnswerByBlanks();
            }
            // Fixes both size and minimum size at 800 by 600 device-independent units.
            Width = MinWidth = 800;
            Height = MinHeight = 600;
            FillBlanksViewModel vm = new FillBlanksViewModel(fb);
            this.DataContext = vm;
            return this;
        }
    }
}
