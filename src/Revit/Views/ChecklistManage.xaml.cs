/*
 * Code-behind of the checklist manager. Construction loads all sites into the project selector.
 * When sites exist, a selection handler is attached and index 0 is selected, which fetches that
 * project's site cards into the list. Select closes the window, fetches the chosen card in full
 * and selects its elements in Revit. Sync closes it and writes all loaded cards into element
 * parameters. _checklists holds the cards from the last fetch and is what Sync uses.
 */
using Evvovex.APIClient.Revit;
using Evvovex.Data;
using Evvovex.Revit.Commands;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Evvovex.Revit.Views
{
    /// <summary>
    /// Interaction logic for ChecklistManage.xaml
    /// </summary>
    public partial class ChecklistManage
    {
        private Project _project { get; }
        private Autodesk.Revit.UI.UIDocument _uidoc { get; }

        /// <summary>
        /// Replaced on each project change. Sync passes this whole set, not only the selected item.
        /// </summary>
        private IList<SiteCards> _checklists { get; set; }

        public Project SelectedProject => projSelector.SelectedItem as Project;

        public ChecklistManage(Autodesk.Revit.UI.UIDocument uidoc)
        {
            InitializeComponent();
            _uidoc = uidoc;
            // GetSites is async void, so the constructor returns at its first await and the window
            // can appear before the sites arrive.
            GetSites(uidoc.Document);
        }

        private async void GetSites(Document doc)
        {
            getProjectsProgress.Visibility = Visibility.Visible;
            using (var api = new EvvovexCloud())
            {
                var sites = await api.GetAllSites();
                // populate project selector
                if (sites?.Count > 0)
                {
                    projSelector.ItemsSource = sites.Select(s => new Project(doc, s)).ToList();
                    // The handler is attached after the items are set and before SelectedIndex is
                    // set to 0. Setting the index therefore fires it and loads the checklists for
                    // the first project.
                    projSelector.SelectionChanged += ProjSelector_SelectionChanged;
                    IsEnabled = true;
                }
                else
                {
                    projSelector.ItemsSource = new Project[] { Project.MissingProjects };
                    // With no sites the selector shows only the MissingProjects placeholder, the
                    // window is disabled, and no handler is attached, so no checklists load.
                    IsEnabled = false;
                }

                // set item selection
                projSelector.SelectedIndex = 0;
            }
            getProjectsProgress.Visibility = Visibility.Hidden;
        }

        private async void ProjSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // get selected project (triggered by selector)
            var selectedProject = (sender as ComboBox).SelectedItem as Project;

            // populate checklists
            try
            {
                // This is an async void handler, so an exception not caught here would reach no
                // caller; it is shown as an error instead.
                await InitChecklists(selectedProject);
            }
            catch (Exception ex)
            {
                getProgress.Visibility = Visibility.Hidden;
                App.ShowError(ex.Message);
            }
        }

        private async Task InitChecklists(Project project)
        {
            getProgress.Visibility = Visibility.Visible;
            using (var api = new EvvovexCloud())
            {
                _checklists = await api.GetSiteCards(project.Site);
                // The list is refilled only when the result is a List<SiteCards>. Null, or another
                // IList type, leaves the earlier items showing.
                if (_checklists is List<SiteCards> checklists)
                {
                    checkLists.Items.Clear();
                    foreach (var checklist in checklists)
                    {
                        checkLists.Items.Add(checklist);
                    }
                }
            }

            // Sync is enabled whenever any result came back, even one that did not refill the
            // list.
            syncButton.IsEnabled = _checklists != null;
            checkLists.IsEnabled = true;
            getProgress.Visibility = Visibility.Hidden;
        }

        private async void selectButton_Click(object sender, RoutedEventArgs e)
        {
            // The window closes first. The fields and SelectedProject stay readable for the
            // awaited fetch that follows.
            Close();
            var checklist = (SiteCards)checkLists.SelectedItem;
            if (checklist != null)
            {
                using (var api = new EvvovexCloud())
                {
                    // Get full checklist details (w/ list items)
                    var card = await api.GetCard(checklist);
                    // The bool from SelectElements is ignored, so a card with no matching elements
                    // changes nothing silently.
                    ManageChecklists.SelectElements(SelectedProject, card, _uidoc);
                }
            }
        }

        private void syncButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
            // Runs synchronously after Close, opening its own transaction on the selected
            // project's document.
            ManageChecklists.SyncChecklists(SelectedProject, _checklists);
        }

        private void checkLists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The select button is enabled once any checklist is selected and is not disabled
            // again here.
            if (checkLists.SelectedItem is SiteCards)
                selectButton.IsEnabled = true;
        }
    }
}
