/*
 * Drives a rotating turntable of pie sectors for a TurntableControl. CreateSector builds two
 * stacked sets: coloured sectors in VisualSectorGrid and invisible, clickable ones in
 * TransparentSectorGrid whose clicks run SectorClickedCommand. RotateSector computes the from and
 * to angles, scales the shared EllPathRotateStoryboard from the control's resources and starts it,
 * and the control's SelectedItem follows the chosen sector. sb_Completed then normalizes the
 * angle, records the item index, replays the content storyboard and raises RotationCompletedEvent.
 * Sector indexes run opposite to item indexes: sector 0 is item 0, and any other sector s is item
 * SectorCount - s.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.Shape;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    internal class TurntableCtrlViewModel : ObservableObject
    {
        #region TurntableCtrlViewModel层事件

        /// <summary>
        /// 转盘旋转完成后事件
        /// </summary>
        public event EventHandler<EventArgs> RotationCompletedEvent;

        #endregion

        #region TurntableCtrlViewModel层属性

        /// <summary>
        /// Owning control; supplies sizes, the ellipse transform, both storyboards and the list box
        /// items, and every method checks it before use.
        /// </summary>
        private TurntableControl _ctrl;

        private Grid _visualSectorGrid;

        /// <summary>
        /// 转盘可视片区
        /// </summary>
        public Grid VisualSectorGrid
        {
            get { return _visualSectorGrid; }
            set
            {
                _visualSectorGrid = value;
                Notify("VisualSectorGrid");
            }
        }


        private Grid _transparentSectorGrid;

        /// <summary>
        /// 转盘不可视片区
        /// </summary>
        public Grid TransparentSectorGrid
        {
            get { return _transparentSectorGrid; }
            set
            {
                _transparentSectorGrid = value;
                Notify("TransparentSectorGrid");
            }
        }

        private double _listBoxTransformAngle;

        public double ListBoxTransformAngle
        {
            get { return _listBoxTransformAngle; }
            set
            {
                _listBoxTransformAngle = value;
                Notify("ListBoxTransformAngle");
            }
        }

        private double _listBoxTransformCenterX;

        public double ListBoxTransformCenterX
        {
            get { return _listBoxTransformCenterX; }
            set
            {
                _listBoxTransformCenterX = value;
                Notify("ListBoxTransformCenterX");
            }
        }

        private double _listBoxTransformCenterY;

        public double ListBoxTransformCenterY
        {
            get { return _listBoxTransformCenterY; }
            set
            {
                _listBoxTransformCenterY = value;
                Notify("ListBoxTransformCenterY");
            }
        }


        private double _fromEllPathRotate;

        public double FromEllPathRotate
        {
            get { return _fromEllPathRotate; }
            set
            {
                _fromEllPathRotate = value;
                Notify("FromEllPathRotate");
            }
        }

        private double _toEllPathRotate;

        public double ToEllPathRotate
        {
            get { return _toEllPathRotate; }
            set
            {
                _toEllPathRotate = value;
                Notify("ToEllPathRotate");
            }
        }

        /// <summary>
        /// Both storyboards are looked up lazily in the control's RootGrid resources and then
        /// reused across rotations.
        /// </summary>
        private Storyboard _ellPathStoryboard;

        private Storyboard _contentGridStoryboard;

        private Duration _rotateTime;

        /// <summary>
        /// Turning speed in degrees per second; CreateSector derives RotateTime from it.
        /// </summary>
        private double _rotateSpeed;

        /// <summary>
        /// 旋转时间
        /// 旋转时间由旋转速度决定
        /// </summary>
        public Duration RotateTime
        {
            get { return _rotateTime; }
            set
            {
                _rotateTime = value;
                Notify("RotateTime");
            }
        }

        private Duration _contentRotateTime;

        public Duration ContentRotateTime
        {
            get { return _contentRotateTime; }
            set
            {
                _contentRotateTime = value;
                Notify("ContentRotateTime");
            }
        }

        private string _midContent;

        public string MidContent
        {
            get { return _midContent; }
            set
            {
                _midContent = value;
                Notify("MidContent");
            }
        }

        /// <summary>
        /// Sector currently turned to; CreateSector sets it to transparent sector 0, and every
        /// rotation updates it. The public rotate methods do nothing while it is null, so
        /// CreateSector must run first.
        /// </summary>
        private SectorControl _selectedSectorControl;

        /// <summary>
        /// Item index of the last completed animated turn, -1 until the first CreateSector; a
        /// rebuild turns back to this item.
        /// </summary>
        private int _selectedItemIndex;

        #endregion

        #region $Command


        public ICommand SectorClickedCommand
        {
            get;
            set;
        }
        #endregion
        #region 构造函数

        public TurntableCtrlViewModel(TurntableControl ctrl)
        {
            _ctrl = ctrl;
            _visualSectorGrid = new Grid();
            _transparentSectorGrid = new Grid();
            _listBoxTransformAngle = 0;
            _listBoxTransformCenterX = 0;
            _listBoxTransformCenterY = 0;
            _fromEllPathRotate = 0;
            _toEllPathRotate = 0;
            _rotateSpeed = 180;
            _selectedItemIndex = -1;
            _rotateTime = new Duration();
            // The content rotation lasts 800 ms.
            _contentRotateTime = new Duration(new TimeSpan(0, 0, 0, 0, 800));
            SectorClickedCommand=new DelegateCommand<object>(SectorClickedCommandExecute);
        }

        #endregion
        #region 创建片区

        /// <summary>
        /// sectorCount must be at least 1, since the integer division at ListBoxTransformAngle
        /// throws for zero. Existing sectors and their click triggers are discarded and rebuilt.
        /// </summary>
        public void CreateSector(int sectorCount)
        {
            if (_ctrl != null)
            {
                _visualSectorGrid.Children.Clear();
                _transparentSectorGrid.Children.Clear();
                for (int i = 0; i < sectorCount; i++)
                {
                    SolidColorBrush bgSolidColorBrush = null;
                    // The first visual sector keeps SectorControl's own fill and, in InitSector,
                    // the full radius; the rest get a fixed opaque colour.
                    if (i > 0)
                    {
                        bgSolidColorBrush = new SolidColorBrush()
                        {
                            Color = Color.FromArgb(255, 133, 198, 249)
                        };
                    }
                    _visualSectorGrid.Children.Add(InitSector(sectorCount, i, bgSolidColorBrush, false));

                    SolidColorBrush bgActiveSolidColorBrush = null;
                    // Transparent sectors get an alpha-0 brush: invisible, but as a non-null fill
                    // still hit-tested by WPF, so they receive the clicks.
                    bgActiveSolidColorBrush = new SolidColorBrush()
                    {
                        Color = Color.FromArgb(0, 33, 123, 67)
                    };


                    SectorControl tempSectorControl = InitSector(sectorCount, i, bgActiveSolidColorBrush, true);

                    if (i == 0)
                    {
                        _selectedSectorControl = tempSectorControl;
                    }

                    _transparentSectorGrid.Children.Add(tempSectorControl);

                    // Each trigger passes its own sector as the command parameter.
                    System.Windows.Interactivity.EventTrigger trigger = new System.Windows.Interactivity.EventTrigger() { EventName = "MouseLeftButtonDown" };
                    trigger.Actions.Add(new InvokeCommandAction()
                    {
                        Command = SectorClickedCommand,
                        CommandParameter = tempSectorControl
                    });
                    Interaction.GetTriggers(tempSectorControl).Add(trigger);
                }


                // Integer arithmetic: 6 sectors give 360/6/2 - 90 = -60; 7 sectors give 51/2 = 25,
                // so -65.
                ListBoxTransformAngle = 360 / sectorCount / 2 - 90;
                ListBoxTransformCenterX = _ctrl.TurntableListBox.Width / 2;
                ListBoxTransformCenterY = _ctrl.TurntableListBox.Height / 2;

                // Time for one sector's turn at _rotateSpeed, converted to 100 ns ticks: 6 sectors
                // give 60/180 = 0.333 s, about 3,333,333 ticks.
                var temprotatetime = 360.0 / sectorCount / _rotateSpeed;
                RotateTime=new Duration(new TimeSpan(Convert.ToInt64(temprotatetime*1e+7)));
                    
                FromEllPathRotate = 0;
                if (_selectedItemIndex == -1)
                {
                    _selectedItemIndex = 0;
                }
                else
                {
                    // On a rebuild the last selected item is kept, moving to the last item if it is
                    // past the last sector, and the wheel snaps to it without animation.
                    if (_selectedItemIndex >= sectorCount)
                    {
                        _selectedItemIndex = sectorCount - 1;
                    }
                    RotateSector(_transparentSectorGrid.Children[_selectedItemIndex == 0 ? 0 : sectorCount - _selectedItemIndex] as SectorControl,false);
                }
            }
        }
        #endregion

        #region 旋转片区

        /// <summary>
        /// Turns to sector Index - 1, wrapping 0 to SectorCount - 1, which is the next item: with 6
        /// sectors, sector 0 (item 0) goes to sector 5 (item 1).
        /// </summary>
        public void RotateNextSector()
        {
            if (_ctrl != null && _selectedSectorControl!=null)
            {
                var index = _selectedSectorControl.Index - 1 < 0 ? _ctrl.SectorCount - 1 : _selectedSectorControl.Index - 1;
                foreach (var item in _transparentSectorGrid.Children)
                {
                    if (item is SectorControl)
                    {
                        if ((item as SectorControl).Index == index)
                        {
                            RotateSector(item as SectorControl);
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Takes an item index and turns to its sector: with 6 sectors item 2 is sector 4, and item
        /// 0 is sector 0.
        /// </summary>
        public void RotateSector(int index)
        {
            if (_ctrl != null && _selectedSectorControl != null)
            {
                var sectorIndex = index == 0?0:_ctrl.SectorCount - index;
                foreach (var item in _transparentSectorGrid.Children)
                {
                    if (item is SectorControl)
                    {
                        if ((item as SectorControl).Index == sectorIndex)
                        {
                            RotateSector(item as SectorControl);
                            break;
                        }
                    }

                }
            }
        }

        #endregion

        #region 停止动画

        /// <summary>
        /// Jumps a running rotation to its end state; does nothing before the first rotation.
        /// </summary>
        public void StopStoryboard()
        {
            if (_ellPathStoryboard != null)
            {
                _ellPathStoryboard.SkipToFill();
            }
        }
        #endregion

        #region #####私有方法#####

        private void InitKnowledgeList(int sectorCount)
        {
        }

        /// <summary>
        /// A user click turns off the control's auto-play before the animated turn.
        /// </summary>
        private void SectorClickedCommandExecute(object obj)
        {
            if (_ctrl != null)
            {
                _ctrl.IsAutoPlayEnable = false;
            }
            RotateSector(obj as SectorControl);
        }

        /// <summary>
        /// Turns the wheel to a sector, animated or not, and selects the matching item. Sector 0
        /// while the ellipse angle is already 0 needs no turn and only updates the selection.
        /// </summary>
        private void RotateSector(SectorControl sectorCtrl,bool isStoryboardEnable)
        {
            if (sectorCtrl != null && _ctrl != null)
            {
                if (!(sectorCtrl.Index == 0 && _ctrl.EllPathRotateTransform.Angle == 0))
                {
                    // C# % keeps the sign, so -480 becomes -120 while values from 0 to -359 stay
                    // as they are.
                    double tempFromEllPathRotate = _ctrl.EllPathRotateTransform.Angle % 360;
                    if (_ellPathStoryboard == null)
                    {
                        _ellPathStoryboard = this._ctrl.RootGrid.Resources["EllPathRotateStoryboard"] as Storyboard;
                    }
                    _ellPathStoryboard.Stop();
                    FromEllPathRotate = tempFromEllPathRotate;
                    // Target in whole-sector steps using integer division: 6 sectors and sector 2
                    // give -60 * 4 = -240.
                    ToEllPathRotate = -(360 / _ctrl.SectorCount) * (_ctrl.SectorCount - sectorCtrl.Index);

                    // Keeps every turn in the negative direction: from -240 toward sector 4 the
                    // target -120 lies above the start, so it becomes -480, a 240-degree turn.
                    if (ToEllPathRotate > FromEllPathRotate)
                    {
                        ToEllPathRotate += -360;
                    }


                    double angle = 360.0 / _ctrl.SectorCount;
                    double range = Math.Abs(ToEllPathRotate - this.FromEllPathRotate);
                    // Removing before adding keeps a single copy of this handler on the shared
                    // storyboard, so sb_Completed runs once per rotation.
                    _ellPathStoryboard.Completed -= new EventHandler(sb_Completed);
                    _ellPathStoryboard.Completed += new EventHandler(sb_Completed);
                    if (range != 0)
                    {
                        // Playback is scaled by one sector's angle over the full range: a
                        // 240-degree turn on 6 sectors gives 60/240 = 0.25, so a longer turn plays
                        // proportionally slower.
                        _ellPathStoryboard.SpeedRatio = angle / range;
                    }
                    else
                    {
                        // Start equals target: updates the selected sector and item without
                        // turning.
                        _selectedSectorControl = sectorCtrl;
                        _ctrl.SelectedItem = _ctrl.TurntableListBox.Items.GetItemAt(sectorCtrl.Index == 0 ? 0 : _ctrl.SectorCount - sectorCtrl.Index);
                        return;
                    }


                    if (isStoryboardEnable)
                    {
                        _ellPathStoryboard.Begin();
                    }
                    else
                    {
                        // Without animation the start angle is set straight to the normalized
                        // target; no storyboard is begun, so sb_Completed does not run and
                        // _selectedItemIndex keeps its value.
                        FromEllPathRotate = (ToEllPathRotate <= -360) ? ToEllPathRotate % 360 : ToEllPathRotate;
                    }
                }
                _selectedSectorControl = sectorCtrl;
                _ctrl.SelectedItem=_ctrl.TurntableListBox.Items.GetItemAt(sectorCtrl.Index == 0 ? 0 : _ctrl.SectorCount - sectorCtrl.Index);
            }
        }

        private void RotateSector(SectorControl sectorCtrl)
        {
            RotateSector(sectorCtrl, true);
        }


        /// <summary>
        /// Runs after each animated turn. It normalizes the start angle (-480 becomes -120),
        /// converts the reached sector to its item index, restarts the content storyboard from its
        /// fill state and notifies listeners.
        /// </summary>
        void sb_Completed(object sender, EventArgs e)
        {
            FromEllPathRotate = (ToEllPathRotate <= -360) ? ToEllPathRotate % 360 : ToEllPathRotate;
            _selectedItemIndex = _selectedSectorControl.Index == 0 ? 0 : _ctrl.SectorCount - _selectedSectorControl.Index;
            if (_ctrl != null)
            {
                if (_contentGridStoryboard == null)
                {
                    _contentGridStoryboard = this._ctrl.RootGrid.Resources["ContentGridRotateStoryboard"] as Storyboard;
                }
                _contentGridStoryboard.SkipToFill();
                _contentGridStoryboard.Begin();
            }

            if (RotationCompletedEvent != null)
            {
                RotationCompletedEvent(this, new EventArgs()); 
            }
        }

        /// <summary>
        /// Builds one sector of 360/sectorCount degrees around the centre of EllPath, with a radius
        /// of half the list box height. Every sector except the first visual one is 10 smaller, and
        /// the left margin shifts by the same radius.
        /// </summary>
        private SectorControl InitSector(int sectorCount, int index, Brush brush, bool isTransparent)
        {
            SectorControl sectorCtrl=new SectorControl()
            {
                Radius = _ctrl.TurntableListBox.Height / 2 - (index == 0 && !isTransparent ? 0 : 10),
                Angle = 360.0 / sectorCount,
                StartPoint = new Point(_ctrl.EllPath.Width / 2, _ctrl.EllPath.Height / 2),
                SweepDirection = SweepDirection.Counterclockwise,
                Margin = new Thickness(_ctrl.TurntableListBox.Height / 2 - (index == 0 && !isTransparent ? 0 : 10) - _ctrl.EllPath.Width / 2, 0, 0, _ctrl.EllPath.Height / 2),
                Index = index
            };


	        // Transforms apply in order: turn by half the sector angle, shift 2 px right, then
	        // turn by -(index + 0.5) sector angles. With 6 sectors, sector 1 turns 30, shifts,
	        // then turns -90, a net -60, so each sector follows the previous one counterclockwise.
	        var tempRotateTransform = new RotateTransform(sectorCtrl.Angle / 2, sectorCtrl.StartPoint.X, sectorCtrl.StartPoint.Y);
	        var tempTranslateTransform = new TranslateTransform(2, 0);
	        var tempRotateTransform1 = new RotateTransform(-((index + 0.5) * sectorCtrl.Angle), sectorCtrl.StartPoint.X, sectorCtrl.StartPoint.Y);
	        var tempTransformGroup = new TransformGroup();

            tempTransformGroup.Children.Add(tempRotateTransform);
            tempTransformGroup.Children.Add(tempTranslateTransform);
            tempTransformGroup.Children.Add(tempRotateTransform1);
            sectorCtrl.RenderTransform = tempTransformGroup;

            // A null brush leaves the control's default fill in place.
            if(brush!=null)
            {
                sectorCtrl.SectorFill = brush;
            }

            return sectorCtrl;
        }

        #endregion
    }
}
