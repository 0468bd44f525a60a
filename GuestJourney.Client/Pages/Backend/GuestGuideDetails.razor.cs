/*
 * Blazor page for editing one guest guide in a selected language, built by hand in BuildRenderTree
 * rather than from Razor markup. On init it checks the current user, then loads the guide through
 * the guest guides proxy and creates a 5-second timer. Save posts or puts the DTO, reloads it on
 * success and turns on a status banner; the timer later hides the banner and, after SaveBack,
 * returns to the list. ChangeLanguage swaps the DTO to another language's version while keeping
 * Name and GuestGuideType.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Radzen;
using Radzen.Blazor;
using Timer = System.Timers.Timer;

namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(Shared.MainLayoutLoggedIn))]
    [Route("/guestguides/{id:guid}")]
    public class GuestGuideDetails : ComponentBase, IDisposable
    {
        const string CssScope = "guestGuideDetails";

        /// <summary>
        /// Tokens that the placeholder buttons insert at the editor cursor; Label is a localizer
        /// key for the button text, not the displayed text itself.
        /// </summary>
        static readonly (string Placeholder, string Label)[] placeholders =
        {
            ("{LetterSalutation}", "Briefanrede"),
            ("{Salutation}", "Anrede"),
            ("{FirstName}", "Vorname"),
            ("{LastName}", "Nachname"),
            ("{Arrival}", "Anreise"),
            ("{Departure}", "Abreise"),
            ("{ResNr}", "Reservierungsnr"),
            ("{Category}", "Kategorie"),
            ("{NumberOfGuests}", "AnzahlGaeste"),
            ("{TotalAmount}", "Gesamtpreis"),
            ("{OutstandingAmount}", "OffenerBetrag"),
            ("{DaysUntilArrival}", "TageZurAnreise"),
        };

        bool showInfoSave;
        /// <summary>
        /// Result of the last save; it picks the banner colour and text, and SaveBack copies it
        /// into returnToList.
        /// </summary>
        bool isSaved;
        /// <summary>
        /// Id used to reload after a save; for a new guide it is generated here, not taken from the
        /// route.
        /// </summary>
        Guid guestGuideId;
        Timer timer;
        /// <summary>
        /// Read by TimerEvent once the banner expires; only SaveBack sets it, so a plain Save after
        /// a successful SaveBack still navigates away.
        /// </summary>
        bool returnToList = false;
        /// <summary>
        /// Filled by the component reference capture in BuildForm, so it stays null until the
        /// editor has rendered; InsertHtml depends on that.
        /// </summary>
        RadzenHtmlEditor myHtmlEditor;
        [Inject] private IStringLocalizer<Resources.App> Localizer { get; set; }
        
        [Inject] private IGuestGuidesProxy GuestGuidesProxy { get; set; }
        [Inject] private IAccountProxy AccountProxy { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Parameter] public Guid id { get; set; }


        public GuestGuidesDTO guestGuide { get; set; }
        GuestJourney.Shared.DTOs.User.CurrentUserDTO account { get; set; }
        public Languages language { get; set; }

        protected override async Task OnInitializedAsync()
        {
            showInfoSave = false;

            account = await AccountProxy.CurrentUser();
            // Without an authenticated user the page redirects and neither loads the guide nor
            // creates the timer, which is why Dispose uses a null-conditional call.
            if (account is null || account.IsAuthenticated == false)
            {
                navigationManager.NavigateTo("/login/false");
            }
            else
            {
                // Guid.Empty in the route marks a new guide: a fresh id is generated and stamped
                // on the loaded DTO as GuestGuideId.
                if (id == Guid.Empty)
                {
                    guestGuideId = Guid.NewGuid();
                    guestGuide = await GuestGuidesProxy.GetItem(id, language, account.Id);
                    guestGuide.GuestGuideId = guestGuideId;
                }
                else
                {
                    guestGuide = await GuestGuidesProxy.GetItem(id, language, account.Id);
                    guestGuideId = id;
                }
                // 5000 ms; the timer starts disabled and only Save enables it, so it fires once
                // per save and TimerEvent switches it off again.
                timer = new Timer(5000);
                timer.Elapsed += (TimerEvent);
            }
        }
        async Task SaveBack()
        {
            // Set before Save so the flag is already true during the save, then overwritten with
            // the result; a failed save keeps the user on the page when the banner closes.
            returnToList = true;
            await Save();
            returnToList = isSaved;
        }
        async Task Save()
        {
            // New-guide branch. If the server already returns a guide with the generated id, a new
            // id is drawn before posting. On success the route id takes that value, so later saves
            // go through the existing-guide branch.
            if (id == Guid.Empty)
            {
                if ((await GuestGuidesProxy.GetItem(guestGuideId, language, account.Id)).Id != Guid.Empty)
                { 
                    guestGuideId = Guid.NewGuid();
                    guestGuide.Id = guestGuideId;
                }
                isSaved = await GuestGuidesProxy.PostItem(guestGuide);
                if (isSaved)
                    id = guestGuideId;
            }
            else
            {
                // An existing guide with no Id in the current language is a translation not stored
                // yet, so it is posted under a new Id. On failure the Id is reset, so the next
                // attempt posts again instead of putting.
                if (guestGuide.Id == Guid.Empty)
                {
                    guestGuide.Id = Guid.NewGuid(); ;
                    isSaved = await GuestGuidesProxy.PostItem(guestGuide);
                    if (!isSaved)
                        guestGuide.Id = Guid.Empty;
                }
                else 
                { 
                    isSaved = await GuestGuidesProxy.PutItem(guestGuide.Id, guestGuide); 
                }
            }
            // Reloading after success picks up whatever values the server assigns; a failed save
            // leaves the edited DTO in place, so the user's input survives.
            if (isSaved)
            {
                guestGuide = await GuestGuidesProxy.GetItem(guestGuideId, language, account.Id);
            }
            // The banner is shown for both outcomes; isSaved decides between success and error
            // styling in BuildForm.
            showInfoSave = true;
            timer.Enabled = true;
        }

        /// <summary>
        /// Runs on the timer's thread after 5 seconds. It hides the banner, requests a re-render,
        /// disables the timer and, if SaveBack succeeded, leaves for the list.
        /// </summary>
        public void TimerEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            showInfoSave = false;
            StateHasChanged();
            timer.Enabled = false;
            if (returnToList)
                navigationManager.NavigateTo("/guestguides");
        }

        /// <summary>
        /// Name and GuestGuideType are carried over from the current DTO because they apply across
        /// languages. For a new guide a fresh DTO holds only those fields plus the hotel, language
        /// and guide id, so Header and Text start empty. For an existing guide the stored version
        /// in the new language is loaded.
        /// </summary>
        public async Task ChangeLanguage(Languages _language)
        {
            language = _language;
            var name = guestGuide.Name;
            var guestGuideType = guestGuide.GuestGuideType;
            if (id == Guid.Empty)
            {
                guestGuide = new GuestGuidesDTO()
                {
                    HotelId = account.Id,
                    Language = _language,
                    GuestGuideId = guestGuideId,
                    Name = name,
                    GuestGuideType = guestGuideType
                };
            }
            else
            {
                guestGuide = await GuestGuidesProxy.GetItem(id, _language, account.Id);
                guestGuide.Name = name;
                guestGuide.GuestGuideType = guestGuideType;
            }
        }
        public void Dispose()
        {
            timer?.Dispose();
        }

        /// <summary>
        /// Inserts the HTML at the editor's current selection, then calls RestoreSelectionAsync on
        /// the editor. The placeholder buttons pass their token here.
        /// </summary>
        public async Task InsertHtml(string html)
        {
            await myHtmlEditor.ExecuteCommandAsync("insertHTML", html);
            await myHtmlEditor.RestoreSelectionAsync();
        }

        /// <summary>
        /// Pasted HTML is passed through Functions.OnPasteText before the editor inserts it.
        /// </summary>
        public async Task OnPaste(HtmlEditorPasteEventArgs args)
        {
            args.Html = Functions.OnPasteText(args.Html);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing is rendered until OnInitializedAsync has loaded the guide, and also after a
            // redirect for a missing login.
            if (guestGuide is null)
                return;

            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", guestGuide);
            // The EditContext argument is ignored; BuildForm binds directly to the guestGuide
            // fields.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => BuildForm));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers are fixed literals grouped in blocks of ten. Helpers use offsets from
        /// the base they receive: AddHelpLabel uses base+0 to base+9 and AddTextInput uses base+0
        /// to base+3. A new element therefore needs a base that does not overlap those ranges.
        /// </summary>
        void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            AddClassAndScope(builder, 2, "backend-content");

            builder.OpenElement(10, "div");
            AddClassAndScope(builder, 11, "header-fixed");
            builder.OpenElement(13, "label");
            AddClassAndScope(builder, 14, null);
            builder.AddContent(16, Localizer["GaesteGuide"]);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            AddClassAndScope(builder, 21, "content-footer");

            // language selection
            builder.OpenElement(30, "div");
            AddClassAndScope(builder, 31, "content-container");
            AddHelpLabel(builder, 40, "bold content-header", "Sprachauswahl", "HilfeSprache");
            builder.OpenElement(50, "div");
            AddClassAndScope(builder, 51, "form-group d-flex");
            builder.OpenComponent<InputSelect<Languages>>(53);
            // ValueExpression lets the form identify the field; the new value goes to
            // ChangeLanguage, not straight into the DTO, so the language version is swapped rather
            // than merely relabelled.
            builder.AddAttribute(54, "ValueExpression", (Expression<Func<Languages>>)(() => guestGuide.Language));
            builder.AddAttribute(55, "Value", guestGuide.Language);
            builder.AddAttribute(56, "ValueChanged", EventCallback.Factory.Create<Languages>(this, ChangeLanguage));
            builder.AddAttribute(57, "ChildContent", (RenderFragment)BuildLanguageOptions);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // settings
            builder.OpenElement(60, "div");
            AddClassAndScope(builder, 61, "content-container");
            builder.OpenElement(63, "label");
            AddClassAndScope(builder, 64, "bold content-header");
            builder.AddContent(66, Localizer["Einstellungen"]);
            builder.CloseElement();

            builder.OpenElement(70, "div");
            AddClassAndScope(builder, 71, "form-group d-flex");
            AddHelpLabel(builder, 80, null, "Bezeichnung", "HilfeBezeichnung");
            AddTextInput(builder, 90, guestGuide.Name, value => guestGuide.Name = value, () => guestGuide.Name);
            builder.CloseElement();

            builder.OpenElement(100, "div");
            AddClassAndScope(builder, 101, "form-group d-flex");
            AddHelpLabel(builder, 110, null, "Titel", "HilfeTitel");
            AddTextInput(builder, 120, guestGuide.Header, value => guestGuide.Header = value, () => guestGuide.Header);
            builder.CloseElement();
            builder.CloseElement();

            // placeholders
            builder.OpenElement(130, "div");
            AddClassAndScope(builder, 131, "content-container");
            AddHelpLabel(builder, 140, null, "Platzhalter", "HilfePlatzhalter");
            builder.OpenElement(150, "div");
            AddClassAndScope(builder, 151, null);
            // Each iteration reuses sequences 153 to 158. The loop variable is captured per
            // iteration, so each button inserts its own token.
            foreach (var (placeholder, label) in placeholders)
            {
                builder.OpenElement(153, "button");
                builder.AddAttribute(154, "class", "mb-2");
                builder.AddAttribute(155, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => InsertHtml(placeholder)));
                builder.AddAttribute(156, CssScope);
                builder.AddContent(157, Localizer[label]);
                builder.CloseElement();
                // Adds a line break between buttons as markup; the matching break also appears
                // between the footer buttons.
                builder.AddMarkupContent(158, "\r\n");
            }
            builder.CloseElement();
            builder.CloseElement();

            // editor
            builder.OpenComponent<RadzenHtmlEditor>(160);
            builder.AddAttribute(161, "Paste", EventCallback.Factory.Create<HtmlEditorPasteEventArgs>(this, OnPaste));
            builder.AddAttribute(162, "Style", "height:100%; min-height:500px");
            builder.AddAttribute(163, "Value", guestGuide.Text);
            // Editor changes are written straight into the DTO, so Save sends the current text
            // without any extra sync step.
            builder.AddAttribute(164, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { guestGuide.Text = value; }));
            builder.AddAttribute(165, "ValueExpression", (Expression<Func<string>>)(() => guestGuide.Text));
            builder.AddAttribute(166, "ChildContent", (RenderFragment)BuildEditorTools);
            // Captures the editor instance each render so InsertHtml can call its commands.
            builder.AddComponentReferenceCapture(167, value => myHtmlEditor = (RadzenHtmlEditor)value);
            builder.CloseComponent();
            builder.CloseElement();

            // footer
            builder.OpenElement(170, "div");
            AddClassAndScope(builder, 171, "footer");
            builder.OpenElement(173, "div");
            AddClassAndScope(builder, 174, null);
            builder.OpenElement(176, "button");
            // Both footer buttons are submit buttons inside the EditForm; saving itself runs
            // through their onclick callbacks.
            builder.AddAttribute(177, "type", "submit");
            builder.AddAttribute(178, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddAttribute(179, CssScope);
            builder.AddContent(180, Localizer["Speichern"]);
            builder.CloseElement();
            builder.AddMarkupContent(181, "\r\n");
            builder.OpenElement(182, "button");
            builder.AddAttribute(183, "type", "submit");
            builder.AddAttribute(184, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBack));
            builder.AddAttribute(185, CssScope);
            builder.AddContent(186, Localizer["SpeichernZurueck"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Stays visible from the end of Save until TimerEvent clears showInfoSave.
            if (showInfoSave)
            {
                builder.OpenElement(190, "div");
                AddClassAndScope(builder, 191, "save-dialog " + (isSaved ? "bg-success" : "bg-danger"));
                builder.OpenElement(193, "label");
                AddClassAndScope(builder, 194, null);
                builder.AddContent(196, isSaved ? Localizer["SpeichernErfolgreich"] : Localizer["SpeichernFehler"]);
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the backend-content div opened at the top of the form; the banner sits inside
            // it, after the footer.
            builder.CloseElement();
        }

        /// <summary>
        /// One option per Languages value. The option value is the enum name, which InputSelect
        /// parses back, and the option text is that name looked up in the localizer.
        /// </summary>
        void BuildLanguageOptions(RenderTreeBuilder builder)
        {
            foreach (var value in Enum.GetValues(typeof(Languages)))
            {
                builder.OpenElement(0, "option");
                builder.AddAttribute(1, "value", value.ToString());
                builder.AddAttribute(2, CssScope);
                builder.AddContent(3, Localizer[value.ToString()]);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Toolbar for the editor: undo/redo, text styles and link tools, split by separators.
        /// </summary>
        void BuildEditorTools(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenHtmlEditorUndo>(0);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorRedo>(1);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorSeparator>(2);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorBold>(3);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorItalic>(4);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorUnderline>(5);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorStrikeThrough>(6);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorSeparator>(7);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorLink>(8);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorUnlink>(9);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses two sequence numbers: sequence for the optional class and sequence+1 for the scope
        /// attribute. The scope attribute is added without a value, so it renders as a bare
        /// attribute that styles keyed to CssScope can select. A null class adds only the scope.
        /// </summary>
        static void AddClassAndScope(RenderTreeBuilder builder, int sequence, string cssClass)
        {
            if (cssClass != null)
                builder.AddAttribute(sequence, "class", cssClass);
            builder.AddAttribute(sequence + 1, CssScope);
        }

        /// <summary>
        /// Renders a localized label followed by an info icon whose tooltip is the localized help
        /// text. It uses sequences sequence to sequence+9, with sequence+1 and +2 taken by
        /// AddClassAndScope. For example, base 40 occupies 40 to 49, which is why the next element
        /// starts at 50.
        /// </summary>
        void AddHelpLabel(RenderTreeBuilder builder, int sequence, string cssClass, string textKey, string helpKey)
        {
            builder.OpenElement(sequence, "label");
            AddClassAndScope(builder, sequence + 1, cssClass);
            builder.AddContent(sequence + 3, Localizer[textKey]);
            builder.AddContent(sequence + 4, " ");
            builder.OpenElement(sequence + 5, "span");
            builder.AddAttribute(sequence + 6, "data-tooltip", Localizer[helpKey]);
            builder.AddAttribute(sequence + 7, "data-tooltip-position", "bottom");
            builder.AddAttribute(sequence + 8, CssScope);
            builder.AddMarkupContent(sequence + 9, "<span class=\"oi oi-info\" " + CssScope + "></span>");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Binds an InputText to one string field of the DTO. setValue writes the edit back, and
        /// valueExpression names the field for the EditForm. It uses sequences sequence to
        /// sequence+3.
        /// </summary>
        void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenComponent<InputText>(sequence);
            builder.AddAttribute(sequence + 1, "Value", value);
            builder.AddAttribute(sequence + 2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(sequence + 3, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }
    }
}
