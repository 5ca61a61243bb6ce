#pragma warning disable 1591

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View {
    
    
    /// <summary>
    /// SepControl
    /// </summary>
    public partial class SepControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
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
            System.Uri resourceLocater = new System.Uri("/TeacherAssistant.CoursewareEditor.BasicElements;component/teachingtemplate/view/se" +
                    "pcontrol.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SepControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
