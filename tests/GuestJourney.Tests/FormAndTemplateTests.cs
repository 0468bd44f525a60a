/*
 * Drives the back office pages for additional questions, address fields, text templates, automatic
 * messages and guest guides through bUnit. The tests save in German and in English and read each
 * language back through its proxy. The usual path is to sign in as the hotel, render a detail page
 * with Guid.Empty for a new item, fill and save it, switch with ToEnglish and save again. The test
 * then checks both languages and, where the page has a list, deletes the item through that list.
 * AddTextTemplate posts a template directly for the automatic message tests, which need one to
 * choose.
 */
using Bunit;
using GuestJourney.Client.Pages.Backend;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace GuestJourney.Tests
{
    /// <summary>The back office's registration-form settings, text templates, automatic messages and guest guides.</summary>
    public class FormAndTemplateTests : GuestJourneyTest
    {
        /// <summary>
        /// The template is posted through the proxy, not the page, with a fresh TextTemplateId so
        /// the caller can select it by that id. Both callers run it after the hotel has signed in.
        /// </summary>
        private async Task<TextTemplatesDTO> AddTextTemplate(string name)
        {
            var template = new TextTemplatesDTO { TextTemplateId = Guid.NewGuid(), Name = name, Text = "<p>Hallo</p>" };
            await Service<ITextTemplatesProxy>().PostItem(template);
            return template;
        }

        [Fact]
        public async Task QuestionIsWrittenInBothLanguagesAndDeletedWithBoth()
        {
            await SignInAsHotel();
            var details = Context.Render<AdditionalQuestionDetails>(p => p.Add(x => x.id, Guid.Empty));
            await Input(details, "Bezeichnung").ChangeAsync("Anreise");
            // The question type select is set by the enum name Time, and the stored
            // AdditionalQuestionType must match it.
            await Input(details, "Art der Frage").ChangeAsync("Time");
            await Input(details, "Text auf dem Meldeschein").ChangeAsync("Wann reisen Sie an?");
            await Input(details, "Pflichtfeld").ChangeAsync(true);
            await Save(details);
            AssertSaved(details);
            // The save after ToEnglish writes the English text for the same question.
            await ToEnglish(details);
            await Input(details, "Text auf dem Meldeschein").ChangeAsync("When do you arrive?");
            await Save(details);
            AssertSaved(details);

            Assert.Equal("When do you arrive?", Input(details, "Text auf dem Meldeschein").GetAttribute("value"));
            var proxy = Service<IAdditionalQuestionsProxy>();
            var german = (await proxy.GetItems(Languages.Deutsch, HotelId)).Single();
            Assert.Equal(("Wann reisen Sie an?", AdditionalQuestionType.Time, true), (german.Text, german.AdditionalQuestionType, german.IsMandatory));
            // The type and the mandatory flag come out the same in both languages, while the text
            // differs.
            var english = await proxy.GetItem(german.AdditionalQuestionId, Languages.Englisch, HotelId);
            Assert.Equal(("When do you arrive?", AdditionalQuestionType.Time, true), (english.Text, english.AdditionalQuestionType, english.IsMandatory));

            var list = Context.Render<AdditionalQuestions>();
            list.WaitForElement(".content-list-sortable label");
            await DeleteRow(list, "Anreise");
            list.WaitForAssertion(() => Assert.Empty(list.FindAll(".content-list-sortable label")));
            // Deleting through the list also removes the English version, and GetItem then returns
            // an item whose Id is Guid.Empty.
            Assert.Equal(Guid.Empty, (await proxy.GetItem(german.AdditionalQuestionId, Languages.Englisch, HotelId)).Id);
        }

        [Fact]
        public async Task NewEntriesKeepTheirInputWhenTheLanguageChangesBeforeTheFirstSave()
        {
            await SignInAsHotel();
            var template = await AddTextTemplate("Willkommen");
            // All four detail pages start on Guid.Empty and are filled, but none is saved before
            // the language switch.
            var question = Context.Render<AdditionalQuestionDetails>(p => p.Add(x => x.id, Guid.Empty));
            await Input(question, "Bezeichnung").ChangeAsync("Anreise");
            await Input(question, "Art der Frage").ChangeAsync("Time");
            await Input(question, "Pflichtfeld").ChangeAsync(true);
            var message = Context.Render<AutoMessageDetails>(p => p.Add(x => x.id, Guid.Empty));
            await message.WaitForElement("input:not([type=number])").ChangeAsync("Begrüßung");
            await message.Find("input[type=number]").ChangeAsync("2");
            // The selects are addressed by position: index 1 is the timing and index 3 is the text
            // template, chosen by its id. Index 0 reads Englisch after ToEnglish.
            await message.FindAll("select")[1].ChangeAsync("BeforeArrival");
            await message.FindAll("select")[3].ChangeAsync(template.TextTemplateId.ToString());
            var guide = Context.Render<GuestGuideDetails>(p => p.Add(x => x.id, Guid.Empty));
            await Input(guide, "Bezeichnung").ChangeAsync("Willkommen");
            var entry = Context.Render<GuestInformationDetails>(p => p.Add(x => x.id, Guid.Empty));
            await Input(entry, "Bezeichnung").ChangeAsync("WLAN");
            await Input(entry, "Highlight").ChangeAsync(true);

            await ToEnglish(question);
            await ToEnglish(message);
            await ToEnglish(guide);
            await ToEnglish(entry);

            // Each page still shows what was typed, and a checkbox counts as set when it has the
            // checked attribute.
            Assert.Equal(("Anreise", "Time", true), (Input(question, "Bezeichnung").GetAttribute("value"), Input(question, "Art der Frage").GetAttribute("value"), Input(question, "Pflichtfeld").HasAttribute("checked")));
            Assert.Equal(new[] { "Englisch", "BeforeArrival", template.TextTemplateId.ToString() }, new[] { 0, 1, 3 }.Select(x => message.FindAll("select")[x].GetAttribute("value")));
            Assert.Equal(("Begrüßung", "2"), (message.Find("input:not([type=number])").GetAttribute("value"), message.Find("input[type=number]").GetAttribute("value")));
            Assert.Equal("Willkommen", Input(guide, "Bezeichnung").GetAttribute("value"));
            Assert.Equal(("WLAN", true), (Input(entry, "Bezeichnung").GetAttribute("value"), Input(entry, "Highlight").HasAttribute("checked")));
        }

        [Fact]
        public async Task QuestionDroppedOnTheEndMovesToTheEnd()
        {
            await SignInAsHotel();
            var proxy = Service<IAdditionalQuestionsProxy>();
            foreach (var (name, sorting) in new[] { ("A", 0), ("B", 1), ("C", 2) })
            {
                // Three questions named A, B and C get Sorting 0, 1 and 2.
                await proxy.PostItem(new AdditionalQuestionsDTO { AdditionalQuestionId = Guid.NewGuid(), Name = name, Sorting = sorting });
            }
            var list = Context.Render<AdditionalQuestions>();
            // The list shows four draggable elements for three questions, so index 3 lies after
            // the last question.
            list.WaitForAssertion(() => Assert.Equal(4, list.FindAll("[draggable=true]").Count));

            // Dropping A at index 3 moves it to the end, so A B C becomes B C A.
            await Drop(list, 0, 3);

            await Eventually(async () => Assert.Equal("BCA", string.Concat((await proxy.GetItems(Languages.Deutsch, HotelId)).OrderBy(x => x.Sorting).Select(x => x.Name))));
            // The stored sortings are still exactly 0, 1 and 2 after the move.
            Assert.Equal(new[] { 0, 1, 2 }, (await proxy.GetItems(Languages.Deutsch, HotelId)).Select(x => x.Sorting).OrderBy(x => x));
        }

        [Fact]
        public async Task AddressFieldsAreEditedPerLanguage()
        {
            await SignInAsHotel();
            var list = Context.Render<AddressFields>();
            // ANREDE is the first address field before any drop.
            list.WaitForAssertion(() => Assert.Equal("ANREDE", list.Find("[draggable=true] label").TextContent));
            // Moving index 1 to the front puts TITEL ahead of ANREDE, and the proxy then reports
            // that order by Sorting.
            await Drop(list, 1, 0);
            Assert.Equal(new[] { "TITEL", "ANREDE" }, (await Service<IAddressFieldsProxy>().GetItems(Languages.Deutsch, HotelId)).OrderBy(x => x.Sorting).Take(2).Select(x => x.FieldName));
            await list.Find(".btn-new").ClickAsync();
            // The new button leads to the address field details with true as the route value.
            Assert.EndsWith("/addressfields/true", Navigation.Uri);

            // The details page is rendered with isEditing true, the same value the route carried.
            var details = Context.Render<AddressFieldDetails>(p => p.Add(x => x.isEditing, true));
            details.WaitForElement("input[type=text]");
            await details.Find("select").ChangeAsync("Englisch");
            // Choosing Englisch reloads the English label, which is Salutation for ANREDE.
            details.WaitForAssertion(() => Assert.Equal("Salutation", details.Find("input[type=text]").GetAttribute("value")));
            await details.Find("input[type=text]").ChangeAsync("Form of address");
            // The first checkbox is set for English only, and the German field is checked below to
            // stay not mandatory.
            await details.FindAll("input[type=checkbox]")[0].ChangeAsync(true);
            await Save(details);
            AssertSaved(details);

            var fields = Service<IAddressFieldsProxy>();
            var english = (await fields.GetItems(Languages.Englisch, HotelId)).Single(x => x.FieldName == "ANREDE");
            Assert.Equal(("Form of address", true), (english.Text, english.IsMandatory));
            var german = (await fields.GetItems(Languages.Deutsch, HotelId)).Single(x => x.FieldName == "ANREDE");
            Assert.Equal(("Anrede", false), (german.Text, german.IsMandatory));
        }

        [Fact]
        public async Task TextTemplateIsWrittenInBothLanguagesListedAndDeleted()
        {
            await SignInAsHotel();
            var details = Context.Render<TextTemplateDetails>(p => p.Add(x => x.id, Guid.Empty));
            await Input(details, "Bezeichnung").ChangeAsync("Willkommen");
            await Edit(details, "<p>Hallo {FirstName}</p>");
            await Save(details);
            AssertSaved(details);
            await ToEnglish(details);
            // The Edit after ToEnglish writes the English body, and the German body must stay as
            // it was first saved.
            await Edit(details, "<p>Hello {FirstName}</p>");
            await Save(details);
            AssertSaved(details);

            var proxy = Service<ITextTemplatesProxy>();
            var template = (await proxy.GetItems(Languages.Deutsch, HotelId)).Single();
            Assert.Equal("<p>Hallo {FirstName}</p>", template.Text);
            Assert.Equal("<p>Hello {FirstName}</p>", (await proxy.GetItem(template.TextTemplateId, Languages.Englisch, HotelId)).Text);

            var list = Context.Render<TextTemplates>();
            // This list uses .content-list labels, not the sortable class of the other lists.
            list.WaitForAssertion(() => Assert.Equal("Willkommen", list.Find(".content-list label").TextContent));
            await DeleteRow(list, "Willkommen");
            list.WaitForAssertion(() => Assert.Empty(list.FindAll(".content-list label")));
        }

        [Fact]
        public async Task AutomaticMessageIsWrittenWithItsTemplateAndDeleted()
        {
            await SignInAsHotel();
            var template = await AddTextTemplate("Willkommen");
            var details = Context.Render<AutoMessageDetails>(p => p.Add(x => x.id, Guid.Empty));
            // The name input appears only once the page has loaded, hence WaitForElement on the
            // first input that is not a number.
            await details.WaitForElement("input:not([type=number])").ChangeAsync("Begrüßung");
            await details.Find("input[type=number]").ChangeAsync("2");
            await details.FindAll("select")[1].ChangeAsync("BeforeArrival");
            // Select index 2 takes the send time as a text value such as 09:30.
            await details.FindAll("select")[2].ChangeAsync("09:30");
            await details.FindAll("select")[3].ChangeAsync(template.TextTemplateId.ToString());
            await Save(details);
            AssertSaved(details);
            await ToEnglish(details);
            await details.Find("input:not([type=number])").ChangeAsync("Greeting");
            await Save(details);
            AssertSaved(details);

            var proxy = Service<IAutoMessagesProxy>();
            var message = (await proxy.GetItems(Languages.Deutsch, HotelId)).Single();
            // Name, the number 2 as Time, the timing, the send time and the template id all come
            // back as they were entered.
            Assert.Equal(("Begrüßung", 2, Timing.BeforeArrival, "09:30", template.TextTemplateId), (message.Name, message.Time, message.Timing, message.TimeToSent, message.TextTemplateId));
            // Only the name was changed in English.
            Assert.Equal("Greeting", (await proxy.GetItem(message.AutoMessageId, Languages.Englisch, HotelId)).Name);

            var list = Context.Render<AutoMessages>();
            list.WaitForAssertion(() => Assert.Equal("Begrüßung", list.Find(".content-list label").TextContent));
            await DeleteRow(list, "Begrüßung");
            list.WaitForAssertion(() => Assert.Empty(list.FindAll(".content-list label")));
        }

        [Fact]
        public async Task AutomaticMessagesNeedATextTemplate()
        {
            await SignInAsHotel();
            var list = Context.Render<AutoMessages>();

            // With no text template stored, the list shows only this notice and no new button.
            list.WaitForAssertion(() => Assert.Equal("Textvorlage fehlt", list.Find(".content-nofooter").TextContent.Trim()));
            Assert.Empty(list.FindAll(".btn-new"));
        }

        [Fact]
        public async Task GuestGuidesAreGroupedAndWrittenInEnglish()
        {
            await SignInAsHotel();
            var list = Context.Render<GuestGuides>();
            // The guides appear under three group headers in this order.
            list.WaitForAssertion(() => Assert.Equal(new[] { "Home", "Gästedaten", "Rechnung" }, list.FindAll(".content-header").Select(x => x.TextContent)));
            // Seven .d-flex elements are expected across the three groups.
            Assert.Equal(7, list.FindAll(".d-flex").Count);

            // The HomeStay guide is opened by its GuestGuideId so it can be written in English.
            var guide = (await Service<IGuestGuidesProxy>().GetItems(Languages.Deutsch, HotelId)).Single(x => x.GuestGuideType == GuestGuideType.HomeStay);
            var details = Context.Render<GuestGuideDetails>(p => p.Add(x => x.id, guide.GuestGuideId));
            await ToEnglish(details);
            await Input(details, "Titel").ChangeAsync("Enjoy your stay");
            await Edit(details, "<p>Breakfast from 7</p>");
            await Save(details);
            AssertSaved(details);

            Assert.Equal("Enjoy your stay", Input(details, "Titel").GetAttribute("value"));
            var english = await Service<IGuestGuidesProxy>().GetItem(guide.GuestGuideId, Languages.Englisch, HotelId);
            // The English version keeps its guide type and carries the new text.
            Assert.Equal((GuestGuideType.HomeStay, "<p>Breakfast from 7</p>"), (english.GuestGuideType, english.Text));
        }
    }
}
