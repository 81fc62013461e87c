/*
 * Entry point of the tray process. SelfStartup runs first: when the process is not an
 * administrator it launches an elevated copy and exits, and when it is elevated it makes sure a
 * SCHTASKS logon task named IAStorIcon points at this executable, recreating the task from an XML
 * definition when it does not. Main then sets the culture, starts the StorageIcon, and wires its
 * Stop to application exit and session ending and its Start to session switch. Finally it runs a
 * message loop that has no main form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IAStorIcon.L10N;
using IAStorCommon;
using IAStorDataMgr;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using IAStorUtil;
using Windows.Storage;
using System.Threading.Tasks;
using System.Security.Principal;
using System.Runtime.CompilerServices;

namespace IAStorIcon
{
    class Program
    {
        /// <summary>
        /// Shared by the static event handlers. It is assigned in Main before any of those handlers
        /// are registered.
        /// </summary>
        static StorageIcon storeIcon;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Runs before any UI is created, because a non-administrator process ends inside this
            // call through Environment.Exit(0).
            SelfStartup();

            L10NUtil.SetCulture();
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(domain_UnhandledException);
            storeIcon = new StorageIcon();
            storeIcon.Start();
            Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
            Microsoft.Win32.SystemEvents.SessionEnding += new Microsoft.Win32.SessionEndingEventHandler(SystemEvents_SessionEnding);
            Microsoft.Win32.SystemEvents.SessionSwitch += new Microsoft.Win32.SessionSwitchEventHandler(SystemEvents_SessionSwitch);
            // Runs with no form until Application.Exit is called, and that call raises
            // ApplicationExit, which stops the icon.
            Application.Run();
        }

        private static void SelfStartup()
        {
            bool isUWP = WindowsHelpers.IsRunningAsUwp();
            // The UWP path keeps %localappdata% unexpanded. The same literal string goes into the
            // task's Command and is matched against the SCHTASKS output below.
            string executablePath = isUWP ? @"%localappdata%\Microsoft\WindowsApps\IAStorIcon.exe" : Assembly.GetEntryAssembly().Location;

            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            // Without administrator rights, a copy is started with the "runas" verb. If the start
            // fails, for example because elevation is declined, the exception is caught, and this
            // process exits in every case.
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                ProcessStartInfo elevatedStartInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    WorkingDirectory = Environment.CurrentDirectory,
                    FileName = executablePath,
                    Verb = "runas"
                };
                try
                {
                    Process.Start(elevatedStartInfo);
                }
                catch
                {
                    Application.Exit();
                }
                // the elevated copy, if the user allowed it, runs in place of this one
                Environment.Exit(0);
            }
            else
            {
                // Queries the existing IAStorIcon task in verbose list form. Its standard output
                // is redirected so it can be searched for the executable path.
                Process query = Process.Start(new ProcessStartInfo
                {
                    FileName = "SCHTASKS",
                    Arguments = @"/QUERY /FO LIST /TN IAStorIcon /V",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                });

                using (query)
                {
                    // {0} sets the task priority to 4 and {1} sets the quoted executable path. The
                    // task runs at logon at the highest available run level, with no time limit
                    // (PT0S), and restarts up to 10 times at one-minute intervals (PT1M).
                    string taskContent = String.Format(
                        @"<?xml version=""1.0"" encoding=""UTF-16""?>
<Task version=""1.2"" xmlns=""http://schemas.microsoft.com/windows/2004/02/mit/task"">
  <RegistrationInfo>
    <Author>Example Vendor</Author>
    <URI>\IAStorIcon</URI>
  </RegistrationInfo>
  <Triggers>
    <LogonTrigger>
      <Enabled>true</Enabled>
    </LogonTrigger>
  </Triggers>
  <Principals>
    <Principal id=""Author"">
      <GroupId>S-1-5-32-544</GroupId>
      <RunLevel>HighestAvailable</RunLevel>
    </Principal>
  </Principals>
  <Settings>
    <MultipleInstancesPolicy>Parallel</MultipleInstancesPolicy>
    <DisallowStartIfOnBatteries>false</DisallowStartIfOnBatteries>
    <StopIfGoingOnBatteries>false</StopIfGoingOnBatteries>
    <AllowHardTerminate>true</AllowHardTerminate>
    <StartWhenAvailable>false</StartWhenAvailable>
    <RunOnlyIfNetworkAvailable>false</RunOnlyIfNetworkAvailable>
    <IdleSettings>
      <StopOnIdleEnd>false</StopOnIdleEnd>
      <RestartOnIdle>false</RestartOnIdle>
    </IdleSettings>
    <AllowStartOnDemand>true</AllowStartOnDemand>
    <Enabled>true</Enabled>
    <Hidden>false</Hidden>
    <RunOnlyIfIdle>false</RunOnlyIfIdle>
    <WakeToRun>false</WakeToRun>
    <ExecutionTimeLimit>PT0S</ExecutionTimeLimit>
    <Priority>{0}</Priority>
    <RestartOnFailure>
      <Interval>PT1M</Interval>
      <Count>10</Count>
    </RestartOnFailure>
  </Settings>
  <Actions Context=""Author"">
    <Exec>
      <Command>""{1}""</Command>
    </Exec>
  </Actions>
</Task>", 4, executablePath);

                    if (query != null)
                    {
                        using (StreamReader sr = query.StandardOutput)
                        {
                            string str = sr.ReadToEnd();
                            // A task that already mentions this executable path is left as it is.
                            // A task that only mentions the name IAStorIcon is deleted, and the
                            // deletion is awaited so it finishes before the new task is created.
                            if (str.Contains(executablePath))
                                return;
                            else if (str.Contains(@"IAStorIcon"))
                            {
                                Process deleteTaskProcess = Process.Start(new ProcessStartInfo
                                {
                                    FileName = "SCHTASKS",
                                    Arguments = @"/DELETE /TN IAStorIcon /F",
                                    WindowStyle = ProcessWindowStyle.Hidden,
                                    CreateNoWindow = true,
                                    RedirectStandardOutput = false,
                                    UseShellExecute = false,
                                });

                                if (deleteTaskProcess != null)
                                    using (deleteTaskProcess)
                                        deleteTaskProcess.WaitForExit();
                            }

                            String xmlPath;
                            if (isUWP)
                            {
                                // Blocks on the asynchronous WinRT write until the file exists in
                                // the package's local cache folder.
                                xmlPath = WriteTaskFile(taskContent).Result;
                            }
                            else
                            {
                                // Outside UWP the XML file is written next to the executable. If
                                // an existing copy cannot be deleted, the method returns without
                                // creating the task.
                                xmlPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "IAStorIcon.xml");
                                if (File.Exists(xmlPath))
                                {
                                    try
                                    {
                                        File.Delete(xmlPath);
                                    }
                                    catch (Exception)
                                    {
                                        return;
                                    }
                                }
                                // Encoding.Unicode writes UTF-16 with a byte-order mark, which
                                // matches the encoding declared in the XML header.
                                using (StreamWriter writer = new StreamWriter(xmlPath, false, System.Text.Encoding.Unicode))
                                {
                                    writer.Write(taskContent);
                                }
                            }

                            try
                            {
                                //setting up the new task
                                Process create = Process.Start(new ProcessStartInfo
                                {
                                    FileName = "SCHTASKS",
                                    Arguments = String.Format(@"/CREATE /TN IAStorIcon /XML ""{0}"" /F", xmlPath),
                                    WindowStyle = ProcessWindowStyle.Hidden,
                                    CreateNoWindow = true,
                                    RedirectStandardOutput = true,
                                    UseShellExecute = false,
                                    RedirectStandardError = true
                                });

                                // This return still runs the finally block, so the temporary XML
                                // file is removed even when SCHTASKS could not be started.
                                if (create == null)
                                    return;
                                else
                                    using (create)
                                        create.WaitForExit();

                            }
                            finally
                            {
                                // Only the file next to the executable is deleted, and failures to
                                // delete it are ignored. The UWP cache file stays in place and is
                                // replaced on the next run.
                                if (!isUWP)
                                {
                                    try
                                    {
                                        File.Delete(xmlPath);
                                    }
                                    catch (Exception)
                                    { }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ReplaceExisting overwrites the previous run's file. The returned full path is passed to
        /// SCHTASKS /XML, and the UTF-16 LE encoding matches the XML header.
        /// </summary>
        private async static Task<string> WriteTaskFile(String taskContent)
        {
            StorageFile file = await ApplicationData.Current.LocalCacheFolder.CreateFileAsync(@"IAStorIcon.xml", CreationCollisionOption.ReplaceExisting);
            await FileIO.WriteTextAsync(file, taskContent, Windows.Storage.Streams.UnicodeEncoding.Utf16LE);
            return file.Path;
        }

        /// <summary>
        /// Every session switch, whatever its reason, calls Start again on the same StorageIcon
        /// instance.
        /// </summary>
        static void SystemEvents_SessionSwitch(object sender, EventArgs e)
        {
            storeIcon.Start();
        }

        static void Application_ApplicationExit(object sender, EventArgs e)
        {
            storeIcon.Stop();
        }

        /// <summary>
        /// Stop is reached both from session ending and from ApplicationExit.
        /// </summary>
        static void SystemEvents_SessionEnding(object sender, Microsoft.Win32.SessionEndingEventArgs e)
        {
            storeIcon.Stop();
        }

        static void domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }
    }
}
