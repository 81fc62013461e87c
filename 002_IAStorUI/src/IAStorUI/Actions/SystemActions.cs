using IAStorUI.Pages.Dialogs;
using PSI;

namespace IAStorUI.Actions
{
    /// <summary>
    /// Class to have some common Actions that work on system level, e.g. Rescan etc.
    /// </summary>
    public static class SystemActions
    {
        public static void SystemRescan()
        {
            ProgressDialog.ShowDialog(L10N.IAStorUI.U_9_5_250);
            PsiSystemDataModel.ForceDataRefresh();
        }
    }
}
