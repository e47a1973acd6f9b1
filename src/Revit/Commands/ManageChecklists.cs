/*
 * Opens the checklist manager and provides the static helpers that window calls.
 * GetChecklistElements turns a card's items into document elements. SelectElements selects those
 * elements in the UI. SyncChecklists fetches each site card in full and, in one transaction,
 * merges each card's name and status into the EVVOVEX_CHECKLISTS text parameter of its elements.
 * CheckListParamValue converts that parameter between "name /status" entries joined by commas and
 * a list of cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
            var button = panel.AddItem(new PushButtonData(GetType().Name, "Manage\nChecklists",
                App.AssemblyLocation, GetType().FullName))
                as PushButton;
            button.LargeImage = App.LoadIcon("CheckFolder32.png");
            // Enabled only when signed in with an active document.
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
            // Modal: Execute returns only after the manager window closes.
            var manageChecklistForm = new ChecklistManage(uidoc);
            manageChecklistForm.ShowDialog();
        }

        public static IList<Element> GetChecklistElements(Project project, Evvovex.Data.Card card)
        {
            IList<Element> elements = new List<Element>();
            foreach (ListItem item in card.list)
            {
                // get existing element
                var element = project.Document.GetElement(item.elementId);
                // GetElement gives null when no element in this document matches the item. Such
                // items are skipped, so the result can be shorter than card.list.
                if (element != null)
                {
                    elements.Add(element);
                }
            }

            return elements;
        }

        public static bool SelectElements(Project project, Evvovex.Data.Card card, Autodesk.Revit.UI.UIDocument uidoc)
        {
            var hasItems = false;

            IList<Element> elements = GetChecklistElements(project, card);

            // The selection is replaced only when at least one element was found; otherwise it is
            // left as it was and false is returned.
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

        /// <summary>
        /// Writes each checklist onto its elements' CHECKLISTSParamName parameter, in place of the
        /// entry of the same card name, or added. Elements without that parameter are left out.
        /// </summary>
        public static void SyncChecklists(Project project, IList<Evvovex.Data.SiteCards> checklists)
        {
            // Full cards, with their items. Waiting through Task.Run keeps the wait from
            // deadlocking on the window's thread.
            var cards = checklists.Select(cl => Task.Run(() => cl.GetCardAsync()).Result).Where(c => c != null).ToList();

            // All cards are fetched before the transaction opens, and cards that came back null
            // are dropped. Revit needs an open transaction for parameter.Set, so every write
            // happens inside this one.
            using (var transaction = new Transaction(project.Document, "Sync Evvovex Checklists"))
            {
                transaction.Start();
                foreach (var card in cards)
                {
                    foreach (var element in GetChecklistElements(project, card))
                    {
                        // Elements without the parameter are skipped instead of failing the sync.
                        var parameter = element.LookupParameter(CHECKLISTSParamName);
                        if (parameter == null)
                        {
                            continue;
                        }
                        // The current text is parsed first, so entries for other cards on the
                        // element are kept.
                        using (var value = new CheckListParamValue(parameter.AsString()))
                        {
                            // Entries are matched by cardName alone. For example, "Roof /Open"
                            // with a synced card Roof whose status is Done becomes "Roof /Done",
                            // and an unmatched card is appended.
                            var index = value.CheckLists.FindIndex(cl => cl.cardName == card.cardName);
                            if (index >= 0)
                            {
                                value.CheckLists[index] = card;
                            }
                            else
                            {
                                value.CheckLists.Add(card);
                            }
                            parameter.Set(value.ToString());
                        }
                    }
                }
                // A single commit covers every element. If an exception comes first, the using
                // disposes the uncommitted transaction, which rolls it back.
                transaction.Commit();
            }
        }

        // Parameter name constant
        internal const string CHECKLISTSParamName = "EVVOVEX_CHECKLISTS";

        // Checklist parameter reader/writer
        public class CheckListParamValue : IDisposable
        {
            // Fields
            public List<Evvovex.Data.Card> CheckLists { get; private set; } = new List<Evvovex.Data.Card>();

            /// <summary>
            /// Entries are joined with this separator by ToString and split on it by
            /// parseValueToLists.
            /// </summary>
            private readonly string checklistSeparator = ",";
            /// <summary>
            /// Writes the name, a space, a slash, then the status. The parser looks for the last "
            /// /".
            /// </summary>
            private readonly string checklistFormat = @"{0} /{1}";

            // Constructors
            public CheckListParamValue(string valueString)
            {
                CheckLists = parseValueToLists(valueString);
            }

            public CheckListParamValue(IList<Evvovex.Data.Card> checklists)
            {
                // ToList copies the list, so later changes to CheckLists leave the caller's list
                // alone, though the cards themselves are shared.
                CheckLists = checklists.ToList();
            }

            /// <summary>
            /// Reads back what ToString writes: "Roof /Open,Slab /Done" gives Roof with status Open
            /// and Slab with status Done. An empty or missing value gives none.
            /// </summary>
            private List<Evvovex.Data.Card> parseValueToLists(string valueString)
            {
                var result = new List<Evvovex.Data.Card>();
                if (string.IsNullOrEmpty(valueString))
                {
                    return result;
                }

                // StringSplitOptions.None keeps empty entries; they hold no " /" and are dropped
                // below.
                foreach (var entry in valueString.Split(new[] { checklistSeparator }, StringSplitOptions.None))
                {
                    // The status follows the last " /", so a name may hold " /" itself.
                    var split = entry.LastIndexOf(" /");
                    // An entry without " /", such as a bare "Roof", is dropped.
                    if (split >= 0)
                    {
                        // Adding 2 skips the " /". In "Roof /Open" the split is at 4, giving name
                        // "Roof" and status "Open".
                        result.Add(new Evvovex.Data.Card { cardName = entry.Substring(0, split), status = entry.Substring(split + 2) });
                    }
                }
                return result;
            }

            public override string ToString()
            {
                // With no cards the result is the empty string, so a sync writes "" to the
                // parameter.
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
