/*
 * Fetches messages and images from the content management service. Every method calls
 * ApiService.ContentManagerService with the same base URL, prefix and controller from
 * UrlMedicamentos, and puts the resource path into PARAMETERS_CMS. The by-name lookups send
 * name_id as their only value. GetContentMessage turns a number into an enum name and delegates to
 * GetMessageByName.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;

namespace AppMedicamentos.Services
{
    public class ApiContentManagerService : IApiContentManagerService
    {
        private readonly ApiService apiService;
        private readonly UrlMedicamentos _urls;

        public ApiContentManagerService()
        {
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
        }

        /// <summary>
        /// Lets a caller supply the ApiService while the URLs still come from a new
        /// UrlMedicamentos; the third overload takes the URLs as well.
        /// </summary>
        public ApiContentManagerService(ApiService _apiService)
        {
            apiService = _apiService;
            _urls = new UrlMedicamentos();
        }

        public ApiContentManagerService(ApiService _apiService, UrlMedicamentos url)
        {
            apiService = _apiService;
            _urls = url;
        }

        public async Task<List<MessageCMSModel>> GetMessageAll()
        {
            // The getall endpoints are called with an empty dictionary of values; only the by-name
            // calls send name_id.
            var response = await apiService.ContentManagerService<List<MessageCMSModel>>(
                _urls.URL_BASE_CMS, _urls.SERVICE_PRE_FIX_CMS, _urls.CONTROLLER_GET_CMS,
                string.Format(_urls.PARAMETERS_CMS, "medicines/restmessage/getall"),
                new Dictionary<string, string>());

            return response;
        }

        public async Task<MessageCMSModel> GetMessageByName(string name_id)
        {
            var data = new Dictionary<string, string>();
            data.Add("name_id", name_id);


            var response = await apiService.ContentManagerService<MessageCMSModel>(
                _urls.URL_BASE_CMS, _urls.SERVICE_PRE_FIX_CMS, _urls.CONTROLLER_GET_CMS,
                string.Format(_urls.PARAMETERS_CMS, "medicines/restmessage/getbynameid"), data);

            // The CMS text carries line breaks as the two characters backslash and n, and they are
            // swapped for the platform newline, so "Hola\nMundo" becomes two lines.
            response.Content = response.Content.Replace("\\n", Environment.NewLine);

            return response;
        }

        public async Task<List<ImagesCMSModel>> GetImageAll()
        {
            var response = await apiService.ContentManagerService<List<ImagesCMSModel>>(
                _urls.URL_BASE_CMS, _urls.SERVICE_PRE_FIX_CMS, _urls.CONTROLLER_GET_CMS,
                string.Format(_urls.PARAMETERS_CMS, "medicines/restimages/getall"),
                new Dictionary<string, string>());

            return response;
        }

        public async Task<ImagesCMSModel> GetImageByName(string name_id)
        {
            var data = new Dictionary<string, string>();
            data.Add("name_id", name_id);

            var response = await apiService.ContentManagerService<ImagesCMSModel>(
                _urls.URL_BASE_CMS, _urls.SERVICE_PRE_FIX_CMS, _urls.CONTROLLER_GET_CMS,
                string.Format(_urls.PARAMETERS_CMS, "medicines/restimages/getbynameid"), data);

            return response;
        }

        /// <summary>
        /// Mensaje del CMS por su número en EnumCMSMessagesResources (el nombre del enumerado es el name_id)
        /// </summary>
        public async Task<MessageCMSModel> GetContentMessage(int idMessage)
        {
            // The cast does not check the number: an int with no matching member gives its digits
            // from ToString, and that text is sent as name_id.
            return await GetMessageByName(((EnumCMSMessagesResources)idMessage).ToString());
        }
    }
}
