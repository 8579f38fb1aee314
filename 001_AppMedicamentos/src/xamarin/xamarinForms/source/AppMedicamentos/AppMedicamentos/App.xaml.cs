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
                mainModel.ConfigurationApp = new ViewModels.Configuration.ConfingMainApp();
                await this.LauncherApp();
            }
            catch (Exception) { }
            MessagesHelper.LoadActivityIndicator(false);
        }

        private async Task LauncherApp()
        {
            if (Task.Run(async () => await this.mainModel.ConfigurationApp.GetParameters()).Result)
            {

                await this.mainModel.ConfigurationApp.LoadData();
            }
            else
            {
                await MessagesHelper.ShowMessage("Al parecer no hay una conexión estable, se intentará nuevamente", "Alerta", "Aceptar");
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
