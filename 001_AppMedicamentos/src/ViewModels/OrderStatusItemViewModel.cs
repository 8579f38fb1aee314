using AppMedicamentos.Models;
using AppMedicamentos.ViewModels.Orders;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class OrderStatusItemViewModel : OrderStatusItemModel
    {
        /// <summary>
        /// path de la imagen
        /// </summary>
        private string imagePath;

        public string ImagePath
        {
            get
            {
                // The icon depends only on Pharmacy: no pharmacy shows the motorcycle icon,
                // otherwise the drugstore icon.
                return Pharmacy == null
                    ? "icon_motorcycle"
                    : "icon_drugstore";
            }
        }

        /// <summary>
        /// Esto es lo que se envia cuando se presiona el boton
        /// </summary>
        public ICommand GetDetailOrderCommand => new Command(GetDetailOrder);

        /// <summary>
        /// Metodo del comando get detail order
        /// </summary>
        /// <param name="orderId">Identificador del item por el que entrar</param>
        private async void GetDetailOrder(object orderId)
        {
            // The detail view model is replaced and initialized before the page is pushed, so
            // navigation waits for initialization to finish.
            MainViewModel.GetInstance().OrderStatusDetail = new OrderStatusDetailViewModel();
            // The command parameter must not be null, since ToString is called on it.
            await MainViewModel.GetInstance().OrderStatusDetail.InitializeViewModel(orderId.ToString());
            await MainViewModel.GetInstance().NavigationHandler.PushAsync(new Views.Orders.OrderStatusDetailPage(), true);
        }
    }
}
