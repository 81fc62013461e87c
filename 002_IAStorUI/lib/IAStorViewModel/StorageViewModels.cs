/*
 * Builds view models from the storage data PSI reports: each controller becomes a
 * ControllerViewModel that holds a DiskViewModel per disk and a VolumeViewModel per volume, and
 * each item carries a display name and a one-line details text. SystemDataViewModel is used
 * through its static instance. It holds the controller list, flattens it into Items and keeps the
 * selected item. The list stays null until InitializeViewModel reads
 * PsiSystemDataModel.Controllers. ActionHelper.ApplyRescanAction forces PSI to refresh and then
 * rebuilds that same instance, which raises change notifications for Controllers, Items and
 * CanCreateVolume.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using IAStorViewModel.DataViewModels;
using PSI;

namespace IAStorViewModel.DataViewModels
{
	/// <summary>
	/// One item of the storage system: a controller, a volume or a disk, with its details.
	/// </summary>
	public class StorageItemViewModel : BaseViewModel
	{
		public string Name { get; set; }
		public string Details { get; set; }
		public override string ToString() { return Name; }
	}

	public class DiskViewModel : StorageItemViewModel
	{
		public DiskViewModel(PsiController controller, PsiDisk disk)
		{
			Controller = controller.Name;
			Disk = disk;
			Name = disk.Model + " (" + disk.Id + ")";
			// N0 groups thousands by the current culture. For example, type SSD, model M1, 476940
			// MB, locked and in volume V1 gives "SSD M1, 476,940 MB, locked, member of V1" in
			// en-US. An unlocked disk with a null or empty Volume gives just "SSD M1, 476,940 MB".
			Details = string.Format(CultureInfo.CurrentCulture, "{0} {1}, {2:N0} MB{3}{4}", disk.Type, disk.Model, disk.SizeMB,
				disk.Locked ? ", locked" : string.Empty, string.IsNullOrEmpty(disk.Volume) ? string.Empty : ", member of " + disk.Volume);
		}

		public string Controller { get; private set; }
		public PsiDisk Disk { get; private set; }
		public bool IsFree => Disk.IsFree;
	}

	public class VolumeViewModel : StorageItemViewModel
	{
		public VolumeViewModel(PsiVolume volume)
		{
			Volume = volume;
			Name = volume.Name;
			// The strip part is left out when StripSizeKB is 0 or less. The member disks are
			// listed by the ToString of each element of volume.Disks, separated by commas.
			Details = string.Format(CultureInfo.CurrentCulture, "{0}, {1:N0} MB{2}, disks {3}", volume.RaidLevel, volume.SizeMB,
				volume.StripSizeKB > 0 ? string.Format(CultureInfo.CurrentCulture, ", strip {0} KB", volume.StripSizeKB) : string.Empty,
				string.Join(", ", volume.Disks));
		}

		public PsiVolume Volume { get; private set; }
	}

	public class ControllerViewModel : StorageItemViewModel
	{
		public ControllerViewModel(PsiController controller)
		{
			Name = controller.Name;
			Disks = new ObservableCollection<DiskViewModel>(controller.Disks.Select(d => new DiskViewModel(controller, d)));
			Volumes = new ObservableCollection<VolumeViewModel>(controller.Volumes.Select(v => new VolumeViewModel(v)));
			// The counts are taken once, right after the collections are built, so Details does
			// not follow later additions or removals.
			Details = string.Format(CultureInfo.CurrentCulture, "{0} disks, {1} volumes", Disks.Count, Volumes.Count);
		}

		public ObservableCollection<DiskViewModel> Disks { get; private set; }
		public ObservableCollection<VolumeViewModel> Volumes { get; private set; }
		/// <summary>
		/// Evaluated again on every enumeration, reading each disk's current IsFree.
		/// CanCreateVolume counts it anew each time it is read.
		/// </summary>
		public IEnumerable<DiskViewModel> FreeDisks => Disks.Where(d => d.IsFree);
	}

	/// <summary>
	/// The storage system as PSI reports it: the controllers with their disks and volumes.
	/// </summary>
	public class SystemDataViewModel : BaseViewModel
	{
		StorageItemViewModel mSelectedItem;

		/// <summary>
		/// Created at type initialization. Rescans rebuild this one instance rather than replacing
		/// it, so bindings to it stay valid.
		/// </summary>
		public static SystemDataViewModel SystemDataVMInstance { get; } = new SystemDataViewModel();

		public ObservableCollection<ControllerViewModel> Controllers { get; private set; }

		/// <summary>Every controller, volume and disk, in that order a controller.</summary>
		public IEnumerable<StorageItemViewModel> Items =>
			(Controllers ?? Enumerable.Empty<ControllerViewModel>()).SelectMany(c => new StorageItemViewModel[] { c }.Concat(c.Volumes).Concat(c.Disks));

		public StorageItemViewModel SelectedItem
		{
			get { return mSelectedItem; }
			// Raises the notification on every set, even when the same item is assigned again.
			set { mSelectedItem = value; OnPropertyChanged(nameof(SelectedItem)); }
		}

		/// <summary>True while a controller has at least two free disks.</summary>
		public bool CanCreateVolume => Controllers != null && Controllers.Any(c => c.FreeDisks.Count() >= 2);

		public override bool InitializeViewModel()
		{
			// Replaces the collection object itself, so bindings to the old collection only move
			// to the new one through the Controllers notification below.
			Controllers = new ObservableCollection<ControllerViewModel>(PsiSystemDataModel.Controllers.Select(c => new ControllerViewModel(c)));
			OnPropertyChanged(nameof(Controllers));
			OnPropertyChanged(nameof(Items));
			OnPropertyChanged(nameof(CanCreateVolume));
			return true;
		}
	}
}

namespace IAStorViewModel.StorageActionHelper
{
	public static class ActionHelper
	{
		/// <summary>Reads the storage system again; false when PSI cannot.</summary>
		public static bool ApplyRescanAction()
		{
			try
			{
				PsiSystemDataModel.ForceDataRefresh();
				// InitializeViewModel as shown always returns true, so false from this method
				// comes only from the catch below.
				return SystemDataViewModel.SystemDataVMInstance.InitializeViewModel();
			}
			catch (Exception e) when (e is IOException || e is InvalidOperationException)
			{
				// Only IOException and InvalidOperationException become false. Any other exception
				// from the refresh or the rebuild reaches the caller.
				return false;
			}
		}
	}
}
