/*
 * Fills the texts of the order confirmation page from content-managed messages and handles the
 * return to the home screen. InitializateViewModel sets the order id and then uses two flags to
 * pick message names. wasElectronicFormula selects the _ELECTRONIC family of names, including the
 * title, and hasPharmacy selects the _DROGUERIA variants, giving four combinations. In each one,
 * the schedule message is a template filled with the delivery day and schedule, while the reminder
 * message is used as fetched. BackToMainPage builds a new HomeViewModel, initializes it and then
 * closes the modal page.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels.Orders
{
    public class OrderCreatedViewModel : BaseViewModel
    {
        private string titlePage;
        private string orderId;
        private string messageScheduler;
        private string messageRemenver;
        private string messageNotification;
        private MainViewModel mainViewModel;
        private readonly IApiContentManagerService contentService = new ApiContentManagerService();
        private readonly ApiService apiService;

        public string TitlePage
        {
            get { return titlePage; }
            set { SetProperty(ref titlePage, value); }
        }

        public string OrderId
        {
            get { return orderId; }
            set { SetProperty(ref orderId, value); }
        }

        public string MessageScheduler
        {
            get { return messageScheduler; }
            set { SetProperty(ref messageScheduler, value); }
        }

        public string MessageRemenver
        {
            get { return messageRemenver; }
            set { SetProperty(ref messageRemenver, value); }
        }

        public string MessageNotification
        {
            get { return messageNotification; }
            set { SetProperty(ref messageNotification, value); }
        }

        public ICommand BackToMainPageCommand
        { get { return new Command(BackToMainPage); } }

        public OrderCreatedViewModel()
        {
            _urls = new UrlMedicamentos();
            apiService = new ApiService();
            // The shared MainViewModel is captured once here and used later by BackToMainPage.
            this.mainViewModel = MainViewModel.GetInstance();
        }

        /// <summary>
        /// Inicializador del view model
        /// </summary>
        /// <returns></returns>
        public async Task InitializateViewModel(string dayToSend, string scheduler, string orderId, bool hasPharmacy,bool wasElectronicFormula)
        {
            OrderId = orderId;

            // determina si el mensaje cuando selecciona formula electronica o tomar foto
            if (wasElectronicFormula)
            {
                var titleContent = await contentService.GetMessageByName("PEDIDO_CREADO_ELECTRONIC");
                TitlePage = titleContent.Content;

                // determina si tiene dorguería (quiere decir que ya la seleccionó)
                if (hasPharmacy)
                {
                    var messageContent = await contentService.GetMessageByName("PEDIDO_CREADO_HORARIO_DROGUERIA_ELECTRONIC");
                    // dayToSend and scheduler fill placeholders {0} and {1} of the template; a
                    // template that uses a higher index makes string.Format throw a
                    // FormatException.
                    MessageScheduler = string.Format(messageContent.Content, dayToSend, scheduler);

                    // MessageScheduler already holds the formatted string, so reusing the local
                    // variable for the reminder message does not affect it.
                    messageContent = await contentService.GetMessageByName("PEDIDO_CREADO_MENSAJE_DROGUERIA_ELECTRONIC");
                    MessageRemenver = messageContent.Content;
                }
                else // si no selección droguería
                {
                    var messageContent = await contentService.GetMessageByName("PEDIDO_CREADO_HORARIO_ELECTRONIC");
                    MessageScheduler = string.Format(messageContent.Content, dayToSend, scheduler);

                    messageContent = await contentService.GetMessageByName("PEDIDO_CREADO_MENSAJE_ELECTRONIC");
                    MessageRemenver = messageContent.Content;
                }
            }
            else // determina si el mensajé es cuando selecciona droguería o tomar foto
            {
                // Same structure as the electronic branch, using the message names without the
                // _ELECTRONIC suffix.
                var createdMessage = await contentService.GetMessageByName("PEDIDO_CREADO");
                TitlePage = createdMessage.Content;


                // determina si tiene dorguería (quiere decir que ya la seleccionó)
                if (hasPharmacy)
                {
                    var messageContent = await contentService.GetMessageByName("PEDIDO_CREADO_HORARIO_DROGUERIA");
                    MessageScheduler = string.Format(messageContent.Content, dayToSend, scheduler);

                    messageContent = await contentService.GetMessageByName("PEDIDO_CREADO_MENSAJE_DROGUERIA");
                    MessageRemenver = messageContent.Content;
                }
                else // si no selección droguería
                {
                    var messageContent = await contentService.GetMessageByName("PEDIDO_CREADO_HORARIO");
                    MessageScheduler = string.Format(messageContent.Content, dayToSend, scheduler);

                    messageContent = await contentService.GetMessageByName("PEDIDO_CREADO_MENSAJE");
                    MessageRemenver = messageContent.Content;
                }
            }
        }

        /// <summary>
        /// Regreso a la página principal
        /// </summary>
        /// <param name="obj"></param>
        private async void BackToMainPage(object obj)
        {
            MessagesHelper.LoadActivityIndicator(true);

            // A new HomeViewModel replaces the previous one before it is initialized, whereas
            // OrderCanceledViewModel re-initializes the existing instance.
            this.mainViewModel.Home = new HomeViewModel();
            await this.mainViewModel.Home.InitializateViewModel();

            // The modal page is closed only after the home data has finished loading.
            await mainViewModel.NavigationHandler.PopModalAsync();

            MessagesHelper.LoadActivityIndicator(false);
        }
    }
}
