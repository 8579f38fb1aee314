/*
 * Lets the user pick a delivery date and then a time slot, writing both into the shared
 * MainViewModel's CustomDeliveryDateTime instead of keeping them on the page. Tapping the date
 * frame shows an action sheet of the scheduler dates. Choosing one clears any earlier time, stores
 * the date and rebuilds a radio-button list of that date's time zones. Checking a button stores
 * its one-slot ZoneModel as the selected time and unchecks the rest. OnAppearing shows or hides
 * the order and turn menu entries from configuration values.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDeliveryDateTimePage : ContentPage
    {
        #region VARIABLES
        private MainViewModel mainViewModel;
        private readonly IApiContentManagerService contentService;
        public readonly ILog Log;
        /// <summary>
        /// Rebuilt by LoadItems on every date choice; SelectedCorrectItem walks it to keep a single
        /// button checked.
        /// </summary>
        private List<RadioButton> radioButtonsList;
        string radioButtonBorderImageSource = "radioborder";
        string radioButtonCheckedBackgroundImageSource = "radiocheckedbg";
        string radioButtonCheckmarkImageSource = "radiocheckmark";
        string calendarImage = "Calendar";
        #endregion

        #region window.onload
        public CustomDeliveryDateTimePage()
        {
            InitializeComponent();
            // Shared singleton, so selections made here outlive this page instance.
            mainViewModel = MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(EnumPages.CustomDeliveryDateTimePage);
            ddlDate.RImageSource = "Icon_Expand";
            ApiService apiService = new ApiService();
            UrlMedicamentos urlMedicamentos = new UrlMedicamentos();
            contentService = new ApiContentManagerService(apiService, urlMedicamentos);
            Log = new Log(apiService, urlMedicamentos);
        }
        #endregion

        #region FUNCTIONS
        private async void ddlDate_FrameClicked(object sender, EventArgs e)
        {
            try
            {
                var dates = mainViewModel.CustomDeliveryDateTime.SchedulerList;
                if (dates != null && dates.Count > 0)
                {
                    var value = await MessagesHelper.ShowActionSheet(
                        (dates.Select(s => s.DateZoneFormated)).ToArray());

                    // On cancel the label text is reset from the CustomPicker passed as the tap
                    // parameter, while DateSelected, TimeSelected and the time list stay as they
                    // were.
                    if (value.Equals("Cancelar"))
                    {
                        var picker = (CustomPicker)((TappedEventArgs)e).Parameter;
                        ddlDate.Text = picker.Text;
                        return;
                    }

                    // Matching is by the formatted text, so if two dates format alike the first
                    // wins; with no match nothing changes.
                    var itemSelected = dates.FirstOrDefault(f => f.DateZoneFormated.Equals(value));
                    if (itemSelected != null)
                    {
                        // The time is cleared before the new date is stored so that a slot chosen
                        // for the previous date is never paired with the new one.
                        mainViewModel.CustomDeliveryDateTime.TimeSelected = null;
                        mainViewModel.CustomDeliveryDateTime.DateSelected = itemSelected;
                        LoadItems(itemSelected);
                        stlTimes.IsVisible = true;
                    }
                }
                else
                {
                    // A null or empty scheduler list shows the LISTA_VALID_SELECCION template with
                    // "la fecha" inserted instead of the sheet.
                    await MessagesHelper.ShowMessage(
                   String.Format((await contentService.GetMessageByName("LISTA_VALID_SELECCION")).Content, "la fecha"),
                   "Alerta", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and then reported with a generic message; the page state is
                // left as it was at the point of failure.
                await Log.TraceLogError("Error CustomDeliveryDateTimePage/ddlDate_FrameClicked Method", ex);
                await MessagesHelper.ShowMessage("Lo solucionaremos en breve, por favor inténtalo más tarde",
                        "¡UPS! Lo sentimos se ha presentado un error",
                        "Aceptar");
            }
        }

        private void LoadItems(ZoneModel zoneModel)
        {
            MessagesHelper.LoadActivityIndicator(true);

            // Both the list and the container are reset so that buttons from the previous date
            // neither stay visible nor get unchecked by SelectedCorrectItem.
            radioButtonsList = new List<RadioButton>();
            stlTimes.Children.Clear();

            var frame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HasShadow = false
            };

            var mainstack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.White
            };
            foreach (var time in zoneModel.TimeZones)
            {
                // Each button gets its own ZoneModel holding the date string and only this one
                // time zone, and that object becomes TimeSelected. For example, a date with three
                // time zones yields three buttons, each carrying a one-element TimeZones list.
                var itemSeleted = new ZoneModel
                {
                    DateZoneString = zoneModel.DateZoneString,
                    TimeZones = new List<TimeZonesModel>()
                    {
                        new TimeZonesModel()
                        {
                            IdTimeZone = time.IdTimeZone,
                            Schedulers = time.Schedulers
                        }
                    }
                };

                var radioButton = new RadioButton
                {
                    Title = time.Schedulers,
                    BorderImageSource = radioButtonBorderImageSource,
                    CheckedBackgroundImageSource = radioButtonCheckedBackgroundImageSource,
                    CheckmarkImageSource = radioButtonCheckmarkImageSource,
                    BackgroundColor = Color.White,
                    ParametersCommand = itemSeleted,
                    CheckedChangedCommand = (Command)CheckedChangedCommand,
                    SizeControl = EnumSize.Small,
                    TextColorLabel = Xamarin.Forms.Color.FromRgba(0, 0, 0, 0.6)
                };

                radioButtonsList.Add(radioButton);
                mainstack.Children.Add(radioButton);

            }
            frame.Content = mainstack;
            stlTimes.Children.Add(frame);
            MessagesHelper.LoadActivityIndicator(false);
        }


        #region Command
        /// <summary>
        /// Each read creates a new Command, so every button receives its own instance.
        /// </summary>
        public ICommand CheckedChangedCommand => new Command(CheckedChanged);

        /// <summary>
        /// Runs on both check and uncheck; unchecking clears TimeSelected.
        /// </summary>
        private void CheckedChanged(object obj)
        {
            var radiobutton = (RadioButton)obj;
            var itemSeleted = (ZoneModel)radiobutton.ParametersCommand;

            if (radiobutton.IsChecked)
            {
                mainViewModel.CustomDeliveryDateTime.TimeSelected = itemSeleted;
            }
            else
            {
                mainViewModel.CustomDeliveryDateTime.TimeSelected = null;
            }

            SelectedCorrectItem(itemSeleted);
        }

        private void SelectedCorrectItem(ZoneModel itemSeleted)
        {
            // Every button whose parameter is not Equals to the chosen one is unchecked, giving
            // single-choice behaviour across the list.
            foreach (var item in radioButtonsList.Where(f => !f.ParametersCommand.Equals(itemSeleted)))
            {
                item.IsChecked = false;
            }

        }
        #endregion

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Only the value "1" shows the order menu entry; any other value hides it.
            var IsOrderActive = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.IsOrderActive);

            mnuMainMenu.IsOrderVisible = IsOrderActive.Equals("1");

            var IsLocalConfig = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.IsLocalConfig);
            // With IsLocalConfig set to "1" the turn flag comes from the local parameters,
            // otherwise it is fetched asynchronously from the API.
            var IsTurnActive = IsLocalConfig.Equals("1")
                ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.IsTurnActive)
                : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.IsTurnActive);

            mnuMainMenu.IsTurnVisible = IsTurnActive.Equals("1");
        }
        #endregion
    }
}
