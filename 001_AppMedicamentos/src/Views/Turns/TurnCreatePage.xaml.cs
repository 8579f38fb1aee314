using AppMedicamentos.Controls;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Linq;
using AppMedicamentos.Helpers;

namespace AppMedicamentos.Views.Turns
{
    /// <summary>
    /// Vista que captura la información necesaria para realizar el turnomatico
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TurnCreatePage : ContentPage
    {
        #region Variables Globales

        MainViewModel mainViewModel;
        private readonly IApiContentManagerService contentService;
        public UrlMedicamentos _urls;
        public ILog Log;
        private readonly ApiService apiService;

        #endregion


        #region ctor

        /// <summary>
        /// Constructor de la Pagina
        /// </summary>
        public TurnCreatePage()
        {
            InitializeComponent();
            this.mainViewModel = MainViewModel.GetInstance();
            this.contentService = new ApiContentManagerService();
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            // The log sends through apiService and the URLs, so both are created before it.
            Log = new AppMedicamentos.Services.Log(apiService, _urls);

            //Se asigna el icono al dropdownlist
            ddlStates.RImageSource = "Icon_Expand";
            ddlCities.RImageSource = "Icon_Expand";
            ddlEps.RImageSource = "Icon_Expand";

            //Se activa el icono de pedir turnos en el menu lateral
            mnuMainMenu.SelectIconActive(EnumPages.AcquireTurn);
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Evento que captura la selección del departamento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void DdlStates_FrameClicked(object sender, EventArgs e)
        {
            try
            {
                var list = this.mainViewModel.TurnCreate.StateList;
                // The sheet lists names only, and the chosen name is matched back to its state
                // below.
                string selectedOption = await MessagesHelper.ShowActionSheet(list.Select(s => s.Name).ToArray());

                // Se valida que el usuario haya seleccionado algún dato, ya que si da cancelar se devuelve el anterior value.
                if (selectedOption.Equals("Cancelar"))
                {
                    // On cancel the text is restored from the picker passed as the tap parameter,
                    // which has to be a CustomPicker.
                    var dropDownList = (CustomPicker)((TappedEventArgs)e).Parameter;
                    ddlStates.Text = dropDownList.Text;
                }
                else
                {
                    // With repeated names the first match wins; an option that matches no name
                    // leaves the selected state null.
                    this.mainViewModel.TurnCreate.SelectedState = list.FirstOrDefault(f => f.Name.Equals(selectedOption));

                    // A new state invalidates the city and EPS chosen under it, so both the text
                    // and the selection are cleared to keep the view and the model in step.
                    ddlCities.Text = string.Empty;
                    this.mainViewModel.TurnCreate.SelectedCity = null;

                    ddlEps.Text = string.Empty;
                    this.mainViewModel.TurnCreate.SelectedEPS = null;
                }
            }
            catch (Exception ex)
            {
                // The handler is async void, so no caller can catch what escapes it; the error is
                // logged and a general message is shown instead.
                await Log.TraceLogError("Error TurnMakePage/DdlStates_FrameClicked Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }

        }

        /// <summary>
        /// Evento que captura la selección de la ciudad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void DdlCities_FrameClicked(object sender, EventArgs e)
        {
            try
            {
                var list = this.mainViewModel.TurnCreate.CityList;

                // A null or empty city list means there is nothing to pick yet, and the user is
                // asked to choose the department first.
                if (list != null && list.Count > 0)
                {
                    string selectedOption = await MessagesHelper.ShowActionSheet(list.Select(s => s.Name).ToArray());

                    // Se valida que el usuario haya seleccionado algún dato, ya que si da cancelar se devuelve el anterior value.
                    if (selectedOption.Equals("Cancelar"))
                    {
                        var dropDownList = (CustomPicker)((TappedEventArgs)e).Parameter;
                        ddlCities.Text = dropDownList.Text;
                    }
                    else
                    {
                        this.mainViewModel.TurnCreate.SelectedCity = list.FirstOrDefault(f => f.Name.Equals(selectedOption));

                        // A new city invalidates only the EPS; the chosen state stays.
                        ddlEps.Text = string.Empty;
                        this.mainViewModel.TurnCreate.SelectedEPS = null;
                    }

                }
                else
                {
                    var mensaje = await contentService.GetMessageByName("LISTA_VALID_SELECCION");
                    // The stored message is a format string whose first placeholder receives the
                    // field to choose first.
                    await MessagesHelper.ShowMessage(string.Format(mensaje.Content,"el departamento"), "Alerta", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error TurnMakePage/DdlCities_FrameClicked Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }

        }

        /// <summary>
        /// Evento que captura la selección de la Eps
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void DdlEps_FrameClicked(object sender, EventArgs e)
        {
            try
            {
                var list = this.mainViewModel.TurnCreate.EPSList;
                
                // An empty EPS list is answered by asking the user to choose the city first.
                if (list != null && list.Count > 0)
                {
                    string selectedOption = await MessagesHelper.ShowActionSheet(list.Select(s => s.EpsName).ToArray());


                    // Se valida que el usuario haya seleccionado algún dato, ya que si da cancelar se devuelve el anterior value.
                    if (selectedOption.Equals("Cancelar"))
                    {
                        var dropDownList = (CustomPicker)((TappedEventArgs)e).Parameter;
                        ddlEps.Text = dropDownList.Text;
                    }
                    else
                    {
                        this.mainViewModel.TurnCreate.SelectedEPS = list.FirstOrDefault(f => f.EpsName.Equals(selectedOption));
                    }

                }
                else
                {
                    var mensaje = await contentService.GetMessageByName("LISTA_VALID_SELECCION");
                    await MessagesHelper.ShowMessage(string.Format(mensaje.Content,"la ciudad"), "Alerta", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error TurnMakePage/DdlEps_FrameClicked Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }

        }


        #endregion

        #region Metodos privados

        /// <summary>
        /// Cuando la vista cargue
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            //Se carga el parametro de mostrar o no mis pedidos
            var isVisible = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MostrarMisPedidos);
            // Only the value "1" shows the orders entry; any other value hides it.
            mnuMainMenu.IsOrderVisible = isVisible.Equals("1");

            //Se carga el parametro de mostrar o no mis turnos
            isVisible = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.VenderPorTurno);
            // With selling by turn on ("1") DaysTurn comes from the loaded parameters, otherwise
            // it is fetched from the API; the turns entry shows only when DaysTurn is "1".
            string result = isVisible.Equals("1") ? this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.DaysTurn) :
                                await this.mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.DaysTurn);
            mnuMainMenu.IsTurnVisible = result.Equals("1");
        }


        #endregion
    }
}
