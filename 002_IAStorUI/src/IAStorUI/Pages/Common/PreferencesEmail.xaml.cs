using IAStorViewModel;
using IAStorViewModel.PageViewModels;
using System.ComponentModel;
using System.Windows;


namespace IAStorUI.Pages.Common
{
	/// <summary>
	/// Interaction logic for PreferencesEmail.xaml
	/// </summary>
	public partial class PreferencesEmail 
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PreferencesEmail"/> class.
		/// </summary>
		public PreferencesEmail() : base()
		{
			PageSource = "../Pages/Common/PreferencesEmail.xaml";
			Title = L10N.IAStorUI.U_1_0_512;
			InfoTipString = L10N.IAStorUI.U_1_0_513;
			KeyName = "PreferencesEmail";

			var emailVM = new PreferencesEmailPageViewModel();
			emailVM.PropertyChanged += PageViewModel_PropertyChanged;

			DataContext = emailVM;
			InitializeComponent();
		}
		/// <summary>
		/// Handles the Loaded event of the Page control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void PreferencesEmailPage_Loaded(object sender, RoutedEventArgs e)
		{
			var vm = DataContext as BaseViewModel;
			vm?.InitializeViewModel();
		}
		/// <summary>
		/// Handles the PropertyChanged event of the PageViewModel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void PageViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			BasePageViewModel vm = sender as BasePageViewModel;
			if (vm != null)
			{
				if (e.PropertyName == "ChangePage")
				{
					MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
					mainWindow?.ChangePage(vm.ProposedPage, vm.ProposedSubPage);
				}
				else if (e.PropertyName == "LaunchHelp")
				{
					if (Application.Current.MainWindow is MainWindow)
					{
						MainWindow.LaunchHelp(vm.ProposedHelpPage);
					}
				}
			}
		}
	}
}
