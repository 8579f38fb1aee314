using System;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderTakePhotoPage : ContentPage
	{
        /// <summary>
        /// The MainViewModel instance from GetInstance; its Parameters drive menu visibility and
        /// its PreviewFormula is reset on each appearance.
        /// </summary>
        private MainViewModel mainViewModel;
        public OrderTakePhotoPage ()
		{
            InitializeComponent();
            this.mainViewModel = MainViewModel.GetInstance();
            // Highlights the TakePhoto entry in the page's menu.
            this.mnuMainMenu.SelectIconActive(EnumPages.TakePhoto);
        }

        /// <summary>
        /// Runs each time the page is shown, so menu visibility reflects the parameter values
        /// current at that moment.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            String isOrder= this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.IsOrder);
            // The order option shows only when the stored value is exactly "1".
            this.mnuMainMenu.IsOrderVisible = isOrder.Equals("1");

            String validateTypePharmacy = this.mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ValidateTypePharmacy);
            // When ValidateTypePharmacy is anything but "1", IsTurn is awaited from the API;
            // otherwise the stored value is read.
            String isTurn = !validateTypePharmacy.Equals("1") ? await this.mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.IsTurn) : this.mainViewModel.Parameters.GetValueByKey( EnumKeyConfigApp.IsTurn);

            this.mnuMainMenu.IsTurnVisible = isTurn.Equals("1");

            // Clears the electronic-formula flag whenever a preview formula exists on arrival.
            if (this.mainViewModel.PreviewFormula != null)
            {
                this.mainViewModel.PreviewFormula.WasElectronicFormula = false;
            }
            
        }
    }
}
