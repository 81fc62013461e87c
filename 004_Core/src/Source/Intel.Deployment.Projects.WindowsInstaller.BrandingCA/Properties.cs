/*
 * Parses the installer's switch string into typed settings: flags for the overall and nodrv
 * switches, and values for the path, drvsig and drvsource switches. The string is read from one
 * property of either the session or the custom action data. It is split on '|' on first use, and
 * each setting is computed on its first read and cached in a nullable or null field, so later
 * changes to the source are not seen. Each constructor stores the new instance in the static
 * Current, so the last one built wins. Only the session constructor sets Session, which
 * SetTargetPathIfSpecified uses.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Deployment.WindowsInstaller;

namespace Intel.Deployment.Branding
{
    internal class Properties
    {
        internal const string SwitchIndicator = "IIF_MSI_SWITCHES";
        /// <summary>
        /// The switch name fills the {0} slot. An optional leading - or / is group 1 and everything
        /// after the name is group 2, so for "path:" the switch /path:C:\Out gives C:\Out. Because
        /// group 2 accepts anything, a flag pattern also matches longer switches that start with
        /// the name, such as /overallx.
        /// </summary>
        const string switchPatternFormat = @"^(-|/)?{0}(.*)$";

        #region Fields

        private string _SwitchIndicatorValue;
        private string[] _AllSwitches;
        /// <summary>
        /// Null means not yet computed. The string fields below use null the same way, with an
        /// empty string meaning the switch was absent.
        /// </summary>
        bool? _Overall;
        bool? _InstallDrivers;
        string _TargetPath;
        string _CatalogSource;
        string _DriverSource;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance from the custom action data.
        /// </summary>
        /// <param name="customActionData">The custom action data.</param>
        public Properties(CustomActionData customActionData)
        {
            Current = this;
            _SwitchIndicatorValue = customActionData[SwitchIndicator];
        }

        /// <summary>
        /// Initializes a new instance from the session.
        /// </summary>
        /// <param name="session">The session.</param>
        public Properties(Session session)
        {
            Current = this;

            Session = session;
            _SwitchIndicatorValue = session[SwitchIndicator];
        }

        #endregion

        #region Properties

        public static Properties Current { get; set; }

        public Session Session { get; set; }

        /// <summary>
        /// Gets the split.
        /// </summary>
        /// <value>The split.</value>
        string[] AllSwitches
        {
            get
            {
                if (_AllSwitches == null)
                {
                    if (string.IsNullOrWhiteSpace(_SwitchIndicatorValue))
                    {
                        _AllSwitches = new string[] { };
                    }
                    else
                    {
                        // Empty pieces from leading, trailing or doubled bars are dropped, so
                        // "|/overall||/path:C:\x|" yields two switches.
                        _AllSwitches = _SwitchIndicatorValue.Split('|').Where(a => !string.IsNullOrEmpty(a)).ToArray();
                    }
                }
                return _AllSwitches;
            }
        }

        public bool Overall
        {
            get
            {
                if (_Overall == null)
                {
                    string switchPattern = string.Format(switchPatternFormat, "overall");
                    // Each switch is trimmed and matched without regard to case, so " -OVERALL "
                    // counts.
                    _Overall = AllSwitches.Any((sw) => Regex.IsMatch(sw.Trim(), switchPattern, RegexOptions.IgnoreCase));
                }
                return _Overall.Value;
            }
        }

        public bool InstallDrivers
        {
            get
            {
                if (_InstallDrivers == null)
                {
                    string switchPattern = string.Format(switchPatternFormat, "nodrv");
                    // The result is negated: drivers are installed unless a nodrv switch is
                    // present, so an empty switch list gives true.
                    _InstallDrivers = !AllSwitches.Any((sw) => Regex.IsMatch(sw.Trim(), switchPattern, RegexOptions.IgnoreCase));
                }
                return _InstallDrivers.Value;
            }
        }

        /// <summary>
        /// Gets the target path specified by switch.
        /// </summary>
        /// <value>The target path, or an empty string if none was specified.</value>
        public string TargetPath
        {
            get
            {
                if (_TargetPath == null)
                {
                    // GetSwitchValue never returns null, so this is computed at most once even
                    // when the switch is absent.
                    _TargetPath = GetSwitchValue("path");
                }
                return _TargetPath;
            }
        }

        /// <summary>
        /// Gets the catalog file.
        /// </summary>
        /// <value>The catalog file.</value>
        public string CatalogSource
        {
            get
            {
                if (_CatalogSource == null)
                {
                    _CatalogSource = GetSwitchValue("drvsig");
                }
                return _CatalogSource;
            }
        }

        public string DriverSource
        {
            get
            {
                if (_DriverSource == null)
                {
                    _DriverSource = GetSwitchValue("drvsource");
                }
                return _DriverSource;
            }
        }

        public bool HasDriverSource
        {
            get
            {
                // A value of only whitespace counts as absent.
                return !string.IsNullOrWhiteSpace(DriverSource);
            }
        }

        #endregion

        private string GetSwitchValue(string switchName)
        {
            // The colon is part of the pattern, so a bare /path does not match, while /path: with
            // nothing after it gives an empty value.
            string switchPattern = string.Format(switchPatternFormat, switchName + ":");
            string switchValue;

            // If the switch is given more than once, only the first one found is used.
            string sw = AllSwitches.FirstOrDefault((s) => Regex.IsMatch(s.Trim(), switchPattern, RegexOptions.IgnoreCase));

            if (string.IsNullOrWhiteSpace(sw))
            {
                switchValue = string.Empty;
            }
            else
            {
                // We can just grab group two because the format pattern starts with a - or /
                switchValue = Regex.Match(sw.Trim(), switchPattern, RegexOptions.IgnoreCase).Groups[2].Value.Trim();
            }
            return switchValue;
        }

        public void SetTargetPathIfSpecified()
        {
            if (!string.IsNullOrWhiteSpace(TargetPath))
            {
                try
                {
                    // A relative path is resolved against the process's current directory before
                    // it is applied to INSTALLFOLDER.
                    Session.SetTargetPath("INSTALLFOLDER", Path.GetFullPath(TargetPath));
                }
                catch (Exception ex)
                {
                    // The failure is logged with the current and requested folders and then
                    // swallowed, so the install goes on with the existing target folder.
                    Log.WriteException("Unable to set target folder.");
                    Log.WriteException("Current:   " + Session["INSTALLFOLDER"]);
                    Log.WriteException("Requested: " + TargetPath);
                    Log.WriteException(ex);
                }
            }
        }
    }
}
