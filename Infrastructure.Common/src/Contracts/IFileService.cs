/*
 * Declares file storage operations: generic async save and load of typed content, a time-based
 * cache freshness check, raw byte saves into a folder or a temporary location, existence checks,
 * deletion of files, folders and caches, a personal path lookup, and text decompression.
 * DownloadService relies on FileExist, SaveFile and SaveFileTemporal.
 */
using System.Threading.Tasks;

namespace Infrastructure.Common.Contracts
{
    public interface IFileService
    {
        Task SaveAsync<T>(string fileName, T content, string contentFolder = null);

        Task<T> LoadAsync<T>(string filename, string contentFolder = null);

        Task<bool> ExistRecentCache(string fileName, int cacheTime, string contentFolder = null);

        void Delete(string fileName);

        void DeleteFolder(string folderName);

        void SaveFile(byte[] byteArray, string fileName, string path, string contentFolder);

        void SaveFileTemporal(byte[] byteArray, string fileName);

        Task<byte[]> GetFile(string fileName, string contentFolder);

        Task<bool> FileExist(string fileName, string contentFolder);

        string GetPersonalPath(string contentFolder);

        void DeleteCache(string fileName, string contentFolder = null);

        Task DeleteFiles(string contentFolder = null);

        string Decompress(string compressedText);
    }
}
