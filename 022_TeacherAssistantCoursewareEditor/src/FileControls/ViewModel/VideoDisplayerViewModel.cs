/*
 * Holds bindable playback state for a video display: current position, total length, volume and a
 * full-screen flag. Each setter stores the value and notifies under the property's own name; no
 * playback logic lives here.
 */
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Threading;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel
{
    public class VideoDisplayerViewModel : ObservableObject
    {
        private double _currentTimeValue;
        /// <summary>
        /// Starts non-zero, at 0.01 rather than 0, while the current position starts at 0, until a
        /// real length is assigned.
        /// </summary>
        private double _totalTimeValue = 0.01;
        /// <summary>
        /// Volume starts at 100 until a setter changes it.
        /// </summary>
        private double _currentVolumeValue = 100;
        private bool _isFullScreen;

        public VideoDisplayerViewModel()
        {
        }

        public double CurrentTimeValue
        {
            get { return _currentTimeValue; }
            set
            {
                _currentTimeValue = value;
                Notify("CurrentTimeValue");
            }
        }

        public double TotalTimeValue
        {
            get { return _totalTimeValue; }
            set
            {
                _totalTimeValue = value;
                Notify("TotalTimeValue");
            }
        }

        public double CurrentVolumeValue
        {
            get { return _currentVolumeValue; }
            set
            {
                _currentVolumeValue = value;
                Notify("CurrentVolumeValue");
            }
        }

        public bool isFullScreen
        {
            get { return _isFullScreen; }
            set
            {
                _isFullScreen = value;
                // The notified name is lowercase to match this property's declared name, so
                // bindings must use that exact spelling.
                Notify("isFullScreen");
            }
        }
    }
}
