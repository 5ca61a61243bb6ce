/*
 * Models a single-answer choice question with the same layout as the multiple-answer model, except
 * that the correct answer is one option Id string. Setting DefaultNum resizes and relabels Options
 * through SetOptions and adjusts DisplayMode parity. Setting RightAnswer checks only the option
 * whose Id matches and unchecks the others. Shrinking the list past the answering option clears
 * the answer. Play-time state (images, edit and play flags, option count) is not serialized.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 单选模板
    /// </summary>
    public class SingleChoice : INotifyPropertyChanged
    {
        /// <summary>
        /// Position-based option labels: SetOptions gives the option at index i the Id Code[i].
        /// </summary>
        private string[] Code = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };
        /// <summary>
        /// Backs GroupName, which, like MinWidth and MinHeight, raises PropertyChanged on every set
        /// without a change check.
        /// </summary>
        private string groupName;
        private int minWidth = 800;

        public int MinWidth
        {
            get { return minWidth; }
            set
            {
                minWidth = value;
                NotifyPropertyChanged("MinWidth");
            }
        }
        private int minHeight = 600;

        public int MinHeight
        {
            get { return minHeight; }
            set 
            {
                minHeight = value;
                NotifyPropertyChanged("MinHeight");
            }
        }

        private SingleChoiceDisplayMode _displayMode;
        /// <summary>
        /// 显示模式
        /// </summary>
        public SingleChoiceDisplayMode DisplayMode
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

        /// <summary>
        /// Id of the correct option, starting empty. The setter ignores null and an unchanged
        /// value, then checks the matching option. Because SetOptions gives distinct Ids, at most
        /// one option ends up checked, and none when the value matches no Id.
        /// </summary>
        private string _rightAnswer = "";
        /// <summary>
        /// 正确答案
        /// </summary>
        public string RightAnswer
        {
            get { return _rightAnswer; }
            set
            {
                if (value != null && _rightAnswer != value)
                {
                    _rightAnswer = value;
                    SetCheckedByAnswer(_rightAnswer);
                    NotifyPropertyChanged("RightAnswer");
                }
            }
        }

        /// <summary>
        /// Not saved by XML or data-contract serialization, so it is display state only.
        /// </summary>
        private BitmapImage _judgementBmp;
        /// <summary>
        /// 动画
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public BitmapImage JudgementBmp
        {
            get { return _judgementBmp; }
            set
            {
                if (_judgementBmp != value)
                {
                    _judgementBmp = value;
                    NotifyPropertyChanged("JudgementBmp");
                }
            }
        }

        private string _title = "";
        /// <summary>
        /// 题目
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
        /// 解释
        /// </summary>
        public string Interpretation { get; set; }
        public string GroupName
        {
            get { return groupName; }
            set
            {
                groupName = value;
                NotifyPropertyChanged("GroupName");
            }
        }
        /// <summary>
        /// Starts true and is not saved by either serializer.
        /// </summary>
        private bool _isEditedMode = true;
        /// <summary>
        /// 是否可编辑
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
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

        private bool _isPlayMode;
        /// <summary>
        /// 是否播放模式
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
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

        private bool _hasInterpretation = true;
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

        private string _media = "";
        /// <summary>
        /// 媒体名
        /// </summary>
        public string Media
        {
            get { return _media; }
            set
            {
                if (_media != value)
                {
                    _media = value;
                    NotifyPropertyChanged("Media");
                }
            }
        }

        /// <summary>
        /// Option count, not serialized. A new value resizes Options, then forces DisplayMode
        /// parity: more than five options gets an even mode, and five or fewer an odd one. E.g.
        /// mode 3 with DefaultNum 7 becomes 4, and mode 4 with DefaultNum 5 becomes 3.
        /// </summary>
        private int _defaultNum;
        /// <summary>
        /// 默认选项数量
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public int DefaultNum
        {
            get { return _defaultNum; }
            set
            {
                if (_defaultNum != value)
                {
                    _defaultNum = value;
                    SetOptions(_defaultNum);
                    int dis = (int)DisplayMode;
                    if (_defaultNum > 5 && dis % 2 != 0)
                    {
                        DisplayMode = (SingleChoiceDisplayMode)(dis + 1);
                    }
                    else if (_defaultNum <= 5 && dis % 2 == 0)
                    {
                        DisplayMode = (SingleChoiceDisplayMode)(dis - 1);
                    }
                    NotifyPropertyChanged("DefaultNum");
                }
            }
        }
        
        /// <summary>
        /// This is a public field, so XmlSerializer writes it, but assigning a new collection
        /// raises no notification.
        /// </summary>
        public ObservableCollection<Option> OptionsBackup = new ObservableCollection<Option>();

        /// <summary>
        /// SetOptions edits this collection in place; only replacing it raises Options.
        /// </summary>
        private ObservableCollection<Option> _options = new ObservableCollection<Option>();
        /// <summary>
        /// 选项集合
        /// </summary>
        public ObservableCollection<Option> Options
        {
            get { return _options; }
            set
            {
                if (_options != value)
                {
                    _options = value;
                    NotifyPropertyChanged("Options");
                }
            }
        }

        /// <summary>
        /// Three separate FontAttribute instances, one each for the title, the option text and the
        /// explanation.
        /// </summary>
        private FontAttribute _titleAttribute = new FontAttribute();
        /// <summary>
        /// 标题样式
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

        private FontAttribute _optionAttribute = new FontAttribute();
        /// <summary>
        /// 文字答案样式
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
        private FontAttribute _interpretationAttribute = new FontAttribute();
        /// <summary>
        /// 解释样式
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
        /// Appends blank Options or removes them from the end, then renumbers the first num options
        /// from A. If a removed option holds the answer, RightAnswer is set to "" through the
        /// property, which unchecks every option and raises RightAnswer. E.g. with options A to D,
        /// answer "D" and num 2: D is removed and the answer cleared, then C is removed, leaving A
        /// and B unchecked.
        /// </summary>
        private void SetOptions(int num)
        {
            int count = _options.Count;
            if (num > count)
            {
                for (int i = 0; i < num - count; i++)
                {
                    _options.Add(new Option());
                }
            }
            else if (num < count)
            {
                for (int i = 0; i < count - num; i++)
                {
                    // Walks down from the last index, so each RemoveAt leaves the lower indexes
                    // still to visit in place.
                    int index = count - i - 1;
                    if (RightAnswer.Equals(_options[index].Id))
                    {
                        RightAnswer = "";
                    }
                    _options.RemoveAt(index);
                }
            }
            // Runs after resizing, so appended options receive Ids too.
            for (int i = 0; i < num; i++)
            {
                _options[i].Id = Code[i];
            }
        }

        /// <summary>
        /// Checks each option whose Id equals answer and unchecks all the others. "" unchecks all
        /// options, because options numbered by SetOptions get letter Ids.
        /// </summary>
        public void SetCheckedByAnswer(string answer)
        {
            foreach (Option item in Options)
            {
                if (item.Id == answer)
                {
                    item.IsChecked = true;
                }
                else
                {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Resets the play-time state of every option (tappable, unchecked, no judgement image) and
        /// leaves RightAnswer as it is, so afterwards the answer and the checks can differ.
        /// </summary>
        public void ClearTrace()
        {
            foreach (Option item in Options)
            {
                item.IsCanTap = true;
                item.IsChecked = false;
                item.JudgementBmp = null;
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Creates the event args only when a handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
