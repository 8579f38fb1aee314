/*
 * Wraps the HTTP calls the app makes to its back-end services, each method building its own
 * HttpClient and turning the outcome into an APIResponse, a plain string or a deserialized model.
 * The usual path is to call CheckConnection, then fetch a bearer token with one of the token
 * methods, then pass that token to the Get, Post, Put or Delete overloads. Those overloads build a
 * relative path from servicePrefix and controller and send it against urlBase, or take an absolute
 * url and add a Bearer header. Failures are caught and reported through IsSuccess and Message, or
 * as an empty string, null or default(T), instead of being thrown. The two credential fields are
 * the only shared state, and only the single-argument GetToken reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using Newtonsoft.Json;
using Plugin.Connectivity;
using AppMedicamentos.Models;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace AppMedicamentos.Services
{
    /// <summary>
    /// Every request method creates a fresh HttpClient, so headers set in one call never carry over
    /// to another.
    /// </summary>
    public class ApiService
    {
        /// <summary>
        /// Credentials copied from UrlMedicamentos when the service is built; read only by
        /// GetToken(string url).
        /// </summary>
        private string userNameToken;
        private string passwordToken;

        /// <summary>
        /// Builds its own UrlMedicamentos, so an instance made this way always uses that object's
        /// USER_NAME and PASSWORD for GetToken(string url).
        /// </summary>
        public ApiService() {
            UrlMedicamentos purlMedicamentos = new UrlMedicamentos();
            userNameToken = purlMedicamentos.USER_NAME;
            passwordToken = purlMedicamentos.PASSWORD;
        }

        /// <summary>
        /// Takes the credentials from the given object. A null argument throws here, because both
        /// properties are read at once.
        /// </summary>
        public ApiService(UrlMedicamentos purlMedicamentos)
        {
            userNameToken = purlMedicamentos.USER_NAME;
            passwordToken = purlMedicamentos.PASSWORD;
        }

        /// <summary>
        /// The local check runs first because it costs nothing. Only when a network interface is up
        /// does the slower remote probe run. The first failing step returns its user-facing
        /// message, and success carries no message.
        /// </summary>
        public async Task<APIResponse> CheckConnection()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = "Active su configuración de internet.",
                };
            }

            // A device can report a connection, such as a captive or dead Wi-Fi, and still have no
            // route out. Probing a public host tells those two cases apart.
            var isReachable = await CrossConnectivity.Current.IsRemoteReachable("google.com");
            if (!isReachable)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = "No tiene salida a internet.",
                };
            }

            return new APIResponse
            {
                IsSuccess = true
            };
        }



        /********************************** Methods ********************************/

        public async Task<APIResponse> GetToken(string urlBase, string controller, string username, string password)
        {
            // Posts the given username and password as JSON and reads the token from the
            // response's Authorization header, not from the body. The status code is never
            // checked, so the header alone decides the outcome.
            string mToken = string.Empty;
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(urlBase);

                string pathToken = controller;

                var mRequest = new { UserName = username, Password = password };
                string body = JsonConvert.SerializeObject(mRequest);
                var content = new StringContent(body, Encoding.UTF8, "application/json");
                HttpResponseMessage request = await client.PostAsync(pathToken, content);

                // GetValues throws when the header is absent, and the catch turns that into a
                // failed APIResponse with the exception text. With a header of "Bearer abc123",
                // Result becomes "abc123".
                mToken = request.Headers.GetValues("Authorization").FirstOrDefault().Replace("Bearer ", string.Empty);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = mToken,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// Same request as the APIResponse-returning GetToken, but the caller gets only a string.
        /// An empty string means no token, whether the header was missing or the request threw.
        /// </summary>
        public async Task<string> Get_Token(string urlBase, string controller, string username, string password)
        {

            string mToken = string.Empty;
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(urlBase);

                string pathToken = controller;

                var mRequest = new { UserName = username, Password = password };
                string body = JsonConvert.SerializeObject(mRequest);
                var content = new StringContent(body, Encoding.UTF8, "application/json");
                HttpResponseMessage request = await client.PostAsync(pathToken, content);

                IEnumerable<string> values;
                // TryGetValues does not throw when the header is missing, so that case leaves
                // mToken empty without reaching the catch.
                if (request.Headers.TryGetValues("Authorization", out values))
                {
                    mToken = values.FirstOrDefault().Replace("Bearer ", string.Empty);
                }

            }
            catch (Exception)
            {
                mToken = string.Empty;
            }
            return mToken;

        }

        /// <summary>
        /// Like Get_Token, but url is absolute, since no BaseAddress is set. The caller passes the
        /// full token endpoint.
        /// </summary>
        public async Task<string> GetTokenV2(string url, string username, string password)
        {

            string mToken = string.Empty;
            try
            {
                HttpClient client = new HttpClient();

                var mRequest = new { UserName = username, Password = password };
                string body = JsonConvert.SerializeObject(mRequest);
                var content = new StringContent(body, Encoding.UTF8, "application/json");
                HttpResponseMessage request = await client.PostAsync(url, content);

                IEnumerable<string> values;
                if (request.Headers.TryGetValues("Authorization", out values))
                {
                    mToken = values.FirstOrDefault().Replace("Bearer ", string.Empty);
                }

            }
            catch (Exception)
            {
                mToken = string.Empty;
            }
            return mToken;

        }

        /// <summary>
        /// Uses the credentials stored by the constructor instead of parameters, so the same
        /// instance always logs in as the same user. It returns an empty string on any failure.
        /// </summary>
        public async Task<string> GetToken(string url)
        {
            string mToken = string.Empty;
            try
            {
                HttpClient client = new HttpClient();
                

                var mRequest = new { UserName = userNameToken, Password = passwordToken };
                string body = JsonConvert.SerializeObject(mRequest);
                var content = new StringContent(body, Encoding.UTF8, "application/json");
                HttpResponseMessage request = await client.PostAsync(url, content);

                IEnumerable<string> values;
                if (request.Headers.TryGetValues("Authorization", out values))
                {
                    mToken = values.FirstOrDefault().Replace("Bearer ", string.Empty);
                }

            }
            catch (Exception)
            {
                mToken = string.Empty;
            }
            return mToken;

        }

        /********************************* Template Get's and Post's***********************************/

        public async Task<T> ContentManagerService<T>(string urlBase, string servicePrefix, string controller, string headParameter, Dictionary<string, string> bodyParameters)
        {
            // Sends a form-encoded POST when bodyParameters has at least one entry, and a plain
            // GET otherwise. Both non-success status codes and exceptions yield default(T), so a
            // caller cannot tell a server error from a network error, and for reference types it
            // gets null either way.
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(urlBase);


                // headParameter is appended with no separator, so it must carry its own leading
                // "?" or "/". For example, "api", "Items" and "?id=3" give "api/Items?id=3".
                string urlService = string.Format("{0}/{1}{2}", servicePrefix, controller, headParameter);

                HttpResponseMessage response;
                if (bodyParameters != null && bodyParameters.Any())
                {
                    var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, urlService)
                    {
                        Content = new FormUrlEncodedContent(bodyParameters)
                    };

                    response = await client.SendAsync(httpRequestMessage);

                }
                else
                {
                    response = await client.GetAsync(urlService);
                }

                // The body is read before the status check, although on failure it is discarded.
                string resultAnswer = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    return default(T);
                }

                return JsonConvert.DeserializeObject<T>(resultAnswer);

            }
            catch (Exception)
            {
                return default(T);
            }

        }

        /// <summary>
        /// Builds a form POST from locally declared base, prefix, controller and body values and
        /// deserializes the response into one MessageCMSModel. Non-success and exceptions both
        /// return null.
        /// </summary>
        public async Task<MessageCMSModel> GetMessageFromCMS(string nameId)
        {
            MessageCMSModel messageCMS = null;
            try
            {
                string urlBase = string.Empty;
                string servicePrefix = string.Empty;
                string controller = string.Empty;
                Dictionary<string, string> bodyParameters = new Dictionary<string, string>();

                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(urlBase);


                // servicePrefix and controller are joined with one slash and resolved against the
                // client's BaseAddress.
                string urlService = string.Format("{0}/{1}", servicePrefix, controller);

                HttpResponseMessage response;


                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, urlService)
                {
                    Content = new FormUrlEncodedContent(bodyParameters)
                };

                response = await client.SendAsync(httpRequestMessage);


                // Null is returned for non-success, so callers must null-check before use.
                string resultAnswer = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    messageCMS = null;
                    return messageCMS;
                }

                messageCMS = JsonConvert.DeserializeObject<MessageCMSModel>(resultAnswer);


                return messageCMS;

            }
            catch (Exception)
            {
                messageCMS = null;
                return messageCMS;
            }

        }

        /// <summary>
        /// GET counterpart of GetMessageFromCMS that expects a JSON array and returns the whole
        /// list, or null on non-success or exception.
        /// </summary>
        public async Task<List<MessageCMSModel>> GetMessageFromCMS_All()
        {
            List<MessageCMSModel> messageCMS_List = null;
            try
            {
                string urlBase = string.Empty;
                string servicePrefix = string.Empty;
                string controller = string.Empty;
                Dictionary<string, string> bodyParameters = new Dictionary<string, string>();

                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(urlBase);


                string urlService = string.Format("{0}/{1}", servicePrefix, controller);

                HttpResponseMessage response;


                // No body parameters are sent here, so the bodyParameters dictionary built above
                // stays unused in the request.
                response = await client.GetAsync(urlService);


                string resultAnswer = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    messageCMS_List = null;
                    return messageCMS_List;
                }

                messageCMS_List = JsonConvert.DeserializeObject<List<MessageCMSModel>>(resultAnswer);

                return messageCMS_List;

            }
            catch (Exception)
            {
                messageCMS_List = null;
                return messageCMS_List;
            }
        }

        /*
        ESTO ES UN GET
        */
        public async Task<APIResponse> Get<T>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, string id = null)
        {
            // The url is built outside the try so the catch can still report it in UrlService.
            // With id "5", "api" and "Users" give "api/Users/?id=5", and without id they give
            // "api/Users".
            string url = id != null ? servicePrefix + "/" + controller + "/?id=" + id : servicePrefix + "/" + controller;
            try
            {
                // The authorization header uses the caller's scheme, such as "Bearer", and token.
                // The relative url resolves against urlBase, so a base path that lacks a trailing
                // slash loses its last segment.
                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType, accessToken),
                    },
                    BaseAddress = new Uri(urlBase),
                };

                var response = await client.GetAsync(url);

                // On non-success the status name, such as "NotFound", becomes the Message, and the
                // body is not read.
                if (!response.IsSuccessStatusCode)
                {
                    return new APIResponse
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString(),
                        UrlService = urlBase + url
                    };
                }

                var result = await response.Content.ReadAsStringAsync();
                // A body that does not match T throws inside the try and comes back as a failed
                // response carrying the serializer's message.
                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = userResult,
                    UrlService = urlBase + url
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    UrlService = urlBase + url
                };
            }
        }

        /// <summary>
        /// Adds caller-supplied headers on top of the authorization header. customsHeaders must not
        /// be null, because enumerating null throws and is reported as a failed response.
        /// </summary>
        public async Task<APIResponse> Get<T>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, Dictionary<string, object> customsHeaders, string id = null, string parameters = null)
        {
            try
            {
                string url = servicePrefix + "/" + controller;
                // id and parameters are appended in that order. "api", "Items", id "7" and
                // parameters "x" give "api/Items/?id=7/x".
                url = id != null ? url + "/?id=" + id : url;
                url = parameters != null ? url + "/" + parameters : url;

                var client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType, accessToken);
                client.BaseAddress = new Uri(urlBase);

                foreach (KeyValuePair<string, object> item in customsHeaders)
                {
                    // Values are turned into text with ToString, so a null value throws.
                    // DefaultRequestHeaders.Add also rejects invalid or content-only header names,
                    // and that too lands in the catch.
                    client.DefaultRequestHeaders.Add(item.Key, item.Value.ToString());
                }

                var response = await client.GetAsync(url);

                if (!response.IsSuccessStatusCode)
                {
                    return new APIResponse
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString(),
                    };
                }

                var result = await response.Content.ReadAsStringAsync();
                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// Unlike the other overloads, parameters is appended with no separator, so the caller
        /// supplies the leading "?" or "/". For example, "api", "Items" and "?page=2" give
        /// "api/Items?page=2".
        /// </summary>
        public async Task<APIResponse> GetWithParameters<T>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, string parameters = null)
        {
            try
            {
                string url = parameters != null ? servicePrefix + "/" + controller + parameters : servicePrefix + "/" + controller;

                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType, accessToken),
                    },
                    BaseAddress = new Uri(urlBase),
                };

                var response = await client.GetAsync(url);

                if (!response.IsSuccessStatusCode)
                {
                    return new APIResponse
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString(),
                    };
                }

                var result = await response.Content.ReadAsStringAsync();
                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// Fixed scheme for the overloads that take an absolute url and only a token. The caller
        /// passes just the raw token, not "Bearer …".
        /// </summary>
        private const string _tokenType = "Bearer";
        /// <summary>
        /// url must be absolute because no BaseAddress is set. The result is wrapped the same way
        /// as the Get overloads, with the status name on failure and the deserialized T on success.
        /// </summary>
        public async Task<APIResponse> GetV2<T>(string url, string accessToken)
        {
            try
            {
                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue(_tokenType, accessToken),
                    }

                };

                var response = await client.GetAsync(url);

                if (!response.IsSuccessStatusCode)
                {
                    return new APIResponse
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString()
                    };
                }

                var result = await response.Content.ReadAsStringAsync();
                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// Takes a complete url, so any query string is already part of it. It sends the same
        /// Bearer GET as GetV2 and unwraps the reply into T the same way.
        /// </summary>
        public async Task<APIResponse> GetWithParameters<T>(string url, string accessToken)
        {
            try
            {

                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue(_tokenType, accessToken),
                    }
                };

                var response = await client.GetAsync(url);

                if (!response.IsSuccessStatusCode)
                {
                    return new APIResponse
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString(),
                    };
                }

                var result = await response.Content.ReadAsStringAsync();
                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = userResult

                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// Returns the version string published in the platform's app store, or an empty string on
        /// any non-success, parse miss or exception.
        /// </summary>
        public async Task<string> GetVersionStore(string runtimePlatform)
        {
            string version = string.Empty;
            string uri = string.Empty;
            try
            {
                HttpClient client = new HttpClient();

                // The store address is chosen from the platform the code is running on. The
                // parsing below follows the runtimePlatform argument instead.
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        uri = "https://play.google.com/store/apps/details?id=com.vallano.appmedicamentos&hl=en";
                        break;

                    case Device.iOS:
                        uri = "https://itunes.apple.com/lookup?bundleId=com.vallano.appmedicamentos";
                        break;
                }


                // On any other platform uri stays empty, and with no BaseAddress the request
                // throws, so the catch returns an empty string.
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {

                    var result = await response.Content.ReadAsStringAsync();
                    switch (runtimePlatform)
                    {
                        case Device.iOS:
                            var versionInfo = JsonConvert.DeserializeObject<JObject>(result);
                            // The iOS lookup answers in JSON, and the version is taken from the
                            // first element of its results array. An empty array throws and yields
                            // an empty string.
                            version = versionInfo["results"][0]["version"].ToString();
                            break;
                        case Device.Android:
                            // The Android store page is HTML, so the version is scraped. The lazy
                            // group captures the text after the "Current Version" label up to the
                            // next '<'. If the page layout differs, Success is false and version
                            // stays empty.
                            var versionMatch = new Regex(@"<div[^>]*>Current Version</div><span[^>]*><div[^>]*><span[^>]*>(.*?)<").Match(result).Groups[1];
                            if (!versionMatch.Success)
                                break;
                            version = versionMatch.Value.Trim();
                            break;
                        default:
                            version = string.Empty;
                            break;
                    }

                }
            }
            catch (Exception)
            {
                version = string.Empty;
            }
            return version;
        }


        /// <summary>
        /// servicePrefix and controller are concatenated with no slash, so the prefix must end with
        /// one. For example, "api/" and "Items" give "api/Items". This overload sends no
        /// authorization header.
        /// </summary>
        public async Task<APIResponse> Get<T>(string urlBase, string servicePrefix, string controller)
        {
            string url = string.Format("{0}{1}", servicePrefix, controller);
            try
            {
                var client = new HttpClient
                {
                    BaseAddress = new Uri(urlBase),
                };

                var response = await client.GetAsync(url);
                // The body is read before the status check, but it is only used on success.
                var result = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    return new APIResponse
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString(),
                    };
                }

                //Result deserealizado y ruteado a otro modelo
                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// All three parts are joined with no separators. "api/", "Items/" and "9" give
        /// "api/Items/9", so the caller supplies the slashes.
        /// </summary>
        public async Task<APIResponse> Get<T>(string urlBase, string servicePrefix, string controller, string id)
        {
            try
            {
                string url = string.Format("{0}{1}{2}", servicePrefix, controller, id);
                var client = new HttpClient
                {
                    BaseAddress = new Uri(urlBase),
                };

                var response = await client.GetAsync(url);
                var result = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    return new APIResponse
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString(),
                    };
                }

                //Result deserealizado y ruteado a otro modelo
                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Ok",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /*
         MÉTODOS POST
         */

        public async Task<APIResponse> Post<T>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, T model)
        {
            // Sends model as JSON and deserializes the reply as the same type T. Post<T, R> is the
            // variant for a reply shaped differently from the request.
            try
            {
                string url = string.Format("{0}/{1}", servicePrefix, controller);
                var data = JsonConvert.SerializeObject(model);
                var content = new StringContent(data, Encoding.UTF8, "application/json");

                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType, accessToken),
                    },
                    BaseAddress = new Uri(urlBase),
                };

                var response = await client.PostAsync(url, content);
                var result = await response.Content.ReadAsStringAsync();

                // On failure the error body is first read as an APIResponse. An empty body
                // deserializes to null and falls back to the status name, for example
                // "BadRequest". A non-JSON body throws and is reported through the catch.
                if (!response.IsSuccessStatusCode)
                {
                    var err = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.StatusCode.ToString() };
                    // Forced false because the server's JSON may carry its own IsSuccess value or
                    // omit it.
                    err.IsSuccess = false;
                    return err;
                }
                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Record added OK",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// The request body is serialized from T and the reply deserialized as R, so an endpoint
        /// can accept one model and return another.
        /// </summary>
        public async Task<APIResponse> Post<T, R>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, T model)
        {
            try
            {
                string url = string.Format("{0}/{1}", servicePrefix, controller);
                var data = JsonConvert.SerializeObject(model);
                var content = new StringContent(data, Encoding.UTF8, "application/json");

                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType, accessToken),
                    },
                    BaseAddress = new Uri(urlBase),
                };

                var response = await client.PostAsync(url, content);
                var result = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    var err = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.StatusCode.ToString() };
                    err.IsSuccess = false;
                    return err;
                }

                // Success uses the fixed message "Record added OK" whatever the endpoint did.
                var userResult = JsonConvert.DeserializeObject<R>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Record added OK",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// Sends the dictionary as an application/x-www-form-urlencoded body instead of JSON, with
        /// the same authorization and error handling as Post&lt;T, R&gt;.
        /// </summary>
        public async Task<APIResponse> PostWithHeaders_UrlenCoded<R>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, Dictionary<string, string> parameters)
        {
            try
            {
                string url = string.Format("{0}/{1}", servicePrefix, controller);

                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue(tokenType, accessToken),
                    },
                    BaseAddress = new Uri(urlBase),
                };

                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = new FormUrlEncodedContent(parameters)
                };

                var response = await client.SendAsync(httpRequestMessage);
                var result = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    var err = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.StatusCode.ToString() };
                    err.IsSuccess = false;
                    return err;
                }

                var userResult = JsonConvert.DeserializeObject<R>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Record added OK",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// Builds a multipart form from scalar fields and file bytes and posts it. UrlService
        /// records the base and path separated by a space on every outcome, including exceptions,
        /// which is why url is declared outside the try.
        /// </summary>
        public async Task<APIResponse> CreateOrderPostWithFiles<T>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, Dictionary<string, object> parameters, List<FilesGaleryItemViewModel> filesList)
        {
            string url = string.Empty;
            try
            {
                url = string.Format("{0}/{1}", servicePrefix, controller);

                // The boundary is ten dashes plus a GUID in "N" format, that is 32 hex digits, so
                // it is unlikely to occur inside any part.
                MultipartFormDataContent form = new MultipartFormDataContent("----------" + Guid.NewGuid().ToString("N"));

                foreach (KeyValuePair<string, object> item in parameters)
                {
                    // Each value is sent as text through ToString, so a null value throws and the
                    // whole upload is reported as failed.
                    form.Add(new StringContent(item.Value.ToString()), item.Key);
                }

                int index = 0;
                foreach (var pic in filesList)
                {
                    // index starts at 1 for the first file and is only used to make file names
                    // distinct.
                    index = index + 1;
                    FileInfo fileInfo = new FileInfo(pic.Name);
                    // Every file goes under the same field name "files". FileInfo is used only to
                    // read the extension, dot included. For example, the second item named
                    // "foto.jpg" is sent as "<guid>_2.jpg", and a name without an extension gives
                    // "<guid>_2".
                    form.Add(new StreamContent(new MemoryStream(pic.FileArray), pic.FileArray.Length), "files", string.Format("{0}_{1}{2}", Guid.NewGuid(), index, fileInfo.Extension));

                }

                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType, accessToken),
                    },
                    BaseAddress = new Uri(urlBase),
                };

                var response = await client.PostAsync(url, form);

                var result = await response.Content.ReadAsStringAsync();


                if (!response.IsSuccessStatusCode)
                {
                    var err = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.StatusCode.ToString() };
                    err.IsSuccess = false;
                    err.UrlService = urlBase + " " + url;
                    return err;
                }
                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Record added OK",
                    Result = userResult,
                    UrlService = urlBase + " " + url
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    UrlService = urlBase + " " + url
                };
            }
        }

        /// <summary>
        /// Sends model as JSON to urlBase plus "/" plus controller as an absolute address, with no
        /// authorization header. On an exception Result is the string "fail" instead of null.
        /// </summary>
        public async Task<APIResponse> PostLog<T>(string urlBase, string controller, object model)
        {
            try
            {
                var data = JsonConvert.SerializeObject(model);
                var content = new StringContent(data, Encoding.UTF8, "application/json");

                var client = new HttpClient();

                var url = urlBase + "/" + controller;

                var response = await client.PostAsync(url, content);

                // The body is not read on failure, so only the status name is reported.
                if (!response.IsSuccessStatusCode)
                {
                    return new APIResponse
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString()
                    };
                }

                var result = await response.Content.ReadAsStringAsync();
                var jsonResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "OK",
                    Result = jsonResult
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Result = "fail",
                };
            }
        }



        /// <summary>
        /// Absolute-url POST with a Bearer token. Like PostLog, it reports only the status name on
        /// non-success and sets Result to "fail" on an exception.
        /// </summary>
        public async Task<APIResponse> Post<T>(string url, string token, object model)
        {
            try
            {
                var data = JsonConvert.SerializeObject(model);
                var content = new StringContent(data, Encoding.UTF8, "application/json");

                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue(_tokenType, token),
                    }
                };

                var response = await client.PostAsync(url, content);

                if (!response.IsSuccessStatusCode)
                {
                    return new APIResponse
                    {
                        IsSuccess = false,
                        Message = response.StatusCode.ToString()
                    };
                }

                var result = await response.Content.ReadAsStringAsync();
                var jsonResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "OK",
                    Result = jsonResult
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Result = "fail",
                };
            }
        }

        /*
        MÉTODOS PUT
        */

        public async Task<APIResponse> Put<T, R>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, T model, string UpdateId = null, Dictionary<string, object> customsHeaders = null)
        {
            // Sends model as JSON with PUT and deserializes the reply as R. On success no Message
            // is set, so callers should test IsSuccess rather than Message.
            try
            {
                string url = string.Empty;

                // A non-empty UpdateId becomes an extra path segment. "api", "Items" and "12" give
                // "api/Items/12", while null or "" leaves "api/Items".
                if (!string.IsNullOrEmpty(UpdateId)) {
                    url = string.Format("{0}/{1}/{2}", servicePrefix, controller, UpdateId);
                } else {
                    url = string.Format("{0}/{1}", servicePrefix, controller);
                }

                var data = JsonConvert.SerializeObject(model);
                var content = new StringContent(data, Encoding.UTF8, "application/json");

                var client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType, accessToken);
                
                // Replacing null with an empty dictionary lets the loop below run without a check,
                // so custom headers are optional here, unlike in Delete and the header-taking Get.
                if(customsHeaders == null)
                {
                    customsHeaders = new Dictionary<string, object>();
                }

                foreach (KeyValuePair<string, object> item in customsHeaders)
                {
                    client.DefaultRequestHeaders.Add(item.Key, item.Value.ToString());
                }

                // Set before PutAsync, which is the point where the relative url is resolved.
                client.BaseAddress = new Uri(urlBase);

                var response = await client.PutAsync(url, content);
                var result = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    // Same error path as the POST methods, with the server's APIResponse body if
                    // present and otherwise the status name.
                    var err = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.StatusCode.ToString() };
                    err.IsSuccess = false;
                    return err;
                }

                var userResult = JsonConvert.DeserializeObject<R>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// PUT to an absolute url with a Bearer token. UrlService echoes the url on success and on
        /// exception, but not when the server answers with a non-success status.
        /// </summary>
        public async Task<APIResponse> Put<T, R>(string url, string token, T model)
        {
            try
            {

                var data = JsonConvert.SerializeObject(model);
                var content = new StringContent(data, Encoding.UTF8, "application/json");

                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue(_tokenType, token),
                    }
                };

                var response = await client.PutAsync(url, content);
                var result = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    var err = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.StatusCode.ToString() };
                    err.IsSuccess = false;
                    return err;
                }

                var userResult = JsonConvert.DeserializeObject<R>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Result = userResult,
                    UrlService = url
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    UrlService = url
                };
            }
        }

        /*
         MÉTODOS DELETE
         */

        public async Task<APIResponse> Delete<T>(string urlBase, string servicePrefix, string controller, string tokenType, string accessToken, Dictionary<string, object> customsHeaders)
        {
            // customsHeaders is required here. A null dictionary makes the loop throw and the call
            // fail through the catch. The reply body is deserialized as T on success.
            try
            {
                // No id segment is added, so whatever identifies the record must be in controller
                // or in a custom header.
                string url = string.Format("{0}/{1}", servicePrefix, controller);

                var client = new HttpClient();

                client.BaseAddress = new Uri(urlBase);
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType, accessToken);

                foreach (KeyValuePair<string, object> item in customsHeaders)
                {
                    client.DefaultRequestHeaders.Add(item.Key, item.Value.ToString());
                }

                var response = await client.DeleteAsync(url);
                var result = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    // A non-success reply is turned into an APIResponse with the same
                    // server-body-then-status fallback as the other write methods.
                    var err = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.StatusCode.ToString() };
                    err.IsSuccess = false;
                    return err;
                }

                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Éxitoso",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// DELETE to an absolute url with a Bearer token. UrlService is filled on both failure
        /// paths but left unset on success.
        /// </summary>
        public async Task<APIResponse> DeleteDirect<T>(string url, string accessToken)
        {
            try
            {
                var client = new HttpClient
                {
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue(_tokenType, accessToken),
                    },
                };

                var response = await client.DeleteAsync(url);
                // The body is read before the status check, because the failure path also parses
                // it as an APIResponse.
                var result = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    var err = JsonConvert.DeserializeObject<APIResponse>(result) ?? new APIResponse { Message = response.StatusCode.ToString() };
                    err.IsSuccess = false;
                    err.UrlService = url;
                    return err;
                }

                var userResult = JsonConvert.DeserializeObject<T>(result);

                return new APIResponse
                {
                    IsSuccess = true,
                    Message = "Éxitoso",
                    Result = userResult,
                };

            }
            catch (Exception ex)
            {
                return new APIResponse
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    UrlService = url

                };
            }
        }

    }
}
