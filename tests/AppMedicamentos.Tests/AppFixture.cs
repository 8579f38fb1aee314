using AppMedicamentos.AndroidHost;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Security;
using AppMedicamentos.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xamarin.Forms.StandIn;
using Xunit;
using User = Xamarin.Forms.StandIn.User;

namespace AppMedicamentos.Tests
{
    /// <summary>
    /// The tests share one server, its Store, process environment variables and the static Phone,
    /// so they must not run in parallel.
    /// </summary>
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>The backend stand-in on a free loopback port, and the phone's data folder, for every test.</summary>
    public sealed class AppFixture : IAsyncLifetime
    {
        public WebApplication Server { get; private set; }

        public Store Store => Server.Services.GetRequiredService<Store>();

        /// <summary>
        /// A new GUID per fixture keeps each run's phone files apart from earlier runs and from
        /// other processes.
        /// </summary>
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "appmedicamentos-tests-" + Guid.NewGuid().ToString("N"));

        public async Task InitializeAsync()
        {
            // Port 0 lets the OS pick a free port. The real address is only known after
            // StartAsync, so the API URL variable is set after the start.
            Server = ServerApp.Build("--urls", "http://127.0.0.1:0");
            await Server.StartAsync();
            Environment.SetEnvironmentVariable("APPMEDICAMENTOS_API_URL", Server.Urls.First() + "/");
            // On Linux, .NET resolves LocalApplicationData from XDG_DATA_HOME, so the app's saved
            // files land in DataFolder and are deleted with it.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(DataFolder, "Documents"));
        }

        public async Task DisposeAsync()
        {
            await Server.StopAsync();
            // The delete is recursive, because the app and PhoneFile write files and subfolders
            // here.
            if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
        }

        /// <summary>The app's files under LocalApplicationData (the saved session, the first-run flag).</summary>
        public string AppFile(string name) =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), name);
    }

    /// <summary>Starts the app as the phone does and acts as its user.</summary>
    [Collection("App")]
    public abstract class AppTest
    {
        /// <summary>
        /// This limit applies to each single wait, not to a whole test.
        /// </summary>
        protected static readonly TimeSpan TimeLimit = TimeSpan.FromSeconds(20);

        protected AppTest(AppFixture fixture)
        {
            Fixture = fixture;
        }

        protected AppFixture Fixture { get; }

        // The sample user of stubs/Server/data.json
        protected const string Document = "1020304050";
        protected const string Password = "Clave.2020";
        protected const string Cedula = "Cédula ciudadanía";

        /// <summary>
        /// Deleting both files gives a fresh install: the login page first, then the intro, as
        /// LogInPastIntro expects.
        /// </summary>
        protected const string Session = "cacheMedicamentos.med";
        protected const string FirstRun = "cacheGeneralMedicamentos.med";

        /// <summary>A fresh install (or the files already written), then the launcher's start.</summary>
        protected Page Start(bool freshInstall = true)
        {
            if (freshInstall)
            {
                File.Delete(Fixture.AppFile(Session));
                File.Delete(Fixture.AppFile(FirstRun));
            }
            Phone.Clear();
            var launcher = Launcher.Start();
            // The history in the message shows what the phone displayed before the start got
            // stuck.
            Assert.True(launcher.WaitUntilSettled(TimeLimit), "the start did not settle: " + string.Join("\n", Phone.History));
            return Phone.CurrentPage;
        }

        /// <summary>Waits for what the user would see next.</summary>
        protected static void Until(Func<bool> seen, string what)
        {
            // UTC keeps the deadline unaffected by local clock shifts. Assert.Fail throws, which
            // ends the loop.
            var deadline = DateTime.UtcNow + TimeLimit;
            while (!seen())
            {
                if (DateTime.UtcNow > deadline)
                    Assert.Fail($"not seen: {what}\n" + string.Join("\n", Phone.History));
                Thread.Sleep(20);
            }
        }

        protected static T WaitForPage<T>() where T : Page
        {
            // A page only counts once its loading indicator is gone, so controls read afterwards
            // hold loaded data.
            Until(() => Phone.CurrentPage is T && !Phone.IsLoading, typeof(T).Name);
            return (T)Phone.CurrentPage;
        }

        /// <summary>Waits for an alert (or confirmation) whose text holds text, shown after the first `after` things.</summary>
        protected static Shown WaitForAlert(string text, int after = 0)
        {
            Shown alert = null;
            // Pass `after` as Phone.History.Count taken before an action, so alerts from earlier
            // steps cannot match. A null title or text counts as empty.
            Until(() => (alert = Phone.History.Skip(after).FirstOrDefault(s => s.Kind == Phone.Alert &&
                                                                               ((s.Text ?? "").Contains(text) || (s.Title ?? "").Contains(text)))) != null,
                  "alert " + text);
            return alert;
        }

        protected static T Named<T>(Element page, string name) => page.FindByName<T>(name);

        protected static Button ButtonWithText(Element page, string text) =>
            User.Descendants(page).OfType<Button>().First(b => b.Text == text);

        /// <summary>Taps what shows text: the span, or the nearest tappable view holding the label.</summary>
        protected static void TapText(Element page, string text)
        {
            Element shown = null;
            // A span counts only if it is tappable. Label text is trimmed before it is compared.
            Until(() => (shown = User.Descendants(page).FirstOrDefault(e =>
                      e is Span span ? span.Text == text && span.GestureRecognizers.Any() : e is Label label && (label.Text ?? "").Trim() == text)) != null,
                  "the text " + text);
            if (shown is Span tappedSpan)
            {
                User.Tap(tappedSpan);
                return;
            }
            // The tap goes to the nearest ancestor with gesture recognizers, as a touch on the
            // label would reach it.
            while (!(shown is View view && view.GestureRecognizers.Any()))
                shown = shown.Parent;
            User.Tap((View)shown);
        }

        /// <summary>Types into an entry of the page, as the user does.</summary>
        protected static void Type(Element page, string entryName, string text)
        {
            // The lookup type is object because the name may belong to an EntryImage, whose text
            // lives in its inner entry, or to a plain Entry.
            var view = page.FindByName<object>(entryName);
            switch (view)
            {
                case AppMedicamentos.Controls.EntryImage entryImage:
                    entryImage.GetEntry().Text = text;
                    break;
                case Entry entry:
                    entry.Text = text;
                    break;
                default:
                    throw new InvalidOperationException(entryName + " is not an entry");
            }
        }

        /// <summary>Picks option in the page's picker: the user taps it and chooses from the action sheet.</summary>
        protected static void Pick(Element page, string pickerName, string option)
        {
            var picker = page.FindByName<AppMedicamentos.Controls.CustomPicker>(pickerName);
            // The answer is set before the tap that opens the action sheet, so the sheet finds it
            // when it appears.
            Phone.Answer(option);
            User.Tap(picker.FindByName<Frame>("frmContent"));
        }

        /// <summary>The delivered orders are rated: the home page asks to rate none (job 23) when the sample user logs in.</summary>
        protected void DeliveredOrdersRated()
        {
            // Setting a qualification keeps the rating prompt from interrupting the walk.
            foreach (var order in Fixture.Store.Orders.Where(o => o.Status == AppMedicamentos.Server.OrderStatus.Delivered && o.Qualification == null))
                order.Qualification = "5";
        }

        protected string Message(string name) => Fixture.Store.Messages[name];

        /// <summary>Logs in the sample user on a fresh install and walks past the intro to the home page.</summary>
        protected HomePage LogInPastIntro()
        {
            LogIn(Start(), Cedula, Document, Password);
            TapText(WaitForPage<CarouselPage>(), "Saltar intro");
            return WaitForPage<HomePage>();
        }

        /// <summary>The tab "Mi cuenta" of the page's tab bar.</summary>
        protected static AdminProfilePage OpenMyAccount(Page page)
        {
            User.Tap(page.FindByName<AppMedicamentos.Controls.ToolbarButton>("mnuMainMenu").FindByName<StackLayout>("stlProfile"));
            return WaitForPage<AdminProfilePage>();
        }

        /// <summary>Logs in from the login page.</summary>
        protected static void LogIn(Page login, string documentType, string number, string password)
        {
            Pick(login, "ddlIdentificationType", documentType);
            Type(login, "txtIdentification", number);
            Type(login, "txtPassword", password);
            User.Click(ButtonWithText(login, "Continuar"));
        }
    }
}
