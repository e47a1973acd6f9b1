/*
 * Exports a Revit project to glTF files on disk. Export(Document) asks for a project in
 * ProjectExport and, unless that is cancelled, calls Export(Project, out errors). That method
 * shows a progress window on its own STA thread, waits until the window exists, then runs the
 * exporter on the calling thread over each export view. Elements the exporter skipped are listed
 * in a modal report; then the package is built and each item is written under the export path. The
 * static _progressWindow is shared by both threads, and any exception closes the window and
 * becomes the error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;

using Evvovex.Data;
using Evvovex.Revit.Views;
using Evvovex.Revit.Commands.BaseTypes;
using Evvovex.Revit.Objects;
using GLTF2BIM.GLTF.Package.BaseTypes;
using GLTF2BIM.GLTF.Package;

namespace Evvovex.Revit.Commands
{
    /// <summary>External command: Export the current project to glTF.</summary>
    [Transaction(TransactionMode.Manual)]
    class ExportProject : BaseCommand
    {
        // PROPERTIES
        public static List<Element> NonExportedElements { get; set; } = new List<Element>();

        /// <summary>
        /// Written by the progress thread in startProgressWindow and read by the export thread. It
        /// is reset to null before each run so the spin wait sees the new window, not one left from
        /// an earlier export.
        /// </summary>
        private static ExportProgress _progressWindow = null;

        // METHODS
        // Public Methods
        public override void CreateButton(RibbonPanel panel)
        {
            var button = panel.AddItem(new PushButtonData(GetType().Name, "Export\nProject",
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
                Export(uidoc.Document);
            }
            return Result.Succeeded;
        }


        // Static Methods
        public static Project Export(Document doc)
        {
            var selectProject = new ProjectExport(doc);
            // Modal: the export only starts after this dialog is closed.
            selectProject.ShowDialog();

            if (!selectProject.Cancelled)
            {
                string errors;

                // attempt export
                if (Export(selectProject.SelectedProject, out errors))
                {
                    // The project is returned so UploadProject can carry on. Null means the dialog
                    // was cancelled or the export failed.
                    return selectProject.SelectedProject;
                }
                else
                {
                    App.ShowError(errors);
                }
            }

            return null;
        }

        /// <summary>
        /// Runs on the progress thread. The window is created there and Dispatcher.Run pumps its
        /// messages until the Closed handler shuts the dispatcher down.
        /// </summary>
        private static void startProgressWindow()
        {
            _progressWindow = new ExportProgress();
            // Closing the window shuts the dispatcher down, which ends this thread.
            _progressWindow.Closed += (s, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);

            Dispatcher.Run();
        }

        public static bool Export(Project project, out string errors)
        {
            try
            {


                // initialize progress animation
                // (on another thread)
                Thread progressThread = new Thread(() =>
                {
                    startProgressWindow();
                });

                // start progress animation
                _progressWindow = null;
                // WPF windows can only be created on an STA thread, so the state must be set
                // before Start.
                progressThread.SetApartmentState(ApartmentState.STA);
                progressThread.Start();

                // ProgressReporter below uses the window at once, so wait until the progress
                // thread has made it; until then the field is null.
                SpinWait.SpinUntil(() => _progressWindow != null);

                //Run main export on main thread


                // perform export
                var configs = project.ExportSettings.GLTFExportConfigs;

                // Only the Document node gets extras, an EvvovexExtras carrying the project id.
                // Every other node gets null.
                configs.ExtrasBuilder = (object node) =>
                {
                    var docNode = node as Document;
                    if (docNode != null)
                    {
                        return new GLTF.EvvovexExtras(project);
                    }
                    else
                    {
                        return null;
                    }
                };

                // The exporter reports a fraction, which is forwarded to the window under the
                // "Building Export Data" label.
                configs.ProgressReporter = (float value) =>
                {
                    _progressWindow.UpdateProgress(value, "Building Export Data");
                };

                // The exporter takes the configs here, so ExtrasBuilder and ProgressReporter must
                // be set before this line.
                var exporter = new GLTFRevitExport.GLTFExporter(project.Document, configs);

                // All views go into this one exporter, whose BuildGLTF is called once below.
                foreach (var view in project.ExportSettings.ExportViews)
                {
                    exporter.ExportView(view);
                }

                // report non exported elements
                if (GLTFRevitExport.GLTFExporter.NonExportedElements.Any())
                {
                    List<ElementObject> nonExportedElementObjs = new List<ElementObject>();
              
                    // NonExportedElements is static on GLTFExporter, not this class's own
                    // property; each element is wrapped in an ElementObject row for the report.
                    GLTFRevitExport.GLTFExporter.NonExportedElements.ForEach((e) =>
                    {
                        nonExportedElementObjs.Add(new ElementObject(e));
                    });

                    var reportWindow = new ExportReport(nonExportedElementObjs);
                    // ShowDialog blocks the export until the report is closed, and the progress
                    // window stays open meanwhile.
                    reportWindow.ShowDialog();
                }
                
                var packageItems = exporter.BuildGLTF();

                var outputDir = project.ExportSettings.ExportPath;
                var outputModelName = Path.GetFileNameWithoutExtension(project.ExportSettings.ExportModelName);
                
                var currentItemCount = 0;
                foreach (var packageItem in packageItems)
                {                  
                    // The fraction is taken before the increment, so 4 items report 0, 0.25, 0.5
                    // and 0.75. The float cast avoids integer division, which would give 0.
                    _progressWindow.UpdateProgress((float)currentItemCount / packageItems.Count,
                        "Writing Export Data");
                    currentItemCount++;

                    // Each item is tested against the three package types: model and JSON items
                    // are written as text, binary items through a BinaryWriter. An item of any
                    // other type is passed over without writing.
                    var modelItem = packageItem as GLTFPackageModelItem;
                    var jsonItem = packageItem as GLTFPackageJsonItem;
                    var binaryItem = packageItem as GLTFPackageBinaryItem;

                    if (null != modelItem)
                    {
                        // WriteAllText and File.Create below both overwrite an existing file of
                        // the same name in the output folder.
                        File.WriteAllText(Path.Combine(outputDir, modelItem.Uri), modelItem.Data);
                        continue;
                    }
                    if (null != jsonItem)
                    {
                        File.WriteAllText(Path.Combine(outputDir, jsonItem.Uri), jsonItem.Data);
                        continue;
                    }
                    if (null != binaryItem)
                    {
                        using (var fs = File.Create(Path.Combine(outputDir, binaryItem.Uri)))
                        using (var bw = new BinaryWriter(fs))
                        {
                            bw.Write(binaryItem.Data);
                        }
                        continue;
                    }
                }

                // close progress window
                _progressWindow.CloseProgress();

            }
            catch (Exception e)
            {
                // The null check covers a failure before the progress thread has made the window.
                _progressWindow?.CloseProgress();
                // The message, source and stack trace are joined into one text, which
                // Export(Document) shows through App.ShowError.
                errors =  e.Message + " @\n" + e.Source + "\n\n" + e.StackTrace;
                return false;
            }

            // The out parameter must also be assigned on success; the empty string marks no
            // errors.
            errors = string.Empty;
            return true;
        }

        private static void openInExplorer(string resourcePath)
        {
            Process.Start("explorer.exe", resourcePath);
        }
    }
}
