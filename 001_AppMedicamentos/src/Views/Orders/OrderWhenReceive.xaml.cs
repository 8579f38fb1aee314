/*
 * Builds a delivery-slot picker from a list of ZoneModel dates and records the user's choice on
 * the shared MainViewModel. LoadItems adds one framed card per date, made of a header with a
 * calendar icon and the formatted date, followed by one radio button per time zone. Each button
 * carries its own ZoneModel holding only that date and that single time zone. When a button is
 * toggled, CheckedChanged stores that model as OrderWhenReceive.SchedulerSelected, or clears it,
 * and SelectedCorrectItem then unchecks every other button. OnAppearing shows or hides the order
 * and turn menu entries from configuration values.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RadioButton = AppMedicamentos.Controls.RadioButton;

namespace AppMedicamentos.Views.Orders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderWhenReceive : ContentPage
	{
        #region Variables locales

        MainViewModel mainViewModel;
        /// <summary>
        /// Because this is an expression-bodied property, every read creates a new Command wrapping
        /// CheckedChanged, so each radio button gets its own Command instance.
        /// </summary>
        public ICommand CheckedChangedCommand => new Command(CheckedChanged);
        /// <summary>
        /// Only LoadItems fills this list, so a page built with the parameterless constructor has
        /// no buttons here.
        /// </summary>
        List<RadioButton> radioButtonsList;
        string radioButtonBorderImageSource = "radioborder";
        string radioButtonCheckedBackgroundImageSource = "radiocheckedbg";
        string radioButtonCheckmarkImageSource = "radiocheckmark";
        string calendarImage = "Calendar";
        #endregion

        #region Constructor

        public OrderWhenReceive()
        {
            InitializeComponent();

            mainViewModel = MainViewModel.GetInstance();

            //Seleccionar icono del menú correspondiente.
            mnuMainMenu.SelectIconActive(EnumPages.PedirMedicamentos);
        }

        #endregion

        /// <summary>
        /// Builds the cards before the menu icon is selected, so every date and time slot is on the
        /// page when it first shows.
        /// </summary>
        public OrderWhenReceive(List<ZoneModel> items)
		{
			InitializeComponent ();
            mainViewModel = MainViewModel.GetInstance();
            LoadItems(items);

            //Seleccionar icono del menú correspondiente.
            mnuMainMenu.SelectIconActive(EnumPages.PedirMedicamentos);
        }

        void LoadItems(List<ZoneModel> items)
        {
            radioButtonsList = new List<RadioButton>();

            foreach (var item in items)
            {
                Frame content = new Frame()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    HasShadow = false
                };

                StackLayout stlRadioButtons = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.White
                };

                StackLayout stlTitle = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.FromHex(Application.Current.Resources["BlueDark"].ToString()),
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 74
                };

                Label lblContent = new Label { Text = item.DateZoneFormated, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start };
                lblContent.TextColor = Color.White;
                lblContent.FontAttributes = FontAttributes.Bold;
                lblContent.FontSize = 16;

                Image imgCalendar = new Image()
                {
                    Source = calendarImage,
                    WidthRequest = 24,
                    HeightRequest = 24
                };

                stlTitle.Children.Add(imgCalendar);
                stlTitle.Children.Add(lblContent);

                stlRadioButtons.Children.Add(stlTitle);

                foreach (var radioItem in item.TimeZones)
                {
                    // The button's parameter is a new object for every time zone, so no two
                    // buttons share one. For a date with three slots, this gives three separate
                    // ZoneModels, each with a single-entry TimeZones list.
                    var parameterItem = new ZoneModel
                    {
                        DateZoneString = item.DateZoneString,
                        TimeZones = new List<TimeZonesModel>
                        {
                            new TimeZonesModel
                            {
                                IdTimeZone = radioItem.IdTimeZone,
                                Schedulers = radioItem.Schedulers
                            }
                        }
                    };

                    var radioButton = new RadioButton
                    {
                        Title = radioItem.Schedulers,
                        BorderImageSource = radioButtonBorderImageSource,
                        CheckedBackgroundImageSource = radioButtonCheckedBackgroundImageSource,
                        CheckmarkImageSource = radioButtonCheckmarkImageSource,
                        BackgroundColor = Color.White,
                        ParametersCommand = parameterItem,
                        CheckedChangedCommand = (Command) CheckedChangedCommand,
                        SizeControl = EnumSize.Small,
                        TextColorLabel = Color.FromRgba(0, 0, 0, 0.6)
                    };

                    radioButtonsList.Add(radioButton);
                    stlRadioButtons.Children.Add(radioButton);
                }

                content.Content = stlRadioButtons;
                sllView.Children.Add(content);
            }
        }

        void CheckedChanged(object obj)
        {
            // Expects the command parameter to be the RadioButton that changed; any other object
            // makes this cast throw.
            var control = (RadioButton)obj;
            var objectControl = (ZoneModel)control.ParametersCommand;

            if (control.IsChecked)
            {
                MainViewModel.GetInstance().OrderWhenReceive.SchedulerSelected = objectControl;
            }
            else
            {
                // Unchecking a button leaves no slot selected until another one is checked.
                MainViewModel.GetInstance().OrderWhenReceive.SchedulerSelected = null;
            }
            // Runs after every toggle, both check and uncheck, so the other buttons are reset
            // either way.
            SelectedCorrectItem(objectControl);
        }

        void SelectedCorrectItem(ZoneModel itemSeleted)
        {
            // Keeps the button whose parameter equals the selected ZoneModel and yields all
            // others. Since each button holds its own parameter object, this separates the sender
            // from its siblings.
            var list = radioButtonsList.Where(f => !f.ParametersCommand.Equals(itemSeleted));
            foreach (var item in list)
            {
                item.IsChecked = false;
            }
        }

        void LtvList_BindingContextChanged(object sender, EventArgs e)
        {

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //Validar Orden
            var sncOrderTermUse = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.SncOrdenTermUseActive);
            // Only the exact string "1" makes the order entry visible; any other value hides it.
            mnuMainMenu.IsOrderVisible = sncOrderTermUse.Equals("1");

            //Validar turnos
            var sncTurnUse = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.SncTurnUse);
            // When SncTurnUse is "1", the active flag is read from the local parameters. Otherwise
            // it is awaited from the API. For example, a local SncTurnUse of "0" makes the page
            // fetch SncTurnUseActive remotely before it sets turn visibility.
            var sncTurnUseActive = sncTurnUse.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.SncTurnUseActive) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.SncTurnUseActive);
            mnuMainMenu.IsTurnVisible = sncTurnUseActive.Equals("1");
        }
    }
}
