/*
 * Account-editing page that wires up field focus order, border-colour feedback for the phone entry
 * and the main menu's icon visibility. The constructor takes the shared MainViewModel instance,
 * colours the content frame, hooks focus handlers onto the phone entry and marks this page active
 * in the menu. Return-key handlers move focus from name to last name to email to phone. Each time
 * the page appears, configuration parameters decide whether the orders and turn icons show.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountEditPage : ContentPage
    {
        private MainViewModel mainViewModel;
        /// <summary>
        /// Read from the application's "BlueDark" resource at construction, so that resource must
        /// already be loaded when the page is created.
        /// </summary>
        private Color colorOriginal = Color.FromHex(Application.Current.Resources["BlueDark"].ToString());
        private Color colorIsBad = Color.Red;
        private Color colorIsOk = Color.Green;
        private Color colorIsWritering = Color.FromHex(Application.Current.Resources["BlueDark"].ToString());

        public AccountEditPage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();

            frmContent.BorderColor = colorOriginal;

            txtCelphone.Focused += (s, a) =>
            {
                (((CustomRenderEntry)s).Parent as Frame).BorderColor = colorIsWritering;
            };
            txtCelphone.Unfocused += (s, a) =>
            {
                // Assumes the sender is a CustomRenderEntry inside a Frame; null or empty text
                // turns the border red, so "" gives red and "5" gives green.
                var e = (CustomRenderEntry)s;
                var frm = (e.Parent as Frame);
                if (String.IsNullOrEmpty(e.Text))
                {
                    frm.BorderColor = colorIsBad;
                }
                else
                {
                    frm.BorderColor = colorIsOk;
                }
            };

            this.mnuMainMenu.SelectIconActive(EnumPages.AccountEditPage);
        }

        private void TxtName_ReturnButtonClicked(object sender, EventArgs e)
        {
            this.txtLastName.GetEntry().Focus();
        }

        private void TxtLastName_ReturnButtonClicked(object sender, EventArgs e)
        {
            this.txtEmail.GetEntry().Focus();
        }

        private void TxtEmail_ReturnButtonClicked(object sender, EventArgs e)
        {
            this.txtCelphone.Focus();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //maneja visibilidad del ícono de los pedidos
            var pedidos = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.PedidosActivos);
            // Only the exact string "1" shows the icon; any other value hides it.
            this.mnuMainMenu.IsOrderVisible = (pedidos.Equals("1"));

            //maneja la visibilidad del turnero
            var parametros = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.PageSecurity);
            // When PageSecurity is "1", the locally held ShowTurno value is used; otherwise it is
            // fetched from the API, so the turn icon may update after the page is already shown.
            var turno = parametros.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ShowTurno) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.ShowTurno);
            this.mnuMainMenu.IsTurnVisible = (turno.Equals("1"));
        }
    }
}
