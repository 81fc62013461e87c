using System;

namespace Intel.Deployment.Branding
{
    /// <summary>
    /// Writes the custom actions' lines into the Windows Installer session log,
    /// each behind the prefix of the action that writes it.
    /// </summary>
    internal static class Log
    {
        const string ErrorMarker = @" !!! ";

        static Action<string> _SessionLog;
        static string _Prefix = string.Empty;
        static bool _TimeStamp;

        /// <summary>
        /// Directs the log to a session's log.
        /// </summary>
        /// <param name="sessionLog">The session's Log method.</param>
        /// <param name="prefix">The prefix of every line, naming the action.</param>
        /// <param name="timeStamp">Whether each line starts with the time.</param>
        public static void Initialize(Action<string> sessionLog, string prefix, bool timeStamp)
        {
            _SessionLog = sessionLog;
            _Prefix = prefix ?? string.Empty;
            _TimeStamp = timeStamp;
        }

        public static void WriteLine(string message)
        {
            var line = (_TimeStamp ? DateTime.Now.ToString("HH:mm:ss.fff") : string.Empty) + _Prefix + message;
            if (_SessionLog != null)
            {
                _SessionLog(line);
            }
            else
            {
                Console.WriteLine(line);
            }
        }

        public static void WriteLine(string format, params object[] args)
        {
            WriteLine(string.Format(format, args));
        }

        public static void WriteException(string message)
        {
            WriteLine(ErrorMarker + message);
        }

        public static void WriteException(string format, params object[] args)
        {
            WriteException(string.Format(format, args));
        }

        public static void WriteException(Exception exception)
        {
            WriteException(exception.ToString());
        }
    }
}
