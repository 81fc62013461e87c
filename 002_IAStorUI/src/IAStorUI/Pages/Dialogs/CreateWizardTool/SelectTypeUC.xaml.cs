using System.Windows.Controls;
using System.Windows.Markup;

namespace IAStorUI.Pages.Dialogs.CreateWizardTool
{
    /// <summary>
    /// Interaction logic for SelectTypeUC.xaml
    /// </summary>
    public partial class SelectTypeUC : UserControl
    {
        public SelectTypeUC()
        {
            // Merges the Create View Resources dictionary file into this control's resources
            CreateWizardHelper.LoadResources(this);

            // Resources are merged before InitializeComponent so that XAML resource references
            // resolve during load.
            InitializeComponent();
        }
    }
}
