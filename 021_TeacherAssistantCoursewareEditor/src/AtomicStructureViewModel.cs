/*
 * The view model behind an atomic structure diagram. It keeps a shell count clamped to 1..7 and
 * one visibility flag for each of shells 2 to 7, shows or hides the add and delete buttons and a
 * dashed border, and turns the control's text boxes and container geometry into an "Atom" XElement
 * and back. View commands route "+" and "-" to AddShell and DeleteShell, and text changes to
 * AdjustAtomTextBoxWidth. ContainerItem must be assigned before Save, Load or AdjustContainerSize,
 * because they read it directly. Its size changes then drive MyScaleX and MyScaleY relative to
 * OuterGrid.
 */
using System;
using System.Windows.Media;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Input;
using System.Xml.Linq;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.AtomStruct
{
    /// <summary>
    /// 原子结构图ViewModel
    /// </summary>
    public class AtomicStructureViewModel : ObservableObject
    {
        #region 属性

        /// <summary>
        /// Set to true when the left button goes down on the container item and to false when it
        /// comes up. The two preview mouse handlers wired in the ContainerItem setter do this.
        /// </summary>
        private bool _isItemDoingDrag;
        /// <summary>
        /// Starts at 1 because Shell1 has no visibility flag and is always written by Save. The
        /// CurrentShellCount setter keeps the value within 1..7.
        /// </summary>
        private int _currentShellCount = 1;
        /// <summary>
        /// Gets or sets a value indicating whether can zoom in by button.
        /// </summary>
        /// <value>
        /// <c>true</c> if [can zoom in by button]; otherwise, <c>false</c>.
        /// </value>
        public bool CanZoomInByButton { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can zoom out by button.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can zoom out by button; otherwise, <c>false</c>.
        /// </value>
        public bool CanZoomOutByButton { get; set; }

        /// <summary>
        /// Divisor for the scale computed in OnDesignerItemSizeChanged. While it is null, every
        /// size change resets both scales to 1.
        /// </summary>
        private Grid _outerGrid;

        /// <summary>
        /// Gets or sets the outer grid.
        /// </summary>
        /// <value>
        /// The outer grid.
        /// </value>
        public Grid OuterGrid
        {
            get { return _outerGrid; }
            set { _outerGrid = value; }
        }

        /// <summary>
        /// Bound scale factors that raise change notification. They are restored from ScaleX and
        /// ScaleY by Load and recomputed on each container resize.
        /// </summary>
        private double _myScaleX = 1;
        /// <summary>
        /// Gets or sets the my scale X.
        /// </summary>
        /// <value>
        /// My scale X.
        /// </value>
        public double MyScaleX
        {
            get { return _myScaleX; }
            set
            {
                _myScaleX = value;
                Notify("MyScaleX");
            }
        }
        private double _myScaleY = 1;
        /// <summary>
        /// Gets or sets the my scale Y.
        /// </summary>
        /// <value>
        /// My scale Y.
        /// </value>
        public double MyScaleY
        {
            get { return _myScaleY; }
            set
            { 
                _myScaleY = value;
                Notify("MyScaleY");
            }
        }

        /// <summary>
        /// Stored as an int, so it can be compared against Model.Entity.AtomStructType values cast
        /// to int. Save writes it through control.VM and Load parses it from "Type".
        /// </summary>
        private int _atomStructType;

        /// <summary>
        /// Gets or sets the type of the atom struct.
        /// </summary>
        /// <value>
        /// The type of the atom struct.
        /// </value>
        public int AtomStructType
        {
            get { return _atomStructType; }
            set { _atomStructType = value; }
        }

        /// <summary>
        /// Amount the container width changes per shell step in Increase and
        /// DecreaseContainerItemSize. It is not saved, so Load does not restore it.
        /// </summary>
        private double _widthStep = 50f;
        /// <summary>
        /// Gets or sets the width step.
        /// </summary>
        /// <value>
        /// The width step.
        /// </value>
        public double WidthStep
        {
            get { return _widthStep; }
            set { _widthStep = value; }
        }

        /// <summary>
        /// Amount the container height changes per shell step. Unlike the width and padding steps,
        /// Save writes it and Load restores it.
        /// </summary>
        private double _heightStep = 25f;
        /// <summary>
        /// Gets or sets the height step.
        /// </summary>
        /// <value>
        /// The height step.
        /// </value>
        public double HeightStep
        {
            get { return _heightStep; }
            set { _heightStep = value; }
        }

        /// <summary>
        /// Amount the container's top padding changes per shell step. It is exposed under the name
        /// PaddingStep.
        /// </summary>
        private double _paddingTopStep = 20f;

        /// <summary>
        /// Gets or sets the padding step.
        /// </summary>
        /// <value>
        /// The padding step.
        /// </value>
        public double PaddingStep
        {
            get { return _paddingTopStep; }
            set { _paddingTopStep = value; }
        }
        /// <summary>
        /// Gets or sets the current shell count.
        /// </summary>
        /// <value>
        /// The current shell count.
        /// </value>
        public int CurrentShellCount
        {
            get { return _currentShellCount; }
            set
            {
                // Clamps the value to 1..7 and updates button visibility. At 1 only the delete
                // button is collapsed and at 7 only the add button, so the other button keeps
                // whatever state it had. For example, setting 9 stores 7 and collapses Add.
                // Setting 4 stores 4 and shows both buttons. The count itself raises no change
                // notification.
                if (value <= 1)
                {
                    DeleteShellButtonVisible = Visibility.Collapsed;
                    _currentShellCount = 1;
                }
                else if (value >= 7)
                {
                    AddShellButtonVisible = Visibility.Collapsed;
                    _currentShellCount = 7;
                }
                else
                {
                    _currentShellCount = value;
                    AddShellButtonVisible = Visibility.Visible;
                    DeleteShellButtonVisible = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Starts visible and the delete button starts collapsed, matching the initial count of 1.
        /// </summary>
        private Visibility _addShellButtonVisible = Visibility.Visible;
        /// <summary>
        /// Gets or sets the add shell button visible.
        /// </summary>
        /// <value>
        /// The add shell button visible.
        /// </value>
        public Visibility AddShellButtonVisible
        {
            get { return _addShellButtonVisible; }
            set
            {
                _addShellButtonVisible = value;
                Notify("AddShellButtonVisible");
            }
        }
        private Visibility _deleteShellButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the delete shell button visible.
        /// </summary>
        /// <value>
        /// The delete shell button visible.
        /// </value>
        public Visibility DeleteShellButtonVisible
        {
            get { return _deleteShellButtonVisible; }
            set
            {
                _deleteShellButtonVisible = value;
                Notify("DeleteShellButtonVisible");
            }
        }

        /// <summary>
        /// The Shell2 to Shell7 flags are the state Save and AdjustContainerSize check. AddShell,
        /// DeleteShell and Load keep them in step with CurrentShellCount.
        /// </summary>
        private Visibility _shell2Visible = Visibility.Collapsed;
        /// <summary>
        /// Gets or sets the shell2 visible.
        /// </summary>
        /// <value>
        /// The shell2 visible.
        /// </value>
        public Visibility Shell2Visible
        {
            get { return _shell2Visible; }
            set
            {
                _shell2Visible = value;
                Notify("Shell2Visible");
            }
        }

        private Visibility _shell3Visible = Visibility.Collapsed;
        /// <summary>
        /// Gets or sets the shell3 visible.
        /// </summary>
        /// <value>
        /// The shell3 visible.
        /// </value>
        public Visibility Shell3Visible
        {
            get { return _shell3Visible; }
            set
            {
                _shell3Visible = value;
                Notify("Shell3Visible");
            }
        }
        private Visibility _shell4Visible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the shell4 visible.
        /// </summary>
        /// <value>
        /// The shell4 visible.
        /// </value>
        public Visibility Shell4Visible
        {
            get { return _shell4Visible; }
            set
            {
                _shell4Visible = value;
                Notify("Shell4Visible");
            }
        }
        private Visibility _shell5Visible = Visibility.Collapsed;
        /// <summary>
        /// Gets or sets the shell5 visible.
        /// </summary>
        /// <value>
        /// The shell5 visible.
        /// </value>
        public Visibility Shell5Visible
        {
            get { return _shell5Visible; }
            set
            {
                _shell5Visible = value;
                Notify("Shell5Visible");
            }
        }

        private Visibility _shell6Visible = Visibility.Collapsed;
        /// <summary>
        /// Gets or sets the shell6 visible.
        /// </summary>
        /// <value>
        /// The shell6 visible.
        /// </value>
        public Visibility Shell6Visible
        {
            get { return _shell6Visible; }
            set
            {
                _shell6Visible = value;
                Notify("Shell6Visible");
            }
        }

        private Visibility _shell7Visible = Visibility.Collapsed;
        /// <summary>
        /// Gets or sets the shell7 visible.
        /// </summary>
        /// <value>
        /// The shell7 visible.
        /// </value>
        public Visibility Shell7Visible
        {
            get { return _shell7Visible; }
            set
            {
                _shell7Visible = value;
                Notify("Shell7Visible");
            }
        }

        /// <summary>
        /// Not initialised, so it starts at Visibility.Visible, the enum's default value.
        /// </summary>
        private Visibility _dashBorderVisible;
        /// <summary>
        /// Gets or sets the dash border visible.
        /// </summary>
        /// <value>
        /// The dash border visible.
        /// </value>
        public Visibility DashBorderVisible
        {
            get { return _dashBorderVisible; }
            set
            {
                _dashBorderVisible = value;
                Notify("DashBorderVisible");
            }
        }

        /// <summary>
        /// Public backing field. Assigning it directly skips the event wiring that the
        /// ContainerItem setter performs.
        /// </summary>
        public DesignerItem _containerItem;

        private ArrangementModel _arrangeVM;
        /// <summary>
        /// Gets or sets the arrange VM.
        /// </summary>
        /// <value>
        /// The arrange VM.
        /// </value>
        public ArrangementModel ArrangeVM
        {
            get { return _arrangeVM; }
            set
            {
                _arrangeVM = value;
                Notify("ArrangeVM");
            }
        }

        /// <summary>
        /// Gets or sets the button command.
        /// </summary>
        /// <value>
        /// The button command.
        /// </value>
        public DelegateCommand<string> ButtonCommand { get; set; }
        /// <summary>
        /// Gets or sets the text box got focus command.
        /// </summary>
        /// <value>
        /// The text box got focus command.
        /// </value>
        public DelegateCommand<string> TextBoxGotLostKeyboardFocusCommand { get; set; }

        /// <summary>
        /// Gets or sets the width of the text box.
        /// </summary>
        /// <value>
        /// The width of the text box.
        /// </value>
        public DelegateCommand<TextChangedEventArgs> TextBoxWidthCalcCommand { get; set; }

        /// <summary>
        /// Gets or sets the container item.
        /// </summary>
        /// <value>
        /// The container item.
        /// </value>
        public DesignerItem ContainerItem
        {
            get { return _containerItem; }
            set
            { 
                // Detaches the previous item's handlers so that item no longer changes this view
                // model's scale or drag flag. Assigning null throws at the first subscription
                // below, after the old handlers are removed.
                if (_containerItem != null)
                {
                    _containerItem.SizeChanged -= OnDesignerItemSizeChanged;
                    _containerItem.PreviewMouseLeftButtonUp -= OnDesignerItemPreviewMouseLeftButtonUp;
                    _containerItem.PreviewMouseLeftButtonDown -= OnDesignerItemPreviewMouseLeftButtonDown;
                }
                _containerItem = value;
                _containerItem.SizeChanged += OnDesignerItemSizeChanged;
                _containerItem.PreviewMouseLeftButtonUp += OnDesignerItemPreviewMouseLeftButtonUp;
                _containerItem.PreviewMouseLeftButtonDown += OnDesignerItemPreviewMouseLeftButtonDown;
            }
        }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public AtomicStructureViewModel()
        {
            // Creates the commands the view binds to. Both zoom flags start true and are not
            // changed anywhere in this class.
            ButtonCommand = new DelegateCommand<string>(ButtonCommandExecute);
            TextBoxGotLostKeyboardFocusCommand = new DelegateCommand<string>(TextBoxGotLostKeyboardFocusExecute);
            TextBoxWidthCalcCommand = new DelegateCommand<TextChangedEventArgs>(TextBoxWidthCalcExecute);
            CanZoomInByButton = true;
            CanZoomOutByButton = true;
        }

        /// <summary>
        /// 保存复合图形。
        /// </summary>
        /// <param name="control">控件参数。</param>
        /// <param name="hasIon">是否添加离子。</param>
        /// <returns><see cref="XElement"/>.子节点表示此元素。</returns>
        public XElement Save(IAtomComm control, bool hasIon = false)
        {
            // A null control returns null. Otherwise ContainerItem is read unchecked, so it must
            // already be set.
            if (null == control)
                return null;

            var element = new XElement("Atom");
            element.Add(new XElement("ContainerWidth", ContainerItem.Width));
            element.Add(new XElement("ContainerHeight", ContainerItem.Height));
            element.Add(new XElement("HeightStep", HeightStep));
            element.Add(new XElement("ContainerPaddingTop", ContainerItem.Padding.Top));
            element.Add(new XElement("ScaleX", MyScaleX));
            element.Add(new XElement("ScaleY", MyScaleY));
            // The type is read through control.VM rather than this instance, so the two are
            // expected to be the same view model.
            element.Add(new XElement("Type", control.VM.AtomStructType.ToString()));
            element.Add(new XElement("Name", control.tbxAtomComm.Text));
            element.Add(new XElement("Core", control.tbxAtomCoreComm.Text));
            // Ion is written only when hasIon is true. Load must be called with the same flag to
            // read it back.
            if (hasIon)
            {
                element.Add(new XElement("Ion", control.tbxIonComm.Text));
            }
            element.Add(new XElement("Shell1", control.tbxShell1Comm.Text));


            // Shell1 is always counted. Each visible flag from Shell2 to Shell7 adds one, so
            // Shell2 and Shell3 visible gives "3". Load relies on this count, not on which ShellN
            // elements exist.
            int shells = 1;
            if (Shell2Visible == Visibility.Visible)
            {
                shells++;
                element.Add(new XElement("Shell2", control.tbxShell2Comm.Text));
            }
            if (Shell3Visible == Visibility.Visible)
            {
                shells++;
                element.Add(new XElement("Shell3", control.tbxShell3Comm.Text));
            }
            if (Shell4Visible == Visibility.Visible)
            {
                shells++;
                element.Add(new XElement("Shell4", control.tbxShell4Comm.Text));
            }
            if (Shell5Visible == Visibility.Visible)
            {
                shells++;
                element.Add(new XElement("Shell5", control.tbxShell5Comm.Text));
            }
            if (Shell6Visible == Visibility.Visible)
            {
                shells++;
                element.Add(new XElement("Shell6", control.tbxShell6Comm.Text));
            }
            if (Shell7Visible == Visibility.Visible)
            {
                shells++;
                element.Add(new XElement("Shell7", control.tbxShell7Comm.Text));
            }
            element.Add(new XElement("Shells", shells.ToString()));
            return element;
        }

        /// <summary>
        /// 加载复合图形。
        /// </summary>
        /// <param name="control"><see cref="IAtomComm"/>.原子结构图Control。</param>
        /// <param name="item"><see cref="XElement"/>.XML中的Element节点。</param>
        /// <param name="isPresent"><c>true</c> 如果为演示模式, 否则 <c>false</c>.</param>
        /// <param name="hasIon"><c>true</c> 如果加载离子, 否则 <c>false</c>.</param>
        /// <exception cref="Exception">从文件中解析控件时出现数值转换错误。</exception>
        public void Load(IAtomComm control, XElement item, bool isPresent = false, bool hasIon = false)
        {
            // A null control does nothing. A null item, or a missing Name, Core or Shell1 element,
            // throws when .Value is read, outside either try block.
            if (null == control)
                return;

            XElement nameElement = item.Element("Name");
            control.tbxAtomComm.Text = nameElement.Value;

            if (hasIon)
            {
                XElement ionElement = item.Element("Ion");
                control.tbxIonComm.Text = ionElement.Value;
            }

            XElement CoreElement = item.Element("Core");
            control.tbxAtomCoreComm.Text = CoreElement.Value;

            XElement Shell1Element = item.Element("Shell1");
            control.tbxShell1Comm.Text = Shell1Element.Value;

            // If Shells fails to parse, the error is logged and the method returns. Name, Core and
            // Shell1 are already filled in, but visibility and geometry are left as they were.
            XElement ShellsCount = item.Element("Shells");
            int shells = -1;
            try
            {
                shells = int.Parse(ShellsCount.Value);
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
                return;
            }
            // The checks run one after another, so shells = 4 shows Shell2, Shell3 and Shell4 and
            // leaves CurrentShellCount at 4. They only ever make shells visible and never collapse
            // one that is already visible. A ShellN element that is missing while the count covers
            // it throws on .Value.
            if (shells >= 2)
            {
                XElement Shell2Element = item.Element("Shell2");
                Shell2Visible = Visibility.Visible;
                control.tbxShell2Comm.Text = Shell2Element.Value;
                CurrentShellCount = 2;
            }
            if (shells >= 3)
            {
                XElement Shell3Element = item.Element("Shell3");
                Shell3Visible = Visibility.Visible;
                control.tbxShell3Comm.Text = Shell3Element.Value;
                CurrentShellCount = 3;
            }
            if (shells >= 4)
            {
                XElement Shell4Element = item.Element("Shell4");
                Shell4Visible = Visibility.Visible;
                control.tbxShell4Comm.Text = Shell4Element.Value;
                CurrentShellCount = 4;
            }
            if (shells >= 5)
            {
                XElement Shell5Element = item.Element("Shell5");
                Shell5Visible = Visibility.Visible;
                control.tbxShell5Comm.Text = Shell5Element.Value;
                CurrentShellCount = 5;
            }
            if (shells >= 6)
            {
                XElement Shell6Element = item.Element("Shell6");
                Shell6Visible = Visibility.Visible;
                control.tbxShell6Comm.Text = Shell6Element.Value;
                CurrentShellCount = 6;
            }
            if (shells >= 7)
            {
                XElement Shell7Element = item.Element("Shell7");
                Shell7Visible = Visibility.Visible;
                control.tbxShell7Comm.Text = Shell7Element.Value;
                CurrentShellCount = 7;
            }

            // Presentation mode hides all editing chrome. In edit mode the button states are
            // recomputed from shells, overriding the partial updates the CurrentShellCount setter
            // made above.
            if (isPresent)
            {
                AddShellButtonVisible = Visibility.Collapsed;
                DeleteShellButtonVisible = Visibility.Collapsed;
                DashBorderVisible = Visibility.Collapsed;
            }
            else
            { 
                DashBorderVisible = Visibility.Visible;
                AddShellButtonVisible = (shells >= 7) ? Visibility.Collapsed : Visibility.Visible;
                DeleteShellButtonVisible = (shells <= 1) ? Visibility.Collapsed : Visibility.Visible;
            }

            // Any missing element or unparsable number here is logged and rethrown as a plain
            // Exception carrying only a message. ArrangeVM is taken from ContainerItem, which must
            // already be set.
            try
            {
                ContainerItem.Width = double.Parse(item.Element("ContainerWidth").Value);
                ContainerItem.Height = double.Parse(item.Element("ContainerHeight").Value);
                ContainerItem.Padding = new Thickness(0, double.Parse(item.Element("ContainerPaddingTop").Value), 0, 0);
                HeightStep = double.Parse(item.Element("HeightStep").Value);
                AtomStructType = int.Parse(item.Element("Type").Value);
                ArrangeVM = ContainerItem.ItemArrangementModel;
                MyScaleX = double.Parse(item.Element("ScaleX").Value);
                MyScaleY = double.Parse(item.Element("ScaleY").Value);
                // Runs after AtomStructType is assigned, because the margin shift inside depends
                // on the type.
                AdjustAtomTextBoxWidth(control.tbxAtomComm);
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
                throw new Exception("从文件中解析控件时出现数值转换错误");
            }
        }

        /// <summary>
        /// The view passes "Got" or "Lost" as the parameter. Any other string leaves the border
        /// unchanged.
        /// </summary>
        private void TextBoxGotLostKeyboardFocusExecute(string arg)
        {
            if ("Got".Equals(arg))
            {
                DashBorderVisible = Visibility.Visible;
            }
            else if ("Lost".Equals(arg))
            {
                DashBorderVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 调整原子TextBox宽度
        /// </summary>
        public void AdjustAtomTextBoxWidth(TextBox tbx)
        {
            // Measures the text in the box's own font and adds the left and right padding, then
            // clamps the result to [40, maxWidth]. maxWidth is 67 for tbxAtomCore and 70 for
            // tbxAtom, and stays 0 for any other name. With 0, the max clamp yields 0 and the min
            // clamp lifts it to 40, so every other box is set to 40. For example, text 55 wide
            // with 2 padding on each side gives 59, which is kept inside [40, 70].
            double desiredWidth = 0;
            double minWidth = 40;
            double maxWidth = 0;
            if (tbx.Name == "tbxAtomCore")
            {
                maxWidth = 67;
            }
            else if (tbx.Name == "tbxAtom")
            {
                maxWidth = 70;
            }
            FormattedText formatedText = new FormattedText(tbx.Text, System.Globalization.CultureInfo.InvariantCulture,
                             FlowDirection.LeftToRight, new Typeface(tbx.FontFamily, tbx.FontStyle, tbx.FontWeight, tbx.FontStretch), tbx.FontSize,
                             tbx.Foreground);
            desiredWidth = formatedText.Width + tbx.Padding.Right + tbx.Padding.Left;
            if (desiredWidth > maxWidth)
            {
                desiredWidth = maxWidth;
            }
            if (desiredWidth < minWidth)
            {
                desiredWidth = minWidth;
            }
            // dif is the old width minus the new width. Shrinking moves the parent grid's left
            // margin right by 10 and growing moves it left by 10, whatever the size of the change.
            // For example, 60 to 50 gives dif 10 and margin +10. The parent must be a Grid,
            // because p.Margin is read without a null check.
            double dif = tbx.Width - desiredWidth;
            tbx.Width = desiredWidth;
            Grid p = tbx.Parent as Grid;
            double marginLeft;
            if (dif > 0)
            {
                marginLeft = p.Margin.Left + 10;
            }
            else if (dif < 0)
            {
                marginLeft = p.Margin.Left - 10;
            }
            else
            {
                marginLeft = p.Margin.Left;
            }
            // The new margin is applied only for tbxAtom with AtomStructType C or D; the other
            // cases compute it but do not use it.
            if (tbx.Name == "tbxAtom")
            {
                if (AtomStructType == (int)Model.Entity.AtomStructType.AtomStructTypeC || AtomStructType == (int)Model.Entity.AtomStructType.AtomStructTypeD)
                {
                    p.Margin = new Thickness(marginLeft, p.Margin.Top, p.Margin.Right, p.Margin.Bottom);
                }
            }
        }

        /// <summary>
        /// Text changes whose source is not a TextBox are ignored.
        /// </summary>
        private void TextBoxWidthCalcExecute(TextChangedEventArgs e)
        {
            TextBox source = e.Source as TextBox;
            if (source == null) return;
            AdjustAtomTextBoxWidth(source);
        }

        /// <summary>
        /// Null or empty arguments return early. Strings other than "+" and "-" do nothing.
        /// </summary>
        private void ButtonCommandExecute(string arg)
        {
            if (string.IsNullOrEmpty(arg))
                return;
            if ("+".Equals(arg))
            {
                AddShell();
            }
            else if ("-".Equals(arg))
            {
                DeleteShell();
            }
        }

        /// <summary>
        /// Hides the shell matching the current count, then decrements. At count 1 no case matches
        /// and the setter clamps the result back to 1. The container size is not changed here.
        /// </summary>
        private void DeleteShell()
        {
            switch (CurrentShellCount)
            {
                case 7:
                    Shell7Visible = Visibility.Collapsed;
                    break;
                case 6:
                    Shell6Visible = Visibility.Collapsed;
                    break;
                case 5:
                    Shell5Visible = Visibility.Collapsed;
                    break;
                case 4:
                    Shell4Visible = Visibility.Collapsed;
                    break;
                case 3:
                    Shell3Visible = Visibility.Collapsed;
                    break;
                case 2:
                    Shell2Visible = Visibility.Collapsed;
                    break;
            }
            CurrentShellCount -= 1;
        }

        /// <summary>
        /// Increments first and then shows the shell for the new count. At 7 the setter holds the
        /// count at 7 and case 7 sets Shell7Visible to Visible again. The container size is not
        /// changed here.
        /// </summary>
        private void AddShell()
        {
            CurrentShellCount += 1;
            switch (CurrentShellCount)
            {
                case 2:
                    Shell2Visible = Visibility.Visible;
                    break;
                case 3:
                    Shell3Visible = Visibility.Visible;
                    break;
                case 4:
                    Shell4Visible = Visibility.Visible;
                    break;
                case 5:
                    Shell5Visible = Visibility.Visible;
                    break;
                case 6:
                    Shell6Visible = Visibility.Visible;
                    break;
                case 7:
                    Shell7Visible = Visibility.Visible;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Grows the container by one step: by default top padding +20, width +50 and height +25.
        /// Left, right and bottom padding are reset to 0.
        /// </summary>
        private void IncreaseContainerItemSize()
        {
            double paddingTop = ContainerItem.Padding.Top;
            ContainerItem.Padding = new Thickness(0, paddingTop + _paddingTopStep, 0, 0);
            ContainerItem.Width = ContainerItem.Width + _widthStep;
            ContainerItem.Height = ContainerItem.Height + _heightStep;
        }

        /// <summary>
        /// The exact inverse of IncreaseContainerItemSize, applied to whatever the current size is.
        /// </summary>
        private void DecreaseContainerItemSize()
        {
            double paddingTop = ContainerItem.Padding.Top;
            ContainerItem.Padding = new Thickness(0, paddingTop - _paddingTopStep, 0, 0);
            ContainerItem.Width = ContainerItem.Width - _widthStep;
            ContainerItem.Height = ContainerItem.Height - _heightStep;
        }
        /// <summary>
        /// 调整容器大小...
        /// </summary>
        public void AdjustContainerSize()
        {
            // Adds one size step for each visible shell from 2 to 7, starting from the current
            // size. With Shell2 and Shell3 visible, width grows by 100, height by 50 and top
            // padding by 40. A second call grows it again.
            if (Shell2Visible == Visibility.Visible)
            {
                IncreaseContainerItemSize();
            }
            if (Shell3Visible == Visibility.Visible)
            {
                IncreaseContainerItemSize();
            }
            if (Shell4Visible == Visibility.Visible)
            {
                IncreaseContainerItemSize();
            }
            if (Shell5Visible == Visibility.Visible)
            {
                IncreaseContainerItemSize();
            }
            if (Shell6Visible == Visibility.Visible)
            {
                IncreaseContainerItemSize();
            }
            if (Shell7Visible == Visibility.Visible)
            {
                IncreaseContainerItemSize();
            }
        }

        private void OnDesignerItemPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isItemDoingDrag = false;
        }

        private void OnDesignerItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isItemDoingDrag = true;
        }

        /// <summary>
        /// Skips the event when the previous size was zero or negative, as on the first layout
        /// pass. Otherwise each scale is the new size divided by OuterGrid's size. For example, a
        /// 300-wide item over a 200-wide grid gives MyScaleX 1.5.
        /// </summary>
        private void OnDesignerItemSizeChanged(object sender, SizeChangedEventArgs e)
        {
            DesignerItem containerItem = sender as DesignerItem;
            if (null == containerItem)
                return;
            if (e.PreviousSize.Width <= 0 || e.PreviousSize.Height <= 0)
                return;

            double scaleX = 1;
            double scaleY = 1;

            if (null != OuterGrid)
            {
                scaleX = e.NewSize.Width / OuterGrid.Width;
                scaleY = e.NewSize.Height / OuterGrid.Height;
            }

            MyScaleX = scaleX;
            MyScaleY = scaleY;
        }
    }
}   
