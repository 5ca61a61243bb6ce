#pragma warning disable 1591

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View {
    
    
    /// <summary>
    /// SortQuestionControl
    /// </summary>
    public partial class SortQuestionControl : System.Windows.Controls.UserControl, TeacherAssistant.CoursewareEditor.Interface.IElementControl, TeacherAssistant.CoursewareEditor.Interface.IDeleteRelease, TeacherAssistant.CoursewareEditor.Interface.IGetResourceXml, TeacherAssistant.CoursewareEditor.Interface.IPlayStop, TeacherAssistant.CoursewareEditor.Interface.IQuestionsMedia, TeacherAssistant.CoursewareEditor.Interface.ITeachingTemplate, System.Windows.Markup.IComponentConnector {
        
        
        #line 11 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.SortQuestionControl Root;
        
        #line default
        #line hidden
        
        
        #line 13 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Grid templateGrid;
        
        #line default
        #line hidden
        
        
        #line 1281 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Grid contentGrid;
        
        #line default
        #line hidden
        
        
        #line 1297 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.MyScrollViewer scrollViewer1;
        
        #line default
        #line hidden
        
        
        #line 1301 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal TeacherAssistant.CoursewareEditor.BasicElements.BasicControl.BasicRichTextBox TitelTextBox;
        
        #line default
        #line hidden
        
        
        #line 1344 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Grid grid;
        
        #line default
        #line hidden
        
        
        #line 1378 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.ListBox listAll;
        
        #line default
        #line hidden
        
        
        #line 1380 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.ListBox optionView;
        
        #line default
        #line hidden
        
        
        #line 1401 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Button interpretationShowButton;
        
        #line default
        #line hidden
        
        
        #line 1407 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Button interpretationEditButton2;
        
        #line default
        #line hidden
        
        
        #line 1416 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Button interpretationEditButton1;
        
        #line default
        #line hidden
        
        
        #line 1594 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Button previewButton;
        
        #line default
        #line hidden
        
        
        #line 1606 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Button answerButton;
        
        #line default
        #line hidden
        
        
        #line 1616 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Grid interpretationGrid;
        
        #line default
        #line hidden
        
        
        #line 1618 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.MyScrollViewer scrollViewer2;
        
        #line default
        #line hidden
        
        
        #line 1622 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal TeacherAssistant.CoursewareEditor.BasicElements.BasicControl.BasicRichTextBox interpretation;
        
        #line default
        #line hidden
        
        
        #line 1647 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal System.Windows.Controls.Button interpretationCloseButton;
        
        #line default
        #line hidden
        
        
        #line 1682 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
        internal TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl.ShowExamplesControl GalleryShow;
        
        #line default
        #line hidden
        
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
            System.Uri resourceLocater = new System.Uri("/TeacherAssistant.CoursewareEditor.BasicElements;component/teachingtemplate/view/so" +
                    "rtquestioncontrol.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\TeacherAssistant.CoursewareEditor.BasicElements\Controls\TeachingTemplate\View\SortQuestionControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.Root = ((TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.SortQuestionControl)(target));
            return;
            case 2:
            this.templateGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.contentGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            return;
            case 5:
            this.scrollViewer1 = ((TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.MyScrollViewer)(target));
            return;
            case 6:
            this.TitelTextBox = ((TeacherAssistant.CoursewareEditor.BasicElements.BasicControl.BasicRichTextBox)(target));
            return;
            case 7:
            this.grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 8:
            this.listAll = ((System.Windows.Controls.ListBox)(target));
            return;
            case 9:
            this.optionView = ((System.Windows.Controls.ListBox)(target));
            return;
            case 10:
            this.interpretationShowButton = ((System.Windows.Controls.Button)(target));
            return;
            case 11:
            this.interpretationEditButton2 = ((System.Windows.Controls.Button)(target));
            return;
            case 12:
            this.interpretationEditButton1 = ((System.Windows.Controls.Button)(target));
            return;
            case 13:
            this.previewButton = ((System.Windows.Controls.Button)(target));
            return;
            case 14:
            this.answerButton = ((System.Windows.Controls.Button)(target));
            return;
            case 15:
            this.interpretationGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 16:
            this.scrollViewer2 = ((TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.MyScrollViewer)(target));
            return;
            case 17:
            this.interpretation = ((TeacherAssistant.CoursewareEditor.BasicElements.BasicControl.BasicRichTextBox)(target));
            return;
            case 18:
            this.interpretationCloseButton = ((System.Windows.Controls.Button)(target));
            return;
            case 19:
            this.GalleryShow = ((TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl.ShowExamplesControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
