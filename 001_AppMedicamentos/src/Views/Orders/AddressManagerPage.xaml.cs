/*
 * Lets the user pick a state and then a city for an address, using lists held on the shared
 * AddressManager of the MainViewModel instance. The constructor reads EnableDropDown once and,
 * when it is false, disables both pickers and greys them out. Tapping the state picker shows an
 * action sheet of state names, stores the chosen state and clears any chosen city. Tapping the
 * city picker does the same with CityList, or shows a content-service alert when that list is null
 * or empty. Both handlers show the activity indicator while they run and log errors before showing
 * a generic message.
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
    /// <summary>
    /// Interfaz del administrador de direcciones
    /// </summary>
    public partial class AddressManagerPage : ContentPage
    {
        /// <summary>
        /// Read once in the constructor, so later changes to AddressManager.EnableDropDown do not
        /// affect an open page.
        /// </summary>
        private readonly bool enableDropDown;
        private readonly MainViewModel mainViewModel;
        private readonly IApiContentManagerService contentService;
        private readonly ILog Log;
        public AddressManagerPage()
        {
            InitializeComponent();
            Log = new Services.Log();
            mainViewModel = MainViewModel.GetInstance();
            contentService = new ApiContentManagerService();
            ddlStates.RImageSource = "Icon_Expand";
            ddlCities.RImageSource = "Icon_Expand";
            enableDropDown = mainViewModel.AddressManager.EnableDropDown;
            // The cast expects each picker's template to contain a Frame named "frmContent". It is
            // tinted grey at 0.2 opacity so the picker looks disabled.
            if (!enableDropDown)
            {
                Color DisableColor = Color.FromHex("#9A9A9A");
                Frame stateContent = (Frame)ddlStates.FindByName("frmContent");
                stateContent.BackgroundColor = DisableColor;
                stateContent.Opacity = 0.2;

                Frame cityContent = (Frame)ddlCities.FindByName("frmContent");
                cityContent.BackgroundColor = DisableColor;
                cityContent.Opacity = 0.2;
            }
            // Set in both cases, so the pickers are enabled exactly when EnableDropDown is true.
            ddlStates.IsEnabled = enableDropDown;
            ddlCities.IsEnabled = enableDropDown;
        }

        /// <summary>
        /// evento para cargar los estados disponibles para la dirección
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void DdlStates_FrameClicked(object sender, EventArgs e)
        {

            // The indicator is turned off after the catch block, so it is hidden both on success
            // and after a handled exception.
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                var statesList = mainViewModel.AddressManager.StateList;
                string vSelectedValue = await MessagesHelper.ShowActionSheet(statesList.Select(s => s.Name).ToArray());

                // "Cancelar" is treated as the action sheet's cancel answer. The picker text is
                // restored from the CustomPicker passed as the tap parameter, which requires the
                // gesture to supply it.
                if (vSelectedValue.Equals("Cancelar"))
                {
                    CustomPicker customPicker = (CustomPicker)((TappedEventArgs)e).Parameter;
                    ddlStates.Text = customPicker.Text;
                }
                else
                {
                    if (statesList != null)
                    {
                        // Matches by name, so if two states share a name the first is chosen.
                        // Clearing the city text and SelectedCity keeps a city from the previous
                        // state from remaining selected.
                        mainViewModel.AddressManager.SelectedState = statesList.FirstOrDefault(f => f.Name.Equals(vSelectedValue));
                        ddlCities.Text = string.Empty;
                        mainViewModel.AddressManager.SelectedCity = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged before the user sees the generic error message, and the
                // handler then continues to hide the indicator.
                await Log.TraceLogError("Error AddressManagerPage/DdlStates_FrameClicked Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// evento para ver las ciudades dependiendo del estado seleccionado
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void DdlCities_FrameClicked(object sender, EventArgs e)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                var citiesList = mainViewModel.AddressManager.CityList;
                // The action sheet is shown only when the list has at least one city.
                if (citiesList != null && citiesList.Count > 0)
                {
                    string vSelectedValue = await MessagesHelper.ShowActionSheet(citiesList.Select(s => s.Name).ToArray());

                    if (vSelectedValue.Equals("Cancelar"))
                    {
                        CustomPicker customPicker = (CustomPicker)((TappedEventArgs)e).Parameter;
                        ddlCities.Text = customPicker.Text;
                    }
                    else
                    {
                        mainViewModel.AddressManager.SelectedCity = citiesList.FirstOrDefault(f => f.Name.Equals(vSelectedValue));
                    }
                }
                else
                {
                    // The CMS message content is used as a format string, with "el departamento"
                    // inserted at {0}.
                    MessageCMSModel messages = await contentService.GetMessageByName("LISTA_VALID_SELECCION");
                    await MessagesHelper.ShowMessage(String.Format(messages.Content, "el departamento"), "Alerta", "Aceptar");

                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error AddressManagerPage/DdlCities_FrameClicked Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }
    }
}
