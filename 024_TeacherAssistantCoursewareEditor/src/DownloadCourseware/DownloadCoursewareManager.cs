/*
 * Polls a shared downloader's progress on a 300 ms DispatcherTimer and reports it as a fraction
 * through UpdatePercent. When the fraction reaches 1, it removes the downloader from the singleton
 * DownloadManager and stops polling. Start and Stop are reference-counted through Interval, so the
 * timer only runs between the first Start and the matching last Stop. Setting uri derives a unique
 * local file name, and resourcelocation supplies the temp folder, creating it if needed.
 * _myDownloader must be assigned before the timer first ticks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Quanevel.Common.NetTaskCore;
using System.Security.Cryptography;
using System.IO;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
namespace TeacherAssistant.CoursewareEditor.DownloadCourseware
{
    public class DownloadCoursewareManager
    {
        public Quanevel.Common.NetTaskCore.DownloadManager _myManager = Quanevel.Common.NetTaskCore.DownloadManager.Instance;
        private DispatcherTimer timer = new DispatcherTimer();
        public  Quanevel.Common.NetTaskCore.Downloader _myDownloader;
        private int Interval;
        private double _percent;
        
        private string name = string.Empty;
        private System.Uri _uri;

        public UpdatePercentDelegate UpdatePercent;
        public DownloadCoursewareManager()
        {
            InitTimer();
        }
        private void InitTimer()
        {
            timer.Interval = TimeSpan.FromMilliseconds(300);
            // Detaching before attaching leaves exactly one TimerEvent handler, even if InitTimer
            // runs more than once.
            timer.Tick -= new EventHandler(TimerEvent);
            timer.Tick += new EventHandler(TimerEvent);

        }
        private void TimerEvent(object sender,EventArgs e)
        {
            // Progress is divided by 100, so a Progress of 50 is reported as 0.5.
            Percent = _myDownloader.Progress/100;
            if (UpdatePercent != null)
            {
                UpdatePercent(Percent);
            }
            // The download counts as finished only when the quotient is exactly 1, for example at
            // a Progress of 100.
            if (_myDownloader.Progress/100 == 1)
            {
                _myManager.RemoveDownload(_myDownloader);
                timer.Stop();
            }
        }
        public void Start()
        {
            // The post-increment compares the old count, so only the first Start starts the timer;
            // later calls just raise the count.
            if (Interval++ == 0)
                timer.Start();
        }
        public void Stop()
        {
            // The timer stops only when the count was 1 before this call, that is, on the Stop
            // that balances the first Start.
            if (Interval-- == 1)
                timer.Stop();
        }

        public void Drop()
        {
            // Resetting the count makes the next Start restart the timer, however many Starts came
            // before.
            Interval = 0;
            timer.Stop();
            
        }

        public delegate void UpdatePercentDelegate(double percent);

        public double Percent { get{return _percent;}set{_percent=value;}}
        public System.Uri uri { get{return _uri;}
            set
            {
                _uri = value;
                // The name is only derived when the URI text contains a dot; otherwise name and
                // realname keep their previous values.
                if (value.ToString().IndexOf('.') > -1)
                {
                    name = uri.ToString().Split('/').Last();
                    // For a URI ending in "/lesson.ppt", name becomes "lesson.ppt" and realname
                    // becomes "lesson@" plus a new GUID plus ".ppt".
                    realname = namewithoutext + "@" + Guid.NewGuid().ToString() + "." + ext;
                }
            } }
        private string ext { get 
        {
            try
            {
                // With no dot, Split returns the whole name as the last segment.
                return name.Split('.').Last();
            }
            catch
            {
                return string.Empty;
            }
        } }
        private string namewithoutext
        { get
        {
            try
            {
                // With no dot, LastIndexOf returns -1 and Remove throws, so the catch returns an
                // empty string instead.
                return name.Remove(name.LastIndexOf('.'));
            }
            catch
            {
                return string.Empty;
            }
        } }
        public string realname { get; set; }
        public string resourcelocation
        {
            get 
            {
                try
                {
                    
                    // The returned path ends with a backslash, so callers can append a file name
                    // directly.
                    string path = RootPathConfig.PreparationBasePath + "\\temp" + "\\";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    return path;
                }
                catch(IOException ex) 
                {
                    throw ex;
                }

            }
        }


    }
}
