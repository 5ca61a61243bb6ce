/*
 * Holds the state of one fill-in-the-blank blank in a teaching template and is saved with
 * XmlSerializer: members marked XmlElement are stored, and those marked XmlIgnore exist only at
 * run time. The label text, the tooltip and the right and wrong marks are all computed on read
 * from FillControlState, ShowText, AnswerText and ChoiceIndex. The setters of those inputs raise
 * Notify for the computed names as well as their own, so bound views read them again.
 */
using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Core;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Windows;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using GalleryState = TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum.TeachingTemplateEnum.GalleryState;
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    /// <summary>
    /// The XmlType name sets the element type name used when an instance is serialized.
    /// </summary>
    [XmlType(TypeName = "ObjectiveFillTestControlViewModel")]
    public class ObjectiveFillTestControlViewModel : ObservableObject
    {
        /// <summary>
        /// The callback field below is marked XmlIgnore because XmlSerializer also writes public
        /// fields, and it cannot serialize a delegate.
        /// </summary>
        public delegate void ClozeControlFocus(object obj);
        [XmlIgnore]
        public ObjectiveFillTestControlViewModel.ClozeControlFocus ClozeControlFocusCommand;

        private DesignerItem _curDesItem;
        /// <summary>
        /// This setter raises no change notification, so a binding on CurDesItem will not see later
        /// assignments.
        /// </summary>
        [XmlIgnore]
        public DesignerItem CurDesItem
		{
            get { return _curDesItem; }
            set
            {
                _curDesItem = value;
            }
		}

        private string _fillBlankDocumentString;
        [XmlElement]
        public string FillBlankDocumentString
        {
            get { return _fillBlankDocumentString; }
            set
            {
                _fillBlankDocumentString = value;
                this.Notify("FillBlankDocumentString");
            }
        }

        /// <summary>
        /// 控件课件
        /// </summary>
        private TeacherAssistant.CoursewareEditor.PageManager.Courseware _course;
        [XmlIgnore]
        public TeacherAssistant.CoursewareEditor.PageManager.Courseware Course
        {
            get { return _course; }
            set
            {
                _course = value;
            }
        }

        /// <summary>
        /// It defaults to Edit, so a new blank shows its numbered label until another state is set.
        /// </summary>
        private GalleryState _fillControlState = GalleryState.Edit;
        /// <summary>
        /// 填空控件的状态
        /// </summary>
        [XmlElement]
        public GalleryState FillControlState
        {
            get { return _fillControlState; }
            set
            {
                _fillControlState = value;
                // Each computed property depends on the state, so every dependent name is raised
                // here, not just the property itself.
                this.Notify("FillControlState");
                this.Notify("ChoiceText");
                this.Notify("ChoiceTextToolTip");
                this.Notify("IsWrongVisibility");
                this.Notify("IsRightVisibility");
            }
        }

        private FontModel _fillBlankModel = new FontModel();
        [XmlIgnore]
        public FontModel FillBlankModel
        {
            get { return _fillBlankModel; }
            set
            {
                _fillBlankModel = value;
                Notify("FillBlankModel");
            }
        }
        /// <summary>
        /// 选择项的显示文本
        /// </summary>
        [XmlElement]
        public string ChoiceText
        {
            get
            {
                // In Edit the label is the number ChoiceIndex plus one, padded to two digits: the
                // default ChoiceIndex of 1 gives 空02, and 0 gives 空01. A value of 99 or more gives
                // three digits.
                string _str = "空{0:d2}";
                if (FillControlState.Equals(GalleryState.Edit))
                {
                    return string.Format(_str, ChoiceIndex + 1);
                }
                else if (FillControlState.Equals(GalleryState.Preview))
                {
                    // A null or empty ShowText comes back as an empty string, so the binding never
                    // receives null.
                    if (string.IsNullOrEmpty(ShowText))
                        return "";
                    else
                        return ShowText;
                }
                else if (FillControlState.Equals(GalleryState.Judge))
                {
                    if (!string.IsNullOrEmpty(ShowText))
                    {
                        return ShowText;
                    }
                    else { return ""; }
                }
                else if (FillControlState.Equals(GalleryState.Answer))
                {
                    // In Answer state all accepted answers are joined with ';' and the final
                    // separator is cut off. For example, ["a","b"] becomes "a;b;" and then "a;b".
                    // A list holding one empty string gives ";", which becomes "".
                    string _str_1 = "";
                    foreach (string str in AnswerText)
                    {
                        _str_1 += str + ";";
                    }
                    // An empty AnswerText leaves the string empty, and this check keeps Substring
                    // from being called with length -1.
                    if (!string.IsNullOrEmpty(_str_1))
                    {
                        return _str_1.Substring(0, _str_1.Length - 1);
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// 选择项的提示信息
        /// </summary>
        [XmlIgnore]
        public string ChoiceTextToolTip
        {
            get
            {
                // Edit shows only the numbered label, so no tooltip is given there.
                if (FillControlState.Equals(GalleryState.Edit))
                {
                    return "";
                }
                else if (FillControlState.Equals(GalleryState.Preview) || FillControlState.Equals(GalleryState.Judge))
                {
                    if (!string.IsNullOrEmpty(ShowText))
                    {
                        return ShowText;
                    }
                    return "";
                }
                else if (FillControlState.Equals(GalleryState.Answer))
                {
                    // This repeats the Answer-state join used by ChoiceText, so the tooltip shows
                    // the same text as the label.
                    string _str_1 = "";
                    foreach (string str in AnswerText)
                    {
                        _str_1 += str + ";";
                    }
                    if (!string.IsNullOrEmpty(_str_1))
                    {
                        return _str_1.Substring(0, _str_1.Length - 1);
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// The backing field _maxWidth is declared further down and starts at 150.
        /// </summary>
        [XmlIgnore]
        public double MaxWidth
        {
            get { return _maxWidth; }
            set { _maxWidth = value;
            this.Notify("MaxWidth");
            }
        }

        /// <summary>
        /// 错误标记的显示或隐藏
        /// </summary>
        [XmlIgnore]
        public Visibility IsWrongVisibility
        {
            get
            {
                // A blank with no entered text and no answers, in Judge state, is never marked
                // wrong.
                if (IsEmptyRight())
                {
                    return Visibility.Collapsed;
                }
                else if (string.IsNullOrEmpty(ShowText) || AnswerText.IndexOf(ShowText) == -1)
                {
                    if (FillControlState.Equals(GalleryState.Judge))
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }
        [XmlIgnore]
        public Visibility IsRightVisibility
        {
            get
            {
                // The empty-blank case counts as right, so the right mark shows even though
                // nothing was entered.
                if (IsEmptyRight())
                {
                    return Visibility.Visible;
                }
                else if (ShowText!="" && AnswerText.IndexOf(ShowText) != -1)
                {
                    if (FillControlState.Equals(GalleryState.Judge))
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否为空题
        /// </summary>
        private bool IsEmptyRight()
        {
            // All three conditions must hold: no entered text, an empty answer list and Judge
            // state. Outside Judge this always returns false.
            if (string.IsNullOrEmpty(ShowText) && AnswerText.Count == 0 && FillControlState.Equals(GalleryState.Judge))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// It starts at 1, so an unnumbered blank shows 空02 in Edit.
        /// </summary>
        private int _choiceIndex = 1;
        /// <summary>
        /// 控件的编号
        /// </summary>
        [XmlElement]
        public int ChoiceIndex
        {
            get { return _choiceIndex; }
            set
            {
                // The label uses this number in Edit state, so ChoiceText and ChoiceTextToolTip
                // are raised too.
                _choiceIndex = value;
                this.Notify("ChoiceIndex");
                this.Notify("ChoiceText");
                this.Notify("ChoiceTextToolTip");
            }
        }
        /// <summary>
        /// It starts empty, not null, so the comparisons in the visibility getters work on a new
        /// instance.
        /// </summary>
        private string _showText = "";
        /// <summary>
        /// 显示文本
        /// </summary>
        [XmlElement]
        public string ShowText
        {
            get { return _showText; }
            set
            {
                // The label, the tooltip and both marks read ShowText, but only the text
                // properties are raised here, so the marks are refreshed only when
                // FillControlState changes.
                _showText = value;
                Notify("ShowText");
                Notify("ChoiceText");
                Notify("ChoiceTextToolTip");
            }
        }

        /// <summary>
        /// The list starts empty, so Count and IndexOf do not meet a null list unless null is
        /// assigned.
        /// </summary>
        private List<string> _answerText = new List<string>();
        /// <summary>
        /// 答案
        /// </summary>
        [XmlElement]
        public List<string> AnswerText
        {
            get { return _answerText; }
            set
            {
                _answerText = value;
                this.Notify("AnswerText");
                this.Notify("ChoiceText");
                this.Notify("ChoiceTextToolTip");
            }
        }

        
        private string _analyseDocumentString = "";
        [XmlElement]
        public string AnalyseDocumentString
        {
            get { return _analyseDocumentString; }
            set
            {
                _analyseDocumentString = value;
                this.Notify("AnalyseDocumentString");
            }
        }
        /// <summary>
        /// Brushes and colors are not saved, and a new instance starts with a white background and
        /// a transparent border.
        /// </summary>
        private SolidColorBrush _selectBackColor = new SolidColorBrush(Colors.White);
        /// <summary>
        /// 选中时的背景色
        /// </summary>
        [XmlIgnore]
        public SolidColorBrush SelectBackColor
        {
            get { return _selectBackColor; }
            set
            {
                _selectBackColor = value;
                this.Notify("SelectBackColor");
            }
        }
        private Color _selectBorderColor = Colors.Transparent;
        [XmlIgnore]
        public Color SelectBorderColor
        {
            get { return _selectBorderColor; }
            set
            {
                _selectBorderColor = value;
                this.Notify("SelectBorderColor");
            }
        }

        private bool _isSelect = false;
        [XmlIgnore]
        public bool IsSelect
        {
            get { return _isSelect; }
            set { _isSelect = value;
            this.Notify("IsSelect");
            }
        }

        private string _clozeControlId;
        [XmlElement]
        public string ClozeControlId
        {
            get 
            {
                // When the id is null or empty, the first read creates a new GUID and keeps it, so
                // later reads return the same id. A deserialized id is not empty, so it is kept.
                // Creating the id raises no notification.
                if (string.IsNullOrEmpty(_clozeControlId))
                {
                    _clozeControlId = Guid.NewGuid().ToString();
                }
                return _clozeControlId; 
            }
            set { _clozeControlId = value;
            this.Notify("ClozeControlId");
            }
        }
        /// <summary>
        /// This is the backing field for MaxWidth, 150 by default.
        /// </summary>
        private double _maxWidth = 150d;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ObjectiveFillTestControlViewModel()
        {
            // FillBlankModel is not saved, so these font defaults are set again each time an
            // instance is built, including when XmlSerializer builds one through this
            // parameterless constructor.
            FillBlankModel.FontSize = 20;
            FillBlankModel.FontFamily = new System.Windows.Media.FontFamily("微软雅黑");
        }
    }
}
