using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using IAStorUI.Pages.Common;
using PSI;
using L10N = IAStorUI.L10N;

namespace IAStorUI.Pages.Dialogs
{
    /// <summary>
    /// A generic dialog for warning or informational messages
    /// </summary>
    public partial class SimpleDialog : BasePopup
    {
#pragma warning disable 108, 114
        /// <summary>
        ///  Constructor
        /// </summary>
        public SimpleDialog()
        {
            // Unlike the other popups here, no resource dictionary is merged before the XAML
            // loads.
            InitializeComponent();
        }
    }
}
