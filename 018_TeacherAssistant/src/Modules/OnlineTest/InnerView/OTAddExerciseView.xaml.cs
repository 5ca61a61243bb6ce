/*
 * Implements a floating add-exercise panel with three parts: a two-digit counter that animates
 * each digit as it rises or falls, an expander whose thumb can be dragged within the control, and
 * buttons whose clicks are re-raised as bubbling routed events. Setting TextStr drives the counter
 * through ValueChangeStartSb. SizeChanged sets the drag limits and the default thumb position that
 * a push falls back on, so it should have run before a drag or a push. Dragging keeps Point0_0 in
 * step with the thumb.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Quanevel.Common.Data;

namespace TeacherAssistant.Modules.OnlineTest.InnerView
{
    /// <summary>
    /// 添加习题界面
    /// </summary>
    public partial class OTAddExerciseView : UserControl
    {
        /// <summary>
        /// Count shown by the counter. It takes any value Convert.ToInt32 accepts and defaults to
        /// the string "0". Each change calls ValueChangeStartSb with the new and old values.
        /// </summary>
        public object TextStr
        {
            get { return GetValue(TextStrProperty); }
            set
            {
                SetValue(TextStrProperty, value);
                
            }
        }
        public static readonly DependencyProperty TextStrProperty =
            DependencyProperty.Register("TextStr", typeof(object), typeof(OTAddExerciseView), new PropertyMetadata("0", new PropertyChangedCallback(TextStrPropertyCallBack)));
        private static void TextStrPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OTAddExerciseView view = d as OTAddExerciseView;
            if (view != null)
            {
                view.ValueChangeStartSb(e.NewValue,e.OldValue);
            }
        }
        public Visibility VisTips
        {
            get { return (Visibility)GetValue(VisTipsProperty); }
            set { SetValue(VisTipsProperty, value); }
        }
        public static readonly DependencyProperty VisTipsProperty =
            DependencyProperty.Register("VisTips", typeof(Visibility), typeof(OTAddExerciseView), new PropertyMetadata(Visibility.Visible, new PropertyChangedCallback(VisTipsPropertyCallBack)));
        private static void VisTipsPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OTAddExerciseView view = d as OTAddExerciseView;
            if (view != null)
            {
            }
        }
        public event EventHandler<RoutedEventArgs> TipsClick
        {
            add { this.AddHandler(TipsClickEvent, value); }
            remove { this.RemoveHandler(TipsClickEvent, value); }
        }
        public static readonly RoutedEvent TipsClickEvent =
            EventManager.RegisterRoutedEvent("TipsClick", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(OTAddExerciseView));

        public event EventHandler<RoutedEventArgs> PushClick
        {
            add { this.AddHandler(PushClickEvent, value); }
            remove { this.RemoveHandler(PushClickEvent, value); }
        }
        public static readonly RoutedEvent PushClickEvent =
            EventManager.RegisterRoutedEvent("PushClick", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(OTAddExerciseView));
        public event EventHandler<RoutedEventArgs> PreviewClick
        {
            add { this.AddHandler(PreviewClickEvent, value); }
            remove { this.RemoveHandler(PreviewClickEvent, value); }
        }
        public static readonly RoutedEvent PreviewClickEvent =
            EventManager.RegisterRoutedEvent("PreviewClick", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(OTAddExerciseView));
        public event EventHandler<RoutedEventArgs> SaveClick
        {
            add { this.AddHandler(SaveClickEvent, value); }
            remove { this.RemoveHandler(SaveClickEvent, value); }
        }
        public static readonly RoutedEvent SaveClickEvent =
            EventManager.RegisterRoutedEvent("SaveClick", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(OTAddExerciseView));
        /// <summary>
        /// Main window's origin in the thumb's coordinates with the signs dropped, which is the
        /// thumb's offset from the window while the thumb sits to its lower right. Unless a caller
        /// sets it, it stays (0,0) until a drag.
        /// </summary>
        public Point Point0_0
        {
            get { return (Point)GetValue(Point0_0Property); }
            set { SetValue(Point0_0Property, value); }
        }
        public static readonly DependencyProperty Point0_0Property =
            DependencyProperty.Register("Point0_0", typeof(Point), typeof(OTAddExerciseView), new PropertyMetadata(new Point(0, 0)));
        Storyboard sb_Green_Back;
        Storyboard sb_T1_Add;
        Storyboard sb_T1_Less;
        Storyboard sb_T2_Add;
        Storyboard sb_T2_Less;       
        /// <summary>
        /// Storyboards are looked up once here and ValueChangeStartSb uses them without null
        /// checks, so these resource keys must resolve to storyboards before the first count
        /// change.
        /// </summary>
        public OTAddExerciseView()
        {
            InitializeComponent();
            this.SizeChanged += new SizeChangedEventHandler(OTAddExerciseView_SizeChanged);
            this.btnPreview.Click += new RoutedEventHandler(btnPreview_Click);
            this.btnSave.Click += new RoutedEventHandler(btnSave_Click);
            this.btnPush.Click += new RoutedEventHandler(btnPush_Click);
            this.gridTips.Click += new RoutedEventHandler(gridTips_Click);
            sb_Green_Back = this.FindResource("SB_Green_Back") as Storyboard;
            sb_T1_Add = this.FindResource("Sb_T1_Add") as Storyboard;
            sb_T1_Less = this.FindResource("Sb_T1_Less") as Storyboard;
            sb_T2_Add = this.FindResource("Sb_T2_Add") as Storyboard;
            sb_T2_Less = this.FindResource("Sb_T2_Less") as Storyboard;
        }
        /// <summary>
        /// Splits both values into tens and units digits and handles each digit separately. A
        /// changed digit puts its old and new text into the two animated text blocks, starts Add or
        /// Less by direction, and sets the static block to the new digit. An unchanged digit has
        /// both of its storyboards removed. Example: 9 to 12 gives tens 0 to 1 (Add) and units 9 to
        /// 2 (Less).
        /// </summary>
        public void ValueChangeStartSb(object newValue,object oldValue)
        {
            int newNum = Convert.ToInt32(newValue);
            int oldNum = Convert.ToInt32(oldValue);
            // Tips grid shows only while the count is zero or below; this runs even when the value
            // is unchanged.
            this.gridTips.Visibility = newNum > 0 ? Visibility.Collapsed:Visibility.Visible;
            if (newNum == oldNum) return;
            int new_1 = newNum / 10;
            int new_2 = newNum % 10;
            int old_1 = oldNum / 10;
            int old_2 = oldNum % 10;
            // Pauses anything still running from an earlier change before new animations begin.
            sb_Green_Back.Pause();
            sb_T1_Add.Pause();
            sb_T1_Less.Pause();
            sb_T2_Add.Pause();
            sb_T2_Less.Pause();
            sb_Green_Back.Pause();
            if (new_1 > old_1)
            {
                this.tbk1_N_sb1.Text = old_1.ToString();
                this.tbk1_N_sb2.Text = new_1.ToString();
                this.sb_T1_Add.Begin();
                this.tbk1_N.Text = new_1.ToString();
            }
            else if (new_1 < old_1)
            {
                this.tbk1_N_sb1.Text = old_1.ToString();
                this.tbk1_N_sb2.Text = new_1.ToString();
                this.sb_T1_Less.Begin();
                this.tbk1_N.Text = new_1.ToString();
            }
            else
            {
                // Remove stops both storyboards and drops the values they held on their targets.
                sb_T1_Add.Remove();
                sb_T1_Less.Remove();
            }

            if (new_2 > old_2)
            {
                this.tbk2_N_sb1.Text = old_2.ToString();
                this.tbk2_N_sb2.Text = new_2.ToString();
                this.sb_T2_Add.Begin();
                this.tbk2_N.Text = new_2.ToString();
            }
            else if (new_2 < old_2)
            {
                this.tbk2_N_sb1.Text = old_2.ToString();
                this.tbk2_N_sb2.Text = new_2.ToString();
                this.sb_T2_Less.Begin();
                this.tbk2_N.Text = new_2.ToString();
            }
            else
            {
                sb_T2_Add.Remove();
                sb_T2_Less.Remove();
            }
        }

        private void gridTips_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A Point0_0 still at the origin means no drag has set it, so the position computed on the
        /// last resize is stored first and PushClick handlers read a real value. The menu then
        /// collapses.
        /// </summary>
        private void btnPush_Click(object sender, RoutedEventArgs e)
        {
            if (this.Point0_0.X == 0 && this.Point0_0.Y == 0)
                this.Point0_0 = defual;
            RoutedEventArgs args = new RoutedEventArgs(PushClickEvent, this);
            this.RaiseEvent(args);
            this.expander.IsExpanded = false;
        }

        /// <summary>
        /// Preview and Save only re-raise their click as a routed event and collapse the expander.
        /// </summary>
        void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(PreviewClickEvent, this);
            this.RaiseEvent(args);
            this.expander.IsExpanded = false;
        }

        void btnSave_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(SaveClickEvent, this);
            this.RaiseEvent(args);
            this.expander.IsExpanded = false;
        }
        /// <summary>
        /// Last size of the control; max_b and max_r cap the expander's bottom and right margins
        /// during a drag.
        /// </summary>
        double g_width = 0;
        double g_height = 0;
        double max_b = 0;
        double max_r = 0;
        /// <summary>
        /// Thumb position computed on resize, used by btnPush_Click while Point0_0 is unset.
        /// </summary>
        Point defual = new Point(0, 0);

        void OTAddExerciseView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.g_width = e.NewSize.Width;
            this.g_height = e.NewSize.Height;
            // Limits keep the expander 100 units inside the far edges, e.g. a width of 800 allows
            // a right margin of at most 700.
            this.max_b = g_height - 100;

           
            this.max_r = e.NewSize.Width - 100;
            Point p = App.Current.MainWindow.TranslatePoint(new Point(0, 0), this.expander_Thumb);    
            defual = new Point(Math.Abs(p.X),Math.Abs(p.Y));
        }
        Point pos = new Point();
        bool oldExpanded = false;
        /// <summary>
        /// Records whether the expander was open and where the press happened in window
        /// coordinates, then captures the mouse so the thumb keeps receiving moves and the release.
        /// </summary>
        private void Thumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            oldExpanded = this.expander.IsExpanded;
            FrameworkElement fe = sender as FrameworkElement;
            pos = e.GetPosition(null);
            fe.CaptureMouse();
            fe.Cursor = Cursors.Hand;
        }
        Point ppp = new Point();
        /// <summary>
        /// A release at the same height as the press counts as a click and toggles the expander;
        /// horizontal movement is not compared.
        /// </summary>
        private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.GetPosition(null).Y - pos.Y == 0)
            {
                this.expander.IsExpanded = !this.expander.IsExpanded;
            }
            
        }

        /// <summary>
        /// Margins are measured from the right and bottom, so moving right shrinks the right
        /// margin: a right margin of 50 dragged 20 right becomes 30. Both margins are clamped to 0
        /// through max_r or max_b.
        /// </summary>
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {

            // Collapses during the move and reopens at the end only if it was open when the press
            // began.
            if (this.expander.IsExpanded)
            {
                this.expander.IsExpanded = false;
            }
            double tempRight = this.expander.Margin.Right + 0;
            double tempBottom = this.expander.Margin.Bottom + 0;
            double num_right = tempRight - e.HorizontalChange;
            double num_bottom = tempBottom - e.VerticalChange;
            if (num_right < 0)
                num_right = 0;
            if (num_bottom < 0)
                num_bottom = 0;

            if (this.max_r < num_right)
                num_right = this.max_r;
            if (this.max_b < num_bottom)
                num_bottom = this.max_b;
            this.expander.Margin = new Thickness(0, 0, num_right, num_bottom);

            // Point0_0 follows the thumb on every move.
            Point p = App.Current.MainWindow.TranslatePoint(new Point(0, 0), this.expander_Thumb);       
            this.Point0_0 = new Point(Math.Abs(p.X),Math.Abs(p.Y));

            // Near the left edge (right margin beyond width minus 300) the content opens to the
            // right; otherwise it opens to the left.
            if (num_right > this.g_width - 300)
                this.expander.ExpandDirection = ExpandDirection.Right;
            else
                this.expander.ExpandDirection = ExpandDirection.Left;
            if (oldExpanded)
                this.expander.IsExpanded = true;
        }
    }
}
