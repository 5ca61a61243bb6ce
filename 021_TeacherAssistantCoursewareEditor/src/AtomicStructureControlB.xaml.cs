/*
 * Hosts an atom-structure editing surface with an ion text box, backed by its own
 * AtomicStructureViewModel. Save and Load delegate to that view model and pass the control itself
 * with the flag true, the same flag Control D uses, so the view model can reach the boxes exposed
 * through IAtomComm. The container item is set by LoadNew before Load runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Resources;

using System.Xml.Linq;

using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Model.Entity;

namespace TeacherAssistant.CoursewareEditor.AtomStruct
{
    /// <summary>
    /// AtomicStructureControlB.xaml 的交互逻辑
    /// </summary>
    public partial class AtomicStructureControlB : UserControl, IElementControl, IAtomComm
    {
        /// <summary>
        /// Holds the view model also placed in DataContext. Save and Load go through this field,
        /// while LoadNew and VM read DataContext, so both must keep naming the same object.
        /// </summary>
        public AtomicStructureViewModel asvm = null;

        public Courseware Course
        { get; set; }

        public AtomicStructureControlB()
        {
            InitializeComponent();

            this.asvm = new AtomicStructureViewModel();
            // grdOuter exists only after InitializeComponent, so this line depends on coming after
            // it.
            this.asvm.OuterGrid = this.grdOuter;
            this.DataContext = asvm;
        }

        #region IElementControl

        public XElement Save(XElement rawitem)
        {
            // Unlike A and C, this control passes true, and it matches the non-null ion box
            // returned below.
            return asvm.Save(this, true);
        }
        public IElementControl Load(XElement item, bool isPresent = false)
        {
            asvm.Load(this, item, isPresent, true);

            return this;
        }
        /// <summary>
        /// Course and ContainerItem are stored first, so they are already in place when Load hands
        /// the element to the view model. A DataContext that is not an AtomicStructureViewModel
        /// raises an exception instead.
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
        { get { return (int)AtomStructType.AtomStructTypeB; } }

        public TextBox tbxAtomComm
        { get { return this.tbxAtom; } }
        public TextBox tbxAtomCoreComm
        { get { return this.tbxAtomCore; } }
        /// <summary>
        /// This box is non-null here, while A and C return null.
        /// </summary>
        public TextBox tbxIonComm
        { get { return this.tbxIon; } }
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
        /// Returns null if DataContext has been replaced with another type.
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
