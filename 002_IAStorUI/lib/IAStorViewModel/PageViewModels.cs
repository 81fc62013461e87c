using IAStorUtil.Preferences;

namespace IAStorViewModel.PageViewModels
{
	/// <summary>
	/// The base of the page view models: menu state, leaving the page, and requests to the main window,
	/// raised as the property notifications ChangePage and LaunchHelp.
	/// </summary>
	public class BasePageViewModel : BaseViewModel
	{
		RelayCommand mHelpCommand;

		public virtual bool MenuActive => true;

		public virtual bool CanChangePage => true;

		public string ProposedPage { get; protected set; }

		public string ProposedSubPage { get; protected set; }

		public string ProposedHelpPage { get; protected set; }

		/// <summary>
		/// Opens the help at the topic given as the command parameter.
		/// </summary>
		public RelayCommand HelpCommand => mHelpCommand ?? (mHelpCommand = new RelayCommand(topic =>
		{
			ProposedHelpPage = topic as string;
			OnPropertyChanged("LaunchHelp");
		}));
	}

	/// <summary>
	/// The home page of the server version.
	/// </summary>
	public class HomePageViewModel : BasePageViewModel
	{
	}

	/// <summary>
	/// A preferences page that edits settings with apply and discard; it refuses to be left with changes unapplied.
	/// </summary>
	public abstract class SettingsPageViewModel : BasePageViewModel
	{
		bool mHasChanges;
		RelayCommand mApplyCommand, mDiscardCommand;

		public bool HasChanges
		{
			get { return mHasChanges; }
			protected set
			{
				mHasChanges = value;
				OnPropertyChanged(nameof(HasChanges));
				OnPropertyChanged(nameof(CanChangePage));
				mApplyCommand?.RaiseCanExecuteChanged();
				mDiscardCommand?.RaiseCanExecuteChanged();
			}
		}

		public override bool CanChangePage => !HasChanges;

		public RelayCommand ApplyCommand => mApplyCommand ?? (mApplyCommand = new RelayCommand(_ => { Save(); HasChanges = false; }, _ => HasChanges));

		public RelayCommand DiscardCommand => mDiscardCommand ?? (mDiscardCommand = new RelayCommand(_ => InitializeViewModel(), _ => HasChanges));

		public override bool InitializeViewModel()
		{
			Load();
			HasChanges = false;
			return true;
		}

		protected abstract void Load();

		protected abstract void Save();

		protected void Set(ref bool field, bool value, string propertyName)
		{
			if (field != value)
			{
				field = value;
				OnPropertyChanged(propertyName);
				HasChanges = true;
			}
		}
	}

	/// <summary>
	/// The notification-area settings (NAISettings.xml), which the running tray follows.
	/// </summary>
	public class PreferencesSystemPageViewModel : SettingsPageViewModel
	{
		bool mShowIcon, mShowInfo, mShowWarning, mShowError;

		public bool ShowIcon { get { return mShowIcon; } set { Set(ref mShowIcon, value, nameof(ShowIcon)); } }
		public bool ShowInfo { get { return mShowInfo; } set { Set(ref mShowInfo, value, nameof(ShowInfo)); } }
		public bool ShowWarning { get { return mShowWarning; } set { Set(ref mShowWarning, value, nameof(ShowWarning)); } }
		public bool ShowError { get { return mShowError; } set { Set(ref mShowError, value, nameof(ShowError)); } }

		protected override void Load()
		{
			var settings = TrayIconSettings.Create();
			ShowIcon = settings.ShowIcon;
			ShowInfo = settings.ShowInfo;
			ShowWarning = settings.ShowWarning;
			ShowError = settings.ShowError;
		}

		protected override void Save()
		{
			new TrayIconSettings { ShowIcon = ShowIcon, ShowInfo = ShowInfo, ShowWarning = ShowWarning, ShowError = ShowError }.Write();
		}
	}

	/// <summary>
	/// Which event severities are emailed (EmailSettings.xml, beside NAISettings.xml).
	/// </summary>
	public class PreferencesEmailPageViewModel : SettingsPageViewModel
	{
		bool mEmailInfo, mEmailWarning, mEmailError;

		public bool EmailInfo { get { return mEmailInfo; } set { Set(ref mEmailInfo, value, nameof(EmailInfo)); } }
		public bool EmailWarning { get { return mEmailWarning; } set { Set(ref mEmailWarning, value, nameof(EmailWarning)); } }
		public bool EmailError { get { return mEmailError; } set { Set(ref mEmailError, value, nameof(EmailError)); } }

		protected override void Load()
		{
			var settings = EmailSettings.Create();
			EmailInfo = settings.EmailInfo;
			EmailWarning = settings.EmailWarning;
			EmailError = settings.EmailError;
		}

		protected override void Save()
		{
			new EmailSettings { EmailInfo = EmailInfo, EmailWarning = EmailWarning, EmailError = EmailError }.Write();
		}
	}
}
