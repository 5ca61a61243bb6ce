/*
 * Item for the date lists: an integer Value paired with its display text Show, each setter raising
 * PropertyChanged so bound views refresh.
 */
using System.ComponentModel;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.SelectDate
{
    public class DataModel : INotifyPropertyChanged
    {
        private int _value;
        private string _show;
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                Notify("Value");
            }
        }

        public string Show
        {
            get
            {
                return _show;
            }
            set
            {
                _show = value;
                Notify("Show");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string property)
        {
            // Raises the event only when a handler is attached. With none, setting a property just
            // stores the value.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
