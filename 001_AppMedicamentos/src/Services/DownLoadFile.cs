namespace AppMedicamentos.Services
{
    using System;
    using AppMedicamentos.Interface;
    using Xamarin.Forms;

    /// <summary>
    /// Descarga un archivo con el IDownloader de la plataforma
    /// </summary>
    public class DownLoadFile
    {
        #region Attributes

        /// <summary>
        /// Stays null until a download reports the file saved, and again after a failed one.
        /// </summary>
        private string pathFileDownloaded;

        #endregion

        #region Properties

        public string UrlFile { get; set; }

        /// <summary>
        /// La descarga terminó (con o sin éxito)
        /// </summary>
        public bool isFinished { get; private set; }

        #endregion

        #region Methods

        public void DownLoad()
        {
            IDownloader downloader = null;
            // Declared and set to null before the lambda is assigned, so the lambda can refer to
            // itself when it unsubscribes.
            EventHandler<DownloadEventArgs> fileDownloaded = null;
            try
            {
                downloader = DependencyService.Get<IDownloader>();
                fileDownloaded = (sender, e) =>
                {
                    // Unsubscribes on the first event. DependencyService.Get returns a shared
                    // instance by default, so a later download would otherwise call this handler
                    // too.
                    downloader.OnFileDownloaded -= fileDownloaded;
                    pathFileDownloaded = e.FileSaved ? e.PathFile : null;
                    isFinished = true;
                };
                downloader.OnFileDownloaded += fileDownloaded;
                downloader.DownloadFile(UrlFile, "AppMedicamentos");
            }
            catch (Exception)
            {
                // Null when DependencyService.Get itself threw, before any handler was attached.
                if (downloader != null)
                    downloader.OnFileDownloaded -= fileDownloaded;
                isFinished = true;
            }
        }

        /// <summary>
        /// Ruta local del archivo descargado (null si no se pudo descargar)
        /// </summary>
        public string GetPathFileDownloaded()
        {
            return pathFileDownloaded;
        }

        #endregion
    }
}
