using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using IAStorViewModel.DataViewModels;
using PSI;

namespace IAStorViewModel.DialogViewModels
{
	/// <summary>
	/// The size range of the new volume, as a percentage of the space its disks make.
	/// </summary>
	public class CreateVolumeData : BaseViewModel
	{
		int mPercentage = 100;

		public int MinPercentage { get; set; } = 1;
		public int MaxPercentage { get; set; } = 100;

		public int Percentage
		{
			get { return mPercentage; }
			set { mPercentage = Math.Max(MinPercentage, Math.Min(MaxPercentage, value)); OnPropertyChanged(nameof(Percentage)); }
		}
	}

	/// <summary>
	/// A free disk the wizard may put into the new volume.
	/// </summary>
	public class SelectableDisk : BaseViewModel
	{
		bool mIsSelected;
		public DiskViewModel Disk { get; set; }
		public Action Changed;
		public bool IsSelected
		{
			get { return mIsSelected; }
			set { mIsSelected = value; OnPropertyChanged(nameof(IsSelected)); Changed?.Invoke(); }
		}
	}

	/// <summary>
	/// The create wizard: volume type, disks, size and strip size, then confirmation.
	/// </summary>
	public class CreateWizardViewModel : BaseViewModel
	{
		string mSelectedType;
		bool mConfirmCreate;

		public CreateWizardViewModel()
		{
			CreateVolumeData = new CreateVolumeData();
			CreateVolumeData.PropertyChanged += (sender, e) => OnPropertyChanged(nameof(VolumeSizeMB));
			StripSizes = new[] { 4, 8, 16, 32, 64, 128 };
			StripSizeKB = 16;
		}

		public CreateVolumeData CreateVolumeData { get; private set; }
		public ControllerViewModel Controller { get; private set; }
		public ObservableCollection<string> VolumeTypes { get; } = new ObservableCollection<string>();
		public ObservableCollection<SelectableDisk> ListOfAvailableDisks { get; } = new ObservableCollection<SelectableDisk>();
		public int[] StripSizes { get; private set; }
		public int StripSizeKB { get; set; }
		public string VolumeName { get; set; }
		public string FailureMessage { get; private set; }

		/// <summary>The volume types that a number of free disks allows.</summary>
		public static IEnumerable<string> TypesFor(int freeDisks)
		{
			if (freeDisks >= 2) { yield return "RAID0"; yield return "RAID1"; yield return "Recovery"; }
			if (freeDisks >= 3) yield return "RAID5";
			if (freeDisks >= 4) yield return "RAID10";
		}

		static int DisksFor(string type, int free)
		{
			switch (type)
			{
				case "RAID1":
				case "Recovery": return 2;
				case "RAID10": return 4;
				default: return free;
			}
		}

		public string SelectedType
		{
			get { return mSelectedType; }
			set
			{
				mSelectedType = value;
				int wanted = DisksFor(value, ListOfAvailableDisks.Count);
				for (int i = 0; i < ListOfAvailableDisks.Count; i++)
					ListOfAvailableDisks[i].IsSelected = i < wanted;
				OnPropertyChanged(nameof(SelectedType));
				OnPropertyChanged(nameof(CanCreate));
			}
		}

		public IList<SelectableDisk> SelectedDisks => ListOfAvailableDisks.Where(d => d.IsSelected).ToList();

		/// <summary>The size of the volume as it is configured, in MB.</summary>
		public long VolumeSizeMB => SelectedDisks.Count < 2 ? 0 :
			PsiSystemDataModel.Capacity(SelectedType, SelectedDisks.Select(d => d.Disk.Disk.SizeMB).ToList()) * CreateVolumeData.Percentage / 100;

		public bool ConfirmCreate
		{
			get { return mConfirmCreate; }
			set { mConfirmCreate = value; OnPropertyChanged(nameof(ConfirmCreate)); OnPropertyChanged(nameof(CanCreate)); }
		}

		public bool IsValid => SelectedType != null && TypesFor(SelectedDisks.Count).Contains(SelectedType)
			&& (SelectedType == "RAID0" || SelectedType == "RAID5" || SelectedDisks.Count == DisksFor(SelectedType, 0));

		/// <summary>True once creation is confirmed on a valid configuration.</summary>
		public bool CanCreate => ConfirmCreate && IsValid;

		/// <summary>False, and the wizard closes, when no volume can be made.</summary>
		public override bool InitializeViewModel()
		{
			var system = SystemDataViewModel.SystemDataVMInstance;
			system.InitializeViewModel();
			Controller = system.Controllers.FirstOrDefault(c => c.FreeDisks.Count() >= 2);
			if (Controller == null)
				return false;
			// the first Volume_NNNN that the controller does not have yet
			VolumeName = Enumerable.Range(0, 10000).Select(n => "Volume_" + n.ToString("D4")).First(name => Controller.Volumes.All(v => v.Name != name));
			OnPropertyChanged(nameof(VolumeName));
			foreach (var disk in Controller.FreeDisks)
				ListOfAvailableDisks.Add(new SelectableDisk { Disk = disk, Changed = () => { OnPropertyChanged(nameof(VolumeSizeMB)); OnPropertyChanged(nameof(CanCreate)); OnPropertyChanged(nameof(SelectedDisks)); } });
			foreach (var type in TypesFor(ListOfAvailableDisks.Count))
				VolumeTypes.Add(type);
			SelectedType = VolumeTypes[0];
			return true;
		}

		/// <summary>Creates the volume through PSI; false, with FailureMessage, when it could not.</summary>
		public bool Create()
		{
			try
			{
				PsiSystemDataModel.CreateVolume(Controller.Name, VolumeName, SelectedType, SelectedDisks.Select(d => d.Disk.Disk.Id).ToList(),
					CreateVolumeData.Percentage, SelectedType == "RAID1" || SelectedType == "Recovery" ? 0 : StripSizeKB);
				SystemDataViewModel.SystemDataVMInstance.InitializeViewModel();
				return true;
			}
			catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is IOException)
			{
				FailureMessage = e.Message;
				OnPropertyChanged("CreateFailed");
				return false;
			}
		}
	}

	/// <summary>
	/// Unlocks a locked disk with its password.
	/// </summary>
	public class UnlockDiskDialogViewModel : BaseViewModel
	{
		bool mCanUnlock, mPasswordRejected;

		public UnlockDiskDialogViewModel(DiskViewModel disk)
		{
			Disk = disk;
		}

		public DiskViewModel Disk { get; private set; }

		public bool CanUnlock { get { return mCanUnlock; } private set { mCanUnlock = value; OnPropertyChanged(nameof(CanUnlock)); } }

		/// <summary>True once a wrong password was given, until the messages are cleared.</summary>
		public bool PasswordRejected { get { return mPasswordRejected; } private set { mPasswordRejected = value; OnPropertyChanged(nameof(PasswordRejected)); } }

		public bool IsUnlocked { get; private set; }

		public void ClearErrorMessages()
		{
			PasswordRejected = false;
		}

		public void ValidPasswordProvided(bool valid)
		{
			CanUnlock = valid;
		}

		public void Unlock(string password)
		{
			if (!CanUnlock)
				return;
			IsUnlocked = PsiSystemDataModel.UnlockDisk(Disk.Disk.Id, password);
			PasswordRejected = !IsUnlocked;
			if (IsUnlocked)
			{
				SystemDataViewModel.SystemDataVMInstance.InitializeViewModel();
				OnPropertyChanged(nameof(IsUnlocked));
			}
		}
	}
}

namespace IAStorViewModel.CreateVolume
{
	/// <summary>
	/// A volume of one type proposed on free disks, for quick create from the Status page.
	/// </summary>
	public class ProposedNewArrayViewModel : BaseViewModel, IDisposable
	{
		readonly DialogViewModels.CreateWizardViewModel mWizard = new DialogViewModels.CreateWizardViewModel();

		public ProposedNewArrayViewModel(string raidLevel)
		{
			RaidLevel = raidLevel;
			CanCreate = mWizard.InitializeViewModel() && mWizard.VolumeTypes.Contains(raidLevel);
			if (CanCreate)
			{
				mWizard.SelectedType = raidLevel;
				mWizard.ConfirmCreate = true;
			}
		}

		public string RaidLevel { get; private set; }
		public bool CanCreate { get; private set; }
		public long VolumeSizeMB => CanCreate ? mWizard.VolumeSizeMB : 0;
		public IEnumerable<DiskViewModel> Disks => mWizard.SelectedDisks.Select(d => d.Disk);
		public string FailureMessage => mWizard.FailureMessage;

		/// <summary>Creates the proposed volume through PSI; false when it could not.</summary>
		public bool Create()
		{
			return CanCreate && mWizard.Create();
		}

		public void Dispose()
		{
			mWizard.ListOfAvailableDisks.Clear();
		}
	}
}
