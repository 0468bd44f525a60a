/*
 * Blazor page that loads, edits and saves one additional question, in one language at a time, for
 * the current account. On initialization it checks the current user and sends unauthenticated
 * visitors to the login route. Otherwise it loads the record for the route id, or a record with a
 * fresh key when the id is empty. The markup is built in code as an EditForm bound to the DTO,
 * assembled from small helpers that each use a fixed range of sequence numbers. Save chooses
 * between posting and putting, reloads the stored record and shows a result banner that a
 * five-second timer hides, optionally navigating back to the list.
 */
using System;
using Microsoft.AspNetCore.Components;
using GuestJourney.Shared.DTOs.Backend;
using Microsoft.Extensions.Localization;
using GuestJourney.Client.Resources;
using GuestJourney.Shared.Interfaces;
using System.Linq;
using Microsoft.AspNetCore.Components.Forms;
using System.Threading.Tasks;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.DTOs.User;
using System.Timers;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(GuestJourney.Client.Shared.MainLayoutLoggedIn))]
    [Route("/additionalquestions/{id:guid}")]
    public class AdditionalQuestionDetails : ComponentBase, IDisposable
    {
        /// <summary>
        /// Used as a valueless attribute name on every element this page renders, so the page's
        /// stylesheet selectors keyed on that attribute apply to them.
        /// </summary>
        private const string CssScope = "additionalQuestionDetails";

        [Inject] IStringLocalizer<App> Localizer { get; set; }
        [Inject] private IAdditionalQuestionsProxy AdditionalQuestionsProxy { get; set; }
        [Inject] private IAccountProxy AccountProxy { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        [Parameter]
        public Guid id { get; set; }
        /// <summary>
        /// The DTO the form edits; it stays null until OnInitializedAsync has loaded it, and
        /// BuildRenderTree renders nothing while it is null.
        /// </summary>
        public AdditionalQuestionsDTO additionalQuestion { get; set; }
        private CurrentUserDTO account { get; set; }

        /// <summary>
        /// True while the save result banner is visible; Save sets it and TimerEvent clears it.
        /// </summary>
        private bool showInfoSave;
        /// <summary>
        /// Result of the last save; it picks the banner's colour and text and decides whether
        /// SaveBack may navigate away.
        /// </summary>
        private bool isSaved;
        /// <summary>
        /// Key used to reload the record after saving; equals the route id for existing records and
        /// is a freshly generated Guid for new ones.
        /// </summary>
        private Guid additionalQuestionId;
        /// <summary>
        /// Language currently being edited; it starts at the enum's default value and is changed
        /// only by ChangeLanguage.
        /// </summary>
        public Languages language { get; set; }
        /// <summary>
        /// Created only for authenticated users, so it is still null when the page redirected to
        /// login.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// When true, TimerEvent navigates back to the list after hiding the banner.
        /// </summary>
        private bool returnToList;

        protected override async Task OnInitializedAsync()
        {
            showInfoSave = false;
            account = await AccountProxy.CurrentUser();
            // A null user is treated like an unauthenticated one; additionalQuestion then stays
            // null, so the page renders nothing before the redirect.
            if (account is null || !account.IsAuthenticated)
            {
                navigationManager.NavigateTo("/login/false");
            }
            else
            {
                if (id == Guid.Empty)
                {
                    // An empty route id means a new record: GetItem is called with the empty id,
                    // and its result gets a fresh AdditionalQuestionId that later saves and
                    // language switches reuse.
                    additionalQuestionId = Guid.NewGuid();
                    additionalQuestion = await AdditionalQuestionsProxy.GetItem(id, language, account.Id);
                    additionalQuestion.AdditionalQuestionId = additionalQuestionId;
                }
                else
                {
                    additionalQuestion = await AdditionalQuestionsProxy.GetItem(id, language, account.Id);
                    additionalQuestionId = id;
                }
                // The timer is created disabled; Save enables it, and TimerEvent disables it again
                // after its first tick, so it fires once per save.
                timer = new Timer(5000);
                timer.Elapsed += TimerEvent;
            }
        }

        /// <summary>
        /// Save the data and return to the list
        /// </summary>
        /// <returns></returns>
        private async Task SaveBack()
        {
            // After Save, returnToList takes the value of isSaved, so the timer navigates back to
            // the list only when saving succeeded and a failed save keeps the user on the page.
            returnToList = true;
            await Save();
            returnToList = isSaved;
        }

        /// <summary>
        /// Save the changed data
        /// </summary>
        /// <returns></returns>
        private async Task Save()
        {
            // New record: if something is already stored under additionalQuestionId, a new Guid is
            // drawn and written to additionalQuestionId and to the DTO's Id before posting. On
            // success the route id is set to that key, so later saves take one of the other
            // branches.
            if (id == Guid.Empty)
            {
                if ((await AdditionalQuestionsProxy.GetItem(additionalQuestionId, language, account.Id)).Id != Guid.Empty)
                {
                    additionalQuestionId = Guid.NewGuid();
                    additionalQuestion.Id = additionalQuestionId;
                }
                isSaved = await AdditionalQuestionsProxy.PostItem(additionalQuestion);
                if (isSaved)
                {
                    id = additionalQuestionId;
                }
            } 
            else if (additionalQuestion.Id == Guid.Empty)
            {
                additionalQuestion.Id = Guid.NewGuid();
                isSaved = await AdditionalQuestionsProxy.PostItem(additionalQuestion);
                if (!isSaved)
                    additionalQuestion.Id = Guid.Empty;
            }
            else
            {
                // Existing record: update it under the DTO's own Id.
                isSaved = await AdditionalQuestionsProxy.PutItem(additionalQuestion.Id, additionalQuestion);
            }
            if (isSaved)
            {
                // Reload with additionalQuestionId and the current language so the form shows what
                // was stored; after a failed save the user's edits stay in the form.
                additionalQuestion = await AdditionalQuestionsProxy.GetItem(additionalQuestionId, language, account.Id);
            }
            // The banner appears for both outcomes; its text and colour follow isSaved.
            showInfoSave = true;
            timer.Enabled = true;
        }        

        /// <summary>
        /// Event to hide the hints about saving
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public void TimerEvent(System.Object source, ElapsedEventArgs e)
        {
            // Runs when the timer elapses five seconds after Save enabled it; StateHasChanged is
            // needed because the timer event is not a UI event, so the page would not re-render by
            // itself.
            showInfoSave = false;
            StateHasChanged();
            timer.Enabled = false;
            if (returnToList)
            {
                navigationManager.NavigateTo("/additionalquestions");
            }
        }

        /// <summary>
        /// Change the language, save the changed texts, load the texts for the new language
        /// </summary>
        /// <param name="_language"></param>
        /// <returns></returns>
        public async Task ChangeLanguage(Languages _language)
        {
            // Language is set first so a later Save reloads the record in the new language.
            language = _language;
            // Name, type, mandatory flag, link and sorting are language-independent and are
            // carried over to the other language; Text and Hint are language-specific and are not.
            var name = additionalQuestion.Name;
            var additionalQuestionType = additionalQuestion.AdditionalQuestionType;
            var isMandatory = additionalQuestion.IsMandatory;
            var link = additionalQuestion.Link;
            var sorting = additionalQuestion.Sorting;
            if (id == Guid.Empty)
            {
                // An unsaved record has nothing to load, so a new DTO is built in memory with the
                // carried fields and HotelId set to the account id; Text and Hint start unset.
                additionalQuestion = new() { HotelId = account.Id, Language = _language, AdditionalQuestionId = additionalQuestionId, Name = name, AdditionalQuestionType = additionalQuestionType, IsMandatory = isMandatory, Link = link, Sorting = sorting };
            }
            else
            {
                // For a stored record the text for the new language comes from the proxy, then the
                // carried fields overwrite the loaded ones so unsaved edits to them survive the
                // switch.
                additionalQuestion = await AdditionalQuestionsProxy.GetItem(id, _language, account.Id);
                additionalQuestion.Name = name;
                additionalQuestion.AdditionalQuestionType = additionalQuestionType;
                additionalQuestion.IsMandatory = isMandatory;
                additionalQuestion.Link = link;
                additionalQuestion.Sorting = sorting;
            }
        }

        public void Dispose()
        {
            // The null check covers the login redirect case, where no timer was created.
            timer?.Dispose();
        }

        /// <summary>
        /// Check the link to the hotel's webite to be valid
        /// </summary>
        private void CheckWebsite()
        {
            if(additionalQuestion.Link != null && additionalQuestion.Link != "" && !additionalQuestion.Link.ToUpper().Contains("HTTP")) {
                additionalQuestion.Link = "https://" + additionalQuestion.Link;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing is rendered until the DTO is loaded, which avoids dereferencing it in the
            // section builders.
            if (additionalQuestion is null)
            {
                return;
            }
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", additionalQuestion);
            // The EditContext argument is ignored; the form content is built by BuildFormContent,
            // which reads the DTO from the component directly.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => new RenderFragment(BuildFormContent)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the form with header, language choice, settings and footer
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Validates the data annotations of the model through the EditContext that EditForm
            // creates from it.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            // OpenScopedElement uses its sequence plus one and two, so the next block starts at
            // 10; each section keeps its own range so that sequence numbers stay unique and stable
            // within their parent.
            OpenScopedElement(builder, 1, "div", "backend-content");

            OpenScopedElement(builder, 10, "div", "header-fixed");
            BuildLabel(builder, 20, "WeitereFragenMeldeschein");
            builder.CloseElement();

            OpenScopedElement(builder, 40, "div", "content-footer");
            BuildLanguageSection(builder);
            BuildSettingsSection(builder);
            builder.CloseElement();

            BuildFooter(builder);

            if (showInfoSave)
            {
                // Sequence numbers from 900 keep the banner clear of the ranges used by the
                // sections above it.
                OpenScopedElement(builder, 900, "div", "save-dialog " + (isSaved ? "bg-success" : "bg-danger"));
                OpenScopedElement(builder, 910, "label");
                builder.AddContent(920, isSaved ? Localizer["SpeichernErfolgreich"].Value : Localizer["SpeichernFehler"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the backend-content div opened at the top.
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the selection of the language to edit
        /// </summary>
        private void BuildLanguageSection(RenderTreeBuilder builder)
        {
            OpenScopedElement(builder, 100, "div", "content-container");
            BuildLabel(builder, 110, "Sprachauswahl", "HilfeSprache", "bold content-header");

            OpenScopedElement(builder, 130, "div", "form-group d-flex");
            builder.OpenComponent<InputSelect<Languages>>(140);
            // ValueChanged calls ChangeLanguage, which replaces the whole DTO, so the selected
            // value is read back from the new DTO's Language on the next render.
            builder.AddAttribute(141, "ValueExpression", (Expression<Func<Languages>>)(() => additionalQuestion.Language));
            builder.AddAttribute(142, "Value", additionalQuestion.Language);
            builder.AddAttribute(143, "ValueChanged", EventCallback.Factory.Create<Languages>(this, ChangeLanguage));
            builder.AddAttribute(144, "ChildContent", (RenderFragment)(options =>
            {
                // One option per enum value, labelled by the localized text whose key is the enum
                // name.
                foreach (Languages option in Enum.GetValues(typeof(Languages)))
                {
                    options.OpenElement(150, "option");
                    options.AddAttribute(151, "value", option.ToString());
                    options.AddAttribute(152, CssScope);
                    options.AddContent(153, Localizer[option.ToString()].Value);
                    options.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the settings of the additional question
        /// </summary>
        private void BuildSettingsSection(RenderTreeBuilder builder)
        {
            OpenScopedElement(builder, 200, "div", "content-container");
            BuildLabel(builder, 210, "Einstellungen", null, "bold content-header");

            // Text rows pass a value, a setter and an expression; BuildTextField needs the
            // expression so the input component can identify the field for validation.
            BuildTextField(builder, 230, "Bezeichnung", null, additionalQuestion.Name, value => additionalQuestion.Name = value, () => additionalQuestion.Name);

            OpenScopedElement(builder, 260, "div", "form-group d-flex");
            BuildLabel(builder, 270, "Sortierung");
            builder.OpenComponent<InputNumber<int>>(280);
            builder.AddAttribute(281, "Value", additionalQuestion.Sorting);
            builder.AddAttribute(282, "ValueChanged", EventCallback.Factory.Create<int>(this, value => additionalQuestion.Sorting = value));
            // Input components require ValueExpression to build the field identifier for the
            // EditContext and throw without it.
            builder.AddAttribute(283, "ValueExpression", (Expression<Func<int>>)(() => additionalQuestion.Sorting));
            builder.CloseComponent();
            builder.CloseElement();

            OpenScopedElement(builder, 300, "div", "form-group d-flex");
            BuildLabel(builder, 310, "WeitereFragenTyp");
            builder.OpenComponent<InputSelect<AdditionalQuestionType>>(320);
            builder.AddAttribute(321, "Value", additionalQuestion.AdditionalQuestionType);
            builder.AddAttribute(322, "ValueChanged", EventCallback.Factory.Create<AdditionalQuestionType>(this, value => additionalQuestion.AdditionalQuestionType = value));
            builder.AddAttribute(323, "ValueExpression", (Expression<Func<AdditionalQuestionType>>)(() => additionalQuestion.AdditionalQuestionType));
            builder.AddAttribute(324, "ChildContent", (RenderFragment)(options =>
            {
                // Option labels use resource keys made from the prefix plus the enum name.
                foreach (AdditionalQuestionType type in Enum.GetValues<AdditionalQuestionType>())
                {
                    options.OpenElement(330, "option");
                    options.AddAttribute(331, "value", type.ToString());
                    options.AddAttribute(332, CssScope);
                    options.AddContent(333, Localizer["WeitereFragenTyp" + type.ToString()].Value);
                    options.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();

            BuildTextField(builder, 340, "TextMeldeschein", null, additionalQuestion.Text, value => additionalQuestion.Text = value, () => additionalQuestion.Text);
            BuildTextField(builder, 370, "Hinweis", "HilfeFragenMeldescheinDetail", additionalQuestion.Hint, value => additionalQuestion.Hint = value, () => additionalQuestion.Hint);
            // Only the link row passes an onBlur handler, so it is the only field normalized with
            // CheckWebsite when focus leaves it.
            BuildTextField(builder, 400, "Link", null, additionalQuestion.Link, value => additionalQuestion.Link = value, () => additionalQuestion.Link, CheckWebsite);

            OpenScopedElement(builder, 430, "div", "form-group d-flex");
            BuildLabel(builder, 440, "Pflichtfeld");
            OpenScopedElement(builder, 450, "div", "text-center");
            builder.OpenComponent<InputCheckbox>(460);
            builder.AddAttribute(461, "Value", additionalQuestion.IsMandatory);
            builder.AddAttribute(462, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => additionalQuestion.IsMandatory = value));
            builder.AddAttribute(463, "ValueExpression", (Expression<Func<bool>>)(() => additionalQuestion.IsMandatory));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the content-container div opened at 200.
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the footer with the save buttons
        /// </summary>
        private void BuildFooter(RenderTreeBuilder builder)
        {
            OpenScopedElement(builder, 500, "div", "footer");
            OpenScopedElement(builder, 510, "div");

            builder.OpenElement(520, "button");
            builder.AddAttribute(521, "type", "submit");
            // Both buttons save the same way; only SaveBack sets returnToList, so only it can lead
            // back to the list.
            builder.AddAttribute(522, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddAttribute(523, CssScope);
            builder.AddContent(524, Localizer["Speichern"].Value);
            builder.CloseElement();

            // Literal whitespace between the buttons gives them the same spacing they would have
            // in markup.
            builder.AddMarkupContent(530, "\r\n                    ");

            builder.OpenElement(540, "button");
            builder.AddAttribute(541, "type", "submit");
            builder.AddAttribute(542, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBack));
            builder.AddAttribute(543, CssScope);
            builder.AddContent(544, Localizer["SpeichernZurueck"].Value);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds a row with a label and a text input
        /// </summary>
        private void BuildTextField(RenderTreeBuilder builder, int sequence, string labelKey, string tooltipKey, string value, Action<string> setValue, Expression<Func<string>> valueExpression, Action onBlur = null)
        {
            // Uses sequence to sequence plus two for the wrapper, plus three to twelve for the
            // label and plus thirteen to seventeen for the input, so callers space rows 30 apart.
            OpenScopedElement(builder, sequence, "div", "form-group d-flex");
            BuildLabel(builder, sequence + 3, labelKey, tooltipKey);
            builder.OpenComponent<InputText>(sequence + 13);
            if (onBlur != null)
            {
                // InputText captures attributes it does not declare and passes them to its input
                // element, so the blur handler reaches the rendered input.
                builder.AddAttribute(sequence + 14, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, onBlur));
            }
            builder.AddAttribute(sequence + 15, "Value", value);
            builder.AddAttribute(sequence + 16, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(sequence + 17, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds a localized label, optionally with an info tooltip
        /// </summary>
        private void BuildLabel(RenderTreeBuilder builder, int sequence, string textKey, string tooltipKey = null, string cssClass = null)
        {
            // The label uses sequence to sequence plus two; its text and optional tooltip use plus
            // three to nine.
            OpenScopedElement(builder, sequence, "label", cssClass);
            builder.AddContent(sequence + 3, Localizer[textKey].Value);
            if (tooltipKey != null)
            {
                // The space separates the label text from the info icon.
                builder.AddContent(sequence + 4, " ");
                builder.OpenElement(sequence + 5, "span");
                builder.AddAttribute(sequence + 6, "data-tooltip", Localizer[tooltipKey].Value);
                builder.AddAttribute(sequence + 7, "data-tooltip-position", "bottom");
                builder.AddAttribute(sequence + 8, CssScope);
                // Raw markup bypasses the builder's attribute calls, so the scope attribute is
                // written into the string to style the icon.
                builder.AddMarkupContent(sequence + 9, "<span class=\"oi oi-info\" " + CssScope + "></span>");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Opens an element carrying the style scope of this page
        /// </summary>
        private static void OpenScopedElement(RenderTreeBuilder builder, int sequence, string elementName, string cssClass = null)
        {
            // The scope attribute always uses sequence plus two, with or without a class, so
            // callers can rely on a fixed range of three numbers.
            builder.OpenElement(sequence, elementName);
            if (cssClass != null)
            {
                builder.AddAttribute(sequence + 1, "class", cssClass);
            }
            builder.AddAttribute(sequence + 2, CssScope);
        }
    }
}
