/*
 * Exposes the orders of one named status group to a list page, taking them from the group with a
 * matching name in the shared MainViewModel's OrderStatus. OrderList refers to that group's own
 * list rather than a copy. The name must exist there: FirstOrDefault returns null for an unknown
 * name and reading Orders from it then throws.
 */
namespace AppMedicamentos.ViewModels.Orders
{
    using AppMedicamentos.Models.Orders;
    using AppMedicamentos.Views.Orders;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;

    public class OrderStatusListViewModel : BaseViewModel
    {
        private MainViewModel mainViewModel;

        private List<OrderStatusItemViewModel> orderList;

        public readonly string GroupName;

        public List<OrderStatusItemViewModel> OrderList
        {
            get { return orderList; }
            set { SetProperty(ref orderList, value); }
        }

        public OrderStatusListViewModel(string groupName)
        {
            this.mainViewModel = MainViewModel.GetInstance();
            var group = this.mainViewModel.OrderStatus.OrderGroupViewModels.FirstOrDefault(f => f.Group.Equals(groupName));
            this.OrderList = group.Orders;
            this.GroupName = groupName;
        }
    }
}
