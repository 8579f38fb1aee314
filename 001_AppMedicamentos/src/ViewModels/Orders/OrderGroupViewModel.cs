/*
 * Extends an order group with what its tile needs: an order count, an image name derived from the
 * group name, and a tap command that opens the list of that group's orders. The tap navigates only
 * when the group is found among the MainViewModel.OrderStatus groups and has at least one order.
 */
using AppMedicamentos.Models.Orders;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using AppMedicamentos.Helpers;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Views.Orders;

namespace AppMedicamentos.ViewModels.Orders
{
    public class OrderGroupViewModel:OrderGroup
    {
        public ICommand TapItemOrderCommand { get { return new Command(TapItemOrder); } }

        public int TotalOrders
        {
            get
            {
                // A null Orders collection counts as 0, which also keeps TapItemOrder from opening
                // the group.
                if (Orders==null) return 0;

                return Orders.Count();
            }
        }

        public string ImagePath
        {
            get {

                // Exact, case-sensitive match: "Entregado" maps to Delivered, "Cancelado" to
                // Canceled, and any other name, including null, to InProcess.
                switch (Group)
                {
                    case "Entregado":
                        return "Delivered";

                    case "Cancelado":
                        return "Canceled";

                    default:

                        return "InProcess";
                }
            }
        }

        async void TapItemOrder(object groupName)
        {
            // The parameter is compared with each group's name through Equals, so it must be the
            // name string itself; otherwise no group matches and nothing happens.
            var group = MainViewModel.GetInstance().OrderStatus.OrderGroupViewModels.FirstOrDefault(f => f.Group.Equals(groupName));

            if (group!=null && group.TotalOrders>0)
            {
                MainViewModel.GetInstance().OrderStatusList = new OrderStatusListViewModel(groupName.ToString());
                await MainViewModel.GetInstance().NavigationHandler.PushAsync(new OrderStatusListPage());
            }
        }
    }
}
