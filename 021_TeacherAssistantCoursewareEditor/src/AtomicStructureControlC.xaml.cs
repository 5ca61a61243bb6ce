/*
 * Hosts an atom-structure editing surface without an ion text box, backed by an
 * AtomicStructureViewModel made in the constructor. Save and Load pass the control and the flag
 * false to that view model, which reads and fills the text boxes exposed through IAtomComm.
 * LoadNew records the courseware and container item, then loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Model.Entity;

using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.AtomStruct
{
    /// <summary>
    /// AtomicStructureControlC.xaml 的交互逻辑
    /// </summary>
    public partial class AtomicStructureControlC : UserControl, IElementControl, IAtomComm
    {
        /// <summary>
        /// Same instance as DataContext after construction. Load and Save use this field, while
        /// LoadNew checks DataContext.
        /// </summary>
        public AtomicStructureViewModel asvm = null;

        public Courseware Course
        { get; set; }

        public AtomicStructureControlC()
        {
            InitializeComponent();

            this.asvm = new AtomicStructureViewModel();
            // This must run after InitializeComponent, which is what assigns grdOuter.
            this.asvm.OuterGrid = this.grdOuter;
            this.DataContext = asvm;
        }

        #region IElementControl

        public XElement Save(XElement rawitem)
        {
            // False is passed here, as in Control A; B and D pass true.
            return asvm.Save(this, false);
        }
        public IElementControl Load(XElement item, bool isPresent = false)
        {
            asvm.Load(this, item, isPresent, false);

            return this;
        }
        /// <summary>
        /// Sets ContainerItem before Load so the view model holds it while loading, and turns
        /// isEdited into Load's isPresent argument. Throws when DataContext is not an
        /// AtomicStructureViewModel.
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

        public int Type
        { get { return (int)AtomStructType.AtomStructTypeC; } }

        public TextBox tbxAtomComm
        { get { return this.tbxAtom; } }
        public TextBox tbxAtomCoreComm
        { get { return this.tbxAtomCore; } }
        /// <summary>
        /// Null here, because this layout exposes no ion box to the view model.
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
        { get { return this.tbxShell7; } }

        #endregion

        /// <summary>
        /// Reads DataContext afresh on each call, so it can return null.
        /// </summary>
        public AtomicStructureViewModel VM
        {
            get
            {
                return this.DataContext as AtomicStructureViewModel;
            }
        }
    }
}
