/*
 * Page that marks the formula entry active in its main menu and, each time it appears, shows or
 * hides the order and turn entries according to configuration values read through MainViewModel.
 */
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Turns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TurnConfirmCreatePage : ContentPage
	{
		#region Objeto Public View Model
		private MainViewModel mainViewModel;
		#endregion

		public TurnConfirmCreatePage()
		{
			InitializeComponent();
			mainViewModel = MainViewModel.GetInstance();
			mnuMainMenu.SelectIconActive(EnumPages.FormulaPage);
		}

		#region Metodos Sobreescritos
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// The order entry shows only when EntGesPedidos is exactly the string "1".
			mnuMainMenu.IsOrderVisible = (mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.EntGesPedidos).Equals("1"));
			// When LoadTurnsFromRestApi is not "1", ActivarTurnos is awaited through
			// GetValueByKeyFromApi; otherwise the value from GetValueByKey decides.
			mnuMainMenu.IsTurnVisible =
                 !(mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.LoadTurnsFromRestApi).Equals("1")) ?
				(await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.ActivarTurnos)).Equals("1") :
				(mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ActivarTurnos).Equals("1"));
		}
		#endregion
    }
}
