using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IntelVisualDesign;
using L10N = IAStorUI.L10N;
using PSI;

namespace IAStorUI.Pages.Dialogs
{
    /// <summary>
    /// Shows a service error with a link to the troubleshooting help.
    /// </summary>
    public partial class ServiceError : BaseWindow
    {
        private DispatcherTimer timer;
        /// <summary>
        /// Timer period in seconds. The timer is off until Window_Loaded, so it only ticks while
        /// the dialog is shown.
        /// </summary>
        private const int timerInterval = 2;
        private const string helpLink = "TroubleshootSoftwareErrors";

        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceError() : base()
        {

            InitializeComponent();
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Create a timer that will run every 2 seconds.
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, timerInterval);
            timer.IsEnabled = false;
            timer.Tick += new EventHandler(timer_Tick);
            // however the dialog is closed, the timer stops with it
            Closed += delegate { timer.IsEnabled = false; };

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            timer.IsEnabled = true;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is only valid when the dialog was opened with ShowDialog.
            // Otherwise WPF throws InvalidOperationException.
            DialogResult = false;
            timer.IsEnabled = false;
            Close();
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            // Help opens only when the application's main window is MainWindow. With any other
            // host the click does nothing.
            if (Application.Current.MainWindow is MainWindow)
            {
                MainWindow.LaunchHelp(helpLink);
            }
        }
    }
}
