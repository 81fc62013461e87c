using System.Windows;

namespace IAStorUI.Pages.Common
{
	/// <summary>
	/// Interaction logic for PreferencesSystem.xaml
	/// </summary>
	public partial class PreferencesSystem 
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PreferencesSystem"/> class.
		/// </summary>
		public PreferencesSystem() : base()
		{
			PageSource = "../Pages/Common/PreferencesSystem.xaml";
			Title = L10N.IAStorUI.U_1_0_510;
			InfoTipString = L10N.IAStorUI.U_1_0_511;
			KeyName = "PreferencesSystem";

			InitializeComponent();
		}
	}
}
