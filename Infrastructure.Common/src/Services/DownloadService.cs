/*
 * Fetches remote files as bytes through IHttpClientService and writes them with IFileService,
 * either under a content folder or as temporary files. Both services are obtained through
 * GetInstance in the constructor and are kept for every later call. The two batch methods skip
 * null or empty URLs and catch any exception for each URL, so one failed file does not stop the
 * rest and no error reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Infrastructure.Common.Contracts;

namespace Infrastructure.Common.Services
{
    public class DownloadService : BindableBase, IDownloadService
    {
        #region Variables

        private IHttpClientService httpClientService;
        private IFileService fileService;

        #endregion Variables

        #region Constructors

        public DownloadService()
        {
            httpClientService = GetInstance<IHttpClientService>();
            fileService = GetInstance<IFileService>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Splits path on '/', takes the last segment as the file name and rejoins the others with
        /// a leading '/' as the folder name; "a/b/c.png" gives folder "/a/b" and file "c.png",
        /// while a bare "c.png" gives an empty folder name.
        /// </summary>
        public async Task Download(string url, string path, string contentFolder)
        {
            var pathSegments = path.Split('/').ToList();
            string folderName = string.Empty;
            string fileName = pathSegments.LastOrDefault();
            pathSegments.RemoveAt(pathSegments.Count - 1);
            foreach (string item in pathSegments)
            {
                folderName = folderName + "/" + item;
            }

            // The bytes are fetched before anything is written, so a failed request throws here
            // and nothing is saved.
            byte[] bytes = await httpClientService.GetByteArrayAsync(url);
            fileService.SaveFile(bytes, fileName, folderName, contentFolder);
        }

        public async Task DownloadTemporal(string url)
        {
            var pathSegments = url.Split('/').ToList();
            string fileName = pathSegments.LastOrDefault();

            byte[] bytes = await httpClientService.GetByteArrayAsync(url);
            fileService.SaveFileTemporal(bytes, fileName);
        }

        public async Task DownloadFiles(List<string> urls, string contentFolder)
        {
            // A null list throws here, outside the per-URL try block, and reaches the caller.
            foreach (string url in urls)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    string fileName = url.Split('/').LastOrDefault();

                    try
                    {
                        // Files already present in contentFolder are skipped, so calling this
                        // again fetches only the missing ones.
                        if (!await fileService.FileExist(fileName, contentFolder))
                        {
                            // The bare file name is passed as the path, so Download ends up with
                            // an empty folder name for it.
                            await Download(url, fileName, contentFolder);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// As in DownloadFiles, each URL fails on its own, so one bad download does not stop the
        /// rest.
        /// </summary>
        public async Task DownloadFilesTemporal(List<string> urls)
        {
            // A null list throws here, outside the per-URL try block.
            foreach (string url in urls)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    try
                    {
                        await DownloadTemporal(url);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #endregion Methods
    }
}
