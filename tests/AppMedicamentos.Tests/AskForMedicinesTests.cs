/*
 * Drives the app through the whole medicine request as a user would, by tapping, typing and
 * picking in the page tree, then checks both what the screens show and what the server's store
 * recorded. The private helpers read and act on that tree. The walk methods chain them into steps,
 * and each step waits for the next page before returning it, so a test can begin at any step and
 * build on the earlier ones. Tests that change store data (parameters, service accounts,
 * vulnerable patients, covered cities) or the phone's location and permission put the values back
 * in finally blocks, so later steps start from the seeded state.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.ViewModels;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Orders;
using AppMedicamentos.Views.Security;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.StandIn;
using Xunit;
using User = Xamarin.Forms.StandIn.User;

namespace AppMedicamentos.Tests
{
    /// <summary>Jobs 9 to 18: ask for medicines, from "Solicitar medicamentos" to the order created.</summary>
    public class AskForMedicinesTests : AppTest
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every fact, so DeliveredOrdersRated runs
        /// before each test.
        /// </summary>
        public AskForMedicinesTests(AppFixture fixture) : base(fixture)
        {
            DeliveredOrdersRated();
        }

        #region What the user sees and does

        /// <summary>Whether the user sees element: it and every view holding it are visible.</summary>
        private static bool Visible(Element element)
        {
            // Walks up the Parent chain, so a hidden ancestor hides the element even when its own
            // IsVisible is true; a null element, or a chain with no VisualElement, counts as
            // visible.
            for (; element != null; element = element.Parent)
                if (element is VisualElement view && !view.IsVisible) return false;
            return true;
        }

        /// <summary>The texts the page shows.</summary>
        private static List<string> Texts(Element page) =>
            User.Descendants(page).OfType<Label>().Where(Visible).Select(l => l.Text).ToList();

        /// <summary>Waits until a picker's options have loaded (the user waits for them before opening it).</summary>
        private static void Loaded<T>(Func<MainViewModel, List<T>> options, string what) =>
            Until(() => options(MainViewModel.GetInstance())?.Any() == true && !Phone.IsLoading, what);

        /// <summary>Taps the picture showing image (an icon the user touches).</summary>
        private static void TapImage(Element page, string image) =>
            User.Tap(User.Descendants(page).OfType<Image>().First(i => i.Source?.ToString() == image));

        /// <summary>Types into the page's entry or editor showing placeholder.</summary>
        private static void TypeInto(Element page, string placeholder, string text) =>
            User.Descendants(page).OfType<InputView>().First(i => i.Placeholder == placeholder).Text = text;

        /// <summary>The list rows showing text.</summary>
        private static IEnumerable<Cell> Rows(Element page, string text) =>
            User.Descendants(page).OfType<ListView>().SelectMany(l => l.Cells).Where(c => User.Descendants(c).OfType<Label>().Any(t => t.Text == text));

        /// <summary>
        /// Taps the first row showing text through its ListView, passing the row's binding context
        /// as the tapped item; it throws when no row matches.
        /// </summary>
        private static void TapRow(Element page, string text)
        {
            var row = Rows(page, text).First();
            // The cast expects the cell's direct parent to be the ListView.
            User.TapItem((ListView)row.Parent, row.BindingContext);
        }

        /// <summary>Whether the radio button of the row showing text is checked.</summary>
        private static bool Checked(Element page, string text) => User.Descendants(Rows(page, text).Single()).OfType<RadioButton>().Single().IsChecked;

        /// <summary>The phone's back button.</summary>
        private static void Back() => Application.Current.MainPage.Navigation.PopAsync();

        /// <summary>A file on the phone (a photo, a scanned prescription).</summary>
        private string PhoneFile(string name, int size)
        {
            // CreateDirectory does nothing when the folder already exists, so repeated calls are
            // harmless.
            Directory.CreateDirectory(Fixture.DataFolder);
            var path = Path.Combine(Fixture.DataFolder, name);
            // The content is the bytes 0, 1, 2 and so on, wrapping at 256 through the byte cast: a
            // size of 300 gives 0 to 255 and then 0 to 43. Because the bytes are known, a test can
            // compare them with what the server received.
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());
            return path;
        }

        /// <summary>The drugstores listed, by name.</summary>
        private static List<string> Drugstores(DrugstorePage page) =>
            Named<StackLayout>(page, "slyMainContent").Children.Select(g => User.Descendants(g).OfType<Label>().First().Text).ToList();

        /// <summary>The phone stands near the Zona G drugstore, with the location allowed, while act runs.</summary>
        private static void AtZonaG(Action act)
        {
            // Grants the location permission and sets a fixed position, so the drugstore list can
            // be sorted by distance from it.
            CrossGeolocator.Position = new Plugin.Geolocator.Abstractions.Position { Latitude = 4.6540, Longitude = -74.0565 };
            CrossPermissions.Status = PermissionStatus.Granted;
            try
            {
                act();
            }
            finally
            {
                // Runs even when act throws, leaving no position and a denied permission for
                // whatever runs next.
                CrossGeolocator.Position = null;
                CrossPermissions.Status = PermissionStatus.Denied;
            }
        }

        #endregion

        #region The walk

        /// <summary>Logs in the sample user, past the intro, and taps the home tile "Solicitar medicamentos".</summary>
        protected OrderStartPage AskForMedicines()
        {
            // Each walk starts from a logged-in home page, so every test repeats the login and the
            // intro.
            TapText(LogInPastIntro(), "Solicitar medicamentos");
            return WaitForPage<OrderStartPage>();
        }

        /// <summary>"Pedir domicilio", then "Para mí" (or "Para alguien más") and "Continuar".</summary>
        protected Page ChooseWho(bool forMe = true)
        {
            // ChooseWho begins with AskForMedicines, so every later walk step begins there too.
            User.Click(ButtonWithText(AskForMedicines(), "Pedir domicilio"));
            var who = WaitForPage<WhoCreatePage>();
            if (!forMe) TapText(who, "Para alguien más");
            User.Click(ButtonWithText(who, "Continuar"));
            // The next page depends on who the order is for, so the return type is Page and
            // callers cast it to the page they expect.
            return forMe ? WaitForPage<OrderMakePage>() : (Page)WaitForPage<ThirdPeoplePage>();
        }

        /// <summary>Department, city and EPS on the order page, then "Continuar".</summary>
        protected void ChoosePlace(OrderMakePage page, string state, string city, string eps)
        {
            // Each picker's options depend on the previous choice. Loaded waits until the view
            // model's list has items and the loading indicator is off; without that wait, Pick
            // could meet an empty or stale list.
            Pick(page, "ddlStates", state);
            Loaded(m => m.OrderMake.CityList, "the department's cities");
            Pick(page, "ddlCities", city);
            Loaded(m => m.OrderMake.EPSList, "the city's EPS");
            Pick(page, "ddlEps", eps);
            User.Click(ButtonWithText(page, "Continuar"));
        }

        /// <summary>For me, Bogotá and Compensar EPS (home delivery, no electronic formula), the address listed first.</summary>
        protected OrderTakePhotoPage PhotoPage()
        {
            // Continuar on the address page keeps whichever address is already selected.
            ChoosePlace((OrderMakePage)ChooseWho(), "Bogotá D.C.", "Bogotá D.C.", "Compensar EPS");
            User.Click(ButtonWithText(WaitForPage<OrderMake2Page>(), "Continuar"));
            return WaitForPage<OrderTakePhotoPage>();
        }

        /// <summary>For me, Bogotá and Sanitas EPS (it has drugstores), "Droguería Vallano".</summary>
        protected DrugstorePage DrugstorePage()
        {
            ChoosePlace((OrderMakePage)ChooseWho(), "Bogotá D.C.", "Bogotá D.C.", "Sanitas EPS");
            // This EPS goes through the drugstore choice page rather than straight to the address
            // page.
            User.Click(ButtonWithText(WaitForPage<SelectDrugstorePage>(), "Droguería Vallano"));
            var page = WaitForPage<DrugstorePage>();
            // The list fills after the page appears, so callers would otherwise read an empty
            // list.
            Until(() => Drugstores(page).Any(), "the drugstores");
            return page;
        }

        /// <summary>Searches the drugstore by name and selects it.</summary>
        protected OrderTakePhotoPage SelectDrugstore(DrugstorePage page, string search, string name)
        {
            Type(page, "txtSearch", search);
            // The search runs when the icon is tapped, not while typing.
            TapImage(page, "Icon_Search");
            // Waits until the list holds exactly that one name, so the single visible
            // "Seleccionar" button belongs to it; Single throws if more than one is visible.
            Until(() => Drugstores(page).SequenceEqual(new[] { name }), "the drugstore found");
            User.Click(User.Descendants(page).OfType<Button>().Single(b => b.Text == "Seleccionar" && Visible(b)));
            return WaitForPage<OrderTakePhotoPage>();
        }

        /// <summary>Takes a photo of the prescription with the camera (saved as "Fórmula.png").</summary>
        protected void TakePhoto(OrderTakePhotoPage page, string path)
        {
            // The camera returns whichever path was set before the tap.
            Plugin.Media.CrossMedia.PhotoToTake = path;
            TapImage(page, "Camare");
            // The listed name does not depend on the file's name.
            Until(() => Texts(page).Contains("Fórmula.png"), "the photo");
        }

        /// <summary>"Continuar" to the delivery slots, the first day's slot, "Continuar" to the summary.</summary>
        protected OrderConfirmPage ChooseSlot(Page page, string slot)
        {
            // Takes any Page, so it works both from the photo page and from the electronic formula
            // page.
            User.Click(ButtonWithText(page, "Continuar"));
            var when = WaitForPage<OrderWhenReceive>();
            TapText(when, slot);
            User.Click(ButtonWithText(when, "Continuar"));
            return WaitForPage<OrderConfirmPage>();
        }

        /// <summary>"Continuar" on the summary: the order is sent.</summary>
        protected OrderCreatedPage Confirm(OrderConfirmPage page)
        {
            // Counts orders before the click, because the created page can appear before the
            // server has stored the order; after the wait, Store.Orders.Last() is the new order,
            // which the tests rely on.
            var orders = Fixture.Store.Orders.Count;
            User.Click(ButtonWithText(page, "Continuar"));
            var created = WaitForPage<OrderCreatedPage>();
            Until(() => Fixture.Store.Orders.Count > orders, "the order stored");
            return created;
        }

        #endregion

        [Fact]
        public void StartRequest_ShowsTheConditions_TheVulnerableOnes_OrTheModuleOff()
        {
            // The logged-in user's document, added to the vulnerable patients partway through.
            var patient = new AppMedicamentos.Server.PatientDocument("CC", Document);
            // This parameter switches the order module; the test sets it to "0" near the end and
            // back to "1" in finally.
            var module = Fixture.Store.Parameters.Single(p => p.Key == "OrderModule");
            // Removing this account from the store makes the vulnerability check fail.
            var vulnerability = Fixture.Store.ServiceAccounts.Single(a => a.UserName == "YOUR_USER_NAME");
            // The conditions are the visible labels whose text is one of the store's messages, in
            // page order.
            Func<Page, IEnumerable<string>> conditions = page => Texts(page).Where(Fixture.Store.Messages.ContainsValue);
            try
            {
                var start = AskForMedicines();
                // A patient who is not vulnerable sees three conditions, in this order.
                Assert.Equal(new[] { "THIRD_TEXT_TO_START_ORDER_NO_VULNERABLE", "SECOND_TEXT_TO_START_ORDER", "FIRST_TEXT_TO_START_ORDER" }.Select(Message),
                             conditions(start));
                // "Entrega presencial" shows a confirmation and then opens a web page.
                User.Click(ButtonWithText(start, "Entrega presencial"));
                WaitForAlert(Message("MESSAGE_CONFIRM_CANCEL_ORDER"));
                // Waits for the phone to open an address ending in that path.
                Until(() => Phone.History.Any(s => s.Kind == Phone.Uri && s.Title.EndsWith("web/turnos/entrega-presencial")), "the turns page");

                // Back returns home, and entering again reloads the start page, which now shows
                // two conditions, the second in its vulnerable variant, and hides "Entrega
                // presencial".
                Fixture.Store.VulnerablePatients.Add(patient);
                Back();
                TapText(WaitForPage<HomePage>(), "Solicitar medicamentos");
                start = WaitForPage<OrderStartPage>();
                Assert.Equal(new[] { "SECOND_TEXT_TO_START_ORDER", "FIRST_TEXT_TO_START_ORDER_VULNERABLE" }.Select(Message), conditions(start));
                Assert.False(Visible(ButtonWithText(start, "Entrega presencial")));

                // the vulnerability check fails: the usual conditions
                Fixture.Store.ServiceAccounts.Remove(vulnerability);
                Back();
                TapText(WaitForPage<HomePage>(), "Solicitar medicamentos");
                start = WaitForPage<OrderStartPage>();
                Assert.Equal(new[] { "THIRD_TEXT_TO_START_ORDER_NO_VULNERABLE", "SECOND_TEXT_TO_START_ORDER", "FIRST_TEXT_TO_START_ORDER" }.Select(Message),
                             conditions(start));
                // Put back before the module check so that only the module setting differs.
                Fixture.Store.ServiceAccounts.Add(vulnerability);

                module.Value = "0";
                // Restarts the app without a fresh install; with the module off, the tile only
                // shows an alert and the phone stays on the home page.
                TapText(Start(freshInstall: false), "Solicitar medicamentos");
                WaitForAlert(Message("MESSAGE_MODULE_OFF"));
                Assert.IsType<HomePage>(Phone.CurrentPage);
            }
            finally
            {
                // Restores all three even after a failed assert; the Contains check avoids adding
                // the account twice once the normal path has put it back.
                Fixture.Store.VulnerablePatients.Remove(patient);
                if (!Fixture.Store.ServiceAccounts.Contains(vulnerability)) Fixture.Store.ServiceAccounts.Add(vulnerability);
                module.Value = "1";
            }
        }

        [Fact]
        public void ForMyself_LeadsToDepartmentCityAndEps_ThenMyAddresses()
        {
            var make = (OrderMakePage)ChooseWho();
            // Tapping the picker's content frame opens an action sheet; the phone history records
            // its options and "Cancelar", separated by " | ".
            User.Tap(Named<CustomPicker>(make, "ddlStates").FindByName<Frame>("frmContent"));
            Assert.Equal("Antioquia | Bogotá D.C. | Cundinamarca | Valle del Cauca | Cancelar", Phone.History.Last(s => s.Kind == Phone.ActionSheet).Text);

            ChoosePlace(make, "Bogotá D.C.", "Bogotá D.C.", "Compensar EPS");
            var addresses = Texts(WaitForPage<OrderMake2Page>());
            Assert.Contains("¿A dónde quieres que sea enviado el pedido?", addresses);
            // Every available address of the user in that city must be listed; Assert.All also
            // passes when there is none.
            Assert.All(Fixture.Store.Addresses.Where(a => a.Identification == Document && a.IdCity == "1" && a.Available == "1"),
                       a => Assert.Contains(a.AddressName, addresses));
        }

        [Fact]
        public void ForAnotherPerson_TheirData_ThenTheOrderWithTheirDocumentAndPhone()
        {
            var third = (ThirdPeoplePage)ChooseWho(forMe: false);
            Pick(third, "ddlIdentificationType", "Tarjeta identidad");
            Type(third, "txtIdentification", "1098765432");
            // The first Continuar looks up the document, and the name fields only become visible
            // afterwards, hence the wait.
            User.Click(ButtonWithText(third, "Continuar"));
            Until(() => Visible(Named<EntryImage>(third, "txtName")), "the person's data");
            Type(third, "txtName", "Tomás");
            Type(third, "txtLastName", "Gómez");
            // The phone field is a different control type and is set through its Text property.
            Named<CustomRenderEntry>(third, "txtPhone").Text = "3157778899";
            Type(third, "txtEmail", "tomas.gomez@correo.co");
            User.Click(ButtonWithText(third, "Continuar"));

            // The other person has no saved address, so after the place the new address page opens
            // instead of the address list.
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
            // The order carries the other person's document type and number, while UsrCreation is
            // the logged-in user's document with "_CC".
            Assert.Equal(("TI", "1098765432", Document + "_CC"), (order.IdentificationType, order.Identification, order.UsrCreation));
            Assert.Equal("Casa de Tomás", Fixture.Store.Addresses.Single(a => a.IdAddress == order.IdAddress).AddressName);
            // The notification is stored after the order, so it is awaited before reading its
            // document and phone.
            Until(() => Fixture.Store.Notifications.Any(n => n.OrderId == order.Id.ToString()), "the notification");
            Assert.Equal(("TI", "1098765432", "3157778899"), Fixture.Store.Notifications.Where(n => n.OrderId == order.Id.ToString())
                .Select(n => (n.PatientIdentificationType, n.PatientIdentification, n.Phone)).Single());
        }

        [Fact]
        public void DepartmentCityAndEps_FromTheServer_EachOneRequired()
        {
            var make = (OrderMakePage)ChooseWho();
            // Passing the history count means only alerts shown after this point match.
            var shown = Phone.History.Count;
            User.Click(ButtonWithText(make, "Continuar"));
            // With nothing picked, a single alert lists all three required fields, one per line.
            Assert.Equal(string.Join(Environment.NewLine, "El campo Departamento es requerido.", "El campo Ciudad es requerido.", "El campo EPS es requerido."),
                         WaitForAlert("requerido", shown).Text);

            Pick(make, "ddlStates", "Antioquia");
            Loaded(m => m.OrderMake.CityList, "the department's cities");
            Pick(make, "ddlCities", "Medellín");
            Loaded(m => m.OrderMake.EPSList, "the city's EPS");
            var again = Phone.History.Count;
            User.Click(ButtonWithText(make, "Continuar"));
            // With department and city picked, only the EPS is still reported.
            Assert.Equal("El campo EPS es requerido.", WaitForAlert("requerido", again).Text);
            Pick(make, "ddlEps", "Salud Total EPS");
            // The history after the first alert holds the three action sheets opened by Pick, in
            // the order they were opened, each ending in "Cancelar".
            Assert.Equal(new[] { "Antioquia | Bogotá D.C. | Cundinamarca | Valle del Cauca | Cancelar", "Medellín | Envigado | Cancelar",
                                 "Nueva EPS | Sanitas EPS | Salud Total EPS | Cancelar" },
                         Phone.History.Skip(shown).Where(s => s.Kind == Phone.ActionSheet).Select(s => s.Text));

            // no saved address in Medellín: the new address page, for the city chosen
            User.Click(ButtonWithText(make, "Continuar"));
            var address = WaitForPage<AddressManagerPage>();
            // The new address page comes with the department and city already chosen.
            Assert.Equal(("Antioquia", "Medellín"), (Named<CustomPicker>(address, "ddlStates").Text, Named<CustomPicker>(address, "ddlCities").Text));
        }

        [Fact]
        public void HomeDelivery_AddOrPickAnAddress_OutOfCoverageRefused()
        {
            ChoosePlace((OrderMakePage)ChooseWho(), "Bogotá D.C.", "Bogotá D.C.", "Compensar EPS");
            var home = WaitForPage<OrderMake2Page>();
            TapText(home, "Agregar nueva ubicación");
            var address = WaitForPage<AddressManagerPage>();
            TypeInto(address, "Nombre ubicación", "Apartamento");
            TypeInto(address, "Dirección", "Calle 100 # 15-20");
            TypeInto(address, "Información adicional", "Torre 2");
            User.Click(ButtonWithText(address, "Confirmar"));
            // After "Confirmar" an alert shows, then the address list comes back.
            WaitForAlert(Message("UPDATED_LOCATION"));
            WaitForPage<OrderMake2Page>();
            // The address just added is the last one stored, saved with the user's document and
            // marked available.
            var stored = Fixture.Store.Addresses.Last();
            Assert.Equal(("Apartamento", "Calle 100 # 15-20", "Torre 2", "1", "CC", Document, "1"),
                         (stored.AddressName, stored.Address, stored.Comments, stored.IdCity, stored.IdentificationType, stored.Identification, stored.Available));
            // The new address comes back already selected.
            Assert.True(Checked(home, "Apartamento"));

            // Tapping another row moves the single check to it.
            TapRow(home, "Casa");
            Assert.True(Checked(home, "Casa"));
            Assert.False(Checked(home, "Apartamento"));
            // With the city removed from coverage, Continuar shows the coverage alert and stays on
            // the address page; finally adds the city back even if an assert fails.
            Fixture.Store.CoveredCities.Remove("11001");
            try
            {
                User.Click(ButtonWithText(home, "Continuar"));
                WaitForAlert(Message("VALIDACION_COBERTURA"));
                Assert.IsType<OrderMake2Page>(Phone.CurrentPage);
            }
            finally
            {
                Fixture.Store.CoveredCities.Add("11001");
            }
            // Once coverage is restored, the same address moves on to the photo page.
            User.Click(ButtonWithText(home, "Continuar"));
            WaitForPage<OrderTakePhotoPage>();
        }

        [Fact]
        public void PickUpAtADrugstore_ZonesNearestFirst_SearchAndSelect() => AtZonaG(() =>
        {
            var page = DrugstorePage();
            // At this position the nearest drugstore is listed first.
            Assert.Equal("Droguería Vallano Zona G", Drugstores(page)[0]);
            Pick(page, "ddlZone", "Chapinero");
            // Choosing a zone reloads the list, so the test waits for its two entries.
            Until(() => Drugstores(page).Count == 2, "the zone's drugstores");
            Assert.Equal(new[] { "Droguería Vallano Zona G", "Droguería Vallano Chapinero" }, Drugstores(page));
            Assert.Contains("A 65 m", Texts(page));

            SelectDrugstore(page, "chapinero", "Droguería Vallano Chapinero");
            // Selecting a drugstore stores an address for it, with Available "0", next to the
            // user's home addresses.
            var stored = Fixture.Store.Addresses.Single(a => a.Identification == Document && a.Pharmacy == "101");
            Assert.Equal(("Droguería Vallano Chapinero", "Carrera 13 # 54-20", "0"), (stored.AddressName, stored.Address, stored.Available));
        });

        [Fact]
        public void ElectronicFormula_ListedChosenAndSent()
        {
            // This EPS goes through the drugstore choice, and "Mi Domicilio" picks home delivery;
            // after the address, the flow reaches the electronic formula page instead of the photo
            // page.
            ChoosePlace((OrderMakePage)ChooseWho(), "Bogotá D.C.", "Bogotá D.C.", "Nueva EPS");
            User.Click(ButtonWithText(WaitForPage<SelectDrugstorePage>(), "Mi Domicilio"));
            User.Click(ButtonWithText(WaitForPage<OrderMake2Page>(), "Continuar"));
            var formulas = WaitForPage<ElectronicFormulaPage>();
            // Texts can hold nulls, hence the null-safe StartsWith.
            Assert.Equal(new[] { "Fórmula # 20200315-1001", "Fórmula # 20200314-0877" }, Texts(formulas).Where(t => t?.StartsWith("Fórmula #") == true));
            User.Click(ButtonWithText(formulas, "Continuar"));
            // Continuar with no formula checked shows an alert and stays on the page.
            WaitForAlert(Message("NO_SELECTED_ELECTRONIC_FORMULA"));

            // Checks only the second formula, through the checkbox in its header view.
            User.Descendants(formulas).OfType<FormulaHeaderView>().Single(f => f.NumerFormula == "20200314-0877")
                .FindByName<CheckBox>("ckcCheckBox").IsChecked = true;
            var confirm = ChooseSlot(formulas, "7:00 a. m. - 12:00 m.");
            Assert.Contains("Se tiene 1 fórmula(s) electronica(s) para enviar.", Texts(confirm));
            Confirm(confirm);
            var order = Fixture.Store.Orders.Last();
            // Only the checked formula is sent, with its treatments, and the order carries no
            // files.
            Assert.Equal(new[] { "20200314-0877" }, order.Formulas.Select(f => (string)f["number"]));
            Assert.Equal("Atorvastatina 20 mg tableta", (string)order.Formulas[0]["treatment"][0]["product"]["description"]);
            Assert.Empty(order.Files);
        }

        [Fact]
        public void PrescriptionFiles_CameraGalleryAndFiles_SeenDeletedAndSent()
        {
            var photo = PhotoPage();
            User.Click(ButtonWithText(photo, "Continuar"));
            // Continuar with nothing attached is refused with an alert.
            WaitForAlert("Debe adjuntar/capturar una imagen.");

            TakePhoto(photo, PhoneFile("camara.jpg", 100));
            Plugin.Media.CrossMedia.PhotoToPick = PhoneFile("galeria.png", 200);
            // Phone.Answer sets the reply to the action sheet that the next "addfile" tap opens,
            // choosing gallery here and file picker below.
            Phone.Answer("Galería");
            TapImage(photo, "addfile");
            Plugin.FilePicker.CrossFilePicker.FileToPick = PhoneFile("orden.pdf", 300);
            Phone.Answer("Archivos");
            TapImage(photo, "addfile");
            Until(() => Texts(photo).Contains("orden.pdf"), "the file");
            // The three attachments are listed in the order they were added.
            Assert.Equal(new[] { "Fórmula.png", "galeria.png", "orden.pdf" }, Texts(photo).SkipWhile(t => t != "Fórmula.png").Take(3));

            var rows = User.Descendants(photo).OfType<ListView>().Single().Cells;
            Func<int, string, Button> button = (row, image) => User.Descendants(rows[row]).OfType<Button>().Single(b => b.Image?.File == image);
            // Row 2 holds the PDF, whose eye button is hidden; the image rows show it.
            Assert.False(Visible(button(2, "eye")));
            User.Click(button(1, "eye"));
            var picture = WaitForPage<WatchImagePage>();
            Assert.Contains("galeria.png", Texts(picture));
            // The viewer shows the gallery file from the phone's data folder.
            Assert.Equal(Path.Combine(Fixture.DataFolder, "galeria.png"), User.Descendants(picture).OfType<FileImageSource>().Single(Visible).File);
            Back();
            WaitForPage<OrderTakePhotoPage>();
            // Deleting row 0 removes the camera photo, leaving two files.
            User.Click(button(0, "delete"));
            Until(() => !Texts(photo).Contains("Fórmula.png"), "the photo deleted");

            var confirm = ChooseSlot(photo, "12:00 m. - 6:00 p. m.");
            Assert.Contains("Se tiene 2 archivo(s) para enviar.", Texts(confirm));
            Confirm(confirm);
            var files = Fixture.Store.Orders.Last().Files;
            // The files are sent in list order, and the PDF's bytes arrive unchanged.
            Assert.Equal(new[] { ".png", ".pdf" }, files.Select(f => Path.GetExtension(f.Name)));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Fixture.DataFolder, "orden.pdf")), files[1].Content);
        }

        [Fact]
        public void DeliverySlot_FromTheServer_OrACustomDateAndTime()
        {
            var photo = PhotoPage();
            TakePhoto(photo, PhoneFile("formula-franja.jpg", 50));
            User.Click(ButtonWithText(photo, "Continuar"));
            var when = WaitForPage<OrderWhenReceive>();
            // Compensar EPS in Bogotá: three delivery days from the day after tomorrow, no Sundays, in the afternoon
            var days = Enumerable.Range(2, 4).Select(d => DateTime.Today.AddDays(d)).Where(d => d.DayOfWeek != DayOfWeek.Sunday).Take(3)
                .Select(d => new ZoneModel { DateZoneString = d.ToString("yyyy-MM-dd") }).ToList();
            // The expected days skip the first two, drop Sundays and keep three: if today is a
            // Friday, offsets 2 to 5 are Sunday to Wednesday, and dropping Sunday leaves Monday,
            // Tuesday and Wednesday. ZoneModel formats them the same way the page does.
            Assert.Equal(days.Select(d => d.DateZoneFormated), Texts(when).Where(t => days.Any(d => d.DateZoneFormated == t)));
            // The afternoon slot appears once for each of the three days.
            Assert.Equal(3, Texts(when).Count(t => t == "12:00 m. - 6:00 p. m."));
            User.Click(ButtonWithText(when, "Continuar"));
            // Continuar with no slot chosen is refused.
            WaitForAlert("El campo Franja horaria es requerido.");

            TapText(when, "¿No encuentras alguna opción para ti?");
            var custom = WaitForPage<CustomDeliveryDateTimePage>();
            // Picks the third listed day and the evening slot on the custom date page, which leads
            // straight to the summary.
            Pick(custom, "ddlDate", days[2].DateZoneFormated);
            TapText(custom, "6:00 p. m. - 9:00 p. m.");
            User.Click(ButtonWithText(custom, "Continuar"));
            var confirm = WaitForPage<OrderConfirmPage>();
            Assert.Contains(days[2].DateZoneFormated, Texts(confirm));
            Assert.Contains("6:00 p. m. - 9:00 p. m.", Texts(confirm));
            Confirm(confirm);
            var order = Fixture.Store.Orders.Last();
            // The order stores the date as "yyyy-MM-dd" along with the slot's id.
            Assert.Equal((days[2].DateZoneString, "3"), (order.DeliveryDate, order.IdFranja));
        }

        [Fact]
        public void Confirm_OrderCreatedAtTheDrugstore_Notified_MessageShown_BackHome() => AtZonaG(() =>
        {
            var photo = SelectDrugstore(DrugstorePage(), "zona g", "Droguería Vallano Zona G");
            TakePhoto(photo, PhoneFile("formula-drogueria.jpg", 64));
            var confirm = ChooseSlot(photo, "7:00 a. m. - 12:00 m.");
            Assert.Contains("Droguería Vallano Zona G", Texts(confirm));
            var created = Confirm(confirm);

            var order = Fixture.Store.Orders.Last();
            var address = Fixture.Store.Addresses.Single(a => a.Identification == Document && a.Pharmacy == "102");
            // The order points to the address stored for the selected drugstore, with the user's
            // document and the drugstore channel.
            Assert.Equal(("102", address.IdAddress, "2", "CC", Document, "VALLANO"),
                         (order.IdPharmacy, order.IdAddress, order.IdEps, order.IdentificationType, order.Identification, order.Channel));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Fixture.DataFolder, "formula-drogueria.jpg")), order.Files.Single().Content);
            // Formats the stored date through ZoneModel, as the created page does.
            var date = new ZoneModel { DateZoneString = order.DeliveryDate }.DateZoneFormated;
            // The created page shows exactly these three texts, the third filled with the date and
            // the slot.
            Assert.Equal(new[] { Message("PEDIDO_CREADO"), Message("PEDIDO_CREADO_MENSAJE_DROGUERIA"),
                                 string.Format(Message("PEDIDO_CREADO_HORARIO_DROGUERIA"), date, "7:00 a. m. - 12:00 m.") }, Texts(created));
            // The notification is stored after the order, with the "POR_TRATAR" status and the
            // user's phone.
            Until(() => Fixture.Store.Notifications.Any(n => n.OrderId == order.Id.ToString() && n.Status == "POR_TRATAR" && n.Phone == "3001234567"),
                  "the notification");

            User.Click(ButtonWithText(created, "Volver al inicio"));
            WaitForPage<HomePage>();
        });
    }
}
