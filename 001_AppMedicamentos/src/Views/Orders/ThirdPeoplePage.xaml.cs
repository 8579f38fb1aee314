/*
 * Handles a form page for a third person's details: name, last name, phone, email and an
 * identification type chosen from an action sheet. The return key moves focus through the fields
 * in that order. The phone entry's frame border changes color as the field gains and loses focus.
 * Through the shared MainViewModel, the page stores the chosen type in ThirdPeople and reads
 * Parameters each time it appears to show or hide menu items.
 */
using System;
using System.Linq;
using AppMedicamentos.Models;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppMedicamentos.Controls;
using AppMedicamentos.Helpers;
using AppMedicamentos.Soporte.Framework.Enumerators;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThirdPeoplePage : ContentPage
    {
        /// <summary>
        /// Shared singleton taken in the constructor; the handlers read ThirdPeople and Parameters
        /// from it.
        /// </summary>
        private MainViewModel mainViewModel;
        private Color colorOriginal;
        private Color colorIsBad;
        private Color colorIsOk;
        /// <summary>
        /// Built from the same BlueDark resource as colorOriginal, so the focused phone frame keeps
        /// the page's original border color.
        /// </summary>
        private Color colorIsWritering;

        public ThirdPeoplePage()
        {
            colorOriginal = Color.FromHex(Application.Current.Resources["BlueDark"].ToString());
            colorIsBad = Color.Red;
            colorIsOk = Color.Green;
            colorIsWritering =
                Color.FromHex(Application.Current.Resources["BlueDark"].ToString());

            InitializeComponent();

            mainViewModel = MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(EnumPages.ThirdPeople);
            ddlIdentificationType.RImageSource = "Icon_Expand";
            // Runs after InitializeComponent because the named controls exist only from that
            // point.
            frmContent2.BorderColor = colorOriginal;
            txtPhone.Focused += (s, a) =>
            {
                var entry = (CustomRenderEntry)s;
                var frame = (Frame)entry.Parent;
                frame.BorderColor = colorIsWritering;
            };
            // When focus leaves the phone field, its frame turns red if the field is empty and
            // green otherwise; the cast assumes the entry's direct parent is a Frame.
            txtPhone.Unfocused += (s, a) =>
            {
                var entry = (CustomRenderEntry)s;
                var frame = (Frame)entry.Parent;

                if (string.IsNullOrEmpty(entry.Text))
                {
                    frame.BorderColor = colorIsBad;
                }
                else
                {
                    frame.BorderColor = colorIsOk;
                }
            };
        }

        private async void ddlIdentificationType_FrameClicked(object sender, EventArgs e)
        {
            var identificationTypeList = mainViewModel.ThirdPeople.IdentificationTypes;

            var selectedOption = await MessagesHelper.ShowActionSheet(
                identificationTypeList.Select(s => s.Description).ToArray());

            switch (selectedOption)
            {
                // On cancel, the text of the picker passed as the tap parameter is written back to
                // the dropdown.
                case "Cancelar":
                    var ddl = (CustomPicker)((TappedEventArgs)e).Parameter;
                    ddlIdentificationType.Text = ddl.Text;
                    break;
                default:
                    // If no description matches the selected option, FirstOrDefault stores null.
                    mainViewModel.ThirdPeople.IdentificationTypesSelected =
                        identificationTypeList.FirstOrDefault(
                            f => f.Description.Equals(selectedOption));
                    break;
            }
        }

        private void TxtName_ReturnButtonClicked(object sender, EventArgs e)
        {
            txtLastName.GetEntry().Focus();
        }

        private void txtLastName_ReturnButtonClicked(object sender, EventArgs e) 
        {
            // txtPhone is itself the entry, so unlike the other fields it is focused without
            // GetEntry.
            txtPhone.Focus();
        }

        private void txtPhone_ReturnButtonClicked(object sender, EventArgs e)
        {
            txtEmail.GetEntry().Focus();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var value = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ForceDistanceOrders);

            mnuMainMenu.IsOrderVisible = value.Equals("1");

            value = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ShowPointAddressForDays);

            // When ShowPointAddressForDays is "1", CountDayTurn is read from the local parameters;
            // otherwise it is awaited from the API, and the turn item shows only if the result is
            // "1".
            var countDay = value.Equals("1") ?
                mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.CountDayTurn)
                : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.CountDayTurn);

            mnuMainMenu.IsTurnVisible = countDay.Equals("1");
        }
    }
}
