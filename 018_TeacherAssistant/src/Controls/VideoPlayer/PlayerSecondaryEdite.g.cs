#pragma warning disable 1591

namespace TeacherAssistant.Controls.VideoPlayer {
    
    
    /// <summary>
    /// PlayerSecondaryEdite
    /// </summary>
    public partial class PlayerSecondaryEdite : Quanevel.Common.Controls.ShellWindow, 
        System.Windows.Markup.IComponentConnector {
        
        
        #line 30 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.TextBlock HeaderTittle;
        
        #line default
        #line hidden


        #line 32 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.Border topBorder;
        
        #line default
        #line hidden


        #line 59 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.Grid rootGrid;
        
        #line default
        #line hidden


        #line 60 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.Grid leftGrid;
        
        #line default
        #line hidden


        #line 64 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal Quanevel.Common.Tool.Preview.PreviewBaseControl previewControl;
        
        #line default
        #line hidden


        #line 103 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal Quanevel.Common.Controls.TBusyIndicator tbusy;
        
        #line default
        #line hidden


        #line 131 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.StackPanel laiyuan;
        
        #line default
        #line hidden


        #line 140 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.StackPanel stackPanel;
        
        #line default
        #line hidden


        #line 262 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.Grid buttonCol;
        
        #line default
        #line hidden


        #line 270 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.Button btnedit;
        
        #line default
        #line hidden


        #line 272 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.Grid btneditIsEditting;
        
        #line default
        #line hidden


        #line 284 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.Button btnshare;
        
        #line default
        #line hidden


        #line 295 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.Button btnshareNone;
        
        #line default
        #line hidden


        #line 304 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
        internal System.Windows.Controls.Grid btnshareIsEditting;
        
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
            System.Uri resourceLocater = new System.Uri("/TeacherAssistant;component/controls/videoplayer/playersecondaryedite.xaml" +
                    "", System.UriKind.Relative);
            
            #line 1 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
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
            this.HeaderTittle = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 2:
            this.topBorder = ((System.Windows.Controls.Border)(target));
            return;
            case 3:
            this.rootGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.leftGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 5:
            this.previewControl = ((Quanevel.Common.Tool.Preview.PreviewBaseControl)(target));
            return;
            case 6:
            this.tbusy = ((Quanevel.Common.Controls.TBusyIndicator)(target));
            return;
            case 7:
            this.laiyuan = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 8:
            this.stackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 9:
            this.buttonCol = ((System.Windows.Controls.Grid)(target));
            return;
            case 10:
            this.btnedit = ((System.Windows.Controls.Button)(target));
            
            #line 270 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
            this.btnedit.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Btnedit_OnMouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 11:
            this.btneditIsEditting = ((System.Windows.Controls.Grid)(target));
            return;
            case 12:
            this.btnshare = ((System.Windows.Controls.Button)(target));
            
            #line 284 "..\..\..\Controls\VideoPlayer\PlayerSecondaryEdite.xaml"
            this.btnshare.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Btnshare_OnMouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 13:
            this.btnshareNone = ((System.Windows.Controls.Button)(target));
            return;
            case 14:
            this.btnshareIsEditting = ((System.Windows.Controls.Grid)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
