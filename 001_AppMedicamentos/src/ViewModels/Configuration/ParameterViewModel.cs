/*
 * Holds the server's configuration parameters as key-value pairs and answers lookups by
 * EnumKeyConfigApp name. Lookups read either the list loaded by GetAllParameters or the server
 * directly through GetValueByKeyFromApi. Each server call first requests a bearer token with the
 * configured credentials.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppMedicamentos.APIModels;
using AppMedicamentos.Models.Configuration;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using Newtonsoft.Json;

namespace AppMedicamentos.ViewModels.Configuration
{
    public class ParameterViewModel
    {
        private readonly ApiService apiService;
        private readonly UrlMedicamentos _urls;
        public List<ParameterModel> Parameters { get; set; }

        public ParameterViewModel()
        {
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
        }

        public string GetValueByKey(EnumKeyConfigApp key)
        {
            var valueByDefault = string.Empty;

            // Returns an empty string when the list was never loaded, is empty or has no entry
            // whose Key equals the enum name; with duplicate keys, Find returns the first.
            if (Parameters != null && Parameters.Any())
            {
                var parameter = Parameters.Find(e => e.Key.Equals(key.ToString()));

                if (parameter != null)
                    return parameter.Value;
            }

            return valueByDefault;
        }

        public async Task GetAllParameters()
        {
            var tokenAuthentication = await apiService.Get_Token(_urls.URL_BASE_PARAMETER,
                _urls.CONTROLLER_LOGIN_ORDER,
                _urls.USER_NAME,
                _urls.PASSWORD);

            // An empty controller name asks for the full list, which is read from Parameters of
            // the result.
            var response = await apiService.GetWithParameters<APIResultParameter>(_urls.URL_BASE_PARAMETER,
                _urls.SERVICE_PRE_FIX_PARARMETER, string.Empty, _urls.TYPE_TOKEN_BEARER, tokenAuthentication, null);

            var parameters = (APIResultParameter) response.Result;

            Parameters = new List<ParameterModel>();
            Parameters = parameters.Parameters;
        }

        public async Task<string> GetValueByKeyFromApi(EnumKeyConfigApp key)
        {
            var tokenAuthentication = await apiService.Get_Token(_urls.URL_BASE_PARAMETER,
                _urls.CONTROLLER_LOGIN_ORDER,
                _urls.USER_NAME,
                _urls.PASSWORD);

            // The key is formatted into PARAMETERS_PARAMETER by its enum name, and the single
            // Parameter of the result is read; a missing entry yields an empty string.
            var response = await apiService.GetWithParameters<APIResultParameter>(_urls.URL_BASE_PARAMETER,
                _urls.SERVICE_PRE_FIX_PARARMETER, _urls.CONTROLLER_PARAMETER, _urls.TYPE_TOKEN_BEARER,
                tokenAuthentication, string.Format(_urls.PARAMETERS_PARAMETER, key));

            var parameterModel = ((APIResultParameter) response.Result).Parameter;

            return parameterModel != null ? parameterModel.Value : string.Empty;
        }
    }
}
