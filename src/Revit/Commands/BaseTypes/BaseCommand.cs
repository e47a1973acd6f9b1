/*
 * Base for the ribbon commands. Each subclass implements Execute and CreateButton, and can keep
 * its ribbon buttons under a string key with Store and retrieve them with Recover. The nested
 * availability classes are named by full type name in a button's AvailabilityClassName, and they
 * decide when the button is enabled: never, always, only while signed out, only while signed in,
 * or while signed in with an active document.
 */
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Evvovex.Revit.Commands.BaseTypes;

namespace Evvovex.Revit.Commands.BaseTypes
{
    abstract class BaseCommand: IExternalCommand
    {
        // METHODS
        // Abstract Methods
        public abstract Result Execute (
            ExternalCommandData commandData,
            ref string message, ElementSet elements);

        public abstract void CreateButton(RibbonPanel panel);

        // Public Methods
        public void Store(string id, PushButton button)
        {
            // The indexer assignment replaces a button already stored under the same id rather
            // than throwing, as Add would.
            _buttons[id] = button;
        }

        public PushButton Recover(string id)
        {
            PushButton button;
            // An unknown id gives null, not an exception. The dictionary belongs to each instance,
            // so only the command object that stored a button can recover it.
            if (_buttons.TryGetValue(id, out button))
                return button;
            return null;
        }

        // PROPERTIES
        private Dictionary<string, PushButton> _buttons =
            new Dictionary<string, PushButton>();

        // NESTED DEFINITIONS
        // Protected Nested Classes
        // https://forums.autodesk.com/t5/revit-api/how-to-make-the-acad-info-tools-inactive/m-p/7602992
        protected class DisabledAvail : IExternalCommandAvailability
        {
            /// <summary>Command is never available.</summary>
            public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
            {
                return false;
            }
        }

        // https://forums.autodesk.com/t5/revit-api/how-will-i-execute-plugin-when-no-document-is-open/td-p/4094923
        protected class ZeroDocAvail : IExternalCommandAvailability
        {
            /// <summary>Command is always available, also when no document is open.</summary>
            public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
            {
                return true;
            }
        }

        /// <summary>
        /// Enabled only while nobody is signed in, the opposite of SignOutAvail.
        /// </summary>
        protected class SignInAvail : IExternalCommandAvailability
        {
            public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
            {
                return !App.IsAuthenticated;
            }
        }

        protected class SignOutAvail : IExternalCommandAvailability
        {
            public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
            {
                return App.IsAuthenticated;
            }
        }

        protected class ActionAvail : IExternalCommandAvailability
        {
            public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
            {
                // Both conditions must hold, so a signed-in user with no open document still sees
                // the button disabled.
                return App.IsAuthenticated
                    && applicationData.ActiveUIDocument != null;
            }
        }
    }
}
