/*
 * Holds the state of one blank or distractor box in a fill-in test template, saved and loaded
 * through XmlSerializer; only members marked XmlElement go into the XML. FillControlState chooses
 * what the box shows: its label, tooltip, and right or wrong markers are read-only properties
 * computed from that state together with ShowText and AnswerText. Setters raise Notify for these
 * computed names so bindings re-read them. The answer-or-distractor label is built from
 * ChoiceIndex, ChoiceCount and IsAnswerBox.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Xml.Serialization;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    /// <summary>
    /// 填空选择题ViewModel
    /// </summary>
    [XmlType("FillTestControlViewModel")]
    public class FillTestControlViewModel : ObservableObject
    {
        public delegate void ClozeControlFocus(object obj);
        /// <summary>
        /// Marked XmlIgnore so the serializer skips this public delegate field; nothing in this
        /// class invokes it.
        /// </summary>
        [XmlIgnore]
        public ClozeControlFocus ClozeControlFocusCommand;
        public FillTestControlViewModel()
        {
            // Replaces the FontModel from the field initializer with size 20 and a fixed family.
            // FillBlankModel is XmlIgnore, so a loaded box always starts with this font.
            FillBlankModel = new FontModel() { FontSize = 20, FontFamily = new FontFamily("微软雅黑") };
        }

        DesignerItem _curDesItem;
       
        /// <summary>
        /// Starts in Edit, so a newly created box shows the "空NN" numbering label.
        /// </summary>
        private TeachingTemplateEnum.GalleryState _fillControlState = TeachingTemplateEnum.GalleryState.Edit;
        /// <summary>
        /// 窗体状态
        /// </summary>
        [XmlElement]
        public TeachingTemplateEnum.GalleryState FillControlState
        {
            get { return _fillControlState; }
            set
            {
                _fillControlState = value;
                // No equality check here, unlike IsCurrentPage: every assignment notifies, even
                // one with the same state.
                Notify("FillControlState");
                
                // These properties are computed from the state and have no setters of their own,
                // so naming them here is the only way bindings learn they changed. AnswerBoxText
                // is a plain auto property, so notifying it only makes bindings read it again.
                Notify("ChoiceText");
                Notify("ChoiceTextToolTip");
                Notify("AnswerBoxText");
                Notify("IsWrongVisibility");
                Notify("IsRightVisibility");
                
            }
        }

       
        [XmlIgnore]
        public DesignerItem CurDesItem
        {
            get { return _curDesItem; }
            set { _curDesItem = value; }
        }

        /// <summary>
        /// 文本框提示文字
        /// </summary>
        [XmlIgnore]
        public string ChoiceText
        {
            get
            {
                // "d2" pads the number to two digits. The label shows ChoiceIndex plus one, so
                // ChoiceIndex 0 gives "空01", and the default of 1 gives "空02".
                string format = "空{0:d2}";
                if (FillControlState.Equals(TeachingTemplateEnum.GalleryState.Edit))//编辑状态
                {
                    return string.Format(format, (this.ChoiceIndex + 1));
                }
                else if (FillControlState.Equals(TeachingTemplateEnum.GalleryState.Preview))//预览状态
                {
                    // Preview and Judge both show the entered text with its CRLF pairs already
                    // removed by the ShowText getter.
                    if (!string.IsNullOrEmpty(ShowText))
                    {
                        return ShowText;
                    }
                    else
                    {
                        return "";
                    }
                }
                else if (FillControlState.Equals(TeachingTemplateEnum.GalleryState.Judge))//批改状态
                {
                    if (!string.IsNullOrEmpty(ShowText))
                    {
                        return ShowText;
                    }
                    else
                    {
                        return "";
                    }
                }
                else if (FillControlState.Equals(TeachingTemplateEnum.GalleryState.Answer))//答案状态
                {
                    // Joins the answers with ';' and then cuts the last separator. For ["a","b"]
                    // it builds "a;b;" and returns "a;b". An empty list leaves answerStr empty, so
                    // the Substring call is never reached with length zero.
                    string answerStr = "";
                    foreach (string answer in AnswerText)
                    {
                        answerStr += answer + ";";
                    }
                    if (!string.IsNullOrEmpty(answerStr))
                    {
                        return answerStr.Substring(0, answerStr.Length - 1);
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }

            }
        }

        /// <summary>
        /// 文本框提示文字ToolTip
        /// </summary>
        [XmlIgnore]
        public string ChoiceTextToolTip
        {
            // Same as ChoiceText except in Edit, where the tooltip is empty instead of showing the
            // numbering label.
            get
            {
                if (FillControlState.Equals(TeachingTemplateEnum.GalleryState.Edit))//编辑状态
                {
                    return "";
                }
                else if (FillControlState.Equals(TeachingTemplateEnum.GalleryState.Preview) || FillControlState.Equals(TeachingTemplateEnum.GalleryState.Judge))//预览状态
                {
                    if (!string.IsNullOrEmpty(ShowText))
                    {
                        return ShowText;
                    }
                    else
                    {
                        return "";
                    }
                }
                else if (FillControlState.Equals(TeachingTemplateEnum.GalleryState.Answer))//答案状态
                {
                    string answerStr = "";
                    foreach (string answer in AnswerText)
                    {
                        answerStr += answer + ";";
                    }
                    if (!string.IsNullOrEmpty(answerStr))
                    {
                        return answerStr.Substring(0, answerStr.Length - 1);
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }

               
            }
        }

        /// <summary>
        /// 答案框的提示文字
        /// </summary>
       [XmlIgnore]   
       public string AnswerBoxText
       {
           // Has no backing field and raises no notification of its own; only the FillControlState
           // and AnswerText setters announce this name.
           get;
           set;
       }

        /// <summary>
        /// 是否显示错误框
        /// </summary>
        [XmlIgnore]
        public Visibility IsWrongVisibility
        {
            get
            {
                // Shown only in Judge, when IsHadIndex is still -1 or ShowText is not an exact
                // entry of AnswerText. List.IndexOf compares strings by case-sensitive equality,
                // so with AnswerText ["cat"] the text "Cat" counts as wrong.
                if (IsHadIndex == -1 || AnswerText.IndexOf(ShowText) == -1)
                {
                    if (FillControlState.Equals(TeachingTemplateEnum.GalleryState.Judge))
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示正确框
        /// </summary>
        [XmlIgnore]
        public Visibility IsRightVisibility
        {
            get
            {
                // The condition is the exact opposite of the one for IsWrongVisibility, so in
                // Judge exactly one marker is visible, and outside Judge both are collapsed.
                // Neither the ShowText nor the IsHadIndex setter notifies either marker; they
                // refresh only when FillControlState is assigned.
                if (IsHadIndex == -1)
                {
                    return Visibility.Collapsed;
                }
                if (AnswerText.IndexOf(ShowText) != -1)
                {
                    if (FillControlState.Equals(TeachingTemplateEnum.GalleryState.Judge))
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 空号
        /// </summary>
        private int _choiceIndex = 1;
        [XmlElement]
        public int ChoiceIndex
        {
            get { return _choiceIndex; }
            set
            {
                _choiceIndex = value;
                // AnswerTypeText and ChoiceText both use the index, so both are notified with it.
                Notify("ChoiceIndex");
                Notify("ChoiceText");
                Notify("AnswerTypeText");
            }
        }

        private string _showText = "";
        /// <summary>
        /// XmlIgnore: the text typed in is not saved with the courseware.
        /// </summary>
        [XmlIgnore]
        public string ShowText
        {
            // The stored value keeps its line breaks; only the value read back drops "\r\n" pairs.
            // A lone "\n" stays.
            get { return _showText.Replace("\r\n",""); }
            set
            {
                _showText = value;
                Notify("ShowText");
                Notify("ChoiceText");
            }
        }

        /// <summary>
        /// 答案列表
        /// </summary>
        private List<string> _answerText = new List<string>();
        [XmlElement]
        public List<string> AnswerText
        {
            get { return _answerText; }
            // Notifications fire only when the whole list is replaced. Adding to or removing from
            // the returned list raises nothing, and ChoiceTextToolTip is not notified even on
            // replacement.
            set
            {
                _answerText = value;
                Notify("AnswerText");
                Notify("ChoiceText");
                Notify("AnswerBoxText");
            }
        }

        /// <summary>
        /// 填空的DesignerCanvas
        /// </summary>
        private string _fillBlankDocumentString;
        [XmlElement]
        public string FillBlankDocumentString
        {
            get { return this._fillBlankDocumentString; }
            set
            {
                // Saved to the XML as a plain string, with no change to its content on the way.
                this._fillBlankDocumentString = value;
                Notify("FillBlankDocumentString");
            }
        }

        /// <summary>
        /// 控件的背景色设置
        /// </summary>
        private SolidColorBrush _selectBackColor = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Selection colours are view-only and not saved; they reset to white and transparent on
        /// load.
        /// </summary>
        [XmlIgnore]
        public SolidColorBrush SelectBackColor
        {
            get { return _selectBackColor; }
            set
            {
                _selectBackColor = value;
                Notify("SelectBackColor");
            }
        }

        /// <summary>
        /// 选中边框色
        /// </summary>
        private Color _selectBorderColor = Colors.Transparent;
        [XmlIgnore]
        public Color SelectBorderColor
        {
            get { return _selectBorderColor; }
            set
            {
                _selectBorderColor = value;
                Notify("SelectBorderColor");
            }
        }

        /// <summary>
        /// 课件对象
        /// </summary>
        private Courseware _course;
        /// <summary>
        /// Plain reference with no notification; it is not saved, so it must be set again after
        /// loading.
        /// </summary>
        [XmlIgnore]
        public Courseware Course
        {
            get { return _course; }
            set { _course = value; }
        }

        /// <summary>
        /// 字体模型
        /// </summary>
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
        /// 是否选中
        /// </summary>
        private bool _isSelect;
        [XmlIgnore]
        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                _isSelect = value;
                Notify("IsSelect");
            }
        }

        /// <summary>
        /// 是否是答案框
        /// </summary>
        private bool _isAnswerBox = true;
         /// <summary>
         /// Defaults to true, so a new box is an answer box. Changing it does not notify
         /// AnswerTypeText or WaterMarkText, which both depend on it.
         /// </summary>
         [XmlElement]
        public bool IsAnswerBox
        {
            get { return _isAnswerBox; }
            set
            {
                _isAnswerBox = value;
                Notify("IsAnswerBox");
            }
        }

        
        private bool _isHadAnswer;
        /// <summary>
        /// 是否有答案
        /// </summary>
        [XmlIgnore]
        public bool IsHadAnswer
        {
            get { return _isHadAnswer; }
            set
            {
                _isHadAnswer = value;
                Notify("IsHadAnswer");
            }
        }

        /// <summary>
        /// -1 means no match index has been set; both markers treat it as not right, so in Judge a
        /// new box shows the wrong marker.
        /// </summary>
        private int _isHadIndex = -1;
         [XmlIgnore]
        public int IsHadIndex
        {
            get { return _isHadIndex; }
            set
            {
                _isHadIndex = value;
                Notify("IsHadIndex");
            }
        }
        /// <summary>
        /// 干扰项的位置
        /// </summary>
        private int _choiceCount;
      /// <summary>
      /// Used only as an offset in AnswerTypeText; its setter does not notify that label.
      /// </summary>
      [XmlElement]
        public int ChoiceCount
        {
            get { return _choiceCount; }
            set
            {
                _choiceCount = value;
                Notify("ChoiceCount");
            }
        }

      [XmlIgnore]
        public String AnswerTypeText
        {
            get
            {
                if (IsAnswerBox)
                {
                    // An answer box is numbered from ChoiceIndex alone: ChoiceIndex 2 gives "答03".
                    return "答"+(ChoiceIndex + 1).ToString("d2");
                }
                else
                {
                    // With ChoiceCount 0 this gives the same number as the formula below,
                    // ChoiceIndex plus one.
                    if (ChoiceCount == 0)
                    {
                        return "扰"+(ChoiceIndex +1).ToString("d2");
                    }
                    else
                    {
                        // Distractors are numbered after the offset: ChoiceIndex 5 with
                        // ChoiceCount 3 gives 5+1-3 = 3, shown as "扰03". When ChoiceCount is
                        // larger than ChoiceIndex plus one the number becomes negative, and "d2"
                        // then shows, for example, "-01".
                        return "扰" + (ChoiceIndex +1- ChoiceCount).ToString("d2");
                    }
                }
              
            }
        }

        [XmlIgnore]
        public String WaterMarkText
        {
            get
            {
                // The hint text depends only on IsAnswerBox and is computed on every read.
                if (!IsAnswerBox)
                {
                    return "单击此处输入干扰内容";

                }
                else
                {
                    return "单击此处输入对应填空的答案";
                }
            }
        }

        /// <summary>
        /// 控件ID
        /// </summary>
        private string _clozeControlId;
        /// <summary>
        /// Saved to the XML so a loaded box keeps its control id.
        /// </summary>
        [XmlElement]
        public string ClozeControlId
        {
            get { return _clozeControlId; }
            set
            {
                _clozeControlId = value;
                Notify("ClozeControlId");
            }
        }

        /// <summary>
        /// 是否当前页
        /// </summary>
        private bool _isCurrentPage;
        [XmlIgnore]
        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set
            {
                // Only an actual change raises the notification, so assigning the same value again
                // is silent.
                if (_isCurrentPage != value)
                {
                    _isCurrentPage = value;
                    Notify("IsCurrentPage");
                }
            }
        }
        private TeachingTemplateEnum.TemplateType _templateModel;
        /// <summary>
        /// 题型类型
        /// </summary>
        [XmlIgnore]
        public TeachingTemplateEnum.TemplateType TemplateModel
        {
            get { return _templateModel; }
            set
            {
                _templateModel = value;
                Notify("TemplateModel");
                // ControlWidth is computed from the template type, so its binding is refreshed
                // together with it.
                Notify("ControlWidth");
            }
        }

        /// <summary>
        /// XmlSerializer skips this get-only property. Text templates are 800 wide and all
        /// others are 600.
        /// </summary>
        public int ControlWidth
        {
            get
            {
                if (TemplateModel == TeachingTemplateEnum.TemplateType.Text)
                {
                    return 800;
                }
                else
                {
                    return 600;
                }
            }
        }
    }
}
