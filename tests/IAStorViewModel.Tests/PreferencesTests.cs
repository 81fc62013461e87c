/*
 * Tests the system and email Preferences view models against a settings folder unique to this run.
 * Each test seeds or reads saved settings through TrayIconSettings or EmailSettings, then sets
 * view-model properties and runs Apply or Discard. It then checks CanChangePage and what was
 * actually saved. The help test checks that HelpCommand signals through PropertyChanged and keeps
 * the topic.
 */
using System;
using System.IO;
using IAStorUtil.Preferences;
using IAStorViewModel.PageViewModels;
using Xunit;

namespace IAStorViewModel.Tests
{
	/// <summary>The Preferences subpages' view models, on a settings folder of the test's own.</summary>
	public class PreferencesTests
	{
		static PreferencesTests()
		{
			// Runs once before the first test, so these tests share one throwaway folder instead
			// of real user settings.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "IAStorViewModel.Tests-" + Guid.NewGuid().ToString("N")));
		}

		[Fact]
		public void SystemSettingsApplyDiscardAndHoldThePage()
		{
			// Written before the view model exists, so InitializeViewModel must read ShowWarning =
			// false from the file.
			new TrayIconSettings { ShowWarning = false }.Write();
			var vm = new PreferencesSystemPageViewModel();
			vm.InitializeViewModel();
			Assert.False(vm.ShowWarning);
			Assert.True(vm.CanChangePage);
			// Apply stays disabled until a property differs from what was loaded.
			Assert.False(vm.ApplyCommand.CanExecute(null));

			vm.ShowInfo = false;
			// A pending, unapplied change holds the page; Discard restores the loaded value and
			// releases it.
			Assert.False(vm.CanChangePage);
			vm.DiscardCommand.Execute(null);
			Assert.True(vm.ShowInfo);
			Assert.True(vm.CanChangePage);

			vm.ShowIcon = false;
			vm.ApplyCommand.Execute(null);
			Assert.True(vm.CanChangePage);
			var saved = TrayIconSettings.Create();
			Assert.False(saved.ShowIcon);
			// ShowWarning is still false after Apply, so the saved file keeps values that were
			// loaded but not changed.
			Assert.False(saved.ShowWarning);
			Assert.True(saved.ShowError);
		}

		[Fact]
		public void EmailSettingsApplyDiscardAndHoldThePage()
		{
			var vm = new PreferencesEmailPageViewModel();
			vm.InitializeViewModel();
			Assert.True(vm.EmailInfo && vm.EmailWarning && vm.EmailError);

			vm.EmailInfo = false;
			Assert.False(vm.CanChangePage);
			vm.ApplyCommand.Execute(null);
			Assert.False(EmailSettings.Create().EmailInfo);

			vm.EmailError = false;
			// Discard reverts to the last applied state: EmailError returns to true, while the
			// applied EmailInfo = false stays.
			vm.DiscardCommand.Execute(null);
			Assert.True(vm.EmailError);
			Assert.False(vm.EmailInfo);
			Assert.True(vm.CanChangePage);
		}

		[Fact]
		public void HelpCommandRaisesLaunchHelpWithTopic()
		{
			var vm = new PreferencesSystemPageViewModel();
			string raised = null;
			vm.PropertyChanged += (sender, e) => raised = e.PropertyName;
			vm.HelpCommand.Execute("NotificationAreaSettings");
			// Only the last raised property name is kept, so LaunchHelp must be the final
			// notification the command sends.
			Assert.Equal("LaunchHelp", raised);
			Assert.Equal("NotificationAreaSettings", vm.ProposedHelpPage);
		}
	}
}
