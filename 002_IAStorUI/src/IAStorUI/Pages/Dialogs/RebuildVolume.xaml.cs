namespace IAStorUI.Pages.Dialogs
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for RebuildVolume.xaml
    /// </summary>
    public partial class RebuildVolume : BasePopup
    {
        /// <summary>
        /// Initializes a new instance of the Rebuild page.
        /// </summary>
        public RebuildVolume()
        {
            this.InitializeComponent();
        }
    }
}
