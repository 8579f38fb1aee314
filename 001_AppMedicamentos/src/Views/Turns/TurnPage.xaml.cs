/*
 * Turn screen: highlights its menu icon and, on each appearance, sets order and turn menu
 * visibility from shared configuration flags.
 */
namespace AppMedicamentos.Views.Turns
{
    using Soporte.Framework.Enumerators;
    using ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TurnPage : ContentPage
    {
        MainViewModel mainViewModel;
        public TurnPage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            this.mnuMainMenu.SelectIconActive(EnumPages.Turn);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            string strOrder = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.IsOrderEnabled);
            // Only the exact string "1" shows the entry; any other value hides it.
            this.mnuMainMenu.IsOrderVisible = strOrder.Equals("1") ? true : false;
            strOrder = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ExecAPI);
            // When ExecAPI is not "1", the turn flag is awaited from the API; otherwise the local
            // parameter value is used.
            strOrder = !strOrder.Equals("1") ? await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.IsTurnEnabled) : mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.IsTurnEnabled);
            this.mnuMainMenu.IsTurnVisible = strOrder.Equals("1") ? true : false;
        }
    }
}
