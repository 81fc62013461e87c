/*
 * Dialog code-behind that only builds its XAML-defined content and adds no logic beyond BasePopup.
 */
namespace IAStorUI.Pages.Dialogs
{
    using System.Windows;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for VerifyRepair.xaml
    /// </summary>
    public partial class VerifyRepair : BasePopup
    {
        public VerifyRepair()
        {
            this.InitializeComponent();
        }
    }
}
