/*
 * Holds the state of one numbered blank in a cloze exercise: which option is the answer, which one
 * a viewer picked, and how the blank is labeled and marked in each gallery state. The
 * ChoiceChecked command receives a zero-based option position and, depending on ClozeIndexState,
 * stores it one-based. In Edit it becomes AnswerIndex; in Preview it becomes SelectIndex and the
 * SelectChoiceCommand callback is also invoked. ChoiceText and the right/wrong visibilities are
 * computed from the state and the two indexes, so each setter re-raises notifications for the
 * derived properties that read it. ChoiceIndex, AnswerIndex, ClozeControlId and the
 * ClozeControlResource collection are serialized; the selection and display state are not.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Serialization;

using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using GalleryState = TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum.TeachingTemplateEnum.GalleryState;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    [XmlType("ClozeTestControlViewModel")]
    public class ClozeTestControlViewModel : ObservableObject
    {
        /// <summary>
        /// 控件命令 
        /// </summary>
        [XmlIgnore]
        public SelectChoice SelectChoiceCommand;

        /// <summary>
        /// 窗体选中选项回调
        /// </summary>
        /// <param name="obj"></param>

        public delegate void ClozeControlFocus(object obj);

        /// <summary>
        /// Signature of the SelectChoiceCommand callback; ChoiceCheckedCommand invokes it with -1
        /// after a Preview selection.
        /// </summary>
        public delegate void SelectChoice(int choiceIndex);

        [XmlIgnore]
        public DelegateCommand<object> ChoiceChecked { get; set; }

        ObservableCollection<ClozeTestControlModel> _clozeControlResource;

        string _clozeControlId;

        /// <summary>
        /// 构造方法
        /// </summary>
        public ClozeTestControlViewModel()
        {
            ChoiceChecked = new DelegateCommand<object>(ChoiceCheckedCommand);
        }

        /// <summary>
        /// 选项组的ID
        /// </summary>
        string _groupID = Guid.NewGuid().ToString();
        /// <summary>
        /// Generated once per instance and excluded from serialization, so each deserialized
        /// instance receives a new value.
        /// </summary>
        [XmlIgnore]
        public string GroupID
        {
            get { return _groupID; }
        }

        /// <summary>
        /// 完形填空此状态
        /// </summary>
        GalleryState _clozeIndexState = GalleryState.Edit;
        [XmlIgnore]
        public GalleryState ClozeIndexState
        {
            get
            {
                return _clozeIndexState;
            }
            set
            {
                // ChoiceText and both visibilities depend on the state, so their bindings are
                // notified here as well.
                _clozeIndexState = value;
                Notify("ClozeIndexState");
                Notify("ChoiceText");
                Notify("IsWrongVisibility");
                Notify("IsRightVisibility");
            }
        }

        [XmlIgnore]
        public string ChoiceText
        {
            get
            {
                if (ClozeIndexState.Equals(GalleryState.Edit))
                {
                    // Edit shows the blank number, one above ChoiceIndex and padded to two digits:
                    // the default ChoiceIndex 1 gives 空02.
                    return string.Format("空{0:d2}", ChoiceIndex + 1);
                }
                else if (ClozeIndexState.Equals(GalleryState.Preview) ||
                        ClozeIndexState.Equals(GalleryState.Judge))
                {
                    // -1 is the initial SelectIndex, meaning nothing has been picked yet, so the
                    // blank number is shown instead of a letter.
                    if (_selectIndex == -1)
                    {
                        return string.Format("空{0:d2}", ChoiceIndex + 1);
                    }
                    else
                    {
                        // Values 1 to 4 map to A to D; any other value falls through to the 空00
                        // fallback at the end.
                        switch (SelectIndex)
                        {
                            case 1:
                                return "A";
                            case 2:
                                return "B";
                            case 3:
                                return "C";
                            case 4:
                                return "D";
                        }
                    }
                }
                else if (ClozeIndexState.Equals(GalleryState.Answer))
                {
                    // Answer state shows the correct option letter; unlike the Answer property, an
                    // out-of-range AnswerIndex yields 空00 rather than A.
                    switch (AnswerIndex)
                    {
                        case 1:
                            return "A";
                        case 2:
                            return "B";
                        case 3:
                            return "C";
                        case 4:
                            return "D";
                    }
                }

                return "空00";
            }
        }

        Visibility _isWrongVisibility = Visibility.Collapsed;
        [XmlIgnore]
        public Visibility IsWrongVisibility
        {
            get
            {
                // Marked wrong only in Judge state. Because SelectIndex starts at -1, an
                // unanswered blank shows as wrong whenever AnswerIndex is not -1.
                if (SelectIndex != AnswerIndex)
                {
                    if (ClozeIndexState.Equals(GalleryState.Judge))
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        Visibility _isRightVisibility = Visibility.Collapsed;
        [XmlIgnore]
        public Visibility IsRightVisibility
        {
            get
            {
                if (SelectIndex == AnswerIndex)
                {
                    if (ClozeIndexState.Equals(GalleryState.Judge))
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 完形填空控件控件集合源 
        /// </summary>
        public ObservableCollection<ClozeTestControlModel> ClozeControlResource
        {
            get
            {
                // Created lazily, so the getter never returns null, including after Clear sets the
                // field to null.
                if (_clozeControlResource == null)
                {
                    _clozeControlResource = new ObservableCollection<ClozeTestControlModel>();
                }
                return _clozeControlResource;
            }
            set
            {
                _clozeControlResource = value;
                Notify("ClozeControlResource");
            }
        }

        /// <summary>
        /// 默认选项数组序号
        /// </summary>
        int _choiceIndex = 1;
        [XmlElement]
        public int ChoiceIndex
        {
            get
            {
                return _choiceIndex;
            }
            set
            {
                // ChoiceText and ChoiceIndexAddOne both derive from ChoiceIndex, so they are
                // notified together with it.
                _choiceIndex = value;
                Notify("ChoiceIndex");
                Notify("ChoiceText");
                Notify("ChoiceIndexAddOne");
            }
        }

        [XmlIgnore]
        public string ChoiceIndexAddOne
        {
            get
            {
                // Display number as a two-digit string, e.g. ChoiceIndex 4 gives 05.
                return (ChoiceIndex + 1).ToString("d2");
            }
        }

        /// <summary>
        /// One-based picked option, or -1 when none has been picked; set by ChoiceCheckedCommand in
        /// Preview state.
        /// </summary>
        int _selectIndex = -1;

        [XmlIgnore]
        public int SelectIndex
        {
            get
            {
                return _selectIndex;
            }
            set
            {
                _selectIndex = value;
                Notify("SelectIndex");
                Notify("ChoiceText");
            }
        }

        /// <summary>
        /// 设置答案序号
        /// </summary>
        int _answerIndex = 1;
        [XmlElement]
        public int AnswerIndex
        {
            get
            {
                return _answerIndex;
            }
            set
            {
                // Notifies Answer and ChoiceText because both map this index to a letter.
                _answerIndex = value;
                Notify("AnswerIndex");
                Notify("ChoiceText");
                Notify("Answer");
            }
        }

        /// <summary>
        /// 获取答案
        /// </summary>
        [XmlIgnore]
        public string Answer
        {
            get
            {
                switch (AnswerIndex)
                {
                    case 1:
                        return "A";
                    case 2:
                        return "B";
                    case 3:
                        return "C";
                    case 4:
                        return "D";
                    // Any index outside 1 to 4 is reported as A.
                    default:
                        return "A";
                }
            }

        }

        /// <summary>
        /// 选项背景颜色
        /// </summary>
        SolidColorBrush _selectBackColor = new SolidColorBrush(Colors.White);
        [XmlIgnore]
        public SolidColorBrush SelectBackColor
        {
            get
            {
                return _selectBackColor;
            }

            set
            {
                _selectBackColor = value;
                Notify("SelectBackColor");
            }
        }

        /// <summary>
        /// 选项边框颜色
        /// </summary>
        Color _selectBorderColor = Colors.Transparent;
        [XmlIgnore]
        public Color SelectBorderColor
        {
            get
            {
                return _selectBorderColor;
            }

            set
            {
                _selectBorderColor = value;
                Notify("SelectBorderColor");
            }
        }

        /// <summary>
        /// 它对应的完形填空控件的id
        /// </summary>
        [XmlElement]
        public string ClozeControlId
        {
            get
            {
                return _clozeControlId;
            }
            set
            {
                _clozeControlId = value;
                Notify("ClozeControlId");
            }
        }

        /// <summary>
        /// 选项被选中命令
        /// </summary>
        /// <param name="obj"></param>
        void ChoiceCheckedCommand(object obj)
        {
            if (obj != null)
            {
                // The command parameter is a zero-based option position, and a null parameter does
                // nothing. Adding one gives the 1-to-4 numbering used by AnswerIndex, SelectIndex
                // and the letter mappings, so parameter 2 becomes 3, shown as C.
                int index = int.Parse(obj.ToString());
                // In Edit the click sets the correct answer; in Preview it records the viewer's
                // pick. Answer and Judge states ignore the click.
                if (ClozeIndexState.Equals(GalleryState.Edit))
                {
                    AnswerIndex = index + 1;
                }
                if (ClozeIndexState.Equals(GalleryState.Preview))
                {
                    SelectIndex = index + 1;
                    SelectChoiceCommand(-1);
                }
            }
        }

        public void Clear()
        {
            ClozeControlResource.Clear();
            // Assigning null raises a ClozeControlResource change notification; the next read of
            // the property creates a new empty collection.
            ClozeControlResource = null;
        }
    }
}
