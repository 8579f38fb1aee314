using AppMedicamentos.Interface;
using System;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class WatchImageViewModel : BaseViewModel
    {

        #region Attributes
        /// <summary>Almacena el path de la imagen</summary>
        private string imagePath;

        /// <summary>Almacena la url de la imagen</summary>
        private string imageUri;

        /// <summary>Almacena el nombre de la imagen</summary>
        private string name;

        /// <summary>Almacena el bool que controla la visualización de la imagen del path</summary>
        private bool enablePath;

        /// <summary>Almacena el bool que controla la visualización de la imagen del uri</summary>
        private bool enableUri;

        #endregion

        #region Properties

        /// <summary>Property que almacena el path de la imagen a mostrar</summary>
        public string ImagenPath
        {
            get => imagePath;
            set => SetProperty(ref imagePath, value);
        }

        /// <summary>Property que almacena el nombre de la imagen a mostrar</summary>
        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        /// <summary>Property que almacena el bool que controla la visualización de la imagen del path</summary>
        public bool EnablePath
        {
            get => enablePath;
            set => SetProperty(ref enablePath, value);
        }
        /// <summary>Property que almacena el bool que controla la visualización de la imagen del uri</summary>
        public bool EnableUri
        {
            get => enableUri;
            set => SetProperty(ref enableUri, value);
        }

        /// <summary>Property que almacena la uri de la imagen a mostrar</summary>
        public string ImageUri
        {
            get => imageUri;
            set => SetProperty(ref imageUri, value);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Only ImagenPath is set, so EnablePath and EnableUri both stay false.
        /// </summary>
        public WatchImageViewModel(string imagePath)
        {
            ImagenPath = imagePath;
        }

        public WatchImageViewModel(FilesGaleryItemViewModel model, bool _isLocal)
        {
            try
            {
                Name = model.Name;
                // The item's ImagePath holds either a local path or a remote address, and _isLocal
                // decides which property receives it.
                if (_isLocal)
                    ImagenPath = model.ImagePath;
                else
                    ImageUri = model.ImagePath;

                // Exactly one flag is true, so only one image source is shown.
                EnablePath = _isLocal;
                EnableUri = !_isLocal;
            }
            catch (Exception)
            {
                // A constructor cannot await, so the alert is not awaited. The object is still
                // created, possibly with only some properties set.
                Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
        }

        #endregion
    }
}
