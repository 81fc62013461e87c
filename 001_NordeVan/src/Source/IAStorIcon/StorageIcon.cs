/*
 * Runs a notification-area icon that shows the storage system's state as reported by a Manager's
 * relay, and queues balloon tips filtered by the user's tray settings. Construction loads the
 * settings, builds the context menu and balloon queue, and starts watching the settings file.
 * Start must run afterwards to enforce one instance per session and start the manager. Menu check
 * changes are written back to the settings. A change to the settings file reloads them on the
 * menu's UI thread, and that reload can stop the icon and end the application.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Security.Principal;
using System.Windows.Forms;
using IAStorCommon;
using IAStorDataMgr;

namespace IAStorIcon
{
    using StorageIconL10N = global::IAStorIcon.L10N.IAStorIcon;
    using DebugLog = global::IAStorUtil.DebugLogs.DebugLog;
    using WindowsHelpers = global::IAStorUtil.WindowsHelpers;
    using VisualDesignL10N = global::IntelVisualDesign.L10N.IntelVisualDesign;

    [SuppressMessage( "Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Everything handled in dispose and takes multiple levels of inheritance to see. Also doesn't implement a Finalizer so impossible to fit in with the circular finalizer chain reaction issues. Again multi level inheritance means this slips through all automated checks and relies on manual review of dispose to prove there is no circular finalizer chain. This is verified. The alternative is to not catalog to prevent multi dispose issues")]
    public class StorageIcon : IDisposable
    {
        //MT Safety: Read Only objects are MT safe for read access
        static readonly System.Drawing.Icon mBusyIcon = IAStorIcon.L10N.IAStorIcon.TrayDiskBusy;
        static readonly System.Drawing.Icon mErrorIcon = IAStorIcon.L10N.IAStorIcon.TrayDiskError;
        static readonly System.Drawing.Icon mNormalIcon = IAStorIcon.L10N.IAStorIcon.TrayDiskNormal;
        static readonly System.Drawing.Icon mNoServiceWarningIcon = IAStorIcon.L10N.IAStorIcon.TrayNoServiceWarning;
        static readonly System.Drawing.Icon mWarningIcon = IAStorIcon.L10N.IAStorIcon.TrayDiskWarning;
        readonly NotifyIcon mIcon = new NotifyIcon();
        readonly ContextMenuStrip mMenu = new ContextMenuStrip();
        readonly ToolStripMenuItem mMenuCloseIcon = new ToolStripMenuItem();
        readonly ToolStripSeparator mMenuSeparator = new ToolStripSeparator();
        readonly ToolStripMenuItem mMenuShowError = new ToolStripMenuItem();
        readonly ToolStripMenuItem mMenuShowInfo = new ToolStripMenuItem();
        readonly ToolStripMenuItem mMenuShowWarning = new ToolStripMenuItem();
        readonly ToolStripLabel mMenuTitle = new ToolStripLabel();
        readonly ToolStripMenuItem mOpenUIConsole = new ToolStripMenuItem();

        System.IO.FileSystemWatcher fileWatcher;
        IAStorDataMgr.Manager manager;
        /// <summary>
        /// True until the first relayed message arrives, so the log-on balloon is attempted only
        /// once per instance.
        /// </summary>
        bool showErrorBalloon = true;
        BalloonQueue mBalloonQueue;
        bool mDisposed;
        /// <summary>
        /// Replaced by a fresh read on each reload, so every filter in postBalloon sees the latest
        /// values.
        /// </summary>
        IAStorUtil.Preferences.TrayIconSettings mSettings;

        public StorageIcon()
        {
            ConstructIconUI();
        }

        ~StorageIcon()
        {
            Dispose( false );
        }

        [SuppressMessage( "Microsoft.Security", "CA2103:ReviewImperativeSecurity" )]
        public static bool CanOpenIconForThisSession( string name, int sessionID )
        {
            // Allows at most one process with the given name in the given session.
            return Process.GetProcessesByName( name ).Where( currentProcess => currentProcess != null && currentProcess.SessionId == sessionID ).Count() <= 1;
        }

        public void FileWatcher()
        {
            try
            {
                // Only NAISettings.xml in the user-settings folder is watched; its Changed events
                // run ReloadSetting.
                this.fileWatcher = new FileSystemWatcher()
                {
                    Path = IAStorUtil.Preferences.SystemPreferencesBuilder.PathtoUserFile,
                    Filter = "NAISettings.xml",
                    EnableRaisingEvents = true
                };

                this.fileWatcher.Changed += this.watcher_Changed;
            }
            catch( IOException )
            {
                // If creation throws, fileWatcher stays null, which Dispose tolerates through its
                // null-conditional call.
                MessageBox.Show( "File not found", "Failure", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1 );
            }
        }

        public void ReloadSetting()
        {
            try
            {
                // Watcher events arrive off the UI thread, and Invoke runs updatePreferences
                // synchronously on the menu's thread. Failures from marshalling or from the
                // callback are logged and not rethrown.
                if( mMenu.InvokeRequired )
                {
                    menuSettingCallback d = new menuSettingCallback( updatePreferences );
                    mMenu.Invoke( d );
                }
                else
                {
                    updatePreferences();
                }
            }
            catch( Exception ex )
            {
                DebugLog.LogEvent( "StorageIcon.cs. ReloadSetting:" + ex.Message );
            }
        }

        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods" )]
        [SuppressMessage( "Microsoft.MSInternal", "CA908:AvoidTypesThatRequireJitCompilationInPrecompiledAssemblies" )]
        [EnvironmentPermissionAttribute( SecurityAction.Demand, Unrestricted = true )]
        [SuppressMessage( "Microsoft.Security", "CA2103:ReviewImperativeSecurity" )]
        public void Start()
        {
            try
            {
                string processName = Process.GetCurrentProcess().ProcessName;
                int thisSession = Process.GetCurrentProcess().SessionId;

                if( !CanOpenIconForThisSession( processName, thisSession ) )
                {
                    // A second instance in this session kills itself, so the first one keeps the
                    // icon.
                    Process.GetCurrentProcess().Kill();
                    return;
                }

                // The not-running text and icon stay in place if the manager fails to start.
                this.mIcon.Text = this.ServiceNotRunningString;
                this.mIcon.Icon = mNoServiceWarningIcon;
                this.manager = new Manager();
                // The handler is attached before the manager starts, so messages relayed during
                // startup reach it.
                this.manager.Relay.MessageEventHandler += this.EventPublisherClientMessageEventHandler;

                if( this.manager.Start() )
                {
                    this.mMenuTitle.Text = this.PlatformString;
                    this.mIcon.Text = this.PlatformString;
                    this.mIcon.Icon = mNormalIcon;
                }
                else
                {
                    DebugLog.LogEvent( "StorageIcon.cs. Start: Manager failed to start" );
                    // On failure the method returns before any click handlers are attached and
                    // before Visible is set, and a NotifyIcon is hidden by default.
                    return;
                }

                this.mIcon.BalloonTipClicked += this.openUIConsole_Click;
                this.mIcon.DoubleClick += this.openUIConsole_Click;
                // Whether the icon is shown follows the ShowIcon setting read at construction or
                // at the last reload.
                this.mIcon.Visible = this.mSettings.ShowIcon;
            }
            catch( InvalidOperationException ioException )
            {
                DebugLog.LogEvent( "StorageIcon.cs. Start:" + ioException.Message );
            }
            catch( Win32Exception winEx )
            {
                DebugLog.LogEvent( "StorageIcon.cs. Start:" + winEx.Message );
            }
        }

        public void Stop()
        {
            // Stop is reached from the close item and from updatePreferences when ShowIcon is off.
            // It hides the icon, stops the manager, detaches the click handlers, flushes pending
            // balloons and ends the message loop.
            this.mIcon.Visible = false;
            this.manager.Stop();
            this.mIcon.BalloonTipClicked -= this.openUIConsole_Click;
            this.mIcon.DoubleClick -= this.openUIConsole_Click;
            this.mBalloonQueue.Flush();
            Application.Exit();
        }

        /// <summary>
        /// Calls to this method compile only in builds that define DEBUG. The close item's Click
        /// handler is attached either way.
        /// </summary>
        [Conditional( "DEBUG" )]
        void addCloseTrayIcon()
        {
            mMenuCloseIcon.Text = "Debug Close the Tray Icon";
            mMenu.Items.Add( mMenuCloseIcon );
        }

        string PlatformString
        {
            get
            {
                return string.Format( CultureInfo.CurrentCulture, StorageIconL10N.I_3_0_16 );
            }
        }

        string ServiceNotRunningString
        {
            get
            {
                return string.Format( CultureInfo.CurrentCulture, StorageIconL10N.I_3_0_17 );
            }
        }

        void closeIcon_Click( object sender, EventArgs e )
        {
            Stop();
        }

        private delegate void menuSettingCallback();

        void ConstructIconUI()
        {
            // Settings must be loaded before createContextMenu, which reads them to set the
            // initial checks.
            this.mSettings = IAStorUtil.Preferences.TrayIconSettings.Create();
            this.createContextMenu();
            mBalloonQueue = new BalloonQueue( mIcon );
            this.FileWatcher();
            this.mMenu.Renderer = new MyRenderer();
        }

        void createContextMenu()
        {
            this.mIcon.ContextMenuStrip = this.mMenu;

            // The order in which items are added is the order they appear in the menu.
            this.mMenu.Items.Add( mMenuTitle );
            this.mMenu.Items.Add( mMenuSeparator );
            this.mMenu.Items.Add( mMenuShowInfo );
            this.mMenu.Items.Add( mMenuShowWarning );
            this.mMenu.Items.Add( mMenuShowError );
            this.mMenu.Items.Add( mOpenUIConsole );

            string flowDirection = VisualDesignL10N.FlowDirection;
            // A non-empty FlowDirection resource decides the layout, and only an empty one falls
            // back to the UI culture. For example, "RightToLeft" matches regardless of case, while
            // "LeftToRight" leaves the menu at its default direction.
            if( string.IsNullOrEmpty( flowDirection ) )
            {
                if( CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft )
                {
                    this.mMenu.RightToLeft = RightToLeft.Yes;
                }
            }
            else
            {
                if( string.Compare( flowDirection, "RIGHTTOLEFT", StringComparison.CurrentCultureIgnoreCase ) == 0 )
                {
                    this.mMenu.RightToLeft = RightToLeft.Yes;
                }
            }

            this.mMenuTitle.Text = this.PlatformString;
            this.mMenuShowInfo.Text = StorageIconL10N.I_3_0_4;
            this.mMenuShowError.Text = StorageIconL10N.I_3_0_14;
            this.mMenuShowWarning.Text = StorageIconL10N.I_3_0_5;
            this.mOpenUIConsole.Text = StorageIconL10N.I_1_0_1;
            this.mMenuTitle.Font = new System.Drawing.Font( this.mMenuTitle.Font, System.Drawing.FontStyle.Bold );
            // With CheckOnClick, the check toggles before Click is raised, so the click handlers
            // read the new state.
            this.mMenuShowError.CheckOnClick = true;
            this.mMenuShowWarning.CheckOnClick = true;
            this.mMenuShowInfo.CheckOnClick = true;
            this.mMenuShowError.Checked = this.mSettings.ShowError;
            this.mMenuShowWarning.Checked = this.mSettings.ShowWarning;
            this.mMenuShowInfo.Checked = this.mSettings.ShowInfo;

            this.enableMenuPreferenceHandlers();
        }

        void disableMenuPreferenceHandlers()
        {
            // These detach and reattach calls bracket updatePreferences, so the check boxes are
            // refreshed with no click handlers attached.
            this.mMenuShowError.Click -= this.menuShowError_Click;
            this.mMenuShowWarning.Click -= this.menuShowWarning_Click;
            this.mMenuShowInfo.Click -= this.menuShowInfo_Click;
            this.mOpenUIConsole.Click -= this.openUIConsole_Click;
            this.mMenuCloseIcon.Click -= this.closeIcon_Click;
        }

        void enableMenuPreferenceHandlers()
        {
            this.mMenuShowError.Click += this.menuShowError_Click;
            this.mMenuShowWarning.Click += this.menuShowWarning_Click;
            this.mMenuShowInfo.Click += this.menuShowInfo_Click;
            this.mOpenUIConsole.Click += this.openUIConsole_Click;
            this.mMenuCloseIcon.Click += this.closeIcon_Click;
        }

        [SuppressMessage( "Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings" )]
        [EnvironmentPermissionAttribute( SecurityAction.Demand, Unrestricted = true )]
        [SuppressMessage( "Microsoft.Security", "CA2103:ReviewImperativeSecurity" )]
        void EventPublisherClientMessageEventHandler( object sender, MessageEventArgs e )
        {
            if( this.showErrorBalloon )
            {
                // The first relayed message tries to post a log-on balloon, and the factory may
                // return null, in which case nothing is posted.
                BalloonInfo balloonInfo = BalloonInfoFactory.GetLogOnBalloonInfo( e, this.PlatformString );
                if( balloonInfo != null )
                {
                    this.postBalloon( balloonInfo );
                }

                this.showErrorBalloon = false;
            }

            // OK messages post a balloon but leave the icon and tooltip unchanged. Only the other
            // branches update the icon.
            if( e.SystemEvent.SystemState == SystemStateType.OK )
            {
                this.postBalloon( BalloonInfoFactory.GetBalloonInfo( e, this.PlatformString ) );
            }
            else if( e.SystemEvent.SystemState == SystemStateType.RapidStorageConsoleLogon ||
                     e.SystemEvent.SystemState == SystemStateType.RapidStorageControlLogon )
            {
                BalloonInfo balloonInfo = BalloonInfoFactory.GetLogOnBalloonInfo( e, this.PlatformString );
            }
            else
            {
                // Any state not listed, including states outside the enum, falls back to the
                // no-service icon.
                switch( e.SystemEvent.SystemState )
                {
                    case SystemStateType.Error:     this.mIcon.Icon = mErrorIcon; break;
                    case SystemStateType.Warning:   this.mIcon.Icon = mWarningIcon; break;
                    case SystemStateType.Busy:      this.mIcon.Icon = mBusyIcon; break;
                    case SystemStateType.Normal:    this.mIcon.Icon = mNormalIcon; break;
                    default:                        this.mIcon.Icon = mNoServiceWarningIcon; break;
                }

                try
                {
                    this.mIcon.Text = BalloonInfoFactory.GetSystemEventStringFromType( e.SystemEvent, PlatformString );
                }
                catch( ArgumentException )
                {
                    // If the factory rejects the event with ArgumentException, the tooltip falls
                    // back to the platform name.
                    this.mIcon.Text = this.PlatformString;
                }
            }
        }

        void EventSink_UserSettingsChanged( object sender, IAStorUtil.Events.UserSettingsEventArgs e )
        {
            // Only notifications for the current Windows user refresh the menu. The thread
            // marshalling then matches ReloadSetting.
            if( e.User.Equals( WindowsIdentity.GetCurrent().Name ) )
            {
                try
                {
                    if( mMenu.InvokeRequired )
                    {
                        menuSettingCallback d = new menuSettingCallback( updatePreferences );
                        mMenu.Invoke( d );
                    }
                    else
                    {
                        updatePreferences();
                    }
                }
                catch( Exception ex )
                {
                    DebugLog.LogEvent( "StorageIcon.cs. EventSink_UserSettingsChanged:" + ex.Message );
                }
            }
        }

        void menuShowError_Click( object sender, EventArgs e )
        {
            // Each toggle is persisted at once through Write.
            this.mSettings.ShowError = this.mMenuShowError.Checked;
            this.mSettings.Write();
        }

        void menuShowInfo_Click( object sender, EventArgs e )
        {
            this.mSettings.ShowInfo = this.mMenuShowInfo.Checked;
            this.mSettings.Write();
        }

        void menuShowWarning_Click( object sender, EventArgs e )
        {
            this.mSettings.ShowWarning = this.mMenuShowWarning.Checked;
            this.mSettings.Write();
        }

        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
        [SuppressMessage( "Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Window will not dispose properly because if in background no way to step in via user action to do so. This should not be allowed to change" )]
        void openUIConsole_Click( object sender, EventArgs e )
        {
            try
            {
                // The UI is launched only when no window with the platform title can be brought
                // forward and no IAStorUI process exists. For example, a running IAStorUI without
                // a findable window gives a process count of 1, so no second copy is started.
                Process[] processes = Process.GetProcessesByName( "IAStorUI" );
                if( ( !WindowsHelpers.FindWindowAndSetToForeground( IAStorIcon.L10N.IAStorIcon.I_3_0_16 ) ) && ( processes.Length == 0 ) )
                {
                    // this sometimes throws Win Ex, we do not need to bubble this up, but still need to catch it
                    Process.Start( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, @"IAStorUI.exe" ) );
                }
            }
            catch( Exception ex )
            {
                DebugLog.LogEvent( "StorageIcon.cs. OpenUiConsole_Click:" + ex.Message );
            }
        }

        void postBalloon( BalloonInfo info )
        {
            // Each severity passes only when its own filter is on, and Success is grouped with
            // Info. For example, with ShowError off and ShowWarning on, an Error balloon matches
            // no branch and is dropped.
            if( this.mSettings.ShowError && info.Severity == IAStorUtil.EventSeverity.Error )
            {
                this.mBalloonQueue.Post( info );
            }
            else if( this.mSettings.ShowWarning && info.Severity == IAStorUtil.EventSeverity.Warning )
            {
                this.mBalloonQueue.Post( info );
            }
            else if( this.mSettings.ShowInfo &&
                     ( info.Severity == IAStorUtil.EventSeverity.Info || info.Severity == IAStorUtil.EventSeverity.Success ) )
            {
                this.mBalloonQueue.Post( info );
            }
        }

        void updatePreferences()
        {
            this.disableMenuPreferenceHandlers();

            // The settings are re-read rather than patched, so any value changed in the file
            // replaces the old one.
            mSettings = IAStorUtil.Preferences.TrayIconSettings.Create();
            if( mSettings != null )
            {
                this.mMenuShowError.Checked = mSettings.ShowError;
                this.mMenuShowWarning.Checked = mSettings.ShowWarning;
                this.mMenuShowInfo.Checked = mSettings.ShowInfo;

                if( !mSettings.ShowIcon )
                {
                    // Turning ShowIcon off through the settings calls Stop, which ends the
                    // application instead of only hiding the icon.
                    this.Stop();
                }
            }

            this.enableMenuPreferenceHandlers();
        }

        void watcher_Changed( object sender, FileSystemEventArgs e )
        {
            this.ReloadSetting();
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The watcher is released here and not in Dispose(bool), so the finalizer path never
            // touches it.
            this.fileWatcher?.Dispose();
            this.Dispose( true );
            GC.SuppressFinalize( this );
        }

        void Dispose( bool disposing )
        {
            // mDisposed makes repeat calls do nothing. When called from the finalizer (disposing
            // is false), only the flag is set and no managed objects are touched.
            if( !this.mDisposed )
            {
                if( disposing )
                {
                    this.mMenu.Dispose();
                    this.mMenuTitle.Dispose();
                    this.mMenuSeparator.Dispose();
                    this.mMenuShowError.Dispose();
                    this.mMenuShowInfo.Dispose();
                    this.mOpenUIConsole.Dispose();
                    this.mMenuCloseIcon.Dispose();
                    this.mIcon.Dispose();
                    this.mMenuShowWarning.Dispose();
                    this.manager.Stop();
                }

                this.mDisposed = true;
            }
        }
        #endregion
    }
}
