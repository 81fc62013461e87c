/*
 * Shows a modal error popup with a localized title, an error-icon message and a help link, falling
 * back to a default help topic when no link is given. The second overload also lets the caller
 * replace the message, and it sets the dialog's reading direction from the localization setting.
 */
using IAStorUI.L10N;
using IAStorUI.Pages.Dialogs;

namespace IAStorUI.Actions
{
    public static class FailedAction
    {
        public static void FailedActionMessage(string helpLink)
        {
            string link = helpLink;
            // An empty string counts the same as null here, so both open the default
            // troubleshooting help topic.
            if (string.IsNullOrEmpty(link))
            {
                link = "TroubleshootSoftwareErrors";
            }
            SimplePopup dialog = new SimplePopup(IAStorUI.L10N.IAStorUI.U_1_0_1, null, link,
				SimplePopupButton.Close, SimplePopupIcon.None);
            dialog.AddContentItem(SimplePopupIcon.Error, IAStorUI.L10N.IAStorUI.U_1_0_390);
            // Making Close the default button lets Enter dismiss the dialog.
            dialog.CloseButton.IsDefault = true;

            // ShowDialog blocks the caller until the user closes the popup.
            dialog.ShowDialog();
        }
        public static void FailedActionMessage(string helpLink, string content)
        {
            string link = "TroubleshootSoftwareErrors";
            string title = IAStorUI.L10N.IAStorUI.U_1_0_1;
            string message = IAStorUI.L10N.IAStorUI.U_1_0_390;
            if (!string.IsNullOrEmpty(helpLink))
            {
                link = helpLink;
            }
            // An empty or null content keeps the default localized error message.
            if (!string.IsNullOrEmpty(content))
            {
                message = content;
            }
            SimplePopup dialog = new SimplePopup(title, null, link,
                                    SimplePopupButton.Close, SimplePopupIcon.None);
            dialog.AddContentItem(SimplePopupIcon.Error, message);
            dialog.CloseButton.IsDefault = true;

            // Only the exact value "RightToLeft" mirrors the layout. Any other value gives
            // left-to-right, which the first overload leaves unset.
            if (IntelVisualDesign.L10N.IntelVisualDesign.FlowDirection.Equals("RightToLeft"))
            {
                dialog.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            else
            {
                dialog.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            }

            dialog.ShowDialog();
        }

    }
}
