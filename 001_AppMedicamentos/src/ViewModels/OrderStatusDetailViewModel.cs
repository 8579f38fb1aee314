/*
 * Loads the detail of one order into bindable properties and lets the user cancel the order, open
 * the transporter map or read long comments in full. InitializeViewModel has to run first. It gets
 * a token, requests the order detail with it and copies the first returned record into the
 * properties. It also fills the private customer fields and the transporter URL that
 * NotifyChangeStatus and OpenMap read later. CancelOrder asks for confirmation with text from the
 * content service, sends a cancel request, then calls NotifyChangeStatus and on success replaces
 * the navigation with the canceled-order page; failed responses and exceptions show the same error
 * alert and pop the current page.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Services;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Views.Orders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class OrderStatusDetailViewModel : BaseViewModel
    {
        #region Atributes

        /// <summary>
        /// Referencia global a la instancia que invoca ApiService
        /// </summary>
        private readonly ApiService apiService;

        /// <summary>
        /// Referencia global al MainViewModel
        /// </summary>
        private readonly MainViewModel mainViewModel;
        /// <summary>
        /// Content service used by CancelOrder to fetch its confirmation text and the
        /// canceled-order message by name.
        /// </summary>
        readonly IApiContentManagerService contentService = new ApiContentManagerService();

        /// <summary>
        /// Codigo del pedido
        /// </summary>
        private string orderId;

        /// <summary>
        /// Fecha de entrega del pedido
        /// </summary>
        private string deliveryDate;

        /// <summary>
        /// Estado del pedido
        /// </summary>
        private string status;

        /// <summary>
        /// Ciudad del Pedido
        /// </summary>
        private string city;

        /// <summary>
        /// EPS del usuario
        /// </summary>
        private string eps;

        /// <summary>
        /// Direccion del Pedido
        /// </summary>
        private string address;

        /// <summary>
        /// Comentarios del pedido
        /// </summary>
        private string comments;

        /// <summary>
        /// Comentarios del pedido
        /// </summary>
        private string commentsOrder;

        /// <summary>
        /// Celular del usuario
        /// </summary>
        private string cellPhone;

        /// <summary>
        /// Numero de identificacion
        /// </summary>
        private string identification;

        /// <summary>
        /// Tipo de Identificacion
        /// </summary>
        private string identificationType;

        /// <summary>
        /// Indica si esta cancelado el pedido
        /// </summary>
        private bool isCancelOrder;

        /// <summary>
        /// Indica si el pedido esta con formula electronica
        /// </summary>
        private bool isWithElectronicFormula;

        /// <summary>
        /// Indica si el pedido esta con imagenes
        /// </summary>
        private bool isWithImages;

        /// <summary>
        /// Formulas electronicas del pedido
        /// </summary>
        private List<FormulaItemViewModel> electronicFormulas;

        /// <summary>
        /// Comentarios con mas de 28 caracteres
        /// </summary>
        private bool hasMoreLengthComments;

        /// <summary>
        /// Comentarios del pedido con mas de 28 caracteres
        /// </summary>
        private bool hasMoreLengthCommentsOrder;
        /// <summary>
        /// Time Zone
        /// </summary>
        private string timeZone;
        /// <summary>
        /// Creation Date
        /// </summary>
        private string creationDate;
        /// <summary>
        /// Qualification
        /// </summary>
        private string qualification;

        /// <summary>
        /// Picture paths for the order; assigned only when the detail carries at least one path,
        /// otherwise left as they were.
        /// </summary>
        private ObservableCollection<PathImagesViewModel> picturesPaths;
        /// <summary>
        /// These flags and transporter values are copied unchanged from the order detail by
        /// InitializeViewModel.
        /// </summary>
        private bool isAtWay;
        private bool canCancelOrder;
        private string transporterName;
        private string telephoneNumber;
        private string averageToDeliveryTime;
        private string latitude;
        private string longitude;
        /// <summary>
        /// Each setter goes through SetProperty so the bound page refreshes as InitializeViewModel
        /// fills the values in.
        /// </summary>
        public string Status { get => status; set => SetProperty(ref status, value); }
        public string City { get => city; set => SetProperty(ref city, value); }
        public string Eps { get => eps; set => SetProperty(ref eps, value); }
        public string Address { get => address; set => SetProperty(ref address, value); }
        public string Comments { get => comments; set => SetProperty(ref comments, value); }
        public string CommentsOrder { get => commentsOrder; set => SetProperty(ref commentsOrder, value); }
        public bool IsCancelOrder { get => isCancelOrder; set => SetProperty(ref isCancelOrder, value); }
        public bool IsWithImages { get => isWithImages; set => SetProperty(ref isWithImages, value); }
        public bool IsWithElectronicFormula { get => isWithElectronicFormula; set => SetProperty(ref isWithElectronicFormula, value); }
        public bool HasMoreLengthComments { get => hasMoreLengthComments; set => SetProperty(ref hasMoreLengthComments, value); }
        public bool HasMoreLengthCommentsOrder { get => hasMoreLengthCommentsOrder; set => SetProperty(ref hasMoreLengthCommentsOrder, value); }
        public string TimeZone { get => timeZone; set => SetProperty(ref timeZone, value); }
        public string CreationDate { get => creationDate; set => SetProperty(ref creationDate, value); }
        public string Qualification { get => qualification; set => SetProperty(ref qualification, value); }
        public ObservableCollection<PathImagesViewModel> PicturesPaths { get => picturesPaths; set => SetProperty(ref picturesPaths, value); }
        public bool IsAtWay { get => isAtWay; set => SetProperty(ref isAtWay, value); }
        public bool CanCancelOrder { get => canCancelOrder; set => SetProperty(ref canCancelOrder, value); }
        public string TransporterName { get => transporterName; set => SetProperty(ref transporterName, value); }
        public string TelephoneNumber { get => telephoneNumber; set => SetProperty(ref telephoneNumber, value); }
        public string AverageToDeliveryTime { get => averageToDeliveryTime; set => SetProperty(ref averageToDeliveryTime, value); }
        public string Latitude { get => latitude; set => SetProperty(ref latitude, value); }
        public string Longitude { get => longitude; set => SetProperty(ref longitude, value); }
        public string OrderId { get => orderId; set => SetProperty(ref orderId, value); }
        public string DeliveryDate { get => deliveryDate; set => SetProperty(ref deliveryDate, value); }
        /// <summary>
        /// IsFromDrugstore and IsWithOutDrugstore are set as opposites from whether the detail
        /// names a pharmacy.
        /// </summary>
        private bool isFromDrugstore;
        private bool isWithOutDrugstore;
        private string addressName;
        private string pharmacy;
        private string iconPath;

        public bool IsFromDrugstore { get => isFromDrugstore; set => SetProperty(ref isFromDrugstore, value); }
        public bool IsWithOutDrugstore { get => isWithOutDrugstore; set => SetProperty(ref isWithOutDrugstore, value); }
        public string Pharmacy { get => pharmacy; set => SetProperty(ref pharmacy, value); }
        public string AddressName { get => addressName; set => SetProperty(ref addressName, value); }
        public List<FormulaItemViewModel> ElectronicFormulas { get => electronicFormulas; set => SetProperty(ref electronicFormulas, value); }
        public string IconPath { get => iconPath; set => SetProperty(ref iconPath, value); }
        /// <summary>
        /// Transporter URL from the order detail, handed to the map page by OpenMap; it stays null
        /// until InitializeViewModel has copied a detail.
        /// </summary>
        private string transporterUrl;
        #endregion

        #region Commands
        /// <summary>
        /// Comando de cancelar pedido
        /// </summary>
        public ICommand CancelOrderCommand => new Command(CancelOrder);

        /// <summary>
        /// Each read of a command property builds a new Command bound to its handler.
        /// </summary>
        public ICommand OpenMapCommand => new Command(OpenMap);

        /// <summary>
        /// Command for SeeMore; its parameter has to be the Label whose full text should be shown.
        /// </summary>
        public ICommand SeeMoreComments => new Command(SeeMore);
        #endregion

        #region Contructor

        /// <summary>
        /// Constructor
        /// </summary>
        public OrderStatusDetailViewModel()
        {
            // The shared MainViewModel supplies navigation, the logged-in user and the currently
            // selected status group; the URL set and logger built next are inherited members used
            // by every request and error path below.
            mainViewModel = MainViewModel.GetInstance();
            apiService = new ApiService();
            _urls = new UrlMedicamentos();
            Log = new Log(apiService, _urls);
            // Analytics service resolved through the Xamarin.Forms DependencyService; it is only
            // used after a confirmed cancellation.
            analyticsService = DependencyService.Get<IAnalyticsService>();
        }

        #endregion

        /// <summary>
        /// Metodo que inicializa la informacion
        /// </summary>
        /// <param name="orderId">indica cual es el pedido activo</param>
        public async System.Threading.Tasks.Task InitializeViewModel(string orderId)
        {
            // The indicator is switched off after the try/catch, so it is hidden on success,
            // failed response and exception alike.
            MessagesHelper.LoadActivityIndicator(true);
            
            try
            {
                // Title and icon come from the group selected in the shared order status list, not
                // from the fetched order: group "Cancelado" gives Title "Cancelado" and IconPath
                // "Icon_Canceled", and any name other than the two listed falls to the pending
                // state.
                string currentStatus = mainViewModel.OrderStatusList.GroupName;

                switch (currentStatus)
                {
                    case "Entregado":
                        Title = "Entregado";
                        IconPath = "Icon_Delivered";
                        break;
                    case "Cancelado":
                        Title = "Cancelado";
                        IconPath = "Icon_Canceled";
                        break;
                    default:
                        Title = "Pedido pendiente por entregar";
                        IconPath = "Icon_InProcess";
                        break;
                    
                }

                // Customer fields are reset before the requests so a failed load leaves them empty
                // rather than holding earlier values.
                this.cellPhone = string.Empty;
                this.identification = string.Empty;
                this.identificationType = string.Empty;
                

                // First request: a token from the order login controller with the configured
                // credentials; its Result is sent as the bearer token of the detail request.
                APIResponse token = await apiService.GetToken(
                    _urls.URL_BASE_ORDER,
                    _urls.CONTROLLER_LOGIN_ORDER,
                    _urls.USER_NAME,
                    _urls.PASSWORD
                );

                if (!token.IsSuccess)
                {
                    // After the alert the page is popped, so no partial data is shown.
                    await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                    await mainViewModel.NavigationHandler.PopAsync(true);
                }
                else
                {
                    // Second request: the detail of the given order, with orderId formatted into
                    // the configured parameter template.
                    APIResponse response = await apiService.GetWithParameters<List<OrderDetailModel>>(
                        _urls.URL_BASE_ORDER,
                        _urls.SERVICE_PRE_FIX_ORDER,
                        _urls.CONTROLLER_ORDERSTATUSDETAIL,
                        _urls.TYPE_TOKEN_BEARER,
                        token.Result.ToString(),
                        string.Format(_urls.PARAMETERS_ORDERSTATUSDETAIL, orderId)
                    );
                    if (!response.IsSuccess)
                    {
                        await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                        await mainViewModel.NavigationHandler.PopAsync(true);
                    }
                    else
                    {
                        // Only the first record of the returned list is used; any further records
                        // are ignored.
                        OrderDetailModel detail = (response.Result as List<OrderDetailModel>).FirstOrDefault();

                        OrderId = detail.OrderId;
                        DeliveryDate = detail.DeliveryDateFormated;
                        Status = detail.Status;
                        City = detail.City;
                        Eps = detail.Eps;
                        Address = detail.Address;
                        // The service can send the literal text "null", which becomes a real null
                        // so the length check below is skipped.
                        Comments = detail.Comments.Equals("null") ? null : detail.Comments;
                        if (!string.IsNullOrEmpty(Comments))
                        {
                            // Comments longer than 28 characters turn on the see-more option: 30
                            // characters gives true, exactly 28 gives false. An empty comment
                            // leaves the flag unchanged.
                            HasMoreLengthComments = Comments.Length > 28;
                        }
                        CommentsOrder = detail.CommentsOrder;
                        if (!string.IsNullOrEmpty(CommentsOrder))
                        {
                            HasMoreLengthCommentsOrder = CommentsOrder.Length > 28;
                        }
                        this.cellPhone = detail.Phone;
                        this.identification = detail.Identification;
                        this.identificationType = detail.IdentificationType;

                        // The presence of order comments is what marks the order as canceled in
                        // this view.
                        this.IsCancelOrder = !string.IsNullOrEmpty(detail.CommentsOrder);

                        TimeZone = detail.TimeZone;

                        CreationDate = detail.CreationDate;

                        // Same literal "null" handling as Comments, but replaced with visible
                        // fallback text instead of null.
                        Qualification = detail.Qualification.Equals("null") ? "Sin calificación" : detail.Qualification;

                        // Pictures are checked before formulas, so when the detail has both the
                        // formula block runs last. IsWithElectronicFormula then ends true and
                        // IsWithImages false, while PicturesPaths still holds the pictures.
                        if (detail.Paths != null && detail.Paths.Any())
                        {
                            List<PathImagesViewModel> listPaths = new List<PathImagesViewModel>();

                            listPaths = detail.Paths.Select(s => new PathImagesViewModel
                            {
                                Path = s
                            }).ToList();

                            PicturesPaths = new ObservableCollection<PathImagesViewModel>(listPaths);

                            IsWithImages = true;
                            IsWithElectronicFormula = false;
                        }

                        if (detail.Formulas != null && detail.Formulas.Any())
                        {
                            // Converts the API formulas into the item view models listed on the
                            // page.
                            ElectronicFormulas = MapperAPIElectronicToModel(detail.Formulas);

                            IsWithImages = false;
                            IsWithElectronicFormula = true;
                        }

                        IsAtWay = detail.IsAtWay;
                        CanCancelOrder = detail.CanCancelOrder;
                        TransporterName = detail.TransporterName;
                        TelephoneNumber = detail.TelephoneNumber;
                        AverageToDeliveryTime = detail.AverageToDeliveryTime;
                        // Exactly one of the two flags ends true: a non-empty pharmacy name marks
                        // a drugstore order, a null or empty one the other case.
                        this.IsFromDrugstore = !string.IsNullOrEmpty(detail.Pharmacy);
                        this.IsWithOutDrugstore = string.IsNullOrEmpty(detail.Pharmacy);
                        this.Pharmacy = detail.Pharmacy;
                        this.AddressName = detail.AddressName;
                        this.transporterUrl = detail.TransporterURL;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the requests or the mapping is logged under this label, then
                // handled like a failed response.
                await Log.TraceLogError("Error OrderStatusDetailViewModel/GetOrder Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await mainViewModel.NavigationHandler.PopAsync(true);
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Maps each API formula, in order, to a FormulaItemViewModel. Its treatment list holds
        /// each product's technology code, description, expiration date and quantity. Date does not
        /// come from the formula: it is the device's current date as day/month/four-digit year with
        /// leading zeros. A formula with an empty treatment list yields an item with an empty list.
        /// </summary>
        private List<FormulaItemViewModel> MapperAPIElectronicToModel(List<ElectronicFormulaOrderModel> formulas)
        {
            List<FormulaItemViewModel> listFormulas = new List<FormulaItemViewModel>();
            FormulaItemViewModel formulaItem;
            List<TratamientoModel> tratamientoModels;

            foreach (var item in formulas)
            {
                tratamientoModels = item.Treatment.Select(s => new TratamientoModel()
                {
                    Code = s.Product.TechnologyCode,
                    Descripcion = s.Product.Description,
                    ValidityDate = s.ExpirationDate,
                    Quantity = s.Quantity
                }).ToList();

                formulaItem = new FormulaItemViewModel()
                {
                    Number = item.Number,
                    Status = item.Status,
                    Date = DateTime.Now.ToString("dd/MM/yyyy"),
                    Tratamiento = tratamientoModels
                };

                listFormulas.Add(formulaItem);
            }

            return listFormulas;
        }


        /// <summary>
        /// Shows the full text of the tapped Label in a message, for comments cut off on the page.
        /// </summary>
        private async void SeeMore(object obj)
        {
            await MessagesHelper.ShowMessage((obj as Label).Text);
        }

        /// <summary>
        /// Metodo que envia al ApiService un pedido cancelado
        /// </summary>
        /// <param name="obj">Objeto parametro</param>
        private async void CancelOrder(object obj)
        {
            // The indicator is turned on before the confirmation dialog and again after a yes. If
            // the user answers no, only the call after the try/catch hides it.
            MessagesHelper.LoadActivityIndicator(true);
            try
            {
                // The confirmation wording is fetched by name from the content service rather than
                // written here.
                MessageCMSModel content = await contentService.GetMessageByName("CANCELAR_PEDIDO");

                // DisplayAlert returns true for "Sí" and false for "No"; only true goes on to
                // cancel.
                bool resp = await Application.Current.MainPage.DisplayAlert("Alerta", content.Content, "Sí", "No");

                if (resp)
                {
                    MessagesHelper.LoadActivityIndicator(true);

                    // A fresh token is requested for each cancellation; the one from
                    // InitializeViewModel is not kept.
                    APIResponse response = await apiService.GetToken(
                        _urls.URL_BASE_ORDER,
                        _urls.CONTROLLER_LOGIN_ORDER,
                        _urls.USER_NAME,
                        _urls.PASSWORD
                    );

                    if (!response.IsSuccess)
                    {
                        await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                        await mainViewModel.NavigationHandler.PopAsync(true);
                    }
                    else
                    {
                        // userUpdate joins the logged-in user's identification and type with an
                        // underscore: identification "123" and type "T" give "123_T". Code is the
                        // order id loaded by InitializeViewModel.
                        ChangeOrderStatusModel changeOrderStatus = new ChangeOrderStatusModel()
                        {
                            Action = "cancelar",
                            Code = this.OrderId,
                            userUpdate = $"{mainViewModel.UserInfo.Identification}_{mainViewModel.UserInfo.IdentificationType}",
                        };

                        // PUT with the token as bearer; the response body is read back as
                        // Resultado.
                        APIResponse responseCancel = await apiService.Put<ChangeOrderStatusModel, Resultado>(
                            _urls.URL_BASE_ORDER,
                            _urls.SERVICE_PRE_FIX_ORDER,
                            _urls.CONTROLLER_ORDERCHANGESTATUS,
                            _urls.TYPE_TOKEN_BEARER,
                            response.Result.ToString(),
                            changeOrderStatus
                        );

                        if (!responseCancel.IsSuccess)
                        {
                            await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                            await mainViewModel.NavigationHandler.PopAsync(true);
                        }
                        else
                        {
                            Resultado result = (responseCancel.Result as Resultado);

                            // The cancellation counts as done only when Codigo is exactly "100";
                            // any other code shows the service's description and leaves the user
                            // on this page.
                            if (!result.Codigo.Equals("100"))
                            {
                                await Application.Current.MainPage.DisplayAlert("Alerta",
                                        result.Descripcion,
                                        "Aceptar");
                            }
                            else
                            {
                                // CancelOrder goes on to analytics and the canceled page whatever
                                // NotifyChangeStatus returns.
                                await NotifyChangeStatus(OrderId);

                                analyticsService.LogEvent(
                                      "select_content",
                                      "Cancelar_Pedido",
                                      "Pedido_Cancelado");

                                content = await contentService.GetMessageByName("PEDIDO_CANCELADO");

                                // The message for the canceled page is stored on the shared
                                // MainViewModel before navigating.
                                mainViewModel.OrderCanceled = new OrderCanceledViewModel(content.Content);

                                // Pops back to the root first so the canceled page opens as a
                                // modal over the root instead of over this detail.
                                await mainViewModel.NavigationHandler.PopToRootAsync(true);
                                await mainViewModel.NavigationHandler.PushModalAsync(new OrderCanceledPage(), true);
                            }
                        }
                    }

                    MessagesHelper.LoadActivityIndicator(false);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the content service, the requests or navigation end here:
                // logged, alert shown, page popped.
                await Log.TraceLogError("Error OrderStatusDetailViewModel/CancelOrder Method", ex);
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
                await mainViewModel.NavigationHandler.PopAsync(true);
            }

            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Tells the notification service that the user canceled the order. It returns true only
        /// when a token is obtained, the POST succeeds and the response body's Codigo contains
        /// "100". Every other outcome returns false without an alert, and an exception is logged
        /// first.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> NotifyChangeStatus(string orderId)
        {
            bool result = true;

            try
            {
                // Token from the notification login controller, separate from the order service
                // token; an empty or null token stops here with false.
                string token = await this.apiService.Get_Token(
                    _urls.URL_BASE_NOTIFY,
                    _urls.CONTROLLER_LOGIN_NOTIFY,
                    _urls.USER_NAME,
                    _urls.PASSWORD
                );

                if (string.IsNullOrEmpty(token))
                {
                    result = false;
                    return result;
                }

                UserModel user = this.mainViewModel.UserInfo;

                // Form fields sent URL-encoded: the logged-in user's phone and identification,
                // plus the order's customer identification that InitializeViewModel stored in the
                // private fields.
                Dictionary<string, string> body = new Dictionary<string, string>();
                body.Add("idOrder", orderId);
                body.Add("phone", user.Cellphone);
                body.Add("status", "CANCELADO_USUARIO");
                body.Add("channel", "VALLANO");
                body.Add("usrIdentificationType", user.IdentificationType);
                body.Add("usrIdentification", user.Identification);
                body.Add("identificationType", identificationType);
                body.Add("identification", identification);

                APIResponse responseNotify = await this.apiService.PostWithHeaders_UrlenCoded<ResultUrlEncodedModel>(
                  _urls.URL_BASE_NOTIFY,
                  _urls.SERVICE_PRE_FIX_NOTIFY,
                  _urls.CONTROLLER_NOTIFY,
                  _urls.TYPE_TOKEN_BEARER,
                  token,
                  body
                );

                if (!responseNotify.IsSuccess)
                {
                    result = false;
                    return result;
                }

                ResultUrlEncodedModel urlResult = responseNotify.Result as ResultUrlEncodedModel;

                // Contains rather than the exact match used in CancelOrder, so a Codigo of "1001"
                // also passes here.
                if (!urlResult.Body.Codigo.Contains("100"))
                {
                    result = false;
                    return result;
                }

                result = true;
                
            }
            catch (Exception ex)
            {
                await Log.TraceLogError("Error OrderStatusDetailViewModel/NotifyChangeStatus Method", ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Metodo que envia el pedido y la url del transportador a la pagina del mapa
        /// </summary>
        /// <param name="obj">Parametro objeto</param>
        private async void OpenMap(object obj)
        {
            // Opens the map page with the order id and the transporter URL from the loaded detail.
            await mainViewModel.NavigationHandler.PushAsync(new OrderMapPage(OrderId, this.transporterUrl), true);
        }
    }
}
