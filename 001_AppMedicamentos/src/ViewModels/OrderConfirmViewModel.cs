/*
 * Builds the last step of placing a medication order. It reads the earlier choices held on the
 * shared MainViewModel singleton, shows them for review, and on confirmation sends the order to a
 * remote order service. After construction, InitializeViewModel must run before the command,
 * because it sets hasPharmacy, WasElectronicFormula and the display date and slot that
 * ConfirmOrder relies on. ConfirmOrder gathers ids, then sends either an order body built from
 * electronic formulas or a parameter map with the gallery files; each path first fetches a bearer
 * token. A non-empty order id leads to a status notification, an analytics event and the
 * order-created page.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Log;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Services;
using AppMedicamentos.Views.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AppMedicamentos.APIModels.ElectronicFormula;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.Soporte.Framework.Constants;

namespace AppMedicamentos.ViewModels
{
    public class OrderConfirmViewModel : BaseViewModel
    {
        private readonly ApiService apiService;
        private MainViewModel mainViewModel;
        private string city;
        private string address;
        private string addressName;
        private string scheduler;
        private string dateToSend;
        private string countImageText;
        /// <summary>
        /// identification, identificacionType and cellPhone are fixed in the constructor. They
        /// describe the person the order is for: the third person when UserInfo.IsThirdPeople is
        /// set, otherwise the logged-in user.
        /// </summary>
        private readonly string identification;
        private readonly string identificacionType;
        private readonly string cellPhone;
        /// <summary>
        /// Set by InitializeViewModel from SelectDrugstore.HasPharmacy. When true, the address, the
        /// empty comments and the idPharmacy parameter come from the selected drugstore instead of
        /// the user's saved address.
        /// </summary>
        private bool hasPharmacy;
        private string drugstoreName;
        private string departmentName;
        /// <summary>
        /// Chooses where the delivery date and time slot are read:
        /// CustomDeliveryDateTime.TimeSelected when true, OrderWhenReceive.SchedulerSelected
        /// otherwise. Only the bool constructor sets it; the parameterless one leaves it false.
        /// </summary>
        private bool isCustomDelivery;

        public List<string> PathImagesList { get; set; }         
        public string City
        {
            get { return city; }
            set { SetProperty(ref city, value); }
        }
        public string Address
        {
            get { return address; }
            set { SetProperty(ref address, value); }
        }
        public string Scheduler
        {
            get { return scheduler; }
            set { SetProperty(ref scheduler, value); }
        }

        /// <summary>
        /// Summary text for the screen. InitializeViewModel fills it with either the count of
        /// selected electronic formulas or the count of gallery files.
        /// </summary>
        public string CountImageText
        {
            get { return countImageText; }
            set { SetProperty(ref countImageText, value); }
        }
        public string AddressName
        {
            get { return addressName; }
            set { SetProperty(ref addressName, value); }
        }
        /// <summary>
        /// Display-formatted date (DateZoneFormated) passed on to the order-created page. The order
        /// itself is sent with DateZoneString instead.
        /// </summary>
        public string DateToSend
        {
            get { return dateToSend; }
            set { SetProperty(ref dateToSend, value); }
        }
        public string DrugstoreName
        {
            get { return drugstoreName; }
            set { SetProperty(ref drugstoreName, value); }
        }
        public string DepartmentName
        {
            get { return departmentName; }
            set { SetProperty(ref departmentName, value); }
        }
        /// <summary>
        /// Picks the submission path in ConfirmOrder; only InitializeViewModel sets it to true.
        /// </summary>
        public bool WasElectronicFormula { get; set; }
        /// <summary>
        /// The expression body builds a new Command on every read of the property, each one
        /// wrapping ConfirmOrder.
        /// </summary>
        public ICommand ConfirmOrderCommand => new Command(ConfirmOrder);
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        /// <summary>
        /// Sets up the service objects, then resolves whose identity and phone the order uses. With
        /// this constructor the date and slot always come from OrderWhenReceive.
        /// </summary>
        public OrderConfirmViewModel()
        {
            _urls = new UrlMedicamentos();
            apiService = new ApiService(_urls);
            Log = new Services.Log(apiService, _urls);
            analyticsService = DependencyService.Get<IAnalyticsService>();
            mainViewModel = MainViewModel.GetInstance();

            var userInfo = mainViewModel.UserInfo;
            if (userInfo.IsThirdPeople)
            {
                identificacionType = userInfo.ThirdPeopleIdentificationType;
                identification = userInfo.ThirdPeopleIdentification;
                // For a third person, the phone comes from mainViewModel.ThirdPeople rather than
                // from UserInfo.
                cellPhone = mainViewModel.ThirdPeople.CelphoneNumber;
            }
            else
            {
                identification = userInfo.Identification;
                identificacionType = userInfo.IdentificationType;
                cellPhone = userInfo.Cellphone;
            }
            WasElectronicFormula = false;
            // Dashes are stripped, so "12-34" becomes "1234". This value is sent later as the
            // phone parameter of the status notification.
            cellPhone = cellPhone.Replace("-", string.Empty);
        }

        /// <summary>
        /// Same identity setup as the parameterless constructor, but it also records whether the
        /// date and slot come from the custom-delivery selection.
        /// </summary>
        public OrderConfirmViewModel(bool pisCustomDelivery)
        {
            isCustomDelivery = pisCustomDelivery;
            _urls = new UrlMedicamentos();
            apiService = new ApiService(_urls);
            Log = new Services.Log(apiService, _urls);
            analyticsService = DependencyService.Get<IAnalyticsService>();
            mainViewModel = MainViewModel.GetInstance();
            var userInfo = mainViewModel.UserInfo;
            if (userInfo.IsThirdPeople)
            {
                identificacionType = userInfo.ThirdPeopleIdentificationType;
                identification = userInfo.ThirdPeopleIdentification;
                cellPhone = mainViewModel.ThirdPeople.CelphoneNumber;
            }
            else
            {
                identification = userInfo.Identification;
                identificacionType = userInfo.IdentificationType;
                cellPhone = userInfo.Cellphone;
            }

            cellPhone = cellPhone.Replace("-", string.Empty);
        }
        /// <summary>
        /// Copies the earlier selections into bindable properties for the confirmation screen. It
        /// also sets hasPharmacy and WasElectronicFormula, which ConfirmOrder needs, so it must run
        /// before the command. Any exception, such as a missing selection, is logged, an alert is
        /// shown and the page is popped. The activity indicator is hidden in both cases.
        /// </summary>
        public async Task InitializeViewModel()
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {                
                DepartmentName = mainViewModel.OrderMake.SelectedState.Name;
                City = mainViewModel.OrderMake.SelectedCity.Name;
                hasPharmacy = mainViewModel.SelectDrugstore.HasPharmacy;
                // Pickup at a drugstore shows the drugstore's address and name; otherwise the
                // user's chosen delivery address is shown.
                if (hasPharmacy)
                {
                    Address = mainViewModel.Drugstore.DrugstoreSelected.AddressDrugstore;
                    AddressName = mainViewModel.Drugstore.DrugstoreSelected.Name;
                }
                else
                {
                    Address = mainViewModel.OrderMake2.SelectedAddress.Address;
                    AddressName = mainViewModel.OrderMake2.SelectedAddress.AddressName;
                }

                // All four conditions must hold for the electronic-formula path. With two selected
                // formulas the text shows 2. If the selection is empty, the file-count text is
                // used even when the preview was an electronic formula.
                if (mainViewModel.PreviewFormula != null && mainViewModel.PreviewFormula.WasElectronicFormula &&
                    mainViewModel.ElectronicFormula != null && mainViewModel.ElectronicFormula.ElectronicFormulasSelecteds.Any())
                {
                    WasElectronicFormula = true;
                    CountImageText = string.Format("Se tiene {0} fórmula(s) electronica(s) para enviar.", mainViewModel.ElectronicFormula.ElectronicFormulasSelecteds.Count);
                }
                else
                {
                    CountImageText = string.Format("Se tiene {0} archivo(s) para enviar.", mainViewModel.OrderTakePhoto.FilesGalery.Count);
                }
                if (isCustomDelivery)
                {                    
                    DateToSend = mainViewModel.CustomDeliveryDateTime.TimeSelected.DateZoneFormated;
                    // Only the first time zone of the selected day is shown. ConfirmOrder reads
                    // the same first entry for the slot id, so the displayed slot and the sent
                    // slot match.
                    Scheduler = mainViewModel.CustomDeliveryDateTime.TimeSelected.TimeZones.FirstOrDefault().Schedulers;
                }
                else
                {
                    DateToSend = mainViewModel.OrderWhenReceive.SchedulerSelected.DateZoneFormated;
                    Scheduler = mainViewModel.OrderWhenReceive.SchedulerSelected.TimeZones.FirstOrDefault().Schedulers;
                }                
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderConfirmViewModel/LoadPage Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await mainViewModel.NavigationHandler.PopAsync();
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Sends an order whose formulas come from the selected electronic formulas. It first gets
        /// a token from the order login controller. If either the token or the create call fails,
        /// it logs the request, shows the generic error alert and returns an empty string, which
        /// ConfirmOrder treats as failure. On success it returns the Id from the Resultado.
        /// </summary>
        private async Task<string> CreateOrderWithElectronicFormula(string cityId, int epsId, int addressId,
            string identificationType, string identification, string comments, int franjaId, string idPharmacy, 
            string usrCreacion, string deliveryDate, string channel)
        {
            string id = string.Empty;
            var apiResponse = await apiService.GetToken(_urls.URL_BASE_ORDER, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);
            if (!apiResponse.IsSuccess)
            {
                LogOrderCreateModel logOrderCreateModel = new LogOrderCreateModel
                {
                    Url = _urls.URL_BASE_ORDER + _urls.CONTROLLER_LOGIN_ORDER,
                    Messages = apiResponse.Message
                };
                await Log.TraceLogOrderCreate(logOrderCreateModel);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                return id;
            }

            // An empty drugstore id is sent as null, so home deliveries carry no pharmacy.
            // Formulas are rebuilt from the full API data rather than taken from the selection
            // objects.
            OrderDetailModel newOrder = new OrderDetailModel
            {
                IdCity = cityId,
                IdEps = epsId,
                IdAddress = addressId,
                Identification = identification,
                IdentificationType = identificationType,                
                DeliveryDateString = deliveryDate,
                idPharmacy = string.IsNullOrEmpty(idPharmacy) ? null : idPharmacy,
                Comments = comments,
                IdFranja = franjaId,
                UsrCreation = usrCreacion,
                Channel = channel,
                Formulas = MapperElectronicFormulas(mainViewModel.ElectronicFormula.ElectronicFormulasSelecteds)
            };
            // The resource URL is base + service prefix + "/" + formula controller. The token
            // string is passed to Post along with the body.
            string urlGetResource = _urls.URL_BASE_ORDER + _urls.SERVICE_PRE_FIX_ORDER + "/" + _urls.CONTROLLER_ORDERCREATE_FORMULA;
            var response = await apiService.Post<Resultado>(urlGetResource, apiResponse.Result.ToString(),newOrder);
            if (!response.IsSuccess)
            {
                LogOrderCreateModel logOrderCreateModel = new LogOrderCreateModel
                {
                    Url = response.UrlService,
                    Messages = response.Message,
                    ElectronicFormula = newOrder
                };
                // The log carries the whole order body so the failed request can be examined.
                await Log.TraceLogOrderCreate(logOrderCreateModel);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                return id;
            }

            var result = response.Result as Resultado;
            id = result.Id;

            return id;
        }
        /// <summary>
        /// Builds the payload by matching the Numbers of the selected formulas against the formulas
        /// the API returned earlier (PreviewFormula.ElectronicFormulasApi), then copying their
        /// fields. The output follows the API list order: with selections {A, C} and API list [A,
        /// B, C], it returns entries for A, then C. API formulas whose number matches no selection
        /// are dropped.
        /// </summary>
        private List<ElectronicFormulaOrderModel> MapperElectronicFormulas(List<ElectronicFormulaModel>
            electronicFormulasSelecteds)
        {
            var electronicsFormulasFinish = new List<ElectronicFormulaOrderModel>();
            var electronicFormulas = mainViewModel.PreviewFormula.ElectronicFormulasApi;
            // This is a deferred query, so Contains enumerates the selection again for each API
            // formula.
            var mipresSelecteds = electronicFormulasSelecteds.Select(s => s.Number);
            foreach (Formula item in electronicFormulas.Where(s => mipresSelecteds.Contains(s.Numero)))
            {
                var electronicFomula = new ElectronicFormulaOrderModel
                {
                    Number = item.Numero,
                    Mipres = item.Mipres,
                    Authorization = item.Autorizacion,
                    DateService = item.FechaServicio,
                    Status = item.Status
                };
                // Each treatment line becomes a Treatment. Nested product, payment and dose data
                // may be missing, so text fields fall back to empty strings and counts to 0
                // instead of null.
                electronicFomula.Treatment = item.Tratamiento.Select(s => new Treatment
                {
                    DeliveryNumber = s.NumeroEntrega,
                    ExpirationDate = s.FechaVencimiento,
                    Status = s.Estado,
                    IdSubscriptionManager = s.Id,
                    Order = s.Orden,
                    Value = s.Valor,
                    Preauthorization = s.Preautorizacion,
                    Product = new Product
                    {
                        Concentration = s.Producto != null && s.Producto.Concentracion != null ? s.Producto.Concentracion : string.Empty,
                        CUM = s.Producto != null && s.Producto.CUM != null ? s.Producto.CUM : string.Empty,
                        Description = s.Producto != null && s.Producto.Descripcion != null ? s.Producto.Descripcion : string.Empty,
                        Mapis = s.Producto != null && s.Producto.Mapis != null ? s.Producto.Mapis : string.Empty,
                        NumbeDeliveries = s.Producto != null ? s.Producto.CantidadDeEntregas : 0,
                        TechnologyCode = s.Producto?.Tecnologia != null && s.Producto.Tecnologia.Codigo != null ? s.Producto.Tecnologia.Codigo : string.Empty,
                        TypeTechnology = s.Producto?.Tecnologia != null && s.Producto.Tecnologia.Tipo != null ? s.Producto.Tecnologia.Tipo : string.Empty
                    },
                    PaymentPercentage = s.Pago != null ? s.Pago.PagoPorcentaje : string.Empty,
                    PaymentValue = s.Pago != null ? s.Pago.PagoValor :string.Empty,
                    Quantity = s.Cantidad,
                    Dose = s.Dosis == null ? null : new Dose
                    {
                        DurationCode = s.Dosis?.Duracion != null && s.Dosis.Duracion.Unidad != null ? s.Dosis.Duracion.Unidad.Codigo : string.Empty,
                        DurationName = s.Dosis?.Duracion != null && s.Dosis.Duracion.Unidad != null ? s.Dosis.Duracion.Unidad.Nombre : string.Empty,
                        DurationQuantity = s.Dosis?.Duracion != null ? s.Dosis.Duracion.Cantidad :string.Empty,
                        PeriodCode = s.Dosis?.Periodo != null && s.Dosis.Periodo.Unidad != null ? s.Dosis.Periodo.Unidad.Codigo : string.Empty,
                        PeriodName = s.Dosis?.Periodo != null && s.Dosis.Periodo.Unidad != null ? s.Dosis.Periodo.Unidad.Nombre : string.Empty,
                        PeriodQuantity = s.Dosis?.Periodo != null && s.Dosis.Periodo.Cantidad != null ? s.Dosis.Periodo.Cantidad : string.Empty,
                        Quantity = s.Dosis?.Cantidad ?? 0,
                        SpecialIndications = s.Dosis?.IndicacionesEspeciales ?? null,
                        UnitCode = s.Dosis?.Unidad != null && s.Dosis.Unidad.Codigo != null ? s.Dosis.Unidad.Codigo : string.Empty,
                        UnitName = s.Dosis?.Unidad != null && s.Dosis.Unidad.Nombre != null ? s.Dosis.Unidad.Nombre : string.Empty
                    }
                }).ToList();

                // Dispensation is null when the API formula has none. Otherwise each missing text
                // field, including a missing address or city, becomes an empty string.
                electronicFomula.Dispensation = item.Dispensacion == null ? null : new Models.Orders.Dispensation()
                {
                    BranchEnlistment = item.Dispensacion.AlistamientoSucursal ?? string.Empty,
                    BranchOffice = item.Dispensacion.Sucursal ?? string.Empty,
                    City = item.Dispensacion.Direccion?.Ciudad?.Nombre ?? string.Empty,
                    Domicile = item.Dispensacion.Domicilio ?? string.Empty,
                    Code =  item.Dispensacion.Codigo ?? string.Empty,
                    SubCode = item.Dispensacion.SubCodigo ?? string.Empty,
                    Email = item.Dispensacion.CorreoElectronico ?? string.Empty,
                    Mobile = item.Dispensacion.Celular ?? string.Empty,
                    Phone = item.Dispensacion.Telefono ?? string.Empty,
                    ReceptionManager = item.Dispensacion.EncargadoRecepcion ?? string.Empty,
                    TimeZone = item.Dispensacion.FranjaHoraria ?? string.Empty
                };
                electronicsFormulasFinish.Add(electronicFomula);
            }

            return electronicsFormulasFinish;
        }


        /// <summary>
        /// Sends an order with the gallery files attached, using a name-to-value parameter map.
        /// idPharmacy is added only for drugstore pickup, so home deliveries omit that key
        /// entirely. Token and create failures log the parameters, show the generic alert and
        /// return an empty id.
        /// </summary>
        private async Task<string> CreateOrderWithImages(string cityId, int epsId, string addressId,
            string identificationType, string identification, string comments, int schedulerId,
            string idPharmacy, string usrCreacion, string deliveryDate, string channel)
        {
            string id = string.Empty;
            // Copies the gallery list as it stands when the order is sent.
            var files = mainViewModel.OrderTakePhoto.FilesGalery.ToList();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (hasPharmacy)
            {
                parameters.Add("idPharmacy", idPharmacy);
            }
            parameters.Add("idCity", cityId);
            parameters.Add("idEps", epsId);
            parameters.Add("idAddress", addressId);
            parameters.Add("identificationType", identificationType);
            parameters.Add("identification", identification);
            parameters.Add("comments", comments);
            parameters.Add("idFranja", schedulerId);
            parameters.Add("usrCreacion", usrCreacion);
            parameters.Add("deliveryDate", deliveryDate);
            parameters.Add("channel", channel);

            var apiResponse = await apiService.GetToken(_urls.URL_BASE_ORDER, _urls.CONTROLLER_LOGIN_ORDER, _urls.USER_NAME, _urls.PASSWORD);
            if (!apiResponse.IsSuccess)
            {
                LogOrderCreateModel logOrderCreateModel = new LogOrderCreateModel
                {
                    Url = _urls.URL_BASE_ORDER + _urls.CONTROLLER_LOGIN_ORDER,
                    Parameters = parameters,
                    Messages = apiResponse.Message
                };
                await Log.TraceLogOrderCreate(logOrderCreateModel);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                return id;
            }

            var apiResponseOrderCreate = await apiService.CreateOrderPostWithFiles<Resultado>(_urls.URL_BASE_ORDER, _urls.SERVICE_PRE_FIX_ORDER,
                _urls.CONTROLLER_ORDERCREATE, _urls.TYPE_TOKEN_BEARER, apiResponse.Result.ToString(), parameters, files);

            if (!apiResponseOrderCreate.IsSuccess)
            {
                // Only the count of this copy goes into the log, as FilesTotal; the file contents
                // are not logged.
                List<FilesGaleryModel> ListFilesArray = files.Select(p => new FilesGaleryModel()
                {
                    Name = p.Name,
                    ImagePath = p.ImagePath,
                    FileArray = p.FileArray,
                }).ToList();
                LogOrderCreateModel logOrderCreateModel = new LogOrderCreateModel
                {
                    Url = apiResponseOrderCreate.UrlService,
                    Parameters = parameters,
                    Messages = apiResponseOrderCreate.Message,
                    FilesTotal = ListFilesArray.Count
                };
                await Log.TraceLogOrderCreate(logOrderCreateModel);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                return id;
            }

            var result = apiResponseOrderCreate.Result as Resultado;
            id = result.Id;

            return id;
        }

        /// <summary>
        /// Command handler. It collects ids from the shared selections and calls one of the two
        /// create methods. It then either moves on to the order-created page or pops back. Being
        /// async void, the caller cannot await it. Every error is caught here, logged and shown as
        /// an alert, and the activity indicator is hidden afterwards.
        /// </summary>
        private async void ConfirmOrder(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                string id = string.Empty;
                string cityId = string.Empty;
                string epsId = string.Empty;
                string idAddress = string.Empty;
                
                string identificationType = string.Empty;
                string identification = string.Empty;
                string comments = string.Empty;
                string schedulerIdString = string.Empty;
                string userCreated = string.Empty;
                string channel = string.Empty;
                string deliveryDate = string.Empty;
                string drugstoreId = string.Empty;
                
                cityId = mainViewModel.OrderMake.SelectedCity.Id;
                epsId = mainViewModel.OrderMake.SelectedEPS.IdEps;
                idAddress = string.Empty;                
                identificationType = identificacionType;
                identification = this.identification;
                // The slot id and delivery date come from the same source as the values displayed
                // by InitializeViewModel, but use DateZoneString rather than the display format.
                if (isCustomDelivery)
                {
                    schedulerIdString = mainViewModel.CustomDeliveryDateTime.TimeSelected.TimeZones.FirstOrDefault().IdTimeZone.ToString();
                    deliveryDate = mainViewModel.CustomDeliveryDateTime.TimeSelected.DateZoneString;
                }
                else
                {
                    schedulerIdString = mainViewModel.OrderWhenReceive.SchedulerSelected.TimeZones.FirstOrDefault().IdTimeZone.ToString();
                    deliveryDate = mainViewModel.OrderWhenReceive.SchedulerSelected.DateZoneString;
                }
                
                
                // Pickup uses the drugstore's own address id and sends no comments. Home delivery
                // uses the chosen address id and its comments.
                if (hasPharmacy)
                {
                    drugstoreId = mainViewModel.Drugstore.DrugstoreSelected.Id;
                    idAddress = mainViewModel.Drugstore.DrugstoreSelected.AddressId;
                    comments = string.Empty;
                }
                else
                {
                    idAddress = mainViewModel.OrderMake2.SelectedAddress.IdAddress;
                    comments = mainViewModel.OrderMake2.SelectedAddress.Comments;
                }
                userCreated = mainViewModel.UserInfo.UserID;
                channel = "VALLANO";

                // Text ids are converted to int here. Text that is empty or not a number makes
                // Convert.ToInt32 throw, which ends in the catch below. The image path keeps the
                // address id as text.
                if (WasElectronicFormula)
                {
                    id=await CreateOrderWithElectronicFormula(cityId, Convert.ToInt32(epsId), Convert.ToInt32(idAddress), 
                        identificationType, identification, comments, Convert.ToInt32(schedulerIdString), drugstoreId,
                        userCreated, deliveryDate, channel);
                }
                else
                {
                    id=await CreateOrderWithImages(cityId, Convert.ToInt32(epsId), idAddress, identificationType, identification,
                         comments, Convert.ToInt32(schedulerIdString), drugstoreId, userCreated, deliveryDate, channel);                    
                }
                                
                // An empty id means a create method has already logged the failure and shown an
                // alert, so only the page is popped.
                if (!string.IsNullOrEmpty(id))
                {
                    // NotifyChangeStatus is async void and is not awaited, so navigation goes on
                    // without waiting for the notification.
                    NotifyChangeStatus(id);
                    analyticsService.LogEvent("select_content", "Solicitar_Pedido", "Pedido_Creado");
                    mainViewModel.OrderCreated = new OrderCreatedViewModel();
                    // The order-created page gets the display date and slot set by
                    // InitializeViewModel, not the raw values sent to the service.
                    await mainViewModel.OrderCreated.InitializateViewModel(dateToSend, scheduler, id, hasPharmacy, WasElectronicFormula);
                    // The navigation stack is cleared back to the root before the result page is
                    // shown modally.
                    await mainViewModel.NavigationHandler.PopToRootAsync();
                    await mainViewModel.NavigationHandler.PushModalAsync(new OrderCreatedPage());
                }
                else
                {
                    await mainViewModel.NavigationHandler.PopAsync();
                }
            }
            catch (Exception ex)
            {                
                await Log.TraceLogError("Error OrderConfirmViewModel/ConfirmOrder Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error",
                 "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
            MessagesHelper.LoadActivityIndicator(false);
        }
        /// <summary>
        /// Tells the notification service the new order's status, using a token from its own login
        /// controller. The parameters include the fixed status text, the stripped phone, the
        /// logged-in user's identification and that of the person the order is for, and the
        /// delivery date and slot. Failures are only logged, never shown, so a notification problem
        /// does not undo the created order.
        /// </summary>
        private async void NotifyChangeStatus(string orderId)
        {
            try
            {
                if (!string.IsNullOrEmpty(orderId))
                {
                    var response = await apiService.Get_Token(_urls.URL_BASE_NOTIFY,
                        _urls.CONTROLLER_LOGIN_NOTIFY, _urls.USER_NAME, _urls.PASSWORD);
                    // An empty token string skips the notification without logging anything.
                    if (!string.IsNullOrEmpty(response))
                    {
                        UserModel userInfo = mainViewModel.UserInfo;

                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("idOrder", orderId);
                        parameters.Add("phone", cellPhone);
                        parameters.Add("status", "POR_TRATAR");
                        parameters.Add("channel", "VALLANO");
                        // The usr fields always name the logged-in user. The next two name the
                        // person the order is for, and the two differ when ordering for a third
                        // person.
                        parameters.Add("usrIdentificationType", userInfo.IdentificationType);
                        parameters.Add("usrIdentification", userInfo.Identification);
                        parameters.Add("identificationType", identificacionType);
                        parameters.Add("identification", identification);
                        if (isCustomDelivery)
                        {
                            parameters.Add("deliveryDate", mainViewModel.CustomDeliveryDateTime.TimeSelected.DateZoneString);
                            parameters.Add("timezone", mainViewModel.CustomDeliveryDateTime.TimeSelected.TimeZones.FirstOrDefault().Schedulers);
                        }
                        else
                        {
                            parameters.Add("deliveryDate", mainViewModel.OrderWhenReceive.SchedulerSelected.DateZoneString);
                            parameters.Add("timezone", mainViewModel.OrderWhenReceive.SchedulerSelected.TimeZones.FirstOrDefault().Schedulers);
                        }                        
                        var responseNotify = await apiService.PostWithHeaders_UrlenCoded<ResultUrlEncodedModel>(_urls.URL_BASE_NOTIFY, _urls.SERVICE_PRE_FIX_NOTIFY,
                           _urls.CONTROLLER_NOTIFY, _urls.TYPE_TOKEN_BEARER, response, parameters);

                        if (responseNotify.IsSuccess)
                        {
                            var resultUrlEncoded = responseNotify.Result as ResultUrlEncodedModel;
                            var codigo = resultUrlEncoded.Body.Codigo.Contains("100");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderConfirmViewModel/NotifyChangeStatus Method", ex);
            }
        }

    }
}
