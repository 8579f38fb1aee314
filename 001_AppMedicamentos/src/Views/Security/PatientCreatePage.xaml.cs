/*
 * Sets up a patient registration form: it borders the page frame in the app's "BlueDark" colour,
 * greys out the identification fields, and moves keyboard focus from name to last name, email and
 * then phone as the return key is pressed.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Soporte.Framework;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCreatePage : ContentPage
    {
        public PatientCreatePage()
        {
            InitializeComponent();

            frmContent.BorderColor = Color.FromHex(App.Current.Resources["BlueDark"].ToString());

            var ColorMaster = Color.FromHex("#9A9A9A");
            // The lookup runs inside the custom control, so it returns that control's own inner
            // frame.
            Frame frmIdentification = txtIdentification.FindByName<Frame>("frmContent");
            frmIdentification.BackgroundColor = ColorMaster;
            // The 0.2 opacity fades the whole frame, including its contents, so the field looks
            // inactive.
            frmIdentification.Opacity = 0.2;

            Frame frmIdentificationType = txtIdentificationType.FindByName<Frame>("frmContent");
            frmIdentificationType.BackgroundColor = ColorMaster;
            frmIdentificationType.Opacity = 0.2;
        }

        #region Events

        private void txtName_ReturnButtonClicked(object sender, EventArgs e)
        {
            txtLastName.GetEntry().Focus();
        }

        private void txtLastName_ReturnButtonClicked(object sender, EventArgs e)
        {
            txtEmail.GetEntry().Focus();
        }

        private void txtEmail_ReturnButtonClicked(object sender, EventArgs e)
        {
            // Phone is the last step, so there is no further handler.
            txtPhone.Focus();
        }

        #endregion
    }
}
