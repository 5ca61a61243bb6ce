/*
 * Carries only the PropertyChanged event and its private null-guarded raiser; with no properties
 * declared, an instance holds no data of its own.
 */
using System;
using System.ComponentModel;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 匹配题的子项
    /// </summary>
    public class Matching:INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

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
