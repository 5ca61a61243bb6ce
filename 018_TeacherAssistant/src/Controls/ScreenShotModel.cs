/*
 * Holds the position and size of a screenshot region as four double properties. Each raises
 * PropertyChanged, so bound views update whenever one of them is set to a new value.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
namespace TeacherAssistant.Controls
{
    public class ScreenShotModel : INotifyPropertyChanged
    {
        #region 屏幕截图定位
        private double _shotTop;
        private double _shotLeft;
        private double _shotHeight;
        private double _shotWidth;
        #endregion

        #region 屏幕截图定位
        public double ShotTop
        {
            get { return _shotTop; }
            set
            {
                // Setting the same value raises nothing. NaN never compares equal, so assigning
                // NaN always notifies.
                if (value != _shotTop)
                {
                    _shotTop = value;
                    OnPropertyChanged("ShotTop");
                }
            }
        }

        public double ShotLeft
        {
            get { return _shotLeft; }
            set
            {
                if (value != _shotLeft)
                {
                    _shotLeft = value;
                    OnPropertyChanged("ShotLeft");
                }
            }
        }

        public double ShotHeight
        {
            get { return _shotHeight; }
            set
            {
                if (value != _shotHeight)
                {
                    _shotHeight = value;
                    OnPropertyChanged("ShotHeight");
                }
            }
        }

        public double ShotWidth
        {
            get { return _shotWidth; }
            set
            {
                if (value != _shotWidth)
                {
                    _shotWidth = value;
                    OnPropertyChanged("ShotWidth");
                }
            }
        }



        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached. The name passed must match the property name
        /// for bindings to refresh.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
