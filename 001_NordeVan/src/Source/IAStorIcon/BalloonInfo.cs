/*
 * Holds the title, text and severity of one tray balloon notification, and derives the Windows
 * Forms tooltip icon from that severity when Icon is read.
 */
using System.Windows.Forms;

namespace IAStorIcon
{
    public sealed class BalloonInfo
    {
        private ToolTipIcon mIcon;

        public string Title
        {
            get;
            set;
        }

        public ToolTipIcon Icon
        {
            get
            {
                // Icon has no setter and is recomputed from Severity on every read, so setting
                // Severity is the only way to change it; any severity other than Error,
                // Information or Warning maps to ToolTipIcon.None.
                switch (Severity)
                {
                    case IAStorUtil.EventSeverity.Error:
                        mIcon = ToolTipIcon.Error;
                        break;
                    case IAStorUtil.EventSeverity.Information:
                        mIcon = ToolTipIcon.Info;
                        break;
                    case IAStorUtil.EventSeverity.Warning:
                        mIcon = ToolTipIcon.Warning;
                        break;
                    default:
                        mIcon = ToolTipIcon.None;
                        break;
                }
                return mIcon;
            }
        }

        public string Description
        {
            get;
            set;
        }

        public IAStorUtil.EventSeverity Severity
        {
            get;
            set;
        }
    }
}
