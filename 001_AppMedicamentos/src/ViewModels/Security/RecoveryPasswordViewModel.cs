using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Security
{
    /// <summary>
    /// Representa la lógica de presentación para recuperar contraseña
    /// </summary>
    public class RecoveryPasswordViewModel : BaseViewModel
    {
        #region Attributes

        private ObservableCollection<IdentificationTypeModel> identificationTypes;
        private IdentificationTypeModel identificationTypesSelected;
        private string identification;

        private readonly ApiService apiService;

        #endregion Attributes

        #region Properties
        public string Identification
        {
            get { return this.identification; }
            set { SetProperty(ref this.identification, value); }
        }

        public IdentificationTypeModel IdentificationTypesSelected
        {
            get { return this.identificationTypesSelected; }
            set { SetProperty(ref this.identificationTypesSelected, value); }
        }

        /// <summary>
        /// Obtiene o establece la lista de tipos de identificacion
        /// </summary>
        public ObservableCollection<IdentificationTypeModel> IdentificationTypes
        {
            get { return this.identificationTypes; }
            set { SetProperty(ref this.identificationTypes, value); }
        }

        public ICommand RecoveryPassCommand
        {
            // Each read of this property creates a new Command instance.
            get { return new Command(RecoveryPass); }
        }

        #endregion Properties

        #region Constructors
        /// <summary>
        /// Constructor de la clase RecoveryPasswordViewModel
        /// </summary>
        public RecoveryPasswordViewModel()
        {
            apiService = new ApiService();
            analyticsService = DependencyService.Get<IAnalyticsService>();

            _urls = new UrlMedicamentos();

            // The list is loaded synchronously here, and IdentificationTypesSelected starts null,
            // so validation fails until the user picks a type.
            this.IdentificationTypeLoad();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Consulta las listas de los datos maestros necesarios para la funcionalidad de esta pagina
        /// </summary>
        private void IdentificationTypeLoad()
        {
            //Pintado de las listas en la pagina
            IdentificationTypes = ValuesList.GetIdentificationTypes();
        }

        /// <summary>
        ///  Accion del boton recibir contraseña por correo electronico
        /// </summary>
        private async void RecoveryPass(object obj)
        {
            string message = this.ValidationFields();
            // An empty message means both fields passed. Only the invalid case is handled here.
            if (!string.IsNullOrEmpty(message))
            {
                await Application.Current.MainPage.DisplayAlert("Alerta", message, "Aceptar");
            }
        }

        /// <summary>
        /// valida si fue de forma inválida
        /// </summary>
        private string ValidationFields()
        {
            //crea la lista donde guadara los mensajes que se van mostrar
            List<string> messages = new List<string>();
            // IsNullOrEmpty lets a whitespace-only document number through as filled in.
            if (string.IsNullOrEmpty(Identification))
            {
                messages.Add(string.Format("El campo {0} es requerido.", "Número Documento"));
            }

            if (this.IdentificationTypesSelected == null)
            {
                messages.Add(string.Format("El campo {0} es requerido.", "Tipo Identificación"));
            }

            // Messages are joined with a bare comma and no space, document number first, then
            // type. With no errors this returns an empty string, for example "" when both fields
            // are set.
            return string.Join(",", messages);
        }
        #endregion Methods
    }
}
