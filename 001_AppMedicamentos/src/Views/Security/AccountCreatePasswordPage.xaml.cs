/*
 * Code-behind for a password-creation page with two password fields, each with an eye icon that
 * shows or hides its text. Pressing return in the first field moves the cursor to the second.
 */
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountCreatePasswordPage : ContentPage
    {
        /// <summary>
        /// True while the first field shows plain text. Each click flips it, and the icon and
        /// masking are set from it.
        /// </summary>
        private bool showPassword;
        private bool showPasswordConfirmed;

        MainViewModel mainViewModel;

        public AccountCreatePasswordPage()
        {
            InitializeComponent();

            mainViewModel = MainViewModel.GetInstance();

            showPassword = false;
            showPasswordConfirmed = false;

            // Both icons start closed to match the false flags, since each toggle sets its icon
            // from its flag.
            this.txtPassword.RImageSource = "eye_close";
            this.txtPasswordReplay.RImageSource = "eye_close";
        }

        void BtnShowPassword_Clicked(System.Object sender, System.EventArgs e)
        {
            showPassword = !showPassword;
            this.txtPassword.RImageSource = showPassword ? "eye" : "eye_close";
            // Masking is the inverse of the flag.
            this.txtPassword.IsPassword = !showPassword;
        }

        void BtnShowPasswordConfirmed_Clicked(System.Object sender, System.EventArgs e)
        {
            showPasswordConfirmed = !showPasswordConfirmed;
            this.txtPasswordReplay.RImageSource = showPasswordConfirmed ? "eye" : "eye_close";
            this.txtPasswordReplay.IsPassword = !showPasswordConfirmed;
        }

        void TxtPassword_ReturnButtonClicked(object sender, System.EventArgs e)
        {
            // Focus goes to the entry that GetEntry returns.
            this.txtPasswordReplay.GetEntry().Focus();
        }
    }
}
