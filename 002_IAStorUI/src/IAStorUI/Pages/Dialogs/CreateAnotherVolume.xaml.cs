/*
 * Dialog code-behind that checks the radio button inside the first item of the volume type list
 * once WPF has generated that item's container. If containers already exist at construction, the
 * selection happens at once. Otherwise a one-shot StatusChanged handler waits for generation to
 * finish and then makes the selection.
 */
namespace IAStorUI.Pages.Dialogs
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using IntelVisualDesign;

    /// <summary>
    /// CreateAnotherVolume.xaml 的交互逻辑
    /// </summary>
    public partial class CreateAnotherVolume : BasePopup
    {
        public CreateAnotherVolume()
        {
            this.InitializeComponent();

            if (this.VolumeTypeList.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                this.VolumeTypeList.ItemContainerGenerator.StatusChanged += this.ItemContainerGenerator_StatusChanged;
            }
            else
            {
                this.SelectFirstRadio();
            }
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (this.VolumeTypeList.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                // Unsubscribes before selecting so later generator status changes do not check the
                // first radio again.
                this.VolumeTypeList.ItemContainerGenerator.StatusChanged -= this.ItemContainerGenerator_StatusChanged;
                this.SelectFirstRadio();
            }
        }

        private void SelectFirstRadio()
        {
            // Null when the list is empty or index 0 has no container, in which case nothing is
            // selected.
            Visual presenter = this.VolumeTypeList.ItemContainerGenerator.ContainerFromIndex(0) as Visual;
            if (presenter != null)
            {
                RadioButton button = ItemsControlHelpers.FindChildByName(presenter, "VolumeTypeRadio") as RadioButton;
                if (button != null)
                {
                    button.IsChecked = true;
                }
            }
        }
    }
}
