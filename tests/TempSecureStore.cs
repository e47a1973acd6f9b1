using System.IO;
using Evvovex.APIClient;
using Newtonsoft.Json;

namespace Evvovex.Tests
{
    /// <summary>
    /// A secure store in a folder of its own, as a library caller hands one in.
    /// </summary>
    public class TempSecureStore : ISecureStore
    {
        private readonly string _directory = Directory.CreateTempSubdirectory("evvovex").FullName;

        public string DirectoryPath() => _directory;
        public void Store(object thing, string fileName) => File.WriteAllText(FullPath(fileName), JsonConvert.SerializeObject(thing));
        public T Retrieve<T>(string fileName) where T : class => JsonConvert.DeserializeObject<T>(Retrieve(fileName));
        public string Retrieve(string fileName) => Exists(fileName) ? File.ReadAllText(FullPath(fileName)) : null;
        public bool Exists(string fileName) => File.Exists(FullPath(fileName));

        public bool Delete(string fileName)
        {
            File.Delete(FullPath(fileName));
            return true;
        }

        private string FullPath(string fileName) => Path.Combine(_directory, fileName);
    }
}
