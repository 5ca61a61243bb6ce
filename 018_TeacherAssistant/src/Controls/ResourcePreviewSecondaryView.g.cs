#pragma warning disable 1591

namespace TeacherAssistant.Controls {
    
    
    /// <summary>
    /// ResourcePreviewSecondaryView
    /// </summary>
    public partial class ResourcePreviewSecondaryView : Quanevel.Common.Controls.ShellWindow, 
        System.Windows.Markup.IComponentConnector {
        
        
        #line 42 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.Grid leftGrid;
        
        #line default
        #line hidden
        
        
        #line 44 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal Quanevel.Common.Tool.Preview.PreviewBaseControl previewControl;
        
        #line default
        #line hidden
        
        
        #line 109 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.RadioButton detail;
        
        #line default
        #line hidden
        
        
        #line 112 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.RadioButton iLike;
        
        #line default
        #line hidden
        
        
        #line 116 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.RadioButton rate;
        
        #line default
        #line hidden
        
        
        #line 123 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.ScrollViewer sviewer_detail;
        
        #line default
        #line hidden
        
        
        #line 131 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.Grid star;
        
        #line default
        #line hidden
        
        
        #line 139 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.StackPanel DetailStackPanel;
        
        #line default
        #line hidden
        
        
        #line 151 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal TeacherAssistant.Controls.CommentControl.TagControl tagControl;
        
        #line default
        #line hidden
        
        
        #line 243 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.Grid shareAndClassical;
        
        #line default
        #line hidden
        
        
        #line 251 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.Button collectBt;
        
        #line default
        #line hidden
        
        
        #line 253 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.Grid tpCollect1;
        
        #line default
        #line hidden
        
        
        #line 263 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.ScrollViewer sviewer_iLike;
        
        #line default
        #line hidden
        
        
        #line 270 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal System.Windows.Controls.ScrollViewer sviewer_rate;
        
        #line default
        #line hidden
        
        
        #line 287 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal TeacherAssistant.Controls.CommentControl.ReplyControl reply;
        
        #line default
        #line hidden
        
        
        #line 291 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
        internal TeacherAssistant.Controls.CommentControl.CommentControl comment;
        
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
            System.Uri resourceLocater = new System.Uri("/TeacherAssistant;component/controls/videoplayer/resourcepreviewsecondaryview.xaml" +
                    "", System.UriKind.Relative);
            
            #line 1 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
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
            this.leftGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.previewControl = ((Quanevel.Common.Tool.Preview.PreviewBaseControl)(target));
            return;
            case 3:
            this.detail = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 4:
            this.iLike = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 5:
            this.rate = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 6:
            this.sviewer_detail = ((System.Windows.Controls.ScrollViewer)(target));
            
            #line 125 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
            this.sviewer_detail.ManipulationBoundaryFeedback += new System.EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>(this.ScrollViewer_OnManipulationBoundaryFeedback);
            
            #line default
            #line hidden
            return;
            case 7:
            this.star = ((System.Windows.Controls.Grid)(target));
            return;
            case 8:
            this.DetailStackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 9:
            this.tagControl = ((TeacherAssistant.Controls.CommentControl.TagControl)(target));
            return;
            case 10:
            this.shareAndClassical = ((System.Windows.Controls.Grid)(target));
            return;
            case 11:
            this.collectBt = ((System.Windows.Controls.Button)(target));
            
            #line 251 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
            this.collectBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.CollectBt_OnMouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 12:
            this.tpCollect1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 13:
            this.sviewer_iLike = ((System.Windows.Controls.ScrollViewer)(target));
            
            #line 265 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
            this.sviewer_iLike.ManipulationBoundaryFeedback += new System.EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>(this.ScrollViewer_OnManipulationBoundaryFeedback);
            
            #line default
            #line hidden
            return;
            case 14:
            this.sviewer_rate = ((System.Windows.Controls.ScrollViewer)(target));
            
            #line 272 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryView.xaml"
            this.sviewer_rate.ManipulationBoundaryFeedback += new System.EventHandler<System.Windows.Input.ManipulationBoundaryFeedbackEventArgs>(this.ScrollViewer_OnManipulationBoundaryFeedback);
            
            #line default
            #line hidden
            return;
            case 15:
            this.reply = ((TeacherAssistant.Controls.CommentControl.ReplyControl)(target));
            return;
            case 16:
            this.comment = ((TeacherAssistant.Controls.CommentControl.CommentControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
