/*
 * Exercises the hotel back office's editing pages through bUnit: general settings with uploads,
 * payment mappings, the guest folder, house information, widgets, e-mail templates and the HTML
 * editor's paste handling. Each test signs in as the hotel, renders a page and drives its inputs,
 * uploads or drag-and-drop through the GuestJourneyTest helpers. After the save it reads the
 * result back through the matching proxy or straight from Store. Two tests log out after the page
 * has loaded, so the following save is refused, and they check that the page reports the failure
 * and keeps its input. The drag-and-drop tests seed or read an ordered list and compare the stored
 * Order values after the drop.
 */
using Bunit;
using GuestJourney.Client.Pages.Backend;
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace GuestJourney.Tests
{
    public class BackOfficeTests : GuestJourneyTest
    {
        /// <summary>
        /// These bytes are uploaded as a PNG logo and as house pictures, and the settings test
        /// compares the stored logo with them byte for byte.
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGM4YWQERAwQCgAjNgSxRnwWMwAAAABJRU5ErkJggg==");

        /// <summary>A photo of over 500 KB, small enough to be stored as it is.</summary>
        private static byte[] Photo()
        {
            // 500 × 400 pixels at 3 bytes each gives 600,000 bytes of pixel data. Each row of
            // 1,500 bytes is already a multiple of 4, so the BMP adds only its header on top of
            // that.
            using var image = new Image<Rgb24>(500, 400);
            using var content = new MemoryStream();
            image.SaveAsBmp(content);
            return content.ToArray();
        }

        [Fact]
        public async Task GeneralSettingsAreSavedAndTheMenuLinksThePreview()
        {
            await SignInAsHotel();
            // The page is rendered as the body of the logged-in layout, so the layout's nav,
            // including the preview link, can be checked in the same test.
            var layout = Context.Render<MainLayoutLoggedIn>(p => p.Add(x => x.Body, b => { b.OpenComponent<GeneralSettings>(0); b.CloseComponent(); }));
            var page = layout.FindComponent<GeneralSettings>();
            // paymentMappingsAdyen being set is taken as the sign that the page has loaded its
            // data before any input is changed.
            page.WaitForState(() => page.Instance.paymentMappingsAdyen != null);

            await Input(page, "Hotelname").ChangeAsync("Hotel Sonne");
            await Input(page, "Englisch anzeigen").ChangeAsync(true);
            await Input(page, "Homepage").ChangeAsync("http://www.hotel-sonne.example");
            // The editor chosen by index 0 is expected to hold the German cancellation policy, as
            // the later assertion on CancellationPolicyDE shows.
            await Edit(page, "<p>Kostenlos bis 24 Stunden vorher</p>", 0);
            // The second InputFile takes the logo and the first takes the hotel picture, so
            // swapping them in the markup would swap Logo and Picture in the assertions below.
            page.FindComponents<InputFile>()[1].UploadFiles(InputFileContent.CreateFromBinary(Png, "logo.png", contentType: "image/png"));
            var photo = Photo();
            // The BMP bytes are later compared with Picture unchanged, so the page and store must
            // keep a photo of this size as it is.
            page.FindComponents<InputFile>()[0].UploadFiles(InputFileContent.CreateFromBinary(photo, "hotel.bmp", contentType: "image/bmp"));
            await Save(page);

            AssertSaved(page);
            // The layout's new-tab preview link carries the hotel id followed by true.
            Assert.Equal($"/Preview/{HotelId}/true", layout.Find("nav a[target=_blank]").GetAttribute("href"));
            // Every new-tab link on the page is an absolute address built from Navigation.BaseUri,
            // a path and the hotel id, in this order: hotel page, guest information, links.
            Assert.Equal(new[] { "Hotel/", "Home/guestinformation/", "Links/" }.Select(x => Navigation.BaseUri + x + HotelId), page.FindAll("a[target=_blank]").Select(x => x.GetAttribute("href")));
            // The values are read back through the proxy rather than from the page, so they show
            // that the save reached the store.
            var settings = (await Service<IGeneralSettingsProxy>().GetItems(Languages.Deutsch, HotelId)).Single();
            Assert.Equal("Hotel Sonne", settings.HotelName);
            Assert.True(settings.DisplayEnglischLanguage);
            Assert.Equal("http://www.hotel-sonne.example", settings.HotelHomepage);
            Assert.Equal("<p>Kostenlos bis 24 Stunden vorher</p>", settings.CancellationPolicyDE);
            Assert.Equal(Png, settings.Logo);
            Assert.Equal("image/png", settings.LogoType);
            Assert.Equal(photo, settings.Picture);
            // GetItem by the settings' Id must return the same record as the list call.
            Assert.Equal("Hotel Sonne", (await Service<IGeneralSettingsProxy>().GetItem(settings.Id, Languages.Deutsch, HotelId)).HotelName);
        }

        [Fact]
        public async Task PaymentMappingsAreEditedWithTheAdyenModule()
        {
            // The Adyen licence flag is changed before signing in and rendering, so the page
            // already sees the Adyen module when it loads.
            GrantLicence(x => x.Adyen = true);
            await SignInAsHotel();
            var page = Context.Render<GeneralSettings>();

            await Input(page, "PayPal").ChangeAsync("PP");
            await Save(page);

            AssertSaved(page);
            // The mapping is read straight from Store and looked up by the payment method name.
            Assert.Equal("PP", Store.PaymentMappings.Single(x => x.PaymentMethod == "PayPal").Mapping);
        }

        [Fact]
        public async Task GuestFolderAndHouseInformationAreReorderedByDragAndDrop()
        {
            await SignInAsHotel();
            // Each store gets three entries with Order 0, 1 and 2, named A, B and C, so the
            // resulting order can be read as one string.
            foreach (var (header, order) in new[] { ("A", 0), ("B", 1), ("C", 2) })
            {
                Store.GuestInformation.Items.Add(new GuestInformationDTO { Id = Guid.NewGuid(), HotelId = HotelId, GuestInformationId = Guid.NewGuid(), Name = header, Header = header, Order = order });
                Store.HouseInformation.Items.Add(new HouseInformationDTO { Id = Guid.NewGuid(), HotelId = HotelId, HouseInformationId = Guid.NewGuid(), Name = header, Header = header, Order = order });
            }

            // Moving index 2 in front of index 0 turns A B C into C A B.
            await Drop(Context.Render<GuestInformation>(), 2, 0);
            // Index 3 lies past the last of three rows, so the first row moves to the end and A B
            // C becomes B C A.
            await Drop(Context.Render<HouseInformation>(), 0, 3);

            Assert.Equal("CAB", string.Concat(Store.GuestInformation.Items.OrderBy(x => x.Order).Select(x => x.Name)));
            Assert.Equal("BCA", string.Concat(Store.HouseInformation.Items.OrderBy(x => x.Order).Select(x => x.Name)));
        }

        [Fact]
        public async Task ASaveTheStandInRefusesIsShownAsFailed()
        {
            await SignInAsHotel();
            var page = Context.Render<GeneralSettings>();
            // Waiting for the footer button makes sure the page loaded while still signed in. Only
            // then is the session ended, so that the save itself is what fails.
            page.WaitForElement(".footer button");
            await Service<IAccountProxy>().Logout();

            await Save(page);

            AssertSaved(page, false);
        }

        [Fact]
        public async Task ASaveTheStandInRefusesKeepsTheInputAndStaysOnThePage()
        {
            await SignInAsHotel();
            // The InformationHome widget is looked up while still signed in, because its WidgetId
            // is needed to open its detail page.
            var widget = (await Service<IWidgetsProxy>().GetItems(Languages.Deutsch, HotelId)).Single(x => x.WidgetType == WidgetType.InformationHome);
            // Three detail pages open on Guid.Empty for a new item and one opens on an existing
            // widget. All of them are filled before the log-out.
            var question = Context.Render<AdditionalQuestionDetails>(p => p.Add(x => x.id, Guid.Empty));
            var template = Context.Render<TextTemplateDetails>(p => p.Add(x => x.id, Guid.Empty));
            var entry = Context.Render<GuestInformationDetails>(p => p.Add(x => x.id, Guid.Empty));
            var widgetPage = Context.Render<WidgetDetails>(p => p.Add(x => x.id, widget.WidgetId));
            await Input(question, "Bezeichnung").ChangeAsync("Anreise");
            await Input(template, "Bezeichnung").ChangeAsync("Willkommen");
            await Input(entry, "Bezeichnung").ChangeAsync("WLAN");
            await Input(widgetPage, "Titel").ChangeAsync("Willkommen");
            await Service<IAccountProxy>().Logout();

            // For each page a refused save must leave the typed value in the field. After the
            // notice's timer has fired, the address must still be the base URI.
            async Task Refused<T>(IRenderedComponent<T> page, string label, string value, Action hideNotice) where T : class, IComponent
            {
                await Save(page, 1);
                AssertSaved(page, false);
                Assert.Equal(value, Input(page, label).GetAttribute("value"));
                // The notice's time is up.
                await page.InvokeAsync(hideNotice);
                // Navigation.Uri still equal to BaseUri shows that the page did not navigate
                // anywhere.
                Assert.Equal(Navigation.BaseUri, Navigation.Uri);
            }
            // TimerEvent is called with a null sender and null arguments through InvokeAsync, so
            // it runs on the renderer's dispatcher.
            await Refused(question, "Bezeichnung", "Anreise", () => question.Instance.TimerEvent(null, null));
            await Refused(template, "Bezeichnung", "Willkommen", () => template.Instance.TimerEvent(null, null));
            await Refused(entry, "Bezeichnung", "WLAN", () => entry.Instance.TimerEvent(null, null));
            await Refused(widgetPage, "Titel", "Willkommen", () => widgetPage.Instance.TimerEvent(null, null));
        }

        [Fact]
        public async Task WidgetsAreListedAndReorderedByDragAndDrop()
        {
            await SignInAsHotel();
            var page = Context.Render<Widgets>();
            // Rows are found by the label inside each draggable element, and each label shows the
            // widget's visibility in brackets.
            var rows = page.WaitForElements("[draggable=true] label");
            Assert.Equal("Reservierungsdaten (sichtbar)", rows[0].TextContent);
            // The guest folder's widget is not among the rows, and the stored check below also
            // leaves out InformationGuest.
            Assert.DoesNotContain(rows, x => x.TextContent.StartsWith("Gästemappe"));

            // The last widget is dropped in front of the first.
            await Drop(page, 6, 0);

            // The QR code, which was the last of the seven rows, now heads the list.
            page.WaitForAssertion(() => Assert.Equal("QR-Code (sichtbar)", page.FindAll("[draggable=true] label")[0].TextContent));
            await Eventually(async () =>
            {
                var stored = (await Service<IWidgetsProxy>().GetItems(Languages.Deutsch, HotelId)).Where(x => x.WidgetType != WidgetType.InformationGuest).OrderBy(x => x.Order).ToList();
                // The stored order now starts with QR code, reservation data and guide, and the
                // seven widgets hold Order 0 to 6 with no gaps or duplicates.
                Assert.Equal(new[] { WidgetType.QrCode, WidgetType.ReservationData, WidgetType.Guide }, stored.Take(3).Select(x => x.WidgetType));
                Assert.Equal(Enumerable.Range(0, 7), stored.Select(x => x.Order));
            });
        }

        [Fact]
        public async Task WidgetTextIsSavedInEnglishAndStaysEnglishAfterTheReload()
        {
            await SignInAsHotel();
            var widget = (await Service<IWidgetsProxy>().GetItems(Languages.Deutsch, HotelId)).Single(x => x.WidgetType == WidgetType.InformationHome);
            var page = Context.Render<WidgetDetails>(p => p.Add(x => x.id, widget.WidgetId));

            // Switching to English before typing makes the save write the English text.
            await ToEnglish(page);
            await Input(page, "Titel").ChangeAsync("Welcome");
            await Edit(page, "<p>Nice to see you</p>");
            await Save(page);

            AssertSaved(page);
            // The title still reads Welcome after the save, so the page reloaded the English
            // version rather than the German one.
            Assert.Equal("Welcome", Input(page, "Titel").GetAttribute("value"));
            var english = await Service<IWidgetsProxy>().GetItem(widget.WidgetId, Languages.Englisch, HotelId);
            Assert.Equal("<p>Nice to see you</p>", english.Text);
            // The German version's header stays empty, because saving in English writes no German
            // text.
            Assert.Empty((await Service<IWidgetsProxy>().GetItem(widget.WidgetId, Languages.Deutsch, HotelId)).Header);
        }

        [Fact]
        public async Task GuestFolderEntryIsCreatedWithPictureAndHighlightThenDeleted()
        {
            await SignInAsHotel();
            // Guid.Empty opens the page for a new entry.
            var details = Context.Render<GuestInformationDetails>(p => p.Add(x => x.id, Guid.Empty));
            await Input(details, "Bezeichnung").ChangeAsync("WLAN");
            await Input(details, "Titel").ChangeAsync("Internet");
            await Input(details, "Highlight").ChangeAsync(true);
            var photo = Photo();
            // The page has a single InputFile, and its bytes must arrive unchanged in Picture.
            details.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(photo, "wlan.bmp", contentType: "image/bmp"));
            await Edit(details, "<p>Passwort: gast</p>");
            await Save(details);
            AssertSaved(details);

            var list = Context.Render<GuestInformation>();
            list.WaitForAssertion(() => Assert.Contains(list.FindAll(".content-list-sortable label"), x => x.TextContent == "WLAN"));
            // Single shows that exactly one entry exists for the hotel after the save.
            var stored = (await Service<IGuestInformationProxy>().GetItems(Languages.Deutsch, HotelId)).Single();
            Assert.True(stored.IsHighlight);
            Assert.Equal(photo, stored.Picture);

            // The guest folder's own widget is edited from here.
            await list.Find("a:not(.btn-new)").ClickAsync();
            Assert.Contains("/widgets/", Navigation.Uri);

            // DeleteRow finds the entry by its label, and afterwards both the list and the proxy
            // must be empty.
            await DeleteRow(list, "WLAN");
            list.WaitForAssertion(() => Assert.DoesNotContain(list.FindAll(".content-list-sortable label"), x => x.TextContent == "WLAN"));
            Assert.Empty(await Service<IGuestInformationProxy>().GetItems(Languages.Deutsch, HotelId));
        }

        [Fact]
        public async Task HouseInformationWithPicturesIsCreatedEditedAndDeleted()
        {
            await SignInAsHotel();
            var details = Context.Render<HouseInformationDetails>(p => p.Add(x => x.id, Guid.Empty));
            await Input(details, "Bezeichnung").ChangeAsync("Sauna");
            await Input(details, "Titel").ChangeAsync("Unsere Sauna");
            // Two files uploaded in one call get Sorting 0 and 1 in upload order, and each is tied
            // to the new entry's HouseInformationId.
            details.FindComponent<InputFile>().UploadFiles(
                InputFileContent.CreateFromBinary(Png, "a.png", contentType: "image/png"),
                InputFileContent.CreateFromBinary(Png, "b.png", contentType: "image/png"));
            await Edit(details, "<p>Täglich</p>");
            await Save(details);
            AssertSaved(details);

            var entry = (await Service<IHouseInformationProxy>().GetItems(Languages.Deutsch, HotelId)).Single();
            Assert.Equal(new[] { 0, 1 }, entry.Pictures.Select(x => x.Sorting));
            Assert.All(entry.Pictures, x => Assert.Equal(entry.HouseInformationId, x.HouseInformationId));

            // Opening the saved id instead of Guid.Empty loads the entry with both pictures, and
            // the first .oi-x control removes one of them.
            var edit = Context.Render<HouseInformationDetails>(p => p.Add(x => x.id, entry.HouseInformationId));
            edit.WaitForAssertion(() => Assert.Equal(2, edit.FindAll("img").Count));
            await edit.Find(".oi-x").ClickAsync();
            await Input(edit, "Titel").ChangeAsync("Sauna und Dampfbad");
            await Save(edit, 1);
            AssertSaved(edit);
            Assert.Single(edit.FindAll("img"));
            // After an existing entry is saved, the page returns to the house information list.
            await Eventually(async () => Assert.EndsWith("/houseinformation", Navigation.Uri));

            var list = Context.Render<HouseInformation>();
            list.WaitForAssertion(() => Assert.Equal("Sauna", list.Find(".content-list-sortable label").TextContent));
            await DeleteRow(list, "Sauna");
            list.WaitForAssertion(() => Assert.Empty(list.FindAll(".content-list-sortable label")));
        }

        [Fact]
        public async Task InvitationTemplateIsSavedPerLanguageWithItsImage()
        {
            await SignInAsHotel();
            // Type 1 is the initial e-mail, as the assertions on EmailTemplateType.InitialEmail
            // and the upload address ending in 1 show.
            var page = Context.Render<EmailTemplateDetails>(p => p.Add(x => x.type, 1));
            await ToEnglish(page);
            await Input(page, "Betreff").ChangeAsync("Your stay");
            await Edit(page, "<p>Dear {FirstName}</p>");
            await Save(page);
            AssertSaved(page);

            var proxy = Service<IEmailTemplatesProxy>();
            var english = await proxy.GetItem(Languages.Englisch, HotelId, EmailTemplateType.InitialEmail);
            Assert.Equal("Your stay", english.TextBetreff);
            Assert.Equal("<p>Dear {FirstName}</p>", english.Template);
            // Only the English initial e-mail gets a subject, while the German version and the
            // English chat template stay null.
            Assert.Null((await proxy.GetItem(Languages.Deutsch, HotelId, EmailTemplateType.InitialEmail)).TextBetreff);
            Assert.Null((await proxy.GetItem(Languages.Englisch, HotelId, EmailTemplateType.Chat)).TextBetreff);

            // The editor's image upload address is relative and carries the hotel id and the
            // template type.
            var upload = page.FindComponent<Radzen.Blazor.RadzenHtmlEditor>().Instance.UploadUrl;
            Assert.Equal($"api/settings/emailtemplate/upload/image/{HotelId}/1", upload);
        }

        [Fact]
        public async Task HtmlPastedIntoAnEditorKeepsOnlyItsTextAndLineBreaks()
        {
            await SignInAsHotel();
            var widget = (await Service<IWidgetsProxy>().GetItems(Languages.Deutsch, HotelId)).Single(x => x.WidgetType == WidgetType.InformationHome);
            var page = Context.Render<WidgetDetails>(p => p.Add(x => x.id, widget.WidgetId));
            var editor = page.WaitForComponent<Radzen.Blazor.RadzenHtmlEditor>();
            var paste = new Radzen.HtmlEditorPasteEventArgs
            {
                Html = "<html><head><style>p{color:red}</style></head><body><!--[if gte mso 9]><xml></xml><![endif]-->" +
                       "<p class=\"MsoNormal\" style=\"margin:0\"><b>Frühstück</b> &amp; mehr</p><p>ab   7 Uhr<br>bis &lt;10&gt; Uhr</p></body></html>"
            };

            // The Paste callback is invoked on the dispatcher, and the page rewrites the Html of
            // the event arguments in place.
            await page.InvokeAsync(() => editor.Instance.Paste.InvokeAsync(paste));

            // Traced on this input: the head, the style and the conditional comment vanish, and
            // tags and attributes are dropped. Each paragraph boundary becomes one br tag, the
            // existing br stays, and runs of spaces collapse to one, so "ab   7" becomes "ab 7".
            // Entities such as &amp; and &lt;10&gt; stay escaped.
            Assert.Equal("Frühstück &amp; mehr<br>ab 7 Uhr<br>bis &lt;10&gt; Uhr", paste.Html);
        }
    }
}
