using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using AppMedicamentos.Helpers;

namespace AppMedicamentos.ViewModels.Turns
{
    /// <summary>
    /// Class TurnNoHasViewModel.
    /// Implements the <see cref="BaseViewModel" />
    /// </summary>
    /// <seealso cref="BaseViewModel" />
    public class TurnNoHasViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// The page title
        /// </summary>
        private string pageTitle;
        /// <summary>
        /// Gets or sets the page title.
        /// </summary>
        /// <value>The page title.</value>
        public string PageTitle { get { return pageTitle; } set { SetProperty(ref pageTitle, value); } }
        /// <summary>
        /// Gets the turn create page command.
        /// </summary>
        /// <value>The turn create page command.</value>
        public ICommand TurnCreatePageCommand
        {
            get { return new Command(TurnCreatePage); }
        }

        /// <summary>
        /// Gets the back to main page command.
        /// </summary>
        /// <value>The back to main page command.</value>
        public ICommand BackToMainPageCommand
        {
            get { return new Command(BackToMainPage); }
        }
        #endregion

        #region Variables
        /// <summary>
        /// The content service
        /// </summary>
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TurnNoHasViewModel" /> class.
        /// </summary>
        public TurnNoHasViewModel(string pPageTitle)
        {
            // The title is the CMS message text passed in by TurnViewModel.GetTurnsList.
            PageTitle = pPageTitle;
        }
        /// <summary>
        /// Backs to main page.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void BackToMainPage(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);
            // Home is refreshed before the modal closes, so the page underneath shows current
            // data.
            await MainViewModel.GetInstance().Home.InitializateViewModel();
            await MainViewModel.GetInstance().NavigationHandler.PopModalAsync(true);
            MessagesHelper.LoadActivityIndicator(false);
        }

        private async void TurnCreatePage(object obj)
        {
            try
            {
                MainViewModel.GetInstance().Home = new HomeViewModel();
                // The HomePage constructor points NavigationHandler at this new stack. It must run
                // before the push below, or TurnCreatePage would land on the old navigation.
                Application.Current.MainPage = new NavigationPage(new Views.HomePage());
                // The view model is assigned before its page is created, so the page binds to it.
                MainViewModel.GetInstance().TurnCreate = new TurnCreateViewModel();
                await MainViewModel.GetInstance().NavigationHandler.PushAsync(new Views.Turns.TurnCreatePage(), true);
            }
            catch (Exception e)
            {
                // Only a message is shown here. The root page may already have been replaced
                // before the failure.
                MessageCMSModel messageCMS = await contentService.GetMessageByName("PARAMETERS_EMPTY");
                await MessagesHelper.ShowMessage(messageCMS.Content, "¡UPS! Lo sentimos se ha presentado un error", "Aceptar");
            }
        }
            #endregion
        }
}
