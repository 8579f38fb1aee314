/*
 * Shows tracking for one order by filling the page with a WebView, which replaces any content the
 * XAML set up.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppMedicamentos.Views.Orders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderMapPage : ContentPage
	{
		public OrderMapPage (string orderId, string transporterURL)
		{
			InitializeComponent ();

			Title = $"Seguimiento al pedido {orderId}";
			
			// A null or empty transporter URL falls back to a fixed tracking page keyed by the
			// order id.
			var webView = new WebView
			{
				Source = string.IsNullOrEmpty(transporterURL) ? $"https://tracking.example/chat_tracking/index.php?guia={orderId}" : transporterURL,                
			};
			
			Content = webView;			
		}
	}
}
