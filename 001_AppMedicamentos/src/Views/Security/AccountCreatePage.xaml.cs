/*
 * Code-behind for an account-creation form: the constructor sets border colours, gets the shared
 * MainViewModel and wires focus handlers that colour the phone field's frame. Return-key handlers
 * move focus from field to field. Tapping the identification-type dropdown shows an action sheet,
 * and the chosen description selects the matching type on the view model's Account.
 */
using System;
using System.Linq;
using AppMedicamentos.Helpers;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using AppMedicamentos.Models;
using System.Collections.ObjectModel;
using AppMedicamentos.Controls;

namespace AppMedicamentos.Views.Security
{
    public partial class AccountCreatePage : ContentPage
	{
        #region Miembro de Datos

        MainViewModel mainViewModel;
        Color colorOriginal;
        Color colorIsBad;
        Color colorIsOk;
        Color colorIsWritering;
		#endregion

		public AccountCreatePage()
		{
            // colorOriginal and colorIsWritering both come from the BlueDark resource, so a
            // focused field looks like the untouched state; only red or green after leaving the
            // field differ.
            colorOriginal = Color.FromHex(Application.Current.Resources["BlueDark"].ToString());
            colorIsBad = Color.Red;
            colorIsOk = Color.Green;
            colorIsWritering = Color.FromHex(Application.Current.Resources["BlueDark"].ToString());

            InitializeComponent();

            mainViewModel = MainViewModel.GetInstance();

            ddlIdentificationType.RImageSource = "Icon_Expand";

            frmContent2.BorderColor = colorOriginal;

            // The casts require txtPhone to be a CustomRenderEntry whose direct parent is a Frame,
            // or the handler throws InvalidCastException.
            this.txtPhone.Focused += (s, a) 
                => ((Frame)((CustomRenderEntry)s).Parent).BorderColor = colorIsWritering;

            this.txtPhone.Unfocused += (s, a) => {
                var entry = (CustomRenderEntry)s;
                Frame frame = (Frame)entry.Parent;

                // Null or empty text marks the frame red; any other text, even spaces, marks it
                // green.
                if (string.IsNullOrEmpty(entry.Text)) frame.BorderColor = colorIsBad;
                else frame.BorderColor = colorIsOk;
            };
        }

        private void TxtName_ReturnButtonClicked(object sender, EventArgs e)
        {
            txtLastName.GetEntry().Focus();
        }

        private void TxtLastName_ReturnButtonClicked(object sender, EventArgs e)
        {
            txtEmail.GetEntry().Focus();
        }

        private void TxtIdentification_ReturnButtonClicked(object sender, EventArgs e)
        {
            txtPhone.Focus();
        }

        private async void DdlIdentificationType_FrameClicked(object sender, EventArgs e)
        {
            ObservableCollection<IdentificationTypeModel> identificationTypeList = mainViewModel.Account.IdentificationTypes;

            string action = await MessagesHelper.ShowActionSheet(identificationTypeList.Select(s => s.Description).ToArray());
          
            switch (action)
            {
                // On cancel, the field's text is reset from the CustomPicker passed as the tap
                // parameter, and the selected type is left unchanged.
                case "Cancelar":
                    var item = (CustomPicker)((TappedEventArgs)e).Parameter;
                    this.ddlIdentificationType.Text = item.Text;
                    break;
                default:
                    // Selects the first type whose Description exactly equals the chosen text, or
                    // null if none matches.
                    mainViewModel.Account.IdentificationTypesSelected = identificationTypeList.FirstOrDefault(f => f.Description.Equals(action));
                    break;
            }
        }
    }
}
