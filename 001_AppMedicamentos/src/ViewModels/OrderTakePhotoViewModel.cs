/*
 * Collects the attachments for an order (camera photos, gallery images or picked files) into
 * FilesGalery, then moves the user on to choosing a delivery slot. Each source checks the
 * extension and a per-file size, wraps the bytes in a FilesGaleryItemViewModel through an AddFile
 * overload, and passes it to the private AttachFile(model). That method adds the item only if the
 * whole gallery stays within 20,000,000 bytes. HasImages mirrors whether FilesGalery has items and
 * is recomputed after adds and deletes. The capture and attach handlers share IsBusy, so only one
 * of those flows runs at a time, and they hide the global activity indicator while a picker or the
 * camera is open. NextPage rechecks the total, builds a shared OrderWhenReceiveViewModel on
 * MainViewModel and navigates only if it returned delivery slots.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Helpers;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class OrderTakePhotoViewModel: BaseViewModel
    {
        #region Attributes
        private string sourceImage;
        /// <summary>
        /// True once FilesGalery holds at least one item. AttachFile(model) also reads false here
        /// as the cue to reset the running size total.
        /// </summary>
        private bool hasImages;
        private ObservableCollection<FilesGaleryItemViewModel> filesGalery;
        /// <summary>
        /// Fetches server-side message texts by name. It supplies the alerts for the total-size
        /// limit and for missing camera permission.
        /// </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        /// <summary>
        /// Running byte total of the gallery plus the candidate file, recomputed on every add in
        /// AttachFile(model).
        /// </summary>
        private long sumSizeFile = 0;
        #endregion

        #region Properties
        public string SourceImage
        {
            get { return this.sourceImage; }
            set { SetProperty(ref this.sourceImage, value); }
        }

        public bool HasImages
        {
            get { return hasImages; }
            set { SetProperty(ref hasImages, value); }
        }

      
        public ObservableCollection<FilesGaleryItemViewModel> FilesGalery
        {
            get { return filesGalery; }
            set { SetProperty(ref this.filesGalery, value); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Resets state under the activity indicator: installs a fresh FilesGaleryItem on the
        /// shared MainViewModel and starts with an empty gallery and no running size.
        /// </summary>
        public OrderTakePhotoViewModel()
        {
            MessagesHelper.LoadActivityIndicator(true);
            Log = new Services.Log(new ApiService(), new UrlMedicamentos());
            MainViewModel.GetInstance().FilesGaleryItem = new FilesGaleryItemViewModel();
            FilesGalery = new ObservableCollection<FilesGaleryItemViewModel>();
            HasImages = false;
            sumSizeFile = 0;
            MessagesHelper.LoadActivityIndicator(false);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Lets the user pick a document with the platform file picker, limited to the configured
        /// type list for iOS or Android. On other platforms the picker gets a one-element array
        /// whose only entry is null. The file must end in .pdf, .jpg, .png or .jpeg and its
        /// DataArray must be at most 5,000,000 bytes, otherwise an alert is shown and nothing is
        /// added. For example, a 6,000,000-byte PDF passes the extension check but fails the size
        /// check.
        /// </summary>
        private async Task AttachFromFile()
        {
            string[] allowedTypes = new string[1];
            FileData fileData = new FileData();
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    allowedTypes = ConfigValues.ARRARY_ALLOW_TPYE_FILE_IOS;
                    break;
                case Device.Android:
                    allowedTypes = ConfigValues.ARRARY_ALLOW_TPYE_FILE_ANDROID;
                    break;
                default:
                    break;
            }
            // The indicator is hidden while the picker is open and shown again once the user
            // returns; the calling command hides it at the end.
            MessagesHelper.LoadActivityIndicator(false);
            fileData = await CrossFilePicker.Current.PickFile(allowedTypes);
            MessagesHelper.LoadActivityIndicator(true);
            if (fileData != null)
            {
                if (!FilesHelper.ValidExtensionFiles(fileData.FileName, ".pdf,.jpg,.png,.jpeg".Split(',')))
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "¡UPS! Lo sentimos se ha presentado un error", string.Format("El archivo seleccionado no está permitido debe ser: {0}", ".pdf,.jpg,.png,.jpeg"), "Aceptar");
                    return;
                }
                else if (fileData.DataArray.Length > 5000000)
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "¡UPS! Lo sentimos se ha presentado un error", string.Format("Los adjuntos no deben ser mayor a {0}MB, inténtelo de nuevo.", ConvertHelpers.BytesToMegaBytes(5000000)), "Aceptar");
                    return;
                }
                await AddFile(fileData);
                // AddFile may still refuse the file for the total limit, so HasImages is derived
                // from the gallery instead of being set to true.
                if (!HasImages)
                {
                    HasImages = FilesGalery.Any();
                }                
            }
        }

        /// <summary>
        /// Same flow as AttachFromFile but with the photo library. Both the extension check and the
        /// size check use the file on disk at mediaFile.Path.
        /// </summary>
        private async Task AttachFromGalery()
        {
            MessagesHelper.LoadActivityIndicator(false);
            MediaFile mediaFile = await CrossMedia.Current.PickPhotoAsync();
            MessagesHelper.LoadActivityIndicator(true);
            if (mediaFile != null)
            {
                
                if (!FilesHelper.ValidExtensionFiles(mediaFile.Path, ".pdf,.jpg,.png,.jpeg".Split(',')))
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "¡UPS! Lo sentimos se ha presentado un error", string.Format("El archivo seleccionado no está permitido debe ser: {0}", ".pdf,.jpg,.png,.jpeg"), "Aceptar");
                    return;
                }
                else if (new FileInfo(mediaFile.Path).Length > 5000000)
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "¡UPS! Lo sentimos se ha presentado un error", string.Format("Las imágenes no deben ser mayor a {0}MB, inténtelo de nuevo.", ConvertHelpers.BytesToMegaBytes(5000000)), "Aceptar");
                    return;
                }
                await AddFile(mediaFile);
                if (!HasImages)
                {
                    HasImages = FilesGalery.Any();
                }
            }
        }
        #endregion
        #region Commands
        /// <summary>
        /// Each getter builds a new Command on every read.
        /// </summary>
        public ICommand CaptureCamareCommand
        {
            get => new Command(CaptureImagenCamare);
        }
        public ICommand AttachFileCommand
        {
            get => new Command(AttachFile);
        }
        public ICommand NextPageCommand
        {
            get => new Command(NextPage);
        }

        /// <summary>
        /// Asks whether to attach from the gallery (accept button) or from files (cancel button).
        /// IsBusy makes repeated taps do nothing while a flow runs. Any exception shows a generic
        /// alert, closes the current modal page and logs the error. IsBusy and the indicator are
        /// reset afterwards on both paths.
        /// </summary>
        private async void AttachFile(object obj)
        {
            

            if (!IsBusy)
            {
                IsBusy = true;
                try
                {
                    if (await MessagesHelper.ConfirmMessage("Información", "¿Desde dónde deseas adjuntar?", "Galería", "Archivos"))
                    {
                        await AttachFromGalery();
                    }
                    else
                    {
                        await AttachFromFile();
                    }
                   
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopModalAsync(true);
                    await this.Log.TraceLogError("Error en OrderTakePhoto/AttachFile", ex);
                }
                IsBusy = false;
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>
        /// Wraps the picker result as a gallery item using its name, path and already-loaded bytes,
        /// then hands it to the total-size check.
        /// </summary>
        private async Task AddFile(FileData filedata)
        {
            var model = new FilesGaleryItemViewModel()
            {
                Name = filedata.FileName,
                ImagePath = filedata.FilePath,
                FileArray = filedata.DataArray
            };
            await AttachFile(model);

        }

        /// <summary>
        /// Reads the whole media stream into memory as the item's bytes. The using blocks dispose
        /// the stream and the MediaFile once the copy is made, so only the path and the byte array
        /// outlive this method.
        /// </summary>
        private async Task AddFile(MediaFile mediaFile)
        {
            var fileInfo = new FileInfo(mediaFile.Path);
            FilesGaleryItemViewModel model;
            using (mediaFile)
            using (var stream = mediaFile.GetStream())
            {
                model = new FilesGaleryItemViewModel()
                {
                    Name = fileInfo.Name,
                    ImagePath = mediaFile.Path,
                    FileArray = FilesHelper.ReadFully(stream)
                };
            }
            await AttachFile(model);
        }

        /// <summary>
        /// Adds the item only if the sum of every existing FileArray length plus the new one is at
        /// most 20,000,000 bytes. For example, with 12,000,000 and 6,000,000 bytes already
        /// attached, a 3,000,000-byte file gives 21,000,000. It is refused, and a server message
        /// fetched by name is shown instead.
        /// </summary>
        private async Task AttachFile(FilesGaleryItemViewModel model)
        {
            if (!HasImages) {
                sumSizeFile = 0;
            }
            // The total is rebuilt from the gallery each time, so removals made through DeleteFile
            // are reflected without tracking them separately.
            sumSizeFile = FilesGalery.Sum(s => s.FileArray.Length);
            sumSizeFile += model.FileArray.Length;
            if (sumSizeFile <= 20000000)
            {
                FilesGalery.Add(model);
            }
            else
            {
                var message = await this.contentService.GetMessageByName("MENSAJE_LIMITE_TAMAÑO_TOTAL");

                await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Aceptar");
            }
        }
      
        /// <summary>
        /// Takes a photo once the camera exists and supports capture. The photo is saved under the
        /// Formulas directory, at large size and compression quality 70. A capture over 20,000,000
        /// bytes is refused; otherwise it goes through the same AddFile path as gallery images. A
        /// MediaPermissionException shows a server-provided message and is logged. Any other
        /// exception shows a generic alert, closes the modal page and is logged.
        /// </summary>
        private async void CaptureImagenCamare(object obj)
        {          

            if (!IsBusy)
            {
                IsBusy = true;
                MessagesHelper.LoadActivityIndicator(true);
                try
                {
                    if(!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "La Cámara no está habilitada", "Aceptar");
                        // The early returns skip the reset at the end of the method, so IsBusy and
                        // the indicator are cleared here as well.
                        IsBusy = false;
                        MessagesHelper.LoadActivityIndicator(false);
                        return;
                    }

                    MessagesHelper.LoadActivityIndicator(false);
                    var mediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "Formulas",
                        Name = "Fórmula.png",
                        PhotoSize = PhotoSize.Large,
                        CompressionQuality = 70
                    });
                    MessagesHelper.LoadActivityIndicator(true);
                    if (mediaFile != null)
                    {
                        if (new FileInfo(mediaFile.Path).Length > 20000000)
                        {
                            await Application.Current.MainPage.DisplayAlert(
                                "¡UPS! Lo sentimos se ha presentado un error", string.Format("Las imágenes no deben ser mayor a {0}MB, inténtelo de nuevo.", ConvertHelpers.BytesToMegaBytes(20000000)), "Aceptar");
                            IsBusy = false;
                            MessagesHelper.LoadActivityIndicator(false);
                            return;
                        }
                        await AddFile(mediaFile);
                        if (!HasImages)
                        {
                            HasImages = FilesGalery.Any();
                        }
                    }
                }
                catch (MediaPermissionException mpe)
                {
                    var message = await this.contentService.GetMessageByName("WITHOUT_PERMISSION_CAMERA");

                    await Application.Current.MainPage.DisplayAlert("Alerta", message.Content, "Aceptar");
                    await Log.TraceLogError("Error en OrderTakePhoto/AttachFile", mpe);
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await MainViewModel.GetInstance().NavigationHandler.PopModalAsync(true);
                    await this.Log.TraceLogError("Error en OrderTakePhoto/AttachFile", ex);
                }
                IsBusy = false;
                MessagesHelper.LoadActivityIndicator(false);
            }
        }

        /// <summary>
        /// Public so an item view can remove its entry. HasImages is recomputed so it turns false
        /// when the last item goes.
        /// </summary>
        public void DeleteFile(FilesGaleryItemViewModel item)
        {
            MessagesHelper.LoadActivityIndicator(true);
            this.FilesGalery.Remove(item);
            HasImages = FilesGalery.Any();
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Requires at least one attachment and a gallery total of at most 20,000,000 bytes. It
        /// then stores a new OrderWhenReceiveViewModel on MainViewModel, awaits its slot lookup,
        /// and pushes the OrderWhenReceive page only when SchedulerList has entries. With no slots,
        /// the alert names the EPS and city selected in MainViewModel.OrderMake. The finally block
        /// hides the indicator on every path, including the early returns.
        /// </summary>
        private async void NextPage(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                if (FilesGalery.Count() <= 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", "Debe adjuntar/capturar una imagen.", "Aceptar");
                    return;

                }
                if (FilesGalery.Sum(s => s.FileArray.Length) > 20000000)
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", string.Format("Los adjuntos no deben ser mayor a {0}MB, inténtelo de nuevo.", ConvertHelpers.BytesToMegaBytes(20000000)), "Aceptar");
                    // Replacing the collection goes through SetProperty, so the bound list is
                    // emptied and the user must attach again.
                    this.FilesGalery = new ObservableCollection<FilesGaleryItemViewModel>();
                    return;
                }
                MainViewModel.GetInstance().OrderWhenReceive = new OrderWhenReceiveViewModel();
                await MainViewModel.GetInstance().OrderWhenReceive.InitializeViewModel();
                // A null list and an empty list are both treated as no available slots.
                if (MainViewModel.GetInstance().OrderWhenReceive.SchedulerList != null && MainViewModel.GetInstance().OrderWhenReceive.SchedulerList.Any())
                {
                    await MainViewModel.GetInstance().NavigationHandler.PushAsync(new Views.Orders.OrderWhenReceive(MainViewModel.GetInstance().OrderWhenReceive.SchedulerList), true);
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", string.Format("No hay franjas disponibles para la EPS {0} en la ciudad de {1}", MainViewModel.GetInstance().OrderMake.SelectedEPS.EpsName, MainViewModel.GetInstance().OrderMake.SelectedCity.Name), "Aceptar");
            }
            catch (Exception ex)
            {
                await this.Log.TraceLogError("Error en OrderTakePhoto/NextPage", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            finally
            {
                MessagesHelper.LoadActivityIndicator(false);
            }
        }
        #endregion
    }
}
