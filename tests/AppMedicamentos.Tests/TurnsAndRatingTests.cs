/*
 * Drives the app through three patient flows against a shared fixture store: rating a delivered
 * order, requesting a turn, and listing then cancelling a waiting turn. Each test first edits
 * store records into the state it needs, then logs in, taps through pages and waits on the phone.
 * It ends by checking that the server changed those records. Dispose resets GPS permission and
 * position after every test, and the helpers find the patient's turns by the turn email and a
 * status.
 */
using AppMedicamentos.Controls;
using AppMedicamentos.Server;
using AppMedicamentos.Views;
using AppMedicamentos.Views.Quality;
using AppMedicamentos.Views.Security;
using AppMedicamentos.Views.Turns;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.StandIn;
using Xunit;
using User = Xamarin.Forms.StandIn.User;

namespace AppMedicamentos.Tests
{
    /// <summary>Jobs 23 to 25: rate a delivered order, request a turn, see and cancel my turns.</summary>
    public class TurnsAndRatingTests : AppTest, IDisposable
    {
        public TurnsAndRatingTests(AppFixture fixture) : base(fixture)
        {
        }

        /// <summary>The phone's GPS as the other tests expect it: no permission, no position.</summary>
        public void Dispose()
        {
            // xUnit calls this after each test in the class, so the permission and position
            // granted by the turn request test do not reach later tests.
            CrossPermissions.Status = PermissionStatus.Denied;
            CrossGeolocator.Position = null;
        }

        /// <summary>
        /// Turns are matched by this email rather than by the document, so it is looked up again on
        /// every call.
        /// </summary>
        private string TurnEmail => Fixture.Store.FindPatient("CC", Document).EmailTurn;

        /// <summary>
        /// Filters by both email and status; the tests pass TurnStatus.Waiting to find open turns.
        /// </summary>
        private List<Turn> MyTurns(string status) => Fixture.Store.Turns.Where(t => t.Email == TurnEmail && t.Status == status).ToList();

        /// <summary>
        /// Only an exact match of a Label or Span text anywhere under the page counts, so partial
        /// text returns false.
        /// </summary>
        private static bool Shows(Element page, string text) =>
            User.Descendants(page).Any(e => (e as Label)?.Text == text || (e as Span)?.Text == text);

        /// <summary>"Mi cuenta", then "Mis turnos".</summary>
        private static void OpenMyTurns(Page page)
        {
            TapText(OpenMyAccount(page), "Mis turnos");
        }

        [Fact]
        public void Rate_DeliveredOrderAskedOnTheHomePage_RatingStored()
        {
            var delivered = Fixture.Store.Orders.First(o => o.Identification == Document && o.Status == OrderStatus.Delivered);
            // With Qualification cleared, this order is the one the home page asks the patient to
            // rate.
            delivered.Qualification = null;

            LogIn(Start(), Cedula, Document, Password);
            TapText(WaitForPage<CarouselPage>(), "Saltar intro");
            var rate = WaitForPage<QualifyServicePage>();
            Assert.True(Shows(rate, delivered.Id.ToString()));

            rate.FindByName<Slider>("sldQualifier").Value = 4;
            // A slider value of 4 shows the label "Me gustó".
            Assert.Equal("Me gustó", Named<Label>(rate, "lblQualifyValueString").Text);
            User.Descendants(rate).OfType<CustomEditor>().Single().FindByName<Editor>("txtEditor").Text = "Llegó a tiempo";

            // rated meanwhile from another phone: the server refuses, and the rating page stays
            delivered.Qualification = "2";
            // The alert, together with the value still being "2", shows the server kept the other
            // phone's rating.
            User.Click(ButtonWithText(rate, "Calificar"));
            WaitForAlert("Lo solucionaremos en breve");
            Until(() => !Phone.IsLoading, "the rating answered");
            // Checking the page only after loading ends proves no navigation followed the refusal.
            Assert.Same(rate, Phone.CurrentPage);
            Assert.Equal("2", delivered.Qualification);

            // Clearing the rating again lets the same page submit; the stored "4" comes from the
            // slider and the comment comes from the editor.
            delivered.Qualification = null;
            User.Click(ButtonWithText(rate, "Calificar"));

            var thanks = WaitForPage<AfterQualifyServicePage>();
            Until(() => Shows(thanks, "¡Gracias!") && Shows(thanks, Message("PEDIDO_CALIFICADO")), "the thanks");
            Assert.Equal("4", delivered.Qualification);
            Assert.Equal("Llegó a tiempo", delivered.CommentQualification);
        }

        [Fact]
        public void RequestTurn_FromNoTurns_PlaceAndOffice_TurnCreated()
        {
            DeliveredOrdersRated();
            // Cancelling every waiting turn makes "Mis turnos" open on the no-turns page.
            MyTurns(TurnStatus.Waiting).ForEach(t => t.Status = TurnStatus.Cancelled);
            // The granted permission and the position decide which office is listed first; Dispose
            // undoes both.
            CrossPermissions.Status = PermissionStatus.Granted;
            CrossGeolocator.Position = new Position { Latitude = 4.6990, Longitude = -74.0300 }; // in Usaquén
            var home = LogInPastIntro();

            TapText(home, "Agendar un turno");
            // The portal opens as a Uri entry in Phone.History, whose Title holds the address.
            Until(() => Phone.History.Any(s => s.Kind == Phone.Uri), "the turn portal");
            Assert.Equal(Fixture.Server.Urls.First() + "/web/turnos", Phone.History.Last(s => s.Kind == Phone.Uri).Title);

            OpenMyTurns(home);
            User.Click(ButtonWithText(WaitForPage<NoHasTurnPage>(), "Pedir turno"));
            var place = WaitForPage<TurnCreatePage>();
            User.Click(ButtonWithText(place, "Continuar"));
            // Pressing Continuar with nothing picked gives one alert with one line per missing
            // field; line endings are normalized before comparing.
            Assert.Equal("El campo Departamento es requerido.\nEl campo Ciudad es requerido.\nEl campo EPS es requerido.",
                         WaitForAlert("es requerido").Text.Replace("\r\n", "\n"));

            Pick(place, "ddlStates", "Bogotá D.C.");
            // Each pick loads the next list, so the test waits for loading to end before picking
            // from it.
            Until(() => !Phone.IsLoading, "the cities");
            Pick(place, "ddlCities", "Bogotá D.C.");
            Until(() => !Phone.IsLoading, "the EPS");
            Pick(place, "ddlEps", "Sanitas EPS");
            Assert.Contains("Famisanar EPS", Phone.History.Last(s => s.Kind == Phone.ActionSheet).Text); // the EPS giving turns (filter 2)
            User.Click(ButtonWithText(place, "Continuar"));

            var offices = WaitForPage<TurnCreate2Page>();
            var list = Named<ListView>(offices, "ltvOrderList");
            Until(() => list.ItemsSource?.Cast<object>().Any() == true, "the offices");
            // The first list item is the office shown nearest to the given position, with one turn
            // ahead of the patient.
            var nearest = (AppMedicamentos.ViewModels.OfficeItemTurnViewModel)list.ItemsSource.Cast<object>().First();
            Assert.Equal("Vallano Usaquén 24 horas", nearest.OfficeName);
            Assert.Equal(1, nearest.TurnsToWait);
            TapText(offices, "Calle 119 # 6-30");

            var confirm = WaitForPage<TurnConfirmCreatePage>();
            Assert.True(Shows(confirm, "Vallano Usaquén 24 horas") && Shows(confirm, "Sanitas EPS") && Shows(confirm, "1"));
            // The answer is queued before the tap so that the confirmation question is answered
            // "Sí".
            Phone.Answer("Sí");
            User.Click(ButtonWithText(confirm, "Confirmar"));

            var created = WaitForPage<TurnCreatedPage>();
            var turn = Assert.Single(MyTurns(TurnStatus.Waiting));
            // 102 is the id of the office tapped by its address.
            Assert.Equal(102, turn.OfficeId);
            Until(() => Shows(created, turn.Number), "the new turn's number");
        }

        [Fact]
        public void MyTurns_ListsTheWaitingTurn_CancelIt_ThenNoTurns()
        {
            DeliveredOrdersRated();
            MyTurns(TurnStatus.Waiting).ForEach(t => t.Status = TurnStatus.Cancelled);
            // Reopening the first turn of this email leaves exactly one waiting turn.
            var waiting = Fixture.Store.Turns.First(t => t.Email == TurnEmail);
            waiting.Status = TurnStatus.Waiting;

            OpenMyTurns(LogInPastIntro());
            var turns = WaitForPage<TurnPage>();
            Until(() => Shows(turns, waiting.Number), "the waiting turn");
            Assert.True(Shows(turns, "Vallano Chapinero"));

            Phone.Answer("Sí");
            User.Click(ButtonWithText(turns, "Cancelar Turno"));
            WaitForAlert(Message("TURNO_CANCELADO"));
            var none = WaitForPage<NoHasTurnPage>();
            Until(() => Shows(none, Message("NO_HAY_TURNOS")), "no turns");
            Assert.Equal(TurnStatus.Cancelled, waiting.Status);
            // Cancelling from the app stores motive 10 along with the Cancelled status.
            Assert.Equal(10, waiting.CancelMotive);
        }
    }
}
