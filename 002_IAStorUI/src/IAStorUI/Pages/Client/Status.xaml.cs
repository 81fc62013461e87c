using IAStorViewModel;
using IAStorViewModel.CreateVolume;
using IAStorUI.Actions;
using IAStorUI.Pages.Common;
using IAStorUI.Pages.Dialogs;
using System.Windows;
using System.Windows.Controls;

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
		/// <summary>
		/// Handles the Click event of the simple create buttons: confirms and creates a volume of the button's type on free disks.
		/// </summary>
		/// <param name="sender">The button clicked, whose Tag is the RAID level.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void SimpleCreateButton_Click(object sender, RoutedEventArgs e)
		{
			// The Tag must hold the RAID level as a string. A sender that isn't a Button, or a Tag
			// that isn't a string, throws here.
			var proposal = new ProposedNewArrayViewModel((string)((Button)sender).Tag);
			// When the proposal can't be created, no confirmation is shown and the proposal is
			// disposed at once.
			if (!proposal.CanCreate)
			{
				proposal.Dispose();
				return;
			}
			var dialog = new SimpleCreateConfirm { DataContext = proposal };
			// A failure message appears only when the dialog returns false and the proposal
			// recorded a reason. A plain cancel shows nothing.
			if (!dialog.ShowDialog() && proposal.FailureMessage != null)
			{
				FailedAction.FailedActionMessage(null, proposal.FailureMessage);
			}
			proposal.Dispose();
		}
	}
}
