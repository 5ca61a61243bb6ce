/*
 * Models one line-type question: a title, an optional interpretation, font settings, the option
 * rows (Items), the correct answers (RightAnswer) and a parallel list of position tags (AnswerTag)
 * for the left, middle and right of each row. Three setters drive the layout. DefaultNum resizes
 * both Items and AnswerTag, and DefaultColumns adds or blanks the middle tag and shifts
 * DisplayMode by 4. DisplayOrientation relabels the tags between L/R and T/B and shifts
 * DisplayMode by 8. AnswerTag and DefaultNum are not serialized, so after loading the tag list is
 * empty and the row count reads 0 whatever the length of Items, until DefaultNum is assigned
 * again.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 行测试题的子项
    /// </summary>
    public class LineItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults of 800 by 600 apply until MinWidth or MinHeight is assigned.
        /// </summary>
        private int minWidth = 800;
        private int minHeight = 600;
        /// <summary>
        /// Both collections start empty, never null; RightAnswer's setter also refuses null, so it
        /// stays non-null through the property.
        /// </summary>
        private ObservableCollection<AnswerItem> _rightAnswer = new ObservableCollection<AnswerItem>();
        private ObservableCollection<AnswerItem> _answerTag = new ObservableCollection<AnswerItem>();
        private string _title = "";
        private bool _isEditedMode = true;
        private bool _isPlayMode = false;
        private bool _hasInterpretation = true;

        /// <summary>
        /// Zero means "not yet set"; DefaultColumns skips its DisplayMode shift while the stored
        /// column count is still 0.
        /// </summary>
        private int _defaultNum = 0;
        private int _defaultColumns = 0;
        private ObservableCollection<Item> _items = new ObservableCollection<Item>();
        private FontAttribute _titleAttribute = new FontAttribute();
        private FontAttribute _optionAttribute = new FontAttribute();
        private FontAttribute _interpretationAttribute = new FontAttribute();
        /// <summary>
        /// Both start at their enum's zero value until assigned.
        /// </summary>
        private LineItemDisplayMode _displayMode;
        private LineItemOrientation _displayOrientation;
        private BitmapImage _judgementBmp = null;

        /// <summary>
        /// 题目解释
        /// </summary>
        public string Interpretation { get; set; }

        /// <summary>
        /// Unlike most setters here, MinWidth and MinHeight raise PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public int MinWidth
        {
            get { return minWidth; }
            set 
            { 
                minWidth = value;
                NotifyPropertyChanged("MinWidth");
            }
         }//宽度（最小值）
        public int MinHeight 
        {
            get { return minHeight; }
            set
            {
                minHeight = value;
                NotifyPropertyChanged("MinHeight");
            }
        }//高度（最小值）

        /// <summary>
        /// 选项排列方式
        /// </summary>
        public LineItemDisplayMode DisplayMode
        {
            get { return _displayMode; }
            set
            {
                if (_displayMode != value)
                {
                    _displayMode = value;

                    NotifyPropertyChanged("DisplayMode");
                }
            }
        }

        //选项排列方向,默认是横向
        public LineItemOrientation DisplayOrientation
        {
            // DisplayMode values 1 to 8 pair with Horizontal and 9 to 16 with the other
            // orientation, offset by 8. For example, mode 3 becomes 11 when leaving Horizontal and
            // 11 goes back to 3 on return; 0 or values outside 1 to 16 are left alone.
            get { return _displayOrientation; }
            set
            {
                if (_displayOrientation != value)
                {
                    _displayOrientation = value;
                    // The field is stored first because the relabelling helper reads
                    // _displayOrientation, not its argument.
                    SetAnswerTagByOrientation(_displayOrientation);
                    var mode = (int)DisplayMode;
                    if (_displayOrientation == LineItemOrientation.Horizontal)
                    {
                        if (mode > 8 && mode <= 16)
                        {
                            DisplayMode = (LineItemDisplayMode)(mode - 8);
                        }
                    }
                    else
                    {
                        if (mode > 0 && mode <= 8)
                        {
                            DisplayMode = (LineItemDisplayMode)(mode + 8);
                        }
                    }
                }
            }
        }
        public ObservableCollection<AnswerItem> RightAnswer
        {
            get { return _rightAnswer; }
            set
            {
                // A null assignment is silently ignored and the existing collection is kept.
                if (value != null)
                {
                    if (_rightAnswer != value)
                    {
                        _rightAnswer = value;

                        NotifyPropertyChanged("RightAnswer");
                    }
                }
            }
        }
        /// <summary>
        /// 左、中、右部分的显示标识
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public ObservableCollection<AnswerItem> AnswerTag
        {
            // The resize and relabel helpers mutate _answerTag in place, so views bound to it see
            // collection events rather than a property change.
            get { return _answerTag; }
            set
            {
                if (_answerTag != value)
                {
                    _answerTag = value;
                    NotifyPropertyChanged("AnswerTag");
                }
            }
        }
        [XmlIgnore]
        [IgnoreDataMember]
        public BitmapImage JudgementBmp 
        {
            get { return _judgementBmp; }
            set
            {
                if (_judgementBmp !=value)
                {
                    _judgementBmp = value;
                    NotifyPropertyChanged("JudgementBmp");
                }
            }
        }

        /// <summary>
        /// 题干内容
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// 可否被修改
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsEditedMode
        {
            get { return _isEditedMode; }
            set
            {
                if (_isEditedMode != value)
                {
                    _isEditedMode = value;
                    NotifyPropertyChanged("IsEditedMode");
                }
            }
        }

        /// <summary>
        /// 是否为播放模式
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool IsPlayMode
        {
            get { return _isPlayMode; }
            set
            {
                if (_isPlayMode != value)
                {
                    _isPlayMode = value;
                    NotifyPropertyChanged("IsPlayMode");
                }
            }
        }
        /// <summary>
        /// 是否有解释
        /// </summary>
        public bool HasInterpretation 
        {
            get { return _hasInterpretation; }
            set
            {
                if (_hasInterpretation != value)
                {
                    _hasInterpretation = value;
                    NotifyPropertyChanged("HasInterpretation");
                }
            }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public int DefaultNum
        {
            // Setting the row count keeps Items and AnswerTag the same length. For example, going
            // from 2 to 4 appends two blank Items and adds tags 3 and 4; going from 4 to 1 trims
            // both from the end.
            get { return _defaultNum; }
            set
            {
                if (_defaultNum != value)
                {
                    _defaultNum = value;
                    NotifyPropertyChanged("DefaultNum");

                    // Items is copied into a new collection, so the Items setter always sees a
                    // different instance and raises "Items" even when the count is unchanged;
                    // Items must not be null here, or the copy constructor throws.
                    var list = new ObservableCollection<Item>(Items);
                    SetItems(list, _defaultNum);
                    SetAnswerTagByRows(_defaultNum);
                }
            }
        }//选项行数

        [XmlIgnore]
        [IgnoreDataMember]
        public int DefaultRows
        {
            // Read-only view of the same field as DefaultNum and likewise not serialized.
            get { return _defaultNum; }
        }//选项行数

        public int DefaultColumns
        {
            get { return _defaultColumns; }
            set
            {
                if (_defaultColumns != value)
                {
                    // DisplayMode shifts only when changing from an existing column count. For
                    // example, mode 2 becomes 6 on a move to 3 columns, and 6 becomes 2 on a move
                    // to 2; the first assignment from 0, and values other than 2 or 3, leave the
                    // mode unchanged.
                    if (_defaultColumns != 0)
                    {
                        int mode = (int)DisplayMode;
                        if (value == 3)
                        {
                            DisplayMode = (LineItemDisplayMode)(mode + 4);
                        }
                        else if (value == 2)
                        {
                            DisplayMode = (LineItemDisplayMode)(mode - 4);
                        }
                    }
                    _defaultColumns = value;
                    // The middle tags are updated after the new count is stored;
                    // SetAnswerTagByRows also reads _defaultColumns when it creates later tags.
                    SetAnswerTagByColumns(_defaultColumns);
                    NotifyPropertyChanged("DefaultColumns");
                }
            }
        }

        /// <summary>
        /// 选项列表
        /// </summary>
        [XmlArrayItem("Item")]
        public ObservableCollection<Item> Items
        {
            get { return _items; }
            set
            {
                if (_items != value)
                {
                    _items = value;
                    NotifyPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// 题干字体属性
        /// </summary>
        public FontAttribute TitleAttribute
        {
            get { return _titleAttribute; }
            set
            {
                if (_titleAttribute != value)
                {
                    _titleAttribute = value;
                    NotifyPropertyChanged("TitleAttribute");
                }
            }
        }
        /// <summary>
        /// 选项字体设置
        /// </summary>
        public FontAttribute OptionAttribute
        {
            get { return _optionAttribute; }
            set
            {
                if (_optionAttribute != value)
                {
                    _optionAttribute = value;
                    NotifyPropertyChanged("OptionAttribute");
                }
            }
        }
        /// <summary>
        /// 题目解释字体设置
        /// </summary>
        public FontAttribute InterpretationAttribute
        {
            get { return _interpretationAttribute; }
            set
            {
                if (_interpretationAttribute != value)
                {
                    _interpretationAttribute = value;
                    NotifyPropertyChanged("InterpretationAttribute");
                }
            }
        }

        /// <summary>
        /// Appends blank Items or removes them from the end until the count equals num, then
        /// publishes the list through the Items setter. num is expected to be non-negative, because
        /// a negative value drives RemoveAt to a negative index, which throws.
        /// </summary>
        private void SetItems(ObservableCollection<Item> list, int num)
        {
            var preNum = list.Count;
            if (num > preNum)
            {
                for (int i = 0; i < num - preNum; i++)
                {
                    list.Add(new Item());
                }
            }
            else if (num < preNum)
            {
                for (int i = 0; i < preNum - num; i++)
                {
                    // Removes from the end each pass: with preNum 5 and num 3 it removes index 4,
                    // then index 3.
                    list.RemoveAt(preNum - i - 1);
                }
            }
            Items = list;
        }

        /// <summary>
        /// Renumbers every tag from its position using the already-stored _displayOrientation. Row
        /// index 0 becomes L1/R1 when Horizontal and T1/B1 otherwise; the middle becomes M1 only if
        /// it was already non-empty, so two-column rows keep a blank middle.
        /// </summary>
        private void SetAnswerTagByOrientation(LineItemOrientation ori)
        {
            for (int i = 0; i < _answerTag.Count; i++)
            {
                if (_displayOrientation == LineItemOrientation.Horizontal)
                {
                    _answerTag[i].First = "L" + (i + 1);
                    if (!string.IsNullOrEmpty(_answerTag[i].Second))
                    {
                        _answerTag[i].Second = "M" + (i + 1);
                    }
                    _answerTag[i].Third = "R" + (i + 1);
                }
                else
                {
                    _answerTag[i].First = "T" + (i + 1);
                    if (!string.IsNullOrEmpty(_answerTag[i].Second))
                    {
                        _answerTag[i].Second = "M" + (i + 1);
                    }
                    _answerTag[i].Third = "B" + (i + 1);
                }
            }
        }
        private void SetAnswerTagByRows(int rows)
        {
            // Numbering continues from the current count. With 2 tags and rows 4 in Horizontal
            // mode, it adds L3/R3 and L4/R4, with M3 and M4 only when _defaultColumns is 3 and
            // blank middles otherwise.
            var preNum = _answerTag.Count;
            if (rows > preNum)
            {
                for (int i = 0; i < rows - preNum; i++)
                {
                    if (_displayOrientation == LineItemOrientation.Horizontal)
                    {
                        var mid = _defaultColumns == 3 ? "M" + (preNum + i + 1) : "";
                        _answerTag.Add(new AnswerItem()
                        {
                            First = "L" + (preNum + i + 1),
                            Second = mid,
                            Third = "R" + (preNum + i + 1)
                        });
                    }
                    else
                    {
                        var mid = _defaultColumns == 3 ? "M" + (preNum + i + 1) : "";
                        _answerTag.Add(new AnswerItem()
                        {
                            First = "T" + (preNum + i + 1),
                            Second = mid,
                            Third = "B" + (preNum + i + 1)
                        });
                    }
                }
            }
            else if (rows < preNum)
            {
                for (int i = 0; i < preNum - rows; i++)
                {
                    // Shrinking drops tags from the end, so the remaining labels keep their
                    // numbers.
                    _answerTag.RemoveAt(preNum - i - 1);
                }
            }

        }
        /// <summary>
        /// A column count of 2 blanks every middle tag and 3 sets it to M plus the 1-based row
        /// index regardless of orientation; any other value leaves the tags untouched.
        /// </summary>
        private void SetAnswerTagByColumns(int columns)
        {
            for (int i = 0; i < _answerTag.Count; i++)
            {
                if (columns == 2)
                {
                    _answerTag[i].Second = "";
                }
                else if (columns == 3)
                {
                    _answerTag[i].Second = "M" + (i + 1);
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Null-guarded raise shared by all setters of this class.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
