/*
 * Lists every file in the project's export directory and uploads each one to the cloud project.
 * Each file is shown with its size, its status and a message. PayloadItem raises change
 * notifications so that the list refreshes as uploads succeed or fail. A failed run leaves the
 * window open and turns the button into Retry. A retry sends only the files not yet uploaded. The
 * window will not close while an upload is running.
 */
using Evvovex.Revit.Views.BaseTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Evvovex.Revit.Views {
    /// <summary>
    /// Interaction logic for ProjectUpload.xaml
    /// </summary>
    public partial class ProjectUpload : BaseWindow {
        /// <summary>
        /// Set only while UploadEntries is running. Window_Closing reads it to block closing
        /// mid-upload.
        /// </summary>
        bool _uploadInProgress = false;

        private Project _project { get; set; }

        /// <summary>
        /// ProjectUpload window constructor
        /// </summary>
        public ProjectUpload(Project project) {
            InitializeComponent();
            _project = project;
            InitPayload();
        }

        private void InitPayload() {
            var items = new ObservableCollection<PayloadItem>();
            // Directory.GetFiles without a pattern returns only files at the top level of the
            // export path, not those in subfolders.
            var outputDirFiles = Directory.GetFiles(_project.ExportSettings.ExportPath);
            foreach (var file in outputDirFiles) {
                items.Add(new PayloadItem(file));
            }
            // One file of 100 MiB or more is enough to show the size warning, but the file is
            // still uploaded.
            if (items.Any((x) => x.IsTooLarge)) {
                sizeWarning.Visibility = Visibility.Visible;
            }
            payloadInfo.ItemsSource = items;
        }

        private async Task<bool> UploadEntries(IEnumerable<PayloadItem> entries) {
            bool success = true;
            _uploadInProgress = true;
            // Skips items already uploaded, so pressing Retry resends only files that failed or
            // were never tried.
            foreach (var item in entries.Where(x => !x.Uploaded)) {
                try {
                    // A false result is turned into an exception so that it shares the catch path
                    // below with thrown errors.
                    if (!await Commands.UploadProject.UploadAsync(_project.Id, item.ItemPath)) {
                        throw new Exception("Upload error");
                    }
                    item.Uploaded = true;
                } catch (Exception e) {
                    item.Errored = true;
                    item.Message = e.Message;
                    // A failure marks only this item and the loop moves on to the rest. The
                    // overall result becomes false.
                    success = false;
                }
            }
            _uploadInProgress = false;
            return success;
        }

        private async void uploadButton_Click(object sender, RoutedEventArgs e) {
            uploadButton.IsEnabled = false;
            uploadProgress.Visibility = Visibility.Visible;

            bool uploaded = await UploadEntries(payloadInfo.ItemsSource as IEnumerable<PayloadItem>);
            uploadProgress.Visibility = Visibility.Hidden;
            if (uploaded) {
                // _uploadInProgress has already been reset by UploadEntries, so Window_Closing
                // lets this Close through.
                Close();
                App.ShowMessage("Upload completed");
            } else {
                uploadButton.Content = "Retry";
                uploadButton.IsEnabled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            if (_uploadInProgress) {
                App.ShowMessage("Upload in progress");
                e.Cancel = true;
            }
        }

        private void closeButton_Click(object sender, RoutedEventArgs e) {
            Close();
        }
    }

    #region Upload Payload Item Helpers
    /// <summary>
    /// Holds one file's upload state for the list. Each setter raises PropertyChanged so that bound
    /// controls update.
    /// </summary>
    public class PayloadItem : INotifyPropertyChanged {
        private bool _uploaded = false;
        private bool _errored = false;
        private string _msg;

        internal PayloadItem(string payloadItemFilePath) {
            ItemPath = payloadItemFilePath;
            ItemName = Path.GetFileName(ItemPath);
        }

        public string ItemName { get; private set; }
        public string ItemPath { get; private set; }
        /// <summary>
        /// Reads the file length from disk on every access rather than caching it.
        /// </summary>
        public long ItemSize { get { return (new FileInfo(ItemPath)).Length; } }
        public string ItemPrettySize { get { return App.SizeSuffix(ItemSize); } }
        /// <summary>
        /// Converts bytes to MiB. For example, 104,857,600 bytes gives 100.0, which counts as too
        /// large.
        /// </summary>
        public bool IsTooLarge { get { return (((double)ItemSize / 1024) / 1024) >= 100; } }
        public bool Uploaded {
            get { return _uploaded; }
            // Any assignment, even false, also clears Errored and sets the success message.
            set { _uploaded = value; Errored = false; Message = "Successfully Uploaded"; OnPropertyChanged("Uploaded"); }
        }
        public bool Errored {
            get { return _errored; }
            set { _errored = value; OnPropertyChanged("Errored"); }
        }
        public string Message {
            get { return _msg; }
            set { _msg = value; OnPropertyChanged("Message"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name) {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
    #endregion
}
