using IAStorViewModel;
using IAStorViewModel.DialogViewModels;
using IAStorUI.Pages.Common;
using IAStorUI.Pages.Dialogs.CreateWizardTool;
using System.ComponentModel;
using System.Windows;
using IAStorUtil;

namespace IAStorUI.Pages.Client
{
	/// <summary>
	/// The Page for the IAStorUI Create
	/// </summary>
	/// <seealso cref="IAStorUI.Pages.Common.BasePage" />
	public partial class Create : BasePage
	{
		/// <summary>
		/// Menu/Page visibility
		/// </summary>
		private bool menuVisible;
		/// <summary>
		/// Initializes a new instance of the <see cref="Create"/> class.
		/// </summary> 
		public Create() : base()
		{
			PageSource = null;
			Title = L10N.IAStorUI.U_1_0_531;
			InfoTipString = L10N.IAStorUI.U_1_0_365;
			ImageStyle = Application.Current.Resources["CreateImageSmall"] as Style;
			KeyName = "Create";

			InitializeComponent();
		}
		/// <summary>
		/// Gets or sets a value indicating whether [menu visible].
		/// </summary>
		/// <value>
		///   <c>true</c> if [menu visible]; otherwise, <c>false</c>.
		/// </value>
		public override bool MenuVisible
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
		/// Command associated to the standard IAS Page
		/// </summary>
		/// <value>
		/// The menu click cmd.
		/// </value>
		/// <remarks>Overwrite base page to call Create directly</remarks>
		public override RelayCommand MenuClickCmd
		{
			get { return CreateCommand; }
		}

		RelayCommand mCreateCommand;
		/// <summary>
		/// Gets the create command.
		/// </summary>
		/// <value>
		/// The create command.
		/// </value>
		public RelayCommand CreateCommand
		{
			get { return mCreateCommand ?? (mCreateCommand = new RelayCommand(LaunchWizard, CanCreate)); }
		}
		/// <summary>
		/// Launches the create wizard.
		/// </summary>
		/// <param name="parameter">The command parameter.</param>
		public void LaunchWizard(object parameter)
		{
			if (SystemDataViewModel.Controllers != null && !WindowsHelpers.FindWindowAndSetToForeground(L10N.IAStorUI.U_1_0_168))
			{
				CreateWizardViewModel vm = new CreateWizardViewModel();
				vm.PropertyChanged += CreateDataViewModel_PropertyChanged;
				var wizardWindow = new CreateWizard
				{
					Owner = Application.Current.MainWindow,
					DataContext = vm
				};

				wizardWindow.Show();
			}
		}
		/// <summary>
		/// Handles the PropertyChanged event of the CreateDataViewModel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
		/// <remarks>Wizard is in a modeless window so the PropertyChanged event is handled directly by the Create Wizard Window instead of the Create Page.</remarks>
		private void CreateDataViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Determines whether this instance can Create the specified parameter.
		/// </summary>
		/// <param name="parameter">The command parameter.</param>
		/// <returns>
		///   <c>true</c> if this instance can Create the specified parameter; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool CanCreate(object parameter)
		{
			var active = SystemDataViewModel.CanCreateVolume;
			MenuVisible = active;
			return active;
		}
	}
}
