/*
 * Picks the app's start page and keeps the local session. LoadData builds the session file path
 * and opens the login page when that file is missing. Otherwise it decrypts the file into
 * MainViewModel.UserInfo, copies its token to the login model, and opens and initializes the home
 * page. SaveConfigFile and LoadConfigFile write and read the same fields as encrypted JSON, and
 * DeleteConfig removes the file, all through PathconfigApp, which LoadData sets. GetParameters
 * loads server parameters into the shared MainViewModel, and a second marker file in the same
 * folder tracks the first run.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using AppMedicamentos.Infrastructure;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Configuration;
using AppMedicamentos.Services;
using AppMedicamentos.APIModels;
using AppMedicamentos.Helpers;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.Soporte.Framework.Helpers;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Security;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Configuration
{
    public class ConfingMainApp
    {
        private readonly MainViewModel mainModel;
        private readonly ApiService apiService;
        public readonly UrlMedicamentos _urls;

        public ConfingMainApp()
        {
            mainModel = MainViewModel.GetInstance();
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
        }

        /// <summary>
        /// Full path of the encrypted session file, assigned in LoadData, so DeleteConfig,
        /// SaveConfigFile and LoadConfigFile need LoadData to have run or the caller to set this
        /// first.
        /// </summary>
        public string PathconfigApp { get; set; }

        public async Task<bool> GetParameters()
        {
            try
            {
                var connection = await apiService.CheckConnection();

                // The result only reports whether an exception was thrown: when the connection
                // check fails nothing is fetched, Parameters keeps its old value and true is still
                // returned.
                if (connection.IsSuccess)
                {
                    // A bearer token is fetched first with the configured credentials and passed
                    // to the parameter request; the empty controller asks for the whole parameter
                    // list.
                    var tokenAuthentication = await apiService.Get_Token(_urls.URL_BASE_PARAMETER,
                        _urls.CONTROLLER_LOGIN_ORDER,
                        _urls.USER_NAME,
                        _urls.PASSWORD);

                    var response = await apiService.GetWithParameters<APIResultParameter>(_urls.URL_BASE_PARAMETER,
                        _urls.SERVICE_PRE_FIX_PARARMETER, string.Empty, _urls.TYPE_TOKEN_BEARER, tokenAuthentication,
                        null);

                    var parameters = (APIResultParameter) response.Result;

                    // Replaces the shared ParameterViewModel, so later GetValueByKey calls read
                    // this list.
                    mainModel.Parameters = new ParameterViewModel
                    {
                        Parameters = parameters.Parameters
                    };
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task LoadData()
        {
            try
            {
                new LatestVersion().IsUsingLatestVersion();

                PathconfigApp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "cacheMedicamentos.med");

                // A missing resource key throws here and lands in the catch block, which shows the
                // login page.
                var myNavigationTitle = Application.Current.Resources["NavigationPrimary"].ToString();
                var myColorNavBar = Application.Current.Resources["BlueDark"].ToString();

                // No session file means no saved user, so the login page opens.
                if (!File.Exists(PathconfigApp))
                {
                    Application.Current.MainPage = new NavigationPage(new LoginPage())
                    {
                        BarBackgroundColor = Color.FromHex(myColorNavBar),
                        BarTextColor = Color.FromHex(myNavigationTitle)
                    };

                    // NavigationHandler is taken after MainPage is replaced, so it points at the
                    // new page's navigation stack.
                    mainModel.NavigationHandler = Application.Current.MainPage.Navigation;
                }
                else
                {
                    // The session file is read before any page is shown, so a decrypt or parse
                    // failure leaves the catch block to show login.
                    mainModel.UserInfo = LoadConfigFile();
                    mainModel.Login.TokenAuthenticationId = mainModel.UserInfo.TokenAuthenticationId;
                    // Home is created before the page and initialized last, after MainPage and
                    // NavigationHandler are in place.
                    mainModel.Home = new HomeViewModel();
                    Application.Current.MainPage =
                        new NavigationPage(new HomePage());

                    mainModel.NavigationHandler = Application.Current.MainPage.Navigation;
                    await mainModel.Home.InitializateViewModel();
                }
            }
            catch (Exception)
            {
                //No se pudo cargar el inicio (p. ej. la sesión guardada): se muestra el ingreso
                Application.Current.MainPage = new NavigationPage(new LoginPage());
                mainModel.NavigationHandler = Application.Current.MainPage.Navigation;
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde", "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
        }

        public void DeleteConfig()
        {
            File.Delete(PathconfigApp);
        }

        private UserModel LoadConfigFile()
        {
            var str = CipherHelper.Decrypt(File.ReadAllText(PathconfigApp));
            var config = JsonConvert.DeserializeObject<ConfigModel>(str);

            // Field-by-field copy that mirrors SaveConfigFile; a field added to one must be added
            // to the other to survive a restart.
            return new UserModel
            {
                SurnNames = config.SurnNames,
                GivenName = config.GivenName,
                Identification = config.Identification,
                IdentificationType = config.IdentificationType,
                Birthday = config.Birthday,
                Cellphone = config.Cellphone,
                TokenAuthenticationId = config.TokenAuthenticationId,
                Email = config.Email,
                UserName = config.UserName,
                EmailTurn = config.EmailTurn
            };
        }

        public void SaveConfigFile()
        {
            var user = mainModel.UserInfo;
            var config = new ConfigModel
            {
                SurnNames = user.SurnNames,
                GivenName = user.GivenName,
                Identification = user.Identification,
                IdentificationType = user.IdentificationType,
                UserName = user.UserName,
                Email = user.Email,
                Birthday = user.Birthday,
                Cellphone = user.Cellphone,
                TokenAuthenticationId = user.TokenAuthenticationId,
                EmailTurn = user.EmailTurn
            };

            // Serialized, encrypted with CipherHelper and written over any earlier file, in the
            // form LoadConfigFile reads back.
            var txt = JsonConvert.SerializeObject(config);
            txt = CipherHelper.Encrypt(txt);
            File.WriteAllText(PathconfigApp, txt);
        }

        /// <summary>
        /// Only the file's existence matters: true until CreateFileFirstTime writes it, and true
        /// again after DestroyFileFirstTime deletes it.
        /// </summary>
        public bool IsFirstTime()
        {
            var exist =
                File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "cacheGeneralMedicamentos.med"));
            return !exist;
        }

        public void CreateFileFirstTime()
        {
            var pathFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "cacheGeneralMedicamentos.med");
            // The marker's content is an encrypted {"IsSuccess":false}; IsFirstTime never reads
            // it.
            var str = new
            {
                IsSuccess = false
            };

            var jsonStr = JsonConvert.SerializeObject(str);
            jsonStr = CipherHelper.Encrypt(jsonStr);
            File.WriteAllText(pathFile, jsonStr);
        }

        public void DestroyFileFirstTime()
        {
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "cacheGeneralMedicamentos.med"));
        }
    }
}
