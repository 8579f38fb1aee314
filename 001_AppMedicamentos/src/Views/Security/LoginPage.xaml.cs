/*
 * Backs the login screen: it toggles password visibility from the password field's right icon,
 * moves focus from identification to password, and opens an action sheet of identification types.
 * The type list comes from the shared MainViewModel's Login, and the chosen type is stored back
 * there.
 */
using System;
using System.Linq;
using AppMedicamentos.Controls;
using AppMedicamentos.Helpers;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Starts false to match the closed-eye icon and masked entry that the constructor sets.
        /// </summary>
        bool showPassword = false;
        MainViewModel mainViewModel;

        public LoginPage() {
            InitializeComponent();
            txtPassword.RImageSource = "eye_close";
            ddlIdentificationType.RImageSource = "Icon_Expand";
            mainViewModel = MainViewModel.GetInstance();
        }

        void TxtPassword_RightImageClicked(object sender, EventArgs e) {
            // This one flag drives both the icon and IsPassword, keeping them in step.
            showPassword = !showPassword;
            txtPassword.RImageSource = showPassword ? "eye" : "eye_close";
            txtPassword.IsPassword = !showPassword;
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            ddlIdentificationType.Focus();
        }

        void TxtIdentification_ReturnButtonClicked(object sender, EventArgs e) {
            (txtPassword.GetEntry()).Focus();
        }

        async void DdlIdentificationType_FrameClicked(object sender, EventArgs e) {
            var identificationTypeList = mainViewModel.Login.IdentificationTypes;
            var option = await MessagesHelper.ShowActionSheet(identificationTypeList.Select(s => s.Description).ToArray());

            switch (option) {
                case "Cancelar":
                    // This cast requires the event args to be TappedEventArgs carrying the
                    // CustomPicker as Parameter.
                    var ddl = (CustomPicker) ((TappedEventArgs) e).Parameter;
                    ddlIdentificationType.Text = ddl.Text;
                    break;

                default:
                    // Matches by exact description; an unmatched option stores the default value.
                    mainViewModel.Login.IdentificationTypesSelected = identificationTypeList.FirstOrDefault(f => f.Description.Equals(option));
                    break;
            }
        }
    }
}
