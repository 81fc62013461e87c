using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace IAStorUI.Pages.Dialogs
{
    /// <summary>
    /// The base popup window.
    /// </summary>
    public class BasePopup : Window
    {
        /// <summary>
        ///  Constructor
        /// </summary>
        public BasePopup() : base()
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Helper = IAStorViewModel.UIHelper.TheHelper;

                // This cast may fail in unit testing environment
                MainWindow mainWin = Application.Current.MainWindow as MainWindow;

                if (mainWin != null)
                {
                    this.FlowDirection = mainWin.FlowDirection;
                }
                this.MinHeight = 150;
                this.MinWidth = 300;
                this.MaxWidth = 600;
                this.MaxHeight = 600;
                SizeToContent = SizeToContent.WidthAndHeight;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// The UI helper
        /// </summary>
        protected IAStorViewModel.UIHelper Helper { get; set; }

        /// <summary>
        /// To simplify the presentation logic this version uses
        /// the default application main window
        /// </summary>
        public bool ShowDialog()
        {
            if (Application.Current.MainWindow == this)
            {
                // A relatively violent solution
                return ShowDialog(null);
            }
            else
            {
                return ShowDialog(Application.Current.MainWindow);
            }
        }

        /// <summary>
        /// Using this version it is the caller's responsibility to
        /// get the proper main Window
        /// </summary>
        public bool ShowDialog(Window parent)
        {
            if (parent != null)
            {
                if (parent.IsActive)
                {
                    Owner = parent;
                }
            }

            return base.ShowDialog().Value;
        }
    }
}
