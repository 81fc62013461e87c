using System.Windows;

namespace IAStorUI.Pages.Common
{
	/// <summary>
	/// Interaction logic for Help.xaml
	/// </summary>
	public partial class Help
	{
		/// <summary>
		/// Gets or sets a value indicating whether [menu visible].
		/// </summary>
		/// <value>
		///   <c>true</c> if [menu visible]; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>Menu always visible since page calls Help</remarks>
		public override bool MenuVisible
		{
			get { return true; }
			set
			{ }
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Help"/> class.
		/// </summary>
		public Help() : base()
		{
			PageSource = null;
			Title = L10N.IAStorUI.U_1_0_535;
			InfoTipString = L10N.IAStorUI.U_1_0_172;
			ImageStyle = Application.Current.Resources["HelpImage"] as Style;
			KeyName = "Help";

			InitializeComponent();
		}
	}
}
