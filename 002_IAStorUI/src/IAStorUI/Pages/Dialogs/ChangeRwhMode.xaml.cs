using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using IAStorViewModel.StorageActionHelper;
using L10N = IAStorUI.L10N;

namespace IAStorUI.Pages.Dialogs
{
    /// <summary>
    /// Interaction logic for ChangeRwhMode.xaml
    /// </summary>
    public partial class ChangeRwhMode : BasePopup
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ChangeRwhMode()
        {
            // Resources are merged before InitializeComponent so that StaticResource lookups in
            // the XAML can find the SystemViewResources entries while it is parsed.
            LoadResources();
            InitializeComponent();
        }

        /// <summary>
        /// This method handles the loading of the resources.
        /// </summary>
        private bool LoadResources()
        {
            var dictionary = new ResourceDictionary();
            dictionary.Source = new Uri("/IAStorUI;component/Templates/Server/SystemViewResources.xaml", UriKind.Relative);
            this.Resources.MergedDictionaries.Add(dictionary);

            // This always returns true.
            return true;
        }
    }
}
