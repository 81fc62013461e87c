using System;
using System.Runtime.InteropServices;
using System.Text;

namespace IAStorUtil
{
    public static class WindowsHelpers
    {
        const int APPMODEL_ERROR_NO_PACKAGE = 15700;

        [DllImport( "kernel32.dll", CharSet = CharSet.Unicode )]
        static extern int GetCurrentPackageFullName( ref int packageFullNameLength, StringBuilder packageFullName );

        [DllImport( "user32.dll", CharSet = CharSet.Unicode )]
        static extern IntPtr FindWindow( string className, string windowName );

        [DllImport( "user32.dll" )]
        static extern bool SetForegroundWindow( IntPtr window );

        /// <summary>
        /// Whether the program runs from a Windows app package. False where the packaging API is absent.
        /// </summary>
        public static bool IsRunningAsUwp()
        {
            try
            {
                int length = 0;
                return GetCurrentPackageFullName( ref length, null ) != APPMODEL_ERROR_NO_PACKAGE;
            }
            catch( Exception ex ) when ( ex is DllNotFoundException || ex is EntryPointNotFoundException )
            {
                return false;
            }
        }

        /// <summary>
        /// Brings the top-level window with this title to the foreground; false when there is none.
        /// </summary>
        public static bool FindWindowAndSetToForeground( string title )
        {
            try
            {
                IntPtr window = FindWindow( null, title );
                return window != IntPtr.Zero && SetForegroundWindow( window );
            }
            catch( Exception ex ) when ( ex is DllNotFoundException || ex is EntryPointNotFoundException )
            {
                return false;
            }
        }
    }
}
