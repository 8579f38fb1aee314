/*
 * Central table of the server address, service credentials and the path pieces the app's REST
 * calls are built from. Every base URL reads the same field, which is filled once per instance
 * from the APPMEDICAMENTOS_API_URL environment variable, so all services point at one server.
 * Controller and prefix properties are fixed strings. The PARAMETERS properties are string.Format
 * patterns with numbered placeholders, mostly query strings starting with "?".
 */
using System;

namespace AppMedicamentos.Soporte.Framework.Constants
{
    public class UrlMedicamentos
    {
        //dirección del servidor: variable de entorno APPMEDICAMENTOS_API_URL (termina en "/")
        private readonly string urlServidor = ObtenerUrlServidor();

        /// <summary>
        /// An unset or blank variable falls back to the built-in local default. Otherwise the value
        /// is trimmed and gets a trailing "/" when it lacks one, so a value ending in ":8080" gains
        /// "/". Because the field initializer runs per instance, a new UrlMedicamentos reads the
        /// variable again, and a change made after construction does not reach an instance that
        /// already exists.
        /// </summary>
        private static string ObtenerUrlServidor()
        {
            string url = Environment.GetEnvironmentVariable("APPMEDICAMENTOS_API_URL");
            url = string.IsNullOrWhiteSpace(url) ? "http://127.0.0.1:5080/" : url.Trim();
            return url.EndsWith("/") ? url : url + "/";
        }

        //credenciales de servicio
        public string USER_NAME => "appmedicamentos";

        public string PASSWORD => "Vallano.2020";

        /// <summary>
        /// Standard scheme name for bearer-token authorization.
        /// </summary>
        public string TYPE_TOKEN_BEARER => "Bearer";

        //urls base
        public string URL_BASE_USERIDENTITY => urlServidor;

        /// <summary>
        /// Each of these bases returns the same urlServidor value ending in "/", so a prefix such
        /// as "api/orders" can follow it directly.
        /// </summary>
        public string URL_BASE_PATIENT_USERIDENTITY => urlServidor;

        public string URL_BASE_PATIENT_VULNERABILITY => urlServidor;

        public string URL_BASE_PARAMETER => urlServidor;

        public string URL_BASE_CMS => urlServidor;

        public string URL_BASE_ORDER => urlServidor;

        public string URL_BASE_ADDRESSHISTORY => urlServidor;

        public string URL_BASE_ADDRESSCREATE => urlServidor;

        public string URL_BASE_SCHEDULER => urlServidor;

        public string URL_BASE_PHARMACEUTICAL => urlServidor;

        public string URL_BASE_NOTIFY => urlServidor;

        public string URL_BASE_TURN => urlServidor;

        public string UrlBaseLocalization => urlServidor;

        public string UrlBaseEps => urlServidor;

        //urls base sin "/" final (se concatenan con "/" + controlador)
        public string URL_BASE_FORMULA => urlServidor + "api/formulas";

        /// <summary>
        /// Unlike the bases above, this one and URL_BASE_FORMULA already include "api" and have no
        /// trailing "/", so CONTROLLER_LOG needs a "/" placed before it.
        /// </summary>
        public string URL_BASE_LOG => urlServidor + "api";

        //tokens de servicio
        public string CONTROLLER_LOGIN_ORDER => "api/login";

        /// <summary>
        /// Each service has its own login path under "api/". The exception is
        /// CONTROLLER_LOGIN_FORMULA, which is relative to URL_BASE_FORMULA.
        /// </summary>
        public string CONTROLLER_PATIENT_LOGIN_USERIDENTITY => "api/patients/login";

        public string CONTROLLER_LOGIN_SCHEDULER => "api/scheduler/login";

        public string CONTROLLER_LOGIN_LOCALIZATION => "api/locations/login";

        public string CONTROLLER_LOGIN_EPS => "api/eps/login";

        public string CONTROLLER_LOGIN_PHARMACEUTICAL => "api/pharmacies/login";

        public string CONTROLLER_LOGIN_NOTIFY => "api/notify/login";

        public string LOGIN_TURN => "api/turns/login";

        /// <summary>
        /// Relative to URL_BASE_FORMULA; joined to it with "/", it names api/formulas/login.
        /// </summary>
        public string CONTROLLER_LOGIN_FORMULA => "login";

        //log
        public string CONTROLLER_LOG => "logs";

        //usuarios
        public string SERVICE_PRE_FIX_AUTHENTICATION_USERIDENTITY => "api/identity";

        public string CONTROLLER_USERS_USERIDENTITY => "authenticate";

        public string CONTROLLER_USERS_SESSION_USERIDENTITY => "session";

        /// <summary>
        /// The get, create and update user controllers share the same "users" segment, just as the
        /// patient create and update controllers share "patient".
        /// </summary>
        public string CONTROLLER_USERS_GET_USERIDENTITY => "users";

        public string CONTROLLER_USERS_CREATE_USERIDENTITY => "users";

        public string CONTROLLER_USERS_UPDATE_USERIDENTITY => "users";

        public string CONTROLLER_LOGOUT_USERIDENTITY => "logout";

        //pacientes
        public string SERVICE_PRE_FIX_PATIENT_USERIDENTITY => "api/patients";

        public string CONTROLLER_VALID_PATIENT => "patient";

        /// <summary>
        /// Format pattern: string.Format(pattern, "T1", "123") yields
        /// "?typeIdentification=T1&amp;identification=123".
        /// </summary>
        public string CONTROLLER_VALID_PARAMETERS_PATIENT => "?typeIdentification={0}&identification={1}";

        public string CONTROLLER_PATIENT_CREATE_USERIDENTITY => "patient";

        public string CONTROLLER_PATIENT_CREATE => "patient";

        public string CONTROLLER_PATIENT_UPDATE => "patient";

        public string CONTROLLER_PATIENT_ADDRESS_UPDATE => "address";

        public string CONTROLLER_VALID_COVERAGE_PATIENT => "coverage";

        /// <summary>
        /// {0} takes the city's DANE code (Ciudades.DaneCode). string.Format inserts the address
        /// text as it is, with no URL escaping.
        /// </summary>
        public string CONTROLLER_VALID_COVERAGE_PARAMETERS_PATIENT => "?daneCode={0}&address={1}";

        //parámetros
        public string SERVICE_PRE_FIX_PARARMETER => "api/parameters";

        public string CONTROLLER_PARAMETER => "parameter";

        public string PARAMETERS_PARAMETER => "?paramKey={0}";

        //cms
        public string SERVICE_PRE_FIX_CMS => "api/cms";

        public string CONTROLLER_GET_CMS => "content";

        /// <summary>
        /// Starts with "/" rather than "?", so the key becomes a path segment:
        /// string.Format(pattern, 5) gives "/5".
        /// </summary>
        public string PARAMETERS_CMS => "/{0}";

        //localización y eps
        public string ServicePreFixLocation => "api/locations";

        public string ControllerLocationStates => "states";

        public string ParametersLocationStates => "?filter={0}";

        public string ControllerLocationCitiesStates => "cities";

        /// <summary>
        /// {0} is the filter text and {1} the state id whose cities are wanted.
        /// </summary>
        public string ParametersLocationCitiesStates => "?filter={0}&stateId={1}";

        public string CONTROLLER_LOCATION_ZONES => "zones";

        public string PARAMETERS_LOCATION_ZONES => "?cityId={0}";

        public string ServicePreFixEps => "api/eps";

        public string ControllerLocationEpsCity => "city";

        public string ParametersLocationEpsCity => "?filter={0}&cityId={1}";

        //droguerías
        public string SERVICE_PRE_FIX_PHARMACEUTICAL => "api/pharmacies";

        /// <summary>
        /// Longitude comes before latitude here, the reverse of their order in
        /// PARAMETERS_TURN_GET_OFFICES.
        /// </summary>
        public string PARAMETERS_PHARMACEUTICAL => "?zoneId={0}&longitude={1}&latitude={2}&pluginId={3}";

        //direcciones
        public string SERVICE_PRE_FIX_ADDRESSHISTORY => "api/addresses";

        public string CONTROLLER_ADDRESSHISTORY => "history";

        public string PARAMETERS_ADDRESSHISTORY => "?typeIdentification={0}&identification={1}&pharmacyId={2}&available={3}";

        /// <summary>
        /// Same as PARAMETERS_ADDRESSHISTORY plus a fifth placeholder for cityId; string.Format
        /// ignores a fifth argument given to the shorter pattern.
        /// </summary>
        public string PARAMETERS_ADDRESSHISTORY_WITH_CITY => "?typeIdentification={0}&identification={1}&pharmacyId={2}&available={3}&cityId={4}";

        /// <summary>
        /// Same prefix as the address history service; only the controller segment differs.
        /// </summary>
        public string SERVICE_PRE_FIX_ADDRESSCREATE => "api/addresses";

        public string CONTROLLER_ADDRESSCREATE => "address";

        //fórmula electrónica
        public string CONTROLLER_GET_FORMULA => "prescriptions";

        /// <summary>
        /// Identification comes before its type here, the reverse of the patient and address
        /// patterns; {3} takes the hours value.
        /// </summary>
        public string PARAMETERS_GET_FORMULA => "?identification={0}&typeIdentification={1}&epsId={2}&hours={3}";

        //pedidos
        public string SERVICE_PRE_FIX_ORDER => "api/orders";

        public string CONTROLLER_DELIVERYTIMEORDER => "deliverytimes";

        public string PARAMETERS_DEVLIVERYTIMEORDER => "?cityId={0}&epsId={1}";

        public string CONTROLLER_ORDERCREATE => "order";

        public string CONTROLLER_ORDERCREATE_FORMULA => "formula";

        public string CONTROLLER_ORDERSTATUSDETAIL => "detail";

        public string PARAMETERS_ORDERSTATUSDETAIL => "?orderId={0}";

        public string CONTROLLER_ORDERCHANGESTATUS => "status";

        /// <summary>
        /// Same "patient" segment as the patient service, but under the orders prefix and paired
        /// with PARAMETERS_ORDERSTATUS.
        /// </summary>
        public string CONTROLLER_ORDERSTATUS => "patient";

        public string PARAMETERS_ORDERSTATUS => "?typeIdentification={0}&identification={1}";

        //notificación de estado del pedido
        public string SERVICE_PRE_FIX_NOTIFY => "api/notify";

        public string CONTROLLER_NOTIFY => "status";

        //turnos
        public string SERVICE_PRE_FIX_TURN => "api/turns";

        public string CONTROLLER_GET_TURNS => "actives";

        public string PARAMETERS_TURN_GET_ACTIVES => "?entityId={0}&all={1}&email={2}";

        public string CONTROLLER_TURN_CANCEL => "cancel";

        public string CONTROLLER_TURN_CREATE => "create";

        public string CONTROLLER_TURN_GET_OFFICES => "offices";

        /// <summary>
        /// Six placeholders, with latitude ({4}) before longitude ({5}) and hasGps ({3}) just ahead
        /// of them.
        /// </summary>
        public string PARAMETERS_TURN_GET_OFFICES => "?entityId={0}&epsId={1}&cityId={2}&hasGps={3}&latitude={4}&longitude={5}";
    }
}
