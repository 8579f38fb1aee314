/*
 * Tests that start the app and walk its account flows: open, intro, log in, patient completion,
 * account creation, policies, password recovery and log out. Most tests call `Start` (a fresh
 * install unless `freshInstall: false`, which reuses the saved session file), drive pages with
 * `User`, and wait on `Phone.History` for pages, alerts, URIs and push tags. They then check the
 * fixture's `Store` and the session file. Two tests replace the backend. One puts a gated TCP
 * relay in front of the real server. The other runs the Android host as a separate `dotnet`
 * process pointed at port 9 on loopback and reads its output.
 */
using System.Net;
using System.Net.Sockets;
using AppMedicamentos.Controls;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Security;
using Xamarin.Forms;
using Xamarin.Forms.StandIn;
using Xunit;
using User = Xamarin.Forms.StandIn.User;

namespace AppMedicamentos.Tests
{
    /// <summary>Jobs 1 to 8: open the app, intro, log in, complete the patient, create an account, policies,
    /// forgotten password, log out.</summary>
    public class StartAndAccountTests : AppTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so DeliveredOrdersRated runs before every
        /// test in this class.
        /// </summary>
        public StartAndAccountTests(AppFixture fixture) : base(fixture)
        {
            DeliveredOrdersRated();
        }

        [Fact]
        public void Open_FreshInstallShowsLogin_SavedSessionOpensHomeWithTheUser()
        {
            Assert.IsType<LoginPage>(Start());

            LogInPastIntro();
            // Logging in registers a push tag made of the document and "_CC".
            Assert.Contains(Phone.History, s => s.Kind == Phone.PushTag && s.Text == Document + "_CC");
            var saved = File.ReadAllText(Fixture.AppFile(Session));
            // The document number must not appear as plain text in the saved session file.
            Assert.DoesNotContain(Document, saved);

            // Logs are counted first so that the version check below only looks at entries written
            // after the restart.
            var logs = Fixture.Store.Logs.Count;
            var home = Start(freshInstall: false);
            Assert.IsType<HomePage>(home);
            var user = Fixture.Store.FindUser(Document + "_2");
            Assert.Equal(user.GivenName + " " + user.Surname, Named<Label>(home, "lblGiveName").Text);
            // the version check asks the store's page: unreachable, it is logged; else an older version is told to update
            Until(() => Fixture.Store.Logs.Skip(logs).Any(l => l.Messages.Contains("ultima versión")) ||
                        Phone.History.Any(s => s.Text == Message("APPLICATION_OUTDATED")), "the version check");

            // a saved session that can't be read: the error, then the login
            File.WriteAllText(Fixture.AppFile(Session), "no es una sesión");
            // An unreadable session file leads back to the login page with an error alert instead
            // of a crash.
            Assert.IsType<LoginPage>(Start(freshInstall: false));
            WaitForAlert("Lo solucionaremos en breve");
        }

        [Fact]
        public async Task Open_SlowBackend_OnCreateReturnsWhileTheParametersLoad()
        {
            // a backend that answers only once the gate opens
            var gate = new TaskCompletionSource();
            // The real backend, which the relay forwards to once the gate opens.
            var backend = new Uri(Fixture.Server.Urls.First());
            // Port 0 lets the system choose a free port, which is read back when the API URL is
            // set.
            var slow = new TcpListener(IPAddress.Loopback, 0);
            slow.Start();
            // Accept loop in the background. Each connection is handled in its own task so that
            // the loop keeps accepting while earlier ones wait on the gate.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    var phone = await slow.AcceptTcpClientAsync();
                    _ = Task.Run(async () =>
                    {
                        // Nothing is connected to the real backend until the gate opens, so the
                        // app's requests hang until then.
                        await gate.Task;
                        var server = new TcpClient();
                        await server.ConnectAsync(backend.Host, backend.Port);
                        // Bytes are copied both ways, and the relay stops when either direction
                        // finishes.
                        await Task.WhenAny(phone.GetStream().CopyToAsync(server.GetStream()), server.GetStream().CopyToAsync(phone.GetStream()));
                    });
                }
            });
            // Saved so the finally block can restore the variable for the other tests.
            var url = Environment.GetEnvironmentVariable("APPMEDICAMENTOS_API_URL");
            // Points the app at the relay instead of the backend.
            Environment.SetEnvironmentVariable("APPMEDICAMENTOS_API_URL", $"http://127.0.0.1:{((IPEndPoint)slow.LocalEndpoint).Port}/");
            try
            {
                // No session file and an empty history make this a fresh start.
                File.Delete(Fixture.AppFile(Session));
                Phone.Clear();
                var launcher = AppMedicamentos.AndroidHost.Launcher.Start();
                // Created must finish within 5 seconds while every backend call is still held,
                // which shows OnCreate does not wait for the parameters.
                Assert.True(await Task.WhenAny(launcher.Created, Task.Delay(TimeSpan.FromSeconds(5))) == launcher.Created, "OnCreate waited for the backend");
            }
            finally
            {
                Environment.SetEnvironmentVariable("APPMEDICAMENTOS_API_URL", url);
                // Opening the gate in finally lets the held requests through even if the assertion
                // failed.
                gate.SetResult();
            }
            // Once the gate opens, the parameters arrive and the app reaches the login page.
            WaitForPage<LoginPage>();
            slow.Stop();
        }

        [Fact]
        public async Task Open_WithoutBackend_ShowsTheRetryMessage()
        {
            var host = typeof(AppMedicamentos.AndroidHost.Launcher).Assembly.Location;
            // The host assembly is run as its own process, so its output can be read in full.
            var start = new System.Diagnostics.ProcessStartInfo("dotnet", $"\"{host}\" 3") { RedirectStandardOutput = true };
            start.Environment["APPMEDICAMENTOS_API_URL"] = "http://127.0.0.1:9/";
            using var phone = System.Diagnostics.Process.Start(start);
            // Reads until the process ends, with the wait bounded at one minute.
            var output = await phone.StandardOutput.ReadToEndAsync().WaitAsync(TimeSpan.FromMinutes(1));

            // The host writes each alert to its output as "alert: title | text"; this is the retry
            // alert.
            Assert.Contains("alert: Alerta | Al parecer no hay una conexión estable, se intentará nuevamente", output);
        }

        [Fact]
        public void Intro_StepsForwardAndBack_ThenHome_NotShownAgain()
        {
            LogIn(Start(), Cedula, Document, Password);
            var intro = WaitForPage<CarouselPage>();
            Func<string, bool> shows = name => User.Descendants(intro).OfType<Label>().Any(l => l.Text == Message(name));
            // The intro opens on step 1.
            Until(() => shows("INTRO_STEP1_TITLE"), "step 1");

            User.Click(ButtonWithText(intro, "Siguiente"));
            User.Click(ButtonWithText(intro, "Siguiente"));
            Assert.True(shows("INTRO_STEP3_TITLE"));
            // "Comenzar ahora" is visible only on the last step and hidden again after going back.
            Assert.True(ButtonWithText(intro, "Comenzar ahora").IsVisible);
            User.Click(ButtonWithText(intro, "Anterior"));
            Assert.True(shows("INTRO_STEP2_TITLE"));
            Assert.False(ButtonWithText(intro, "Comenzar ahora").IsVisible);
            User.Click(ButtonWithText(intro, "Siguiente"));
            User.Click(ButtonWithText(intro, "Comenzar ahora"));
            WaitForPage<HomePage>();

            Assert.IsType<HomePage>(Start(freshInstall: false));
            // After the restart the intro is skipped, and no CarouselPage entry appears in the
            // history.
            Assert.DoesNotContain(Phone.History, s => s.Kind == Phone.Page && s.Title == nameof(CarouselPage));
        }

        [Fact]
        public void LogIn_WrongPasswordOrEmptyField_ShowsLoginFailed()
        {
            var login = Start();
            LogIn(login, Cedula, Document, "Otra.2020");
            WaitForAlert(Message("INGRESO_FALLIDO"));

            // Counted so the second wait needs a new INGRESO_FALLIDO alert, not the one already
            // shown.
            var shown = Phone.History.Count;
            Type(login, "txtPassword", "");
            User.Click(ButtonWithText(login, "Continuar"));
            WaitForAlert(Message("INGRESO_FALLIDO"), shown);
            Assert.IsType<LoginPage>(Phone.CurrentPage);
        }

        [Fact]
        public void LogIn_WithoutPatientRecord_CompletesThePatientThenHome()
        {
            // A user with no patient record, so logging in goes to PatientCreatePage.
            Fixture.Store.Users.Add(new AppMedicamentos.Server.User
            {
                UserName = "5566778899_2", Password = Password, GivenName = "Ana", Surname = "Ríos",
                IdentificationType = "CC", Identification = "5566778899", Email = "", Cellphone = "3001234567"
            });
            LogIn(Start(), Cedula, "5566778899", Password);
            var patient = WaitForPage<PatientCreatePage>();

            // Last name and phone are filled, but the name is missing and the email is invalid.
            // The alert lists only those two faults, not "Apellidos".
            Type(patient, "txtLastName", "Ríos");
            Type(patient, "txtEmail", "ana.rios@correo");
            patient.FindByName<CustomRenderEntry>("txtPhone").Text = "3001234567";
            User.Click(ButtonWithText(patient, "Actualizar"));
            var alert = WaitForAlert("El campo Nombres es requerido.");
            Assert.Contains("El valor de Correo electrónico es incorrecto", alert.Text);
            Assert.DoesNotContain("Apellidos", alert.Text);

            Type(patient, "txtName", "Ana María");
            Type(patient, "txtEmail", "ana.rios@correo.co");
            User.Click(ButtonWithText(patient, "Actualizar"));
            WaitForPage<CarouselPage>();

            // The completed patient is stored with what was typed.
            var stored = Fixture.Store.FindPatient("CC", "5566778899");
            Assert.Equal("Ana María", stored.Name);
            Assert.Equal("ana.rios@correo.co", stored.Email);
            Assert.Equal("3001234567", stored.Phone);
        }

        /// <summary>Fills the first step of the account creation and goes on to the password page.</summary>
        private AccountCreatePasswordPage CreateAccountFirstStep(string document)
        {
            TapText(Start(), "Crear cuenta");
            var account = WaitForPage<AccountCreatePage>();
            Type(account, "txtName", "Luis");
            Type(account, "txtLastName", "Gómez");
            Type(account, "txtEmail", "luis.gomez@correo.co");
            Pick(account, "ddlIdentificationType", Cedula);
            Type(account, "txtIdentification", document);
            account.FindByName<CustomRenderEntry>("txtPhone").Text = "3109876543";
            User.Click(ButtonWithText(account, "Continuar"));
            return WaitForPage<AccountCreatePasswordPage>();
        }

        [Fact]
        public void CreateAccount_TwoSteps_ThenAccountCreatedAndIntro()
        {
            // A document not in the seed, so the account can be created.
            var passwords = CreateAccountFirstStep("7788990011");
            Type(passwords, "txtPassword", "Nueva.2021");
            Type(passwords, "txtPasswordReplay", "Nueva.2021");
            User.Click(ButtonWithText(passwords, "Crear cuenta"));

            var created = WaitForPage<AccountCreatedPage>();
            var user = Fixture.Store.FindUser("7788990011_2");
            Assert.Equal("Nueva.2021", user.Password);
            Assert.Equal("Luis", Fixture.Store.FindPatient("CC", "7788990011").Name);

            User.Click(ButtonWithText(created, "Conocer más"));
            WaitForPage<CarouselPage>();

            // the new account logs in with its password, and only with it
            var login = Start();
            LogIn(login, Cedula, "7788990011", "Nueva.2020");
            WaitForAlert(Message("INGRESO_FALLIDO"));
            Type(login, "txtPassword", "Nueva.2021");
            User.Click(ButtonWithText(login, "Continuar"));
            WaitForPage<CarouselPage>();
        }

        [Fact]
        public void CreateAccount_RefusesDifferentOrWeakPasswordsAndAnExistingUser()
        {
            // The seeded Document already has a user, so the last attempt must be refused.
            var passwords = CreateAccountFirstStep(Document);
            Type(passwords, "txtPassword", "Nueva.2021");
            Type(passwords, "txtPasswordReplay", "Nueva.2022");
            User.Click(ButtonWithText(passwords, "Crear cuenta"));
            WaitForAlert(Message("CONTRASEÑAS_NO_COINCIDEN"));

            // Each later check counts the history first, because earlier alerts are still in it.
            var shown = Phone.History.Count;
            Type(passwords, "txtPassword", "nueva");
            Type(passwords, "txtPasswordReplay", "nueva");
            User.Click(ButtonWithText(passwords, "Crear cuenta"));
            WaitForAlert(Message("REQUISITOS_CONTRASEÑA"), shown);

            shown = Phone.History.Count;
            Type(passwords, "txtPassword", "Nueva.2021");
            Type(passwords, "txtPasswordReplay", "Nueva.2021");
            User.Click(ButtonWithText(passwords, "Crear cuenta"));
            WaitForAlert(Message("USUARIO_EXISTE"), shown);
            // The refused creation leaves the existing user's password unchanged.
            Assert.Equal(Password, Fixture.Store.FindUser(Document + "_2").Password);
        }

        [Fact]
        public void CreateAccount_TermsSentenceWithoutItsLinks_ThePagesStillWork()
        {
            var terms = Fixture.Store.Messages["ACEPTAR_TERMINOS_POLITICAS1"];
            // A sentence without the '|' link separators. Its handling logs an error that contains
            // "LoadMessagess", but the sentence is still shown in full.
            Fixture.Store.Messages["ACEPTAR_TERMINOS_POLITICAS1"] = "Acepto los términos y condiciones";
            try
            {
                var passwords = CreateAccountFirstStep("6655443322");
                Until(() => Fixture.Store.Logs.Any(l => l.Messages.Contains("LoadMessagess")), "the error logged");
                Assert.Contains(User.Descendants(passwords).OfType<Span>(), s => s.Text == "Acepto los términos y condiciones");
            }
            finally
            {
                Fixture.Store.Messages["ACEPTAR_TERMINOS_POLITICAS1"] = terms;
            }
        }

        [Fact]
        public async Task Policies_TermsAndHabeasLinksOpenTheirTexts()
        {
            var passwords = CreateAccountFirstStep("1122334455");
            // Split on '|'. The texts at indices 1 and 3 are the two links that are tapped below.
            var sentence = Message("ACEPTAR_TERMINOS_POLITICAS1").Split('|');

            TapText(passwords, sentence[1]);
            var terms = WaitForPage<PolicesPage>();
            Until(() => User.Descendants(terms).OfType<Span>().Any(s => s.Text == Message("TERMINOS_PARRAFO1")), "terms");
            Assert.Equal(Message("TITULO_TERMINOS"), terms.FindByName<Label>("lblTitle").Text);

            // Returning to the password page lets the second link be tapped on the same page.
            await passwords.Navigation.PopAsync();
            TapText(passwords, sentence[3]);
            var habeas = WaitForPage<PolicesPage>();
            Until(() => habeas.FindByName<Label>("lblTitle").Text == Message("TITULO_HABEAS"), "habeas");
        }

        [Fact]
        public void ForgotPassword_OpensTheRecoveryPage()
        {
            TapText(Start(), "¿Olvidaste tu contraseña?");

            Until(() => Phone.History.Any(s => s.Kind == Phone.Uri), "a page opened");
            var url = Phone.History.Last(s => s.Kind == Phone.Uri).Title;
            // Recovery opens the server's web page rather than a page in the app.
            Assert.Equal(Fixture.Server.Urls.First() + "/web/recuperar-contrasena", url);
        }

        [Fact]
        public void LogOut_AfterARestart_ClosesTheSessionAndShowsLogin()
        {
            LogInPastIntro();
            // The logout runs after a restart, so it closes a session restored from the file.
            var home = Start(freshInstall: false);
            var profile = OpenMyAccount(home);
            var sessions = Fixture.Store.Sessions.Count;

            // The answer is set before the tap so that the logout confirmation gets "Sí".
            Phone.Answer("Sí");
            TapText(profile, "Cerrar sesión");

            WaitForAlert("La sesión ha sido cerrada con éxito.");
            WaitForPage<LoginPage>();
            // Logging out deletes the session file and removes one session on the server.
            Assert.False(File.Exists(Fixture.AppFile(Session)));
            Assert.Equal(sessions - 1, Fixture.Store.Sessions.Count);
        }
    }
}
