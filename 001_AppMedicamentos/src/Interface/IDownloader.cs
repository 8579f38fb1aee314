/*
 * Starts a file download. The method returns nothing, so completion is reported only through
 * OnFileDownloaded.
 */
using AppMedicamentos.Services;
using System;

namespace AppMedicamentos.Interface
{
    public interface IDownloader
    {
        void DownloadFile(string url, string folder);
        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }

}
