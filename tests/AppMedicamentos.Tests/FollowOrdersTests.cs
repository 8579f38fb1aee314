/*
 * Checks the order-following screens against the server's store: the group counts, the list, the
 * detail, cancelling, the tracking map and the attachments. Tests reach a detail page through
 * OpenMyOrders and then OpenOrder, read what is visible with Texts and Shows, and compare it with
 * the stored orders. Orders are added, looked up and changed under lock (Store), and a test that
 * needs a cancellable order adds one first with NewOrderToProcess.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Server;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Orders;
using AppMedicamentos.Views.Security;
using Xamarin.Forms;
using Xamarin.Forms.StandIn;
using Xunit;
using User = Xamarin.Forms.StandIn.User;

namespace AppMedicamentos.Tests
{
    /// <summary>Jobs 19 to 22: the status of my orders (groups, list, detail), cancel an order, track an order on its way,
    /// see what I sent with an order.</summary>
    public class FollowOrdersTests : AppTest
    {
        // A group of the sample user's seeded orders
        private const string InProcess = "En proceso";

        public FollowOrdersTests(AppFixture fixture) : base(fixture)
        {
            // xUnit builds a new instance for every fact, so this runs before each test.
            DeliveredOrdersRated();
        }

        private Store Store => Fixture.Store;

        private Order StoredOrder(string id)
        {
            // Looks the order up under the store's lock.
            lock (Store) return Store.FindOrder(id);
        }

        /// <summary>Home "Gestionar Solicitudes": the groups of my orders.</summary>
        private static OrderStatusPage OpenMyOrders(Page home)
        {
            TapText(home, "Gestionar Solicitudes");
            return WaitForPage<OrderStatusPage>();
        }

        /// <summary>Taps the view (a group's frame, an attachment) that shows text in a span or a label.</summary>
        private static void TapRow(Element page, string text)
        {
            Element shown = null;
            // Waits for a Span or Label showing the text, since the rows load after the page
            // appears.
            Until(() => (shown = User.Descendants(page).FirstOrDefault(e => (e as Span)?.Text == text || (e as Label)?.Text == text)) != null,
                  "the row " + text);
            // Climbs from that text to the nearest view with a gesture recognizer, such as the
            // group's frame or the attachment row, and taps it.
            while (!(shown is View view && view.GestureRecognizers.Any()))
                shown = shown.Parent;
            User.Tap((View)shown);
        }

        /// <summary>From the groups: the group, then "Ver detalle" on the order.</summary>
        private static OrderStatusDetailPage OpenOrder(Page groups, string group, string orderId)
        {
            TapRow(groups, group);
            var list = WaitForPage<OrderStatusListPage>();
            // Picks the first "Ver detalle" button whose CommandParameter is the order id.
            User.Click(User.Descendants(list).OfType<Button>().First(b => b.Text == "Ver detalle" && (string)b.CommandParameter == orderId));
            return WaitForPage<OrderStatusDetailPage>();
        }

        /// <summary>Whether the user sees element: it and every view holding it are visible.</summary>
        private static bool Shows(Element element)
        {
            for (; element != null; element = element.Parent)
                if (element is VisualElement view && !view.IsVisible) return false;
            return true;
        }

        /// <summary>
        /// True when any visible button shows the text.
        /// </summary>
        private static bool ShowsButton(Page page, string text) =>
            User.Descendants(page).OfType<Button>().Any(b => b.Text == text && Shows(b));

        /// <summary>
        /// Takes span texts as well as label texts, so a group's name and its " (n)" count come out
        /// as consecutive entries.
        /// </summary>
        private static List<string> Texts(Page page) =>
            User.Descendants(page).Where(Shows).Select(e => (e as Span)?.Text ?? (e as Label)?.Text).Where(t => t != null).ToList();

        /// <summary>An order of the sample patient, to be processed (so cancellable), added to the server's store.</summary>
        private Order NewOrderToProcess(string comments = "")
        {
            // Adds an order with no status set, delivered two days from today; AddOrder's result
            // is what tests use for the order's Id.
            lock (Store)
                return Store.AddOrder(new Order
                {
                    IdentificationType = "CC", Identification = Document, UsrCreation = Document + "_CC", Channel = "VALLANO", Comments = comments,
                    IdCity = "1", IdEps = "1", IdAddress = "1", IdFranja = "1", DeliveryDate = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd")
                });
        }

        [Fact]
        public async Task Status_FromHomeAndMyAccount_GroupsListAndDetailOfMyOrders()
        {
            // A long comment, so the detail page offers "Ver más".
            var withComments = NewOrderToProcess("Dejar en la portería del edificio, con el vigilante de turno");
            var groups = OpenMyOrders(LogInPastIntro());
            List<Order> mine;
            // The user's orders are those where they are the patient or the creator.
            lock (Store) mine = Store.Orders.Where(o => o.Identification == Document || o.UsrCreation == Document + "_CC").ToList();
            // Any status other than "Entregado" or "Cancelado" counts as in process.
            Func<Order, string> groupOf = o => o.Status == "Entregado" || o.Status == "Cancelado" ? o.Status : InProcess;
            Action<Page> showsGroups = page =>
            {
                var texts = Texts(page);
                foreach (var group in new[] { InProcess, "Entregado", "Cancelado" })
                    Assert.Equal($" ({mine.Count(o => groupOf(o) == group)})", texts[texts.IndexOf(group) + 1]);
            };
            Until(() => Texts(groups).Contains(InProcess), "the groups");
            showsGroups(groups);

            TapRow(groups, InProcess);
            var list = WaitForPage<OrderStatusListPage>();
            var listed = Texts(list);
            foreach (var order in mine.Where(o => groupOf(o) == InProcess))
                Assert.Contains(order.Id.ToString(), listed);
            Assert.Contains("Por tratar", listed);
            Assert.Contains("En camino", listed);

            // Opens seeded order 1001.
            User.Click(User.Descendants(list).OfType<Button>().First(b => (string)b.CommandParameter == "1001"));
            var detail = WaitForPage<OrderStatusDetailPage>();
            var stored = StoredOrder("1001");
            var shown = Texts(detail);
            Assert.Equal("Pedido pendiente por entregar", detail.Title);
            Assert.Equal("1001", shown[shown.IndexOf("Pedido #") + 1]);
            foreach (var value in new[] { stored.Status, stored.City, stored.AddressName, stored.Address, stored.TimeZone, stored.Files[0].Name })
                Assert.Contains(value, shown);
            Assert.Contains(DateTime.Parse(stored.DeliveryDate).ToString("dd/MM/yyyy"), shown);
            // A short comment shows whole, so there is no "Ver más".
            Assert.False(ShowsButton(detail, "Ver más"));

            // a long comment: "Ver más" shows it whole
            await detail.Navigation.PopAsync();
            User.Click(User.Descendants(list).OfType<Button>().First(b => (string)b.CommandParameter == withComments.Id.ToString()));
            // Waits for a new detail page, different from the previous one, that shows "Ver más".
            Until(() => Phone.CurrentPage is OrderStatusDetailPage next && next != detail && ShowsButton(next, "Ver más"), "Ver más");
            detail = (OrderStatusDetailPage)Phone.CurrentPage;
            User.Click(ButtonWithText(detail, "Ver más"));
            // "Ver más" shows the whole comment in an alert.
            WaitForAlert(withComments.Comments);

            // "Mi cuenta" > "Estado de mis pedidos": the same groups
            User.Tap(User.Descendants(detail).OfType<ToolbarButton>().First().FindByName<StackLayout>("stlProfile"));
            TapText(WaitForPage<AdminProfilePage>(), "Estado de mis pedidos");
            var fromAccount = WaitForPage<OrderStatusPage>();
            Until(() => Texts(fromAccount).Contains(InProcess), "the groups from Mi cuenta");
            showsGroups(fromAccount);
        }

        [Fact]
        public void Cancel_Confirmed_TheServerCancelsNotifiesAndCanceledPageShows_ThenNoCancel()
        {
            var order = NewOrderToProcess();
            var id = order.Id.ToString();
            var detail = OpenOrder(OpenMyOrders(LogInPastIntro()), InProcess, id);
            Assert.True(ShowsButton(detail, "Cancelar"));

            // Sets the reply to the confirmation before the click shows it.
            Phone.Answer("Sí");
            User.Click(ButtonWithText(detail, "Cancelar"));
            var canceled = WaitForPage<OrderCanceledPage>();
            WaitForAlert(Store.Messages["CANCELAR_PEDIDO"]);
            Assert.Contains(Store.Messages["PEDIDO_CANCELADO"], Texts(canceled));
            lock (Store)
            {
                // The server marks the order cancelled by the user's "_CC" account and stores a
                // notification for it.
                Assert.Equal("Cancelado", order.Status);
                Assert.Equal(Document + "_CC", order.UserUpdate);
                Assert.Contains(Store.Notifications, n => n.OrderId == id && n.Status == "CANCELADO_USUARIO" && n.PatientIdentification == Document);
            }

            User.Click(ButtonWithText(canceled, "Volver al inicio"));
            // "Volver al inicio" returns home, and the order now sits in the "Cancelado" group
            // without a "Cancelar" button.
            var cancelled = OpenOrder(OpenMyOrders(WaitForPage<HomePage>()), "Cancelado", id);
            Assert.Equal("Cancelado", cancelled.Title);
            Assert.Contains(order.CommentsOrder, Texts(cancelled));
            Assert.False(ShowsButton(cancelled, "Cancelar"));
        }

        [Fact]
        public void Cancel_AnsweredNoOrRefusedByTheServer_KeepsTheOrder()
        {
            var order = NewOrderToProcess();
            var detail = OpenOrder(OpenMyOrders(LogInPastIntro()), InProcess, order.Id.ToString());

            // Answering "No" keeps the order, and the phone stays on the same detail page once
            // loading ends.
            Phone.Answer("No");
            User.Click(ButtonWithText(detail, "Cancelar"));
            WaitForAlert(Store.Messages["CANCELAR_PEDIDO"]);
            Until(() => !Phone.IsLoading, "the loading indicator hidden");
            Assert.Same(detail, Phone.CurrentPage);

            // meanwhile the pharmacy sends it: the server refuses and the app shows why
            lock (Store) order.Status = "En camino";
            var shown = Phone.History.Count;
            Phone.Answer("Sí");
            User.Click(ButtonWithText(detail, "Cancelar"));
            // Only alerts shown after the recorded history count match.
            var refused = WaitForAlert("ya no se puede cancelar", shown);
            Assert.Equal("Alerta", refused.Title);
            Until(() => !Phone.IsLoading, "the loading indicator hidden");
            Assert.Same(detail, Phone.CurrentPage);
            lock (Store)
            {
                Assert.Equal("En camino", order.Status);
                // A refused cancellation stores no notification for the order.
                Assert.DoesNotContain(Store.Notifications, n => n.OrderId == order.Id.ToString());
            }
        }

        [Fact]
        public void Tracking_OrderOnItsWay_OpensTheMapOnTheTrackingAddress()
        {
            var detail = OpenOrder(OpenMyOrders(LogInPastIntro()), InProcess, "1002");
            // Seeded order 1002 is already on its way, so it cannot be cancelled.
            Assert.False(ShowsButton(detail, "Cancelar"));

            User.Click(ButtonWithText(detail, "Seguimiento"));
            var map = WaitForPage<OrderMapPage>();
            Assert.Equal("Seguimiento al pedido 1002", map.Title);
            // The map page is a WebView whose source holds the tracking address.
            var url = new Uri(((UrlWebViewSource)((WebView)map.Content).Source).Url);
            var stored = StoredOrder("1002");
            Assert.Equal(Fixture.Server.Urls.First() + "/web/seguimiento", url.GetLeftPart(UriPartial.Path));
            var query = System.Web.HttpUtility.ParseQueryString(url.Query);
            Assert.Equal("1002", query["pedido"]);
            Assert.Equal(stored.TrackingAddress, query["direccion"]);
            // The latitude is parsed with the invariant culture so the decimal point reads the
            // same under any phone culture.
            Assert.Equal(stored.TransporterLatitude.Value, double.Parse(query["latitud"], System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public async Task Attachments_ImageOpensTheViewer_PdfOpensOnTheDevice_FormulaOpensItsDetail()
        {
            var groups = OpenMyOrders(LogInPastIntro());

            // a photo: downloaded to the phone and shown
            var detail = OpenOrder(groups, "Cancelado", "1004");
            var photo = StoredOrder("1004").Files[0];
            TapRow(detail, photo.Name);
            var viewer = WaitForPage<WatchImagePage>();
            Assert.Contains(photo.Name, Texts(viewer));
            // The photo was downloaded to a local file, whose bytes must match the stored content.
            var file = ((FileImageSource)viewer.FindByName<Image>("imgPath").Source).File;
            Assert.True(Shows(viewer.FindByName<Image>("imgPath")));
            Assert.Equal(photo.Content, File.ReadAllBytes(file));

            // a photo the server can't give at the moment: nothing is kept, and it shows once the server has it
            await viewer.Navigation.PopAsync();
            await detail.Navigation.PopAsync();
            await Phone.CurrentPage.Navigation.PopAsync();
            var later = new OrderFile { Name = "reverso.jpg", ContentType = "image/jpeg", Content = photo.Content };
            lock (Store) StoredOrder("1004").Files.Add(later);
            detail = OpenOrder(groups, "Cancelado", "1004");
            // Added so that it is listed, then removed before the tap, so the server can no longer
            // return it.
            lock (Store) StoredOrder("1004").Files.Remove(later);
            TapRow(detail, later.Name);
            WaitForAlert("Lo solucionaremos en breve");
            // Nothing is written next to the earlier download.
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(file), later.Name)));
            await detail.Navigation.PopAsync();
            await Phone.CurrentPage.Navigation.PopAsync();
            // Once the server has the file again, the same tap opens the viewer.
            lock (Store) StoredOrder("1004").Files.Add(later);
            detail = OpenOrder(groups, "Cancelado", "1004");
            TapRow(detail, later.Name);
            viewer = WaitForPage<WatchImagePage>();
            Assert.Equal(later.Content, File.ReadAllBytes(((FileImageSource)viewer.FindByName<Image>("imgPath").Source).File));
            // Removed again, so later steps and tests see the seeded files.
            lock (Store) StoredOrder("1004").Files.Remove(later);

            // a PDF: the device opens its address
            await viewer.Navigation.PopAsync();
            await detail.Navigation.PopAsync();
            await Phone.CurrentPage.Navigation.PopAsync();
            detail = OpenOrder(groups, "Entregado", "1003");
            var pdf = StoredOrder("1003").Files[0];
            TapRow(detail, pdf.Name);
            Until(() => Phone.History.Any(s => s.Kind == Phone.Uri), "the PDF opened");
            // A PDF is not downloaded: the phone opens its server address.
            Assert.Equal($"{Fixture.Server.Urls.First()}/api/orders/files/1003/{pdf.Name}", Phone.History.Last(s => s.Kind == Phone.Uri).Title);

            // an electronic formula: its treatments
            await detail.Navigation.PopAsync();
            await Phone.CurrentPage.Navigation.PopAsync();
            detail = OpenOrder(groups, InProcess, "1002");
            var formula = StoredOrder("1002").Formulas[0];
            // Tapping the formula's number opens its detail page, which shows the number, each
            // treatment's product description and the quantity.
            TapRow(detail, (string)formula["number"]);
            var shown = Texts(WaitForPage<FormulaDetailPage>());
            var treatment = formula["treatment"][0];
            Assert.Contains("Fórmula #" + formula["number"], shown);
            Assert.Contains((string)treatment["product"]["description"], shown);
            Assert.Contains(treatment["quantity"].ToString(), shown);
        }
    }
}
