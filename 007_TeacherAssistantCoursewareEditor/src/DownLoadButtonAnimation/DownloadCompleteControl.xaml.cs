/*
 * Shows one status panel at a time for a courseware item and hides it again after five seconds. A
 * list assigned to CoursewareInfo passes its first element to Info as text. Each change to Info
 * restarts the timer and splits the text on '|' characters to fill CourseName and CourseGuid. The
 * same text also picks which panel to show. A timer tick or a button click collapses every panel,
 * and a click also raises a bubbling ButtonClick event that carries the current CoursewareInfo
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls; 
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.DownLoadButtonAnimation
{
    /// <summary>
    /// DownloadCompleteControl.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadCompleteControl : UserControl
    {
        /// <summary>
        /// Five-second hide timer. Every Info change stops and restarts it, so a panel stays up for
        /// five seconds after the last update. Ticks keep coming after that and just collapse the
        /// panels again.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer()
        {
            Interval = TimeSpan.FromSeconds(5)
        };
        public DownloadCompleteControl()
        {
            InitializeComponent();
            timer.Tick += new EventHandler(timer_Tick);
            // The timer runs from construction on, even before any Info arrives.
            timer.Start();
        }
        void timer_Tick(object sender, EventArgs e)
        {
            setCollapsed(this);
        }
        #region 点击事件
        /// <summary>
        /// Bubbling routed event, so any ancestor element can handle clicks without holding a
        /// reference to this control.
        /// </summary>
        public static readonly RoutedEvent ButtonClickEvent = EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DownloadCompleteControl));

        public event RoutedEventHandler ButtonClick
        {
            add { AddHandler(ButtonClickEvent, value); }
            remove { RemoveHandler(ButtonClickEvent, value); }
        }

        void RaiseButtonClickEvent(List<object> str)
        {
            // The list is passed as the source argument of the event args, so handlers read it
            // from there rather than from a custom args type.
            RoutedEventArgs routeArgs = new RoutedEventArgs(DownloadCompleteControl.ButtonClickEvent,str);
            RaiseEvent(routeArgs);
        }
        void Button_Click(object sender, RoutedEventArgs e)
        {
            // Collapses every panel before notifying listeners, the same as a timer tick.
            timer_Tick(null, null);
             RaiseButtonClickEvent(CoursewareInfo);
        }
        #endregion

        #region 属性
        public static readonly DependencyProperty CourwareNameProperty = DependencyProperty.Register("CourseName", typeof(string), typeof(DownloadCompleteControl), new PropertyMetadata("测试"));
        /// <summary>
        /// 下载文件名称
        /// </summary>
        public string CourseName
        {
            get { return (string)this.GetValue(CourwareNameProperty); }
            set { this.SetValue(CourwareNameProperty, value); }
        }
        public static readonly DependencyProperty CourseGuidProperty = DependencyProperty.Register("CourseGuid", typeof(string), typeof(DownloadCompleteControl), new PropertyMetadata(null));
        /// <summary>
        /// 课件ID
        /// </summary>
        public string CourseGuid
        {
            get { return (string)this.GetValue(CourseGuidProperty); }
            set { this.SetValue(CourseGuidProperty, value); }
        }
        /// <summary>
        /// 课件下载状态类型
        /// </summary>
        public static readonly DependencyProperty CoursewareInfoProperty = DependencyProperty.Register("CoursewareInfo",typeof(List<object>),typeof(DownloadCompleteControl),new PropertyMetadata(null,CoursewareInfoChangedCallBack));
        public List<object> CoursewareInfo
        {
            get { return (List<object>)this.GetValue(CoursewareInfoProperty); }
            set { this.SetValue(CoursewareInfoProperty, value); }
        }
        /// <summary>
        /// Copies only the first element's string into Info. A null or empty list, or a null first
        /// element, leaves Info and the visible panel unchanged.
        /// </summary>
        private static void CoursewareInfoChangedCallBack(DependencyObject d,DependencyPropertyChangedEventArgs e)
        {
            List<object> objs = e.NewValue as List<object>;
            DownloadCompleteControl dt = d as DownloadCompleteControl;
            if (objs != null && objs.Count > 0 && objs[0] != null)
            {
                dt.Info = objs[0].ToString();
            }
        }
        /// <summary>
        /// 文字信息
        /// </summary>
        public static readonly DependencyProperty InfoProperty = DependencyProperty.Register("Info", typeof(string), typeof(DownloadCompleteControl), new PropertyMetadata(null, InfoChangedCallBack));
        public string Info
        {
            get { return (string)this.GetValue(InfoProperty); }
            set { this.SetValue(InfoProperty, value); }
        }
        /// <summary>
        /// WPF skips this callback when the new string equals the old one, so repeating the same
        /// message neither restarts the timer nor reshows a hidden panel.
        /// </summary>
        private static void InfoChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DownloadCompleteControl dt = d as DownloadCompleteControl;
            string str = e.NewValue == null ? null : e.NewValue.ToString();
            dt.timer.Stop(); 
            dt.timer.Start();   
            dt.analysisString(str, dt);
        }
        /// <summary>
        /// Example: "Math|11|abc|" has '|' at indexes 4, 7 and 11. That gives CourseName "Math" and
        /// a status code of "11", read as the two characters after index 4. CourseGuid is
        /// Substring(8, 11-7-1) = "abc".
        /// </summary>
        void analysisString(string st, DownloadCompleteControl dc)
        {
            if (string.IsNullOrEmpty(st) || string.IsNullOrWhiteSpace(st))
                return;
            ArrayList list = new ArrayList();
            int num = 0;
            foreach (char c in st)
            {
                if (c.ToString() == "|")
                {
                    list.Add(num);
                }
                num++;
            }
            // Text with fewer than three '|' characters is ignored, so the name, the id and the
            // visible panel keep their earlier values.
            if (list.Count < 3)
                return;
            dc.CourseName = st.Substring(0, int.Parse(list[0].ToString()));
            dc.CourseGuid = st.Substring(int.Parse(list[1].ToString()) + 1, int.Parse(list[2].ToString()) - int.Parse(list[1].ToString()) - 1);
            // At least two more '|' characters follow the first one, so two characters always
            // exist at this offset. A code of "||" just falls to the default case.
            string str = st.Substring(int.Parse(list[0].ToString()) + 1, 2);
            setVisible(str, dc);
        }
        /// <summary>
        /// Hides every status panel. Each case in setVisible calls this before showing its own
        /// panel, so at most one panel is visible at a time.
        /// </summary>
        void setCollapsed(DownloadCompleteControl dc)
        {
            dc.downloadFailed.Visibility = Visibility.Collapsed;
            dc.downloadSuccessed.Visibility = Visibility.Collapsed;
            dc.uploadFailed.Visibility = Visibility.Collapsed;
            dc.uploadSuccessed.Visibility = Visibility.Collapsed;
            dc.publishFailed.Visibility = Visibility.Collapsed;
            dc.publishSuccessed.Visibility = Visibility.Collapsed;
            dc.audited.Visibility = Visibility.Collapsed;
            dc.comment.Visibility = Visibility.Collapsed;
            dc.notice.Visibility = Visibility.Collapsed;
            dc.JiaoCaidownloadFailed.Visibility = Visibility.Collapsed;
            dc.JiaoCaidownloadSuccessed.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Maps the two-character code to a panel. Codes 11/12, 21/22, 31/32 and 71/72 pair a
        /// success panel with a failure panel. Codes 41, 51 and 61 each show a single panel.
        /// </summary>
        void setVisible(string st, DownloadCompleteControl dc)
        {
            if (string.IsNullOrEmpty(st) || string.IsNullOrWhiteSpace(st))
                return;
            switch (st)
            {
                case "11":
                    setCollapsed(dc);
                    dc.downloadSuccessed.Visibility = Visibility.Visible;
                    break;
                case "12":
                    setCollapsed(dc);
                    dc.downloadFailed.Visibility = Visibility.Visible;
                    break;
                case "21":
                    setCollapsed(dc);
                    dc.uploadSuccessed.Visibility = Visibility.Visible;
                    break;
                case "22":
                    setCollapsed(dc);
                    dc.uploadFailed.Visibility = Visibility.Visible;
                    break;
                case "31":
                    setCollapsed(dc);
                    dc.publishSuccessed.Visibility = Visibility.Visible;
                    break;
                case "32":
                    setCollapsed(dc);
                    dc.publishFailed.Visibility = Visibility.Visible;
                    break;
                case "41":
                    setCollapsed(dc);
                    dc.audited.Visibility = Visibility.Visible;
                    break;
                case "51":
                    setCollapsed(dc);
                    dc.comment.Visibility = Visibility.Visible;
                    break;
                case "61":
                    setCollapsed(dc);
                    dc.notice.Visibility = Visibility.Visible;
                    break;
                case "71":
                    setCollapsed(dc);
                    dc.JiaoCaidownloadSuccessed.Visibility = Visibility.Visible;
                    break;
                case "72":
                    setCollapsed(dc);
                    dc.JiaoCaidownloadFailed.Visibility = Visibility.Visible;
                    break;
                // An unknown code hides all panels and shows nothing.
                default:
                    setCollapsed(dc);
                    break; 
            }
        }
        #endregion
    }
    /// <summary>
    /// Plain holder for a title and a Status value. It has no behaviour of its own.
    /// </summary>
    public class LoaderInfoBase
    {
        #region 属性
        public String Title { get; set; }
        public Status Status { get; set; }
        #endregion
    }
}
