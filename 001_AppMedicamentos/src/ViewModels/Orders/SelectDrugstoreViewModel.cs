namespace AppMedicamentos.ViewModels.Orders
{
    using AppMedicamentos.Helpers;
    using AppMedicamentos.Views.Orders;
    using System;
    using System.Windows.Input;
    using Xamarin.Forms;

    /// <summary>
    /// Lets the user choose between a drugstore and home for the order being built.
    /// </summary>
    public class SelectDrugstoreViewModel : BaseViewModel
    {
        private bool hasPharmacy;

        /// <summary>
        /// Gets or sets a value indicating whether this instance has pharmacy.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has pharmacy; otherwise, <c>false</c>.
        /// </value>
        public bool HasPharmacy
        {
            get
            {
                return this.hasPharmacy;
            }

            set
            {
                this.hasPharmacy = value;
            }
        }

        /// <summary>
        /// Gets the drugstore command.
        /// </summary>
        /// <value>
        /// The drugstore command.
        /// </value>
        public ICommand DrugstoreCommand
        {
            get => new Command(Drugstore);
        }

        /// <summary>
        /// Gets the my home command.
        /// </summary>
        /// <value>
        /// The my home command.
        /// </value>
        public ICommand MyHomeCommand
        {
            get => new Command(MyHome);
        }

        public SelectDrugstoreViewModel()
        {
            this.HasPharmacy = false;
        }

        /// <summary>
        /// Opens the pharmacy.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void Drugstore(object obj)
        {
            // HasPharmacy is set before loading, so it stays true even when loading fails and the
            // alert is shown.
            this.HasPharmacy = true;
            MainViewModel.GetInstance().Drugstore = new DrugstoreViewModel();
            // Drugstores are loaded for the city chosen in OrderMake. A false result shows an
            // alert and no navigation happens.
            if (await MainViewModel.GetInstance().Drugstore.InitializeModel(MainViewModel.GetInstance().OrderMake.SelectedCity.Id))
            {
                // The activity indicator is switched on just before the push and is not switched
                // off in this class.
                MessagesHelper.LoadActivityIndicator(true);
                await MainViewModel.GetInstance().NavigationHandler.PushAsync(new DrugstorePage(), true);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }
        }

        /// <summary>
        /// Continues the order without a pharmacy.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void MyHome(object obj)
        {
            this.HasPharmacy = false;
            // A fresh OrderMake2ViewModel discards earlier choices. Its InitializeViewModel runs
            // after the push, so the page is shown before its data is loaded.
            MainViewModel.GetInstance().OrderMake2 = new OrderMake2ViewModel();
            await MainViewModel.GetInstance().NavigationHandler.PushAsync(new OrderMake2Page(), true);
            await MainViewModel.GetInstance().OrderMake2.InitializeViewModel();
        }
    }
}
