using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 判断题模板: two options labelled "对" and "错", RightAnswer is the label of the true one.
    /// </summary>
    public class Judgement : INotifyPropertyChanged
    {
        private string[] Code = new string[] { "对", "错" };
        private string groupName;

        private int minWidth = 800;
        public int MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; NotifyPropertyChanged("MinWidth"); }
        }

        private int minHeight = 600;
        public int MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; NotifyPropertyChanged("MinHeight"); }
        }

        private JudgementDisplayMode _displayMode;
        /// <summary>
        /// 显示模式
        /// </summary>
        public JudgementDisplayMode DisplayMode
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

        private BitmapImage _judgementBmp;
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
            set { groupName = value; NotifyPropertyChanged("GroupName"); }
        }

        private bool _isEditedMode = true;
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

        private int _defaultNum;
        /// <summary>
        /// 默认选项数量 (at most two)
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
                    NotifyPropertyChanged("DefaultNum");
                }
            }
        }

        public ObservableCollection<Option> OptionsBackup = new ObservableCollection<Option>();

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

        private FontAttribute _titleAttribute = new FontAttribute();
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

        private FontAttribute _interpretationAttribute = new FontAttribute();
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
        /// Appends or trims options from the end, then labels them "对", "错" by position.
        /// </summary>
        private void SetOptions(int num)
        {
            num = Math.Min(num, Code.Length);
            int count = _options.Count;
            for (int i = count; i < num; i++)
            {
                _options.Add(new Option());
            }
            for (int index = count - 1; index >= num; index--)
            {
                if (RightAnswer.Equals(_options[index].Id))
                {
                    RightAnswer = "";
                }
                _options.RemoveAt(index);
            }
            for (int i = 0; i < num; i++)
            {
                _options[i].Id = Code[i];
            }
        }

        /// <summary>
        /// Checks only the option whose Id equals answer.
        /// </summary>
        public void SetCheckedByAnswer(string answer)
        {
            foreach (Option item in Options)
            {
                item.IsChecked = item.Id == answer;
            }
        }

        /// <summary>
        /// Resets play state on each option: tappable, unchecked, no judgement image.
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

        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
