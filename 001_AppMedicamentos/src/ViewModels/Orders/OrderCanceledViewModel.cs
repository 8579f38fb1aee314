/*
 * Shows a title passed to the constructor. Its back command re-initializes the existing Home view
 * model on MainViewModel and then closes the current modal page, with the activity indicator shown
 * in between.
 */
using AppMedicamentos.Helpers;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Orders
{
    public class OrderCanceledViewModel : BaseViewModel
    {
        private string pageTitle;

        public string PageTitle
        {
            get { return pageTitle; }
            set { SetProperty(ref pageTitle, value); }
        }

        public ICommand BackToMainPageCommand
        { get { return new Command(BackToMainPage); } }

        public OrderCanceledViewModel(string pTitle)
        {
            PageTitle = pTitle;
        }

        private async void BackToMainPage(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);

            await MainViewModel.GetInstance().Home.InitializateViewModel();
            await MainViewModel.GetInstance().NavigationHandler.PopModalAsync();

            MessagesHelper.LoadActivityIndicator(false);
        }

    }
}
