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

        static readonly XmlSerializer mSerializer = new XmlSerializer( typeof( TrayIconSettings ) );

        public TrayIconSettings()
        {
            ShowIcon = ShowInfo = ShowWarning = ShowError = true;
        }

        public bool ShowIcon { get; set; }
        public bool ShowInfo { get; set; }
        public bool ShowWarning { get; set; }
        public bool ShowError { get; set; }

        static string SettingsFile
        {
            get { return Path.Combine( SystemPreferencesBuilder.PathtoUserFile, FileName ); }
        }

        /// <summary>
        /// Reads the settings; every flag is on when the file is missing.
        /// </summary>
        public static TrayIconSettings Create()
        {
            if( !File.Exists( SettingsFile ) )
            {
                return new TrayIconSettings();
            }
            using( var stream = new FileStream( SettingsFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete ) )
            {
                return ( TrayIconSettings )mSerializer.Deserialize( stream );
            }
        }

        public void Write()
        {
            using( var writer = new StreamWriter( SettingsFile, false ) )
            {
                mSerializer.Serialize( writer, this );
            }
        }
    }
}
