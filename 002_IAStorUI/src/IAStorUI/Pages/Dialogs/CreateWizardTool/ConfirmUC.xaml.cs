using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using IAStorViewModel.DialogViewModels;

namespace IAStorUI.Pages.Dialogs.CreateWizardTool
{
    /// <summary>
    /// Interaction logic for ConfirmUC.xaml
    /// </summary>
    public partial class ConfirmUC : UserControl
    {
        public ConfirmUC()
        {
            // Merges the Create View Resources dictionary file into this control's resources
            CreateWizardHelper.LoadResources(this);

            // Resources are merged before InitializeComponent so that resource references in the
            // XAML can resolve while the markup loads.
            InitializeComponent();
        }
    }
}
