using System;
using System.ComponentModel;

namespace TeacherAssistant.Models
{
    /// <summary>
    /// A module of the main window's menu (MainWindowViewModel.ActionMenuItemList): checking it
    /// opens the module's view (ContentViewType); IsSelectedRecord keeps whether it is shown as a
    /// column, IsSelected is the column editor's copy of it.
    /// </summary>
    public class ActionMenuItem : INotifyPropertyChanged, IDisposable
    {
        private bool _isChecked;
        private bool _isSelected = true;
        private bool _isSelectedRecord = true;
        private ImageListInColumnsCustomization _columnsType;

        public ActionMenuItem(string title, Type contentViewType, string image, string activateImage)
        {
            Title = title;
            ContentViewType = contentViewType;
            Image = image;
            ActivateImage = activateImage;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; private set; }

        /// <summary>
        /// The view the module shows (the key of MainWindowViewModel.NavViewItemsViewDict).
        /// </summary>
        public Type ContentViewType { get; private set; }

        public string Image { get; private set; }

        public string ActivateImage { get; private set; }

        /// <summary>
        /// The module the menu opens on; always a column.
        /// </summary>
        public bool DefaultColumn { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public bool IsSelectedRecord
        {
            get { return _isSelectedRecord; }
            set { _isSelectedRecord = value; OnPropertyChanged("IsSelectedRecord"); }
        }

        public ImageListInColumnsCustomization ColumnsType
        {
            get { return _columnsType; }
            set { _columnsType = value; OnPropertyChanged("ColumnsType"); }
        }

        /// <summary>
        /// Lets go of the handlers (the view model's) when the main window closes.
        /// </summary>
        public void Dispose()
        {
            PropertyChanged = null;
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
