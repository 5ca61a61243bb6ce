/*
 * Hosts a courseware element fixed at 100 by 100 that opens a modal experiment viewer for the file
 * path it was built with. Saving, resource loading and resetting are handed to FileControlFactory,
 * with the courseware passed at construction. Load builds nothing here and returns null. Selecting
 * or unselecting just sets a flag. The resource list comes from the source path of the
 * DataContext's file model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.UIBaseLib;

namespace TeacherAssistant.CoursewareEditor.BasicElements.NBExperiment.View
{
    /// <summary>
    ///     NBExperimentControl.xaml 的交互逻辑
    /// </summary>
    public partial class NBExperimentControl : UserControl, INotifyPropertyChanged, IElementControl, IParentControl, IDeleteRelease, ILoadControl, IResetFile, ISelectControl, ISelectable, IGetResourceXml
    {
        private string NBExperimentFilePath { get; set; }
        private Courseware _course;

        public NBExperimentControl(string nbExperimentFilePath, Courseware course)
        {
            InitializeComponent();
            NBExperimentFilePath = nbExperimentFilePath;
            // Equal minimum and maximum sizes pin the control at 100 by 100, whatever size its
            // designer container offers.
            MinHeight = 100;
            MaxHeight = 100;
            MinWidth = 100;
            MaxWidth = 100;
            _course = course;
        }

        private void OpenStartNBExperiment(object sender, RoutedEventArgs e)
        {
            // A new viewer is built on each click from the stored path, and ShowDialog blocks
            // until that viewer closes.
            var nbExperimentDisplayer = new NBExperimentDisplayer(NBExperimentFilePath);
            nbExperimentDisplayer.ShowDialog();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public System.Xml.Linq.XElement Save(XElement rawitem)
        {
            // The raw element argument is ignored; the factory builds the saved element from this
            // control and the courseware.
            return FileControlFactory.SaveFileControl(this, _course);
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            return null;
        }


        public FrameworkElement ParentDesignerItem { get; set; }

        public FrameworkElement ParentDesignerCanvas { get; set; }

        public void ReleaseObject()
        {
            ReleaseObjDo();
        }

        private void ReleaseObjDo()
        {

        }

        public bool CanDelete
        {
            get { return true; }
        }

        public void LoadResource()
        {
            FileControlFactory.LoadResource(this);
        }


        public void ResetFile()
        {
            var type = DesignerItemType.NBExperiment;
            // The as casts pass null to the factory when a parent is not a DesignerItem or a
            // DesignerCanvas.
            FileControlFactory.ResetFileControl(ParentDesignerItem as DesignerItem, type, ParentDesignerCanvas as DesignerCanvas, _course);
        }

        public void Selected()
        {
            IsSelected = true;
        }

        public void UnSelected()
        {
            IsSelected = false;
        }



        public bool IsSelected { get; set; }


        public string ResourceName
        {
            get { return "Resources"; }
        }

        public List<string> GetResourceXml()
        {
            var res = new List<string>();
            // Without a file model as DataContext the list stays empty; otherwise it holds the
            // file name of the source path, with the folders stripped.
            var model = DataContext as IFileModel;
            if (model != null)
                res.Add(Path.GetFileName(model.SourcePath));
            return res;
        }
    }
}
