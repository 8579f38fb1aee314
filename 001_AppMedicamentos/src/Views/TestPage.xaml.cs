/*
 * Rebuilds one collapsed header per electronic formula from the shared main view model each time
 * the page appears, then writes a frame height sized to the formula count back to the view model.
 * Each header's expand event hands over its detail ListView. The handler toggles that list and
 * keeps the last tapped list and button, so opening a different list collapses the previous one.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Soporte.Framework;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class TestPage : ContentPage
  {
    private MainViewModel mainViewModel;
    /// <summary>
    /// Both stay null until the first expand tap.
    /// </summary>
    private ExpandButton expandButtonLastest = null;
    private ListView listViewLasted = null;
    public TestPage()
    {
      InitializeComponent();
           mainViewModel = MainViewModel.GetInstance();
           mnuMainMenu.SelectIconActive(EnumPages.ElectronicFormula);
    }

    private void AddItems()
    {
            var formulas = mainViewModel.TestPage.ElectronicFormulas;
            // Clearing first keeps repeated appearances from stacking duplicate headers.
            slyMainContent.Children.Clear();
            foreach(var formula in formulas)
            {
                var headerForm = new FormulaHeaderView()
                {
                    IsOpenDetail = false,
                    DateFormula = formula.FormulaDate,
                    NumerFormulaText = formula.FormulaID,
                    NumerFormula = formula.FormulaID
                };
                headerForm.ExpandButtonClicked += ExpandButton_Cliked;
                slyMainContent.Children.Add(headerForm);
            }

            CalculateHeigthForm(formulas.Count);
        }

    private void ExpandButton_Cliked(object sender, EventArgs e)
    {
      // Expects TappedEventArgs whose Parameter is the header's detail ListView.
      var listView = (e as TappedEventArgs).Parameter as ListView;
      if (!listView.Equals(listViewLasted))
      {
        // Just set the Tapped One to visible or not.
        listView.IsVisible = !listView.IsVisible;
        if (listViewLasted != null && expandButtonLastest != null)
        {
          // Collapsing the Opened one.
          listViewLasted.IsVisible = !listView.IsVisible;
          // Turns the previous button to 360 degrees over 250 ms.
          expandButtonLastest.RotateTo(360, 250);
        }
        expandButtonLastest = (ExpandButton)sender;
        listViewLasted = listView;
      }
      else
      {
        // Just set the Tapped One to visible or not.
        listView.IsVisible = !listView.IsVisible;
        listViewLasted = listView;
      }
    }

    protected async override void OnAppearing()
    {
      base.OnAppearing();
      AddItems();
    }

    private void CalculateHeigthForm(int pNumberItems)
    {
      double X = .5;
      double Y = 50;
      double Width = 1;
      double Heigth = 120; //Base para los componente padres
      // Three formulas give 120 + 3 × 70 = 330.
      Heigth += 70 * pNumberItems;
      mainViewModel.TestPage.SizeFrame = new Rectangle(X, Y, Width, Heigth);
    }
  }
}
