/*
 * Hosts an atom-structure editing surface that includes an ion text box, with its own
 * AtomicStructureViewModel set as DataContext. Save and Load delegate to the view model with the
 * flag true and the control itself, giving it the text boxes exposed through IAtomComm. LoadNew
 * must store the courseware and container item before Load is reached.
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
    /// AtomicStructureControlD.xaml 的交互逻辑
    /// </summary>
    public partial class AtomicStructureControlD : UserControl, IElementControl, IAtomComm
    {
        /// <summary>
        /// Set once by the constructor to the DataContext object. Save and Load depend on this
        /// field still matching DataContext.
        /// </summary>
        public AtomicStructureViewModel asvm = null;

        public Courseware Course
        { get; set; }

        public AtomicStructureControlD()
        {
            InitializeComponent();

            this.asvm = new AtomicStructureViewModel();
            // grdOuter is non-null only after InitializeComponent, so this line must stay after
            // it.
            this.asvm.OuterGrid = this.grdOuter;
            this.DataContext = asvm;
        }

        #region IElementControl

        public XElement Save(XElement rawitem)
        {
            // True is passed, as in Control B, which also returns an ion box.
            return asvm.Save(this, true);
        }
        public IElementControl Load(XElement item, bool isPresent = false)
        {
            asvm.Load(this, item, isPresent, true);

            return this;
        }
        /// <summary>
        /// The check guards against a DataContext replaced with another type. ContainerItem is then
        /// assigned ahead of Load, and isEdited becomes Load's isPresent flag.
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
        { get { return (int)AtomStructType.AtomStructTypeD; } }

        public TextBox tbxAtomComm
        { get { return this.tbxAtom; } }
        public TextBox tbxAtomCoreComm
        { get { return this.tbxAtomCore; } }
        /// <summary>
        /// Returns the ion box, unlike A and C, which return null.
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
        /// Null whenever DataContext is not an AtomicStructureViewModel.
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
