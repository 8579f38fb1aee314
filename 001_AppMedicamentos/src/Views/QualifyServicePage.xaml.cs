/*
 * Lets the user rate a service from 1 to 5 with a slider, snapping it to whole steps and mirroring
 * the chosen step into a label and the shared view model's QualifyService.Qualify. The constructor
 * seeds the slider from the stored rating, and each value change then rounds, relabels and writes
 * back.
 */
using System;
using AppMedicamentos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMedicamentos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QualifyServicePage : ContentPage
    {
        double StepValue;
        MainViewModel mainViewModel;

        public QualifyServicePage()
        {
            InitializeComponent();

            mainViewModel = MainViewModel.GetInstance();
            StepValue = 1;

            // The bounds are set before Value so that the stored rating isn't clamped to the
            // slider's default range.
            sldQualifier.Minimum = 1;
            sldQualifier.Maximum = 5;
            sldQualifier.Value = mainViewModel.QualifyService.Qualify;
        }

        void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Snaps to the nearest multiple of StepValue; with StepValue 1, 3.6 becomes 4, and
            // Math.Round's default to-even rounding turns 2.5 into 2.
            var newStep = Math.Round(e.NewValue / StepValue);
            sldQualifier.Value = newStep * StepValue;
            mainViewModel.QualifyService.Qualify = 1;
            // Casting to int is exact after snapping; a value matching no case leaves the label
            // unchanged and Qualify at 1.
            switch ((int)sldQualifier.Value)
            {
                case 1:
                    lblQualifyValueString.Text = "No me gustó";
                    mainViewModel.QualifyService.Qualify = 1;
                    break;
                case 2:
                    lblQualifyValueString.Text = "Poco";
                    mainViewModel.QualifyService.Qualify = 2;
                    break;
                case 3:
                    lblQualifyValueString.Text = "Normal";
                    mainViewModel.QualifyService.Qualify = 3;
                    break;
                case 4:
                    lblQualifyValueString.Text = "Me gustó";
                    mainViewModel.QualifyService.Qualify = 4;
                    break;
                case 5:
                    lblQualifyValueString.Text = "Me encantó";
                    mainViewModel.QualifyService.Qualify = 5;
                    break;
            }
        }
    }
}
