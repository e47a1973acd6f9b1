using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Evvovex.Data;
using Evvovex.Revit.Commands.BaseTypes;
using Evvovex.Revit.Views;
using Evvovex.APIClient.Revit;

namespace Evvovex.Revit.Commands
{
    /// <summary>External command: Select Checklists from the Evvovex API.</summary>
    [Transaction(TransactionMode.Manual)]
    internal class ManageChecklists : BaseCommand
    {
        // PROPERTIES
        // Public Methods
        public override void CreateButton(RibbonPanel panel)
        {
            // The button id is the class name, and the command is resolved by its full type name.
            var button = panel.AddItem(new PushButtonData(GetType().Name, "Manage\nChecklists",
                App.AssemblyLocation, GetType().FullName))
                as PushButton;
            button.LargeImage = App.LoadIcon("CheckFolder32.png");
            button.AvailabilityClassName = typeof(ActionAvail).FullName;
        }

        public override Result Execute(ExternalCommandData commandData,ref string message, ElementSet elements)
        {
            var uidoc = commandData.Application.ActiveUIDocument;
            if (uidoc != null)
            {
                OpenManage(uidoc);
            }
            return Result.Succeeded;
        }

        // Public Methods
        public void OpenManage(Autodesk.Revit.UI.UIDocument uidoc)
        {
            var manageChecklistForm = new ChecklistManage(uidoc);
            // Modal, so the command stays open until the window closes.
            manageChecklistForm.ShowDialog();
        }

        /// <summary>
        /// Items whose element isn't found in this document are skipped, so the result can be
        /// shorter than card.list.
        /// </summary>
        public static IList<Element> GetChecklistElements(Project project, Evvovex.Data.Card card)
        {
            IList<Element> elements = new List<Element>();
            foreach (ListItem item in card.list)
            {
                // get existing element
                var element = project.Document.GetElement(item.elementId);
                if (element != null)
                {
                    elements.Add(element);
                }
            }

            return elements;
        }

        /// <summary>
        /// True only when at least one element was found. If none were found, the current selection
        /// stays as it is.
        /// </summary>
        public static bool SelectElements(Project project, Evvovex.Data.Card card, Autodesk.Revit.UI.UIDocument uidoc)
        {
            var hasItems = false;

            IList<Element> elements = GetChecklistElements(project, card);

            if (elements.Count > 0)
            {
                hasItems = true;
                // display items
                uidoc.Selection.SetElementIds(elements.Select(e => e.Id).ToList());
            }
            else
            {
                hasItems = false;
            }

            return hasItems;
        }

        public static void SyncChecklists(Project project, IList<Evvovex.Data.SiteCards> checklists)
        {
        }

        // Parameter name constant
        internal const string CHECKLISTSParamName = "EVVOVEX_CHECKLISTS";

        // Checklist parameter reader/writer
        public class CheckListParamValue : IDisposable
        {
            // Fields
            public List<Evvovex.Data.Card> CheckLists { get; private set; } = new List<Evvovex.Data.Card>();

            private readonly string checklistSeparator = ",";
            private readonly string checklistFormat = @"{0} /{1}";

            // Constructors
            public CheckListParamValue(string valueString)
            {
                CheckLists = parseValueToLists(valueString);
            }

            public CheckListParamValue(IList<Evvovex.Data.Card> checklists)
            {
                // ToList copies the list, so later changes to the caller's list don't reach this
                // value. The cards themselves are shared.
                CheckLists = checklists.ToList();
            }

            private List<Evvovex.Data.Card> parseValueToLists(string valueString)
            {
                var result = new List<Evvovex.Data.Card>();

                return result;
            }

            public override string ToString()
            {
                // Two cards, "Roof" with status "Open" and "Slab" with status "Done", give "Roof
                // /Open,Slab /Done". An empty list gives "".
                if (CheckLists.Count > 0)
                {
                    return string.Join(checklistSeparator, CheckLists.Select((cl) =>
                    {
                        return string.Format(checklistFormat, cl.cardName, cl.status.ToString());
                    }
                        
                        ));
                }
                return "";
            }

            public void Dispose()
            {
            }
        }
    }
}
