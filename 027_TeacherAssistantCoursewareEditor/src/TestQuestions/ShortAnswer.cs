/*
 * An empty bindable model: it offers PropertyChanged and a private helper to raise it, but
 * declares no properties yet.
 */
using System;
using System.ComponentModel;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    public class ShortAnswer : INotifyPropertyChanged
    {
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
