using AngleSharp;
using AngleSharp.Css;
using AngleSharp.Css.Dom;
using AngleSharp.Dom;
using Bunit;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// Each test starts its own stand-in; one at a time keeps the waits of a busy machine short.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GuestJourney.Tests
{
    /// <summary>
    /// The stand-in server in-process with the tests' seed data, and a bUnit context that holds the client's
    /// services as Program registers them, calling that server.
    /// </summary>
    public abstract class GuestJourneyTest : IDisposable
    {
        public const string HotelId = "00000000-0000-0000-0000-0000000000b1";

        protected readonly WebApplicationFactory<Program> Server;
        protected readonly BunitContext Context = new();
        protected readonly HttpClient Http;

        /// <summary>Where the stand-in delivers the mail that this test sends.</summary>
        protected readonly string MailFolder = Path.Combine(Path.GetTempPath(), "guestjourney-mail-" + Guid.NewGuid());
        private readonly HeldAnswers heldAnswers = new();

        /// <summary>Holds back the answers that a test holds.</summary>
        private sealed class HeldAnswers : DelegatingHandler
        {
            public string Path;
            public readonly TaskCompletionSource Release = new(TaskCreationOptions.RunContinuationsAsynchronously);

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var response = await base.SendAsync(request, cancellationToken);
                if (Path != null && request.RequestUri.AbsolutePath.StartsWith(Path))
                {
                    await Release.Task;
                }
                return response;
            }
        }

        /// <summary>Holds back the answers to the requests whose path starts with the text until the test completes the source.</summary>
        protected TaskCompletionSource HoldAnswers(string path)
        {
            heldAnswers.Path = path;
            return heldAnswers.Release;
        }

        static GuestJourneyTest()
        {
            // The pages wait for the stand-in, which shares the machine with the other tests.
            BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(30);
            // The guest app offers the check-in from the hotel's arrival time (14:00) on: the tests run in the
            // time zone where it is now about 18:00, whenever they run.
            var offset = (18 - DateTime.UtcNow.Hour + 36) % 24 - 12;
            Environment.SetEnvironmentVariable("TZ", offset == 0 ? "Etc/UTC" : $"Etc/GMT{(offset > 0 ? "-" : "+")}{Math.Abs(offset)}");
            TimeZoneInfo.ClearCachedData();
        }

        protected GuestJourneyTest()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("de-DE");
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Server = new WebApplicationFactory<Program>().WithWebHostBuilder(host => host
                .UseSetting("SeedFile", Path.Combine(AppContext.BaseDirectory, "seed.json"))
                .UseSetting("MailPickupFolder", MailFolder));
            Http = Server.CreateDefaultClient(new CookieContainerHandler(), heldAnswers);
            Context.JSInterop.Mode = JSRuntimeMode.Loose;
            GuestJourney.Client.Program.AddServices(Context.Services);
            Context.Services.AddSingleton(Http);
        }

        /// <summary>Types the values into the component's inputs, in their order, once it shows them.</summary>
        protected static async Task Fill<T>(IRenderedComponent<T> component, params string[] values) where T : class, IComponent
        {
            component.WaitForState(() => component.FindAll("input").Count >= values.Length);
            for (var i = 0; i < values.Length; i++)
            {
                await component.FindAll("input")[i].ChangeAsync(values[i]);
            }
        }

        /// <summary>The input of the form row whose label starts with the text, once the form shows it.</summary>
        protected static IElement Input<T>(IRenderedComponent<T> component, string label) where T : class, IComponent
        {
            IElement Find() => component.FindAll(".form-group").FirstOrDefault(x => x.QuerySelector("label")?.TextContent.Trim().StartsWith(label) == true)
                ?.QuerySelector("input, select");
            component.WaitForState(() => Find() != null);
            return Find();
        }

        /// <summary>Types the HTML into the component's n-th Radzen editor.</summary>
        protected static Task Edit<T>(IRenderedComponent<T> component, string html, int n = 0) where T : class, IComponent
        {
            component.WaitForState(() => component.FindComponents<Radzen.Blazor.RadzenHtmlEditor>().Count > n);
            var editor = component.FindComponents<Radzen.Blazor.RadzenHtmlEditor>()[n];
            return component.InvokeAsync(() => editor.Instance.ValueChanged.InvokeAsync(html));
        }

        protected static Task Save<T>(IRenderedComponent<T> page, int button = 0) where T : class, IComponent =>
            page.WaitForElements(".footer button")[button].ClickAsync();

        protected static void AssertSaved<T>(IRenderedComponent<T> page, bool saved = true) where T : class, IComponent =>
            page.WaitForAssertion(() => Assert.Equal(saved ? "Erfolgreich gespeichert" : "Fehler beim Speichern", page.Find(".save-dialog").TextContent));

        /// <summary>Switches the page's language select to English and waits for the English entry.</summary>
        protected static async Task ToEnglish<T>(IRenderedComponent<T> page) where T : class, IComponent
        {
            await page.WaitForElement("select").ChangeAsync("Englisch");
            page.WaitForAssertion(() => Assert.Equal("Englisch", page.Find("select").GetAttribute("value")));
        }

        /// <summary>
        /// Drags the list's row from onto the row to, firing the events in the browser's order: the row entered
        /// hears of it before the row left. The dragged row goes in front of the row to.
        /// </summary>
        protected static async Task Drop<T>(IRenderedComponent<T> list, int from, int to) where T : class, IComponent
        {
            list.WaitForState(() => list.FindAll("[draggable=true]").Count > Math.Max(from, to));
            await list.FindAll("[draggable=true]")[from].DragStartAsync();
            await list.FindAll("[draggable=true]")[to].DragEnterAsync();
            await list.FindAll("[draggable=true]")[to + Math.Sign(from - to)].DragLeaveAsync();
            await list.FindAll("[draggable=true]")[to].DropAsync();
        }

        /// <summary>Confirms the delete dialog of a list page for the row whose label starts with the text.</summary>
        protected static async Task DeleteRow<T>(IRenderedComponent<T> list, string label) where T : class, IComponent
        {
            IElement Row() => list.FindAll(".d-flex").FirstOrDefault(x => x.QuerySelector("label")?.TextContent.StartsWith(label) == true);
            list.WaitForState(() => Row() != null);
            await Row().QuerySelectorAll("a").First(x => x.TextContent == "Löschen").ClickAsync();
            await list.FindAll("button").Last(x => x.TextContent == "Löschen").ClickAsync();
        }

        /// <summary>Retries the assertion until it passes, for what a page goes on sending after it rendered.</summary>
        protected static async Task Eventually(Func<Task> assertion)
        {
            for (var i = 0; ; i++)
            {
                try
                {
                    await assertion();
                    return;
                }
                catch (Exception) when (i < 300)
                {
                    await Task.Delay(100);
                }
            }
        }

        /// <summary>
        /// The style that the app.css served by the stand-in gives the component's first element that fits the
        /// selector, computed as a browser would.
        /// </summary>
        protected ICssStyleDeclaration Style<T>(IRenderedComponent<T> component, string selector) where T : IComponent
        {
            var css = Http.GetStringAsync("css/app.css").Result;
            var document = BrowsingContext.New(Configuration.Default.WithCss().WithRenderDevice(new DefaultRenderDevice { ViewPortWidth = 1024, ViewPortHeight = 768 }))
                .OpenAsync(x => x.Content($"<html><head><style>{css}</style></head><body>{component.Markup}</body></html>")).Result;
            return document.QuerySelector(selector).ComputeCurrentStyle();
        }

        /// <summary>Asserts that the element without content of its own is still a box that can be seen and clicked.</summary>
        protected static void AssertIsABox(ICssStyleDeclaration style) =>
            Assert.Equal(("inline-block", "24px", "24px"), (style.GetPropertyValue("display"), style.GetPropertyValue("width"), style.GetPropertyValue("height")));

        protected T Service<T>() => Context.Services.GetRequiredService<T>();

        /// <summary>The stand-in's data.</summary>
        protected GuestJourney.Server.Store Store => Server.Services.GetRequiredService<GuestJourney.Server.Store>();

        protected GuestJourney.Shared.DTOs.Backend.GeneralSettingsDTO Settings => Store.GeneralSettings.Of(HotelId).Single();

        /// <summary>
        /// A reservation as the hotel's system delivers it: Anna Berger and Paul Berger, arriving today for two
        /// nights, not yet checked in, with one service.
        /// </summary>
        protected ReservationDTO AddReservation(Action<ReservationDTO> change = null)
        {
            var anna = new AddressDTO { Id = Guid.NewGuid(), Account = 1, AdrNr = "501", Salutation = "Frau", FirstName = "Anna", LastName = "Berger", Street = "Lindenweg 3", PostalCode = "80331", City = "München", Country = "DE", Nationality = "DE" };
            var reservation = new ReservationDTO
            {
                Id = Guid.NewGuid(), HotelId = HotelId, GastNr = "4711", RegNr = "100234", Arrival = DateTime.Today, Departure = DateTime.Today.AddDays(2),
                RoomNumber = "12", Floor = "1", ReservationStatus = "0", CategoryName = "Doppelzimmer", CategoryName_EN = "Double room",
                NumberOfGuests = 2, NumberOfAdults = 2, TotalAmount = 300, OutstandingAmount = 300, GroupBooking = false,
                ReservationAddress = anna, Orderer = anna, InvoiceAddress = anna,
                Guests = { anna, new AddressDTO { Id = Guid.NewGuid(), Account = 1, AdrNr = "502", FirstName = "Paul", LastName = "Berger" } },
                Services =
                {
                    new ServiceDTO { Id = Guid.NewGuid(), Description = "Übernachtung", Description_EN = "Room", Quantity = 2, ItemAmount = 100, TotalAmount = 200, Account = 1, Arrangement = true },
                    new ServiceDTO { Id = Guid.NewGuid(), Description = "Minibar", Description_EN = "Minibar", Quantity = 1, ItemAmount = 100, TotalAmount = 100, Account = 1 }
                }
            };
            change?.Invoke(reservation);
            Store.Reservations.Add(reservation);
            return reservation;
        }

        /// <summary>
        /// Waits until the guest app has loaded all it loads behind its licence check, or has left for the public page.
        /// </summary>
        protected IRenderedComponent<GuestJourney.Client.Pages.Frontend.Guest.Index> Loaded(IRenderedComponent<GuestJourney.Client.Pages.Frontend.Guest.Index> app)
        {
            app.WaitForState(() => app.Instance.GuestGuides != null || Navigation.Uri.Contains("/guestinformation/"));
            return app;
        }

        /// <summary>A licence with the modules that the test turns on, in place of the stand-in's, which refuses all.</summary>
        protected void GrantLicence(Action<LicenseDTO> modules)
        {
            var licence = new LicenseDTO { HotelId = HotelId };
            modules(licence);
            Context.Services.AddSingleton<ILicenseProxy>(new GrantedLicence(licence));
        }

        private sealed class GrantedLicence : ILicenseProxy
        {
            private readonly LicenseDTO licence;

            public GrantedLicence(LicenseDTO licence) => this.licence = licence;

            public Task<LicenseDTO> GetItem(string hotelId) => Task.FromResult(licence);

            public Task<bool> PostItem(LicenseDTO licenseDTO) => Task.FromResult(false);

            public Task<bool> PutItem(Guid id, LicenseDTO licenseDTO) => Task.FromResult(false);
        }

        protected NavigationManager Navigation => Service<NavigationManager>();

        protected Task<bool> SignIn(string userName, string password) =>
            Service<IAccountProxy>().Login(new LoginDTO { UserName = userName, Password = password });

        protected Task SignInAsHotel() => SignIn("hotel", "hotel-pw");

        public void Dispose()
        {
            heldAnswers.Release.TrySetResult();
            Context.Dispose();
            Http.Dispose();
            Server.Dispose();
            if (Directory.Exists(MailFolder))
            {
                Directory.Delete(MailFolder, true);
            }
        }
    }
}
