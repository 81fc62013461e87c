using IAStorUI.L10N;
using IntelVisualDesign;
using System;
using System.Windows;

namespace IAStorUI.Pages.Dialogs
{
    /// <summary>
    /// Enum of the types of buttons to add to a popup dialog.
    /// </summary>
    public enum SimplePopupButton
    {
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel,
        Close,
    }

    /// <summary>
    /// Enum of the types of icons available to use in a popup dialog.
    /// </summary>
    public enum SimplePopupIcon
    {
        None,
        Info,
        Warning,
        Error,
    }

    /// <summary>
    /// Enum of the possible result returned by the simple popup.
    /// </summary>
    public enum SimplePopupResult
    {
        Ok,
        Yes,
        No,
        Cancel,
        Close,
    }
}
