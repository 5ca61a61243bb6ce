/*
 * A base view model for teaching templates that holds a title, a template description, a type name
 * and the owning courseware, and exposes style, preview and edit commands bound to no-op virtual
 * handlers. Construction sets the courseware first, which calls InitCourse once a non-null
 * courseware arrives, then runs InitField and InitCommand. Derived classes override these hooks
 * and the handlers. Persisting goes through SerializeToXml. The static DeserializeFromXml reads
 * the stored TypeName back to choose which concrete type to rebuild.
 */
using System;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Media;
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    public class TeachingTemplateBaseViewModel : ObservableObject
    {
        #region 字段和属性

        private ImageSource _titleImgSource;
        public ImageSource TitleImgSource
        {
            get { return _titleImgSource; }
        }

        private string _title; 
        [XmlIgnore]
        public string Title
        {
            get { return _title; }
            set 
            { 
                _title = value;
                this.Notify("Title");
            }
        }

        private Entity.TemplateDescriptionViewModel _templateDesVm;
        [XmlElement]
        public Entity.TemplateDescriptionViewModel TemplateDesVm
        {
            get { return _templateDesVm; }
            set { _templateDesVm = value; }
        }


        protected string _typeName;
        [XmlElement]
        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; }
        }

        /// <summary>
        /// Assigned through the Course setter, which calls InitCourse only on the first change from
        /// null to a non-null value.
        /// </summary>
        private CoursewareEditor.PageManager.Courseware _course;
        [XmlIgnore]
        public CoursewareEditor.PageManager.Courseware Course
        {
            get { return _course; }
            set 
            {
                // InitCourse runs before _course is assigned, so inside an override the Course
                // property still returns null and the parameter must be used instead.
                if(_course==null&&value!=null)
                {
                    InitCourse(value);
                }
                _course = value;
            }
        }

        private TeacherAssistant.CoursewareEditor.Core.DesignerItem _curDesItem;
        [XmlIgnore]
        public DesignerItem CurDesItem
        {
            get { return _curDesItem; }
            set { _curDesItem = value; }
        }
        #endregion

        #region Command
        [XmlIgnore]
        public ICommand PreviewCommand
        {
            get;
            set;
        }

        [XmlIgnore]
        public ICommand EditCommand
        {
            get;
            set;
        }

        [XmlIgnore]
        public ICommand TextStyleCommand
        {
            get;
            set;
        }

        [XmlIgnore]
        public ICommand TextMultiMediaStyleCommand
        {
            get;
            set;
        }

        [XmlIgnore]
        public ICommand MultiMediaStyleCommand
        {
            get;
            set;
        }

        [XmlIgnore]
        public ICommand GotFocusCommand
        {
            get;
            set;
        }

        #endregion
        #region 构造函数

        /// <summary>
        /// 无参构造函数，序列化时调用
        /// </summary>
        public TeachingTemplateBaseViewModel():this(null)
        {
            // The chained constructor has already run InitField and InitCommand with a null
            // courseware, so both run again here and replace the fields and commands with new
            // instances.
            InitField();
            InitCommand();
        }


        /// <summary>
        /// 初始化构造函数
        /// </summary>
        /// <param name="course">课件</param>
        public TeachingTemplateBaseViewModel(PageManager.Courseware  course)
        {
            // Setting Course comes before InitField, so a non-null courseware reaches InitCourse
            // before the fields exist, and InitField afterwards resets the title, description and
            // type name.
            this.Course = course;
            InitField();
            InitCommand();
        }

        #endregion

        #region 事件和方法

        #region 序列化和反序列化

        /// <summary>
        /// 转换xml字符串
        /// </summary>
        /// <returns>xml字符串</returns>
        public virtual string SerializeToXml()
        {
            // Passes the base type as the contract type regardless of the runtime type; derived
            // classes can override this virtual method.
            return TeachingTemplateSerializeHelper.SerializeDataContractToXml(this, typeof(TeachingTemplateBaseViewModel));
        }


        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="xml">流 ("TypeName"，xml格式序列化后的字符串)</param>
        /// <returns>序列化对象</returns>
        public static TeachingTemplateBaseViewModel DeserializeFromXml(string xml)
        {
            // XElement.Parse throws on malformed XML, and a missing TypeName element makes the
            // Value access throw.
            XElement element = XElement.Parse(xml);
            // TypeName holds a Type.ToString() name without an assembly, so Type.GetType resolves
            // it only from the calling assembly or the core library and otherwise returns null.
            Type type = Type.GetType(element.Element("TypeName").Value);
            // A type that resolves but does not derive from this class yields null; a null type is
            // not rejected here and is passed on to the helper.
            if (type != null && !typeof(TeachingTemplateBaseViewModel).IsAssignableFrom(type))
            {
                return null;
            }
            // The as-cast turns a result of any other type into null rather than throwing.
            return TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(xml, type) as TeachingTemplateBaseViewModel;
        }


        #endregion

      
        /// <summary>
        /// 更新双向绑定
        /// </summary>
        public virtual void UpdateBinding()
        {
            // Raises change notifications for the style and focus command properties so bound
            // controls re-read them; PreviewCommand and EditCommand are not notified.
            this.Notify("TextStyleCommand");
            this.Notify("TextMultiMediaStyleCommand");
            this.Notify("MultiMediaStyleCommand");
            this.Notify("GotFocusCommand");
        }
        #endregion
        #region 初始化字段和生成命令

        /// <summary>
        /// 初始化字段
        /// </summary>
        protected virtual void InitField()
        {
            _title = "";
            _templateDesVm = new Entity.TemplateDescriptionViewModel();
            // DeserializeFromXml uses this value to pick the concrete type, so a derived class
            // that keeps it unchanged comes back as the base type.
            _typeName = typeof(TeachingTemplateBaseViewModel).ToString();
           
        }

        /// <summary>
        /// 初始化命令
        /// </summary>
        protected virtual void InitCommand()
        {
            // Each command forwards its parameter to a virtual handler that does nothing in this
            // class, so behaviour comes only from overrides.
            PreviewCommand = new DelegateCommand<object>(PreviewCommandExecute);
            EditCommand = new DelegateCommand<object>(EditCommandExecute);
            TextStyleCommand = new DelegateCommand<object>(TextStyleCommandExecute);
            TextMultiMediaStyleCommand = new DelegateCommand<object>(TextMultiMediaStyleCommandExecute);
            MultiMediaStyleCommand = new DelegateCommand<object>(MultiMediaStyleCommandExecute);
        }

        /// <summary>
        /// Hook for derived classes, called from the Course setter at most once per
        /// null-to-non-null change; empty here.
        /// </summary>
        protected virtual void InitCourse(PageManager.Courseware course)
        {

        }

        #endregion

        #region 命令执行相关
        /// <summary>
        /// 预览命令操作
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void PreviewCommandExecute(object obj)
        {

        }
        /// <summary>
        /// 编辑命令操作
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void EditCommandExecute(object obj)
        {

        }

        protected virtual void TextStyleCommandExecute(object obj)
        {

        }

        protected virtual void TextMultiMediaStyleCommandExecute(object obj)
        {

        }

        protected virtual void MultiMediaStyleCommandExecute(object obj)
        {

        }

        #endregion
    }
}
