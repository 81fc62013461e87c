using System.Windows.Controls;
using IAStorUtil;
using IAStorViewModel.DialogViewModels;
using System.Windows;

namespace IAStorUI.Pages.Dialogs.CreateWizardTool
{
    /// <summary>
    /// Interaction logic for ConfigureUC.xaml
    /// </summary>
    public partial class ConfigureUC : UserControl
    {
        /// <summary>
        /// Resources must be merged before InitializeComponent, or XAML lookups of those resources
        /// fail while the control loads.
        /// </summary>
        public ConfigureUC()
        {
            // Merges the Create View Resources dictionary file into this control's resources
            CreateWizardHelper.LoadResources(this);

            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ConfigureUC_Loaded);
        }

        /// <summary>
        /// Minimum and maximum come from the view model, so if DataContext is not a
        /// CreateWizardViewModel the slider stays unclamped.
        /// </summary>
        private void ConfigureUC_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the minvalue maxvalue conditions for array alloc slider
        /// </summary>
        private void ArrayAllocSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CreateWizardViewModel cwvm = DataContext as CreateWizardViewModel;

            // if the minimum value of the slider has changed, adjust accordingly
            if(cwvm != null)
            {
                if (e.NewValue < cwvm.CreateVolumeData.MinPercentage)
                {
                    // Assigning Value raises ValueChanged again, but the new value lies within
                    // range, so the handler does not loop.
                    ArrayAllocSlider.Value = cwvm.CreateVolumeData.MinPercentage;
                }

                // if the maximum value of the slider has changed, adjust accordingly
                if (e.NewValue > cwvm.CreateVolumeData.MaxPercentage)
                {
                    ArrayAllocSlider.Value = cwvm.CreateVolumeData.MaxPercentage;
                }
            }
        }
    }
}
