#pragma warning disable 1591

namespace IAStorUI.Pages.Common {
    
    
    /// <summary>
    /// Preferences
    /// </summary>
    public partial class Preferences : IAStorUI.Pages.Common.BaseMenuPage, System.Windows.Markup.IComponentConnector {

        #line 23 "..\..\..\..\pages\Common\Preferences.xaml"
        internal System.Windows.Controls.Border SubMenuBorder;

        #line default
        #line hidden
        
        #line 25 "..\..\..\..\pages\Common\Preferences.xaml"
        internal System.Windows.Controls.ListView SubMenu;

        #line default
        #line hidden
        
        #line 26 "..\..\..\..\pages\Common\Preferences.xaml"
        internal System.Windows.Controls.GridSplitter Splitter;

        #line default
        #line hidden
        
        #line 27 "..\..\..\..\pages\Common\Preferences.xaml"
        internal System.Windows.Controls.Border SelectedItemBorder;

        #line default
        #line hidden
        
        #line 28 "..\..\..\..\pages\Common\Preferences.xaml"
        internal System.Windows.Controls.Frame SubPageContentFrame;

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
            System.Uri resourceLocater = new System.Uri("/IAStorUI;component/pages/common/preferences.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\pages\Common\Preferences.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.SubMenuBorder = ((System.Windows.Controls.Border)(target));
            return;
            case 2:
            this.SubMenu = ((System.Windows.Controls.ListView)(target));
            
            #line 25 "..\..\..\..\pages\Common\Preferences.xaml"
            this.SubMenu.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.SubMenu_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 3:
            this.Splitter = ((System.Windows.Controls.GridSplitter)(target));
            return;
            case 4:
            this.SelectedItemBorder = ((System.Windows.Controls.Border)(target));
            return;
            case 5:
            this.SubPageContentFrame = ((System.Windows.Controls.Frame)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
