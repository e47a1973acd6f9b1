/*
 * Revit add-in entry point. Startup builds an Evvovex ribbon tab with an info panel and a project
 * panel, and checks the saved login in the background. Sign-in state lives in one static flag;
 * every path that changes it raises AuthenticatedChanged. Static helpers cover icons, dialogs,
 * timestamps and byte-size text. ExportSettings gives each export its own temp folder, and Project
 * pairs a Revit document with a cloud site.
 */
using System.Reflection;
using System.Windows.Media;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.IO;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using Evvovex.Revit.Commands;
using System.Reflection.Emit;
using Evvovex.APIClient.Revit;
using Evvovex.APIClient;
using System.Threading.Tasks;

namespace Evvovex.Revit
{
    class App : IExternalApplication
    {
        /// <summary>
        /// Assigned only after every ribbon step succeeds, so it stays null if startup failed;
        /// GetRevitWindow catches the resulting exception and returns null.
        /// </summary>
        private static UIControlledApplication _uiapp;
        /// <summary>
        /// Written by the background check in OnStartup and by the sign-in and sign-out methods,
        /// which may run on different threads.
        /// </summary>
        private static bool _isAuthenticated = false;
        internal static bool IsAuthenticated { get => _isAuthenticated; }
        public static string AssemblyLocation { get => Assembly.GetExecutingAssembly().Location; }
        public static System.Version AssemblyVersion { get => Assembly.GetExecutingAssembly().GetName().Version; }
        public static string UserHome { get => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); }
        public static string UserTemp { get => Environment.ExpandEnvironmentVariables("%TEMP%"); }
        private static RibbonPanel _infoPanel;
        private static RibbonPanel _projPanel;

        public const string AppName = "Evvovex for Revit";
        public const string TabName = "Evvovex";

        public Result OnStartup(UIControlledApplication uiapp)
        {
            try
            {
                // Run in the background, not on Revit's thread
                Task.Run(async () =>
                {
                    using (EvvovexCloud api = new EvvovexCloud(null))
                    {
                        _isAuthenticated = await api.IsLoggedIn();
                        // Sender and arguments are both null, so handlers must read
                        // IsAuthenticated rather than rely on the event data.
                        AuthenticatedChanged?.Invoke(null, null);
                    }
                });

                uiapp.CreateRibbonTab(TabName);

                _infoPanel = uiapp.CreateRibbonPanel(TabName, $"Evvovex v{AssemblyVersion.Major}.{AssemblyVersion.Minor}");
                var signInCmd = new SignIn();
                var signOutCmd = new SignOut();
                signInCmd.CreateButton(_infoPanel);
                signOutCmd.CreateButton(_infoPanel);
                
                _projPanel = uiapp.CreateRibbonPanel(TabName, "Project");
                var exportCmd = new UploadProject();
                var createChecklist = new CreateChecklist();
                var manageChecklists = new ManageChecklists();

                exportCmd.CreateButton(_projPanel);
                createChecklist.CreateButton(_projPanel);
                manageChecklists.CreateButton(_projPanel);
                
                _uiapp = uiapp;                
            }
            catch (Exception e)
            {
                ShowError(e.Message);
                return Result.Failed;
            }

            return Result.Succeeded;
        }
		

        public Result OnShutdown(UIControlledApplication a)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// If LogIn throws, the catch leaves the flag at its previous value and skips the event;
        /// the caller gets the unchanged state.
        /// </summary>
        internal static async Task<bool> WaitForSignIn(IDialogue handler)
        {
            try
            {
                using (EvvovexCloud api = new EvvovexCloud(handler))
                {
                    _isAuthenticated = await api.LogIn();
                }
                AuthenticatedChanged?.Invoke(null, null);
            }
            catch { }
            return _isAuthenticated;
        }

        /// <summary>
        /// A failed login is reported through the handler with EvvovexCloud.ErrorMessage. A null
        /// handler throws there, the catch swallows it, and no event is raised.
        /// </summary>
        internal static async Task<bool> WaitForSignIn(IDialogue handler, string email, string password)
        {
            try
            {
                using (EvvovexCloud api = new EvvovexCloud(handler))
                {
                    _isAuthenticated = await api.LogIn(email, password);
                    if(!_isAuthenticated)
                    {
                        handler.Show(EvvovexCloud.ErrorMessage, false);
                    }
                }
                AuthenticatedChanged?.Invoke(null, null);
            }
            catch { }
            return _isAuthenticated;
        }

        /// <summary>
        /// LogOut returning true means the session ended, so the flag is its negation; the result
        /// is true when the user is still signed in.
        /// </summary>
        internal static async Task<bool> WaitForSignOut(IDialogue handler)
        {
            try
            {
                using (EvvovexCloud api = new EvvovexCloud(handler))
                {
                    _isAuthenticated = ! await api.LogOut();
                }
                AuthenticatedChanged?.Invoke(null, null);
            }
            catch { }
            return _isAuthenticated;
        }

        internal static event EventHandler AuthenticatedChanged;
        public static ImageSource LoadIcon(string iconName)
        {
            // iconName is a file name embedded under Evvovex.Revit.Embedded, such as
            // "EvvovexIcon16.png". An unknown name gives a null stream and the decoder throws.
            return LoadBitmapResource($"Evvovex.Revit.Embedded." + iconName);
        }
        public static ImageSource LoadBitmapResource(string embeddedPath)
        {
            // Only the first frame of the embedded PNG is used.
            return new PngBitmapDecoder(Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedPath), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
        }
        public static void ShowMessage(string message)
        {
            TaskDialog.Show(AppName, message);
        }
        public static void ShowWarning(string message)
        {
            MessageBox.Show(message, AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        public static void ShowError(string message)
        {
            MessageBox.Show(message, AppName, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        public static Window GetRevitWindow()
        {
            try
            {
                // The `as` cast yields null if the root visual isn't a WPF Window, and any
                // exception (such as an unset _uiapp) also gives null.
                return HwndSource.FromHwnd(_uiapp.MainWindowHandle).RootVisual as Window;
            }
            catch
            {
                return null;
            }
        }
        public static void EnsureDir(string path)
        {
            Directory.CreateDirectory(path);
        }
        public static string AppendTimeStamp(string baseString)
        {
            // The text follows the current culture's short formats. Slashes and colons become
            // dashes so the result can go in a file name, and nothing separates it from
            // baseString.
            var date = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
            date = date.Replace('/', '-').Replace(':', '-');
            baseString += date;
            return baseString;
        }

        static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
        /// <summary>
        /// Divides by 1024 while the rounded quotient is at least 1. Decimal Math.Round rounds
        /// halves to even: 512 gives 0.5, which rounds to 0, so "512.0 bytes". 513 becomes "0.5
        /// KB", and 1536 gives 1.5, then 0.0015, so "1.5 KB".
        /// </summary>
        public static string SizeSuffix(Int64 value)
        {
            if (value < 0) { return "-" + SizeSuffix(-value); }

            int mag = 0;
            decimal adjustedSize = value;
            while (Math.Round(adjustedSize / 1024m) >= 1)
            {
                adjustedSize /= 1024m;
                mag += 1;
            }

            return string.Format("{0:n1} {1}", adjustedSize, SizeSuffixes[mag]);
        }

    }
    /// <summary>
    /// Every construction makes a new GUID and creates a matching folder under the user's temp
    /// directory, so each Project gets its own export folder.
    /// </summary>
    public class ExportSettings
    {
        internal ExportSettings()
        {
            ExportId = Guid.NewGuid();
            ExportPath = Path.Combine(App.UserTemp, ExportId.ToString());
            App.EnsureDir(ExportPath);
        }

        public Guid ExportId { get; private set; }
        public string ExportModelName = "model";
        public string ExportPath { get; set; } = string.Empty;

        // Passed directly to exporter
        public GLTFRevitExport.GLTFExportConfigs GLTFExportConfigs = new GLTFRevitExport.GLTFExportConfigs() { ExportLinkedModels = true, CopyrightMessage = $"© {System.DateTime.Now.Year} Evvovex " };
        public List<View3D> ExportViews { get; set; } = null;
    }
    public class Project
    {
        internal Project(Document doc, Data.Site site)
        {
            Document = doc;
            ExportSettings = new ExportSettings();
            Site = site;
        }

        /// <summary>
        /// Placeholder with no document, built once on first use of Project; its constructor still
        /// creates a temp export folder.
        /// </summary>
        public static Project MissingProjects { get; } = new Project(null, new Data.Site() { siteName = "???", siteDescription = "No projects found under this user account" });

        public Data.Site Site { get; }
        /// <summary>
        /// Id, Name and Description read straight through to Site, so they reflect changes made to
        /// that object.
        /// </summary>
        public int Id { get => Site.id; }
        public string Name {get => Site.siteName;}
        public string Description { get => Site.siteDescription; }
        public Document Document { get; private set; }
        public ExportSettings ExportSettings { get; private set; }
    }
}
