/*
 * Stores and reads application files under the personal documents folder, optionally inside a
 * content subfolder. It handles JSON-serialized objects, raw byte files, and cache files whose
 * freshness is judged by creation time. The async members run their file work on the thread pool
 * through Task.Run. The read paths turn missing files, and in LoadAsync and GetFile any exception,
 * into default or null instead of throwing. Decompress stands apart from the file work and unpacks
 * length-prefixed, Base64-encoded GZip text.
 */
using Infrastructure.Common.Contracts;
using System;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json;
using System.Linq;
using System.Text;

namespace Rallatia.Cross.Services
{
    public class FileService : IFileService
    {
        public async Task SaveAsync<T>(string fileName, T content, string contentFolder = null)
        {
            await Task.Run(() =>
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                if (!string.IsNullOrEmpty(contentFolder))
                {
                    path = Path.Combine(path, contentFolder);
                }

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string file = Path.Combine(path, fileName);

                // The existing file is removed first, so the new JSON fully replaces it.
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
                string text = JsonConvert.SerializeObject(content);
                File.WriteAllText(file, text);
            });
        }

        public async Task<TResponse> LoadAsync<TResponse>(string fileName, string contentFolder = null)
        {
            try
            {
                return await Task.Run(async() =>
                {
                    // FileExist builds the same path, so a missing file returns default before any
                    // directory check.
                    bool fileExist = await FileExist(fileName, contentFolder);

                    if (fileExist)
                    {                        
                        var path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                        if (!string.IsNullOrEmpty(contentFolder))
                        {
                            path = Path.Combine(path, contentFolder);
                        }

                        if (!Directory.Exists(path))
                        {
                            return default(TResponse);
                        }
                        var file = Path.Combine(path, fileName);

                        string text = File.ReadAllText(file);
                        // Files holding an empty object, only whitespace, or an empty JSON string
                        // count as no data and give default rather than a deserialized value.
                        if (text.Equals("{}") || string.IsNullOrEmpty(text.Trim()) || text.Equals("\"\""))
                        {
                            return default(TResponse);
                        }
                        return JsonConvert.DeserializeObject<TResponse>(text);
                    }
                    return default(TResponse);
                });
            }
            catch (Exception)
            {
                // Any failure inside the task, including a read error or malformed JSON, ends here
                // as default.
                return default(TResponse);
            }          
        }

        public void Delete(string fileName)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // Unlike the other members this takes no content folder, so only files directly in the
            // documents folder can be removed.
            string file = Path.Combine(path, fileName);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }        

        public void DeleteFolder(string folderName)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string folderPath = Path.Combine(path, folderName);

            if (Directory.Exists(folderPath))
            {
                var files = Directory.GetFiles(folderPath);

                foreach (var item in files)
                {
                    // Attributes are reset to Normal first so read-only files can be deleted.
                    File.SetAttributes(item, FileAttributes.Normal);
                    File.Delete(item);
                }

                // The delete is non-recursive: a folder that still holds subfolders makes this
                // throw.
                Directory.Delete(folderPath, false);
            }

        }

        #region Cache

        public async Task<bool> ExistRecentCache(string fileName, int cacheTime, string contentFolder = null)
        {
            return await Task.Run(() =>
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                if (!string.IsNullOrEmpty(contentFolder))
                {
                    path = Path.Combine(path, contentFolder);
                }

                var file = Path.Combine(path, fileName);
                if (File.Exists(file))
                {
                    //Comprobación TTL del fichero
                    DateTime fileCreation = File.GetCreationTime(file);
                    // cacheTime is in hours, since the TimeSpan arguments are days, hours,
                    // minutes, seconds: with 6, a file created 5 hours ago is recent and one
                    // created 7 hours ago is not.
                    if (fileCreation > DateTime.Now.Subtract(new TimeSpan(0, cacheTime, 0, 0))) //se usan horas para cachear con distintas frecuencias
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            });
        }

        public void SaveFile(byte[] byteArray, string fileName, string path, string contentFolder)
        {
            // path is split on '/' and empty segments are skipped: "a//b/" yields the folders a
            // and then a/b under the content folder, each created if missing.
            var pathList = path.Split('/').ToList();
            var newPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            newPath = Path.Combine(newPath, contentFolder);

            if (!Directory.Exists(newPath))
            {
                Directory.CreateDirectory(newPath);
            }

            foreach (var item in pathList)
            {
                if (item != "")
                {
                    var newDir = Path.Combine(newPath, item);
                    if (!Directory.Exists(newDir))
                    {
                        Directory.CreateDirectory(newDir);
                    }
                    newPath = Path.Combine(newPath, item);
                }
            }


            var file = Path.Combine(newPath, fileName);

            // WriteAllBytes overwrites an existing file of the same name.
            File.WriteAllBytes(file, byteArray);

        }

        public void SaveFileTemporal(byte[] byteArray, string fileName)
        {
            var folderPath = Path.GetTempPath();
            var path = Path.Combine(folderPath, fileName);

            // Nothing is written for an empty name or when a directory already has that name; an
            // existing file is overwritten.
            if (!Directory.Exists(path) && fileName != "")
            {
                File.WriteAllBytes(path, byteArray);
            }
        }


        public async Task<byte[]> GetFile(string fileName, string contentFolder)
        {
            return await Task.Run(() =>
            {
                try
                {
                    var path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    path = Path.Combine(path, contentFolder);
                    var file = Path.Combine(path, fileName);
                    if (File.Exists(file))
                    {
                        return File.ReadAllBytes(file);
                    }
                    // A missing file and any read error both give null, so callers cannot tell
                    // them apart.
                    return null;
                }
                catch
                {
                    return null;
                }
            });
        }

        public string GetPersonalPath(string contentFolder)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // The trailing separator lets callers append a file name directly.
            path = Path.Combine(path, contentFolder + "/");
            return path;
        }

        public async Task<bool> FileExist(string fileName, string contentFolder)
        {
            return await Task.Run(() =>
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                // Here only null skips the subfolder; an empty string combines to the same path
                // anyway.
                if (contentFolder != null)
                {
                    path = Path.Combine(path, contentFolder);
                }

                var file = Path.Combine(path, fileName);
                return File.Exists(file);
            });
        }

        public void DeleteCache(string fileName, string contentFolder = null)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (!string.IsNullOrEmpty(contentFolder))
            {
                path = Path.Combine(path, contentFolder);
            }

            var file = Path.Combine(path, fileName);
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        public async Task DeleteFiles(string contentFolder = null)
        {
            await Task.Run(() =>
            {
                var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);         //Recuperamos el path
                string path = documentsPath;
                if (!string.IsNullOrEmpty(contentFolder))
                {
                    path = Path.Combine(documentsPath, contentFolder);
                }

                if (Directory.Exists(path))
                {
                    // Only top-level files are deleted; subfolders and their contents stay. With
                    // no folder given, this clears the documents folder itself.
                    string[] files = Directory.GetFiles(path);
                    foreach (var item in files)
                    {
                        File.SetAttributes(item, FileAttributes.Normal);
                        File.Delete(item);
                    }
                }
            });
        }

        #endregion

        public string Decompress(string compressedText)
        {
            // After Base64 decoding, the expected layout is a 4-byte uncompressed length in the
            // platform's byte order, followed by the GZip data.
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);
            using (var memoryStream = new MemoryStream())
            {
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                byte[] buffer = new byte[dataLength];

                memoryStream.Position = 0;
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than asked, so reading loops until the buffer is
                    // full or the stream ends.
                    while (offset < buffer.Length && (read = gZipStream.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                // The buffer is sized from the prefix; if the stream ends early, the remaining
                // zero bytes are decoded too.
                return Encoding.UTF8.GetString(buffer);
            }
        }
    }
}
