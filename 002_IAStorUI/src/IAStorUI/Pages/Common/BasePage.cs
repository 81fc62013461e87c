using IntelVisualDesign;
using IAStorViewModel;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.PageViewModels;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace IAStorUI.Pages.Common
{
	/// <summary>
	/// Page that can be used as a base class for any IAStorUI Page user interface class
	/// </summary>
	/// <seealso cref="System.Windows.Controls.Page" />
	/// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
	public class BasePage : BaseUIPage, INotifyPropertyChanged
	{
		/// <summary>
		/// Gets or sets the UIHelper for the Page
		/// </summary>
		/// <value>
		/// The UIHelper for the Page
		/// </value>
		protected UIHelper Helper { get; set; }
		/// <summary>
		/// The System data view model
		/// </summary>
		protected SystemDataViewModel SystemDataViewModel { get; set; }
		/// <summary>
		/// The name used to identify the page.
		/// </summary>
		/// <value>
		/// The  name used to identify the page.
		/// </value>
		public string KeyName { get; set; }
		/// <summary>
		/// Gets the name of the automation.
		/// </summary>
		/// <value>
		/// The name of the automation.
		/// </value>
		public virtual string AutomationName
		{
			get { return string.Format(CultureInfo.InvariantCulture, "{0}MainMenu", KeyName); }
		}
		/// <summary>
		/// The text that appears on the Main Menu when the mouse is hovered over the page item
		/// </summary>
		/// <value>
		/// The text that appears on the Main Menu when the mouse is hovered over the page item.
		/// </value>
		public string InfoTipString { get; set; }
		/// <summary>
		/// The ImageSource for the colored page icon (used in the Main Menu)
		/// </summary>
		/// <value>
		/// The ImageSource for the colored page icon
		/// </value>
		public string ImageSource { get; set; }
		/// <summary>
		/// The Style used for the page image in the Main Menu
		/// </summary>
		/// <value>
		/// The Style used for the page image in the Main Menu
		/// </value>
		public Style ImageStyle { get; set; }
		/// <summary>
		/// URI of the Page's XAML markup file.
		/// </summary>
		/// <value>
		/// URI of the Page's XAML markup file.
		/// </value>
		private string pageSource;
		/// <summary>
		/// Gets or sets the page source.
		/// </summary>
		/// <value>
		/// The page source.
		/// </value>
		public string PageSource
		{
			get { return pageSource; }
			set
			{
				if (pageSource != value)
				{
					pageSource = value;
				}
			}
		}
		private bool menuVisible;
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="BasePage"/> is menu visible.
		/// </summary>
		/// <value>
		///   <c>true</c> if menu visible; otherwise, <c>false</c>.
		/// </value>
		public virtual bool MenuVisible
		{
			get { return menuVisible; }
			set
			{
				if (menuVisible != value)
				{
					menuVisible = value;
					OnPropertyChanged("MenuVisible");
				}
			}
		}
		/// <summary>
		/// Is this the Main Menu item for the current page?
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is the current page; otherwise, <c>false</c>.
		/// </value>
		private bool isCurrent;
		/// <summary>
		/// Gets or sets a value indicating whether this instance is current.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is current; otherwise, <c>false</c>.
		/// </value>
		public bool IsCurrent
		{
			get { return isCurrent; }
			set
			{
				if (isCurrent != value)
				{
					isCurrent = value;
					OnPropertyChanged("IsCurrent");
				}
			}
		}
		/// <summary>
		/// Property changed event to update binding variables
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Notify UI to update binding variables
		/// </summary>
		/// <param name="value">Name of value to update</param>
		protected void OnPropertyChanged(string value)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(value));
			}
		}

		RelayCommand mMenuClickCommand;
		/// <summary>
		/// Gets the menu click command associated to the page.
		/// </summary>
		/// <value>
		/// The menu click command associated to the page.
		/// </value>
		public virtual RelayCommand MenuClickCmd
		{
			get { return mMenuClickCommand ?? (mMenuClickCommand = new RelayCommand(MenuClickExecute, CanMenuClickExecute)); }
		}

		/// <summary>
		/// Menu click event executes
		/// </summary>
		/// <param name="parameter">The command parameter</param>
		protected void MenuClickExecute(object parameter)
		{
			IsCurrent = true;
			var window = Application.Current.MainWindow as MainWindow;
			window?.SelectPage(this);
		}
        /// <summary>
        /// Check if command can be executed
        /// </summary>
        /// <param name="parameter">The command parameter</param>
        /// <returns>Returns true if button is enabled</returns>
        protected bool CanMenuClickExecute(object parameter)
        {
			return IsMenuVisible();
        }

		/// <summary>
		/// Returns True IF the Main Menu tile is active/visible
		/// </summary>
		protected bool IsMenuVisible()
		{
			if (DataContext is BasePageViewModel pageVM)
			{
				MenuVisible = pageVM.MenuActive;
				OnPropertyChanged("MenuVisible");
			}
			return MenuVisible;
		}

		public bool SubmenuActive()
		{
			return IsMenuVisible();
		}

		/// <summary>
		/// Check to see if we can change pages
		/// </summary>
		/// <returns></returns>
		public virtual bool CanChangePage()
		{
			var vm = DataContext as BasePageViewModel;
			return vm == null || vm.CanChangePage;
		}

		public BasePage() : base()
		{
			ShowsNavigationUI = false;
			FlowDirection = Application.Current.MainWindow.FlowDirection;

			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				Helper = UIHelper.TheHelper;
				SystemDataViewModel = SystemDataViewModel.SystemDataVMInstance;
			}
		}
	}
}
