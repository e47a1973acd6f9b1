/*
 * Sign-out ribbon command. Its button is enabled only while signed in, and running it calls
 * App.WaitForSignOut when authenticated. Unlike SignIn, it does not store its button.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Evvovex.Revit.Commands.BaseTypes;

namespace Evvovex.Revit.Commands
{
    /// <summary>External command: Sign Out of the Evvovex API.</summary>
    [Transaction(TransactionMode.Manual)]
    class SignOut : BaseCommand
    {
        // Private Vars
        private const string ButtonName = "Sign Out";

        // METHODS
        // Public Methods
        public override void CreateButton(RibbonPanel panel)
        {
            var button =
                panel.AddItem(new PushButtonData(GetType().Name, ButtonName, App.AssemblyLocation, GetType().FullName))
                as PushButton;
            button.LargeImage = App.LoadIcon("PersonHardhatNo32.png");
            button.AvailabilityClassName = typeof(SignOutAvail).FullName;
        }

        public override Result Execute(ExternalCommandData commandData,ref string message, ElementSet elements)
        {
            // Signing out is attempted only when a user is signed in.
            if (App.IsAuthenticated)
            {
                App.WaitForSignOut(null);
            }
            return Result.Succeeded;
        }

    }
}
