using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace TeacherAssistant.Marking.Windows
{
    public enum PageStatus
    {
        Normal,
        Loading,
        Failed
    }

    /// <summary>
    /// Base of the pages: property change notice and a loading / failed status for the view.
    /// </summary>
    public abstract class PageBase : Page, INotifyPropertyChanged
    {
        private PageStatus status;

        public PageStatus Status
        {
            get => status;
            protected set
            {
                if (status == value)
                    return;
                status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Shows the loading status until the result is disposed; a status set meanwhile (Failed)
        /// stays.
        /// </summary>
        protected IDisposable LoadIndicator(bool isLoading)
        {
            if (isLoading)
                Status = PageStatus.Loading;
            return new Indicator(this);
        }

        private sealed class Indicator : IDisposable
        {
            private readonly PageBase page;

            public Indicator(PageBase page)
            {
                this.page = page;
            }

            public void Dispose()
            {
                if (page.Status == PageStatus.Loading)
                    page.Status = PageStatus.Normal;
            }
        }
    }
}
