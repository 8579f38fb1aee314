/*
 * Holds one shared instance, reachable through GetInstance, with a property for each screen's view
 * model plus the signed-in user, title, configuration and navigation handler. View models such as
 * LoginViewModel create the next screen's view model, store it here and then push the page, so
 * screens find their data through this object. The constructor registers the instance before
 * creating the login view model.
 */
using AppMedicamentos.ViewModels.Configuration;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.ViewModels.Quality;
using AppMedicamentos.ViewModels.Security;
using AppMedicamentos.ViewModels.Turns;
using System;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class MainViewModel
    {
        #region ConfigurationApp

        /// <summary>
        /// Saved through SaveConfigFile by Login after a successful sign-in.
        /// </summary>
        public ConfingMainApp ConfigurationApp { get; set; }

        #endregion ConfigurationApp
        public LoginViewModel Login { get; set; }
        public MenuViewModel Menu { get; set; }
        public AdminProfileViewModel AdminProfile { get; set; }
        public HomeViewModel Home { get; set; }
        public OrderMakeViewModel OrderMake { get; set; }
        public ThirdPeopleViewModel ThirdPeople { get; set; }
        public OrderMake2ViewModel OrderMake2 { get; set; }
        public OrderWhenReceiveViewModel OrderWhenReceive { get; set; }
        public OrderMake3ViewModel OrderMake3 { get; set; }
        public TestViewModel TestPage { get; set; }
        public OrderTakePhotoViewModel OrderTakePhoto { get; set; }
        public OrderConfirmViewModel OrderConfirm { get; set; }
        public OrderCreatedViewModel OrderCreated { get; set; }
        public ShowMessageViewModel ShowMessage { get; set; }
        public PolicesViewModel Policies { get; set; }
        public FilesGaleryItemViewModel FilesGaleryItem { get; set; }
        public WatchImageViewModel WatchImage { get; set; }
        public AccountViewModel Account { get; set; }
        public OrderStatusViewModel OrderStatus { get; set; }
        public OrderStatusDetailViewModel OrderStatusDetail { get; set; }
        public OrderStatusListViewModel OrderStatusList { get; set; }
        public QualifyServiceViewModel QualifyService { get; set; }
        public TurnCreateViewModel TurnCreate { get; set; }
        public TurnCreate2ViewModel TurnCreate2 { get; set; }
        public TurnConfirmCreateViewModel TurnConfirmCreate { get; set; }
        public TurnViewModel Turn { get; set; }
        public PatientViewModel Patient { get; set; }
        public String Title { get; set; }
        /// <summary>
        /// Used by OfficeItemTurnViewModel to push the turn confirmation page, so it must be set
        /// before that command runs.
        /// </summary>
        public INavigation NavigationHandler { get; set; }
        /// <summary>
        /// Set by Login after the patient check, with patient name, phone, email and birthdate
        /// copied over the identity data.
        /// </summary>
        public Models.UserModel UserInfo { get; set; }
        public RecoveryPasswordViewModel RecoveryPassword { get; set; }
        public SelectDrugstoreViewModel SelectDrugstore { get; set; }
        public DrugstoreViewModel Drugstore { get; set; }
        public TurnCreatedViewModel TurnCreated { get; set; }
        public TurnNoHasViewModel TurnNoHas { get; set; }
        public OrderCanceledViewModel OrderCanceled { get; set; }
        public AddressManagerViewModel AddressManager { get; set; }
        public AfterQualifyServiceViewModel AfterQualifyService { get; set; }
        public Configuration.ParameterViewModel Parameters { get; set; }
        public ProfileManagementViewModel ProfileManagement { get; set; }
        public OrderStartViewModel OrderStart { get; set; }
        public CustomDeliveryDateTimeViewModel CustomDeliveryDateTime { get; set; }
        public NotificationsViewModel Notifications { get; set; }
        public NotificationsManageViewModel NotificationsManage { get; set; }
        public AccountCreatedViewModel AccountCreated { get; set; }
        public CarouselViewModel Carousel { get; set; }
        public PreviewFormulaViewModel PreviewFormula { get; set; }
        public ElectronicFormulaViewModel ElectronicFormula { get; set; }
        public FormulaDetailViewModel FormulaDetail { get; set; }

        /// <summary>
        /// The instance must be assigned before LoginViewModel is created: its constructor calls
        /// GetInstance, which with a null instance would build another MainViewModel and recurse
        /// without end.
        /// </summary>
        public MainViewModel()
        {
            instance = this;
            Login = new LoginViewModel();
        }

        private static MainViewModel instance;

        /// <summary>
        /// With no instance yet, the new object registers itself in its constructor, so later calls
        /// return that same object.
        /// </summary>
        public static MainViewModel GetInstance()
        {
            if (instance == null)
            {
                return new MainViewModel();
            }

            return instance;
        }
    }
}
