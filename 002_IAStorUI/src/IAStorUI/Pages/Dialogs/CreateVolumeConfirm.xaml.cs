using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using IAStorUI.Pages.Common;
using IAStorViewModel.PageViewModels;
using L10N = IAStorUI.L10N;
using PSI;

namespace IAStorUI.Pages.Dialogs
{
    /// <summary>
    /// Confirms the creation of a volume
    /// </summary>
    public partial class CreateVolumeConfirm : BasePopup
    {
        /// <summary>
        ///  Constructor
        /// </summary>
        public CreateVolumeConfirm() : base()
        {
            InitializeComponent();
        }
    }


    /// <summary>
    /// Add Disks to a RAID volume
    /// </summary>
    public partial class AddDisk : BasePopup
    {
        /// <summary>
        ///  Constructor
        /// </summary>
        public AddDisk()
        {
            // The resources must be merged before InitializeComponent, because the XAML resolves
            // StaticResource keys from SystemViewResources while it is parsed.
            LoadResources();
            InitializeComponent();
        }



        /// <summary>
        /// This method handles the loading of the resources.
        /// </summary>
        private bool LoadResources()
        {
            // Each AddDisk instance merges its own copy of the dictionary into its local
            // Resources.
            var dictionary = new ResourceDictionary();
            dictionary.Source = new Uri("/IAStorUI;component/Templates/Server/SystemViewResources.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(dictionary);

            return true;
        }
    }
}
