using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using IAStorUI.Pages.Common;
using IAStorViewModel.StorageActionHelper;

namespace IAStorUI.Pages.Dialogs
{
    /// <summary>
    /// A generic dialog that shows the progress of something
    /// </summary>
    public partial class ProgressDialog : BasePopup, IDisposable
    {
        private BackgroundWorker mWorker = null;

        /// <summary>
        ///  Constructor
        /// </summary>
#pragma warning disable 108, 114
        private ProgressDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the dialog with the given message while a rescan runs
        /// </summary>
        public static bool ShowDialog(string userMessage)
        {
            // The constructor is private, so this method is the only way to create and show the
            // dialog.
            ProgressDialog dlg = new ProgressDialog();
            dlg.init(userMessage);
            // This blocks until DialogResult is set in the completion handler, which closes the
            // modal window.
            return dlg.ShowDialog();
        }

        /// <summary>
        /// The set the message for the User.  This call is optional
        /// </summary>
        private void init(string userMessage)
        {
            if (!string.IsNullOrEmpty(userMessage))
            {
                UserMessage.Text = userMessage;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The worker starts on Loaded, so the rescan begins only once the window is shown.
            mWorker = new BackgroundWorker();
            mWorker.DoWork += new DoWorkEventHandler(mWorker_DoWork);
            mWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mWorker_RunWorkerCompleted);
            mWorker.RunWorkerAsync();
        }

        private void mWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs on the UI thread, where setting DialogResult closes the dialog. The cast
            // assumes the rescan returned a bool. If DoWork threw, reading e.Result rethrows that
            // error here.
            DialogResult = (bool)e.Result;
        }

        private void mWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = ActionHelper.ApplyRescanAction();
            // This keeps the dialog open for at least 10 more seconds after the rescan returns. It
            // runs on the worker thread, so the UI stays responsive meanwhile.
            System.Threading.Thread.Sleep(10000);
        }

        private void BasePopup_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be held down, which this handler guarantees.
            DragMove();
        }

        //Implement IDisposable.
        #region IDisposable Members
        private bool mDisposed = false;

        /// <summary>   Releases resources.</summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>   Executes the 'dispose' action.</summary>
        ///
        /// <param name="disposing">    true to release both managed and unmanaged resources; false to
        /// release only unmanaged resources. </param>
        private void Dispose(bool disposing)
        {
            // Repeat calls are no-ops.
            if (mDisposed == true)
                return;

            if (disposing == true && mWorker != null)
            {
                // Dispose of managed resources.
                mWorker.Dispose();
            }
            // Release unmanaged resources. If disposing is false,
            // only the following code is executed.

            mDisposed = true;
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~ProgressDialog()
        {
            // The finalizer passes false so that the worker, a managed object, is not touched
            // during finalization.
            Dispose(false);
        }
        #endregion
    }
}
