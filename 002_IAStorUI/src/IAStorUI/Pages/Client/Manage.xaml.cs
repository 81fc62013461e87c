using IAStorViewModel;
using IAStorUI.Pages.Common;
using System.Windows;

namespace IAStorUI.Pages.Client
{
	/// <summary>
	/// User interface to Manage the volumes
	/// </summary>
	public partial class Manage : BasePage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Manage"/> class.
		/// </summary>
		public Manage() : base()
		{
			PageSource = "../Pages/Client/Manage.xaml";
			Title = L10N.IAStorUI.U_11_5_4;
			InfoTipString = L10N.IAStorUI.U_1_0_169;
			ImageStyle = Application.Current.Resources["ManageImageSmall"] as Style;
			KeyName = "Manage";

			InitializeComponent();
			MoreHelpButton.Click += (sender, e) => MainWindow.LaunchHelp(KeyName);
		}
		/// <summary>
		/// Handles the Loaded event of the Page control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			var vm = DataContext as BaseViewModel;
			vm?.InitializeViewModel();
		}
	}
}
