/*
 * A bottom toolbar control with four tappable areas (home, order, turn, profile) that swaps each
 * area's icon between "_On" and "_Off" images and navigates through the shared MainViewModel's
 * NavigationHandler. Every tap goes to one handler, SeletedItemToolBar, which receives the target
 * page as an EnumPages parameter. A tap on the page stored in locationCurrenMenu does nothing
 * except show and hide the activity indicator. That stored page is set only by SelectIconActive,
 * called from the second constructor or by the hosting page. With the parameterless constructor it
 * therefore keeps the enum's default value until SelectIconActive runs.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using AppMedicamentos.ViewModels.Orders;
using AppMedicamentos.Views.Orders;
using AppMedicamentos.Views.Security;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolbarButton : ContentView
    {
        #region Propiedades
        /// <summary>
        /// Page marked as active; each tap is compared against it so the user is not navigated to
        /// the page already shown.
        /// </summary>
        private EnumPages locationCurrenMenu;

        /// <summary>
        /// Shared instance from MainViewModel.GetInstance(); holds the page view models, the app
        /// parameters and the navigation handler used by every tap.
        /// </summary>
        private MainViewModel mainViewModel;

        /// <summary>
        /// Defaults to false and flows one way, from the binding source into the control.
        /// </summary>
        public static readonly BindableProperty IsOrderVisibleProperty =
            BindableProperty.Create("IsOrderVisible", typeof(bool), typeof(ToolbarButton), false, BindingMode.OneWay);

        public bool IsOrderVisible
        {
            get { return (bool)GetValue(IsOrderVisibleProperty); }
            set { SetValue(IsOrderVisibleProperty, value); }
        }

        /// <summary>
        /// Defaults to true, unlike the two visibility properties, and flows one way.
        /// </summary>
        public static readonly BindableProperty IsWithPermissionProperty =
            BindableProperty.Create("IsWithPermission", typeof(bool), typeof(ToolbarButton), true, BindingMode.OneWay);

        public bool IsWithPermission
        {
            get { return (bool)GetValue(IsWithPermissionProperty); }
            set { SetValue(IsWithPermissionProperty, value); }
        }

        /// <summary>
        /// Defaults to false and flows one way.
        /// </summary>
        public static readonly BindableProperty IsTurnVisibleProperty =
            BindableProperty.Create("IsTurnVisible", typeof(bool), typeof(ToolbarButton), false, BindingMode.OneWay);

        public bool IsTurnVisible
        {
            get { return (bool)GetValue(IsTurnVisibleProperty); }
            set { SetValue(IsTurnVisibleProperty, value); }
        }

        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        #endregion
        #region Constructor
        public ToolbarButton()
        {
            InitializeComponent();
            // Pointing the inner content's BindingContext at this control lets the XAML bind to
            // the bindable properties above, while the control's own BindingContext stays whatever
            // its parent supplies.
            Content.BindingContext = this;
            mainViewModel = MainViewModel.GetInstance();
            // Each recognizer carries its target page as CommandParameter, and SeletedItemToolBar
            // casts that back to EnumPages to choose the branch.
            stlHome.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SeletedItemToolBar), CommandParameter = EnumPages.Home });
            stlOrder.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SeletedItemToolBar), CommandParameter = EnumPages.OrderStart });
            stlTurn.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SeletedItemToolBar), CommandParameter = EnumPages.Turn });
            stlProfile.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SeletedItemToolBar), CommandParameter = EnumPages.AdminProfile });
        }

        /// <summary>
        /// Same wiring as the parameterless constructor, followed by marking pageActive as current
        /// so its icon and label are highlighted and tapping it does not navigate.
        /// </summary>
        public ToolbarButton(EnumPages pageActive)
        {
            InitializeComponent();
            Content.BindingContext = this;
            mainViewModel = MainViewModel.GetInstance();
            stlHome.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SeletedItemToolBar), CommandParameter = EnumPages.Home });
            stlOrder.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SeletedItemToolBar), CommandParameter = EnumPages.OrderStart });
            stlTurn.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SeletedItemToolBar), CommandParameter = EnumPages.Turn });
            stlProfile.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SeletedItemToolBar), CommandParameter = EnumPages.AdminProfile });
            SelectIconActive(pageActive);
        }
        #endregion
        #region Metodos/Funciones Privadas
        /// <summary>
        /// Metodo que se ejecuta al seleccionar una opcion del menu.
        /// </summary>
        /// <param name="obj">Parametro del boton seleccionado</param>
        async void SeletedItemToolBar(object obj)
        {
            // The indicator is shown before the switch and hidden only after every awaited
            // navigation step in the chosen branch has finished.
            MessagesHelper.LoadActivityIndicator(true);
            EnumPages enumPage = (EnumPages)obj;
            switch (enumPage)
            {
                case EnumPages.Home:
                    // Navigation happens only for a different page. This method updates icons but
                    // never labels or locationCurrenMenu, which change only through
                    // SelectIconActive.
                    if (!locationCurrenMenu.Equals(enumPage))
                    {
                        imgHome.Source = "Home_On";
                        imgOrder.Source = "Order_Off";
                        imgTurn.Source = "Turn_Off";
                        imgProfile.Source = "Profile_Off";
                        // mainViewModel.Home is replaced with a freshly initialized instance
                        // before the stack is popped back to the root page.
                        mainViewModel.Home = new HomeViewModel();
                        await mainViewModel.Home.InitializateViewModel();
                        await mainViewModel.NavigationHandler.PopToRootAsync();
                    }
                    break;
                case EnumPages.OrderStart:
                    if (!locationCurrenMenu.Equals(enumPage))
                    {
                        imgHome.Source = "Home_Off";
                        imgOrder.Source = "Order_On";
                        imgTurn.Source = "Turn_Off";
                        imgProfile.Source = "Profile_Off";
                        // Popping to root before pushing keeps the stack one page deep, e.g. from
                        // (root, profile) the pop gives (root) and the push gives (root, order).
                        await mainViewModel.NavigationHandler.PopToRootAsync();
                        // The order view model is created and its InitializeViewModel awaited
                        // before OrderStartPage is pushed.
                        mainViewModel.OrderStart = new OrderStartViewModel();
                        await mainViewModel.OrderStart.InitializeViewModel();
                        await mainViewModel.NavigationHandler.PushAsync(new OrderStartPage());
                    }
                    break;
                case EnumPages.Turn:
                    if (!locationCurrenMenu.Equals(enumPage))
                    {
                        imgHome.Source = "Home_Off";
                        imgOrder.Source = "Order_Off";
                        imgTurn.Source = "Turn_On";
                        imgProfile.Source = "Profile_Off";
                        // Opens the URL stored under UrlTurns in the app parameters through
                        // Device.OpenUri; the navigation stack is left untouched, so the Turn icon
                        // stays on after returning.
                        Device.OpenUri(new Uri(mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.UrlTurns)));
                    }
                    break;
                case EnumPages.AdminProfile:
                    if (!locationCurrenMenu.Equals(enumPage))
                    {
                        imgHome.Source = "Home_Off";
                        imgOrder.Source = "Order_Off";
                        imgTurn.Source = "Turn_Off";
                        imgProfile.Source = "Profile_On";
                        // The profile view model is replaced before the pop and push, with no
                        // initialization call here, unlike the home and order branches.
                        mainViewModel.AdminProfile = new AdminProfileViewModel();
                        await mainViewModel.NavigationHandler.PopToRootAsync();
                        await mainViewModel.NavigationHandler.PushAsync(new AdminProfilePage());
                    }
                    break;
            }
            // Reached after the switch whether or not a branch navigated, so a repeated tap on the
            // current page only flashes the indicator.
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Metodo para seleccionar el icono del padre.
        /// </summary>
        public void SelectIconActive(EnumPages enumPage)
        {
            // Recorded before the switch, so even a value outside the four cases becomes the
            // current page while leaving icons and labels as they were.
            locationCurrenMenu = enumPage;
            // Each case turns on one icon and bolds its label while resetting the other three, so
            // exactly one area looks active after a handled value.
            switch (enumPage)
            {
                case EnumPages.Home:
                    imgHome.Source = "Home_On";
                    imgOrder.Source = "Order_Off";
                    imgTurn.Source = "Turn_Off";
                    imgProfile.Source = "Profile_Off";
                    lblHome.FontAttributes = FontAttributes.Bold;
                    lblOrder.FontAttributes = FontAttributes.None;
                    lblTurn.FontAttributes = FontAttributes.None;
                    lblProfile.FontAttributes = FontAttributes.None;
                    break;
                case EnumPages.OrderStart:
                    imgHome.Source = "Home_Off";
                    imgOrder.Source = "Order_On";
                    imgTurn.Source = "Turn_Off";
                    imgProfile.Source = "Profile_Off";
                    lblHome.FontAttributes = FontAttributes.None;
                    lblOrder.FontAttributes = FontAttributes.Bold;
                    lblTurn.FontAttributes = FontAttributes.None;
                    lblProfile.FontAttributes = FontAttributes.None;
                    break;
                case EnumPages.Turn:
                    imgHome.Source = "Home_Off";
                    imgOrder.Source = "Order_Off";
                    imgTurn.Source = "Turn_On";
                    imgProfile.Source = "Profile_Off";
                    lblHome.FontAttributes = FontAttributes.None;
                    lblOrder.FontAttributes = FontAttributes.None;
                    lblTurn.FontAttributes = FontAttributes.Bold;
                    lblProfile.FontAttributes = FontAttributes.None;
                    break;
                case EnumPages.AdminProfile:
                    imgHome.Source = "Home_Off";
                    imgOrder.Source = "Order_Off";
                    imgTurn.Source = "Turn_Off";
                    imgProfile.Source = "Profile_On";
                    lblHome.FontAttributes = FontAttributes.None;
                    lblOrder.FontAttributes = FontAttributes.None;
                    lblTurn.FontAttributes = FontAttributes.None;
                    lblProfile.FontAttributes = FontAttributes.Bold;
                    break;
            }
        }
        #endregion
    }
}
