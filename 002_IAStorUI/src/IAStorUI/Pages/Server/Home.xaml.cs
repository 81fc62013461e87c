/*
 * Builds the home page that shows storage status. The constructor sets the page metadata and
 * attaches a new HomePageViewModel before loading the markup. The Loaded handler asks that view
 * model to initialize itself, and a collapse button shows or hides the status border.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using IAStorUI.Pages.Common;
using L10N = IAStorUI.L10N;

namespace IAStorUI.Pages.Server
{
    /// <summary>
    /// The home page showing the storage status
    /// </summary>
    public partial class Home : BasePage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Home()
        {
            PageSource = @"../Pages/Server/Home.xaml";
            Title = L10N.IAStorUI.U_1_0_532;
            InfoTipString = L10N.IAStorUI.U_1_0_169;

            ImageStyle = Application.Current.Resources["ManageImageSmall"] as Style;

            KeyName = "Home";

            DataContext = new IAStorViewModel.PageViewModels.HomePageViewModel();
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a BaseViewModel, the cast yields null and initialization
            // is skipped.
            var viewModel = DataContext as IAStorViewModel.BaseViewModel;
            if (viewModel != null)
            {
                viewModel.InitializeViewModel();
            }
        }

        private void CollapseButton_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than Visible, including Hidden, switches the border back to Visible.
            if (StatusViewBorder.Visibility == Visibility.Visible)
            {
                StatusViewBorder.Visibility = Visibility.Collapsed;
            }
            else
            {
                StatusViewBorder.Visibility = Visibility.Visible;
            }
        }
    }
}
