using System;
using System.Windows;

namespace IAStorUI.Pages.Dialogs.CreateWizardTool
{
    internal static class CreateWizardHelper
    {
        /// <summary>
        /// Merges the Create View Resources dictionary file into the resources of the given element,
        /// so that all UI elements of the Create View are present.
        /// </summary>
        public static bool LoadResources(FrameworkElement element)
        {
            try
            {
                ResourceDictionary d = new ResourceDictionary();
                // This is a relative pack URI, resolved against the IAStorUI assembly's embedded
                // component resources.
                d.Source = new Uri("/IAStorUI;component/Templates/Server/CreateViewResources.xaml", UriKind.Relative);

                element.Resources.MergedDictionaries.Add(d);
            }
            catch (Exception e)
            {
                // The rethrown exception keeps only the message. The original exception type,
                // inner exception and stack trace are not carried over.
                throw new Exception(e.Message);
            }

            // This only ever returns true. Failures reach the caller as exceptions.
            return true;
        }
    }
}
