/*
 * Boots the app by fetching a token and the remote parameter list, then choosing the first screen
 * from whether an encrypted cache of the user's profile exists on the device. With no cache file
 * the login page becomes the main page; with one, its decrypted JSON is copied into the shared
 * MainViewModel's UserInfo. SaveConfigFile, LoadConfigFile and DeleteConfig write, read and remove
 * that same file through PathconfigApp, which is assigned here only inside StartApp, so they
 * depend on StartApp having run or on a caller setting the path. Profile data moves between the
 * UserModel in memory and the ConfigModel stored on disk.
 */
namespace AppMedicamentos.ViewModels.Configuration
{
    using AppMedicamentos.Soporte.Framework.Constants;
    using AppMedicamentos.Soporte.Framework.Enumerators;
    using AppMedicamentos.Soporte.Framework.Helpers;
    using AppMedicamentos.APIModels;
    using AppMedicamentos.Models.Configuration;
    using AppMedicamentos.Services;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using AppMedicamentos.Views.Security;
    using AppMedicamentos.Models;

    public class ConfigViewModel
    {
        /// <summary>
        /// Shared singleton whose UserInfo is filled from the cache file and read back when saving
        /// it.
        /// </summary>
        private readonly MainViewModel mainViewModel;

        private readonly ApiService apiService;

        /// <summary>
        /// Full path of the encrypted profile cache under local application data; null until
        /// StartApp reaches the Path.Combine below.
        /// </summary>
        public string PathconfigApp { get; set; }

        public readonly UrlMedicamentos _urls;

        public List<ParameterModel> ConfigAppModels { get; set; }

        public EnumPages StartPage { get; set; }

        public ConfigViewModel()
        {
            this.mainViewModel = MainViewModel.GetInstance();
            this.apiService = new ApiService();
            this._urls = new UrlMedicamentos();
        }

        /// <summary>
        /// Returns true when a login or error page was put on screen, false when a cached profile
        /// was loaded into UserInfo.
        /// </summary>
        public async Task<bool> StartApp()
        {
            bool isLoginPage = false;
            try
            {
                string token = "";
                // The token returned here is sent as the bearer credential of the parameter
                // request that follows.
                token = await this.apiService.Get_Token(this._urls.URL_BASE_PARAMETER, this._urls.CONTROLLER_LOGIN_ORDER, this._urls.USER_NAME, this._urls.PASSWORD);

                // Any failure in this request or the cast, including a null Result when reading
                // Parameters, falls into the catch block below.
                APIResultParameter result = ((APIResultParameter)(await this.apiService.GetWithParameters<APIResultParameter>(
                                            this._urls.URL_BASE_PARAMETER,
                                            this._urls.SERVICE_PRE_FIX_PARARMETER,
                                            string.Empty,
                                            this._urls.TYPE_TOKEN_BEARER,
                                            token)).Result);

                this.ConfigAppModels = result.Parameters;
                this.PathconfigApp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cacheMedicamentos.med");

                // Both resource keys must exist; the secondary colour becomes the bar background
                // and the primary colour the bar text.
                var hexPrimary = Application.Current.Resources["NavigationPrimary"].ToString();
                var hexSecondary = Application.Current.Resources["BlueDark"].ToString();

                // A missing cache file is taken to mean there is no saved session, so the user is
                // sent to log in.
                if (!File.Exists(this.PathconfigApp))
                {
                    Application.Current.MainPage = new NavigationPage(new LoginPage())
                    {
                        BarBackgroundColor = Color.FromHex(hexSecondary),
                        BarTextColor = Color.FromHex(hexPrimary)
                    };

                    isLoginPage = true;
                }
                else
                {
                    // The file holds ciphertext, so Decrypt must reverse the Encrypt call used by
                    // SaveConfigFile before JSON can be parsed.
                    var config = JsonConvert.DeserializeObject<ConfigModel>(CipherHelper.Decrypt(File.ReadAllText(this.PathconfigApp)));

                    var model = new UserModel()
                    {
                        SurnNames = config.SurnNames,
                        GivenName = config.GivenName,
                        Identification = config.Identification,
                        IdentificationType = config.IdentificationType,
                        Birthday = config.Birthday,
                        Cellphone = config.Cellphone,
                        TokenAuthenticationId = config.TokenAuthenticationId,
                        Email = config.Email,
                        UserName = config.UserName
                    };

                    this.mainViewModel.UserInfo = model;
                }

                return isLoginPage;
            }
            catch (Exception ex)
            {
                // Any exception above overwrites errorApp.bin with a marker text, swaps the main
                // page to ErrorPage on the UI thread and returns true, as the login path does.
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "errorApp.bin");
                File.WriteAllText(path, "Error");
                Device.InvokeOnMainThreadAsync(() => { Application.Current.MainPage = new ErrorPage(); });
                return true;
            }
        }

        /// <summary>
        /// Persists the same nine profile fields that StartApp and LoadConfigFile read back; a
        /// field added to only one of these mappings is not carried across a restart.
        /// </summary>
        public async Task SaveConfigFile()
        {
            UserModel config = this.mainViewModel.UserInfo;
            var data = JsonConvert.SerializeObject(new ConfigModel
            {
                SurnNames = config.SurnNames,
                GivenName = config.GivenName,
                Identification = config.Identification,
                IdentificationType = config.IdentificationType,
                UserName = config.UserName,
                Email = config.Email,
                Birthday = config.Birthday,
                Cellphone = config.Cellphone,
                TokenAuthenticationId = config.TokenAuthenticationId
            });

            // WriteAllText replaces any previous cache content with the new ciphertext.
            data = CipherHelper.Encrypt(data);
            File.WriteAllText(this.PathconfigApp, data);
        }

        /// <summary>
        /// Repeats StartApp's cache branch; File.ReadAllText throws when the file does not exist,
        /// so call it only after a save.
        /// </summary>
        public async Task LoadConfigFile()
        {
            var config = JsonConvert.DeserializeObject<ConfigModel>(CipherHelper.Decrypt(File.ReadAllText(this.PathconfigApp)));
            var model = new UserModel()
            {
                SurnNames = config.SurnNames,
                GivenName = config.GivenName,
                Identification = config.Identification,
                IdentificationType = config.IdentificationType,
                Birthday = config.Birthday,
                Cellphone = config.Cellphone,
                TokenAuthenticationId = config.TokenAuthenticationId,
                Email = config.Email,
                UserName = config.UserName
            };

            this.mainViewModel.UserInfo = model;
        }

        public async Task DeleteConfig()
        {
            // File.Delete does not throw when the file is already absent; after deletion the next
            // StartApp shows the login page.
            File.Delete(this.PathconfigApp);
        }
    }
}
