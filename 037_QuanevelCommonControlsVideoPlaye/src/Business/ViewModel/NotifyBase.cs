using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Quanevel.Common.Business.ViewModel
{
    /// <summary>
    /// 属性变更通知基类 (binary serialized with the saved User; its subscribers are not)
    /// </summary>
    [Serializable]
    public class NotifyBase : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// this.RaisePropertyChanged(r => r.Name): raises for the property the expression names.
    /// </summary>
    public static class NotifyBaseExtend
    {
        public static void RaisePropertyChanged<T, TProperty>(this T notify, Expression<Func<T, TProperty>> property) where T : NotifyBase
        {
            Expression body = property.Body;
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }
            notify.RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }
    }
}
