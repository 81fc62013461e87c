using System.Globalization;
using System.Threading;

namespace IAStorUtil
{
    public static class L10NUtil
    {
        /// <summary>
        /// Uses the language of the installed system for the program's texts and formats.
        /// </summary>
        public static void SetCulture()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InstalledUICulture;
        }
    }
}
