using AppMedicamentos.Controls;
using AppMedicamentos.ViewModels;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Orders;
using AppMedicamentos.Views.Security;
using Xamarin.Forms;
using Xamarin.Forms.StandIn;
using Xunit;
using User = Xamarin.Forms.StandIn.User;

namespace AppMedicamentos.Tests
{
    /// <summary>Jobs 9 to 18: ask for medicines, from "Solicitar medicamentos" to the order created.</summary>
    public class AskForMedicinesTests : AppTest
    {
        // The sample user of stubs/Server/data.json
        private const string Document = "1020304050";
        private const string Password = "Clave.2020";
        private const string Cedula = "Cédula ciudadanía";

        public AskForMedicinesTests(AppFixture fixture) : base(fixture)
        {
        }

        private string Message(string name) => Fixture.Store.Messages[name];

        private static MainViewModel Main => MainViewModel.GetInstance();

        /// <summary>Waits until a picker's options have loaded (the user waits for them before opening it).</summary>
        private static void Loaded<T>(Func<List<T>> options, string what) => Until(() => options()?.Any() == true && !Phone.IsLoading, what);

        /// <summary>Waits until no loading indicator is up.</summary>
        private static void Settled() => Until(() => !Phone.IsLoading, "the loading indicator hidden");

        /// <summary>Taps the picture showing image (an icon the user touches).</summary>
        private static void TapImage(Element page, string image) =>
            User.Tap(User.Descendants(page).OfType<Image>().First(i => i.Source?.ToString() == image));

        /// <summary>Whether the user sees element: it and every view holding it are visible.</summary>
        private static bool Visible(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is VisualElement view && !view.IsVisible) return false;
            return true;
        }

        /// <summary>The texts the page shows.</summary>
        private static List<string> Texts(Element page) =>
            User.Descendants(page).OfType<Label>().Where(Visible).Select(l => l.Text).ToList();

        /// <summary>The phone's back button.</summary>
        private static void Back() => Application.Current.MainPage.Navigation.PopAsync();

        /// <summary>Logs in the sample user, past the intro, and taps the home tile "Solicitar medicamentos".</summary>
        protected HomePage Home()
        {
            LogIn(Start(), Cedula, Document, Password);
            TapText(WaitForPage<CarouselPage>(), "Saltar intro");
            return WaitForPage<HomePage>();
        }

        /// <summary>From the home tile to the conditions page.</summary>
        protected OrderStartPage AskForMedicines()
        {
            TapText(Home(), "Solicitar medicamentos");
            return WaitForPage<OrderStartPage>();
        }

        /// <summary>Conditions, "Pedir domicilio", then "Para mí" (or "Para alguien más") and "Continuar".</summary>
        protected Page ChooseWho(bool forMe = true)
        {
            User.Click(ButtonWithText(AskForMedicines(), "Pedir domicilio"));
            var who = WaitForPage<WhoCreatePage>();
            if (!forMe) TapText(who, "Para alguien más");
            User.Click(ButtonWithText(who, "Continuar"));
            return forMe ? WaitForPage<OrderMakePage>() : (Page)WaitForPage<ThirdPeoplePage>();
        }

        /// <summary>Department, city and EPS on the order page, then "Continuar".</summary>
        protected void ChoosePlace(OrderMakePage page, string state, string city, string eps)
        {
            Pick(page, "ddlStates", state);
            Loaded(() => Main.OrderMake.CityList, "the department's cities");
            Pick(page, "ddlCities", city);
            Loaded(() => Main.OrderMake.EPSList, "the city's EPS");
            Pick(page, "ddlEps", eps);
            User.Click(ButtonWithText(page, "Continuar"));
        }

        [Fact]
        public void StartRequest_ShowsTheConditions_TheVulnerableOnes_OrTheModuleOff()
        {
            var patient = new AppMedicamentos.Server.PatientDocument("CC", Document);
            var module = Fixture.Store.Parameters.Single(p => p.Key == "OrderModule");
            try
            {
                var start = AskForMedicines();
                Assert.Equal(new[] { "THIRD_TEXT_TO_START_ORDER_NO_VULNERABLE", "SECOND_TEXT_TO_START_ORDER", "FIRST_TEXT_TO_START_ORDER" }.Select(Message),
                             Texts(start).Where(t => Fixture.Store.Messages.ContainsValue(t)));
                User.Click(ButtonWithText(start, "Entrega presencial"));
                WaitForAlert(Message("MESSAGE_CONFIRM_CANCEL_ORDER"));
                Until(() => Phone.History.Any(s => s.Kind == Phone.Uri && s.Title.EndsWith("web/turnos/entrega-presencial")), "the turns page");

                Fixture.Store.VulnerablePatients.Add(patient);
                Back();
                TapText(WaitForPage<HomePage>(), "Solicitar medicamentos");
                start = WaitForPage<OrderStartPage>();
                Assert.Equal(new[] { "SECOND_TEXT_TO_START_ORDER", "FIRST_TEXT_TO_START_ORDER_VULNERABLE" }.Select(Message),
                             Texts(start).Where(t => Fixture.Store.Messages.ContainsValue(t)));
                Assert.False(Visible(ButtonWithText(start, "Entrega presencial")));

                module.Value = "0";
                TapText(Start(freshInstall: false), "Solicitar medicamentos");
                WaitForAlert(Message("MESSAGE_MODULE_OFF"));
                Assert.IsType<HomePage>(Phone.CurrentPage);
            }
            finally
            {
                Fixture.Store.VulnerablePatients.Remove(patient);
                module.Value = "1";
            }
        }

        /// <summary>Types into the page's entry or editor showing placeholder, as the user does.</summary>
        private static void TypeInto(Element page, string placeholder, string text) =>
            User.Descendants(page).OfType<InputView>().First(i => i.Placeholder == placeholder).Text = text;

        /// <summary>Taps the row of list that shows text.</summary>
        private static void TapRow(Element page, string text)
        {
            var list = User.Descendants(page).OfType<ListView>().First(l => l.Cells.Any(c => User.Descendants(c).OfType<Label>().Any(t => t.Text == text)));
            User.TapItem(list, list.Cells.First(c => User.Descendants(c).OfType<Label>().Any(t => t.Text == text)).BindingContext);
        }

        /// <summary>A file on the phone (a photo, a scanned prescription).</summary>
        private string PhoneFile(string name, int size)
        {
            Directory.CreateDirectory(Fixture.DataFolder);
            var path = Path.Combine(Fixture.DataFolder, name);
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());
            return path;
        }

        /// <summary>For me, Bogotá and Compensar EPS (home delivery, no electronic formula), the first saved address.</summary>
        protected OrderTakePhotoPage PhotoPage()
        {
            ChoosePlace((OrderMakePage)ChooseWho(), "Bogotá D.C.", "Bogotá D.C.", "Compensar EPS");
            User.Click(ButtonWithText(WaitForPage<OrderMake2Page>(), "Continuar"));
            return WaitForPage<OrderTakePhotoPage>();
        }

        /// <summary>Takes a photo of the prescription with the camera.</summary>
        protected void TakePhoto(OrderTakePhotoPage page, string path)
        {
            Plugin.Media.CrossMedia.PhotoToTake = path;
            TapImage(page, "Camare");
            Settled();
        }

        /// <summary>"Continuar" to the delivery slots, the first day's slot, "Continuar" to the summary.</summary>
        protected OrderConfirmPage ChooseSlot(Page page, string slot)
        {
            User.Click(ButtonWithText(page, "Continuar"));
            var when = WaitForPage<OrderWhenReceive>();
            TapText(when, slot);
            User.Click(ButtonWithText(when, "Continuar"));
            return WaitForPage<OrderConfirmPage>();
        }

        /// <summary>"Continuar" on the summary: the order is sent.</summary>
        protected OrderCreatedPage Confirm(OrderConfirmPage page)
        {
            var orders = Fixture.Store.Orders.Count;
            User.Click(ButtonWithText(page, "Continuar"));
            var created = WaitForPage<OrderCreatedPage>();
            Until(() => Fixture.Store.Orders.Count > orders, "the order stored");
            return created;
        }

        [Fact]
        public void ForMyself_LeadsToDepartmentCityAndEps_ThenMyAddresses()
        {
            var make = (OrderMakePage)ChooseWho();
            User.Tap(Named<CustomPicker>(make, "ddlStates").FindByName<Frame>("frmContent"));
            Assert.Equal("Antioquia | Bogotá D.C. | Cundinamarca | Valle del Cauca | Cancelar", Phone.History.Last(s => s.Kind == Phone.ActionSheet).Text);

            ChoosePlace(make, "Bogotá D.C.", "Bogotá D.C.", "Compensar EPS");
            var addresses = Texts(WaitForPage<OrderMake2Page>());
            Assert.Contains("¿A dónde quieres que sea enviado el pedido?", addresses);
            Assert.All(Fixture.Store.Addresses.Where(a => a.Identification == Document && a.IdCity == "1" && a.Available == "1"),
                       a => Assert.Contains(a.AddressName, addresses));
        }

        [Fact]
        public void ForAnotherPerson_TheirDataThenTheOrderWithTheirDocumentAndPhone()
        {
            var third = (ThirdPeoplePage)ChooseWho(forMe: false);
            Pick(third, "ddlIdentificationType", "Tarjeta identidad");
            Type(third, "txtIdentification", "1098765432");
            User.Click(ButtonWithText(third, "Continuar"));
            Until(() => Visible(Named<EntryImage>(third, "txtName")), "the person's data");
            Type(third, "txtName", "Tomás");
            Type(third, "txtLastName", "Gómez");
            Named<CustomRenderEntry>(third, "txtPhone").Text = "3157778899";
            Type(third, "txtEmail", "tomas.gomez@correo.co");
            User.Click(ButtonWithText(third, "Continuar"));

            ChoosePlace(WaitForPage<OrderMakePage>(), "Bogotá D.C.", "Bogotá D.C.", "Compensar EPS");
            var address = WaitForPage<AddressManagerPage>();
            TypeInto(address, "Nombre ubicación", "Casa de Tomás");
            TypeInto(address, "Dirección", "Calle 26 # 68-10");
            TypeInto(address, "Información adicional", "Casa 4");
            User.Click(ButtonWithText(address, "Confirmar"));
            var home = WaitForPage<OrderMake2Page>();
            Assert.Contains("¿A dónde quieres que sea enviado el pedido de esa persona?", Texts(home));
            User.Click(ButtonWithText(home, "Continuar"));
            var photo = WaitForPage<OrderTakePhotoPage>();
            TakePhoto(photo, PhoneFile("formula-tomas.jpg", 10));
            Confirm(ChooseSlot(photo, "12:00 m. - 6:00 p. m."));

            var order = Fixture.Store.Orders.Last();
            Assert.Equal(("TI", "1098765432", Document + "_CC"), (order.IdentificationType, order.Identification, order.UsrCreation));
            Assert.Equal("Casa de Tomás", Fixture.Store.Addresses.Single(a => a.IdAddress == order.IdAddress && a.Identification == "1098765432").AddressName);
            Until(() => Fixture.Store.Notifications.Any(n => n.OrderId == order.Id.ToString()), "the notification");
            Assert.Equal(("TI", "1098765432", "3157778899"), Fixture.Store.Notifications.Where(n => n.OrderId == order.Id.ToString())
                .Select(n => (n.PatientIdentificationType, n.PatientIdentification, n.Phone)).Single());
        }

        [Fact]
        public void DepartmentCityAndEps_FromTheServer_EachOneRequired()
        {
            var make = (OrderMakePage)ChooseWho();
            var shown = Phone.History.Count;
            User.Click(ButtonWithText(make, "Continuar"));
            Assert.Equal(string.Join(Environment.NewLine, "El campo Departamento es requerido.", "El campo Ciudad es requerido.", "El campo EPS es requerido."),
                         WaitForAlert("requerido", shown).Text);

            Pick(make, "ddlStates", "Antioquia");
            Loaded(() => Main.OrderMake.CityList, "the department's cities");
            Pick(make, "ddlCities", "Medellín");
            Loaded(() => Main.OrderMake.EPSList, "the city's EPS");
            var again = Phone.History.Count;
            User.Click(ButtonWithText(make, "Continuar"));
            Assert.Equal("El campo EPS es requerido.", WaitForAlert("requerido", again).Text);
            Pick(make, "ddlEps", "Salud Total EPS");
            Assert.Equal(new[] { "Antioquia | Bogotá D.C. | Cundinamarca | Valle del Cauca | Cancelar", "Medellín | Envigado | Cancelar",
                                 "Nueva EPS | Sanitas EPS | Salud Total EPS | Cancelar" },
                         Phone.History.Skip(shown).Where(s => s.Kind == Phone.ActionSheet).Select(s => s.Text));

            User.Click(ButtonWithText(make, "Continuar"));
            var address = WaitForPage<AddressManagerPage>();
            Assert.Equal(("Antioquia", "Medellín"), (Named<CustomPicker>(address, "ddlStates").Text, Named<CustomPicker>(address, "ddlCities").Text));
        }
    }
}
