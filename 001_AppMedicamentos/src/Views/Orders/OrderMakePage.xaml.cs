/*
 * Code-behind for a page where the user picks a state, then a city, then an EPS from lists held on
 * the shared view model's OrderMake object, each through an action sheet. The selections cascade:
 * choosing a state clears the city and EPS, and choosing a city clears the EPS, so later choices
 * never outlive an earlier one that changed. The city and EPS pickers open only when their list
 * has items; otherwise they show a message from a named content entry. Every picker handler logs
 * exceptions through Log and shows a generic error. On appearing, menu entry visibility is set
 * from configuration parameters.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderMakePage : ContentPage
    {
        /// <summary>
        /// Obtained from MainViewModel.GetInstance, so the lists and selections read and written
        /// here are shared with any other code using that instance.
        /// </summary>
        private MainViewModel mainViewModel;
        public Soporte.Framework.Constants.UrlMedicamentos _urls;
        private readonly IApiContentManagerService contentService;
        public ILog Log;
        private readonly ApiService apiService;

        public OrderMakePage()
        {
            InitializeComponent();

            this.mainViewModel = MainViewModel.GetInstance();

            contentService = new ApiContentManagerService();
            apiService = new ApiService();
            _urls = new Soporte.Framework.Constants.UrlMedicamentos();
            // Built after apiService and _urls because its constructor takes both.
            Log = new AppMedicamentos.Services.Log(apiService, _urls);

            ddlStates.RImageSource = "Icon_Expand";
            ddlCities.RImageSource = "Icon_Expand";
            ddlEps.RImageSource = "Icon_Expand";
            // Marks this page's entry as the active one in the menu control.
            mnuMainMenu.SelectIconActive(Soporte.Framework.Enumerators.EnumPages.OrderMake);

        }

        private async void DdlStates_FrameClicked(object sender, EventArgs e)
        {
            try
            {
                var statesList = mainViewModel.OrderMake.StateList;
                // The sheet shows state names, and the returned text is matched back against those
                // names below.
                var response = await MessagesHelper.ShowActionSheet(statesList.Select(s => s.Name).ToArray());
                switch (response)
                {
                    // On cancel, the picker text is restored from the CustomPicker passed as the
                    // tap parameter; this cast expects TappedEventArgs carrying that picker, and
                    // any other argument throws into the catch.
                    case "Cancelar":
                        ddlStates.Text = ((CustomPicker)((TappedEventArgs)e).Parameter).Text;
                        break;
                    default:
                        if (statesList != null)
                        {
                            // Matching is by exact name, so the first state with that name wins.
                            // City and EPS, both displayed text and selection, are then cleared so
                            // none from the earlier state remains.
                            mainViewModel.OrderMake.SelectedState = statesList.FirstOrDefault(f => f.Name.Equals(response));
                            ddlCities.Text = String.Empty;
                            mainViewModel.OrderMake.SelectedCity = null;
                            ddlEps.Text = String.Empty;
                            mainViewModel.OrderMake.SelectedEPS = null;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMakePage/DdlStates_FrameClicked Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
        }

        private async void DdlCities_FrameClicked(object sender, EventArgs e)
        {
            try
            {
                var citiesList = mainViewModel.OrderMake.CityList;
                // A null or empty list skips the sheet and goes to the alert in the else branch.
                if (citiesList != null && citiesList.Count > 0)
                {
                    var response = await MessagesHelper.ShowActionSheet(citiesList.Select(s => s.Name).ToArray());
                    switch (response)
                    {
                        case "Cancelar":
                            ddlCities.Text = ((CustomPicker)((TappedEventArgs)e).Parameter).Text;
                            break;
                        default:
                            // Only the EPS depends on the city, so it alone is cleared; the
                            // selected state stays.
                            mainViewModel.OrderMake.SelectedCity = citiesList.FirstOrDefault(f => f.Name.Equals(response));
                            ddlEps.Text = string.Empty;
                            mainViewModel.OrderMake.SelectedEPS = null;
                            break;
                    }
                }
                else
                {
                    // The content entry's text is a format string; its placeholder is filled with
                    // "el departamento", naming the picker to use first.
                    var content = await contentService.GetMessageByName("LISTA_VALID_SELECCION");
                    await MessagesHelper.ShowMessage(string.Format(content.Content, "el departamento"), "Alerta", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMakePage/DdlCities_FrameClicked Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
        }

        private async void DdlEps_FrameClicked(object sender, EventArgs e)
        {
            try
            {
                var epsList = mainViewModel.OrderMake.EPSList;
                if (epsList != null && epsList.Count > 0)
                {
                    var response = await MessagesHelper.ShowActionSheet(epsList.Select(s => s.EpsName).ToArray());
                    switch (response)
                    {
                        case "Cancelar":
                            ddlEps.Text = ((CustomPicker)((TappedEventArgs)e).Parameter).Text;
                            break;
                        default:
                            // EPS is the last picker in the chain, so nothing else is cleared; the
                            // match is on EpsName.
                            mainViewModel.OrderMake.SelectedEPS = epsList.FirstOrDefault(f => f.EpsName.Equals(response));
                            break;
                    }
                }
                else
                {
                    var content = await contentService.GetMessageByName("LISTA_VALID_SELECCION");
                    // Same alert as the city picker, with the placeholder filled with "la ciudad"
                    // instead.
                    await MessagesHelper.ShowMessage(string.Format(content.Content, "la ciudad"), "Alerta", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderMake/DdlEps_FrameClicked Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var response = mainViewModel.Parameters.GetValueByKey(Soporte.Framework.Enumerators.EnumKeyConfigApp.ENABLE_ORDERS);
            // Only the exact value "1" shows the orders entry; any other value hides it.
            mnuMainMenu.IsOrderVisible = response.Equals("1");
            response = mainViewModel.Parameters.GetValueByKey(Soporte.Framework.Enumerators.EnumKeyConfigApp.ENABLE_TURNS);
            // The response variable is reused. If ENABLE_TURNS is "1", SYS_RECIPES_IN_QUEUE comes
            // from the local parameters; otherwise it is awaited from the API. Either way, the
            // turns entry is shown only when that value is "1".
            response = response.Equals("1") ? mainViewModel.Parameters.GetValueByKey(Soporte.Framework.Enumerators.EnumKeyConfigApp.SYS_RECIPES_IN_QUEUE) : await mainViewModel.Parameters.GetValueByKeyFromApi(Soporte.Framework.Enumerators.EnumKeyConfigApp.SYS_RECIPES_IN_QUEUE);
            mnuMainMenu.IsTurnVisible = response.Equals("1");

        }
    }
}
