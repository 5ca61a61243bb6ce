/*
 * Holds the recorder's user-facing settings (capture area type, audio source type, lesson name,
 * start-button and area-validity flags) and raises PropertyChanged so bound WPF controls and the
 * view model see the same state. The lesson-name getter builds a default name when none is set and
 * strips characters that Windows forbids in file names, so its value can go straight into a save
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace PreBookRecorder
{
    public class RecorderConfigModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as Maximized, so a new model records the full primary screen until another area
        /// type is chosen.
        /// </summary>
        private int _areaType = (int)ShotArea.Maximized;
        /// <summary>
        /// 获取或设置截屏区域标识
        /// </summary>
        /// <value>
        /// 全屏、工作区或自定义区域
        /// </value>
        public int AreaType
        {
            get { return _areaType; }
            set
            {
                // Raises the event only on a real change, so a binding that writes back the same
                // value triggers no second notification.
                if (value != _areaType)
                {
                    _areaType = value;
                    Notify("AreaType");
                }
            }
        }

        public int GetAreaType()
        {
            return _areaType;
        }

        /// <summary>
        /// Defaults to 0, which the view model treats as microphone plus system sound; it also
        /// checks for -1 to skip the audio device check entirely.
        /// </summary>
        private int _voiceType;
        /// <summary>
        /// 获取或设置录音类型
        /// </summary>
        /// <value>
        /// 0：全部；1：只有麦克风；2：只有系统声音
        /// </value>
        public int VoiceType
        {
            get { return _voiceType; }
            set
            {
                if (value != _voiceType)
                {
                    _voiceType = value;
                    Notify("VoiceType");
                }
            }
        }

        private string weikeName;
        /// <summary>
        /// 获取或设置微课名
        /// </summary>
        /// <value>
        /// 微课名
        /// </value>
        public string WeikeName
        {
            get
            {
                // A blank or null name is replaced by ChapterName plus a 12-digit yyyyMMddHHmm
                // stamp plus "-微课"; a null ChapterName concatenates as empty, leaving only the
                // stamp and suffix.
                if (string.IsNullOrWhiteSpace(weikeName)) 
                {
                    weikeName = ChapterName + DateTime.Now.ToString("yyyyMMddHHmm") + "-微课";
                }
                if (string.IsNullOrEmpty(weikeName))
                {
                    weikeName = ChapterName + DateTime.Now.ToString("yyyyMMddHHmm") + "-微课";
                }
                //替换掉非法字符
                var r = new Regex("[/\\\\\":*?<>|]");
                // Removes / \ " : * ? < > | and stores the result back in the field, so "a:b?c"
                // becomes "abc" and later reads return the stripped name.
                weikeName = r.Replace(weikeName, "");
                return weikeName;
            }
            set
            {
                // Unlike AreaType and VoiceType, this setter notifies even when the value is
                // unchanged.
                weikeName = value;
                Notify("WeikeName");
            }

        }
        /// <summary>
        /// Plain field with no notification; it is only read when WeikeName has to build a default
        /// name.
        /// </summary>
        public string ChapterName; 

        /// <summary>
        /// Both flags start true; the view model sets them to false when a custom area is 50 units
        /// or smaller in either dimension.
        /// </summary>
        private bool startEnable = true;
        public bool StartEnable
        {
            get { return startEnable; }
            set { startEnable = value; Notify("StartEnable"); }
        }

        private bool _selectedAreaIsValid=true;

        public bool SelectedAreaIsValid
        {
            get { return _selectedAreaIsValid; }
            set { _selectedAreaIsValid = value; Notify("SelectedAreaIsValid"); }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise passes the given property name to
        /// every subscriber.
        /// </summary>
        protected void Notify(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
