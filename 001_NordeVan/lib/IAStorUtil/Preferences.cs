using System;
using System.IO;
using System.Xml.Serialization;

namespace IAStorUtil.Preferences
{
    public static class SystemPreferencesBuilder
    {
        /// <summary>
        /// The per-user folder that holds NAISettings.xml, created when missing.
        /// </summary>
        public static string PathtoUserFile
        {
            get
            {
                string path = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "Intel", "IRST" );
                Directory.CreateDirectory( path );
                return path;
            }
        }
    }

    /// <summary>
    /// The notification-area settings, kept in NAISettings.xml.
    /// </summary>
    [XmlRoot( "NAISettings" )]
    public class TrayIconSettings
    {
        public const string FileName = "NAISettings.xml";

        public TrayIconSettings()
        {
            ShowIcon = ShowInfo = ShowWarning = ShowError = true;
        }

        public bool ShowIcon { get; set; }
        public bool ShowInfo { get; set; }
        public bool ShowWarning { get; set; }
        public bool ShowError { get; set; }

        /// <summary>
        /// Reads the settings; every flag is on when the file is missing.
        /// </summary>
        public static TrayIconSettings Create()
        {
            return SettingsFile.Read<TrayIconSettings>( FileName );
        }

        public void Write()
        {
            SettingsFile.Write( FileName, this );
        }
    }

    /// <summary>
    /// Which event severities are emailed, kept in EmailSettings.xml beside NAISettings.xml.
    /// </summary>
    [XmlRoot( "EmailSettings" )]
    public class EmailSettings
    {
        public const string FileName = "EmailSettings.xml";

        public EmailSettings()
        {
            EmailInfo = EmailWarning = EmailError = true;
        }

        public bool EmailInfo { get; set; }
        public bool EmailWarning { get; set; }
        public bool EmailError { get; set; }

        /// <summary>
        /// Reads the settings; every severity is emailed when the file is missing.
        /// </summary>
        public static EmailSettings Create()
        {
            return SettingsFile.Read<EmailSettings>( FileName );
        }

        public void Write()
        {
            SettingsFile.Write( FileName, this );
        }
    }

    /// <summary>
    /// Reads and writes a settings class as XML in the per-user folder.
    /// </summary>
    static class SettingsFile
    {
        internal static T Read<T>( string fileName ) where T : new()
        {
            string path = Path.Combine( SystemPreferencesBuilder.PathtoUserFile, fileName );
            if( !File.Exists( path ) )
            {
                return new T();
            }
            using( var stream = new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete ) )
            {
                return ( T )new XmlSerializer( typeof( T ) ).Deserialize( stream );
            }
        }

        internal static void Write<T>( string fileName, T settings )
        {
            using( var writer = new StreamWriter( Path.Combine( SystemPreferencesBuilder.PathtoUserFile, fileName ), false ) )
            {
                new XmlSerializer( typeof( T ) ).Serialize( writer, settings );
            }
        }
    }
}
