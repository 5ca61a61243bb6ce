/*
 * Models one option row of a question: up to three text parts (left, middle, right), a media path
 * for each part, and display-only state made of two judgement images and two nullable flags. Every
 * setter compares with the stored value and raises PropertyChanged only on a real change.
 * XmlIgnore and IgnoreDataMember keep the images and flags out of XML and data-contract
 * serialization, so only the texts and media paths persist and the rest come back as null after
 * loading. LineItem holds these rows in its Items collection and adds blank ones or trims from the
 * end when its row count changes.
 */
using System;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 选项模型
    /// </summary>
    public class Item : INotifyPropertyChanged
    {
        /// <summary>
        /// Text parts default to empty strings, while the media paths below default to null, so
        /// code reading a media path must handle null.
        /// </summary>
        private string _first = "";
        private string _second = "";
        private string _third = "";
        private string _firstMedia;
        private string _secondMedia;
        private string _thirdMedia;
        /// <summary>
        /// Null means there is no judgement image to show; neither image is restored from
        /// serialized data.
        /// </summary>
        private BitmapImage _judgementBmp = null;
        /// <summary>
        /// Both flags start at null, which by the remarks on the properties means "absent" rather
        /// than "unknown" (false).
        /// </summary>
        private bool? _isLright = null;
        private bool? _isRright = null;
        private BitmapImage _judgementBmp2 = null;

        /// <summary>
        /// 左侧选项
        /// </summary>
        public string First
        {
            get { return _first; }
            set
            {
                if (_first != value)
                {
                    _first = value;
                    NotifyPropertyChanged("First");
                }
            }
        }

        /// <summary>
        /// 中间选项
        /// </summary>
        public string Second
        {
            get { return _second; }
            set
            {
                if (_second != value)
                {
                    _second = value;
                    NotifyPropertyChanged("Second");
                }
            }
        }

        /// <summary>
        /// 右侧选项
        /// </summary>
        public string Third
        {
            get { return _third; }
            set
            {
                if (_third != value)
                {
                    _third = value;
                    NotifyPropertyChanged("Third");
                }
            }
        }

        /// <summary>
        /// 左侧选项媒体对象路径
        /// </summary>
        public string FirstMedia
        {
            get { return _firstMedia; }
            set
            {
                if (_firstMedia != value)
                {
                    _firstMedia = value;
                    NotifyPropertyChanged("FirstMedia");
                }
            }
        }

        /// <summary>
        /// 中间选项媒体对象路径
        /// </summary>
        public string SecondMedia
        {
            get { return _secondMedia; }
            set
            {
                if (_secondMedia != value)
                {
                    _secondMedia = value;
                    NotifyPropertyChanged("SecondMedia");
                }
            }
        }

        /// <summary>
        /// 右侧选项媒体对象路径
        /// </summary>
        public string ThirdMedia
        {
            get { return _thirdMedia; }
            set
            {
                if (_thirdMedia != value)
                {
                    _thirdMedia = value;
                    NotifyPropertyChanged("ThirdMedia");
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
                // BitmapImage is compared by reference, so assigning a new instance with the same
                // content still raises the event.
                if (_judgementBmp != value)
                {
                    _judgementBmp = value;
                    NotifyPropertyChanged("JudgementBmp");
                }
            }
        }

        /// <summary>
        /// 选项的有无属性（左侧）
        /// </summary>
        /// <remarks>用于连线题：有-true、无-null、未知-false</remarks>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool? IsLRight
        {
            get { return _isLright; }
            set
            {
                // Lifted nullable comparison: null to false counts as a change and raises the
                // event, while true to true does not.
                if (_isLright != value)
                {
                    _isLright = value;
                    NotifyPropertyChanged("IsLRight");
                }
            }
        }

        /// <summary>
        /// 选项的有无属性（右侧）
        /// </summary>
        /// <remarks>用于连线题：有-true、无-null、未知-false</remarks>
        [XmlIgnore]
        [IgnoreDataMember]
        public bool? IsRRight
        {
            get { return _isRright; }
            set
            {
                if (_isRright != value)
                {
                    _isRright = value;
                    NotifyPropertyChanged("IsRRight");
                }
            }
        }

        /// <summary>
        /// A second judgement image, independent of JudgementBmp and likewise excluded from
        /// serialization.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public BitmapImage JudgementBmp2
        {
            get { return _judgementBmp2; }
            set
            {
                if (_judgementBmp2 != value)
                {
                    _judgementBmp2 = value;
                    NotifyPropertyChanged("JudgementBmp2");
                }
            }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Same null-guarded raise as in the other models: no subscribers, no call.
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
