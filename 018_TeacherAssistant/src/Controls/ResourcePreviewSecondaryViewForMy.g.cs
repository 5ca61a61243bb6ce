#pragma warning disable 1591

namespace TeacherAssistant.Controls {
    
    
    /// <summary>
    /// ResourcePreviewSecondaryViewForMy
    /// </summary>
    public partial class ResourcePreviewSecondaryViewForMy : Quanevel.Common.Controls.ShellWindow, 
        System.Windows.Markup.IComponentConnector {
        
        
        #line 24 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal System.Windows.Controls.Grid rootGrid;
        
        #line default
        #line hidden
        
        
        #line 28 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal System.Windows.Controls.Grid leftGrid;
        
        #line default
        #line hidden
        
        
        #line 31 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal Quanevel.Common.Tool.Preview.PreviewBaseControl previewControl;
        
        #line default
        #line hidden
        
        
        #line 47 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal System.Windows.Controls.Grid star;
        
        #line default
        #line hidden
        
        
        #line 49 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal Quanevel.Common.Controls.Rating rating;
        
        #line default
        #line hidden
        
        
        #line 66 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal System.Windows.Controls.StackPanel laiyuan;
        
        #line default
        #line hidden
        
        
        #line 77 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal System.Windows.Controls.Grid buttonCol;
        
        #line default
        #line hidden
        
        
        #line 82 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal System.Windows.Controls.Grid my;
        
        #line default
        #line hidden
        
        
        #line 84 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal System.Windows.Controls.Button editBt;
        
        #line default
        #line hidden
        
        
        #line 94 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal System.Windows.Controls.Button shareBt;
        
        #line default
        #line hidden
        
        
        #line 100 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
        internal System.Windows.Controls.Grid tpShare;
        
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
            System.Uri resourceLocater = new System.Uri("/TeacherAssistant;component/controls/videoplayer/resourcepreviewsecondaryviewformy.xaml" +
                    "", System.UriKind.Relative);
            
            #line 1 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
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
            this.rootGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.leftGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.previewControl = ((Quanevel.Common.Tool.Preview.PreviewBaseControl)(target));
            return;
            case 4:
            this.star = ((System.Windows.Controls.Grid)(target));
            return;
            case 5:
            this.rating = ((Quanevel.Common.Controls.Rating)(target));
            return;
            case 6:
            this.laiyuan = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 7:
            this.buttonCol = ((System.Windows.Controls.Grid)(target));
            return;
            case 8:
            this.my = ((System.Windows.Controls.Grid)(target));
            return;
            case 9:
            this.editBt = ((System.Windows.Controls.Button)(target));
            
            #line 84 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
            this.editBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.EditBt_OnMouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 10:
            this.shareBt = ((System.Windows.Controls.Button)(target));
            
            #line 94 "..\..\..\Controls\VideoPlayer\ResourcePreviewSecondaryViewForMy.xaml"
            this.shareBt.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.ShareBt_OnMouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 11:
            this.tpShare = ((System.Windows.Controls.Grid)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
