/*
 * Models a multiple-answer choice question: its title, explanation, media, option list, list of
 * correct answers and three font styles, with PropertyChanged for binding. DefaultNum drives the
 * option list: setting it resizes Options through SetOptions, relabels them A, B, C and so on, and
 * switches DisplayMode between paired odd and even values. The answer and the options' IsChecked
 * flags are kept in step both ways: assigning RightAnswer checks the matching options, and
 * SetAnswerByChecked rebuilds the list from the checks. Members marked XmlIgnore and
 * IgnoreDataMember hold play-time state (images, edit and play flags, the option count) that is
 * not saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 多选模板
    /// </summary>
    public class MultipleChoice : INotifyPropertyChanged
    {
        /// <summary>
        /// Labels given to options by position in SetOptions; the option at index i gets Code[i],
        /// so Ids follow list order.
        /// </summary>
        private string[] Code = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };
        /// <summary>
        /// MinWidth and MinHeight raise PropertyChanged on every set, even when the value is
        /// unchanged, unlike the other properties.
        /// </summary>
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

        private MultipleChoiceDisplayMode _displayMode;
        /// <summary>
        /// 显示模式
        /// </summary>
        public MultipleChoiceDisplayMode DisplayMode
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
        /// Holds the Ids of the correct options. The setter ignores null and the same list
        /// instance, and resyncs each option's IsChecked before notifying. Changes made to the list
        /// in place, as in SetAnswerByChecked and SetOptions, raise no RightAnswer notification.
        /// </summary>
        private List<string> _rightAnswer = new List<string>();
        /// <summary>
        /// 正确答案
        /// </summary>
        public List<string> RightAnswer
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
        /// Excluded from both XML and data-contract serialization, so it is play-time display state
        /// only.
        /// </summary>
        private BitmapImage _judgementBmp;
        /// <summary>
        /// 动画显示状态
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
        /// <summary>
        /// Starts true and is not saved by either serializer.
        /// </summary>
        private bool _isEditedMode = true;
        /// <summary>
        /// 是否可编辑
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

        private bool _isPlayMode;
        /// <summary>
        /// 是否在播放模式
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
        /// Option count. Setting a new value resizes Options, then fixes DisplayMode parity: more
        /// than five options needs an even mode, and five or fewer an odd one. E.g. mode 1 with
        /// DefaultNum 6 becomes mode 2, and mode 2 with DefaultNum 4 becomes mode 1. Setting the
        /// same count again does nothing.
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
                        DisplayMode = (MultipleChoiceDisplayMode)(dis + 1);
                    }
                    else if (_defaultNum <= 5 && dis % 2 == 0)
                    {
                        DisplayMode = (MultipleChoiceDisplayMode)(dis - 1);
                    }
                    NotifyPropertyChanged("DefaultNum");
                }
            }
        }

        /// <summary>
        /// This is a public field rather than a property, so it raises no change notification;
        /// XmlSerializer still writes it because it writes public fields.
        /// </summary>
        public ObservableCollection<Option> OptionsBackup = new ObservableCollection<Option>();

        /// <summary>
        /// Replacing the collection raises Options, while adding or removing items is reported by
        /// the ObservableCollection itself. SetOptions edits the backing field's collection in
        /// place.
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
        /// Each style starts as its own FontAttribute with an empty font name, size 0 and a black
        /// colour.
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
        /// Checks exactly the options whose Id is in answer and unchecks the rest. answer must not
        /// be null, which the RightAnswer setter guarantees for its own call.
        /// </summary>
        public void SetCheckedByAnswer(List<string> answer)
        {
            for (int i = 0; i < Options.Count; i++)
            {
                if (answer.Contains(Options[i].Id))
                {
                    Options[i].IsChecked = true;
                }
                else
                {
                    Options[i].IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Overload with no answer: it unchecks every option and leaves RightAnswer as it is.
        /// </summary>
        public void SetCheckedByAnswer()
        {
            for (int i = 0; i < Options.Count; i++)
            {
                Options[i].IsChecked = false;
            }
        }

        /// <summary>
        /// Reverse of SetCheckedByAnswer: empties RightAnswer and refills it with the checked Ids
        /// in option order, e.g. with B and D checked it gives ["B", "D"]. The list is changed in
        /// place, so no RightAnswer notification is raised.
        /// </summary>
        public void SetAnswerByChecked()
        {
            RightAnswer.Clear();
            for (int i = 0; i < Options.Count; i++)
            {
                if (Options[i].IsChecked)
                {
                    RightAnswer.Add(Options[i].Id);
                }
            }
        }

        /// <summary>
        /// Resets the play-time state of each option (tappable, unchecked, no judgement image)
        /// without touching RightAnswer or the question's own JudgementBmp.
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


        /// <summary>
        /// Grows the list by appending blank Options, or shrinks it by removing from the end and
        /// dropping each removed option's Id from RightAnswer, then relabels the first num options.
        /// E.g. with four options, RightAnswer ["B","D"] and num 2: index 3 (D) and then index 2
        /// (C) are removed, RightAnswer becomes ["B"], and the Ids stay A and B.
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
                    // Counts down from the last index, so each RemoveAt leaves the indexes still
                    // to visit unchanged.
                    int index = count - i - 1;
                    if (RightAnswer.Contains(_options[index].Id))
                    {
                        RightAnswer.Remove(_options[index].Id);
                    }
                    _options.RemoveAt(index);
                }
            }
            // Runs after resizing, so new options get Ids too and the remaining ones are
            // renumbered from A.
            for (int i = 0; i < num; i++)
            {
                _options[i].Id = Code[i];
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
