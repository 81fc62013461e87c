/*
 * Shows a loading window whose message comes from the markup unless non-empty text is passed. Both
 * constructors go through one initializer that builds the markup, then sizes the window to its
 * content and centers it on its owner.
 */
using System.Windows;

namespace IAStorUI.Pages.Dialogs
{
    /// <summary>
    ///     Interaction logic for LoadingScreen.xaml
    /// </summary>
    public partial class LoadingScreen : System.Windows.Window
    {
        /// <summary>
        ///  Constructor
        /// </summary>
        public LoadingScreen()
        {
            Initialize(null);
        }

        /// <summary>
        ///  Constructor
        /// </summary>
        public LoadingScreen(string text)
        {
            Initialize(text);
        }

        /// <summary>
        ///  Initializes the LoadingScreen,
        /// </summary>
        private void Initialize(string text)
        {
            InitializeComponent();

            // Null or empty text keeps the message defined in the markup.
            if (!string.IsNullOrEmpty(text))
            {
                LoadingText.Text = text;
            }

            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
