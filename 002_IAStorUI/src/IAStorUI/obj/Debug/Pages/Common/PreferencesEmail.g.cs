#pragma warning disable 1591

namespace IAStorUI.Pages.Common {
    
    
    /// <summary>
    /// PreferencesEmail
    /// </summary>
    public partial class PreferencesEmail : IAStorUI.Pages.Common.BasePage, System.Windows.Markup.IComponentConnector {

        #line 61 "..\..\..\..\pages\Common\PreferencesEmail.xaml"
        internal System.Windows.Controls.CheckBox EmailInfoCheckBox;

        #line default
        #line hidden
        
        #line 62 "..\..\..\..\pages\Common\PreferencesEmail.xaml"
        internal System.Windows.Controls.CheckBox EmailWarningCheckBox;

        #line default
        #line hidden
        
        #line 63 "..\..\..\..\pages\Common\PreferencesEmail.xaml"
        internal System.Windows.Controls.CheckBox EmailErrorCheckBox;

        #line default
        #line hidden
        
        #line 65 "..\..\..\..\pages\Common\PreferencesEmail.xaml"
        internal System.Windows.Controls.Button TestEmailButton;

        #line default
        #line hidden
        
        #line 70 "..\..\..\..\pages\Common\PreferencesEmail.xaml"
        internal System.Windows.Controls.Button EmailHelpButton;

        #line default
        #line hidden
        
        #line 71 "..\..\..\..\pages\Common\PreferencesEmail.xaml"
        internal System.Windows.Controls.Button EmailApplyChangesButton;

        #line default
        #line hidden
        
        #line 72 "..\..\..\..\pages\Common\PreferencesEmail.xaml"
        internal System.Windows.Controls.Button EmailDiscardChangesButton;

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
            System.Uri resourceLocater = new System.Uri("/IAStorUI;component/pages/common/preferencesemail.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\pages\Common\PreferencesEmail.xaml"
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
            this.EmailInfoCheckBox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 2:
            this.EmailWarningCheckBox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 3:
            this.EmailErrorCheckBox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 4:
            this.TestEmailButton = ((System.Windows.Controls.Button)(target));
            return;
            case 5:
            this.EmailHelpButton = ((System.Windows.Controls.Button)(target));
            return;
            case 6:
            this.EmailApplyChangesButton = ((System.Windows.Controls.Button)(target));
            return;
            case 7:
            this.EmailDiscardChangesButton = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
