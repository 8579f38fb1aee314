// Stand-in for the phone's screen and its user (part of the Xamarin.Forms stand-in, not of Xamarin.Forms itself):
// it records what the app shows or sends (pages, alerts, action sheets, toasts, loading, URIs opened, push tags, logs)
// so that a caller can read it, and answers the dialogs as a user would, from the buttons its caller sets.
// With nothing set the user cancels; the network is connected.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms.StandIn
{
    /// <summary>One thing the phone showed or sent.</summary>
    public sealed class Shown
    {
        public Shown(string kind, string title, string text)
        {
            Kind = kind;
            Title = title;
            Text = text;
        }

        /// <summary>One of the <see cref="Phone"/> kinds ("page", "alert", ...).</summary>
        public string Kind { get; }

        public string Title { get; }

        public string Text { get; }

        public override string ToString() =>
            string.IsNullOrEmpty(Text) ? $"{Kind}: {Title}" : $"{Kind}: {Title} | {Text}";
    }

    public static class Phone
    {
        public const string Page = "page";
        public const string Alert = "alert";
        public const string ActionSheet = "actionsheet";
        public const string Toast = "toast";
        public const string Loading = "loading";
        public const string Uri = "uri";
        public const string PushTag = "pushtag";
        public const string Log = "log";

        private static readonly object gate = new object();
        private static readonly List<Shown> history = new List<Shown>();
        private static readonly Queue<string> answers = new Queue<string>();
        private static bool isLoading;

        /// <summary>Raised for each thing recorded.</summary>
        public static event Action<Shown> Showing;

        /// <summary>The page the user sees: the top modal page, else the current page of MainPage.</summary>
        public static global::Xamarin.Forms.Page CurrentPage => Application.Current?.VisiblePage;

        /// <summary>Whether the network is up (Plugin.Connectivity answers from it).</summary>
        public static bool IsConnected { get; set; } = true;

        /// <summary>Whether a loading indicator is up.</summary>
        public static bool IsLoading
        {
            get { lock (gate) return isLoading; }
            set
            {
                lock (gate)
                {
                    if (isLoading == value) return;
                    isLoading = value;
                }
                Record(Loading, value ? "on" : "off");
            }
        }

        public static IReadOnlyList<Shown> History
        {
            get { lock (gate) return history.ToList(); }
        }

        public static void Record(string kind, string title, string text = null)
        {
            var shown = new Shown(kind, title, text);
            lock (gate) history.Add(shown);
            Showing?.Invoke(shown);
        }

        /// <summary>The buttons the user will press at the next dialogs, in order.</summary>
        public static void Answer(params string[] buttons)
        {
            lock (gate)
            {
                foreach (var button in buttons) answers.Enqueue(button);
            }
        }

        /// <summary>The button pressed at a dialog just shown; null when the user cancels.</summary>
        public static string NextAnswer()
        {
            lock (gate) return answers.Count > 0 ? answers.Dequeue() : null;
        }

        /// <summary>Forgets what was shown and the answers not yet used.</summary>
        public static void Clear()
        {
            lock (gate)
            {
                history.Clear();
                answers.Clear();
                isLoading = false;
            }
            IsConnected = true;
        }
    }
}
