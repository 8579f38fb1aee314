/*
 * Builds in code an order-detail page whose controls bind through the "Main" path of the
 * application's Locator resource to the shared view model's OrderStatusDetail object. The
 * constructor builds the control tree, marks the menu's active page and takes the title from the
 * view model. Each time the page appears, OnAppearing reads configuration parameters to show or
 * hide the menu's order and turn entries. Static factory methods build the repeated captions,
 * values, separators, "Ver más" buttons and attachment lists, and two nested template classes
 * build the cells for those lists.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderStatusDetailPage : ContentPage
    {
        private Label lblComments;
        private Label lblCommentsOrder;
        private ToolbarButton mnuMainMenu;
        MainViewModel mainViewModel;

        public OrderStatusDetailPage()
        {
            // This call must come first because it creates mnuMainMenu, which the next lines use.
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(EnumPages.OrderStatusDetail);
            // This replaces the fixed "Lista de pedidos" title that InitializeComponent sets.
            Title = mainViewModel.OrderStatusDetail.Title;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            //Visibility MenuOrder
            var MenuOrder = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MenuOrder);
            mnuMainMenu.IsOrderVisible = MenuOrder.Equals("1") ? true : false;

            //Visibility boton adquirir turno
            var ParamActiveTemporal = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ParamActiveTemporal);
            // If ParamActiveTemporal is "1", the locally held MenuTurn value is used; otherwise
            // MenuTurn is awaited from the API, so the turn entry may update after the page is
            // already shown.
            var activeTurns = ParamActiveTemporal.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.MenuTurn) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.MenuTurn);
            mnuMainMenu.IsTurnVisible = activeTurns.Equals("1") ? true : false;
        }

        /// <summary>
        /// Everything under stlMain binds against OrderStatusDetail. In the detail grid, rows 3 and
        /// 4 each hold two controls: the address pair bound to IsWithOutDrugstore and the drugstore
        /// pair bound to IsFromDrugstore. Row 19 holds both attachment lists. The white frame sits
        /// 50 units down, over the 150-unit header box, and the buttons are placed at a fixed 960.
        /// </summary>
        private void InitializeComponent()
        {
            var blueDarkColor = (Color)Application.Current.Resources["BlueDarkColor"];
            var frameButtonStyle = (Style)Application.Current.Resources["FrameButton"];

            //Establecemos el enlace de datos para que la vista pueda usar las propiedades y eventos del viewmodel en .XAML
            this.SetBinding(BindingContextProperty, new Binding("Main", source: Application.Current.Resources["Locator"]));

            //Titulo
            Title = "Lista de pedidos";

            //Texto del botón de regreso
            NavigationPage.SetBackButtonTitle(this, "Atrás");

            var stlMain = new StackLayout();

            //Establecemos el enlace de datos para que la vista pueda usar las propiedades y eventos del viewmodel en .XAML
            stlMain.SetBinding(BindingContextProperty, new Binding("OrderStatusDetail"));

            var absMain = new AbsoluteLayout
            {
                Padding = new Thickness(0, 0, 0, 5),
                BackgroundColor = Color.Transparent
            };

            var bxvHeader = new BoxView { BackgroundColor = blueDarkColor };
            AbsoluteLayout.SetLayoutBounds(bxvHeader, new Rectangle(0, 0, 1, 150));
            AbsoluteLayout.SetLayoutFlags(bxvHeader, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            absMain.Children.Add(bxvHeader);

            var frmDetail = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 10,
                Padding = new Thickness(0),
                HasShadow = true,
                BorderColor = Color.White,
                Margin = new Thickness(15, 0, 15, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };
            AbsoluteLayout.SetLayoutBounds(frmDetail, new Rectangle(0.5, 50, 1, 900));
            AbsoluteLayout.SetLayoutFlags(frmDetail, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

            //Encabezado del pedido
            var grdOrder = new Grid { Margin = new Thickness(10, 40, 10, 2) };
            for (var i = 0; i < 7; i++)
            {
                grdOrder.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var lblOrderNumber = new Label
            {
                TextColor = blueDarkColor,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            var spnOrderId = new Span();
            spnOrderId.SetBinding(Span.TextProperty, new Binding("OrderId", BindingMode.OneWay));
            var fmtOrderNumber = new FormattedString();
            fmtOrderNumber.Spans.Add(new Span { Text = "Pedido #" });
            fmtOrderNumber.Spans.Add(spnOrderId);
            lblOrderNumber.FormattedText = fmtOrderNumber;
            grdOrder.Children.Add(lblOrderNumber, 0, 0);

            var lblCreationDate = CreateCaptionLabel(null);
            lblCreationDate.SetBinding(Label.TextProperty, new Binding("CreationDate", BindingMode.OneWay));
            grdOrder.Children.Add(lblCreationDate, 0, 1);

            var lblStatus = CreateCaptionLabel(null);
            lblStatus.SetBinding(Label.TextProperty, new Binding("Status", BindingMode.OneWay));
            grdOrder.Children.Add(lblStatus, 0, 2);

            var bxvOrderLine = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 2,
                Color = blueDarkColor
            };
            grdOrder.Children.Add(bxvOrderLine, 0, 3);

            var lblDetailTitle = new Label
            {
                TextColor = blueDarkColor,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                Text = "Detalle de tu pedido"
            };
            grdOrder.Children.Add(lblDetailTitle, 0, 4);

            //Detalle del pedido
            var grdDetail = new Grid { Margin = new Thickness(5, 5, 5, 0) };
            for (var i = 0; i < 20; i++)
            {
                grdDetail.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            grdDetail.Children.Add(CreateCaptionLabel("Ciudad"), 0, 0);
            grdDetail.Children.Add(CreateValueLabel("City", blueDarkColor), 0, 1);
            grdDetail.Children.Add(CreateSeparator(), 0, 2);

            var lblAddressNameCaption = CreateCaptionLabel("Domicilio");
            lblAddressNameCaption.SetBinding(IsVisibleProperty, new Binding("IsWithOutDrugstore", BindingMode.OneWay));
            grdDetail.Children.Add(lblAddressNameCaption, 0, 3);

            var lblAddressName = CreateValueLabel("AddressName", blueDarkColor);
            lblAddressName.SetBinding(IsVisibleProperty, new Binding("IsWithOutDrugstore", BindingMode.OneWay));
            grdDetail.Children.Add(lblAddressName, 0, 4);

            var lblPharmacyCaption = CreateCaptionLabel("Droguería");
            lblPharmacyCaption.SetBinding(IsVisibleProperty, new Binding("IsFromDrugstore", BindingMode.OneWay));
            grdDetail.Children.Add(lblPharmacyCaption, 0, 3);

            var lblPharmacy = CreateValueLabel("Pharmacy", blueDarkColor);
            lblPharmacy.SetBinding(IsVisibleProperty, new Binding("IsFromDrugstore", BindingMode.OneWay));
            grdDetail.Children.Add(lblPharmacy, 0, 4);

            grdDetail.Children.Add(CreateSeparator(), 0, 5);
            grdDetail.Children.Add(CreateCaptionLabel("Dirección"), 0, 6);
            grdDetail.Children.Add(CreateValueLabel("Address", blueDarkColor), 0, 7);
            grdDetail.Children.Add(CreateSeparator(), 0, 8);
            grdDetail.Children.Add(CreateCaptionLabel("Comentarios"), 0, 9);

            //Comentarios con opción de ver más
            var stlComments = new StackLayout { Orientation = StackOrientation.Vertical };
            lblComments = CreateValueLabel("Comments", blueDarkColor);
            lblComments.HeightRequest = 30;
            stlComments.Children.Add(lblComments);
            stlComments.Children.Add(CreateSeeMoreButton("HasMoreLengthComments", lblComments));
            grdDetail.Children.Add(stlComments, 0, 10);

            grdDetail.Children.Add(CreateSeparator(), 0, 11);
            grdDetail.Children.Add(CreateCaptionLabel("Fecha de entrega"), 0, 12);
            grdDetail.Children.Add(CreateValueLabel("DeliveryDate", blueDarkColor), 0, 13);
            grdDetail.Children.Add(CreateValueLabel("TimeZone", blueDarkColor), 0, 14);
            grdDetail.Children.Add(CreateSeparator(), 0, 15);

            var lblCommentsOrderCaption = CreateCaptionLabel("Observaciones del pedido");
            lblCommentsOrderCaption.SetBinding(IsVisibleProperty, new Binding("IsCancelOrder", BindingMode.OneWay));
            grdDetail.Children.Add(lblCommentsOrderCaption, 0, 16);

            //Observaciones del pedido con opción de ver más
            var stlCommentsOrder = new StackLayout { Orientation = StackOrientation.Vertical };
            stlCommentsOrder.SetBinding(IsVisibleProperty, new Binding("IsCancelOrder", BindingMode.OneWay));
            lblCommentsOrder = CreateValueLabel("CommentsOrder", blueDarkColor);
            lblCommentsOrder.HeightRequest = 30;
            stlCommentsOrder.Children.Add(lblCommentsOrder);
            stlCommentsOrder.Children.Add(CreateSeeMoreButton("HasMoreLengthCommentsOrder", lblCommentsOrder));
            grdDetail.Children.Add(stlCommentsOrder, 0, 17);

            var bxvCommentsOrderLine = CreateSeparator();
            bxvCommentsOrderLine.SetBinding(IsVisibleProperty, new Binding("IsCancelOrder", BindingMode.OneWay));
            grdDetail.Children.Add(bxvCommentsOrderLine, 0, 18);

            //Imágenes y fórmulas electrónicas adjuntas
            var picturesTemplate = new DataTemplate(new PicturesTemplate { root = this }.LoadDataTemplate);
            grdDetail.Children.Add(CreateAttachmentsList("IsWithImages", "PicturesPaths", picturesTemplate), 0, 19);

            var electronicFormulasTemplate = new DataTemplate(new ElectronicFormulasTemplate { root = this }.LoadDataTemplate);
            grdDetail.Children.Add(CreateAttachmentsList("IsWithElectronicFormula", "ElectronicFormulas", electronicFormulasTemplate), 0, 19);

            grdOrder.Children.Add(grdDetail, 0, 5);
            frmDetail.Content = grdOrder;
            absMain.Children.Add(frmDetail);

            //Icono del estado del pedido
            var btnIcon = new Button
            {
                InputTransparent = true,
                BackgroundColor = Color.Transparent,
                WidthRequest = 100,
                HeightRequest = 100,
                BorderRadius = 50
            };
            btnIcon.SetBinding(Button.ImageProperty, new Binding("IconPath", BindingMode.OneWay));
            AbsoluteLayout.SetLayoutBounds(btnIcon, new Rectangle(0.5, 0, 100, 100));
            AbsoluteLayout.SetLayoutFlags(btnIcon, AbsoluteLayoutFlags.XProportional);
            absMain.Children.Add(btnIcon);

            //Botones de cancelar y seguimiento
            var grdButtons = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(grdButtons, new Rectangle(0.5, 960, 280, 60));
            AbsoluteLayout.SetLayoutFlags(grdButtons, AbsoluteLayoutFlags.XProportional);
            grdButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grdButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grdButtons.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var frmCancel = new Frame
            {
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Style = frameButtonStyle
            };
            frmCancel.SetBinding(IsVisibleProperty, new Binding("CanCancelOrder", BindingMode.TwoWay));
            var btnCancel = new Button
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button)),
                Text = "Cancelar",
                VerticalOptions = LayoutOptions.Center
            };
            btnCancel.SetBinding(Button.CommandProperty, new Binding("CancelOrderCommand"));
            frmCancel.Content = btnCancel;
            grdButtons.Children.Add(frmCancel, 0, 0);

            var frmTracking = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 80,
                Style = frameButtonStyle
            };
            frmTracking.SetBinding(IsVisibleProperty, new Binding("IsAtWay", BindingMode.TwoWay));
            var btnTracking = new Button
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button)),
                Text = "Seguimiento",
                VerticalOptions = LayoutOptions.Center
            };
            btnTracking.SetBinding(Button.CommandProperty, new Binding("OpenMapCommand"));
            frmTracking.Content = btnTracking;
            grdButtons.Children.Add(frmTracking, 1, 0);

            absMain.Children.Add(grdButtons);

            stlMain.Children.Add(new ScrollView { Content = absMain });

            //Menu reutilizable
            mnuMainMenu = new ToolbarButton();
            mnuMainMenu.HorizontalOptions = LayoutOptions.FillAndExpand;
            mnuMainMenu.VerticalOptions = LayoutOptions.EndAndExpand;
            stlMain.Children.Add(mnuMainMenu);

            Content = stlMain;
        }

        /// <summary>
        /// A null text is passed when the caller binds Text itself afterwards.
        /// </summary>
        private static Label CreateCaptionLabel(string text)
        {
            return new Label
            {
                Text = text,
                TextColor = Color.FromHex("#666666"),
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
        }

        /// <summary>
        /// The path is resolved against the BindingContext the label inherits, which is
        /// OrderStatusDetail for every caller here.
        /// </summary>
        private static Label CreateValueLabel(string path, Color textColor)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = textColor,
                Opacity = 0.87
            };
            label.SetBinding(Label.TextProperty, new Binding(path, BindingMode.OneWay));
            return label;
        }

        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 2,
                Color = Color.Black,
                Opacity = 0.1
            };
        }

        /// <summary>
        /// CommandParameter is the label itself, so the view model's SeeMoreComments command
        /// receives the label whose height was fixed at 30.
        /// </summary>
        private static Button CreateSeeMoreButton(string visiblePath, Label target)
        {
            var button = new Button
            {
                BackgroundColor = Color.Transparent,
                Text = "Ver más",
                CommandParameter = target
            };
            button.SetBinding(IsVisibleProperty, new Binding(visiblePath, BindingMode.OneWay));
            button.SetBinding(Button.CommandProperty, new Binding("SeeMoreComments"));
            return button;
        }

        /// <summary>
        /// The list height is fixed at 210 whatever the item count. Visibility is bound TwoWay and
        /// the items are bound OneWay.
        /// </summary>
        private static CustomListView CreateAttachmentsList(string visiblePath, string itemsPath, DataTemplate itemTemplate)
        {
            var list = new CustomListView
            {
                HasUnevenRows = true,
                Margin = new Thickness(0),
                HeightRequest = 210,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None,
                BackgroundColor = Color.Transparent,
                ItemTemplate = itemTemplate
            };
            list.SetBinding(IsVisibleProperty, new Binding(visiblePath, BindingMode.TwoWay));
            list.SetBinding(ListView.ItemsSourceProperty, new Binding(itemsPath, BindingMode.OneWay));
            return list;
        }

        #region TEMPLATES

        /// <summary>
        /// Its cells inherit a picture item as their BindingContext, so WatchFileCommand is looked
        /// up on that item and receives the item itself through the "." path. A tap and the "Ver"
        /// context action both fire that command.
        /// </summary>
        private class PicturesTemplate
        {
            public OrderStatusDetailPage root;

            public object LoadDataTemplate()
            {
                var watchMenuItem = new MenuItem { Text = "Ver" };
                watchMenuItem.SetBinding(MenuItem.CommandProperty, "WatchFileCommand");
                watchMenuItem.SetBinding(MenuItem.CommandParameterProperty, ".");

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "WatchFileCommand");
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var fileNameLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    TextColor = root.GetBlueDarkColor()
                };
                fileNameLabel.SetBinding(Label.TextProperty, "FileName");

                var frame = CreateItemFrame();
                frame.GestureRecognizers.Add(tapGesture);
                frame.Content = fileNameLabel;

                var cell = new ViewCell { View = frame };
                cell.ContextActions.Add(watchMenuItem);
                return cell;
            }
        }

        /// <summary>
        /// Builds cells labelled "Fórmula #" plus the item's Number. A tap sends the item to
        /// WatchElectronicFormulaCommand.
        /// </summary>
        private class ElectronicFormulasTemplate
        {
            public OrderStatusDetailPage root;

            public object LoadDataTemplate()
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "WatchElectronicFormulaCommand");
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var numberSpan = new Span();
                numberSpan.SetBinding(Span.TextProperty, new Binding("Number", BindingMode.OneWay));

                var formattedText = new FormattedString();
                formattedText.Spans.Add(new Span { Text = "Fórmula #" });
                formattedText.Spans.Add(numberSpan);

                var formulaLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    TextColor = root.GetBlueDarkColor(),
                    FormattedText = formattedText
                };

                var frame = CreateItemFrame();
                frame.GestureRecognizers.Add(tapGesture);
                frame.Content = formulaLabel;

                return new ViewCell { View = frame };
            }
        }

        /// <summary>
        /// Both templates share this rounded grey frame as the tappable container for each cell.
        /// </summary>
        private static Frame CreateItemFrame()
        {
            return new Frame
            {
                BackgroundColor = Color.FromRgb(219, 219, 219),
                CornerRadius = 20f,
                HasShadow = true,
                Margin = new Thickness(5)
            };
        }

        /// <summary>
        /// Looks up BlueDarkColor in the page's own resources first and falls back to the
        /// application-wide dictionary, which InitializeComponent also reads.
        /// </summary>
        private Color GetBlueDarkColor()
        {
            object value;
            if (Resources != null && Resources.TryGetValue("BlueDarkColor", out value))
            {
                return (Color)value;
            }

            return (Color)Application.Current.Resources["BlueDarkColor"];
        }

        #endregion
    }
}
