using System.Collections.ObjectModel;

namespace Quanevel.Common.Business.ViewModel
{
    /// <summary>
    /// 对象选择列表视图模型: the objects of the page shown (CurrentObjectList), those the user
    /// ticked (SelectedItems) and the commands offered for them (Commands: move, delete, ...).
    /// </summary>
    public class ObjectSelectListViewModel<T> : ViewModelBase
    {
        private ObservableCollection<T> _CurrentObjectList = new ObservableCollection<T>();
        public ObservableCollection<T> CurrentObjectList
        {
            get { return _CurrentObjectList; }
            set
            {
                _CurrentObjectList = value ?? new ObservableCollection<T>();
                SelectedItems.Clear();
                RaisePropertyChanged("CurrentObjectList");
            }
        }

        private ObservableCollection<T> _SelectedItems = new ObservableCollection<T>();
        public ObservableCollection<T> SelectedItems
        {
            get { return _SelectedItems; }
            set
            {
                _SelectedItems = value ?? new ObservableCollection<T>();
                RaisePropertyChanged("SelectedItems");
            }
        }

        public ObservableCollection<CommandItem> Commands { get; } = new ObservableCollection<CommandItem>();
    }
}
