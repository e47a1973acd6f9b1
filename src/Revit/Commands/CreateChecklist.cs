/*
 * Creates a checklist from the current selection. CreateChecklistFromSelected keeps only the
 * selected elements whose category allows bound parameters. It asks for a project and name in
 * ChecklistSetup, then blocks on UploadChecklist. UploadChecklist makes one list item per element
 * keyed by its UniqueId, wraps the items in a QCWalk card for the project, sets the creator from
 * the service's user record and posts the card. The result chooses between a success message and
 * an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Evvovex.Data;
using Evvovex.Revit.Views;
using Evvovex.APIClient.Revit;
using Evvovex.Revit.Commands.BaseTypes;

namespace Evvovex.Revit.Commands
{
    /// <summary>External command: Create New Checklist from selected elements.</summary>
    [Transaction(TransactionMode.Manual)]
    internal class CreateChecklist : BaseCommand
    {
        // PROPERTIES
        // Public Methods
        public override void CreateButton(RibbonPanel panel)
        {
            var button = panel.AddItem(new PushButtonData(GetType().Name, "Create\nChecklist",
                App.AssemblyLocation, GetType().FullName))
                as PushButton;
            button.LargeImage = App.LoadIcon("CheckPlus32.png");
            // Enabled only when signed in with an active document.
            button.AvailabilityClassName = typeof(ActionAvail).FullName;
        }

        public override Result Execute(ExternalCommandData commandData,ref string message, ElementSet elements)
        {
            var uidoc = commandData.Application.ActiveUIDocument;
            if (uidoc != null)
            {
                CreateChecklistFromSelected(uidoc);
            }
            // Succeeded is returned whatever happened; outcomes reach the user through dialogs.
            return Result.Succeeded;
        }

        public bool CreateChecklistFromSelected(Autodesk.Revit.UI.UIDocument uidoc)
        {
            var doc = uidoc.Document;
            IList<Element> elements = new List<Element>();

            // collect valid selected elements
            var selectedElementIds = uidoc.Selection.GetElementIds();
            foreach (var selElemId in selectedElementIds)
            {
                var element = doc.GetElement(selElemId);
                // Elements with no category, or with a category that cannot take bound parameters,
                // are dropped. A selection made only of such elements reaches the message below.
                if (element.Category != null && element.Category.AllowsBoundParameters)
                {
                    elements.Add(element);
                }
            }

            if (elements.Count == 0)
            {
                TaskDialog.Show("Revit", "Please select valid building elements.");
                // False only for this empty-selection case. A skipped or failed upload still
                // returns true.
                return false;
            }

            // open checklist window
            var checklistSetup = new ChecklistSetup(doc);
            checklistSetup.ShowDialog();

            // An empty name means no checklist is created, and the method still returns true.
            if (checklistSetup.ChecklistName != string.Empty)
            {
                // create new checklist, waiting through Task.Run so the wait can't deadlock on
                // Revit's thread; the message follows the service's answer.
                if (Task.Run(() => UploadChecklist(checklistSetup.SelectedProject, checklistSetup.ChecklistName, elements)).Result)
                {
                    // The count is of the valid elements sent, not of the whole selection.
                    App.ShowMessage(string.Format("Checklist created for {0} item(s)", elements.Count));
                }
                else
                {
                    App.ShowError("The checklist could not be created.");
                }
            }

            return true;
        }

        /// <summary>
        /// False when the signed-in user has no user record at the service or the card is refused.
        /// </summary>
        public async Task<bool> UploadChecklist(Project proj, string checklistName, IList<Element> checklistElements)
        {
            // construct checklist request
            var listItems = new List<ListItemCreate>();
            foreach (var element in checklistElements)
            {
                // Each item names its element by UniqueId, its string identifier, together with
                // the checklist name.
                listItems.Add(new ListItemCreate(element.UniqueId, checklistName));
            }
            // set card
            var _card = new CardCreate(proj.Id.ToString(), CardType.QCWalk, checklistName, listItems);

            // The user is looked up before anything is posted. With no user record the method
            // stops with false, so no card is sent without createdBy.
            var _user = await EvvovexCloud.GetUser();
            if (_user == null)
            {
                return false;
            }

            _card.createdBy = _user.id;
            _card.list = listItems;

            // post card
            using (var api = new EvvovexCloud())
            {
                // The await sits inside the using, so the client is disposed only after the post
                // completes.
                return await api.CreateCard(_card);
            }
        }
    }
}
