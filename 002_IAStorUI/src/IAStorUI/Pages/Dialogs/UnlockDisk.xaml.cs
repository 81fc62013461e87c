namespace IAStorUI.Pages.Dialogs
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using IAStorViewModel.DialogViewModels;

    /// <summary>
    /// Interaction logic for UnlockDisk.xaml
    /// </summary>
    public partial class UnlockDisk : BasePopup
    {
        /// <summary>
        /// Initializes a new instance of the UnlockDisk page
        /// </summary>
        public UnlockDisk()
        {
            this.InitializeComponent();

            if (this.Password != null)
            {
                this.Password.Focus();
            }
        }

        /// <summary>
        /// Event that listens for when the password text is changed.
        /// </summary>
        /// <param name="sender">The password box control.</param>
        /// <param name="e">The event args.</param>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            UnlockDiskDialogViewModel viewModel = this.DataContext as UnlockDiskDialogViewModel;
            if (viewModel != null)
            {
                viewModel.ClearErrorMessages();
                if (this.Password != null && this.Password.Password != null && this.Password.Password.Length > 0)
                {
                    viewModel.ValidPasswordProvided(true);
                }
                else
                {
                    viewModel.ValidPasswordProvided(false);
                }
            }
        }

        /// <summary>
        /// Event that listens for when the "Unlock" button is clicked.
        /// </summary>
        /// <param name="sender">The "Unlock" button.</param>
        /// <param name="e">The event args.</param>
        private void UnlockButton_Click(object sender, RoutedEventArgs e)
        {
            UnlockDiskDialogViewModel viewModel = this.DataContext as UnlockDiskDialogViewModel;
            if (viewModel != null && this.Password != null && this.Password.Password != null)
            {
                viewModel.Unlock(this.Password.Password);
                if (this.Password != null)
                {
                    this.Password.Focus();
                }
            }
        }
    }
}
