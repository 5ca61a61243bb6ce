/*
 * Holds one answer choice of a choice question: its letter Id, text, media name, checked state and
 * play-time images. It raises PropertyChanged so bound views follow changes. The owning question
 * sets Id and IsChecked, and the play-time members are excluded from serialization.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 选择题选项
    /// </summary>
    public class Option : INotifyPropertyChanged
    {
        /// <summary>
        /// Makes a shallow copy with MemberwiseClone. Fields are copied by reference, including the
        /// PropertyChanged delegate, so the copy notifies the same subscribers as the original
        /// until they change.
        /// </summary>
        public Option Clone()
        {
            return (Option)this.MemberwiseClone();
        }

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

        /// <summary>
        /// Image for the checked look; like JudgementBmp it is not serialized, and nothing here
        /// sets it from IsChecked.
        /// </summary>
        private BitmapImage _checkBmp;
        /// <summary>
        /// 选中状态
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public BitmapImage CheckBmp
        {
            get { return _checkBmp; }
            set
            {
                if (_checkBmp != value)
                {
                    _checkBmp = value;
                    NotifyPropertyChanged("CheckBmp");
                }
            }
        }

        /// <summary>
        /// Text and Media start empty rather than null, so bindings get an empty string before
        /// anything is set.
        /// </summary>
        private string _text = "";
        /// <summary>
        /// 文字答案
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    NotifyPropertyChanged("Text");
                }
            }
        }

        private string _media = "";
        /// <summary>
        /// 图片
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
        /// 答案A，B，C，D...
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Saved with the option. The owning question sets it from its RightAnswer and reads it
        /// back in SetAnswerByChecked.
        /// </summary>
        private bool _isChecked;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    NotifyPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Starts true, is set back to true by the question's ClearTrace, and is not serialized.
        /// </summary>
        private bool _isCanTap = true;
        /// <summary>
        /// 是否允许用户选择
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public bool IsCanTap
        {
            get { return _isCanTap; }
            set
            {
                if (_isCanTap != value)
                {
                    _isCanTap = value;
                    NotifyPropertyChanged("IsCanTap");
                }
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
