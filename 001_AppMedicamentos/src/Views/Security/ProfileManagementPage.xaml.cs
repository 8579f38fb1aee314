using System;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileManagementPage : ContentPage
    {
        private MainViewModel mainViewModel;

        public ProfileManagementPage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(EnumPages.MyLocation);
            
        }

        /// <summary>
        /// Runs on every appearance, so both menu flags are re-read each time the page shows. When
        /// USAR_PARAM_PRODUCCION is not "1", PUEDE_HACER_PEDIDOS is requested from the API instead
        /// of read from the local parameters.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //¿Se muestra el boton de pedidos?
            string isOrder = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MOSTRAR_PEDIDOS);
            // Only the exact string "1" shows the button; any other text hides it.
            mnuMainMenu.IsOrderVisible = isOrder.Equals("1");

            //¿Tiene que ir a buscar el dato de si puede hacer pedidos offLine?
            string getParamApi = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.USAR_PARAM_PRODUCCION);

            //Vuelvo a utilizar la variable para guardar el resto del texto para no Crear una variable nueva
            isOrder = !getParamApi.Equals("1") ?
                        await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.PUEDE_HACER_PEDIDOS) :
                        mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.PUEDE_HACER_PEDIDOS);

            //Como es un valor booleano, comparo que viene 1, y como es bool, se asigna directo a la variable
            mnuMainMenu.IsTurnVisible = isOrder.Equals("1");

        }
    }
}
