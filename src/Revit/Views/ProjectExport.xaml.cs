/*
 * Shows a window where the user picks a cloud site, a 3D view and glTF export options, then writes
 * those choices into the chosen project's export settings. The constructor starts an asynchronous
 * load of sites from the cloud API, and each site is wrapped in a Project bound to the current
 * Revit document. Choosing a project refills the view list, checkboxes and text boxes from that
 * project's stored settings. Clicking Export copies the controls back into the same settings
 * object and clears Cancelled. The caller reads SelectedProject and Cancelled once the window has
 * closed.
 */
using Evvovex.APIClient.Revit;
using Evvovex.Data;
using Evvovex.Revit.Views.BaseTypes;
using Autodesk.Revit.DB;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FD = System.Windows.Forms;

namespace Evvovex.Revit.Views {

    /// <summary>
    /// Interaction logic for ProjectExport.xaml
    /// </summary>
    public partial class ProjectExport : BaseWindow {
        /// <summary>
        /// Project selected for upload
        /// </summary>
        public Project SelectedProject { get { return projSelector.SelectedItem as Project; } }

        /// <summary>
        /// Whether 'Export' button clicked or 'Cancel'
        /// </summary>
        public bool Cancelled { get; private set; } = true;



        /// <summary>
        /// ProjectExport window constructor
        /// </summary>
        public ProjectExport(Document doc) {
            InitializeComponent();
            // GetSites is async void and is not awaited, so the window can appear before the site
            // list arrives.
            GetSites(doc);
        }

        /// <summary>
        /// Call Evvovex cloud API to get cloud project Sites and map them to projects
        /// </summary>
        /// <param name="doc">Current document</param>
        private async void GetSites(Document doc) {
            getProjectsProgress.Visibility = Visibility.Visible;

            using (var api = new EvvovexCloud(null)) {
                var Sites = await api.GetAllSites();
                // With no sites, a single placeholder item is shown and the window is disabled, so
                // nothing can be exported.
                if (Sites.Count > 0) {
                    projSelector.ItemsSource = Sites.Select(s => new Project(doc, s)).ToList();
                    // The handler is attached before SelectedIndex is set below, so selecting
                    // index 0 fires it and fills the view list and options for the first project.
                    // In the no-site branch it is never attached, and the placeholder never fills
                    // them.
                    projSelector.SelectionChanged += ProjSelector_SelectionChanged;
                    IsEnabled = true;
                } else {
                    projSelector.ItemsSource = new[] { Project.MissingProjects };
                    IsEnabled = false;
                }
                projSelector.SelectedIndex = 0;
            }

            getProjectsProgress.Visibility = Visibility.Collapsed;
        }

        private void ProjSelector_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Reads the project from the sender instead of SelectedProject, though both point to
            // the same ComboBox.
            var currentProject = (sender as ComboBox).SelectedItem as Project;
            SetupViewSelector(currentProject);

            exportHierarchy.IsChecked = currentProject.ExportSettings.GLTFExportConfigs.ExportHierarchy;
            exportLinks.IsChecked = currentProject.ExportSettings.GLTFExportConfigs.ExportLinkedModels;
            embedLinks.IsChecked = currentProject.ExportSettings.GLTFExportConfigs.EmbedLinkedModels;
            exportParams.IsChecked = currentProject.ExportSettings.GLTFExportConfigs.ExportParameters;
            embedParams.IsChecked = currentProject.ExportSettings.GLTFExportConfigs.EmbedParameters;
            singleBinCheckbox.IsChecked = currentProject.ExportSettings.GLTFExportConfigs.UseSingleBinary;
            exportMaterials.IsChecked = currentProject.ExportSettings.GLTFExportConfigs.ExportMaterials;
            fileNameTextbox.Text = currentProject.ExportSettings.ExportModelName;
            outputdirTextbox.Text = currentProject.ExportSettings.ExportPath;
        }

        private void SetupViewSelector(Project proj) {
            Document doc = proj.Document;
            // Collects every non-type element in the Views category whose ViewType is ThreeD, then
            // casts each to View3D.
            var views = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_Views)
                .WhereElementIsNotElementType()
                .ToElements()
                .Cast<View>()
                .Where(x => x.ViewType == ViewType.ThreeD)
                .Cast<View3D>()
                .ToList()
            ;

            if (views.Count() > 0) {
                viewSelector.ItemsSource = views;

                // select 3d view currently opened, else select first 3d view
                View3D activeView = doc.ActiveView as View3D;
                // Picks the list entry whose Id equals the active view's Id. If the active view is
                // 3D but has no match, no item is selected here.
                if (activeView != null) {
                    foreach (View3D view in viewSelector.ItemsSource) {
                        if (view.Id == activeView.Id) {
                            viewSelector.SelectedItem = view;
                        }
                    }
                } else {
                    viewSelector.SelectedIndex = 0;
                }
            } else {
                // The selector keeps its previous items when the document has no 3D views.
                App.ShowError("Model does not have any 3d views");
            }
        }

        private void exportButton_Click(object sender, RoutedEventArgs e) {
            // Stops before any settings are changed, so a bad path leaves the project's stored
            // settings as they were.
            if (!Directory.Exists(outputdirTextbox.Text)) {
                App.ShowWarning("Output directory does not exist");
                return;
            }

            // The selected project's own settings object, which is modified in place.
            var settings = SelectedProject.ExportSettings;
            // IsChecked is null only for an indeterminate checkbox. In that case ?? keeps the
            // value already stored.
            settings.GLTFExportConfigs.ExportHierarchy = exportHierarchy.IsChecked ?? settings.GLTFExportConfigs.ExportHierarchy;
            settings.GLTFExportConfigs.ExportLinkedModels = exportLinks.IsChecked ?? settings.GLTFExportConfigs.ExportLinkedModels;
            settings.GLTFExportConfigs.EmbedLinkedModels = embedLinks.IsChecked ?? settings.GLTFExportConfigs.EmbedLinkedModels;
            settings.GLTFExportConfigs.ExportParameters = exportParams.IsChecked ?? settings.GLTFExportConfigs.ExportParameters;
            settings.GLTFExportConfigs.EmbedParameters = embedParams.IsChecked ?? settings.GLTFExportConfigs.EmbedParameters;
            settings.GLTFExportConfigs.ExportMaterials = exportMaterials.IsChecked ?? settings.GLTFExportConfigs.ExportMaterials;
            settings.GLTFExportConfigs.UseSingleBinary = singleBinCheckbox.IsChecked ?? settings.GLTFExportConfigs.UseSingleBinary;
            settings.ExportModelName = fileNameTextbox.Text;
            settings.ExportPath = outputdirTextbox.Text;
            // With allViews checked, the whole list of 3D views built in SetupViewSelector is
            // exported. Otherwise a one-item list holds the selected view.
            settings.ExportViews = (allViews.IsChecked == true) ? (viewSelector.ItemsSource as System.Collections.Generic.List<View3D>)
                : new System.Collections.Generic.List<View3D> { viewSelector.SelectedItem as View3D };

            // Set before Close so that the caller sees the export request once the window is gone.
            Cancelled = false;
            Close();
        }

        private void pickDirButton_Click(object sender, RoutedEventArgs e) {
            var dialog = new FD.FolderBrowserDialog { Description = "Select output directory" };
            if (FD.DialogResult.OK == dialog.ShowDialog()) {
                outputdirTextbox.Text = dialog.SelectedPath;
            }
        }

        private void openDirButton_Click(object sender, RoutedEventArgs e) {
            // Passes the raw text of the output directory box straight to Process.Start.
            System.Diagnostics.Process.Start(outputdirTextbox.Text);
        }
    }
}
