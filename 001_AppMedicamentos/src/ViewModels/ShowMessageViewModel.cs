/*
 * Shows a message screen built from a MessageModel and decides where its button leads. The
 * constructor copies every display field and the optional next page. NextPageCommand pops to the
 * root and pushes that page when one was given. Otherwise it pops to the root, sets up a fresh
 * home view model on the shared MainViewModel and initializes it.
 */
using Xamarin.Forms;
using AppMedicamentos.Models;

namespace AppMedicamentos.ViewModels
{
    using System.Runtime.CompilerServices;
    using System.Windows.Input;

    public class ShowMessageViewModel: BaseViewModel
    {
        #region Attributes

        private string imageSource;
        private string titleMessage;
        private string message;
        private string messageHighlighted;
        private string buttonText;

        #endregion

        #region Properties

        public string ImageSource
        {
            set
            {
                SetProperty(ref imageSource, value);
            }

            get
            {
                return imageSource;
            }
        }

        public string TitleMessage
        {
            set
            {
                SetProperty(ref titleMessage, value);
            }

            get
            {
                return titleMessage;
            }
        }

        public string Message
        {
            set
            {
                SetProperty(ref message, value);
            }

            get
            {
                return message;
            }
        }

        public string MessageHighlighted
        {
            set
            {
                SetProperty(ref messageHighlighted, value);
            }

            get
            {
                return messageHighlighted;
            }
        }

        public string ButtonText
        {
            set
            {
                SetProperty(ref buttonText, value);
            }

            get
            {
                return buttonText;
            }
        }

        /// <summary>
        /// Plain auto-property with no SetProperty; a null value selects the home fallback in
        /// NextPage.
        /// </summary>
        public Page PageNext { get; set; }

        #endregion

        #region Commands

        public ICommand NextPageCommand
        {
            get { return new Command(NextPage); }
        }

        #endregion
        #region Methods

        public ShowMessageViewModel(MessageModel messageModel)
        {
            ImageSource = messageModel.ImageSource;
            TitleMessage = messageModel.TitleMessage;
            MessageHighlighted = messageModel.MessageHighlighted;
            Message = messageModel.Message;
            ButtonText = messageModel.ButtonText;
            PageNext = messageModel.PageNext;
        }

        private async void NextPage(object obj)
        {
            if (PageNext != null)
            {
                // Popping to the root first means PageNext is pushed directly on the root rather
                // than on top of this message page.
                await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                await MainViewModel.GetInstance().NavigationHandler.PushAsync(PageNext, true);
            }
            else
            {
                // A new HomeViewModel replaces the one on the singleton before the pop, and it is
                // initialized only after the stack is back at its root.
                MainViewModel.GetInstance().Home = new HomeViewModel();
                await MainViewModel.GetInstance().NavigationHandler.PopToRootAsync(true);
                await MainViewModel.GetInstance().Home.InitializateViewModel();
            }
        }

        #endregion
    }
}
