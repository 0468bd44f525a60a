/*
 * Tests of the hotel staff's chat list and link list, run against the in-process server set up by
 * the base class. Each test seeds the store with reservations through Guest and with chat messages
 * through Message. It grants a licence with the guest app module, because the server's own licence
 * refuses everything. It then renders the page, clicks and types in it, and checks the table rows,
 * the store or the mail pickup folder. The seed data goes in before Render, so the page's first
 * load already sees it.
 */
using Bunit;
using GuestJourney.Client.Pages.Frontend.Hotel;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace GuestJourney.Tests
{
    /// <summary>The hotel staff's guest chat and link list.</summary>
    public class StaffTests : GuestJourneyTest
    {
        /// <summary>
        /// Writes a chat message straight into the store, bypassing the page. Guest messages use
        /// the sender "Gast"; the staff's answers come back with "Hotel".
        /// </summary>
        private void Message(ReservationDTO reservation, string sender, bool read, string text = "Hallo") => Store.ChatMessages.Add(new ChatMessageDTO
        {
            Id = Guid.NewGuid(), HotelId = HotelId, ReservationId = reservation.Id, Sender = sender, Text = text, isRead = read, SendDateTime = DateTime.Now
        });

        /// <summary>
        /// Builds a reservation on top of AddReservation. Arrival and departure are day offsets
        /// from today, so -1 and 1 mean yesterday to tomorrow, which counts as in the house.
        /// </summary>
        private ReservationDTO Guest(string firstName, string lastName, int arrival, int departure, Action<ReservationDTO> change = null) => AddReservation(x =>
        {
            // The link list's first column shows this e-mail. Its part before the '@' is the
            // lowercased first name, which the link tests sort and pick rows by.
            x.ReservationAddress = new AddressDTO { Id = Guid.NewGuid(), FirstName = firstName, LastName = lastName, Email = firstName.ToLower() + "@example.org" };
            // Gives each reservation a distinct number, such as R-Anna, which the link search also
            // matches.
            x.RegNr = "R-" + firstName;
            (x.Arrival, x.Departure) = (DateTime.Today.AddDays(arrival), DateTime.Today.AddDays(departure));
            // Runs after the defaults above, so a caller can override any of them, RegNr included.
            change?.Invoke(x);
        });

        /// <summary>
        /// The fifth cell of each body row holds the guest name as "first last", which the chat
        /// tests compare.
        /// </summary>
        private static string[] Names(IRenderedComponent<ChatIndex> page) => page.FindAll("tbody tr").Select(x => x.Children[4].TextContent).ToArray();

        [Fact]
        public void WithoutALicenceTheStaffPagesEndOnThePublicPage()
        {
            // No licence is granted here, so the page gets the refusing licence and leaves for the
            // hotel's public page.
            Context.Render<ChatIndex>(p => p.Add(x => x.HotelId, HotelId))
                .WaitForAssertion(() => Assert.EndsWith("/Home/guestinformation/" + HotelId, Navigation.Uri));

            // Moves away first, so the second assertion can't pass on the address the first page
            // left behind.
            Navigation.NavigateTo("/");
            Context.Render<LinkList>(p => p.Add(x => x.HotelId, HotelId))
                .WaitForAssertion(() => Assert.EndsWith("/Home/guestinformation/" + HotelId, Navigation.Uri));
        }

        [Fact]
        public async Task StaffReadsAGuestsMessageAndAnswers()
        {
            GrantLicence(x => x.GuestApp = true);
            var anna = Guest("Anna", "Berger", 0, 2);
            Message(anna, "Gast", false, "Wann gibt es Frühstück?");
            var page = Context.Render<ChatIndex>(p => p.Add(x => x.HotelId, HotelId));
            // The badge counts the reservation's unread guest messages: one unread message shows
            // "1".
            Assert.Equal("1", page.WaitForElement("tbody .newMessage").TextContent);
            // The open link has no content of its own, so app.css must keep it a visible 24px box.
            AssertIsABox(Style(page, ".link-openReservation"));

            await page.Find(".link-openReservation").ClickAsync();
            // The chat opens once the guest's messages are stored as read.
            Assert.Contains("Wann gibt es Frühstück?", page.WaitForElement(".chat-content-container").TextContent);
            // Opening the chat has already marked the only message read in the store.
            Assert.True(Store.ChatMessages.Single().isRead);

            await page.Find("textarea").ChangeAsync("Von 7 bis 10 Uhr.");
            await page.FindAll("button").First(x => x.TextContent == "Senden").ClickAsync();
            page.WaitForAssertion(() => Assert.Contains("Von 7 bis 10 Uhr.", page.Find(".chat-content-container").TextContent));
            var answer = Store.ChatMessages.Last();
            // The stored answer carries the staff sender and the reservation's Id.
            Assert.Equal(("Hotel", "Von 7 bis 10 Uhr.", anna.Id), (answer.Sender, answer.Text, answer.ReservationId));

            await page.FindAll("button").First(x => x.TextContent == "Zurück zur Liste").ClickAsync();
            // The list is empty now because its default filter shows only reservations with unread
            // messages, and the one message has been read.
            Assert.Empty(page.FindAll("tbody tr"));
        }

        [Fact]
        public async Task EachFilterShowsItsReservations()
        {
            GrantLicence(x => x.GuestApp = true);
            // One reservation is in the house with an unread message, one has left with a read
            // message, and one arrives in three days with no messages.
            Message(Guest("Anna", "Unread", -1, 1), "Gast", false);
            Message(Guest("Bert", "Read", -5, -3), "Gast", true);
            Guest("Carla", "Coming", 3, 5);
            var page = Context.Render<ChatIndex>(p => p.Add(x => x.HotelId, HotelId));

            page.WaitForAssertion(() => Assert.Equal(new[] { "Anna Unread" }, Names(page)));
            foreach (var (filter, names) in new[] { ("Gelesen", "Bert Read"), ("Zukünftig", "Carla Coming"), ("Im Haus", "Anna Unread"), ("Ungelesen", "Anna Unread") })
            {
                // Each filter keeps exactly one of the three reservations; the first guest counts
                // both as in the house and as unread.
                await page.FindAll(".filter-buttons-reservation button").Single(x => x.TextContent == filter).ClickAsync();
                Assert.Equal(names.Split(','), Names(page));
                // Only the clicked filter button carries the active class.
                Assert.Equal("filter-active", page.FindAll(".filter-buttons-reservation button").Single(x => x.TextContent == filter).ClassName);
            }
        }

        [Fact]
        public async Task ChatListIsSearchedAndSorted()
        {
            GrantLicence(x => x.GuestApp = true);
            foreach (var (first, last, unread) in new[] { ("Anna", "Berger", 2), ("Bert", "Bergmann", 1), ("Carla", "Meier", 3) })
            {
                var reservation = Guest(first, last, 0, 2);
                for (var i = 0; i < unread; i++)
                {
                    Message(reservation, "Gast", false);
                }
            }
            var page = Context.Render<ChatIndex>(p => p.Add(x => x.HotelId, HotelId));
            // The first load orders rows by unread count ascending (1, 2, 3), not by name.
            page.WaitForAssertion(() => Assert.Equal(new[] { "Bert Bergmann", "Anna Berger", "Carla Meier" }, Names(page)));
            Assert.Equal(new[] { "1", "2", "3" }, page.FindAll("tbody .newMessage").Select(x => x.TextContent));

            // The name header sorts ascending on its first click and descending on its second.
            await page.FindAll("thead th")[4].ClickAsync();
            Assert.Equal(new[] { "Anna Berger", "Bert Bergmann", "Carla Meier" }, Names(page));
            await page.FindAll("thead th")[4].ClickAsync();
            Assert.Equal(new[] { "Carla Meier", "Bert Bergmann", "Anna Berger" }, Names(page));

            // Matching ignores case, so "BERG" finds both Berger and Bergmann.
            await page.Find("input").InputAsync("BERG");
            await page.Find("input").KeyDownAsync(new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { Code = "Enter" });
            // A search starts again from the list as it came, unsorted.
            Assert.Equal(new[] { "Anna Berger", "Bert Bergmann" }, Names(page));
            // Each hit is wrapped in a styled span that keeps the row's own spelling, "Berg".
            Assert.Equal(new[] { "Berg", "Berg" }, page.FindAll("tbody span[style]").Select(x => x.TextContent));
            Assert.NotEqual("rgba(0, 0, 0, 0)", Style(page, "tbody span[style]").GetPropertyValue("background-color"));
        }

        [Fact]
        public async Task LinksAreSortedByEachColumnInBothDirections()
        {
            GrantLicence(x => x.GuestApp = true);
            // The first guest alone has guest data ready and is paid. The second alone is checked
            // in (status "1"), and the RegNr values 3, 1, 2 give a third sort order.
            Guest("Anna", "A", 1, 3, x => { x.GuestDataReady = true; x.OutstandingAmount = 0; x.RegNr = "3"; });
            Guest("Bert", "B", 2, 4, x => { x.ReservationStatus = "1"; x.RegNr = "1"; });
            Guest("Carla", "C", 0, 5, x => x.RegNr = "2");
            var page = Context.Render<LinkList>(p => p.Add(x => x.HotelId, HotelId));
            string[] Emails() => page.FindAll("tbody tr").Select(x => x.Children[0].TextContent.Split('@')[0]).ToArray();
            page.WaitForElements("tbody tr", 3);

            // The list starts as sorted by e-mail ascending, so that header's first click sorts descending.
            foreach (var (column, firstClick) in new[] { (0, "carla bert anna"), (1, "carla anna bert"), (2, "anna bert carla"), (3, "bert carla anna") })
            {
                await page.FindAll("thead th")[column].ClickAsync();
                // After the first click, arrival, departure and number sort ascending. For
                // example, arrivals 0, 1, 2 give carla, anna, bert.
                Assert.Equal(firstClick.Split(' '), Emails());
                await page.FindAll("thead th")[column].ClickAsync();
                Assert.Equal(firstClick.Split(' ').Reverse(), Emails());
            }
            // Guest data filled in, paid, checked in: the one guest that has it comes last, then first.
            foreach (var (column, guest) in new[] { (4, "anna"), (5, "anna"), (6, "bert") })
            {
                await page.FindAll("thead th")[column].ClickAsync();
                // Ascending puts false before true, so the one guest with the flag moves last,
                // then first.
                Assert.Equal(guest, Emails().Last());
                await page.FindAll("thead th")[column].ClickAsync();
                Assert.Equal(guest, Emails().First());
            }
            // The last sort puts the checked-in guest first; that row's third checkbox shows the
            // check-in.
            Assert.True(page.FindAll("tbody tr")[0].QuerySelectorAll("input")[2].HasAttribute("checked"));
        }

        [Fact]
        public async Task LinksAreSearchedRefreshedCopiedAndTheInvitationSentAgain()
        {
            GrantLicence(x => x.GuestApp = true);
            // This address contains the search text twice, once in each spelling.
            var anna = Guest("Anna", "Berger", 1, 3, x => x.ReservationAddress.Email = "Anna.Berger@anna.example");
            Guest("Bert", "Meier", 2, 4);
            Store.EmailTemplates.Items.Add(new EmailTemplateDTO
            {
                Id = Guid.NewGuid(), HotelId = HotelId, EmailTemplateType = EmailTemplateType.InitialEmail, Language = Languages.Deutsch,
                TextBetreff = "Ihr Aufenthalt", Template = "<p>Hallo {FirstName}, {Link}</p>"
            });
            var page = Context.Render<LinkList>(p => p.Add(x => x.HotelId, HotelId));
            page.WaitForElements("tbody tr", 2);

            await page.Find("input").InputAsync("anna");
            await page.Find("input").KeyDownAsync(new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { Code = "Enter" });
            // Only the first guest's address or number contains "anna", so one row remains.
            Assert.Single(page.FindAll("tbody tr"));
            // Each hit is marked in its own spelling: in the e-mail address and the reservation number R-Anna.
            Assert.Equal(new[] { "Anna", "anna", "Anna" }, page.FindAll("tbody span[style]").Select(x => x.TextContent));

            Guest("Carla", "Neu", 5, 6);
            // Refreshing reloads from the server, so the guest added after rendering appears and
            // all three rows show.
            await page.FindAll("button").First(x => x.TextContent == "Aktualisieren").ClickAsync();
            page.WaitForElements("tbody tr", 3);

            // A date is found as the list shows it, in any culture.
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            // The date is typed as dd.MM.yyyy even under en-US. Only the first guest has a date
            // one day from today, so one row matches.
            await page.Find("input").InputAsync(anna.Arrival.ToString("dd.MM.yyyy"));
            await page.Find("input").KeyDownAsync(new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { Code = "Enter" });
            Assert.Single(page.FindAll("tbody tr"));

            var row = page.FindAll("tbody tr").Single(x => x.Children[0].TextContent.StartsWith("Anna"));
            await row.QuerySelectorAll("button")[0].ClickAsync();
            // The first button copies the guest link, built from the base URI, the hotel Id and
            // the reservation Id.
            Assert.Equal($"{Navigation.BaseUri}Home/{HotelId}/{anna.Id}", Context.JSInterop.VerifyInvoke("navigator.clipboard.writeText").Arguments[0]);

            await page.FindAll("tbody tr").Single(x => x.Children[0].TextContent.StartsWith("Anna")).QuerySelectorAll("button")[1].ClickAsync();
            // The second button resends the invitation from the German initial template. The mail
            // reaches the pickup folder later, so the check is retried until exactly one file
            // names the guest's address.
            await Eventually(async () => Assert.Contains("To: Anna.Berger@anna.example", File.ReadAllText(Directory.GetFiles(MailFolder).Single())));
        }
    }
}
