/*
 * Keeps each object as a JSON text file in one folder, which the constructor makes if it is
 * absent, and joins each name to that folder's full path. Store overwrites. The text Retrieve
 * gives null for a missing file, and the typed Retrieve deserializes that text.
 */
using System.IO;
using Evvovex.APIClient;
using Newtonsoft.Json;

namespace Evvovex.Example
{
    /// <summary>
    /// A secure store that keeps each thing as a JSON file in a folder of its own.
    /// </summary>
    public class FileSecureStore : ISecureStore
    {
        private readonly string _directory;

        public FileSecureStore(string directory)
        {
            _directory = Directory.CreateDirectory(directory).FullName;
        }

        public string DirectoryPath() => _directory;
        public void Store(object thing, string fileName) => File.WriteAllText(FullPath(fileName), JsonConvert.SerializeObject(thing));
        public T Retrieve<T>(string fileName) where T : class => Retrieve(fileName) is string text ? JsonConvert.DeserializeObject<T>(text) : null;
        public string Retrieve(string fileName) => Exists(fileName) ? File.ReadAllText(FullPath(fileName)) : null;
        public bool Exists(string fileName) => File.Exists(FullPath(fileName));

        public bool Delete(string fileName)
        {
            // File.Delete does not throw for a missing file, so this answers true either way.
            File.Delete(FullPath(fileName));
            return true;
        }

        private string FullPath(string fileName) => Path.Combine(_directory, fileName);
    }
}
