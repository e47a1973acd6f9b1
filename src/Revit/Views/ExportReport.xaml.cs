/*
 * Shows elements that were not exported in a data grid. Close and continue both just close the
 * window, and the copy action puts the first selected cell's text on the clipboard.
 */
using Evvovex.Data;
using Evvovex.Revit.Objects;
using Evvovex.Revit.Views.BaseTypes;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Evvovex.Revit.Views
{
    /// <summary>
    /// Interaction logic for ExportReport.xaml
    /// </summary>
    public partial class ExportReport : BaseWindow
    {
        /// <summary>
        /// Static, so each new ExportReport replaces the collection that every instance shares
        /// through NonExportedElements.
        /// </summary>
        private static ObservableCollection<ElementObject> _nonExportedElements;
        static public ObservableCollection<ElementObject> NonExportedElements
        {
            get => _nonExportedElements;
            set
            {
                _nonExportedElements = value;
            }
        }

        public ExportReport(List<ElementObject> nonExportedElements)
        {
            InitializeComponent();
            // The list is copied into a new collection, so later changes to the caller's list
            // don't reach the grid.
            NonExportedElements = new ObservableCollection<ElementObject>(nonExportedElements);
            NonExportedElements_Datagrid.ItemsSource = NonExportedElements;
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void copyToClipboad_Click(object sender, RoutedEventArgs e)
        {
            if (NonExportedElements_Datagrid.SelectedCells.Count == 0)
            {
                return;
            }
            var cell = NonExportedElements_Datagrid.SelectedCells[0];
            // Assumes each column renders a TextBlock; a template column with other content would
            // make this cast throw.
            var text = ((TextBlock) cell.Column.GetCellContent(cell.Item)).Text;
            Clipboard.SetText(text);
        }
    }
}
