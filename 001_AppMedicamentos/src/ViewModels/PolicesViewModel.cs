/*
 * Loads a policy page's title and up to seven paragraphs from the content service, picking message
 * names from the policy enum value given to the constructor. The constructor starts LoadPage
 * without awaiting it, so TitlePage and the paragraph properties begin as null and are filled in
 * when the service calls return. LoadPage shows the activity indicator, fetches the title and then
 * the body, and turns any exception from either into a generic alert before hiding the indicator.
 * BackButtonCommand pops the current page from the main page's navigation stack.
 */
using AppMedicamentos.Interface;
using AppMedicamentos.Services;
using Xamarin.Forms;
using AppMedicamentos.Soporte.Framework.Enumerators;
using AppMedicamentos.Helpers;

namespace AppMedicamentos.ViewModels
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using AppMedicamentos.Models;
    using AppMedicamentos.Soporte.Framework.Constants;

    public class PolicesViewModel: BaseViewModel
    {
        #region Services
        /// <summary>
        /// Created per instance; every title and paragraph lookup in this class goes through it by
        /// message name.
        /// </summary>
        readonly IApiContentManagerService contentService = new ApiContentManagerService();
        #endregion

        #region Attributes

        private string titlePage;
        private string body;
        /// <summary>
        /// Seven paragraph slots: terms and conditions fill five, habeas data fills seven, and
        /// GetBody sets any unused slot to an empty string.
        /// </summary>
        private string paragraph1;
        private string paragraph2;
        private string paragraph3;
        private string paragraph4;
        private string paragraph5;
        private string paragraph6;
        private string paragraph7;

        #endregion

        #region Properties

        public string TitlePage
        {
            set
            {
                SetProperty(ref titlePage, value);
            }

            get
            {
                return titlePage;
            }
        }

        public string Body
        {
            set
            {
                SetProperty(ref body, value);
            }

            get
            {
                return this.body;
            }
        }

        public string Paragraph1
        {
            set
            {
                SetProperty(ref paragraph1, value);
            }

            get
            {
                return this.paragraph1;
            }
        }

        public string Paragraph2
        {
            set
            {
                SetProperty(ref paragraph2, value);
            }

            get
            {
                return this.paragraph2;
            }
        }

        public string Paragraph3
        {
            set
            {
                SetProperty(ref paragraph3, value);
            }

            get
            {
                return this.paragraph3;
            }
        }

        public string Paragraph4
        {
            set
            {
                SetProperty(ref paragraph4, value);
            }

            get
            {
                return this.paragraph4;
            }
        }

        public string Paragraph5
        {
            set
            {
                SetProperty(ref paragraph5, value);
            }

            get
            {
                return this.paragraph5;
            }
        }

        public string Paragraph6
        {
            set
            {
                SetProperty(ref paragraph6, value);
            }

            get
            {
                return this.paragraph6;
            }
        }

        public string Paragraph7
        {
            set
            {
                SetProperty(ref paragraph7, value);
            }

            get
            {
                return this.paragraph7;
            }
        }
        #endregion

        #region Commands

        public ICommand BackButtonCommand
        {
            // A new Command wrapping BackButton is built on every read of the property.
            get { return new Command(BackButton); }
        }

        #endregion

        #region Methods

        public PolicesViewModel(EnumPolicies polices)
        {
            // Not awaited: the constructor returns at the first await inside LoadPage, so the page
            // can appear before its content arrives.
            LoadPage(polices);
        }

        private async void LoadPage(EnumPolicies polices)
        {
            MessagesHelper.LoadActivityIndicator(true);
            // Any exception from GetTitle or GetBody, such as a failed request or a
            // NullReferenceException from reading Content on a null message, lands in the catch
            // below; the indicator is hidden in both cases because the final call runs after the
            // try/catch.
            try
            {
                // The title is awaited before the body is requested, so if the title lookup
                // throws, no paragraph is fetched and the paragraph properties stay as they were.
                TitlePage = await GetTitle(polices);
                await GetBody(polices);
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("¡UPS! Lo sentimos se ha presentado un error", "Lo solucionaremos en breve, por favor inténtalo más tarde", "Aceptar");
            }

            MessagesHelper.LoadActivityIndicator(false);
        }

        /// <summary>
        /// Maps the policy to its title message name and returns that message's Content. A value
        /// other than the two handled cases leaves the name empty, and it is still sent to the
        /// service.
        /// </summary>
        private async Task<string> GetTitle(EnumPolicies polices)
        {
            var messageName = string.Empty;

            switch (polices)
            {
                case EnumPolicies.TerminosCondiciones:
                    messageName = "TITULO_TERMINOS";
                    break;
                case EnumPolicies.HabeasData:
                    messageName = "TITULO_HABEAS";
                    break;
                default:
                    break;
            }

            var message = await contentService.GetMessageByName(messageName);
            return message.Content;
        }

        /// <summary>
        /// Fetches the paragraphs one awaited request at a time into locals and assigns the
        /// properties only at the end, so a failure partway leaves every paragraph property
        /// unchanged. Returns true on completion, and LoadPage does not read the result.
        /// </summary>
        private async Task<bool> GetBody(EnumPolicies polices)
        {
            var pathParagraph1 = string.Empty;
            var pathParagraph2 = string.Empty;
            var pathParagraph3 = string.Empty;
            var pathParagraph4 = string.Empty;
            var pathParagraph5 = string.Empty;
            var pathParagraph6 = string.Empty;
            var pathParagraph7 = string.Empty;
            // This instance is replaced by the first lookup in either case; if no case matches, it
            // is never read.
            MessageCMSModel message = new MessageCMSModel();

            switch (polices)
            {
                case EnumPolicies.TerminosCondiciones:
                    message = await contentService.GetMessageByName("TERMINOS_PARRAFO1");
                    pathParagraph1 = message.Content;
                    message = await contentService.GetMessageByName("TERMINOS_PARRAFO2");
                    pathParagraph2 = message.Content;
                    message = await contentService.GetMessageByName("TERMINOS_PARRAFO3");
                    pathParagraph3 = message.Content;
                    message = await contentService.GetMessageByName("TERMINOS_PARRAFO4");
                    pathParagraph4 = message.Content;
                    message = await contentService.GetMessageByName("TERMINOS_PARRAFO5");
                    pathParagraph5 = message.Content;
                    break;
                case EnumPolicies.HabeasData:
                    message = await contentService.GetMessageByName("HABEAS_PARRAFO1");
                    pathParagraph1 = message.Content;
                    message = await contentService.GetMessageByName("HABEAS_PARRAFO2");
                    pathParagraph2 = message.Content;
                    message = await contentService.GetMessageByName("HABEAS_PARRAFO3");
                    pathParagraph3 = message.Content;
                    message = await contentService.GetMessageByName("HABEAS_PARRAFO4");
                    pathParagraph4 = message.Content;
                    message = await contentService.GetMessageByName("HABEAS_PARRAFO5");
                    pathParagraph5 = message.Content;
                    message = await contentService.GetMessageByName("HABEAS_PARRAFO6");
                    pathParagraph6 = message.Content;
                    message = await contentService.GetMessageByName("HABEAS_PARRAFO7");
                    pathParagraph7 = message.Content;
                    break;
            }

            // All seven are assigned every time, so slots the chosen policy does not use are
            // cleared; for terms and conditions, Paragraph6 and Paragraph7 become empty strings.
            Paragraph1 = pathParagraph1;
            Paragraph2 = pathParagraph2;
            Paragraph3 = pathParagraph3;
            Paragraph4 = pathParagraph4;
            Paragraph5 = pathParagraph5;
            Paragraph6 = pathParagraph6;
            Paragraph7 = pathParagraph7;
            return true;
        }

        private void BackButton(object obj)
        {
            // PopAsync is not awaited, so the command returns at once while the animated pop runs.
            Application.Current.MainPage.Navigation.PopAsync(true);
        }

        #endregion

    }
}
