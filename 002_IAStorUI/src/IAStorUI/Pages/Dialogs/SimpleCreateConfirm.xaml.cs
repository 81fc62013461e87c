/*
 * Shows a confirmation popup for a proposed new volume. The constructor merges a shared resource
 * dictionary and then builds the XAML. Confirming asks the bound view model to create the volume,
 * and unloading disposes that same view model.
 */
namespace IAStorUI.Pages.Dialogs
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for SimpleCreateConfirm.xaml
    /// </summary>
    public partial class SimpleCreateConfirm : BasePopup
    {
        public SimpleCreateConfirm()
        {
            // Merging first lets resource references in the XAML resolve against these styles
            // while the markup loads.
            this.LoadResources();
            this.InitializeComponent();
        }

        /// <summary>
        /// Load resource for Create Popup.
        /// </summary>
        public bool LoadResources()
        {
            try
            {
                ResourceDictionary serverResourceDictionary = new ResourceDictionary();
                Uri uriStyles = new Uri("../../Templates/Server/CreateViewResources.xaml", UriKind.Relative);
                serverResourceDictionary.Source = uriStyles;
                this.Resources.MergedDictionaries.Add(serverResourceDictionary);
            }
            catch (Exception pEx)
            {
                // Only the message text survives; the original exception type and stack trace are
                // not carried over.
                throw new Exception(pEx.Message);
            }

            // Every path that does not throw returns true.
            return true;
        }

        /// <summary>
        /// Creates the proposed volume and closes; the dialog result tells whether it was created.
        /// </summary>
        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            var view = this.DataContext as IAStorViewModel.CreateVolume.ProposedNewArrayViewModel;
            // The result is false when the DataContext is not this view model or Create returns
            // false.
            this.DialogResult = view != null && view.Create();
        }

        private void BasePopup_Unloaded(object sender, RoutedEventArgs e)
        {
            IAStorViewModel.CreateVolume.ProposedNewArrayViewModel view = this.DataContext as IAStorViewModel.CreateVolume.ProposedNewArrayViewModel;

            if (view != null)
            {
                // The view model's lifetime ends when the popup unloads.
                view.Dispose();
            }
        }
    }
}
