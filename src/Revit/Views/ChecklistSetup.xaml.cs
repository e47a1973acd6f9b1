/*
 * Dialog for starting a checklist. It loads the user's sites as Project items into a selector,
 * then validates the typed name on confirm. After the dialog closes, callers read ChecklistName
 * and SelectedProject; ChecklistName stays empty unless the create button passed validation.
 */
using Evvovex.APIClient.Revit;
using Evvovex.Revit.Views.BaseTypes;
using Autodesk.Revit.DB;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Evvovex.Revit.Views
{
    /// <summary>
    /// Interaction logic for ChecklistSetup.xaml
    /// </summary>
    public partial class ChecklistSetup : BaseWindow
    {
        public string ChecklistName = string.Empty;
        public Project SelectedProject => projSelector.SelectedItem as Project;

        public ChecklistSetup(Document doc)
        {
            InitializeComponent();
            checklistNameTbox.Text = "Checklist Task " + DateTime.Now.ToString();
            // GetSites is async void, so the constructor returns before the sites arrive. The
            // window is enabled only once loading ends, and an exception from GetAllSites is not
            // caught here.
            GetSites(doc);
        }

        private async void GetSites(Document doc)
        {
            using (var api = new EvvovexCloud(null))
            {
                var result = await api.GetAllSites();
                projSelector.ItemsSource = result.Select(s => new Project(doc, s)).ToList();
            }
            projSelector.SelectedIndex = 0;
            this.IsEnabled = true;
        }

        private void createChecklistButton_Click(object sender, RoutedEventArgs e)
        {
            string err;
            if(VerifyChecklistName(checklistNameTbox.Text, out err)) 
            {
                ChecklistName = checklistNameTbox.Text;
                Close();
            }
            else
            {
                App.ShowWarning(err);
            }
        }

        /// <summary>
        /// Rejects only empty text and commas, so a name of spaces alone passes.
        /// </summary>
        private bool VerifyChecklistName(string name, out string err)
        {
            err = string.Empty;

            if (string.IsNullOrEmpty(name))
            {
                err = "Checklist name can not be empty";
                return false;
            }

            if (name.Contains(","))
            {
                err = "Checklist name can not contain comma \",\"";
                return false;
            }

            return true;
        }
    }
}
