using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using IAStorUI.Pages.Common;
using L10N = IAStorUI.L10N;

namespace IAStorUI.Pages.Dialogs
{
    /// <summary>
    /// VerifyEmailSettings user interaction code.
    /// </summary>
    public partial class VerifyEmailSettings : BasePopup
    {
        /// <summary>
        ///  Constructor for VerifyEmailSettings
        /// </summary>
        public VerifyEmailSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stops the busy animation and hides the busy image
        /// </summary>
        public bool StopAnimation
        {
            get
            {
                // A zero duration effectively stops the animation. Reading this property changes
                // the UI, and it always returns true.
                BusyAnimation.Duration = new Duration(TimeSpan.FromSeconds(0));
                Busy.Visibility = Visibility.Collapsed;

                return true;
            }
        }
    }
}
