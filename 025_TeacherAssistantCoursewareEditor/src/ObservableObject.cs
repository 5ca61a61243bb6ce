using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Base of the editor's bindable models: Notify raises PropertyChanged.
    /// </summary>
    [Serializable]
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void Notify<T>(Expression<Func<T>> property)
        {
            Notify(((MemberExpression)property.Body).Member.Name);
        }
    }
}
