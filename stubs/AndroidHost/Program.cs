// Plays the phone: starts the app's launcher activity, as Android would (see README.md), prints what the phone shows
// (pages, dialogs with their text, toasts, URIs opened) and ends once the start has settled or after a time limit
// (seconds: first argument, or APPMEDICAMENTOS_HOST_SECONDS; 20 by default).
using System.Globalization;
using AppMedicamentos.AndroidHost;
using Xamarin.Forms.StandIn;

var limit = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("APPMEDICAMENTOS_HOST_SECONDS");
var seconds = limit == null ? 20 : double.Parse(limit, CultureInfo.InvariantCulture);

var printed = new[] { Phone.Page, Phone.Alert, Phone.ActionSheet, Phone.Toast, Phone.Uri };
Phone.Showing += shown =>
{
    if (printed.Contains(shown.Kind))
        Console.WriteLine(shown);
};

var launcher = Launcher.Start();
Console.WriteLine($"Starting {launcher.ActivityType.FullName}");

if (launcher.WaitUntilSettled(TimeSpan.FromSeconds(seconds)))
{
    Console.WriteLine($"Started: {Phone.History.Last(s => s.Kind == Phone.Page).Title} shown, no loading indicator up.");
    return 0;
}

if (launcher.Created.IsFaulted)
    Console.WriteLine($"The activity failed to start: {launcher.Created.Exception.InnerException}");
else
    Console.WriteLine($"Not settled after {seconds} s (loading indicator {(Phone.IsLoading ? "up" : "down")}).");
return 1;
