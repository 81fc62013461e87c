using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using IAStorUI.Pages.Client;
using IAStorUI.Pages.Common;
using IAStorViewModel.DataViewModels;

namespace IAStorUI
{
	/// <summary>
	/// The console's main window: the main menu of its pages and a frame that shows the selected one.
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			Application.Current.MainWindow = this;
			FlowDirection = IntelVisualDesign.L10N.IntelVisualDesign.FlowDirection == "RightToLeft" ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
			MenuPages = new ObservableCollection<BasePage> { new Status(), new Create(), new Manage(), new Preferences(), new Help() };
			InitializeComponent();

			foreach (var page in MenuPages)
			{
				page.MenuVisible = true;
			}
			// the menu items follow the storage system, Create's whether a volume can be made
			SystemDataViewModel.SystemDataVMInstance.PropertyChanged += (sender, e) =>
			{
				foreach (var page in MenuPages)
				{
					page.MenuClickCmd.RaiseCanExecuteChanged();
				}
			};
			SelectPage(MenuPages[0]);
		}

		/// <summary>
		/// The pages of the main menu.
		/// </summary>
		public ObservableCollection<BasePage> MenuPages { get; private set; }

		/// <summary>
		/// The page the frame shows.
		/// </summary>
		public BasePage CurrentPage { get; private set; }

		/// <summary>
		/// Makes the page the current one and shows it; a page without a source of its own (Help) launches help.
		/// The current page stays while it refuses to be left.
		/// </summary>
		public void SelectPage(BasePage page)
		{
			if (page.PageSource == null)
			{
				page.IsCurrent = false;
				LaunchHelp(null);
				return;
			}
			if (CurrentPage != null && CurrentPage != page && !CurrentPage.CanChangePage())
			{
				page.IsCurrent = false;
				return;
			}
			foreach (var other in MenuPages.Where(p => p != page))
			{
				other.IsCurrent = false;
			}
			page.IsCurrent = true;
			CurrentPage = page;
			PageFrame.Navigate(page);
		}

		/// <summary>
		/// Selects a page, and a subpage of Preferences, by their KeyName.
		/// </summary>
		public void ChangePage(string page, string subPage)
		{
			var target = MenuPages.FirstOrDefault(p => p.KeyName == page);
			if (target == null)
			{
				return;
			}
			SelectPage(target);
			var menuPage = target as Preferences;
			if (CurrentPage == target && menuPage != null && !string.IsNullOrEmpty(subPage))
			{
				var index = menuPage.Subpages.ToList().FindIndex(p => p.KeyName == subPage);
				if (index >= 0)
				{
					menuPage.SubMenu.SelectedIndex = index;
				}
			}
		}

		/// <summary>
		/// Opens the help shipped with the program at a topic.
		/// </summary>
		public static void LaunchHelp(string topic)
		{
			var help = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "IAStorUI.html"));
			var target = string.IsNullOrEmpty(topic) ? help.AbsoluteUri : help.AbsoluteUri + "#" + topic;
			try
			{
				Process.Start(target);
			}
			catch (System.ComponentModel.Win32Exception)
			{
				MessageBox.Show(target, L10N.IAStorUI.U_1_0_535);
			}
		}
	}
}
