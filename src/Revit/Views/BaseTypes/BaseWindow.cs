/*
 * Base for the plugin's windows: sets Revit's main window as owner and sets the small icon.
 */
using System.Windows;

using Evvovex.Revit;

namespace Evvovex.Revit.Views.BaseTypes
{
    public class BaseWindow : Window
    {
        // METHODS
        // Public Methods
        public BaseWindow()
        {
            Owner = App.GetRevitWindow();
            Icon = App.LoadIcon("EvvovexIcon16.png");
        }
    }
}
