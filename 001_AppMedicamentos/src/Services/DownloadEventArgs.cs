namespace AppMedicamentos.Services
{
    using System;

    /// <summary>
    /// Resultado de la descarga de un archivo (IDownloader)
    /// </summary>
    public class DownloadEventArgs : EventArgs
    {
        /// <summary>
        /// When false, DownLoadFile ignores PathFile and leaves its stored path null.
        /// </summary>
        public bool FileSaved { get; }

        /// <summary>
        /// Ruta local del archivo descargado
        /// </summary>
        public string PathFile { get; }

        public DownloadEventArgs(bool fileSaved, string pathFile)
        {
            FileSaved = fileSaved;
            PathFile = pathFile;
        }
    }
}
