/*
 * Thin wrappers that pass the app's loading overlay, action sheet, confirm and alert dialogs,
 * toasts and date picker to UserDialogs.Instance. LoadActivityIndicator works as a toggle, so a
 * call with true needs a later call with false to remove the overlay.
 */
namespace AppMedicamentos.Helpers
{
    using System;
    using System.Threading.Tasks;
    using Acr.UserDialogs;

    public static class MessagesHelper
    {

        public static void LoadActivityIndicator(bool action,string message = null)
        {
            if (action)
            {
                // A null or empty message shows the default loading text.
                message = String.IsNullOrEmpty(message) ? "Cargando..." : message;
                UserDialogs.Instance.ShowLoading(message, MaskType.Gradient);
                return;
            }

            UserDialogs.Instance.HideLoading();
        }

        public static async Task<string> ShowActionSheet(string[] items)
        {
            return await UserDialogs.Instance.ActionSheetAsync(null, string.Empty, "Cancelar", default, items);
        }

        public static async Task<bool> ConfirmMessage(string title,string message,string okText, string cancelText)
        {
            // The helper takes the title before the message, but ConfirmAsync takes the message
            // first, so the arguments are swapped here.
            return await UserDialogs.Instance.ConfirmAsync(message, title, okText, cancelText);
        }

        public static void Toast(string message)
        {
            var toastConfig = new ToastConfig(message);

            toastConfig.SetDuration(3000);

            // Throws if the application resources have no BlueDark entry, and that entry's string
            // form must be a hex colour that Color.FromHex can read.
            string ColorPrimaryDark = Xamarin.Forms.Application.Current.Resources["BlueDark"].ToString();
            toastConfig.SetBackgroundColor(Xamarin.Forms.Color.FromHex(ColorPrimaryDark));
            toastConfig.SetMessageTextColor(Xamarin.Forms.Color.White);

            toastConfig.SetPosition(ToastPosition.Bottom);

            UserDialogs.Instance.Toast(toastConfig);
        }

        public static async Task ShowMessage(string message, string title = null, string okText = null)
        {
            await UserDialogs.Instance.AlertAsync(message, title, okText);
        }

        public static async Task<DatePromptResult> ShowCalendar(string title, DateTime? seletedDate = null)
        {
            var dateConfig = new DatePromptConfig
            {
                MaximumDate = DateTime.Today,
                IsCancellable = true,
                Title = title,
                SelectedDate = seletedDate
            };

            return await UserDialogs.Instance.DatePromptAsync(dateConfig);
        }
    }
}
