/*
 * Saves objects as JSON text in files under the app settings directory and reads them back, with
 * each file name joined to that directory.
 */
using System.IO;
using Evvovex.Revit;
using Newtonsoft.Json;

namespace Evvovex.APIClient.Revit
{
  internal class SecureStorage : ISecureStore
  {
    public string DirectoryPath()
    {
      return AppSettings.SettingsPath;
    }

    public bool Exists(string fileName)
    {
      return File.Exists(FullPath(fileName));
    }

    public void Store(object thing, string fileName)
    {
      File.WriteAllText(FullPath(fileName), JsonConvert.SerializeObject(thing));
    }

    public T Retrieve<T>(string fileName) where T : class
    {
      // A missing file gives null text, so null is returned without deserializing.
      return Retrieve(fileName) is string text ? JsonConvert.DeserializeObject<T>(text) : null;
    }

    public string Retrieve(string fileName)
    {
      return Exists(fileName)
        ? File.ReadAllText(FullPath(fileName))
        : default;
    }

    public bool Delete(string fileName)
    {
      try
      {
        // File.Delete does not throw for a missing file, so that case also returns true; other
        // failures return false.
        File.Delete(FullPath(fileName));
        return true;
      }
      catch
      {
        return false;
      }
    }

    private string FullPath(string fileName)
    {
      return Path.Combine(DirectoryPath(), fileName);
    }
  }
}
