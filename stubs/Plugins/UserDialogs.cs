// Stand-in for Acr.UserDialogs: the device's dialogs (alerts, confirms, action sheets, date prompt), its loading
// overlay and its toasts. What the app shows is recorded through Phone; the user's answer comes from Phone.NextAnswer()
// (null = the user cancels).
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.StandIn;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new PhoneDialogs();

        /// <summary>Android: takes the activity (nothing to keep here).</summary>
        public static void Init(object activity)
        {
        }
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();

        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        IDisposable Toast(ToastConfig cfg);

        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null);
    }

    public enum MaskType
    {
        Gradient
    }

    public enum ToastPosition
    {
        Bottom
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        internal string Message { get; }

        /// <summary>
        /// The Set methods store nothing, unlike the real ToastConfig, which keeps duration, colors
        /// and position.
        /// </summary>
        public ToastConfig SetDuration(int millis) => this;

        public ToastConfig SetBackgroundColor(System.Drawing.Color color) => this;

        public ToastConfig SetMessageTextColor(System.Drawing.Color color) => this;

        public ToastConfig SetPosition(ToastPosition position) => this;
    }

    public class DatePromptConfig
    {
        public string Title { get; set; }

        public DateTime? SelectedDate { get; set; }

        public DateTime? MaximumDate { get; set; }

        public bool IsCancellable { get; set; }
    }

    public class DatePromptResult
    {
    }

    internal sealed class PhoneDialogs : IUserDialogs
    {
        /// <summary>
        /// Sets only the loading flag and ignores the title and mask type, unlike Acr.UserDialogs,
        /// which shows an overlay with them.
        /// </summary>
        public void ShowLoading(string title = null, MaskType? maskType = null) => Phone.IsLoading = true;

        public void HideLoading() => Phone.IsLoading = false;

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var options = buttons.Concat(new[] { destructive, cancel }).Where(b => !string.IsNullOrEmpty(b));
            Phone.Record(Phone.ActionSheet, title, string.Join(" | ", options));
            return Task.FromResult(Phone.NextAnswer() ?? cancel);
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            Phone.Record(Phone.Alert, title, message);
            var answer = Phone.NextAnswer();
            // With okText null no answer confirms here, whereas Acr.UserDialogs then uses a
            // default OK text.
            return Task.FromResult(answer != null && answer == okText);
        }

        public IDisposable Toast(ToastConfig cfg)
        {
            Phone.Record(Phone.Toast, cfg.Message);
            return new Shown();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            Phone.Record(Phone.Alert, title, message);
            // Completes at once, where the real alert's task completes only when the user
            // dismisses it.
            return Task.CompletedTask;
        }

        public Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null)
        {
            Phone.Record(Phone.Alert, config.Title);
            // The result carries no date, unlike the real prompt's result.
            return Task.FromResult(new DatePromptResult());
        }

        /// <summary>A toast on screen; it goes away by itself.</summary>
        private sealed class Shown : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
