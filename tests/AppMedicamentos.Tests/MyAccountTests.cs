using System.Globalization;
using AppMedicamentos.Controls;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Security;
using Xamarin.Forms;
using Xamarin.Forms.StandIn;
using Xunit;
using User = Xamarin.Forms.StandIn.User;

namespace AppMedicamentos.Tests
{
    /// <summary>Jobs 26 to 31: buy online, my account, edit profile, my addresses, notifications and their settings.</summary>
    public class MyAccountTests : AppTest
    {
        // The sample user of stubs/Server/data.json
        private const string Document = "1020304050";

        public MyAccountTests(AppFixture fixture) : base(fixture)
        {
        }

        private string Message(string name) => Fixture.Store.Messages[name];

        private AppMedicamentos.Server.Patient Patient => Fixture.Store.FindPatient("CC", Document);

        /// <summary>Logs in the sample user on a fresh install and walks past the intro to the home page.</summary>
        private HomePage Home()
        {
            LogIn(Start(), "Cédula ciudadanía", Document, "Clave.2020");
            TapText(WaitForPage<CarouselPage>(), "Saltar intro");
            return WaitForPage<HomePage>();
        }

        /// <summary>The tab "Mi cuenta" of the page's tab bar.</summary>
        private static AdminProfilePage MyAccount(Page page)
        {
            User.Tap(page.FindByName<ToolbarButton>("mnuMainMenu").FindByName<StackLayout>("stlProfile"));
            return WaitForPage<AdminProfilePage>();
        }

        [Fact]
        public void BuyMedicines_OpensTheShopOfTheParameters()
        {
            TapText(Home(), "Comprar medicamentos");

            Until(() => Phone.History.Any(s => s.Kind == Phone.Uri), "a page opened");
            var shop = Fixture.Store.Parameters.Single(p => p.Key == "URLPurchaseMedicine").Value;
            Assert.Equal(shop.Replace("{server}", Fixture.Server.Urls.First() + "/"), Phone.History.Last(s => s.Kind == Phone.Uri).Title);
        }

        [Fact]
        public async Task MyAccount_ShowsTheUserAndOpensEachOption()
        {
            var profile = MyAccount(Home());
            var user = Fixture.Store.FindUser(Document + "_2");
            Assert.Equal(user.GivenName + " " + user.Surname, Named<Label>(profile, "lblUserFullName").Text);

            var options = new (string Title, Type Page)[]
            {
                ("Notificaciones", typeof(NotificationsPage)), ("Estado de mis pedidos", typeof(AppMedicamentos.Views.Orders.OrderStatusPage)),
                ("Mis ubicaciones", typeof(ProfileManagementPage)), ("Administrar notificaciones", typeof(NotificationsManagePage)),
                ("Editar mi perfil", typeof(AccountEditPage))
            };
            foreach (var (title, page) in options)
            {
                TapText(profile, title);
                Until(() => page.IsInstanceOfType(Phone.CurrentPage) && !Phone.IsLoading, title);
                await Phone.CurrentPage.Navigation.PopAsync();
                WaitForPage<AdminProfilePage>();
            }
            Assert.DoesNotContain(Phone.History, s => s.Kind == Phone.Alert);
        }

        [Fact]
        public void Notifications_ListsThoseOfTheOrdersWithTheirDates()
        {
            // the phone speaks Spanish (Colombia); order 1001 and the notifications are as seeded afterwards
            var previous = CultureInfo.DefaultThreadCurrentCulture;
            var colombia = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("es-CO");
            var order = Fixture.Store.FindOrder("1001");
            var (status, comments, notifications) = (order.Status, order.CommentsOrder, Fixture.Store.Notifications.ToList());
            try
            {
                // the user cancels order 1001: the app calls notify, which stores a notification
                var profile = MyAccount(Home());
                TapText(profile, "Estado de mis pedidos");
                var groups = WaitForPage<AppMedicamentos.Views.Orders.OrderStatusPage>();
                var group = (Element)User.Descendants(groups).OfType<Span>().First(s => s.Text == "En proceso");
                while (!(group is View view && view.GestureRecognizers.Any())) group = group.Parent;
                User.Tap((View)group);
                var orders = WaitForPage<AppMedicamentos.Views.Orders.OrderStatusListPage>();
                User.Click(User.Descendants(orders).OfType<Button>().First(b => b.Text == "Ver detalle" && "1001".Equals(b.CommandParameter)));
                var detail = WaitForPage<AppMedicamentos.Views.Orders.OrderStatusDetailPage>();
                Phone.Answer("Sí");
                User.Click(ButtonWithText(detail, "Cancelar"));
                User.Click(ButtonWithText(WaitForPage<AppMedicamentos.Views.Orders.OrderCanceledPage>(), "Volver al inicio"));
                var stored = Fixture.Store.Notifications.Single(n => n.OrderId == "1001");

                TapText(MyAccount(WaitForPage<HomePage>()), "Notificaciones");
                var page = WaitForPage<NotificationsPage>();
                var today = DateTime.Now.ToString("dddd dd 'de' MMMM yyyy", colombia);
                Assert.Equal(new[]
                {
                    char.ToUpper(today[0]) + today.Substring(1), "Tu pedido #1001 fue cancelado.",
                    "Jueves 10 de diciembre 2026", "Recibimos tu pedido #1001. Lo entregaremos el 14/12/2026 en la franja 7:00 a.m. - 12:00 m.",
                    "Martes 08 de diciembre 2026", "Recibimos tu pedido #1002. Lo entregaremos el 11/12/2026 en la franja 12:00 m. - 6:00 p.m."
                }, User.Descendants(page).OfType<Label>().Select(l => l.Text).Take(6));
                Assert.Equal("Tu pedido #1001 fue cancelado.", stored.Message);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = previous;
                (order.Status, order.CommentsOrder, Fixture.Store.Notifications) = (status, comments, notifications);
            }
        }

        [Fact]
        public void EditProfile_SavesAtIdentityAndPatient_AndInTheSession()
        {
            var user = Fixture.Store.FindUser(Document + "_2");
            var (email, phone) = (user.Email, user.Cellphone);
            try
            {
                TapText(MyAccount(Home()), "Editar mi perfil");
                var edit = WaitForPage<AccountEditPage>();
                Assert.Equal(email, edit.FindByName<EntryImage>("txtEmail").GetEntry().Text);

                Type(edit, "txtEmail", "laura.gomez@correo");
                edit.FindByName<CustomRenderEntry>("txtCelphone").Text = "310555";
                User.Click(ButtonWithText(edit, "Continuar"));
                var alert = WaitForAlert("El valor de Correo electrónico es incorrecto");
                Assert.Contains("El campo Número de celular debe tener mínimo 10 caracteres", alert.Text);
                Assert.Equal(email, user.Email);

                Type(edit, "txtEmail", "laura.gomez@correo.co");
                edit.FindByName<CustomRenderEntry>("txtCelphone").Text = "3105556677";
                User.Click(ButtonWithText(edit, "Continuar"));
                WaitForAlert(Message("UPDATE_USER_INFO"));
                WaitForPage<AdminProfilePage>();
                Assert.Equal(("laura.gomez@correo.co", "3105556677"), (user.Email, user.Cellphone));
                Assert.Equal(("laura.gomez@correo.co", "3105556677"), (Patient.Email, Patient.Phone));

                // the saved session holds the new values: after a restart the form shows them
                TapText(MyAccount(Start(freshInstall: false)), "Editar mi perfil");
                edit = WaitForPage<AccountEditPage>();
                Assert.Equal("laura.gomez@correo.co", edit.FindByName<EntryImage>("txtEmail").GetEntry().Text);
                Assert.Equal("310-555-66-77", edit.FindByName<CustomRenderEntry>("txtCelphone").Text);
            }
            finally
            {
                (user.Email, user.Cellphone, Patient.Email, Patient.Phone) = (email, phone, email, phone);
            }
        }

        [Fact]
        public async Task ManageNotifications_ShowsAndSavesTheSwitches()
        {
            (Patient.PushNotification, Patient.SmsNotification) = ("1", "0");
            // from the button of the notifications (the option of "Mi cuenta" opens the same page)
            TapText(MyAccount(Home()), "Notificaciones");
            User.Click(ButtonWithText(WaitForPage<NotificationsPage>(), "Administrar notificaciones"));
            var manage = WaitForPage<NotificationsManagePage>();
            var switches = User.Descendants(manage).OfType<Switch>().ToList();
            Assert.Equal(new[] { true, false }, switches.Select(s => s.IsToggled));

            switches[0].IsToggled = false;
            switches[1].IsToggled = true;
            await manage.Navigation.PopAsync();

            Until(() => Phone.History.Any(s => s.Kind == Phone.Toast && s.Title == Message("NOTIFICATIONS_UPDATE")), "the toast");
            Assert.Equal(("0", "1"), (Patient.PushNotification, Patient.SmsNotification));
        }
    }
}
