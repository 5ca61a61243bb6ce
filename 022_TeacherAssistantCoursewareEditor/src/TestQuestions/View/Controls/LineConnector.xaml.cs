/*
 * A drag-to-connect endpoint for a line-matching question. Each instance keeps its line geometry
 * in a LinePosition that serves as its DataContext, and it registers with a shared
 * ConnectorManager when first loaded. Dragging the thumb moves the free end of the line.
 * Throughout the drag, the manager is asked which connector lies under the thumb centre, measured
 * in Root coordinates. On drop, the two connectors link through each other's ConnectorIndex and
 * the manager records the pair by Tag. A drop that misses, or clicking the line, undoes the pair
 * and resets both ends. Root, manager and Orientation must be set before Loaded runs.
 */
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls
{
    public partial class LineConnector
    {
        /// <summary>
        /// Root is the element whose coordinate space SetRect uses, so every connector's rect and
        /// every hit point can be compared directly.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RootProperty =
            System.Windows.DependencyProperty.Register(
            "Root",
            typeof(System.Windows.FrameworkElement),
            typeof(LineConnector),null);

        public System.Windows.FrameworkElement Root
        {
            get { return ( System.Windows.FrameworkElement)GetValue(RootProperty); }
            set { SetValue(RootProperty, value); }
        }

        /// <summary>
        /// Reset reads this value. Only "1" to "4" position the line; any other value leaves the
        /// LinePosition coordinates as they are.
        /// </summary>
        public static readonly System.Windows.DependencyProperty OrientationProperty =
          System.Windows.DependencyProperty.Register(
          "Orientation",
          typeof(string),
          typeof(LineConnector), null);

        public string Orientation
        {
            get { return (string)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public bool IsConnected { get; set; }
        /// <summary>
        /// 是否为起点
        /// </summary>
        public bool IsStart { get; set; }
        /// <summary>
        /// 是否右侧连线
        /// </summary>
        public bool IsRight { get; set; }
        /// <summary>
        /// 连线索引
        /// </summary>
        public int ConnectorIndex { get; set; }
        /// <summary>
        /// 匹配另一连线的线索引
        /// </summary>
        public int MatchedConnectorIndex { get; set; }
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="LineConnector"/> Klasse.
        /// </summary>
        public LineConnector()
        {
            InitializeComponent();
            // The thumb, ellipse and line named here are parts declared in the control's markup.
            this.SizeChanged += new System.Windows.SizeChangedEventHandler(LineConnector_SizeChanged);
            this.Loaded += new System.Windows.RoutedEventHandler(LineConnector_Loaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(LineConnector_Unloaded);
            this.thumb_1.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(Thumb_DragDelta_1);
            this.thumb_1.DragStarted += new System.Windows.Controls.Primitives.DragStartedEventHandler(thumb_1_DragStarted);
            this.thumb_1.DragCompleted += new System.Windows.Controls.Primitives.DragCompletedEventHandler(thumb_1_DragCompleted);
            this.els_1.MouseEnter += new System.Windows.Input.MouseEventHandler(els_1_MouseEnter);
            this.els_1.MouseLeave += new System.Windows.Input.MouseEventHandler(els_1_MouseLeave);
            this.line.MouseEnter += new System.Windows.Input.MouseEventHandler(line_MouseEnter);
            this.line.MouseLeave += new System.Windows.Input.MouseEventHandler(line_MouseLeave);
            this.line.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(line_MouseLeftButtonDown);
            // -1 marks "no index"; Reset uses the same sentinel for MatchedConnectorIndex.
            this.ConnectorIndex = -1;
            // Bindings under this control resolve against the position object, so writing its
            // coordinates is how the line and thumb get placed.
            this.DataContext = this.position;
        }

        void line_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.SetLineBg(Color.FromArgb(0xFF,0xdf,0x9f,0x55));
        }

        void line_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Restores the line colour that applies when the pointer is not hovering over it.
            this.SetLineBg(Colors.Green);
        }

        void line_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicking the line unpairs the connector: the manager drops the Tag pair, the partner
            // is reset, and then this end is reset.
            if (this.MatchedConnectorIndex != -1)
            {
                this.manager.RemoveMatch(this.Tag.ToString() , this.manager.Connectors[this.MatchedConnectorIndex].Tag.ToString());
                this.manager.Connectors[this.MatchedConnectorIndex].Reset();
            }

            this.Reset();
        }

        void els_1_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.els_1.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red); ;
        }

        void els_1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.els_1.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);;
        }

        /// <summary>
        /// 线的起始坐标点
        /// </summary>
        LinePosition position = new LinePosition();      

        /// <summary>
        /// 加载完成事件
        /// </summary>
        bool isLoaded = false;
        void LineConnector_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree. The flag keeps it
            // from registering with the manager twice.
            if (isLoaded) return;
            isLoaded = true;
            // dia must be known before Reset, because Reset places the line start from it.
            dia = this.ActualWidth;
            SetRect();
            Reset();
            // SetRect runs first, so the manager receives a connector whose rect is already valid.
            manager.AddConnector(this);
        }

        void LineConnector_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }
       
        /// <summary>
        /// 尺寸改变事件
        /// </summary> 
        void LineConnector_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            cans.Height = e.NewSize.Height;
            cans.Width = e.NewSize.Width;
            // Only dia follows the new width. The line coordinates are not recomputed until the
            // next Reset or drag.
            dia = e.NewSize.Width;
        }
        System.Windows.Rect rc;
        double dia;     


        /// <summary>
        /// 重置位置信息
        /// </summary>
        public void Reset()
        {
            this.IsRight = false;
            this.IsConnected = false;
            this.IsStart = false;
            this.MatchedConnectorIndex = -1;
            // For example, with dia = 20 and Orientation "2", the start and end are both (20, 10)
            // and the thumb offset is (0, 0). The line has zero length and starts at the middle of
            // the right edge. "1" uses (0, 10), "3" uses (10, 0) and "4" uses (10, 20).
            switch (this.Orientation)
            {
                case "1" :
                    position.XOne = 0;
                    position.YOne = dia / 2;
                    position.XTwo = 0;
                    position.YTwo = dia/2;
                    position.XThree = 0;
                    position.YThree = 0;
                    break;
                case "2":
                    position.XOne = dia;
                    position.YOne = dia / 2;
                    position.XTwo = dia;
                    position.YTwo = dia/2;
                    position.XThree = 0;
                    position.YThree = 0;
                    break;
                case "3":
                    position.XOne = dia / 2;
                    position.YOne = 0;
                    position.XTwo = dia/2;
                    position.YTwo = 0;
                    position.XThree = 0;
                    position.YThree = 0;
                    break;
                case "4":
                    position.XOne = dia / 2;
                    position.YOne = dia;
                    position.XTwo = dia / 2;
                    position.YTwo = dia;
                    position.XThree = 0;
                    position.YThree = 0;
                    break;
            }
        }
        
        /// <summary>
        /// Thumb拖拽事件处理
        /// </summary>
        void Thumb_DragDelta_1(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // The point is the thumb centre after this delta, in Root coordinates. For example,
            // with rc at (100, 50), dia = 20, XThree = 0 and a change of (30, 5), the point is
            // (140, 65).
            System.Windows.Point startP = new System.Windows.Point(this.rc.X + this.position.XThree + e.HorizontalChange + dia / 2, this.rc.Y + this.position.YThree + e.VerticalChange + dia / 2);
            LineConnector lc = this.manager.AnchorConnector(this, startP);
            if (lc != null)
            {
                // A target that is already connected is ignored, and the thumb does not move for
                // this delta. The exception is the connector the drag started from.
                if (lc.IsConnected == false || lc == this.manager.StartConnector)
                {
                    this.manager.LastAnchor = lc;
                    lc.SetBg(System.Windows.Media.Colors.Red);
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (this.manager.LastAnchor != null)
                {
                    // Over empty space, the previously highlighted target goes back to gray.
                    this.manager.LastAnchor.SetBg(System.Windows.Media.Colors.Gray);
                }
            }
            this.position.XThree += e.HorizontalChange;
            this.position.YThree += e.VerticalChange;
            // The line end follows the thumb centre. In the example above, XThree becomes 30 and
            // XTwo becomes 40.
            this.position.XTwo = this.position.XThree + dia / 2;
            this.position.YTwo = this.position.YThree + dia / 2;
        }

        void thumb_1_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            System.Windows.Point startP = new System.Windows.Point(this.rc.X + this.position.XThree + dia/2, this.rc.Y + this.position.YThree + dia / 2);
            LineConnector lc = this.manager.AnchorConnector(this, startP);
            if (lc != null)
            {
                // The connector under the thumb at drag start is recorded. DragCompleted uses it
                // to unpair the old partner when the line is moved to another connector.
                this.manager.StartConnector = lc;
            }
        }

        void thumb_1_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // A drag with no movement is treated as a click and changes nothing.
            if ((e.HorizontalChange == 0 && e.VerticalChange == 0) || this.manager == null) return;
            
            System.Windows.Point startP = new System.Windows.Point(this.rc.X + this.position.XThree + dia / 2, this.rc.Y + this.position.YThree + dia / 2);
            LineConnector lc = this.manager.AnchorConnector(this, startP);
            if (lc != null && lc != this)
            {
                this.IsStart = true;
                this.MatchedConnectorIndex = lc.ConnectorIndex;
                lc.MatchedConnectorIndex = this.ConnectorIndex;
                // Raising this control above the target keeps its line drawn on top of it.
                int index = System.Windows.Controls.Panel.GetZIndex(lc);
                System.Windows.Controls.Panel.SetZIndex(this, index + 1);
                this.manager.LastAnchor.SetBg(System.Windows.Media.Colors.Gray);
                // The thumb snaps to the target's top-left corner. With this rect at (100, 50),
                // the target at (300, 80) with width 20, and XOne = 20 (Orientation "2"), XThree
                // becomes 200 and XTwo becomes 200. With Orientation "1", XOne = 0, so XTwo
                // becomes 220.
                this.position.XThree = lc.GetRect().X - this.rc.X;
                this.position.YThree = lc.GetRect().Y - this.rc.Y;
                this.position.XTwo = lc.GetRect().X - this.rc.X + (lc.GetRect().Width - position.XOne);
                this.position.YTwo = lc.GetRect().Y - this.rc.Y + (lc.GetRect().Height - position.YOne);

                // A connector that was already paired first has its pair with the drag-start
                // connector removed, so the manager is left holding only the new pair.
                if (this.IsConnected == true)
                {
                    this.manager.RemoveMatch(this.Tag.ToString(), this.manager.StartConnector.Tag.ToString());
                }

                this.manager.AddMatch(this.Tag.ToString(), lc.Tag.ToString());

                if (lc != this)
                {
                    // When the drag began on a different connector, that old partner is marked
                    // unconnected. Its back-link is cleared only if it still points here and it is
                    // not the new target.
                    if (this.manager.StartConnector != this)
                    {
                        if (this.manager.StartConnector != null)
                        {
                            this.manager.StartConnector.IsConnected = false;
                            if (this.manager.StartConnector != lc && this.manager.StartConnector.MatchedConnectorIndex == this.ConnectorIndex)
                            {
                                this.manager.StartConnector.MatchedConnectorIndex = -1;
                            }
                        }
                    }                    
                    lc.IsConnected = true;
                    this.IsConnected = true;                    
                }
                
            }
            else
            {
                //拖动之前 如果有匹配就移除匹配
                if (this.MatchedConnectorIndex != -1)
                {
                    // A drop on nothing, or on this connector itself, breaks any existing pair and
                    // returns both ends to their rest position.
                    this.manager.RemoveMatch(this.Tag.ToString(), this.manager.Connectors[this.MatchedConnectorIndex].Tag.ToString());
                    this.manager.Connectors[this.MatchedConnectorIndex].Reset();
                }
                
                this.Reset();
            }
        }
        /// <summary>
        /// 设置线颜色
        /// </summary>
        public void SetLineBg(System.Windows.Media.Color c)
        {
            this.line.Stroke = new System.Windows.Media.SolidColorBrush(c);
        }
        /// <summary>
        /// 设置背景颜色
        /// </summary>
        public void SetBg(System.Windows.Media.Color c)
        {
            this.els_1.Fill = new System.Windows.Media.SolidColorBrush(c);            
            // Both the ellipse and the thumb are tinted, so a drop target is highlighted on both
            // parts.
            this.thumb_1.Background = new System.Windows.Media.SolidColorBrush(c);
        }

        public void SetRect()
        {
            // Without a Root there is no shared coordinate space, so rc is set to Rect.Empty.
            if (Root == null)
            {
                this.rc = System.Windows.Rect.Empty;
                return;
            }

            // TranslatePoint maps this control's origin into Root coordinates, giving the rect
            // that AnchorConnector hit points and partner offsets are measured against.
            System.Windows.Point localP = this.TranslatePoint(new System.Windows.Point(0, 0), Root);;
            this.rc = new System.Windows.Rect(localP, new System.Windows.Size(this.ActualWidth, this.ActualHeight));            
        }

        public System.Windows.Rect GetRect()
        {
            return rc;
        }
        /// <summary>
        /// 修改坐标
        /// </summary>
        public void ChangePosition(double xoffset, double yoffset)
        {
            // The thumb and the line end move together, so the line end stays centred on the
            // thumb.
            this.position.XThree += xoffset;
            this.position.YThree += yoffset;
            this.position.XTwo += xoffset;
            this.position.YTwo += yoffset;
        }

        public void Update()
        {
            // Only the end that was dropped onto runs this. It compensates for how far each of the
            // two connectors moved.
            if (this.IsStart) return;
            if (this.MatchedConnectorIndex == -1) return;
            System.Windows.Rect rc2 = this.rc;
            System.Windows.Rect rc1 = this.manager.Connectors[this.MatchedConnectorIndex].GetRect();
            
            SetRect();
            this.manager.Connectors[this.MatchedConnectorIndex].SetRect();
            
            // For example, if this connector moved (10, 0) and its partner moved (0, 0), the
            // partner's line end shifts by (10, 0) and still lands on this connector.
            double offsetX = this.rc.X - rc2.X;
            double offsetY = this.rc.Y - rc2.Y;
            double offsetX2 = this.manager.Connectors[this.MatchedConnectorIndex].GetRect().X - rc1.X;
            double offsetY2 = this.manager.Connectors[this.MatchedConnectorIndex].GetRect().Y - rc1.Y;
            this.manager.Connectors[this.MatchedConnectorIndex].ChangePosition(offsetX - offsetX2, offsetY - offsetY2);
        }

        /// <summary>
        /// This performs the same pairing and snapping as a successful drop, but with no hit test
        /// and no highlight. It also does not remove any earlier pair.
        /// </summary>
        public void Connect(LineConnector lc)
        {
            if (lc == null) return;
            this.IsStart = true;
            this.MatchedConnectorIndex = lc.ConnectorIndex;
            lc.MatchedConnectorIndex = this.ConnectorIndex;
            int index = System.Windows.Controls.Panel.GetZIndex(lc);
            System.Windows.Controls.Panel.SetZIndex(this, index + 1);
            this.position.XThree = lc.GetRect().X - this.rc.X;
            this.position.YThree = lc.GetRect().Y - this.rc.Y;
            this.position.XTwo = lc.GetRect().X - this.rc.X + (lc.GetRect().Width - position.XOne);
            this.position.YTwo = lc.GetRect().Y - this.rc.Y + (lc.GetRect().Height - position.YOne);
            this.manager.AddMatch(this.Tag.ToString(), lc.Tag.ToString());
            lc.IsConnected = true;
            this.IsConnected = true;
        }

        public ConnectorManager manager { get; set; }   
    }
}
