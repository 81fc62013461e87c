using IAStorViewModel;
using IAStorViewModel.PageViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System;

namespace IAStorUI.Pages.Common
{
	/// <summary>
	/// Interaction logic for Preferences Page
	/// </summary>
	/// <seealso cref="IAStorUI.Pages.Common.BaseMenuPage" />
	public partial class Preferences: BaseMenuPage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Preferences"/> class.
		/// </summary>
		public Preferences() : base()
		{
			PageSource = "../Pages/Common/Preferences.xaml";
			Title = L10N.IAStorUI.U_1_0_534;
			InfoTipString = L10N.IAStorUI.U_1_0_171;
			ImageStyle = Application.Current.Resources["PreferencesImageSmall"] as Style;
			KeyName = "Preferences"; //Key for Sub page localization use this to make sure the localize is unique

			// Subpages and the first selection are set up before the XAML loads, so the menu has
			// items to bind to when it is created.
			InitializePage();
			InitializeComponent();
		}
		/// <summary>
		/// Initializes this instance of the Preferences Page and it's data context/
		/// </summary>
		private void InitializePage()
        {
			InitializeSubpages();
			if (Subpages.Count > 0)
			{
				CurrentSubpage = Subpages[0];
			}

			DataContext = this;
		}
		/// <summary>
		/// Initializes the subpages and adds them to the subpage collection.
		/// </summary>
		public void InitializeSubpages()
        {
			var systemPage = new PreferencesSystem();
			var systemVM = new PreferencesSystemPageViewModel();
			// Subscribe before initializing, so notifications raised during InitializeViewModel
			// reach the handler.
			systemVM.PropertyChanged += PageViewModel_PropertyChanged;
			systemPage.DataContext = systemVM;
			systemVM.InitializeViewModel();

			// The order of adds must match the menu order, because selection looks pages up by
			// SelectedIndex.
			Subpages.Add(systemPage);

			var emailPage = new PreferencesEmail();

			// The email page gets no view model here, so its property changes are not routed
			// through this page.
			Subpages.Add(emailPage);
		}

		/// <summary>
		/// Handles the SelectionChanged event of the SubMenu control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
		private void SubMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			var menu = sender as ListBox;
			// SelectedIndex is -1 while the selection is cleared.
			if (menu != null && menu.SelectedIndex >= 0)
			{
				var newPage = Subpages[menu.SelectedIndex];
				if (SubPageContentFrame != null)
				{
					if (CurrentSubpage != newPage)
					{
						if (CanChangeSubpage())
						{
							// The menu stays bound to this page while the page's DataContext
							// switches to the subpage's view model.
							SubMenu.DataContext = this;
							DataContext = newPage.DataContext;
							SubPageContentFrame.Navigate(newPage);
							Grid.SetColumn(SelectedItemBorder, MenuPageContentColumn);
							CurrentSubpage = newPage;
						}
                        else
                        {
							// Restoring the old item raises SelectionChanged again. It then
							// matches CurrentSubpage, so nothing navigates.
							menu.SelectedItem = CurrentSubpage;
                        }
					}
					SubPageContentFrame.Focus();
				}
			}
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
					mainWindow?.ChangePage(vm.ProposedPage,vm.ProposedSubPage);
				}
				else if (e.PropertyName == "LaunchHelp")
				{
					if (Application.Current.MainWindow is MainWindow)
					{
						MainWindow.LaunchHelp(vm.ProposedHelpPage);
					}
				}
				else if (e.PropertyName == "Refresh")//Forced refresh when entering a page since the XAML.cs doesn't call constructor to create the XAML's elements timely
				{
					SubPageContentFrame.Refresh();
					CurrentSubpage.UpdateLayout();
				}
			}
		}
	}
}
