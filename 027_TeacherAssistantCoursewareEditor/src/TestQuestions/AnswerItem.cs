/*
 * Holds one row of three text labels (left, middle, right) and raises PropertyChanged when a
 * setter receives a different string, so bound views refresh. LineItem keeps collections of these
 * both for the correct answers and for the generated position tags such as "L1", "M1" and "R1".
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 答案项模型
    /// </summary>
    public class AnswerItem : INotifyPropertyChanged
    {
        /// <summary>
        /// All three start as empty strings rather than null; LineItem relies on an empty Second to
        /// mean the middle column is not in use.
        /// </summary>
        private string _first = "";
        private string _second = "";
        private string _third = "";

        /// <summary>
        /// 左侧选项
        /// </summary>
        public string First
        {
            get { return _first; }
            set
            {
                // Ordinal string comparison, so assigning identical text raises no event.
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


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises nothing when no handler is subscribed.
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
