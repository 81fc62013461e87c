/*
 * Tests the console's storage view models against a simulated storage description. Each test
 * writes an XML description to a new temp file and points PSI_STORAGE_DESCRIPTION at it. It then
 * rescans and drives the wizard, quick-create or unlock view models. Reread forces a data-model
 * refresh to check what those jobs wrote back. Test parallelisation is switched off for the
 * assembly, because all tests share that environment variable and the SystemDataVMInstance
 * singleton.
 */
using System;
using System.IO;
using System.Linq;
using IAStorViewModel.CreateVolume;
using IAStorViewModel.DataViewModels;
using IAStorViewModel.DialogViewModels;
using IAStorViewModel.StorageActionHelper;
using PSI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IAStorViewModel.Tests
{
	/// <summary>The console's storage jobs through its view models, on a storage description of the test's own.</summary>
	public class StorageTests
	{
		/// <summary>
		/// Five disks: Port0 and Port1 form the RAID1 volume Boot, Port2 (2000 MB) and Port3 (3000
		/// MB) are free, and Port4 is an NVMe disk locked with the password the unlock test uses.
		/// </summary>
		const string Description = @"<Storage>
  <Controller Name=""RAID Controller"">
    <Disk Id=""Port0"" Model=""A"" SizeMB=""1000"" Volume=""Boot"" />
    <Disk Id=""Port1"" Model=""B"" SizeMB=""1000"" Volume=""Boot"" />
    <Disk Id=""Port2"" Model=""C"" SizeMB=""2000"" />
    <Disk Id=""Port3"" Model=""D"" SizeMB=""3000"" />
    <Disk Id=""Port4"" Model=""E"" Type=""NVMe"" SizeMB=""500"" Locked=""true"" Password=""secret"" />
    <Volume Name=""Boot"" RaidLevel=""RAID1"" SizeMB=""1000""><Disk>Port0</Disk><Disk>Port1</Disk></Volume>
  </Controller>
</Storage>";

		static SystemDataViewModel Load(string description = Description)
		{
			// Each call writes a new file, so every test starts from the unmodified description
			// even though storage jobs change it.
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			File.WriteAllText(file, description);
			Environment.SetEnvironmentVariable("PSI_STORAGE_DESCRIPTION", file);
			// The rescan loads from the file just named; the singleton only reflects it after this
			// returns true.
			Assert.True(ActionHelper.ApplyRescanAction());
			return SystemDataViewModel.SystemDataVMInstance;
		}

		/// <summary>The controller as the storage description file now holds it.</summary>
		static PsiController Reread()
		{
			// Refreshes first, so the controller reflects the file rather than values cached
			// before the last job.
			PsiSystemDataModel.ForceDataRefresh();
			return PsiSystemDataModel.Controllers[0];
		}

		[Fact]
		public void SystemDataShowsControllersVolumesAndDisks()
		{
			var system = Load();
			// Items lists the controller first, then volumes, then disks as "Model (Id)".
			Assert.Equal(new[] { "RAID Controller", "Boot", "A (Port0)", "B (Port1)", "C (Port2)", "D (Port3)", "E (Port4)" },
				system.Items.Select(i => i.Name).ToArray());
			system.SelectedItem = system.Items.ElementAt(1);
			Assert.Equal("RAID1, 1,000 MB, disks Port0, Port1", system.SelectedItem.Details);
			Assert.Contains("locked", system.Items.Last().Details);
			// Port2 and Port3 are free and unlocked, which is enough for a volume.
			Assert.True(system.CanCreateVolume);
		}

		[Fact]
		public void WizardCreatesConfiguredVolume()
		{
			var system = Load();
			var wizard = new CreateWizardViewModel();
			Assert.True(wizard.InitializeViewModel());
			wizard.SelectedType = "RAID0";
			wizard.VolumeName = "Data";
			wizard.StripSizeKB = 64;
			wizard.CreateVolumeData.Percentage = 50;
			// A RAID0 over Port2 and Port3 is capped by the smaller disk: 2 × 2000 = 4000 MB at
			// full size, and 50 % of that is 2000.
			Assert.Equal(2000, wizard.VolumeSizeMB);
			Assert.False(wizard.CanCreate);
			wizard.ConfirmCreate = true;
			Assert.True(wizard.CanCreate);
			Assert.True(wizard.Create());

			var volume = Reread().Volumes.Single(v => v.Name == "Data");
			Assert.Equal("RAID0", volume.RaidLevel);
			Assert.Equal(2000, volume.SizeMB);
			Assert.Equal(64, volume.StripSizeKB);
			Assert.Equal(new[] { "Port2", "Port3" }, volume.Disks);
			Assert.Contains(system.Items, i => i.Name == "Data");
			// Every free unlocked disk is now used, so both the system view and a new wizard
			// refuse another volume.
			Assert.False(system.CanCreateVolume);
			Assert.False(new CreateWizardViewModel().InitializeViewModel());
		}

		[Fact]
		public void QuickCreateMakesEachTypeOnFreeDisks()
		{
			foreach (var type in new[] { "RAID0", "RAID1", "Recovery" })
			{
				// Reloaded in each pass, so every type starts from the same two free disks.
				Load();
				using (var proposal = new ProposedNewArrayViewModel(type))
				{
					Assert.True(proposal.CanCreate);
					// RAID0 adds both disks, 2 × 2000 = 4000, while RAID1 and Recovery mirror them
					// to 2000.
					Assert.Equal(type == "RAID0" ? 4000 : 2000, proposal.VolumeSizeMB);
					Assert.True(proposal.Create());
				}
				Assert.Equal(type, Reread().Volumes.Last().RaidLevel);
			}
			// After the loop, the last pass has used both free disks, so no RAID0 proposal is
			// possible.
			Assert.False(new ProposedNewArrayViewModel("RAID0").CanCreate);
		}

		[Fact]
		public void QuickCreateTwiceNamesEachVolumeAfterTheControllersOwn()
		{
			// Six 1000 MB disks, Port0–Port5; Port0 and Port1 already form Volume_0000, leaving
			// four free disks for two RAID1 volumes.
			Load(@"<Storage><Controller Name=""C"">" + string.Concat(Enumerable.Range(0, 6).Select(i =>
				string.Format(@"<Disk Id=""Port{0}"" SizeMB=""1000""{1} />", i, i < 2 ? @" Volume=""Volume_0000""" : ""))) +
				@"<Volume Name=""Volume_0000"" RaidLevel=""RAID1"" SizeMB=""1000""><Disk>Port0</Disk><Disk>Port1</Disk></Volume></Controller></Storage>");
			// FailureMessage is passed as the assertion message, so a refused create reports its
			// reason.
			for (int i = 0; i < 2; i++)
				using (var proposal = new ProposedNewArrayViewModel("RAID1"))
					Assert.True(proposal.Create(), proposal.FailureMessage);
			// New names continue from the controller's existing Volume_0000 rather than restarting
			// at zero.
			Assert.Equal(new[] { "Volume_0000", "Volume_0001", "Volume_0002" }, Reread().Volumes.Select(v => v.Name));
		}

		[Fact]
		public void UnlockAcceptsRightPasswordOnly()
		{
			var system = Load();
			var unlock = new UnlockDiskDialogViewModel(system.Controllers[0].Disks.Single(d => d.Disk.Locked));
			unlock.ValidPasswordProvided(true);
			unlock.Unlock("wrong");
			Assert.True(unlock.PasswordRejected);
			// A rejected password leaves the disk locked in the file as well as in the view model.
			Assert.True(Reread().Disks.Last().Locked);
			unlock.ClearErrorMessages();
			Assert.False(unlock.PasswordRejected);

			unlock.Unlock("secret");
			Assert.True(unlock.IsUnlocked);
			Assert.False(Reread().Disks.Last().Locked);
			// Once unlocked, the disk counts as free in the view model without a new Load.
			Assert.True(system.Controllers[0].Disks.Last().IsFree);
		}

		[Fact]
		public void VolumeTypesFollowFreeDiskCount()
		{
			// One free disk offers nothing; RAID5 needs at least three disks and RAID10 at least
			// four.
			Assert.Empty(CreateWizardViewModel.TypesFor(1));
			Assert.Equal(new[] { "RAID0", "RAID1", "Recovery" }, CreateWizardViewModel.TypesFor(2));
			Assert.Equal(new[] { "RAID0", "RAID1", "Recovery", "RAID5" }, CreateWizardViewModel.TypesFor(3));
			Assert.Equal(new[] { "RAID0", "RAID1", "Recovery", "RAID5", "RAID10" }, CreateWizardViewModel.TypesFor(4));
			// Capacity uses the smallest disk: RAID5 gives (4 − 1) × 1000 = 3000, and RAID10 gives
			// 4 × 1000 / 2 = 2000.
			Assert.Equal(3000, PsiSystemDataModel.Capacity("RAID5", new long[] { 1000, 2000, 1500, 1000 }));
			Assert.Equal(2000, PsiSystemDataModel.Capacity("RAID10", new long[] { 1000, 2000, 1500, 1000 }));
		}

		[Fact]
		public void SizeStaysInRangeAndBadConfigurationsAreRefused()
		{
			Load();
			var wizard = new CreateWizardViewModel();
			Assert.True(wizard.InitializeViewModel());
			wizard.CreateVolumeData.Percentage = 0;
			// Percentage is clamped to 1..100: 0 becomes 1 and 150 becomes 100.
			Assert.Equal(1, wizard.CreateVolumeData.Percentage);
			wizard.CreateVolumeData.Percentage = 150;
			Assert.Equal(100, wizard.CreateVolumeData.Percentage);

			wizard.ConfirmCreate = true;
			var changed = new System.Collections.Generic.List<string>();
			wizard.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
			// Deselecting one of the two disks leaves too few for the chosen type and raises
			// SelectedDisks.
			wizard.ListOfAvailableDisks[1].IsSelected = false;
			Assert.False(wizard.CanCreate);
			Assert.Contains(nameof(wizard.SelectedDisks), changed);
			wizard.ListOfAvailableDisks[1].IsSelected = true;
			wizard.VolumeName = "Boot";
			// The name of an existing volume is refused, and FailureMessage reports it as taken.
			Assert.False(wizard.Create());
			Assert.Contains("taken", wizard.FailureMessage);
			// Boot is the only RAID1 volume, so no other volume was written by the refused create.
			Assert.Empty(Reread().Volumes.Where(v => v.RaidLevel != "RAID1"));
			// Port2 has no lock, so unlocking it is refused with ArgumentException.
			Assert.Throws<ArgumentException>(() => PsiSystemDataModel.UnlockDisk("Port2", "secret"));
		}
	}
}
