using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IntelVisualDesign
{
    /// <summary>
    /// The base of the console's pages.
    /// </summary>
    public class BaseUIPage : Page
    {
    }

    /// <summary>
    /// The base of the console's windows.
    /// </summary>
    public class BaseWindow : Window
    {
    }

    public static class ItemsControlHelpers
    {
        /// <summary>
        /// Finds the first element below a parent, in the visual tree, with the given name.
        /// </summary>
        public static DependencyObject FindChildByName( DependencyObject parent, string name )
        {
            for( int i = 0; parent != null && i < VisualTreeHelper.GetChildrenCount( parent ); i++ )
            {
                var child = VisualTreeHelper.GetChild( parent, i );
                var element = child as FrameworkElement;
                if( element != null && element.Name == name )
                {
                    return child;
                }
                var found = FindChildByName( child, name );
                if( found != null )
                {
                    return found;
                }
            }
            return null;
        }
    }
}
