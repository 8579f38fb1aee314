using System;
using System.ComponentModel;
using System.IO;
using System.Net;

using AppMedicamentos.Interface;
using AppMedicamentos.Services;
using AppMedicamentos.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(AndroidDownloader))]
namespace AppMedicamentos.Droid
{
    /// <summary>
    /// Registered with the Xamarin.Forms DependencyService by the assembly attribute, so shared
    /// code gets this class when it asks for IDownloader.
    /// </summary>
    public class AndroidDownloader : IDownloader
    {
        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public string PathFile;

        /// <summary>
        /// The file name is the last segment of the url. If a file with that name is already in
        /// folder, success is reported without downloading again.
        /// </summary>
        public void DownloadFile(string url, string folder)
        {
            var pathSDCard = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Cria o caminho do directório
            var dir = Path.Combine(pathSDCard, folder);

            // Cria tudo o que está no caminho do directório
            Directory.CreateDirectory(dir);

            // Errors raised here, such as a malformed url in new Uri, are reported as a failed
            // download. Errors during the transfer itself arrive in Completed instead.
            try
            {
                // Cria um objecto para realizar o download do arquivo
                var client = new WebClient();

                // Indica o evento a ser executado
                client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);

                // Cria o caminho do arquivo
                var nomeArquivo = Path.Combine(dir, Path.GetFileName(url));

                PathFile = nomeArquivo;

                // Verifica se o arquivo existe no caminho físico
                if (File.Exists(nomeArquivo))
                {
                    // Chama o evento de sucesso
                    OnFileDownloaded(this, new DownloadEventArgs(true, PathFile));
                }
                else
                {
                    // Inicia o download do arquivo
                    client.DownloadFileAsync(new Uri(url), nomeArquivo, nomeArquivo);
                }
            }
            catch (Exception ex)
            {
                if (OnFileDownloaded != null)
                {
                    // Se o evento estiver registrado então este médoto dispara o actionListenner registrado
                    OnFileDownloaded(this, new DownloadEventArgs(false, null));
                }
            }
        }

        /// <summary>
        /// Runs when the asynchronous download ends. UserState holds the target path given to
        /// DownloadFileAsync. On error the partial file is deleted so a later call does not take it
        /// for a finished download.
        /// </summary>
        void Completed(object sender, AsyncCompletedEventArgs e)
        {
            // Verifica ocorreu erro
            if (e.Error != null)
            {
                // Apaga o arquivo incompleto
                File.Delete((string)e.UserState);

                // Dispara um evento
                if (OnFileDownloaded != null)
                {
                    OnFileDownloaded(this, new DownloadEventArgs(false, null));
                }
            }
            else if (OnFileDownloaded != null)
            {
                // Dispara um evento
                OnFileDownloaded(this, new DownloadEventArgs(true, (string)e.UserState));
            }
        }
    }

}
