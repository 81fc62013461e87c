using System;

namespace IAStorUtil.Events
{
    /// <summary>
    /// Tells that a user's settings changed.
    /// </summary>
    public class UserSettingsEventArgs : EventArgs
    {
        public UserSettingsEventArgs( string user )
        {
            User = user;
        }

        public string User { get; private set; }
    }
}
