/*
 * Writes timestamped diagnostic lines to a log file in the per-user settings folder, one append
 * per call under a shared lock.
 */
using System;
using System.Globalization;
using System.IO;

namespace IAStorUtil.DebugLogs
{
    /// <summary>
    /// Appends diagnostic lines to IAStorDebug.log in the per-user settings folder.
    /// </summary>
    public static class DebugLog
    {
        static readonly object mLock = new object();

        public static string LogFile
        {
            // Reading this creates the folder when it is missing, through PathtoUserFile.
            get { return Path.Combine( Preferences.SystemPreferencesBuilder.PathtoUserFile, "IAStorDebug.log" ); }
        }

        public static void LogEvent( string message )
        {
            // The lock serializes appends within this process only.
            lock( mLock )
            {
                // The invariant culture keeps the timestamp format the same under any user locale.
                File.AppendAllText( LogFile, string.Format( CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine ) );
            }
        }
    }
}
