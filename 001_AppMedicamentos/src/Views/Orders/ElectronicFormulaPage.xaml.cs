/*
 * Builds the electronic formula page from the formula list held by the shared main view model,
 * adding one expandable header per formula to the main layout. The first header starts open, and
 * its list view and expand button are remembered. The click handler then uses these to collapse
 * the earlier list when a different one is opened. The frame height is derived from the formula
 * count and stored back on the view model. Each time the page appears, the menu's order and shift
 * entries are shown or hidden from configuration parameters.
 */
using System;
using System.Collections.Generic;
using AppMedicamentos.Controls;
using AppMedicamentos.Helpers;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElectronicFormulaPage : ContentPage
    {

        #region "Atributtes"
        /// <summary>
        /// The list view and expand button below are the ones currently treated as open; the click
        /// handler compares against them and replaces them.
        /// </summary>
        MainViewModel mainViewModel;
        ExpandButton expandButtonLastest;
        ListView listViewLasted;
        bool isFirstTime;
        #endregion

        #region "Constructors"

        public ElectronicFormulaPage()
        {
            InitializeComponent();
            mainViewModel = MainViewModel.GetInstance();
            mnuMainMenu.SelectIconActive(EnumPages.ElectronicFormula);
            // Must be true before the list is built, because it makes the first header start open.
            isFirstTime = true;
            ListElectronicFomulas();
        }
        #endregion

        #region "Override Methods"

        /// <summary>
        /// OnAppearing
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            string conditionActive = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.OrdersWorkedByCoordinators);
            mnuMainMenu.IsOrderVisible = conditionActive.Equals("1");
            conditionActive = mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.ConnectedApi);
            // When ConnectedApi is "1" the shift flag is read from local parameters; otherwise it
            // is awaited from the API.
            conditionActive = conditionActive.Equals("1") ? mainViewModel.Parameters.GetValueByKey(EnumKeyConfigApp.WorkShiftActive) : await mainViewModel.Parameters.GetValueByKeyFromApi(EnumKeyConfigApp.WorkShiftActive);
            mnuMainMenu.IsTurnVisible = conditionActive.Equals("1");
            mainViewModel.PreviewFormula.WasElectronicFormula = true;
        }
        #endregion


        /// <summary>
        /// ListElectronicFomulas
        /// </summary>
        private void ListElectronicFomulas()
        {
            MessagesHelper.LoadActivityIndicator(true);
            List<ElectronicFormulaModel> formulaesLst = mainViewModel.ElectronicFormula.ElectronicFormulas;
            foreach (ElectronicFormulaModel item in formulaesLst)
            {
                var headerForm = new FormulaHeaderView
                {
                    IsOpenDetail = isFirstTime,
                    DateFormula = item.Date,
                    NumerFormulaText = "Fórmula # " + item.Number,
                    NumerFormula = item.Number,
                    DetailList = item.Tratamiento
                };
                // Only the first formula reaches this branch; clearing the flag leaves every later
                // header closed.
                if (isFirstTime)
                {
                    listViewLasted = headerForm.GetListView();
                    expandButtonLastest = headerForm.GetExpandButton();
                    expandButtonLastest.RotateTo(180);
                    isFirstTime = false;
                }
                headerForm.ExpandButtonClicked += ExpandButton_Cliked;
                slyMainContent.Children.Add(headerForm);
            }
            // The height grows with the number of headers added above, so it is computed only
            // after the loop.
            CalculateHeigthForm(formulaesLst.Count);
            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// CalculateHeigthForm
        /// </summary>
        /// <param name="pNumberItems">pNumberItems</param>
        private void CalculateHeigthForm(int pNumberItems)
        {
            var xForm = 0.5;
            var yForm = 50;
            var WidthForm = 1;
            var HeigthForm = 375;
            // Example: with 3 formulas, iOS gets 375 + 90·3 = 645 and other platforms get 375 +
            // 70·3 = 585.
            if (Device.RuntimePlatform == "iOS")
            {
                HeigthForm += 90 * pNumberItems;
            }
            else
            {
                HeigthForm += 70 * pNumberItems;
            }
            MainViewModel.GetInstance().ElectronicFormula.SizeFrame = new Rectangle(xForm, yForm, WidthForm, HeigthForm);
        }

        /// <summary>
        /// ExpandButton_Cliked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Args</param>
        private void ExpandButton_Cliked(object sender, EventArgs e)
        {
            // The tap parameter is the list view of the header whose button was clicked.
            var listView = ((TappedEventArgs)e).Parameter as ListView;
            // Tapping the header that is already tracked only toggles its own list.
            if (listView.Equals(listViewLasted))
            {
                listView.IsVisible = !listView.IsVisible;
                listViewLasted = listView;
            }
            else
            {
                listView.IsVisible = !listView.IsVisible;
                if (!(listViewLasted is null) && !(expandButtonLastest is null))
                {
                    // The earlier list gets the opposite of the new list's state, so opening a new
                    // list hides the previous one, and its button is rotated back.
                    listViewLasted.IsVisible = !listView.IsVisible;
                    expandButtonLastest.RotateTo(360);
                }
                // The sender becomes the tracked button, so the next click on another header
                // collapses this one.
                expandButtonLastest = (ExpandButton)sender;
                listViewLasted = listView;
            }
        }
    }
}
