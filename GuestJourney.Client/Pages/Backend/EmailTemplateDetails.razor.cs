/*
 * Renders and drives a back-office editor for one guest e-mail template, chosen by the route's
 * integer type and a language. Each time parameters are set it checks the signed-in user, loads
 * the template for that user, type and language, and prepares a five-second timer. The render tree
 * is built by hand: an EditForm wraps a language selector, subject and link inputs, placeholder
 * buttons that insert tokens into a Radzen HTML editor, and a save button. Saving posts or puts
 * the template, reloads it from the proxy once it is stored and shows a success or failure notice,
 * which the timer then hides.
 */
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
using System.Timers;

namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(GuestJourney.Client.Shared.MainLayoutLoggedIn))]
    [Route("/emailtemplates/{type:int}")]
    public class EmailTemplateDetails : ComponentBase, IDisposable
    {
        /// <summary>
        /// Valueless attribute added to nearly every element so that stylesheet rules keyed on this
        /// name apply here; the tooltip markup in AddInfoTooltip spells the same name literally and
        /// must stay in step with it.
        /// </summary>
        private const string ScopeAttribute = "emailTemplateDetails";

        /// <summary>
        /// Each pair is the token inserted into the body and the localizer key for its button
        /// label; array order is the order the buttons appear in.
        /// </summary>
        private static readonly (string Placeholder, string LabelKey)[] placeholderButtons =
        {
            ("{Link}", "LinkZurApp"),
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

        /// <summary>
        /// Toolbar components rendered in this order by BuildEditorTools, with separators splitting
        /// them into groups; reordering the array reorders the toolbar.
        /// </summary>
        private static readonly Type[] editorTools =
        {
            typeof(RadzenHtmlEditorUndo),
            typeof(RadzenHtmlEditorRedo),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorFontSize),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorBold),
            typeof(RadzenHtmlEditorItalic),
            typeof(RadzenHtmlEditorUnderline),
            typeof(RadzenHtmlEditorStrikeThrough),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorAlignLeft),
            typeof(RadzenHtmlEditorAlignCenter),
            typeof(RadzenHtmlEditorAlignRight),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorUnorderedList),
            typeof(RadzenHtmlEditorOrderedList),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorColor),
            typeof(RadzenHtmlEditorBackground),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorLink),
            typeof(RadzenHtmlEditorUnlink),
            typeof(RadzenHtmlEditorSeparator),
            typeof(RadzenHtmlEditorImage)
        };

        /// <summary>
        /// Controls whether the save notice is rendered; Save sets it and TimerEvent clears it.
        /// </summary>
        private bool showInfoSave = false;
        /// <summary>
        /// Result of the last post or put, used to pick the notice's colour and text.
        /// </summary>
        private bool isSaved;
        /// <summary>
        /// Mirrors the template's EmailTemplateId after loading; it is only written, never read, in
        /// this class.
        /// </summary>
        private Guid emailTemplateId;
        private System.Timers.Timer timer;
        /// <summary>
        /// Filled from the route's int segment; the Chat value selects the chat template and any
        /// other number selects the invitation-link template.
        /// </summary>
        [Parameter] public int type { get; set; }
        public EmailTemplateDTO emailTemplate { get; set; }
        private CurrentUserDTO account { get; set; }
        /// <summary>
        /// Starts at the enum's default value and changes only through ChangeLanguage, so the first
        /// load always uses that default language.
        /// </summary>
        public Languages language { get; set; }

        [Inject] private IStringLocalizer<Resources.App> Localizer { get; set; }
        [Inject] private IEmailTemplatesProxy EmailTemplateProxy { get; set; }
        [Inject] private IAccountProxy AccountProxy { get; set; }
        [Inject] private Microsoft.AspNetCore.Components.NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Runs whenever route parameters are set, so navigating to another type reloads the
        /// template and creates a fresh timer.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Hides any notice left over from the previous template.
            showInfoSave = false;
            account = await AccountProxy.CurrentUser();
            // A missing or unauthenticated user is sent to the login page and nothing is loaded,
            // so emailTemplate stays null and BuildRenderTree renders nothing.
            if (account == null || !account.IsAuthenticated)
            {
                navigationManager.NavigateTo("/login/false", false);
                return;
            }
            // Only the Chat value maps to the chat template; every other route number falls
            // through to InitialEmail.
            if (type == (int)EmailTemplateType.Chat)
                emailTemplate = await EmailTemplateProxy.GetItem(language, account.Id, EmailTemplateType.Chat);
            else
                emailTemplate = await EmailTemplateProxy.GetItem(language, account.Id, EmailTemplateType.InitialEmail);
            // An empty EmailTemplateId is given a new Guid on the client; it is sent to the server
            // only when Save runs.
            if (emailTemplate.EmailTemplateId == Guid.Empty)
            {
                emailTemplateId = Guid.NewGuid();
                emailTemplate.EmailTemplateId = emailTemplateId;
            }
            else
                emailTemplateId = emailTemplate.EmailTemplateId;
            // Elapses once after 5000 ms when enabled; Save enables it and TimerEvent turns it off
            // again, so each save yields exactly one hide. The previous template's timer is
            // disposed.
            timer?.Dispose();
            timer = new System.Timers.Timer(5000);
            timer.Elapsed += TimerEvent;
        }
        /// <summary>
        /// Chooses between create and update by the template's Id, then reloads from the proxy once
        /// the save succeeded, so a failed save keeps the user's input.
        /// </summary>
        async Task Save()
        {
            // A template never stored has an empty Id; a new Guid is assigned before posting so
            // the posted object already carries its key.
            if (emailTemplate.Id == Guid.Empty)
            {
                emailTemplate.Id = Guid.NewGuid();
                isSaved = await EmailTemplateProxy.PostItem(emailTemplate);
                if (!isSaved)
                    emailTemplate.Id = Guid.Empty;
            }
            else
                isSaved = await EmailTemplateProxy.PutItem(emailTemplate.Id, emailTemplate);
            // The reload replaces emailTemplate wholesale with what the proxy returns.
            if (isSaved)
            {
                if (type == (int)EmailTemplateType.Chat)
                    emailTemplate = await EmailTemplateProxy.GetItem(language, account.Id, EmailTemplateType.Chat);
                else
                    emailTemplate = await EmailTemplateProxy.GetItem(language, account.Id, EmailTemplateType.InitialEmail);
            }
            showInfoSave = true;
            timer.Enabled = true;
        }
        public void Dispose()
        {
            timer?.Dispose();
        }
        /// <summary>
        /// Runs on the timer's thread when five seconds have passed, hides the notice, requests a
        /// re-render and stops the timer so it does not fire again until the next save.
        /// </summary>
        public void TimerEvent(Object source, ElapsedEventArgs e)
        {
            showInfoSave = false;
            StateHasChanged();
            timer.Enabled = false;
        }
        /// <summary>
        /// Bound to the language select: the stored language is updated and the matching template
        /// replaces the current one, so unsaved edits for the previous language are dropped.
        /// </summary>
        public async Task ChangeLanguage(Languages _language)
        {
            language = _language;
            if (type == (int)EmailTemplateType.Chat)
                emailTemplate = await EmailTemplateProxy.GetItem(_language, account.Id, EmailTemplateType.Chat);
            else
                emailTemplate = await EmailTemplateProxy.GetItem(_language, account.Id, EmailTemplateType.InitialEmail);
        }

        /// <summary>
        /// Set by the component reference capture while the editor renders; InsertHtml calls
        /// through it.
        /// </summary>
        private RadzenHtmlEditor myHtmlEditor;
        /// <summary>
        /// Inserts the given markup at the editor's current selection via the "insertHTML" command,
        /// then restores the selection so repeated clicks keep inserting at the cursor.
        /// </summary>
        public async Task InsertHtml(string html)
        {
            await myHtmlEditor.ExecuteCommandAsync("insertHTML", html);
            await myHtmlEditor.RestoreSelectionAsync();
        }

        /// <summary>
        /// Replaces the pasted HTML with whatever Functions.OnPasteText returns before the editor
        /// takes it.
        /// </summary>
        public async Task OnPaste(HtmlEditorPasteEventArgs args)
        {
            args.Html = Functions.OnPasteText(args.Html);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders nothing until a template has been loaded, which also covers the
            // redirect-to-login case.
            if (emailTemplate == null)
                return;
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", emailTemplate);
            // The form content ignores the supplied EditContext and always renders through
            // BuildForm.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => BuildForm));
            builder.CloseComponent();
        }

        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "backend-content");
            builder.AddAttribute(3, ScopeAttribute);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "header-fixed");
            builder.AddAttribute(6, ScopeAttribute);
            builder.OpenElement(7, "label");
            builder.AddAttribute(8, ScopeAttribute);
            // Each branch uses its own sequence numbers (9–10 and 11–12) so the diff sees a type
            // change as a different branch, not as the same frames with new content.
            if (type == (int)EmailTemplateType.Chat)
            {
                builder.AddContent(9, Localizer["EmailVorlageChat"]);
                AddInfoTooltip(builder, 10, "HilfeEmailVorlageChat");
            }
            else
            {
                builder.AddContent(11, Localizer["EmailVorlageEinladung"]);
                AddInfoTooltip(builder, 12, "HilfeEmailVorlageLink");
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "content-footer d-flex flex-column");
            builder.AddAttribute(15, ScopeAttribute);

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "content-container");
            builder.AddAttribute(18, ScopeAttribute);
            builder.OpenElement(19, "label");
            builder.AddAttribute(20, "class", "bold content-header");
            builder.AddAttribute(21, ScopeAttribute);
            builder.AddContent(22, Localizer["Sprachauswahl"]);
            builder.AddContent(23, " ");
            AddInfoTooltip(builder, 24, "HilfeSprache");
            builder.CloseElement();
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "form-group d-flex");
            builder.AddAttribute(27, ScopeAttribute);
            builder.OpenComponent<InputSelect<Languages>>(28);
            // The select shows emailTemplate.Language but its changes go to ChangeLanguage, which
            // reloads the template; the value shown afterwards is the Language of the reloaded
            // template.
            builder.AddAttribute(29, "ValueExpression", (Expression<Func<Languages>>)(() => emailTemplate.Language));
            builder.AddAttribute(30, "Value", emailTemplate.Language);
            builder.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<Languages>(this, ChangeLanguage));
            builder.AddAttribute(32, "ChildContent", (RenderFragment)BuildLanguageOptions);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "content-container");
            builder.AddAttribute(35, ScopeAttribute);
            // The setter and expression lambdas point at the current emailTemplate instance, so
            // typed values land on whichever template object is loaded at render time.
            AddTextInput(builder, 36, "BetreffText", emailTemplate.TextBetreff,
                value => emailTemplate.TextBetreff = value, () => emailTemplate.TextBetreff);
            AddTextInput(builder, 37, "LinkText", emailTemplate.TextLink,
                value => emailTemplate.TextLink = value, () => emailTemplate.TextLink);
            builder.CloseElement();

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "content-container");
            builder.AddAttribute(40, ScopeAttribute);
            builder.OpenElement(41, "label");
            builder.AddAttribute(42, ScopeAttribute);
            builder.AddContent(43, Localizer["Platzhalter"]);
            builder.AddContent(44, " ");
            AddInfoTooltip(builder, 45, "HilfePlatzhalter");
            builder.CloseElement();
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, ScopeAttribute);
            // Every iteration reuses sequence numbers 48–52, so the diff matches buttons by
            // position; this holds because the array never changes at runtime.
            foreach (var button in placeholderButtons)
            {
                // Copied into a local so each button's click handler keeps its own token.
                var placeholder = button.Placeholder;
                builder.OpenElement(48, "button");
                builder.AddAttribute(49, "class", "mb-2");
                builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => InsertHtml(placeholder)));
                builder.AddAttribute(51, ScopeAttribute);
                builder.AddContent(52, Localizer[button.LabelKey]);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<RadzenHtmlEditor>(53);
            builder.AddAttribute(54, "Paste", EventCallback.Factory.Create<HtmlEditorPasteEventArgs>(this, OnPaste));
            // Upload path is the hotel id followed by the route type; for a template of hotel H
            // opened with type 2 it becomes "api/settings/emailtemplate/upload/image/H/2".
            builder.AddAttribute(55, "UploadUrl", "api/settings/emailtemplate/upload/image/" + emailTemplate.HotelId + "/" + type.ToString());
            builder.AddAttribute(56, "Style", "height:100%; min-height:500px");
            builder.AddAttribute(57, "Value", emailTemplate.Template);
            // Editor changes are written straight into the template's Template property, which
            // Save then sends.
            builder.AddAttribute(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value => emailTemplate.Template = value));
            builder.AddAttribute(59, "ValueExpression", (Expression<Func<string>>)(() => emailTemplate.Template));
            builder.AddAttribute(60, "ChildContent", (RenderFragment)BuildEditorTools);
            // Captures the editor instance after it is created so InsertHtml and its placeholder
            // buttons can send commands to it.
            builder.AddComponentReferenceCapture(61, value => myHtmlEditor = (RadzenHtmlEditor)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "footer");
            builder.AddAttribute(64, ScopeAttribute);
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, ScopeAttribute);
            builder.OpenElement(67, "button");
            builder.AddAttribute(68, "type", "submit");
            // Save runs from the click handler; the surrounding EditForm has no submit handler of
            // its own.
            builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddAttribute(70, ScopeAttribute);
            builder.AddContent(71, Localizer["Speichern"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The notice shows only between a save and the timer's elapse; green with the success
            // text when isSaved is true, red with the error text otherwise.
            if (showInfoSave)
            {
                builder.OpenElement(72, "div");
                builder.AddAttribute(73, "class", "save-dialog " + (isSaved ? "bg-success" : "bg-danger"));
                builder.AddAttribute(74, ScopeAttribute);
                builder.OpenElement(75, "label");
                builder.AddAttribute(76, ScopeAttribute);
                builder.AddContent(77, isSaved ? Localizer["SpeichernErfolgreich"] : Localizer["SpeichernFehler"]);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private void BuildLanguageOptions(RenderTreeBuilder builder)
        {
            // One option per Languages member; the option value is the member name, which
            // InputSelect parses back into the enum, and the label is the localized text keyed by
            // that same name.
            foreach (object value in Enum.GetValues(typeof(Languages)))
            {
                builder.OpenElement(0, "option");
                builder.AddAttribute(1, "value", value.ToString());
                builder.AddAttribute(2, ScopeAttribute);
                builder.AddContent(3, Localizer[value.ToString()]);
                builder.CloseElement();
            }
        }

        private void BuildEditorTools(RenderTreeBuilder builder)
        {
            foreach (var tool in editorTools)
            {
                // Each tool is opened by its runtime type with no parameters, so each tool appears
                // with its default settings.
                builder.OpenComponent(0, tool);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Wraps the tooltip in a region so its inner sequence numbers 0–4 cannot clash with the
        /// caller's numbers; the tooltip text comes from the localizer under tooltipKey.
        /// </summary>
        private void AddInfoTooltip(RenderTreeBuilder builder, int sequence, string tooltipKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "data-tooltip", Localizer[tooltipKey]);
            builder.AddAttribute(2, "data-tooltip-position", "bottom");
            builder.AddAttribute(3, ScopeAttribute);
            builder.AddMarkupContent(4, "<span class=\"oi oi-info\" emailTemplateDetails></span>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a localized label and an InputText inside a region; setValue receives each
        /// change and valueExpression tells the form which model field the input edits, for
        /// validation.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string labelKey, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group d-flex");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, ScopeAttribute);
            builder.AddContent(5, Localizer[labelKey]);
            builder.CloseElement();
            builder.OpenComponent<InputText>(6);
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
