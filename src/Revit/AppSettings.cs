using System.IO;

namespace Evvovex.Revit
{
    class AppSettings
    {
        public static readonly string SettingsPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".evvovex");
        
        /// <summary>
        /// Runs on first use of any AppSettings member, so the ~/.evvovex folder exists once
        /// SettingsPath is read.
        /// </summary>
        static AppSettings()
        {
            if(!Directory.Exists(SettingsPath))
            {
                Directory.CreateDirectory(SettingsPath);
            }
        }
    }
}
