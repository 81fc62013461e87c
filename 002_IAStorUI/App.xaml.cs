using System.Windows;
using IAStorUtil;

namespace IAStorUI
{
	/// <summary>
	/// The storage console: it opens MainWindow.
	/// </summary>
	public partial class App : Application
	{
		protected override void OnStartup(StartupEventArgs e)
		{
			L10NUtil.SetCulture();
			base.OnStartup(e);
		}
	}
}
