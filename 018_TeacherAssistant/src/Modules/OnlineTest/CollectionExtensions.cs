using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TeacherAssistant
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return source == null ? new ObservableCollection<T>() : new ObservableCollection<T>(source);
        }
    }
}
