/*
 * Dialog code-behind that merges the server system-view resource dictionary into its own resources
 * before building its XAML, then caps its height at 700.
 */
namespace IAStorUI.Pages.Dialogs
{
    using System;
    using System.Windows;

    /// <summary>
    /// ChangeVolumeType.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeVolumeType : BasePopup
    {
        public ChangeVolumeType()
        {
            // Runs before InitializeComponent so resource lookups made while the XAML loads can
            // find the merged templates.
            this.LoadResources();
            this.InitializeComponent();
            this.MaxHeight = 700;
        }
                
        private bool LoadResources()
        {
            // load any templates specific to system view.
            ResourceDictionary serverResourceDictionary = new ResourceDictionary();

            Uri uriStyles = new Uri("/IAStorUI;component/Templates/Server/SystemViewResources.xaml", UriKind.Relative);
            serverResourceDictionary.Source = uriStyles;

            this.Resources.MergedDictionaries.Add(serverResourceDictionary);
            return true;
        }
    }
}
