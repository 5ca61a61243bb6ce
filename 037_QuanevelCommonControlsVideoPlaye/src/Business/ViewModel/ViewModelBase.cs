using System.Windows;

namespace Quanevel.Common.Business.ViewModel
{
    /// <summary>
    /// 视图模型基类：TWindow sets View when it takes the model as DataContext; the view's
    /// Loaded/Unloaded run Load/UnLoad, and Load initializes the data.
    /// </summary>
    public class ViewModelBase : NotifyBase, IViewModel
    {
        private IView _view;

        public IView View
        {
            get { return _view; }
            set
            {
                FrameworkElement old = _view as FrameworkElement;
                if (old != null)
                {
                    old.Loaded -= OnViewLoaded;
                    old.Unloaded -= OnViewUnloaded;
                }
                _view = value;
                FrameworkElement element = value as FrameworkElement;
                if (element != null)
                {
                    element.Loaded += OnViewLoaded;
                    element.Unloaded += OnViewUnloaded;
                    if (element.IsLoaded)
                    {
                        Load(element, new RoutedEventArgs(FrameworkElement.LoadedEvent));
                    }
                }
            }
        }

        /// <summary>
        /// The window showing this model, when the view is one.
        /// </summary>
        public Window Window
        {
            get { return _view as Window; }
        }

        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            Load(sender, e);
        }

        private void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            UnLoad(sender, e);
        }

        protected virtual void Load(object sender, RoutedEventArgs e)
        {
            InitializeData();
        }

        protected virtual void UnLoad(object sender, RoutedEventArgs e)
        {
        }

        public virtual void InitializeData()
        {
        }
    }
}
