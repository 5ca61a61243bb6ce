#pragma warning disable 1591

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.Shape {
    
    
    /// <summary>
    /// SectorControl
    /// </summary>
    public partial class SectorControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Shapes.Path PathSector;
        
        internal System.Windows.Media.PathGeometry PathGeo;
        
        internal System.Windows.Media.PathFigure PathFig;
        
        internal System.Windows.Media.LineSegment FirstLine;
        
        internal System.Windows.Media.ArcSegment ArcSeg;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/TeacherAssistant.CoursewareEditor.BasicElements;component/teachingtemplate/view" +
                    "/shape/sectorcontrol.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.PathSector = ((System.Windows.Shapes.Path)(target));
            return;
            case 2:
            this.PathGeo = ((System.Windows.Media.PathGeometry)(target));
            return;
            case 3:
            this.PathFig = ((System.Windows.Media.PathFigure)(target));
            return;
            case 4:
            this.FirstLine = ((System.Windows.Media.LineSegment)(target));
            return;
            case 5:
            this.ArcSeg = ((System.Windows.Media.ArcSegment)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
