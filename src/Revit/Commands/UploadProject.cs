/*
 * Upload command. Upload runs the export through ExportProject.Export and, when a project comes
 * back, shows the ProjectUpload form to choose the upload label. UploadAsync sends one file for a
 * project id with a service client that is disposed after the awaited upload.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Evvovex.Revit.Views;
using Evvovex.Revit.Commands.BaseTypes;
using System.Threading.Tasks;
using Evvovex.APIClient.Revit;

namespace Evvovex.Revit.Commands
{
    /// <summary>External command: Export the current project to glTF and upload it to Evvovex.</summary>
    [Transaction(TransactionMode.Manual)]
    class UploadProject : BaseCommand
    {
        // METHODS
        // Public Methods
        public override void CreateButton(RibbonPanel panel)
        {
            var button = panel.AddItem(new PushButtonData(GetType().Name, "Upload\nModel",
                App.AssemblyLocation, GetType().FullName))
                as PushButton;
            button.LargeImage = App.LoadIcon("EvvovexIcon32.png");
            button.AvailabilityClassName = typeof(ActionAvail).FullName;
        }

        public override Result Execute(ExternalCommandData commandData,ref string message, ElementSet elements)
        {
            var uidoc = commandData.Application.ActiveUIDocument;
            if (uidoc != null)
            {
                Upload(uidoc.Document);
            }
            return Result.Succeeded;
        }

        public static void Upload(Document doc)
        {
            var project = ExportProject.Export(doc);

            // A null project means the export was cancelled or failed; any error has already been
            // shown.
            if (project != null)
            {
                // select upload label (date/desc)
                var selectLabelForm = new ProjectUpload(project);
                // Show, not ShowDialog, so Upload returns at once and Execute reports Succeeded
                // while the form is still open.
                selectLabelForm.Show();

            }
        }

        public static async Task<bool> UploadAsync(int projectId, string filePath)
        {
            using (var api = new EvvovexCloud())
            {
                // The await is inside the using, so the client lives until the upload finishes.
                return await api.UploadFile(projectId, filePath);
            }
        }
    }
}
