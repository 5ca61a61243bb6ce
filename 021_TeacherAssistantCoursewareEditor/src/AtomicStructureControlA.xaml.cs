/*
 * Hosts one atom-structure editing surface whose state and XML round trip live in an
 * AtomicStructureViewModel built in the constructor. Save and Load pass the control itself to that
 * view model with the flag false, and the IAtomComm getters expose the named text boxes, with no
 * ion box, so the view model can read and fill them. LoadNew must set Course and the container
 * item before loading.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Model.Entity;
using TeacherAssistant.CoursewareEditor.CommonUtils;

using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.AtomStruct
{
    /// <summary>
    /// AtomicStructureControlA.xaml 的交互逻辑
    /// </summary>
    public partial class AtomicStructureControlA : UserControl, IElementControl, IAtomComm
    {
        /// <summary>
        /// This is the same object the constructor puts in DataContext. Load and Save use this
        /// field, while LoadNew and VM read DataContext.
        /// </summary>
        public AtomicStructureViewModel asvm = null;

        public Courseware Course
        { get; set; }


        public AtomicStructureControlA()
        {
            InitializeComponent();

            this.asvm = new AtomicStructureViewModel();
            // The grid named grdOuter is only assigned once InitializeComponent has run, so this
            // step must follow it.
            this.asvm.OuterGrid = this.grdOuter;
            this.DataContext = asvm;
        }

        #region IElementControl

        public XElement Save(XElement rawitem)
        {
            return asvm.Save(this, false);
        }
        public IElementControl Load(XElement item, bool isPresent = false)
        {
            asvm.Load(this, item, isPresent, false);

            return this;
        }
        /// <summary>
        /// Throws if DataContext is no longer an AtomicStructureViewModel. Otherwise it stores the
        /// container item on it before Load runs, passing isEdited as Load's isPresent flag.
        /// </summary>
        public IElementControl LoadNew(XElement item, bool isEdited, Courseware course, DesignerItem di)
        {
            this.Course = course;

            AtomicStructureViewModel vm = this.DataContext as AtomicStructureViewModel;
            if (vm == null)
            { throw new System.Exception("原子结构控件加载失败，因为ViewModel为空。"); }
            vm.ContainerItem = di;

            return this.Load(item, isEdited);
        }

        #endregion

        #region IAtomComm

        /// <summary>
        /// The enum value is exposed as an int.
        /// </summary>
        public int Type
        { get { return (int)AtomStructType.AtomStructTypeA; } }

        public TextBox tbxAtomComm
        { get { return this.tbxAtom; } }
        public TextBox tbxAtomCoreComm
        { get { return this.tbxAtomCore; } }
        /// <summary>
        /// Returns null, so callers of IAtomComm must cope with a missing ion box.
        /// </summary>
        public TextBox tbxIonComm
        { get { return null; } }
        public TextBox tbxShell1Comm
        { get { return this.tbxShell1; } }
        public TextBox tbxShell2Comm
        { get { return this.tbxShell2; } }
        public TextBox tbxShell3Comm
        { get { return this.tbxShell3; } }
        public TextBox tbxShell4Comm
        { get { return this.tbxShell4; } }
        public TextBox tbxShell5Comm
        { get { return this.tbxShell5; } }
        public TextBox tbxShell6Comm
        { get { return this.tbxShell6; } }
        public TextBox tbxShell7Comm
        { get{ return this.tbxShell7; } }

        #endregion

        
        public AtomicStructureViewModel VM
        {
            get
            {
                return this.DataContext as AtomicStructureViewModel;
            }
        }

        /// <summary>
        /// Forces an immediate layout pass whenever the size changes.
        /// </summary>
        private void test(object sender, SizeChangedEventArgs e)
        {
            this.UpdateLayout();
        }
    }
}
