namespace IAStorUI.Pages.Dialogs
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    /// <summary>
    /// Interaction logic for UpdateData.xaml
    /// </summary>
    public partial class UpdateData : BasePopup
    {
        /// <summary>
        /// Initializes a new instance of the UpdateData class.
        /// </summary>
        public UpdateData()
        {
            this.InitializeComponent();
        }
    }
}
