/*
 * Shows elapsed and total playing time as hours, minutes and seconds. Setting CurrentTime or
 * TotalTime, both in seconds, runs a change callback that splits the value into three private
 * integer dependency properties (Ch, Cm, Cs for current, Th, Tm, Ts for total). Both groups are
 * registered under those names, so the control's markup can refer to them. The constructor sets
 * all six parts to zero before any time is given.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls.View
{
    /// <summary>
    /// TimeShower.xaml 的交互逻辑
    /// </summary>
    public partial class TimeShower : UserControl
    {
        public TimeShower()
        {
            InitializeComponent();
            // Copies each new actual size back into Height and Width, which fixes the control at
            // the last size it was laid out with.
            this.SizeChanged += new SizeChangedEventHandler(TimeShower_SizeChanged);
            Ch = 0;
            Cm = 0;
            Cs = 0;

            Th = 0;
            Tm = 0;
            Ts = 0;           
        }

        void TimeShower_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Height = e.NewSize.Height;
            this.Width = e.NewSize.Width;
        }

        /// <summary>
        /// Registered without metadata, so changing Ch or the other five parts runs no callback;
        /// only the two time properties drive them.
        /// </summary>
        private static DependencyProperty ChProperty = DependencyProperty.Register("Ch", typeof(int), typeof(TimeShower));

        int Ch
        {
            get
            {
                return (int)GetValue(ChProperty);
            }
            set
            {
                SetValue(ChProperty,value);
            }
        }

        private static DependencyProperty CmProperty = DependencyProperty.Register("Cm", typeof(int), typeof(TimeShower));

        int Cm
        {
            get
            {
                return (int)GetValue(CmProperty);
            }
            set
            {
                SetValue(CmProperty, value);
            }
        }

        private static DependencyProperty CsProperty = DependencyProperty.Register("Cs", typeof(int), typeof(TimeShower));
        
        int Cs
        {
            get
            {
                return (int)GetValue(CsProperty);
            }
            set
            {
                SetValue(CsProperty, value);
            }
        }



        private static DependencyProperty ThProperty = DependencyProperty.Register("Th", typeof(int), typeof(TimeShower));

        int Th
        {
            get
            {
                return (int)GetValue(ThProperty);
            }
            set
            {
                SetValue(ThProperty, value);
            }
        }

        private static DependencyProperty TmProperty = DependencyProperty.Register("Tm", typeof(int), typeof(TimeShower));

        int Tm
        {
            get
            {
                return (int)GetValue(TmProperty);
            }
            set
            {
                SetValue(TmProperty, value);
            }
        }

        private static DependencyProperty TsProperty = DependencyProperty.Register("Ts", typeof(int), typeof(TimeShower));

        int Ts
        {
            get
            {
                return (int)GetValue(TsProperty);
            }
            set
            {
                SetValue(TsProperty, value);
            }
        }

        /// <summary>
        /// Defaults to 0.0 seconds, and each change recomputes Ch, Cm and Cs.
        /// </summary>
        public static readonly DependencyProperty CurrentTimeProperty = DependencyProperty.Register("CurrentTime", typeof(Double), typeof(TimeShower), new PropertyMetadata(0.0, new PropertyChangedCallback(CurrentTimePropertyChangedCallback)));

        public Double CurrentTime
        {
            get
            {
                return (Double)GetValue(CurrentTimeProperty);
            }
            set
            {
                SetValue(CurrentTimeProperty, value);
            }
        }

        static void CurrentTimePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeShower view = d as  TimeShower ;

            // The cast comes before the division, so fractional seconds are cut off first.
            // Example: 3725.9 becomes 3725, giving Ch = 3725 / 3600 = 1, Cm = 125 / 60 = 2, Cs =
            // 125 % 60 = 5. A negative time gives negative parts, because C# remainders take the
            // sign of the dividend.
            view.Ch = (int)view.CurrentTime / 3600;
            view.Cm =  (int)view.CurrentTime % 3600 / 60 ;
            view.Cs =  (int)view.CurrentTime % 3600 % 60;
        }

        public static readonly DependencyProperty TotalTimeProperty = DependencyProperty.Register("TotalTime", typeof(Double), typeof(TimeShower), new PropertyMetadata(0.0, new PropertyChangedCallback(TotalTimePropertyChangedCallback)));

        public Double TotalTime
        {
            get
            {
                return (Double)GetValue(TotalTimeProperty);
            }
            set
            {
                SetValue(TotalTimeProperty, value);
            }
        }

        static void TotalTimePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeShower view = d as TimeShower;

            // Same split as for CurrentTime, e.g. 600.0 gives Th = 0, Tm = 10, Ts = 0; hours are
            // not capped, so 90000 seconds shows as 25 hours.
            view.Th = (int)view.TotalTime / 3600;
            view.Tm = (int)view.TotalTime % 3600 / 60;
            view.Ts = (int)view.TotalTime % 3600 % 60;
        }


    }
}
