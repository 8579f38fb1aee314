/*
 * Shows the drugstores held by the shared view model as a stack of collapsible entries, built in
 * code. The list is rebuilt on search, on zone choice and each time the page appears. The search
 * handlers and the zone picker first ask the Drugstore view model to load or filter data.
 * ListDrugstore then queues FormBuilder on the main thread, which clears slyMainContent and adds
 * one header-plus-detail block per drugstore. The page tracks one detail grid as open in
 * gridLastest and expandButtonLastest; FormBuilder sets them to the first item and the tap handler
 * replaces them. The frame height is recomputed from the item count and stored back on the view
 * model.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Helpers;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using AppMedicamentos.ViewModels.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrugstorePage : ContentPage
    {
        /// <summary>
        /// Singleton from MainViewModel.GetInstance; every handler reads Drugstore and Parameters
        /// from this one instance.
        /// </summary>
        private MainViewModel mainViewModel;
        #region Controles
        /// <summary>
        /// The detail grid now treated as open, and the expand button that belongs to it. Both stay
        /// null until FormBuilder builds a list with at least one item, and the tap handler relies
        /// on that having happened.
        /// </summary>
        private Grid gridLastest;
        private ExpandButton expandButtonLastest;
        #endregion
        public DrugstorePage() {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            txtSearch.RImageSource = "Icon_Search";
            ddlZone.RImageSource = "Icon_Expand";
            mnuMainMenu.SelectIconActive(EnumPages.DrugstorePage);
        }

        /// <summary>
        /// If SearchText returns false the search box is cleared, but the list is rebuilt either
        /// way. The indicator is hidden only after a one-second sleep on a thread-pool thread.
        /// </summary>
        private async void TxtSearch_RightImageClicked(object sender, EventArgs e) {
            MessagesHelper.LoadActivityIndicator(true);
            if (!await mainViewModel.Drugstore.SearchText(txtSearch.Text))
                txtSearch.Text = string.Empty;
            ListDrugstore();
            await System.Threading.Tasks.Task.Run(() => {
                System.Threading.Thread.Sleep(1000);
            });
            MessagesHelper.LoadActivityIndicator(false);
        }

        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e) {
        }

        /// <summary>
        /// Each drugstore gets an outer grid with three rows: row 0 holds the name and the expand
        /// button, row 1 a line, and row 2 the detail grid. The detail grid holds the address, the
        /// distance, the select button and a closing line.
        /// </summary>
        async Task FormBuilder(List<DrugstoreItemViewModel> drugstores) {
            MessagesHelper.LoadActivityIndicator(true);
            slyMainContent.Children.Clear();
            string primary = Application.Current.Resources["BlueDark"].ToString();
            // Counts the items built so far, used only to single out the first one.
            long i = 0;
            foreach (var drugstore in drugstores) {

                Grid gridContent = new Grid();
                gridContent.HorizontalOptions = LayoutOptions.FillAndExpand;
                gridContent.VerticalOptions = LayoutOptions.FillAndExpand;
                gridContent.Margin = new Thickness(0, 5, 0, 5);
                gridContent.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },

                };
                gridContent.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                };

                Label lblNameDrugstore = new Label {
                    TextColor = Color.FromHex(primary),
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Text = drugstore.Name
                };
                gridContent.Children.Add(lblNameDrugstore, 0, 0);

                ExpandButton btnExpand = new ExpandButton();
                btnExpand.RotateAnimation = EnumRotate.RotativeToRight;
                btnExpand.DurationRotation = 250; //Velocidad de rotación

                BoxView boxLine = new BoxView {
                    Margin = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 1,
                    BackgroundColor = Color.FromHex(primary),
                };
                gridContent.Children.Add(boxLine, 0, 1);
                Grid.SetColumnSpan(boxLine, 2);

                Grid grid = new Grid();
                grid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                };

                grid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto},
                    new ColumnDefinition { Width = GridLength.Star},
                };
                // Only the first detail grid starts visible; with three drugstores, the second and
                // third start collapsed.
                grid.IsVisible = i == 0;
                if (i == 0) {
                    // Despliegue de Item por defecto
                    await btnExpand.RotateTo(180);
                    gridLastest = grid;
                    expandButtonLastest = btnExpand;
                }
                i++;
                grid.VerticalOptions = LayoutOptions.CenterAndExpand;
                grid.HorizontalOptions = LayoutOptions.FillAndExpand;

                Image imageAddress = new Image { IsOpaque = true, WidthRequest = 24, Source = "Icon_directions" };
                grid.Children.Add(imageAddress, 0, 0);

                Label lblInfo = new Label { TextColor = Color.FromHex("#000000"), Text = drugstore.AddressDrugstore };
                grid.Children.Add(lblInfo, 1, 0);

                Image imageAddress2 = new Image { IsOpaque = true, WidthRequest = 24, Source = "Icon_Address" };
                grid.Children.Add(imageAddress2, 0, 1);

                Label lblInfo2 = new Label { TextColor = Color.FromHex("#000000"), Text = drugstore.DistanceWithUnit };
                grid.Children.Add(lblInfo2, 1, 1);

                Button btnSelect = new Button {
                    Text = "Seleccionar",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                // The command is looked up on the drugstore item because BindingContext is set to
                // it below, and the "." binding passes the item itself as the parameter.
                btnSelect.SetBinding(Button.CommandProperty, new Binding("SelectedItemCommand"));
                btnSelect.SetBinding(Button.CommandParameterProperty, new Binding("."));
                btnSelect.BindingContext = drugstore;
                Xamarin.Forms.Frame frameSelect = new Frame {
                    Content = btnSelect,
                    Margin = new Thickness(5, 0, 5, 0),
                    Style = (Style)Application.Current.Resources["FrameButton"],
                };
                grid.Children.Add(frameSelect, 0, 2);
                Grid.SetColumnSpan(frameSelect, 2);

                BoxView boxLine2 = new BoxView {
                    Margin = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 1,
                    BackgroundColor = Color.FromHex(primary),
                };
                grid.Children.Add(boxLine2, 0, 3);
                Grid.SetColumnSpan(boxLine2, 2);

                // The recognizer is attached to the expand button, so in the handler sender is
                // that button. The item's detail grid travels as the parameter and is read back
                // from TappedEventArgs.Parameter.
                TapGestureRecognizer recognize = new TapGestureRecognizer {
                    NumberOfTapsRequired = 1,
                    CommandParameter = grid
                };
                recognize.Tapped += TapGestureRecognizer_Tapped;
                btnExpand.GestureRecognizers.Add(recognize);

                // Adicionamos los controles comunes al Grid Contenedor
                gridContent.Children.Add(btnExpand, 1, 0);
                gridContent.Children.Add(grid, 0, 2);
                Grid.SetColumnSpan(grid, 2);
                slyMainContent.Children.Add(gridContent);
            }
            // Runs after every item has been added, so the height reflects the full count.
            CalculateHeigthForm(drugstores.Count());
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Reads the list from the same singleton as mainViewModel. When it is null nothing is
        /// rebuilt and the old content stays. FormBuilder is only queued here, so this method hides
        /// the indicator before the build ends; FormBuilder shows and hides the indicator itself.
        /// </summary>
        private void ListDrugstore() {
            MessagesHelper.LoadActivityIndicator(true);
            var drugstores = MainViewModel.GetInstance().Drugstore.Drugstores;
            if (drugstores != null) {
                Device.BeginInvokeOnMainThread(async () => {
                    await FormBuilder(drugstores);
                });
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Height is 250 + 140 + 60 per item; for 4 items that gives 630. The fixed values X 0.5, Y
        /// 50 and W 1 are stored with it in SizeFrame.
        /// </summary>
        private void CalculateHeigthForm(int pNumberItems) {
            double posX = 0.5;
            double posY = 50;
            double w = 1;
            double h = 250 + 140 + (60 * pNumberItems);

            mainViewModel.Drugstore.SizeFrame = new Rectangle(posX, posY, w, h);
        }

        /// <summary>
        /// When a different grid is tapped, its visibility flips and the previous grid is set to
        /// the opposite state. The previous button rotates to 360, and the tapped grid and button
        /// become the tracked pair. Example: A is open and B is hidden; tapping B shows B and hides
        /// A. Tapping the tracked grid again only flips its visibility.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            Grid grid = (((TappedEventArgs)e).Parameter as Grid);
            // Al seleccionar un Item diferente al aterior, contraemos lo abierto
            if (!grid.Equals(gridLastest)) {
                grid.IsVisible = !grid.IsVisible;
                gridLastest.IsVisible = !grid.IsVisible;
                expandButtonLastest.RotateTo(360);
                expandButtonLastest = (ExpandButton)sender; //Actualizamos el btnExpand tocado
                gridLastest = grid; // Actualizamos el grid actual que abrimos
                return;
            }
            grid.IsVisible = !grid.IsVisible;
        }
        /// <summary>
        /// Same flow as the right-image click, started from the keyboard search button.
        /// </summary>
        private async void TxtSearch_SearchButtonClicked(object sender, EventArgs e) {
            MessagesHelper.LoadActivityIndicator(true);
            if (!await mainViewModel.Drugstore.SearchText(txtSearch.Text))
                txtSearch.Text = string.Empty;
            ListDrugstore();
            await System.Threading.Tasks.Task.Run(() => {
                System.Threading.Thread.Sleep(1000);
            });
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Offers the zone names in an action sheet. On "Cancelar" the ddlZone text is restored
        /// from the picker passed as the tap parameter. Otherwise the first zone with a matching
        /// name is taken, so duplicate names resolve to the first entry. Its drugstores are loaded
        /// and the list is rebuilt, and after the one-second sleep the zone is stored as the
        /// selected one.
        /// </summary>
        private async void DdlZone_FrameClicked(object sender, EventArgs e) {
            List<LocalityZoneModel> zoneList = mainViewModel.Drugstore.LocalityZones;
            // The sheet is shown before the indicator so the user can pick while nothing is
            // blocking.
            string optionMenu = await MessagesHelper.ShowActionSheet(zoneList.Select(s => s.NameZone).ToArray());
            MessagesHelper.LoadActivityIndicator(true);
            if (optionMenu.Equals("Cancelar")) {
                CustomPicker picker = (CustomPicker)((TappedEventArgs)e).Parameter;
                ddlZone.Text = picker.Text;
            } else {
                LocalityZoneModel zoneModel = zoneList.FirstOrDefault(f => f.NameZone.Equals(optionMenu));
                await mainViewModel.Drugstore.LoadDrugstores(zoneModel);
                ListDrugstore();
                await System.Threading.Tasks.Task.Run(() => {
                    System.Threading.Thread.Sleep(1000);
                });
                mainViewModel.Drugstore.LocalityZonesSeleted = zoneList.FirstOrDefault(
                    f => f.NameZone.Equals(optionMenu)
                    );
            }
            MessagesHelper.LoadActivityIndicator(false);
        }

        protected override async void OnAppearing() {
            base.OnAppearing();
            // Each menu entry is shown only when its setting equals "1".
            string configView = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.VisaulizacionSiguienteModulo);
            mnuMainMenu.IsOrderVisible = configView.Equals("1");
            configView = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ConsultarParametroPorModulo);
            // When ConsultarParametroPorModulo is "1" the turns setting is read locally; otherwise
            // it is fetched from the API.
            configView = configView.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.VisualizacionModuloTurnos) :
                                                 await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.VisualizacionModuloTurnos);
            mnuMainMenu.IsTurnVisible = configView.Equals("1");
            // Rebuilds the list on every appearance, so returning to the page shows the current
            // view-model data.
            ListDrugstore();
            await System.Threading.Tasks.Task.Run(() => {
                System.Threading.Thread.Sleep(1000);
            });
        }
    }
}
