/*
 * Admin profile page that marks its menu icon active once, then on each appearance shows the
 * user's full name and sets the menu's order and turn entries from configuration values.
 */
namespace AppMedicamentos.Views.Security {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdminProfilePage : ContentPage {
        private AppMedicamentos.ViewModels.MainViewModel mainViewModel;
        
        public AdminProfilePage() {
            InitializeComponent();
            // The shared view model supplies the user info and parameters read in OnAppearing.
            this.mainViewModel = ViewModels.MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(Soporte.Framework.Enumerators.EnumPages.AdminProfile);
        }
        
        protected override async void OnAppearing() {
            base.OnAppearing();
            lblUserFullName.Text = this.mainViewModel.UserInfo.GivenName + " " + this.mainViewModel.UserInfo.SurnNames;
            string isOrderVisibleConfig = this.mainViewModel.Parameters.GetValueByKey(Soporte.Framework.Enumerators.EnumKeyConfigApp.ReadMode);
            // The order entry shows only when ReadMode is exactly "1".
            mnuMainMenu.IsOrderVisible = isOrderVisibleConfig.Equals("1");
            string configTurn = this.mainViewModel.Parameters.GetValueByKey(Soporte.Framework.Enumerators.EnumKeyConfigApp.CountActive);
            // With CountActive "1", TurnActive is read through GetValueByKey; otherwise it is
            // awaited from GetValueByKeyFromApi, so turn visibility is set only after that call
            // completes.
            configTurn = configTurn.Equals("1") ? this.mainViewModel.Parameters.GetValueByKey(Soporte.Framework.Enumerators.EnumKeyConfigApp.TurnActive) : (await this.mainViewModel.Parameters.GetValueByKeyFromApi(Soporte.Framework.Enumerators.EnumKeyConfigApp.TurnActive));
            mnuMainMenu.IsTurnVisible = configTurn.Equals("1");
        }
    }
}
