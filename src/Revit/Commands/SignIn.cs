/*
 * Sign-in ribbon command. Its button is enabled only while nobody is signed in, and running it
 * opens the modal sign-in dialog unless the user is already authenticated. The button is stored
 * under its label, so this instance can get it back through Recover.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Evvovex.Revit.Commands.BaseTypes;
using Evvovex.Revit.Views;

namespace Evvovex.Revit.Commands
{
    /// <summary>External command: Sign In to the Evvovex API.</summary>
    [Transaction(TransactionMode.Manual)]
    internal class SignIn : BaseCommand
    {
        // Private Vars
        private const string ButtonName = "Sign In";

        // METHODS
        // Public Methods
        public override void CreateButton(RibbonPanel panel)
        {
            var button =
                panel.AddItem(new PushButtonData(GetType().Name, ButtonName, App.AssemblyLocation, GetType().FullName))
                as PushButton;
            button.LargeImage = App.LoadIcon("PersonHardhat32.png");
            // SignInAvail enables the button only while signed out. The Store call below keys the
            // button by the label "Sign In".
            button.AvailabilityClassName = typeof(SignInAvail).FullName;

            // remember button so it can be modified dynamically
            Store(ButtonName, button);
        }

        public override Result Execute(ExternalCommandData commandData,ref string message, ElementSet elements)
        {
            // Checked again here, so the dialog opens only when not signed in, whatever the button
            // state.
            if (!App.IsAuthenticated)
            {
                var signInWindow = new SignInDialog_Basic();
                signInWindow.ShowDialog();
            }
            return Result.Succeeded;
        }
    }
}
