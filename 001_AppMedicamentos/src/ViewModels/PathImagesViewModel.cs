/*
 * Represents a stored order attachment, located by the URI in the inherited Path, that can open
 * itself for viewing. PDFs are handed to the system to open by URI. Other files are first
 * downloaded to the device and then shown in the in-app image viewer, through a
 * WatchImageViewModel stored on MainViewModel.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class PathImagesViewModel : Models.PathImages
    {
        #region Attributes
        private readonly bool isBusy;
        #endregion

        #region Properies
        /// <summary>
        /// Parses Path as an absolute URI and returns the last segment of its local path; for
        /// example, a Path ending in /files/scan.jpg gives scan.jpg. A Path that is not an absolute
        /// URI makes the Uri constructor throw.
        /// </summary>
        public string FileName
        {
            get
            {
                var uri = new Uri(Path);

                return System.IO.Path.GetFileName(uri.LocalPath);
            }
        }
        #endregion

        #region Constructors
        public PathImagesViewModel()
        {

        }
        #endregion

        #region Commads
        public ICommand WatchFileCommand
        {
            get => new Command(WatchFile);
        }

        /// <summary>
        /// Works on the item passed as the command parameter rather than on this instance; the
        /// extension taken from its FileName picks the PDF or image path.
        /// </summary>
        private async void WatchFile(object obj)
        {
            try
            {
                MessagesHelper.LoadActivityIndicator(true);
                var model = obj as PathImagesViewModel;
                FileInfo extensionFile = new FileInfo(model.FileName);

                if (extensionFile.Extension.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    Device.OpenUri(new Uri(model.Path));
                    MessagesHelper.LoadActivityIndicator(false);
                    return;
                }
                else
                {
                    MessagesHelper.LoadActivityIndicator(true, "Descargando imagen...");

                    #region DownLoad Async
                    var objDownLoadFile = new DownLoadFile()
                    {
                        UrlFile = model.Path
                    };

                    // DownLoad runs on a worker thread. Completion is then awaited by polling
                    // isFinished every 500 ms, so the UI thread stays free.
                    await Task.Run(() =>
                    {
                        objDownLoadFile.DownLoad();
                    });

                    while (!objDownLoadFile.isFinished)
                    {
                        await Task.Delay(500);
                    }
                    #endregion

                    // The model's Path is replaced with the downloaded file's location, which the
                    // viewer item and FileName below then use.
                    model.Path = objDownLoadFile.GetPathFileDownloaded();
                }
                MessagesHelper.LoadActivityIndicator(true, "¡Listo!");
                var fileGalery = new FilesGaleryItemViewModel()
                {
                    ImagePath = model.Path,
                    Name = model.FileName
                };
                // The viewer reads its item from the shared MainViewModel, so it is set before the
                // page is pushed.
                MainViewModel.GetInstance().WatchImage = new WatchImageViewModel(fileGalery, true);
                await MainViewModel.GetInstance().NavigationHandler.PushAsync(new Views.Orders.WatchImagePage(), true);
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert(
                        "¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }
        #endregion
    }
}
