/*
 * Contract for storing objects under file names in one directory, then reading, checking or
 * deleting them.
 */
namespace Evvovex.APIClient
{
  public interface ISecureStore
  {
    string DirectoryPath();

    void Store(object thing, string fileName);
    T Retrieve<T>(string fileName) where T : class;
    string Retrieve(string fileName);
    bool Exists(string fileName);
    bool Delete(string fileName);
  }
}
