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
            var details = Render<AdditionalQuestionDetails>(p => p.Add(x => x.id, Guid.Empty));
            Input(details, "Bezeichnung").Change("Anreise");
            Input(details, "Art der Frage").Change("Time");
            Input(details, "Text auf dem Meldeschein").Change("Wann reisen Sie an?");
            Input(details, "Pflichtfeld").Change(true);
            Save(details);
            AssertSaved(details);
            ToEnglish(details);
            Input(details, "Text auf dem Meldeschein").Change("When do you arrive?");
            Save(details);
            AssertSaved(details);

            Assert.Equal("When do you arrive?", Input(details, "Text auf dem Meldeschein").GetAttribute("value"));
            var proxy = Service<IAdditionalQuestionsProxy>();
            var german = (await proxy.GetItems(Languages.Deutsch, HotelId)).Single();
            Assert.Equal(("Wann reisen Sie an?", AdditionalQuestionType.Time, true), (german.Text, german.AdditionalQuestionType, german.IsMandatory));
            var english = await proxy.GetItem(german.AdditionalQuestionId, Languages.Englisch, HotelId);
            Assert.Equal(("When do you arrive?", AdditionalQuestionType.Time, true), (english.Text, english.AdditionalQuestionType, english.IsMandatory));

            var list = Render<AdditionalQuestions>();
            list.WaitForElement(".content-list-sortable label");
            DeleteRow(list, "Anreise");
            list.WaitForAssertion(() => Assert.Empty(list.FindAll(".content-list-sortable label")));
            Assert.Equal(Guid.Empty, (await proxy.GetItem(german.AdditionalQuestionId, Languages.Englisch, HotelId)).Id);
        }

        [Fact]
        public async Task QuestionDroppedOnTheEndMovesToTheEnd()
        {
            await SignInAsHotel();
            var proxy = Service<IAdditionalQuestionsProxy>();
            foreach (var (name, sorting) in new[] { ("A", 0), ("B", 1), ("C", 2) })
            {
                await proxy.PostItem(new AdditionalQuestionsDTO { AdditionalQuestionId = Guid.NewGuid(), Name = name, Sorting = sorting });
            }
            var list = Render<AdditionalQuestions>();
            list.WaitForAssertion(() => Assert.Equal(4, list.FindAll("[draggable=true]").Count));

            Drop(list, 0, 3);

            await Eventually(async () => Assert.Equal("BCA", string.Concat((await proxy.GetItems(Languages.Deutsch, HotelId)).OrderBy(x => x.Sorting).Select(x => x.Name))));
            Assert.Equal(new[] { 0, 1, 2 }, (await proxy.GetItems(Languages.Deutsch, HotelId)).Select(x => x.Sorting).OrderBy(x => x));
        }

        [Fact]
        public async Task AddressFieldsAreEditedPerLanguage()
        {
            await SignInAsHotel();
            var list = Render<AddressFields>();
            list.WaitForAssertion(() => Assert.Equal("ANREDE", list.Find("[draggable=true] label").TextContent));
            Assert.Equal(28, list.FindAll("[draggable=true] label").Count);
            Drop(list, 1, 0);
            Assert.Equal(new[] { "TITEL", "ANREDE" }, (await Service<IAddressFieldsProxy>().GetItems(Languages.Deutsch, HotelId)).OrderBy(x => x.Sorting).Take(2).Select(x => x.FieldName));
            list.Find(".btn-new").Click();
            Assert.EndsWith("/addressfields/true", Navigation.Uri);

            var details = Render<AddressFieldDetails>(p => p.Add(x => x.isEditing, true));
            details.WaitForElement("input[type=text]");
            details.Find("select").Change("Englisch");
            details.WaitForAssertion(() => Assert.Equal("Salutation", details.Find("input[type=text]").GetAttribute("value")));
            Idle();
            details.Find("input[type=text]").Change("Form of address");
            details.FindAll("input[type=checkbox]")[0].Change(true);
            Save(details);
            AssertSaved(details);

            var fields = Service<IAddressFieldsProxy>();
            var english = (await fields.GetItems(Languages.Englisch, HotelId)).Single(x => x.FieldName == "ANREDE");
            Assert.Equal(("Form of address", true), (english.Text, english.IsMandatory));
            Assert.Equal(new[] { "Mr", "Mrs" }, english.Options.Select(x => x.descriptions.Single(d => d.language == "EN").description));
            var german = (await fields.GetItems(Languages.Deutsch, HotelId)).Single(x => x.FieldName == "ANREDE");
            Assert.Equal(("Anrede", false), (german.Text, german.IsMandatory));
        }

        [Fact]
        public async Task TextTemplateIsWrittenInBothLanguagesListedAndDeleted()
        {
            await SignInAsHotel();
            var details = Render<TextTemplateDetails>(p => p.Add(x => x.id, Guid.Empty));
            Input(details, "Bezeichnung").Change("Willkommen");
            await Edit(details, "<p>Hallo {FirstName}</p>");
            Save(details);
            AssertSaved(details);
            ToEnglish(details);
            await Edit(details, "<p>Hello {FirstName}</p>");
            Save(details);
            AssertSaved(details);

            var proxy = Service<ITextTemplatesProxy>();
            var template = (await proxy.GetItems(Languages.Deutsch, HotelId)).Single();
            Assert.Equal("<p>Hallo {FirstName}</p>", template.Text);
            Assert.Equal("<p>Hello {FirstName}</p>", (await proxy.GetItem(template.TextTemplateId, Languages.Englisch, HotelId)).Text);

            var list = Render<TextTemplates>();
            list.WaitForAssertion(() => Assert.Equal("Willkommen", list.Find(".content-list label").TextContent));
            DeleteRow(list, "Willkommen");
            list.WaitForAssertion(() => Assert.Empty(list.FindAll(".content-list label")));
        }

        [Fact]
        public async Task AutomaticMessageIsWrittenWithItsTemplateAndDeleted()
        {
            await SignInAsHotel();
            var template = await AddTextTemplate("Willkommen");
            var details = Render<AutoMessageDetails>(p => p.Add(x => x.id, Guid.Empty));
            details.Find("input:not([type=number])").Change("Begrüßung");
            details.Find("input[type=number]").Change("2");
            details.FindAll("select")[1].Change("BeforeArrival");
            details.FindAll("select")[2].Change("09:30");
            details.FindAll("select")[3].Change(template.TextTemplateId.ToString());
            Save(details);
            AssertSaved(details);
                        ToEnglish(details);
            details.Find("input:not([type=number])").Change("Greeting");
            Save(details);
            AssertSaved(details);

            var proxy = Service<IAutoMessagesProxy>();
            var message = (await proxy.GetItems(Languages.Deutsch, HotelId)).Single();
            Assert.Equal(("Begrüßung", 2, Timing.BeforeArrival, "09:30", template.TextTemplateId), (message.Name, message.Time, message.Timing, message.TimeToSent, message.TextTemplateId));
            Assert.Equal("Greeting", (await proxy.GetItem(message.AutoMessageId, Languages.Englisch, HotelId)).Name);

            var list = Render<AutoMessages>();
            list.WaitForAssertion(() => Assert.Equal("Begrüßung", list.Find(".content-list label").TextContent));
            DeleteRow(list, "Begrüßung");
            list.WaitForAssertion(() => Assert.Empty(list.FindAll(".content-list label")));
        }

        [Fact]
        public async Task AutomaticMessagesNeedATextTemplate()
        {
            await SignInAsHotel();
            var list = Render<AutoMessages>();

            list.WaitForAssertion(() => Assert.Equal("Textvorlage fehlt", list.Find(".content-nofooter").TextContent.Trim()));
            Assert.Empty(list.FindAll(".btn-new"));
        }

        [Fact]
        public async Task GuestGuidesAreGroupedAndWrittenInEnglish()
        {
            await SignInAsHotel();
            var list = Render<GuestGuides>();
            list.WaitForAssertion(() => Assert.Equal(new[] { "Home", "Gästedaten", "Rechnung" }, list.FindAll(".content-header").Select(x => x.TextContent)));
            Assert.Equal(7, list.FindAll(".d-flex").Count);

            var guide = (await Service<IGuestGuidesProxy>().GetItems(Languages.Deutsch, HotelId)).Single(x => x.GuestGuideType == GuestGuideType.HomeStay);
            var details = Render<GuestGuideDetails>(p => p.Add(x => x.id, guide.GuestGuideId));
            ToEnglish(details);
            Input(details, "Titel").Change("Enjoy your stay");
            await Edit(details, "<p>Breakfast from 7</p>");
            Save(details);
            AssertSaved(details);

            Assert.Equal("Enjoy your stay", Input(details, "Titel").GetAttribute("value"));
            var english = await Service<IGuestGuidesProxy>().GetItem(guide.GuestGuideId, Languages.Englisch, HotelId);
            Assert.Equal((GuestGuideType.HomeStay, "<p>Breakfast from 7</p>"), (english.GuestGuideType, english.Text));
        }
    }
}
