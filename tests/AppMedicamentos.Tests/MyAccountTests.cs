using System.Globalization;
using AppMedicamentos.Controls;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Orders;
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
        /// <summary>
        /// xUnit builds a new instance for each test, so DeliveredOrdersRated runs once before
        /// every test in this class.
        /// </summary>
        public MyAccountTests(AppFixture fixture) : base(fixture)
        {
            DeliveredOrdersRated();
        }

        /// <summary>
        /// Looked up in the store on each access by document type "CC" and the test's Document, so
        /// it returns the same stored object that the app's edits change.
        /// </summary>
        private AppMedicamentos.Server.Patient Patient => Fixture.Store.FindPatient("CC", Document);

        [Fact]
        public void BuyMedicines_OpensTheShopOfTheParameters()
        {
            TapText(LogInPastIntro(), "Comprar medicamentos");

            // Opening the shop is recorded in Phone.History as a Uri entry, not as a page, so the
            // test waits for that entry.
            Until(() => Phone.History.Any(s => s.Kind == Phone.Uri), "a page opened");
            var shop = Fixture.Store.Parameters.Single(p => p.Key == "URLPurchaseMedicine").Value;
            Assert.Equal(shop.Replace("{server}", Fixture.Server.Urls.First() + "/"), Phone.History.Last(s => s.Kind == Phone.Uri).Title);
        }

        [Fact]
        public async Task MyAccount_ShowsTheUserAndOpensEachOption()
        {
            var profile = OpenMyAccount(LogInPastIntro());
            var user = Fixture.Store.FindUser(Document + "_2");
            Assert.Equal(user.GivenName + " " + user.Surname, Named<Label>(profile, "lblUserFullName").Text);

            // Each option title is paired with the page type it must open, in the order they are
            // tapped.
            var options = new (string Title, Type Page)[]
            {
                ("Notificaciones", typeof(NotificationsPage)), ("Estado de mis pedidos", typeof(OrderStatusPage)),
                ("Mis ubicaciones", typeof(ProfileManagementPage)), ("Administrar notificaciones", typeof(NotificationsManagePage)),
                ("Editar mi perfil", typeof(AccountEditPage))
            };
            foreach (var (title, page) in options)
            {
                TapText(profile, title);
                // The wait also requires that loading is over, so the pop below does not run while
                // the page is still fetching.
                Until(() => page.IsInstanceOfType(Phone.CurrentPage) && !Phone.IsLoading, title);
                await Phone.CurrentPage.Navigation.PopAsync();
                // Waiting for the profile page again makes the next TapText search the profile
                // page, not the page just popped.
                WaitForPage<AdminProfilePage>();
            }
            // No alert in the whole run, so none of the five pages failed while loading.
            Assert.DoesNotContain(Phone.History, s => s.Kind == Phone.Alert);
        }

        /// <summary>The addresses the page lists: name | city-department | address.</summary>
        private static List<string> Rows(ProfileManagementPage page) =>
            User.Descendants(User.Descendants(page).OfType<CustomListView>().Single()).OfType<ViewCell>().Select(row =>
                string.Join(" | ", User.Descendants(row).OfType<Label>().Select(l => l.Text))).ToList();

        /// <summary>Fills the address form and confirms it.</summary>
        private static void SaveAddress(Page form, string name, string address, string comments)
        {
            // Single makes the helper throw unless exactly one entry carries each placeholder.
            var entries = User.Descendants(form).OfType<EntryImage>().ToList();
            entries.Single(e => e.Placeholder == "Nombre ubicación").GetEntry().Text = name;
            entries.Single(e => e.Placeholder == "Dirección").GetEntry().Text = address;
            User.Descendants(form).OfType<CustomEditor>().Single().Text = comments;
            User.Click(ButtonWithText(form, "Confirmar"));
        }

        [Fact]
        public void MyAddresses_ListAddEditDelete_AtTheServerAndInTheList()
        {
            // A copy of the seeded list. The finally block assigns it back, which also drops any
            // address a failed run left behind.
            var seeded = Fixture.Store.Addresses.ToList();
            try
            {
                TapText(OpenMyAccount(LogInPastIntro()), "Mis ubicaciones");
                var places = WaitForPage<ProfileManagementPage>();
                var store = Fixture.Store;
                // Only the user's available ("1") addresses, newest first. IdAddress is parsed as
                // a number so "10" sorts above "9", which plain string order would not do.
                Assert.Equal(store.Addresses.Where(a => a.Identification == Document && a.Available == "1").OrderByDescending(a => long.Parse(a.IdAddress))
                    .Select(a => $"{a.AddressName} | {store.FindCity(a.IdCity).Name}-{store.FindState(store.FindCity(a.IdCity).StateId).Name} | {a.Address}"), Rows(places));

                // add
                User.Click(ButtonWithText(places, "Agregar ubicación"));
                // Cities depend on the department, so the city list is only filled once the
                // department is picked.
                var form = WaitForPage<AddressManagerPage>();
                Pick(form, "ddlStates", "Antioquia");
                // Waits on the MainViewModel singleton until the cities of Antioquia have loaded;
                // picking Medellín earlier would find no item.
                Until(() => AppMedicamentos.ViewModels.MainViewModel.GetInstance().AddressManager.CityList != null, "the cities of Antioquia");
                Pick(form, "ddlCities", "Medellín");
                SaveAddress(form, "Finca", "Calle 10 # 43-12", "Casa blanca");
                WaitForAlert(Message("UPDATED_LOCATION"));
                WaitForPage<ProfileManagementPage>();
                // Single asserts that exactly one "Finca" was stored. The tuple checks the stored
                // fields, with Available "1" so the address is listed.
                var added = store.Addresses.Single(a => a.AddressName == "Finca");
                Assert.Equal(("Calle 10 # 43-12", "Casa blanca", "2", "CC", Document, "1"),
                    (added.Address, added.Comments, added.IdCity, added.IdentificationType, added.Identification, added.Available));
                // The new address has the highest id, so the newest-first order puts it at row 0.
                Assert.Equal("Finca | Medellín-Antioquia | Calle 10 # 43-12", Rows(places)[0]);

                // edit: the pencil of its row
                Func<int, View> rowButton = n => User.Descendants(User.Descendants(places).OfType<Label>().First(l => l.Text == "Finca").Parent)
                    .OfType<Image>().Where(i => i.GestureRecognizers.Any()).ElementAt(n);
                // Counted before the tap and passed to WaitForAlert, because the same
                // UPDATED_LOCATION message is already in the history from the add.
                var shown = Phone.History.Count;
                User.Tap(rowButton(0));
                form = WaitForPage<AddressManagerPage>();
                // The edit form opens with the saved city already selected.
                Assert.Equal("Medellín", form.FindByName<CustomPicker>("ddlCities").Text);
                SaveAddress(form, "Finca", "Calle 10 # 43-20", "Casa blanca, segundo piso");
                WaitForAlert(Message("UPDATED_LOCATION"), shown);
                WaitForPage<ProfileManagementPage>();
                // `added` is the same store object, so the edit must have updated the record in
                // place rather than adding a new one.
                Assert.Equal(("Calle 10 # 43-20", "Casa blanca, segundo piso"), (added.Address, added.Comments));
                Assert.Equal("Finca | Medellín-Antioquia | Calle 10 # 43-20", Rows(places)[0]);

                // delete: the bin of its row, confirmed
                var rows = Rows(places).Count;
                // The answer is set before the tap so that the delete confirmation gets "Sí".
                Phone.Answer("Sí");
                User.Tap(rowButton(1));
                WaitForAlert(Message("DELETED_LOCATION"));
                Assert.DoesNotContain(store.Addresses, a => a.AddressName == "Finca");
                // Exactly one row fewer, and the list is refreshed without leaving the page.
                Assert.Equal(rows - 1, Rows(places).Count);
                Assert.DoesNotContain(Rows(places), r => r.StartsWith("Finca"));
            }
            finally
            {
                Fixture.Store.Addresses = seeded;
            }
        }

        [Fact]
        public void NewAddress_AsksForTheDepartmentFirstAndForEveryField()
        {
            // Compared at the end to prove that the invalid form saved nothing.
            var count = Fixture.Store.Addresses.Count;
            TapText(OpenMyAccount(LogInPastIntro()), "Mis ubicaciones");
            User.Click(ButtonWithText(WaitForPage<ProfileManagementPage>(), "Agregar ubicación"));
            var form = WaitForPage<AddressManagerPage>();

            // Tapping the city picker before choosing a department raises a selection alert naming
            // "el departamento".
            User.Tap(form.FindByName<CustomPicker>("ddlCities").FindByName<Frame>("frmContent"));
            WaitForAlert(string.Format(Message("LISTA_VALID_SELECCION"), "el departamento"));
            User.Click(ButtonWithText(form, "Confirmar"));
            var alert = WaitForAlert("El campo Departamento es requerido.");
            // A single alert lists every required field, one per line, in the order of the form.
            Assert.Equal(new[] { "Departamento", "Ciudad", "Nombre ubicación", "Dirección", "Información adicional" }.Select(f => $"El campo {f} es requerido."),
                alert.Text.Split(Environment.NewLine));
            Assert.Equal(count, Fixture.Store.Addresses.Count);
            Assert.IsType<AddressManagerPage>(Phone.CurrentPage);
        }

        [Fact]
        public void Notifications_ListsThoseOfTheOrdersWithTheirDates()
        {
            // the phone speaks Spanish (Colombia); order 1001 and the notifications are as seeded afterwards
            var previous = CultureInfo.DefaultThreadCurrentCulture;
            // The culture is set so that dates format in Spanish. The previous culture is restored
            // in finally.
            var colombia = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("es-CO");
            var order = Fixture.Store.FindOrder("1001");
            // Snapshot of the order's status and comments and of the notification list, put back
            // in finally.
            var (status, comments, notifications) = (order.Status, order.CommentsOrder, Fixture.Store.Notifications.ToList());
            try
            {
                // the user cancels order 1001: the app calls notify, which stores a notification
                var profile = OpenMyAccount(LogInPastIntro());
                TapText(profile, "Estado de mis pedidos");
                var groups = WaitForPage<OrderStatusPage>();
                // Walks up from the "En proceso" span until it reaches a View with a gesture
                // recognizer, which is the tappable group.
                var group = (Element)User.Descendants(groups).OfType<Span>().First(s => s.Text == "En proceso");
                while (!(group is View view && view.GestureRecognizers.Any())) group = group.Parent;
                User.Tap((View)group);
                var orders = WaitForPage<OrderStatusListPage>();
                // Picks the "Ver detalle" button whose CommandParameter is "1001" among the order
                // rows.
                User.Click(User.Descendants(orders).OfType<Button>().First(b => b.Text == "Ver detalle" && "1001".Equals(b.CommandParameter)));
                var detail = WaitForPage<OrderStatusDetailPage>();
                Phone.Answer("Sí");
                User.Click(ButtonWithText(detail, "Cancelar"));
                User.Click(ButtonWithText(WaitForPage<OrderCanceledPage>(), "Volver al inicio"));
                // Single: cancelling must have stored exactly one notification for order 1001.
                var stored = Fixture.Store.Notifications.Single(n => n.OrderId == "1001");

                TapText(OpenMyAccount(WaitForPage<HomePage>()), "Notificaciones");
                var page = WaitForPage<NotificationsPage>();
                // newest first, each with its date in words ("Viernes 11 de diciembre 2026") and its message
                Func<string, string> shown = date =>
                {
                    // es-CO day names come out in lower case, so the first letter is upper-cased
                    // to match the page.
                    var words = DateTime.ParseExact(date, "yyyy-MM-dd HH:mm:ss", colombia).ToString("dddd dd 'de' MMMM yyyy", colombia);
                    return char.ToUpper(words[0]) + words.Substring(1);
                };
                // SendDate is ordered as a string, which matches date order because the format
                // "yyyy-MM-dd HH:mm:ss" runs from year to second.
                var expected = Fixture.Store.Notifications.Where(n => n.PatientIdentification == Document).OrderByDescending(n => n.SendDate)
                    .SelectMany(n => new[] { shown(n.SendDate), n.Message });
                // Take limits the comparison to the first date-message labels, because the page
                // may hold other labels after them.
                Assert.Equal(expected, User.Descendants(page).OfType<Label>().Select(l => l.Text).Take(expected.Count()));
                // Exactly one more notification than in the snapshot: the cancellation added a
                // single one.
                Assert.Equal(notifications.Count(n => n.PatientIdentification == Document) + 1, expected.Count() / 2);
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
            // Snapshot of user and patient contact fields, restored in finally.
            var (email, phone, patientEmail, patientPhone) = (user.Email, user.Cellphone, Patient.Email, Patient.Phone);
            try
            {
                TapText(OpenMyAccount(LogInPastIntro()), "Editar mi perfil");
                var edit = WaitForPage<AccountEditPage>();
                Assert.Equal(email, edit.FindByName<EntryImage>("txtEmail").GetEntry().Text);

                // An email without a domain ending and a 6-digit phone must both fail in one
                // alert, and nothing may be saved.
                Type(edit, "txtEmail", "laura.gomez@correo");
                edit.FindByName<CustomRenderEntry>("txtCelphone").Text = "310555";
                User.Click(ButtonWithText(edit, "Continuar"));
                var alert = WaitForAlert("El valor de Correo electrónico es incorrecto");
                Assert.Contains("El campo Número de celular debe tener mínimo 10 caracteres", alert.Text);
                Assert.Equal(email, user.Email);

                Type(edit, "txtEmail", "laura.gomez@correo.co");
                // A 10-digit number passes the minimum-length rule.
                edit.FindByName<CustomRenderEntry>("txtCelphone").Text = "3105556677";
                User.Click(ButtonWithText(edit, "Continuar"));
                WaitForAlert(Message("UPDATE_USER_INFO"));
                WaitForPage<AdminProfilePage>();
                // The save reaches both the identity user and the patient record.
                Assert.Equal(("laura.gomez@correo.co", "3105556677"), (user.Email, user.Cellphone));
                Assert.Equal(("laura.gomez@correo.co", "3105556677"), (Patient.Email, Patient.Phone));

                // the saved session holds the new values: after a restart the form shows them
                TapText(OpenMyAccount(Start(freshInstall: false)), "Editar mi perfil");
                edit = WaitForPage<AccountEditPage>();
                Assert.Equal("laura.gomez@correo.co", edit.FindByName<EntryImage>("txtEmail").GetEntry().Text);
                // The stored 3105556677 is shown with dashes as 310-555-66-77.
                Assert.Equal("310-555-66-77", edit.FindByName<CustomRenderEntry>("txtCelphone").Text);
            }
            finally
            {
                (user.Email, user.Cellphone, Patient.Email, Patient.Phone) = (email, phone, patientEmail, patientPhone);
            }
        }

        [Fact]
        public async Task ManageNotifications_ShowsAndSavesTheSwitches()
        {
            // Known starting values (push on, SMS off), so the assertion on the switches does not
            // depend on the seed.
            var seeded = (Patient.PushNotification, Patient.SmsNotification);
            (Patient.PushNotification, Patient.SmsNotification) = ("1", "0");
            try
            {
                // from the button of the notifications (the option of "Mi cuenta" opens the same page)
                TapText(OpenMyAccount(LogInPastIntro()), "Notificaciones");
                User.Click(ButtonWithText(WaitForPage<NotificationsPage>(), "Administrar notificaciones"));
                var manage = WaitForPage<NotificationsManagePage>();
                var switches = User.Descendants(manage).OfType<Switch>().ToList();
                // The first switch is push and the second is SMS.
                Assert.Equal(new[] { true, false }, switches.Select(s => s.IsToggled));

                switches[0].IsToggled = false;
                switches[1].IsToggled = true;
                // The settings are saved on leaving the page: popping triggers the save and its
                // toast.
                await manage.Navigation.PopAsync();

                Until(() => Phone.History.Any(s => s.Kind == Phone.Toast && s.Title == Message("NOTIFICATIONS_UPDATE")), "the toast");
                Assert.Equal(("0", "1"), (Patient.PushNotification, Patient.SmsNotification));
            }
            finally
            {
                (Patient.PushNotification, Patient.SmsNotification) = seeded;
            }
        }
    }
}
