using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Orders/OrderStatusDetailPage.xaml")]
    public partial class OrderStatusDetailPage : ContentPage
    {

        #region CONSTRUCTORS

        public OrderStatusDetailPage()
        {
            InitializeComponent();
        }

        #endregion

        #region TEMPLATES

        private DataTemplate FileItemTemplate
        {
            get
            {
                return new DataTemplate(() =>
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
                        TextColor = GetBlueDarkColor()
                    };
                    fileNameLabel.SetBinding(Label.TextProperty, "FileName");

                    var frame = CreateItemFrame();
                    frame.GestureRecognizers.Add(tapGesture);
                    frame.Content = fileNameLabel;

                    var cell = new ViewCell { View = frame };
                    cell.ContextActions.Add(watchMenuItem);
                    return cell;
                });
            }
        }

        private DataTemplate ElectronicFormulaItemTemplate
        {
            get
            {
                return new DataTemplate(() =>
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
                        TextColor = GetBlueDarkColor(),
                        FormattedText = formattedText
                    };

                    var frame = CreateItemFrame();
                    frame.GestureRecognizers.Add(tapGesture);
                    frame.Content = formulaLabel;

                    return new ViewCell { View = frame };
                });
            }
        }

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
