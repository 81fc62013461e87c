using IAStorViewModel;
using IAStorUI.Pages.Common;
using System.Windows;

namespace IAStorUI.Pages.Client
{
	/// <summary>
	/// The Page for IAStorUI Status
	/// </summary>
	/// <seealso cref="IAStorUI.Pages.Common.BasePage" />
	public partial class Status : BasePage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Status"/> class.
		/// </summary>
		public Status(): base()
		{
			PageSource = "../Pages/Client/Status.xaml";
			Title = L10N.IAStorUI.U_1_0_530;
			InfoTipString = L10N.IAStorUI.U_1_0_167;
			ImageStyle = Application.Current.Resources["StatusImageSmall"] as Style;
			KeyName = "Status";

			InitializeComponent();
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
