/*
 * Holds the bindable state of an order step built around an image and a list of orders.
 * SourceImage and Orders go through SetProperty, so views are notified when they are replaced.
 * OrdersList and OrderGrouped are plain auto-properties whose reassignment raises no notification,
 * though changes inside the collections still notify. The two commands are built afresh on every
 * read and route to CaptureImagenCamare and SelectOrder, which receive the binding's command
 * parameter.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Models;
using AppMedicamentos.Soporte.Framework.Helpers;
using AppMedicamentos.Views.Orders;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class OrderMake3ViewModel : BaseViewModel
    {
        #region Properties
        private string sourceImage;
        public string SourceImage
        {
            get { return sourceImage; }
            set
            {
                SetProperty(ref sourceImage, value);
            }
        }

        private ObservableCollection<OrderModel> orders;
        public ObservableCollection<OrderModel> Orders
        {
            get { return orders; }
            set { SetProperty(ref orders, (value)); }
        }

        public ObservableCollection<OrderModel> OrdersList { get; set; }

        private List<string> ImagesPathsList { get; set; }

        public ObservableCollection<Grouping<string, OrderModel>> OrderGrouped { get; set; }

        public ICommand CaptureCamareCommand
        {
            get { return new Command(CaptureImagenCamare); }
        }

        public ICommand SelectOrderCommand
        {
            get { return new Command(SelectOrder); }
        }
        #endregion

        public OrderMake3ViewModel()
        {
        }

        private async void CaptureImagenCamare(object obj)
        {
        }

        private async void SelectOrder(object obj)
        {

        }

        private async void LoadOrders()
        {
        }
    }
}
