/*
 * Compares the installed app version with the store version reported by the API. When the store is
 * newer, it shows the outdated-app message from the content service and opens the store page. One
 * ApiService instance is shared by the version lookup, the content service and the logger.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppMedicamentos.Infrastructure
{
    public class LatestVersion
    {
        private readonly ILatestVersion latestVersion;
        private readonly ILog Log;
        private readonly IApiContentManagerService cmsService;
        private readonly ApiService apiService;

        public LatestVersion()
        {
            // Needs a platform implementation of ILatestVersion registered with DependencyService.
            latestVersion = DependencyService.Get<ILatestVersion>();
            apiService = new ApiService();
            cmsService = new ApiContentManagerService(apiService);
            Log = new Services.Log(apiService);
        }

        public async Task IsUsingLatestVersion()
        {
            var installedVersion = latestVersion.InstalledVersionNumber;

            try 
            {
                var storeVersionText = await this.apiService.GetVersionStore(Device.RuntimePlatform);
                var storeVersion = System.Version.Parse(storeVersionText);

                // Version compares component by component as numbers, so store 1.2.10 against
                // installed 1.2.9 counts as newer.
                if (storeVersion.CompareTo(Version.Parse(installedVersion)) > 0)
                {
                    var mensajeAplication = await cmsService.GetMessageByName("APPLICATION_OUTDATED");

                    await MessagesHelper.ShowMessage(mensajeAplication.Content, "Alerta", "Aceptar");
                    latestVersion.OpenStore();
                }
            } 
            catch(Exception ex) 
            {
                // Parse, network and dialog errors are logged here instead of being thrown to the
                // caller.
                Log.TraceLogError("Error Validando la ultima versión de la app",ex);
            }
        }
    }
}
