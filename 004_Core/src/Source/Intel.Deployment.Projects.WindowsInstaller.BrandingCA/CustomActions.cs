using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Intel.Tools.DeviceManager;
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;
using Microsoft.Deployment.WindowsInstaller;

namespace Intel.Deployment.Branding
{
    /// <summary>
    /// This is the new CA class that branding refactor hopes to draw
    /// a line in the sand between IIF and not-IIF.
    /// </summary>
    public partial class CustomActions
    {
        #region Pattern String Types

        /// <summary>
        /// Each action logs ActionBegin first and then exactly one of ActionFail or ActionComplete,
        /// which lets its log lines be paired.
        /// </summary>
        const string ActionBegin = @"----------> Action Begin";
        const string ActionComplete = @"----------> Action Complete";
        const string ActionFail = @"----------> Action Fail";

        const string Prefix_SetTargetPath = @" ** SetTargetPath ** ";
        const string Prefix_PrepareInstall = @" ** PrepareInstall ** ";
        const string Prefix_InstallDrivers = @" ** InstallDrivers ** ";
        const string Prefix_InstallDeviceBrandings = @" ** InstallDeviceBrandings ** ";
        const string Prefix_LogInstallFailures = @" ** LogInstallFailures ** ";

        /// <summary>
        /// MsiDb.exe is matched case-insensitively against the Name column of the Binary table; its
        /// stream is read from the Data column.
        /// </summary>
        const string id_MsiDbexe = "MsiDb.exe";
        const string id_NameColumn = "Name";
        const string id_DataColumn = "Data";

        const string cad_TemporaryFolder = "TemporaryFolder";
        const string cad_MsiDBexe = "MsiDBexe";
        const string cad_DATABASE = "DATABASE";
        const string cad_OriginalDatabase = "OriginalDatabase";


        const string msi_DevicesToBrand = "DEVICESTOBRAND";
        #endregion

        #region SetTargetPath()
        /// <summary>
        /// Defers to Properties.SetTargetPathIfSpecified() which updates the MSI database instance's TARGETDIR attribute
        /// prior to InstallFiles. The MSI interalls perform a custom action ResolveSource, which 
        /// uses TARGETDIR to run the file search, using the Directory and File tables in the MSI
        /// database. Thus, it is necessary to update TARGETDIR if there is a need to point
        /// to some other folder, however, this folder must be determined at runtime. Condition
        /// the execution of this action using a control property that is appropriate for your
        /// branding tool configuration.
        /// 
        /// Properties.SetTargetPathIfSpecified() also modifies the File table FILENAME attribute if it discovers
        /// that the file paths stored in the Media table are longer than 260 characters. The
        /// MSI file table supports only 8.3 FILENAME values saved as a single string,
        /// delimited by a vertical line '|'. No effort is made to preserve the file names,
        /// and new 8.3 dummy values are saved.
        /// 
        /// The incidentally updated contents of the Media and the File table are guaranteed
        /// to be correct only for use at Install time, and care must be taken not to call
        /// this action if you are going to try to save the MSI database the current instance
        /// refers to. In other words, maintenance mode operations such as CostInitialize,
        /// ResolveSource, and RemoveFiles will be configured to run after InstallFinalize,
        /// after the installed Product Code property has been saved to the MSI database and
        /// the instance is about to be destroyed anyways. CostInitialize is a special case,
        /// and should be scheduled after the new Product Code property is inserted as well.
        /// It's ok to leave the MSI database instance in an inconsistent state after running
        /// CostInitialize, because the instance is destroyed after the action completes, and
        /// InstallValidate does not run in the same session [aka a different MSI database
        /// instance] as this action.
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        [CustomAction]
        public static ActionResult SetTargetPath(Session session)
        {
            // Logging is set up first so every later line carries this action's prefix.
            Log.Initialize(session.Log, Prefix_SetTargetPath, true);
            var properties = new Intel.Deployment.Branding.Properties(session);
            try
            {
                Log.WriteLine(ActionBegin);
                properties.SetTargetPathIfSpecified();
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                Log.WriteLine(ActionFail);
                return ActionResult.Failure;
            }

            Log.WriteLine(ActionComplete);
            return ActionResult.Success;
        }
        #endregion

        #region PrepareInstall()
        [CustomAction]
        public static ActionResult PrepareInstall(Session session)
        {
            Log.Initialize(session.Log, Prefix_PrepareInstall, true);
            // The instance is not kept; later steps read Properties.Current.
            new Properties(session);

            try
            {
                Log.WriteLine(ActionBegin);
                CustomActionData deviceBrandingCAD;
                CustomActionData driverCAD;
                // Both custom action data sets are built while the device list is alive. They are
                // plain key/value data and outlive its disposal.
                using (var deviceList = Device.GetList())
                {
                    Log.WriteLine("Device list acquired.");
                    // Materialized once so the same list can be split, extended and have component
                    // states set.
                    var allBrandings = DeviceBranding.GetAllBrandings(session, deviceList).ToList();
                    Log.WriteLine("Device branding list acquired.");
                    // Foreach DeviceBranding with matching device, write to CAD
                    var willInstallDeviceBrandings = GetDeviceBrandingsThatWillInstall(session, allBrandings, deviceList);
                    // This must run before VerifyDeviceBrandings, SetComponentRequestStates and
                    // ToCustomActionData. It can append brandings to willInstallDeviceBrandings
                    // for devices found through INF hardware IDs, and those extra brandings must
                    // also be verified, set to Local and passed to InstallDeviceBrandings.
                    driverCAD                      = GetDriverCustomActionData(session, deviceList, allBrandings, willInstallDeviceBrandings);
                    // Throws on the first branding that has no present device, which fails
                    // PrepareInstall.
                    VerifyDeviceBrandings(willInstallDeviceBrandings, deviceList);
                    SetComponentRequestStates(session, allBrandings, willInstallDeviceBrandings);
                    deviceBrandingCAD              = willInstallDeviceBrandings.ToCustomActionData();
                }
                // Only the driver data receives the switches. It must be complete before
                // ScheduleDeferredCustomActions hands both data sets to the deferred actions.
                AddIIFMsiSwitchesToCAD(session, driverCAD);
                ScheduleDeferredCustomActions(session, driverCAD, deviceBrandingCAD);
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                Log.WriteLine(ActionFail);
                return ActionResult.Failure;
            }
            Log.WriteLine(ActionComplete);
            return ActionResult.Success;
        }

        private static void AddIIFMsiSwitchesToCAD(Session session, params CustomActionData[] customActionDatas)
        {
            // An unset property reads as an empty string, which is then stored as is.
            var iifMsiSwitches = session["IIF_MSI_SWITCHES"];
            foreach(var cad in customActionDatas)
            {
                cad["IIF_MSI_SWITCHES"] = iifMsiSwitches;
            }
        }

        private static void ScheduleDeferredCustomActions(Session session, CustomActionData infInstallCAD, CustomActionData dbInstallCAD)
        {
            // Only keys made of the prefix plus digits are counted. "HardwareIDInfFile3" does not
            // match ^HardwareID\d+$ because "InfFile" is not digits. In Overall mode no HardwareID
            // keys exist, so hardwareIDCount is 0 even when INFs will be installed.
            int infFilesCount   = (from kvp in infInstallCAD where Regex.IsMatch(kvp.Key, @"^InfFile\d+$")      select kvp).Count();
            int hardwareIDCount = (from kvp in infInstallCAD where Regex.IsMatch(kvp.Key, @"^HardwareID\d+$")    select kvp).Count();
            Log.WriteLine(@"Removing yellow bangs on {0} devices from {1} inf files.", hardwareIDCount, infFilesCount);
            // Install Drivers
            if (Properties.Current.InstallDrivers)
            {
                // The temporary folder exists only when InstallDrivers is on. If no InfFile keys
                // were produced, InstallDrivers is not scheduled to delete the folder, so it is
                // deleted here instead.
                if (infFilesCount > 0)
                {
                    Log.WriteLine(@"Scheduling custom action: InstallDrivers");
                    session.DoAction(
                        "InstallDrivers", infInstallCAD);
                }
                else // InstallDrivers, which cleans up the temporary folder, does not run
                {
                    DeleteTemporaryFolder(infInstallCAD);
                }
            }
            else // /nodrv hides the /overall driver behavior
            {
                Log.WriteLine(@"'Nodrv' mode engaged, skipping yellow bang removal.");
            }
            // Install Device Brandings
            Log.WriteLine(@"Device branding strings to install: {0}", dbInstallCAD.Count);
            // With no branding strings there is nothing to brand, so the action is not scheduled.
            if (dbInstallCAD.Count > 0)
            {
                Log.WriteLine(@"Scheduling custom action: InstallDeviceBrandings");
                session.DoAction(
                    "InstallDeviceBrandings", dbInstallCAD);
            }
            // Log Failures to MSI log so that IWEB can display failure screens
            Log.WriteLine(@"Scheduling custom action: LogInstallFailures");
            // Always scheduled, with no data, after the two actions above, so it reports device
            // state once they have run.
            session.DoAction(
                "LogInstallFailures");

        }

        private static void SetComponentRequestStates(Session session, List<DeviceBranding> allBrandings, List<DeviceBranding> willInstall)
        {
            // Set all DeviceBrandings to Absent, else we'll possibly have actions cut short because data referenced is not found
            allBrandings.ForEach(db => db.ComponentInfo.RequestState = InstallState.Absent);
            // willInstall is a subset of allBrandings and is applied second, so its brandings end
            // up Local and all others Absent.
            willInstall .ForEach(db => db.ComponentInfo.RequestState =
                InstallState.Local
                );
        }

        private static List<DeviceBranding> GetDeviceBrandingsThatWillInstall(Session session, List<DeviceBranding> allBrandings, DeviceList deviceList)
        {
            var properties = new Properties(session);
            var willInstall = new List<DeviceBranding>();

            Log.WriteLine(@"Setting all component request states to the same as their current state.");
            // cmpDB_ components start from their current state, a no-change baseline that
            // SetComponentRequestStates later overrides for the brandings it knows about.
            foreach(var component in session.Components)
            {
                if (component.Name.StartsWith(@"cmpDB_", StringComparison.InvariantCultureIgnoreCase))
                {
                    component.RequestState = component.CurrentState;
                }
            }
            List<DeviceBranding> partitioned, noMatch, failedFilter, passedFilter;
            // Split sends items for which the predicate is true to the first out list. Only
            // brandings that match a present device reach the filter, and IsFiltered true means
            // the branding failed the filter.
            allBrandings.Split(db => db.HasDeviceMatch(deviceList), out partitioned, out noMatch);
            partitioned.Split(db => db.IsFiltered(deviceList), out failedFilter, out passedFilter);

            if (partitioned.Count > 0)
            {
                Log.WriteLine(@"<DeviceBranding /> elements that matched hardware. Count = " + partitioned.Count);
                foreach (var db in partitioned)
                    Log.WriteLine(db.HardwareDescriptionString);
            }
            if (noMatch.Count > 0)
            {
                Log.WriteLine(@"<DeviceBranding /> elements that do not match hardware. Count = " + noMatch.Count);
                foreach (var db in noMatch)
                    Log.WriteLine(db.HardwareDescriptionString);
            }
            if (passedFilter.Count > 0)
            {
                Log.WriteLine(@"<DeviceBranding /> elements that passed the filter. Count = " + passedFilter.Count);
                foreach (var db in passedFilter)
                {
                    Log.WriteLine(db.HardwareDescriptionString);
                    willInstall.Add(db);
                }
            }
            else
                Log.WriteLine(@"No <DeviceBranding /> elements were found that passed the filter.");
            if (failedFilter.Count > 0)
            {
                Log.WriteLine(@"<DeviceBranding /> elements that matched hardware, but failed the filter. Count = " + failedFilter.Count);
                if (properties.Overall) Log.WriteLine(@"'Overall' mode engaged, marking devices for install anyway.");
                foreach (DeviceBranding t in failedFilter)
                {
                    Log.WriteLine(t.HardwareDescriptionString);
                    // In Overall mode brandings that matched hardware but failed the filter are
                    // installed too. Brandings with no device match are never returned.
                    if (properties.Overall) willInstall.Add(t);
                }
            }
            else
                Log.WriteLine(@"No <DeviceBranding /> elements were found that failed the filter.");
            return willInstall;
        }

        private static void VerifyDeviceBrandings(List<DeviceBranding> dbList, DeviceList deviceList)
        {
            Log.WriteLine(@"Verifying device brandings");
            foreach (DeviceBranding db in dbList)
            {
                var device = db.GetDeviceMatch(deviceList);
                #region sanity check logging
                if (device != null)
                {
                    Log.WriteLine(@"Device found: '{0}'", device.Description);
                    Log.WriteLine(@"          ==> " + db.HardwareDescriptionString);
                }
                else
                {
                    throw new Exception("The device could not be found: " + db.HardwareDescriptionString);
                }
                #endregion
            }
        }

        /// <summary>
        /// Builds the data for InstallDrivers. Outside Overall mode an INF whose hardware ID
        /// matches a yellow-banged device gives InfFile0=a.inf, HardwareID0=&lt;id&gt; and
        /// HardwareIDInfFile0=InfFile0. The InfFile counter advances for every INF scanned, so an
        /// unmatched INF leaves a gap, for example InfFile0 and then InfFile2. In Overall mode
        /// every INF gets an InfFile key and no HardwareID keys are written.
        /// </summary>
        private static CustomActionData GetDriverCustomActionData(Session session, DeviceList deviceList, List<DeviceBranding> allBrandings, List<DeviceBranding> willInstall)
        {
            Device device;

            // Outside Overall mode only devices that currently show a yellow bang are mapped to
            // INFs.
            var devicesWithConfigFlags = deviceList.Where(dev => dev.IsYellowBangPresent).ToList();
            int infFilesCount   = 0;
            int hardwareIDCount = 0;
            var hardwareIDMappings = new CustomActionData();

            // When driver install is off, the result is empty: no INF keys and no TemporaryFolder
            // key.
            if (Intel.Deployment.Branding.Properties.Current.InstallDrivers)
            {
                // get the temp dir
                var temporaryFolder = Path.Combine(Path.GetTempPath(), session["ProductCode"]);
                temporaryFolder = CreateTemporaryFolder(temporaryFolder);   //cleaned up in InstallDrivers, or where it is not scheduled
                // extract msiDBexe from session
                var msiDBexe = ExtractMsiDBexe(session, temporaryFolder);   // needed for extracting driver branding

                // extract drivers from msiDBexe
                var driverSource = Properties.Current.HasDriverSource ?
                    Properties.Current.DriverSource :
                    ExtractDrivers(session, temporaryFolder, msiDBexe);

                // Only INFs directly in the driver source folder are considered, not subfolders.
                var allInfFilesNotAlreadyInstalled = Directory.GetFiles(driverSource, "*.inf", SearchOption.TopDirectoryOnly);
                var devicesMissingFromBrandingTableErrors = new List<string>();
                // The key is added before any INF is processed, so it is present whenever
                // InstallDrivers is on, which DeleteTemporaryFolder depends on.
                hardwareIDMappings.Add(CustomActions.cad_TemporaryFolder, temporaryFolder);
                foreach (KeyValuePair<string, List<string>> kvp in InfInfo.GetHardwareIDMap(allInfFilesNotAlreadyInstalled))
                {
                    var infFile     = kvp.Key;
                    var hidFromInfs = kvp.Value;
                    var infFiles    = "InfFile" + infFilesCount++;
                    // OVERALL
                    if (Properties.Current.Overall)
                    {
                        hardwareIDMappings[infFiles] = infFile;
                        foreach (string hwIDFromInf in hidFromInfs)
                        {
                            // In Overall mode any present device is matched, yellow-banged or not,
                            // and only the first match per hardware ID is used.
                            if ((device = deviceList.FirstOrDefault(dev => dev.MatchesHardwareID(hwIDFromInf))) != null)
                            {
                                TryAddDeviceToWillInstall(allBrandings, willInstall, device, devicesMissingFromBrandingTableErrors, infFile, hwIDFromInf);
                            }
                        }
                        continue;
                    }
                    foreach (string hwIDFromInf in hidFromInfs)
                    {
                        if ((device = devicesWithConfigFlags.FirstOrDefault(dev => dev.MatchesHardwareID(hwIDFromInf))) != null)
                        {
                            // Infs are written with a cad index, eg Hardwareid001
                            hardwareIDMappings[infFiles] = infFile;
                            // hardwareIDCount is incremented only on the next line, so HardwareIDN
                            // and HardwareIDInfFileN always share the same N.
                            hardwareIDMappings[@"HardwareID" + hardwareIDCount] = hwIDFromInf;
                            // each hardware ID maps from its index entry to its inf file index
                            hardwareIDMappings[@"HardwareIDInfFile" + hardwareIDCount++] = infFiles;

                            TryAddDeviceToWillInstall(allBrandings, willInstall, device, devicesMissingFromBrandingTableErrors, infFile, hwIDFromInf);
                        }
                    }
                }

                // Give the crash-and-burn behavior of the old CA some middle ground: hardware ids may exist for INF branding strings
                // that were never applied in the autogenerated branding MSI. This situation
                // can be avoided by disabling the create device branding string files option in 
                // IIF webservice, but rather than crashing the installation catastrophically,
                // log the failed devices to the error log during cleanup mode so that they may
                // be followed up on and fixed in the webservice for future releases.
                if (devicesMissingFromBrandingTableErrors.Count > 0)
                {
                    var controlLine = @" !!! Error: Device is yellow-banged and included in INF file, but is missing from DeviceBranding table in MSI.";
                    var updateLine  = @" !!! Error: If you are performing this installation on devices without official branding strings, obtained post-Beta, make sure you are using an NDA-configured build of Chipset.";

                    Log.WriteException(@"{0} Count: {1}", controlLine, devicesMissingFromBrandingTableErrors.Count);
                    Log.WriteException(updateLine);
                    devicesMissingFromBrandingTableErrors.ForEach(error => Log.WriteException(error));
                    session.Message(InstallMessage.Error, new Record("IIF_CustomActionError", 20010));
                    throw new Exception(controlLine);
                }
            }

            return hardwareIDMappings;

        }

        /// <summary>
        /// A device already covered by a branding in willInstall is skipped, so no branding is
        /// added twice. Only the first branding in allBrandings that matches the device is used.
        /// </summary>
        private static void TryAddDeviceToWillInstall(List<DeviceBranding> allBrandings, List<DeviceBranding> willInstall, Device device, List<string> devicesMissingFromBrandingTableErrors, string infFile, string hwIDFromInf)
        {
            DeviceBranding db;
            if (!willInstall.Any(db2 => db2.MatchesDevice(device)))
            {
                if ((db = allBrandings.FirstOrDefault(db2 => db2.MatchesDevice(device))) == null)
                {
                    //!!! WARNING !!!
                    // This behavior was changed from old branding scheme, which allowed
                    // mismatched hw ID counts between the MSI database and the INF file.
                    // Log errors about the yellow banged hw ids found in infs that do not
                    // have corresponding hw branding strings in the database, and treat
                    // such hw ids as dangling, error-causing parameters.
                    devicesMissingFromBrandingTableErrors.Add(
                        string.Format("'{0}' => '{1}' '{2}'",
                            infFile,
                            hwIDFromInf,
                            device.Description
                        ));
                }
                else
                {
                    willInstall.Add(db);
                }
            }
        }

        private static string ExtractMsiDBexe(Session session, string temporaryFolder)
        {
            var binariesFolder = GetBinariesFolder(temporaryFolder);
            var database = GetDatabaseLocation_Immediate(session);
            // Scans every row of the Binary table and extracts the first whose Name equals
            // MsiDb.exe ignoring case. GetDatabaseLocation_Immediate throws first if no database
            // file can be found.
            using (var view = session.Database.OpenView(session.Database.Tables["Binary"].SqlSelectString))
            {
                view.Execute();
                Record record;
                while ((record = view.Fetch()) != null)
                {
                    var name = record[CustomActions.id_NameColumn] as string;
                    if (name.Equals(CustomActions.id_MsiDbexe, StringComparison.InvariantCultureIgnoreCase))
                    {
                        var fileName = Path.Combine(binariesFolder, name);
                        try
                        {
                            record.GetStream(CustomActions.id_DataColumn, fileName);
                            
                            Log.WriteLine("Successfully extracted '{0}' to '{1}'", name, fileName);
                            return fileName;
                        }
                        catch
                        {
                            Log.WriteLine("Extracting 7-zip binary failed: " + fileName);
                            throw;
                        }
                    }
                    record.Dispose();
                }
            }
            // Reached only when no Binary row is named MsiDb.exe.
            throw new Exception("MsiDB.exe record not found in Binary table of database.");
        }
        #endregion

        #region InstallDrivers()
        [CustomAction]
        public static ActionResult InstallDrivers(Session session)
        {
            Log.Initialize(session.Log, Prefix_InstallDrivers, true);
            // A deferred action can read only CustomActionData, not session properties, so
            // Properties is built from it.
            var properties = new Properties(session.CustomActionData);

            try
            {
                Log.WriteLine(ActionBegin);

                var index           = 0;
                const string infFilePattern = @"^InfFile(\d+)$";
                const string hardwareIDInfFilePattern = @"^HardwareIDInfFile(\d+)$";
                string driverStorePath = null;
                bool rebootRequired = false;
                bool systemRebootRequired = false;
                var customActionData = session.CustomActionData;
                var hardwareIDs      = new Dictionary<string, string>();

                #region ProcessCustomActionData
                if (properties.Overall)
                {
                    // In Overall mode the dictionary keys are just sequence numbers "0", "1", and
                    // so on, not hardware IDs. The driver is installed by INF alone.
                    foreach (var key in customActionData.Keys)
                    {
                        if (Regex.IsMatch(key, infFilePattern))
                        {
                            hardwareIDs.Add(index++.ToString(), customActionData[key]);
                        }
                    }
                }
                else
                {
                    foreach (var key in customActionData.Keys)
                    {
                        if (Regex.IsMatch(key, hardwareIDInfFilePattern))
                        {
                            // Match @"^HardwareIDInfFile(\d+)$"
                            // Grab the integer and use it to select the same index
                            // number for the key in @"^HardwareID(\d+)$".
                            index = int.Parse(Regex.Match(key, hardwareIDInfFilePattern).Groups[1].Value);
                            // Whitespace is removed and the ID is uppercased, so IDs that differ
                            // only in case or spacing collapse to one dictionary key. Only the
                            // first such key is kept; later ones are logged as repeated.
                            var hwID = Regex.Replace(customActionData[@"HardwareID" + index], @"\s", "").ToUpperInvariant();
                            // This is a two-step lookup. The HardwareIDInfFileN value is an
                            // InfFile key such as "InfFile5", and that key's value is the INF
                            // path.
                            var inf  = customActionData[customActionData[key]];

                            if (!hardwareIDs.ContainsKey(hwID))
                            {
                                hardwareIDs.Add(hwID, inf);
                            }
                            else
                            {
                                Log.WriteLine(@" !!! Hardware ID repeated: " + hwID);
                            }
                        }
                    }
                }
                #endregion

                foreach (KeyValuePair<string, string> hardwareID_Inf in hardwareIDs)
                {
                    var infHardwareID = hardwareID_Inf.Key;
                    var inf           = hardwareID_Inf.Value;
                    // A failure for one driver is logged and the loop moves on. It never fails the
                    // action.
                    try
                    {
                        if (properties.Overall) // determines whether IIF passes in /overall (beta)
                        {
                            Log.WriteLine(@"Installing driver: '{0}'", inf);
                            Driver.Install(inf, out rebootRequired, out driverStorePath);
                        }
                        else
                        {
                            Log.WriteLine(@"Installing driver to device: '{0}' '{1}'", infHardwareID, inf);
                            Driver.Install(infHardwareID, inf, out rebootRequired, out driverStorePath);
                        }

                        // The flag accumulates across drivers, so a later driver that needs no
                        // reboot does not clear an earlier request.
                        systemRebootRequired = rebootRequired || systemRebootRequired;
                        Log.WriteLine(@"Driver store path: " + driverStorePath);
                        Log.WriteLine(@"  Reboot required: " + rebootRequired);
                    }
                    catch (System.Runtime.InteropServices.SEHException ex)
                    // default 32bit/64bit MSIEXEC handler will silently abort the package
                    // installtion; the Catch statement allows the rest of the CA to succeed
                    // and register this error in the log as a new installation error
                    // message (IIF should apply a new "Some Drivers didn't install" string).
                    {
                        Log.WriteLine("SEHException occurred.");
                        Log.WriteLine("ErrorCode: " + ex.ErrorCode);
                        Log.WriteLine("CanResume: " + ex.CanResume());
                        Log.WriteException(ex);
                    }
                    catch (Exception e)
                    {
                        Log.WriteException(e);
                    }
                }
                // Runs after every INF has been attempted, including failed ones. It needs the
                // TemporaryFolder key that GetDriverCustomActionData writes whenever
                // InstallDrivers is on, and an error while deleting fails the action.
                DeleteTemporaryFolder(customActionData);
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                Log.WriteLine(ActionFail);
                return ActionResult.Failure;
            }
            Log.WriteLine(ActionComplete);
            return ActionResult.Success;
        }
        #endregion

        #region InstallDeviceBrandings()
        [CustomAction]
        public static ActionResult InstallDeviceBrandings(Session session)
        {
            Log.Initialize(session.Log, Prefix_InstallDeviceBrandings, true);
            const string id_Succeeded = @"Branding device completed successfully:";
            const string id_Failed    = @"Branding device failed:";
            // "Branding device completed successfully:" is 39 characters and "Branding device
            // failed:" is 23. The format becomes {0,-39} {1}="{2}", so results line up in the log.
            int    length_Longest = Math.Max(id_Succeeded.Length, id_Failed.Length);
            string id_format      = @"{0,-" + length_Longest + @"} {1}=""{2}""";
            try
            {
                Log.WriteLine(ActionBegin);
                var hardwareID = default(HardwareID);
                var descriptions = session.CustomActionData.ToDescriptionDictionary();
                using (DeviceList deviceList = Device.GetList())
                foreach (var kvp in descriptions)
                {
                    // A null key is parsed as an empty string rather than passed as null.
                    hardwareID = HardwareID.Parse(kvp.Key ?? string.Empty);
                    string description = kvp.Value ?? string.Empty;
                    string id_KVP = string.Format(@"{0}=""{1}""", hardwareID, description);
                    // Every present device with this hardware ID is branded. If none match,
                    // nothing is logged for that ID.
                    foreach (var device in deviceList.Where(dev =>dev.MatchesHardwareID(hardwareID)))
                    {
                        try
                        {
                            if (device == null)
                            {
                                throw new Exception(@"Device could not be found: " + id_KVP);
                            }
                            else
                            {
                                device.Description = description;
                                // #668929 - Hardware Description may fill with non-branding branding strings
                                Log.WriteLine(id_format, id_Succeeded, hardwareID, description);
                                // Move on to target the next device matching the hardware ID.
                                // The inner loop may lead to branding multiple devices with
                                // the same hardware ID.
                            }
                        }
                        catch (Exception e)
                        {
                            Log.WriteLine(id_format, id_Failed   , hardwareID, description);
                            Log.WriteException(e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                Log.WriteLine(ActionFail);
                return ActionResult.Failure;
            }
            Log.WriteLine(ActionComplete);
            return ActionResult.Success;
        }
        #endregion

        #region LogInstallFailures()
        [CustomAction]
        public static ActionResult LogInstallFailures(Session session)
        {
            Log.Initialize(session.Log, Prefix_LogInstallFailures, true);
            const string intelDevice = @"Intel Device";
            const string format1 = @"'{0}' Description: '{1}'";
            const string format2 = @"'{0}' Description: '{1}' Friendly Name: '{2}'";
            const string format3 = @"'{0}' Description: '{1}' Provider: '{2}' ConfigFlags: '{3}' Driver: '{4}'";
            const string format4 = @"'{0}' Friendly Name: '{1}' Provider: '{2}' ConfigFlags: '{3}' Driver: '{4}'";
            try
            {
                Log.WriteLine(ActionBegin);
                using (var deviceList = Device.GetList())
                {
                    Log.WriteLine("Device list acquired.");
                    // Sorted by SimpleHardwareID so failures are listed in a stable order.
                    deviceList.Sort((dev1, dev2) => dev1.SimpleHardwareID.CompareTo(dev2.SimpleHardwareID));
                    // A device still showing the intelDevice text as its description or friendly
                    // name counts as a branding failure.
                    var intelDevices    = deviceList.Count(device => device.Description == intelDevice
                        //intelDevices: #1320198
                            || device.FriendlyName == intelDevice
                        );
                    var yellowBangs     = deviceList.Count(device => device.IsYellowBangPresent);

                    // Counts go through WriteException, the same channel as the failure details
                    // below, and are written even when zero.
                    Log.WriteException(@"Devices with a branding failure: " + intelDevices);
                    if (intelDevices > 0)
                    {
                        foreach (var device in deviceList)
                        {
                            // Description is checked first, so a device matching on both is logged
                            // once, with format1.
                            if (device.Description == intelDevice)
                            {
                                Log.WriteException(string.Format(format1, device.SimpleHardwareID, device.Description));
                            }
                            else
                            if (device.FriendlyName == intelDevice)
                            {
                                Log.WriteException(string.Format(format2, device.SimpleHardwareID, device.Description, device.FriendlyName));
                            }
                        }
                    }
                    Log.WriteException(@"Devices with a driver failure: " + yellowBangs);
                    if (yellowBangs > 0)
                    {
                        foreach (var device in deviceList)
                        {
                            if (device.IsYellowBangPresent)
                            {
                                // The friendly name is used when the description is blank.
                                if ((!String.IsNullOrWhiteSpace(device.Description)))
                                {
                                    Log.WriteException(string.Format(format3, device.SimpleHardwareID, device.Description, device.Provider, device.ConfigFlags, device.Driver));
                                }
                                else
                                {
                                    Log.WriteException(string.Format(format4, device.SimpleHardwareID, device.FriendlyName, device.Provider, device.ConfigFlags, device.Driver));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteException(e);
                Log.WriteLine(ActionFail);
                return ActionResult.Failure;
            }
            Log.WriteLine(ActionComplete);
            return ActionResult.Success;
        }
        #endregion
#region Utilities

        /// <summary>
        /// Returns the base path if it is free, otherwise the first free of base-0, base-1, and so
        /// on. For example, if X and X-0 exist, X-1 is returned. It throws once the counter reaches
        /// int.MaxValue.
        /// </summary>
        private static string CreateTemporaryFolder(string temporaryFolderBase)
        {
            // If the directory already exists, this method does not create a new
            // directory; otherwise, it creates the directory.
            // http://msdn.microsoft.com/en-us/library/54a0at6s.aspx
            if (Directory.Exists(temporaryFolderBase))
            {
                int patchCount = 0;
                var postfix = "-" + patchCount;
                temporaryFolderBase += postfix;

                while (Directory.Exists(temporaryFolderBase) && patchCount != int.MaxValue)
                {
                    temporaryFolderBase = temporaryFolderBase
                        .Substring(0, temporaryFolderBase.LastIndexOf(postfix));
                    postfix = "-" + ++patchCount;
                    temporaryFolderBase += postfix;
                }
                if (patchCount == int.MaxValue)
                {
                    throw new Exception("Temporary directory can not be created, too many exist.");
                }
            }
                
            Log.WriteLine(@"Creating directory: " + temporaryFolderBase);
            // Failure here is only logged; the path is returned either way.
            if (!Directory.CreateDirectory(temporaryFolderBase).Exists)
            {
                Log.WriteLine(@"Directory creation failed. The directory does not need to exist...or does it?");
            }
            return temporaryFolderBase;
        }

        private static void DeleteTemporaryFolder(CustomActionData customActionData)
        {
            var folder = customActionData[CustomActions.cad_TemporaryFolder];
            Log.WriteLine(@"Deleting directory recursively: " + folder);
            // Recursive delete, which throws if the folder no longer exists.
            Directory.Delete(folder, true);
        }

        private static string GetBinariesFolder(string temporaryFolder)
        {
            return GetTemporaryFolder(temporaryFolder, @"Binaries");
        }

        private static string GetDriversFolder(string temporaryFolder)
        {
            return GetTemporaryFolder(temporaryFolder, @"Drivers");
        }

        /// <summary>
        /// The subfolder is created on first use, so callers can request it repeatedly.
        /// </summary>
        private static string GetTemporaryFolder(string temporaryFolder, string folderPath)
        {
            string path = Path.Combine(temporaryFolder, folderPath);
            if (!Directory.Exists(path))
            {
                Log.WriteLine(@"Creating directory: " + path);
                Directory.CreateDirectory(path);
            }
return path;
        }

        /// <summary>
        /// DATABASE is preferred when it names an existing file, otherwise OriginalDatabase. It
        /// throws FileNotFoundException if neither exists.
        /// </summary>
        private static string GetDatabaseLocation_Immediate(Session session)
        {
            var database = session[cad_DATABASE];
            if (string.IsNullOrWhiteSpace(database) || !File.Exists(database))
            {
                database = session[CustomActions.cad_OriginalDatabase];
            }
            if (File.Exists(database))
            {
                Log.WriteLine(@"Database found at: " + database);
            }
            else
            {
                throw new System.IO.FileNotFoundException(@"Database file cannot be found.");
            }
            return database;
        }
        /// <summary>
        /// Same rule as the immediate version, but reads CustomActionData because session
        /// properties are not available in deferred actions.
        /// </summary>
        private static string GetDatabaseLocation_Deferred(Session session)
        {
            var database = session.CustomActionData[cad_DATABASE];
            if (string.IsNullOrWhiteSpace(database) || !File.Exists(database))
            {
                database = session.CustomActionData[CustomActions.cad_OriginalDatabase];
            }
            if (File.Exists(database))
            {
                Log.WriteLine(@"Database found at: " + database);
            }
            else
            {
                throw new System.IO.FileNotFoundException(@"Database file cannot be found.");
            }
            return database;
        }

        private static void UnpackProgress(object sender, ArchiveProgressEventArgs e)
        {
        }
#endregion
    }
}
