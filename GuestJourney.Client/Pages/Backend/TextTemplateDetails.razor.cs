/*
 * Loads one text template for the signed-in account, lets the user edit its language, name and
 * HTML body, and saves it through the template proxy. Initialization sends unauthenticated users
 * to the login route. Otherwise it fetches the template by the route id, or by a freshly generated
 * id when the route id is empty. The render tree is built by hand: an EditForm holds the language
 * selector, the name input, placeholder buttons that insert tokens into the captured Radzen HTML
 * editor, and the two save buttons. Save and SaveBack share the isSaved, returnToList and
 * showInfoSave flags with a five-second timer, whose handler hides the save banner and, when
 * asked, returns to the list.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Radzen;
using Radzen.Blazor;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Backend
{
    [Route("/texttemplates/{id:guid}")]
    [Layout(typeof(MainLayoutLoggedIn))]
    public class TextTemplateDetails : ComponentBase, IDisposable
    {
        /// <summary>
        /// Attribute name added with no value to every rendered element, so style rules keyed on it
        /// apply; the literal markup in AddLabelWithHelp repeats it by hand and must be changed
        /// along with it.
        /// </summary>
        private const string CssScope = "textTemplateDetails";

        /// <summary>
        /// Each entry pairs the literal token inserted into the editor with the localizer key for
        /// its button label; the array order is the on-screen button order.
        /// </summary>
        private static readonly (string Placeholder, string LabelKey)[] placeholderButtons =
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
            ("{OutstandingAmount}", "OffenerBetrag")
        };

        [Inject] private ITextTemplatesProxy TextTemplatesProxy { get; set; }
        [Inject] private IAccountProxy AccountProxy { get; set; }
        [Inject] IStringLocalizer<App> Localizer { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Guid.Empty means a new template; after the first successful save Save sets this to the
        /// generated id, so later saves take the update branch.
        /// </summary>
        [Parameter]
        public Guid id { get; set; }

        /// <summary>
        /// Drives the save banner: set by Save, cleared by the timer handler.
        /// </summary>
        private bool showInfoSave = false;
        /// <summary>
        /// Result of the last POST or PUT; it colours the banner and decides whether SaveBack
        /// leaves the page.
        /// </summary>
        private bool isSaved;
        /// <summary>
        /// Id used to re-fetch the template after saving and to tag a new template before it is
        /// saved.
        /// </summary>
        private Guid textTemplateId;

        /// <summary>
        /// Created only after a successful login check, so it stays null for redirected users;
        /// Dispose relies on the null check.
        /// </summary>
        private System.Timers.Timer timer;
        private RadzenHtmlEditor myHtmlEditor;
        public TextTemplatesDTO textTemplate { get; set; }

        private CurrentUserDTO account { get; set; }
        /// <summary>
        /// Holds the enum's default until ChangeLanguage sets it, and is passed to every GetItem
        /// call.
        /// </summary>
        public Languages language { get; set; }
        /// <summary>
        /// Read by the timer handler; true only when SaveBack requested it and the save succeeded.
        /// </summary>
        bool returnToList;

        protected override async Task OnInitializedAsync()
        {
            showInfoSave = false;
            account = await AccountProxy.CurrentUser();
            if (account == null || !account.IsAuthenticated)
            {
                // textTemplate stays null on this path, so BuildRenderTree renders nothing before
                // navigation.
                navigationManager.NavigateTo("/login/false", false);
            }
            else
            {
                // New template: the proxy result under a fresh id becomes the starting model, and
                // its TextTemplateId is set to that id so language switches and saves refer to it.
                if (id == Guid.Empty)
                {
                    textTemplateId = Guid.NewGuid();
                    textTemplate = await TextTemplatesProxy.GetItem(textTemplateId, language, account.Id);
                    textTemplate.TextTemplateId = textTemplateId;
                }
                else
                {
                    textTemplate = await TextTemplatesProxy.GetItem(id, language, account.Id);
                    textTemplateId = id;
                }

                // Not started here; Save enables it, so the five seconds count from the end of
                // each save.
                timer = new System.Timers.Timer(5000);
                timer.Elapsed += TimerEvent;
            }
        }

        /// <summary>
        /// returnToList is set before awaiting Save and then narrowed to the result, so a failed
        /// save (isSaved false) leaves the user on the page once the banner hides.
        /// </summary>
        private async Task SaveBack()
        {
            returnToList = true;
            await Save();
            returnToList = isSaved;
        }

        /// <summary>
        /// New templates are created with POST; existing ones use POST when the model has no Id
        /// yet, otherwise PUT. The model is then reloaded and the timed banner is started.
        /// </summary>
        private async Task Save()
        {
            if (id == Guid.Empty)
            {
                // If a lookup under textTemplateId already returns a record with a non-empty Id, a
                // new Guid is drawn and written to both textTemplateId and the model's Id before
                // posting.
                if ((await TextTemplatesProxy.GetItem(textTemplateId, language, account.Id)).Id != Guid.Empty)
                {
                    textTemplateId = Guid.NewGuid();
                    textTemplate.Id = textTemplateId;
                }
                isSaved = await TextTemplatesProxy.PostItem(textTemplate);
                if (isSaved)
                {
                    // Switching id to the saved id moves every later Save, and ChangeLanguage,
                    // onto the existing-template branches.
                    id = textTemplateId;
                }
            }
            else
            {
                // Model without an Id is created by POST under a new Id; on failure the Id is
                // reset to Guid.Empty so the next attempt posts again instead of putting.
                if (textTemplate.Id == Guid.Empty)
                {
                    textTemplate.Id = Guid.NewGuid();
                    isSaved = await TextTemplatesProxy.PostItem(textTemplate);
                    if (!isSaved)
                        textTemplate.Id = Guid.Empty;
                }
                else
                {
                    isSaved = await TextTemplatesProxy.PutItem(textTemplate.Id, textTemplate);
                }
            }
            if (isSaved)
            {
                // Replaces the edited model with the stored state for the current language.
                textTemplate = await TextTemplatesProxy.GetItem(textTemplateId, language, account.Id);
            }
            // The banner shows on failure too; its colour and text follow isSaved.
            showInfoSave = true;
            timer.Enabled = true;
        }
        /// <summary>
        /// Runs once per save: it disables the timer after the first tick, hides the banner and
        /// navigates to the list only when returnToList is true.
        /// </summary>
        public void TimerEvent(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            showInfoSave = false;
            StateHasChanged();
            timer.Enabled = false;
            if (returnToList)
            {
                navigationManager.NavigateTo("/texttemplates", false);
            }
        }

        /// <summary>
        /// The typed name survives the switch. For an unsaved template a fresh model is built for
        /// the new language, so the body text is not carried over; for a saved one that language's
        /// version is fetched and its Name is overwritten with the carried name.
        /// </summary>
        public async Task ChangeLanguage(Languages _language)
        {
            language = _language;
            var name = textTemplate.Name;
            if (id == Guid.Empty)
            {
                textTemplate = new TextTemplatesDTO
                {
                    HotelId = account.Id,
                    Language = _language,
                    TextTemplateId = textTemplateId,
                    Name = name
                };

            }
            else
            {
                textTemplate = await TextTemplatesProxy.GetItem(id, _language, account.Id);
                textTemplate.Name = name;
            }
        }
        public void Dispose()
        {
            timer?.Dispose();
        }

        /// <summary>
        /// Requires myHtmlEditor, which exists only after the editor has rendered. The token is
        /// inserted at the editor's current selection, then the selection is restored so the next
        /// insert lands after it.
        /// </summary>
        public async Task InsertHtml(string html)
        {
            await myHtmlEditor.ExecuteCommandAsync("insertHTML", html);
            await myHtmlEditor.RestoreSelectionAsync();
        }
        /// <summary>
        /// The pasted HTML is replaced by the result of Functions.OnPasteText before the editor
        /// inserts it.
        /// </summary>
        public async Task OnPaste(HtmlEditorPasteEventArgs args)
        {
            args.Html = Functions.OnPasteText(args.Html);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders until the template is loaded; the EditContext passed to the child
            // content is not used.
            if (textTemplate != null)
            {
                builder.OpenComponent<EditForm>(0);
                builder.AddAttribute(1, "Model", textTemplate);
                builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildForm(formBuilder)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals per call site, as render diffing expects; the
        /// placeholder loop reuses 46 to 51 on each pass.
        /// </summary>
        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "backend-content");
            builder.AddAttribute(3, CssScope);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "header-fixed");
            builder.AddAttribute(6, CssScope);
            builder.OpenElement(7, "label");
            builder.AddAttribute(8, CssScope);
            builder.AddContent(9, Localizer["Textvorlage"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "content-footer");
            builder.AddAttribute(12, CssScope);

            // Language selection
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "content-container");
            builder.AddAttribute(15, CssScope);
            AddLabelWithHelp(builder, 16, "bold content-header", "Sprachauswahl", "HilfeSprache");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "form-group d-flex");
            builder.AddAttribute(19, CssScope);
            builder.OpenComponent<InputSelect<Languages>>(20);
            builder.AddAttribute(21, "Value", textTemplate.Language);
            // Choosing a language calls ChangeLanguage, which replaces the whole model; Value
            // reads textTemplate.Language so the selector shows the loaded language.
            builder.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<Languages>(this, ChangeLanguage));
            builder.AddAttribute(23, "ValueExpression", (Expression<Func<Languages>>)(() => textTemplate.Language));
            builder.AddAttribute(24, "ChildContent", (RenderFragment)BuildLanguageOptions);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Settings
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "content-container");
            builder.AddAttribute(27, CssScope);
            builder.OpenElement(28, "label");
            builder.AddAttribute(29, "class", "bold content-header");
            builder.AddAttribute(30, CssScope);
            builder.AddContent(31, Localizer["Einstellungen"].Value);
            builder.CloseElement();
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "form-group d-flex");
            builder.AddAttribute(34, CssScope);
            AddLabelWithHelp(builder, 35, null, "Bezeichnung", "HilfeBezeichnung");
            builder.OpenComponent<InputText>(36);
            builder.AddAttribute(37, "Value", textTemplate.Name);
            // Writes straight into the model so Save posts the typed name.
            builder.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => textTemplate.Name = value));
            builder.AddAttribute(39, "ValueExpression", (Expression<Func<string>>)(() => textTemplate.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Placeholders
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "content-container");
            builder.AddAttribute(42, CssScope);
            AddLabelWithHelp(builder, 43, null, "Platzhalter", "HilfePlatzhalter");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, CssScope);
            for (int i = 0; i < placeholderButtons.Length; i++)
            {
                // Copied into a per-iteration local so each button's lambda inserts its own token;
                // capturing the shared loop variable i would make every click read the final
                // value, which is out of range.
                var placeholder = placeholderButtons[i].Placeholder;
                if (i > 0)
                {
                    // Puts a line break between buttons but none before the first.
                    builder.AddMarkupContent(46, "\n");
                }
                builder.OpenElement(47, "button");
                builder.AddAttribute(48, "class", "mb-2");
                builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => InsertHtml(placeholder)));
                builder.AddAttribute(50, CssScope);
                builder.AddContent(51, Localizer[placeholderButtons[i].LabelKey].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // Editor
            builder.OpenComponent<RadzenHtmlEditor>(52);
            builder.AddAttribute(53, "Paste", EventCallback.Factory.Create<HtmlEditorPasteEventArgs>(this, OnPaste));
            builder.AddAttribute(54, "Style", "height:100%; min-height:500px");
            builder.AddAttribute(55, "Value", textTemplate.Text);
            // Editor changes are written into the model's Text, which Save sends.
            builder.AddAttribute(56, "ValueChanged", EventCallback.Factory.Create<string>(this, value => textTemplate.Text = value));
            builder.AddAttribute(57, "ValueExpression", (Expression<Func<string>>)(() => textTemplate.Text));
            builder.AddAttribute(58, "ChildContent", (RenderFragment)BuildEditorTools);
            // Stores the editor instance that InsertHtml drives.
            builder.AddComponentReferenceCapture(59, editor => myHtmlEditor = (RadzenHtmlEditor)editor);
            builder.CloseComponent();

            builder.CloseElement();

            // Footer
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "footer");
            builder.AddAttribute(62, CssScope);
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, CssScope);
            builder.OpenElement(65, "button");
            builder.AddAttribute(66, "type", "submit");
            // Both buttons call the save logic through onclick; only SaveBack can lead to
            // navigation.
            builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddAttribute(68, CssScope);
            builder.AddContent(69, Localizer["Speichern"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(70, "\n");
            builder.OpenElement(71, "button");
            builder.AddAttribute(72, "type", "submit");
            builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBack));
            builder.AddAttribute(74, CssScope);
            builder.AddContent(75, Localizer["SpeichernZurueck"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (showInfoSave)
            {
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", "save-dialog " + (isSaved ? "bg-success" : "bg-danger"));
                builder.AddAttribute(78, CssScope);
                builder.OpenElement(79, "label");
                builder.AddAttribute(80, CssScope);
                builder.AddContent(81, (isSaved ? Localizer["SpeichernErfolgreich"] : Localizer["SpeichernFehler"]).Value);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the label in a region so its own sequence numbers 0 to 9 do not clash with the
        /// caller's, which uses the single number passed in. A null cssClass leaves out the class
        /// attribute, and the help text appears as a tooltip on an info icon.
        /// </summary>
        private void AddLabelWithHelp(RenderTreeBuilder builder, int sequence, string cssClass, string textKey, string helpKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            if (cssClass != null)
            {
                builder.AddAttribute(1, "class", cssClass);
            }
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, Localizer[textKey].Value);
            builder.AddContent(4, " ");
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "data-tooltip", Localizer[helpKey].Value);
            builder.AddAttribute(7, "data-tooltip-position", "bottom");
            builder.AddAttribute(8, CssScope);
            builder.AddMarkupContent(9, "<span class=\"oi oi-info\" textTemplateDetails></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void BuildLanguageOptions(RenderTreeBuilder builder)
        {
            // One option per enum member: the value is the member name, which InputSelect parses
            // back into the enum, and the label is that name localized.
            foreach (var value in Enum.GetValues(typeof(Languages)))
            {
                builder.OpenElement(0, "option");
                builder.AddAttribute(1, "value", value.ToString());
                builder.AddAttribute(2, CssScope);
                builder.AddContent(3, Localizer[value.ToString()].Value);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Static because the toolbar uses no page state: undo and redo, text styling, then link
        /// tools, split by separators.
        /// </summary>
        private static void BuildEditorTools(RenderTreeBuilder builder)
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
    }
}
