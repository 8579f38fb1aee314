/*
 * Gives each office in a turn list a command that builds the turn confirmation view model for that
 * office and opens its page through the shared navigation handler.
 */
using System;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class OfficeItemTurnViewModel : Models.OfficeItemTurnModel
    {
        #region Commands

        public System.Windows.Input.ICommand GetItemCommand
        {
            get
            {
                return new Command<object>(GetItem);
            }
        }

        /// <summary>
        /// A null or differently typed parameter leaves office null, which is still passed to
        /// TurnConfirmCreateViewModel.
        /// </summary>
        private async void GetItem(object obj)
        {
            OfficeItemTurnViewModel office = null;
            if (obj != null)
            {
                office = obj as OfficeItemTurnViewModel;
            }
            MainViewModel.GetInstance().TurnConfirmCreate = new TurnConfirmCreateViewModel(office);
            await MainViewModel.GetInstance().NavigationHandler.PushAsync(new Views.Turns.TurnConfirmCreatePage());
        }

        #endregion Commands
    }
}
