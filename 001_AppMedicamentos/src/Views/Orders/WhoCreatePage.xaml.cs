/*
 * Lets the user choose whether an order is for themselves or for a third person, then sets up the
 * matching view model on the shared MainViewModel. Both radio buttons share one command that keeps
 * them mutually exclusive and records the choice in isToMe, which the button handler reads. On
 * appearing, menu items are shown or hidden from configuration flags, one of which may be fetched
 * from the API.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WhoCreatePage : ContentPage
    {
        /// <summary>
        /// Mirrors which radio button is checked; it starts true in the constructor and only
        /// CheckedChanged changes it.
        /// </summary>
        private bool isToMe;
        private MainViewModel mainViewModel;
        private readonly ILog Log;

        /// <summary>
        /// Each read builds a new Command, so the two radio buttons get separate instances that
        /// share one handler.
        /// </summary>
        public ICommand CheckedChangedCommand => new Command(CheckedChanged);

        private readonly IApiContentManagerService contentService = new ApiContentManagerService();

        public WhoCreatePage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            Log = new Log();
            // Starts on the "to me" option so the radios and isToMe agree before any user input.
            rdbToMe.IsChecked = true;
            isToMe = true;
            rdbToMe.CheckedChangedCommand = (Command)CheckedChangedCommand;
            rdbToAny.CheckedChangedCommand = (Command)CheckedChangedCommand;
            mnuMainMenu.SelectIconActive(EnumPages.OrderCreate);
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            MessagesHelper.LoadActivityIndicator(true);

            try
            {
                // When both radios are unchecked, the configured message is shown instead.
                if (rdbToMe.IsChecked || rdbToAny.IsChecked)
                {
                    // For one's own order, a fresh OrderMakeViewModel replaces any earlier one;
                    // this branch does not navigate.
                    if (isToMe)
                    {
                        mainViewModel.OrderMake = new OrderMakeViewModel();
                        await mainViewModel.OrderMake.InitializatePage();
                        mainViewModel.UserInfo.IsThirdPeople = false;
                    }
                    else
                    {
                        mainViewModel.ThirdPeople = new ThirdPeopleViewModel();
                        await mainViewModel.ThirdPeople.InitializePage();
                        mainViewModel.UserInfo.IsThirdPeople = true;
                        await mainViewModel.NavigationHandler.PushAsync(new ThirdPeoplePage(), true);
                    }

                }
                else
                {
                    var message = await contentService.GetMessageByName("NO_SELECTED_WHO_CREATE_ORDER");
                    await MessagesHelper.ShowMessage(message.Content, "Alerta", "Aceptar");
                }
            }
            catch (Exception x)
            {
                await Log.TraceLogError("Error WhoCreatePage/Button_Clicked Method", x);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }

            // Reached after both success and a handled exception, so the indicator is turned off
            // either way.
            MessagesHelper.LoadActivityIndicator(false);
        }

        private void CheckedChanged(object obj)
        {
            var radioButton = (Controls.RadioButton)obj;
            // Only the button that became checked acts; uncheck events, including the one this
            // code triggers on the other radio, fail the IsChecked test and change nothing.
            if (radioButton.Id.Equals(rdbToMe.Id) && radioButton.IsChecked)
            {
                rdbToAny.IsChecked = false;
                isToMe = true;
            }
            if (radioButton.Id.Equals(rdbToAny.Id) && radioButton.IsChecked)
            {
                rdbToMe.IsChecked = false;
                isToMe = false;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var isActive = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.IsActiveShopping);
            mnuMainMenu.IsOrderVisible = isActive.Equals("1");

            var useParametersLocal = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.UseParametersLocal);
            // If UseParametersLocal is "1", the flag is read locally; any other value means it is
            // awaited from the API.
            var isActiveState = useParametersLocal.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.IsActiveState) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.IsActiveState);
            mnuMainMenu.IsTurnVisible = isActiveState.Equals("1");
        }
    }
}
