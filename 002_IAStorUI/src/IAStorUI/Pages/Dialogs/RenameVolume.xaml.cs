/*
 * Dialog code-behind that builds its XAML and then gives keyboard focus to the volume name field.
 */
namespace IAStorUI.Pages.Dialogs
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    /// <summary>
    /// RenameVolume.xaml 的交互逻辑
    /// </summary>
    public partial class RenameVolume : BasePopup
    {
        public RenameVolume()
        {
            this.InitializeComponent();
            this.VolumeName.Focus();
        }
    }
}
