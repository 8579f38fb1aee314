/*
 * Sets the culture to Spanish (Colombia) and gets the shared MainViewModel at construction. On
 * start, it builds a new configuration and fetches parameters until they succeed, then loads data,
 * with a busy indicator shown throughout.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.ViewModels;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private readonly MainViewModel mainModel;
        public App()
        {
            InitializeComponent();
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("es-CO");
                this.mainModel = MainViewModel.GetInstance();
            }
            catch (Exception) { }

        }

        protected async override void OnStart()
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                // Each start replaces any earlier configuration on the shared view model.
                mainModel.ConfigurationApp = new ViewModels.Configuration.ConfingMainApp();
                await this.LauncherApp();
            }
            catch (Exception)
            {
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
            // Runs on both paths, so the indicator hides once loading ends or the error message is
            // dismissed.
            MessagesHelper.LoadActivityIndicator(false);
        }

        private async Task LauncherApp()
        {
            if (await this.mainModel.ConfigurationApp.GetParameters())
            {

                await this.mainModel.ConfigurationApp.LoadData();
            }
            else
            {
                await MessagesHelper.ShowMessage("Al parecer no hay una conexión estable, se intentará nuevamente", "Alerta", "Aceptar");
                // Retries recursively after the alert is dismissed, so this returns only once
                // GetParameters succeeds or an exception reaches OnStart's catch.
                await LauncherApp();
            }

        }

        protected async override void OnSleep()
        {
        }

        protected async override void OnResume()
        {
        }
    }
}
