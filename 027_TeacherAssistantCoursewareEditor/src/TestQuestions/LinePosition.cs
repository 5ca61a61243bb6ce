/*
 * Holds three 2-D points as separate X/Y coordinates together with a Geometry, raising
 * PropertyChanged when a coordinate setter receives a different value. The coordinates start at 0
 * and carry no unit or frame of their own in this code.
 */
using System.ComponentModel;
using System.Windows.Media;
using System;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    public class LinePosition : INotifyPropertyChanged
    {
        /// <summary>
        /// All six coordinates default to 0.0 until assigned.
        /// </summary>
        private double _x_one;
        private double _y_one;
        private double _x_two;
        private double _y_two;
        private double _x_three;
        private double _y_three;

        public double XOne
        {
            get { return _x_one; }
            set
            {
                // Plain double inequality: assigning the same number raises nothing, but NaN never
                // equals itself, so assigning NaN raises the event every time.
                if (_x_one != value)
                {
                    _x_one = value;
                    NotifyPropertyChanged("XOne");
                }
            }
        }
        public double YOne
        {
            get { return _y_one; }
            set
            {
                if (_y_one != value)
                {
                    _y_one = value;
                    NotifyPropertyChanged("YOne");
                }
            }
        }

        public double XTwo
        {
            get { return _x_two; }
            set
            {
                if (_x_two != value)
                {
                    _x_two = value;
                    NotifyPropertyChanged("XTwo");
                }
            }
        }

        public double YTwo
        {
            get { return _y_two; }
            set
            {
                if (_y_two != value)
                {
                    _y_two = value;
                    NotifyPropertyChanged("YTwo");
                }
            }
        }

        public double XThree
        {
            get { return _x_three; }
            set
            {
                if (_x_three != value)
                {
                    _x_three = value;
                    NotifyPropertyChanged("XThree");
                }
            }
        }

        public double YThree
        {
            get { return _y_three; }
            set
            {
                if (_y_three != value)
                {
                    _y_three = value;
                    NotifyPropertyChanged("YThree");
                }
            }

        }
        /// <summary>
        /// Auto-property with no notification, so replacing the geometry does not refresh bindings
        /// the way the coordinate setters do.
        /// </summary>
        public Geometry Gm { get; set; }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
