/*
 * Hosts a sentence-making teaching template as a WPF control whose DataContext is a
 * MakeSentenceCtrlViewMode, and calls the model's IniPlay after the control loads. One constructor
 * builds a fresh model for design use; the other wraps a deserialized model and makes play mode
 * the inverse of edit mode. Save either returns the XML already stored on the model or serializes
 * the model again, and the Load overloads rebuild a control from an element's full markup.
 * Mouse-wheel input goes to one of three scroll viewers, chosen by which grid is visible and by
 * the mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// MakeSentenceControl.xaml 的交互逻辑
    /// </summary>
    public partial class MakeSentenceControl : UserControl, IElementControl, ITeachingTemplate, IDeleteRelease
    {
        #region 构造函数
        //设计模板新建控件
        public Courseware Course;
        public MakeSentenceControl(Courseware course)
        {
            Course = course;
            InitializeComponent();
            var model = new MakeSentenceCtrlViewMode();
            model.Model.Course = course;
            model.Model.DefaultNum = 3;
            DataContext = model;
            // IniPlay waits for Loaded so that it runs after InitializeComponent has built the
            // named parts, and WPF raises Loaded again each time the control is re-added to a
            // visual tree.
            Loaded += (sender, e) =>
            {
                //创建新的预览列表
                model.IniPlay();
            };
        }
        //非设计模式加载
        public MakeSentenceControl(Courseware course, MakeSentenceCtrlViewMode model)
        {
            Course = course;
            InitializeComponent();

            model.Model.Course = course;
            // With this line, a model loaded with isEdited false opens in play mode, and an edited
            // one opens with play mode off.
            model.Model.IsPlayMode = !model.Model.IsEditedMode;
            DataContext = model;
            Loaded += (sender, e) =>
            {
                model.IniPlay();
            };

        }
        #endregion
        //视图数据
        public MakeSentenceCtrlViewMode VM
        {
            get
            {
                // After ReleaseObject has set VM to null, a later read lands here and creates an
                // empty model rather than returning null.
                if (DataContext == null)
                {
                    DataContext = new MakeSentenceCtrlViewMode();
                }
                // This returns null if DataContext holds some other type, and every caller then
                // dereferences VM.Model.
                return DataContext as MakeSentenceCtrlViewMode;
            }
            set
            {
                DataContext = value;
            }
        }
        public BasicRichTextBox Interpretation
        {
            get { return interpretation; }
        }

        #region IElementControl 接口
        public XElement Save(XElement rawitem)
        {
            // Outside edit mode the stored XML string is parsed as it is, without serializing the
            // model again. An empty or null string falls through to SerializeToXml.
            if (!VM.Model.IsEditedMode)
            {

                if (!string.IsNullOrEmpty(VM.XML))
                    return XDocument.Parse(VM.XML).Root;
            }
            //解析模型生产XML
            return XDocument.Parse(VM.SerializeToXml()).Root;
        }
        //加载控件
        public IElementControl Load(XElement item, bool isEdited = false)
        {

            MakeSentenceControl ctl;
            // This overload deserializes the full element markup and has no courseware. The
            // static overload below does the same with a courseware.
            ctl = new MakeSentenceControl(null) { VM = MakeSentenceCtrlViewMode.DeserializeDataContractFromXml(item.ToString()) };
            return ctl;
        }
        public static IElementControl Load(XElement item, Courseware course, bool isEdited = false)
        {
            var model = MakeSentenceCtrlViewMode.DeserializeDataContractFromXml(item.ToString());
            // IsEditedMode must be set before the constructor runs, because the constructor reads
            // it to derive IsPlayMode.
            model.Model.IsEditedMode = isEdited;
            return new MakeSentenceControl(course, model);
        }

        #endregion
        private void Button_Click(object sender, RoutedEventArgs e)//添加图例按钮，点击取消隐藏图例浏览图层
        {
            GalleryShow.Visibility = Visibility.Visible;
        }
        public string GetInterfaceName()
        {
            return this.GetType().Name;
        }

        protected override void OnPreviewMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            // When contentGrid is visible, the edit or practice viewer scrolls depending on the
            // mode; otherwise the analysis viewer scrolls.
            if (contentGrid.Visibility == Visibility.Visible)
            {
                if (VM.Model.IsEditedMode)//如果是在编辑界面滚动鼠标
                {
                    scrollViewer1.MyMouseWheel(e);
                }
                else//在练习界面滚动鼠标
                {
                    scrollViewer2.MyMouseWheel(e);
                }
            }
            else//解析界面滚动鼠标
            {
                scrollViewer3.MyMouseWheel(e);
            }



            // Marking the preview event handled stops the wheel from also reaching the default
            // MouseWheel handling of inner controls, so only the chosen viewer scrolls.
            e.Handled = true;
        }

        #region IDeleteRelease 成员

        public void ReleaseObject()
        {
            interpretation = null;
            // The model is cleared before VM is nulled, because reading VM after nulling would
            // create and clear a new empty model.
            VM.Model.Clear();
            VM = null;
            System.GC.Collect();
        }

        #endregion
    }
}
