/*
 * Declares downloading one file or a list of URLs, either into a content folder or into temporary
 * storage; DownloadService implements it with IHttpClientService and IFileService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Infrastructure.Common.Contracts
{
    public interface IDownloadService
    {
        Task Download(string url, string path, string contentFolder);
        Task DownloadTemporal(string url);

        Task DownloadFiles(List<string> urls, string contentFolder);

        Task DownloadFilesTemporal(List<string> urls);
    }
}
