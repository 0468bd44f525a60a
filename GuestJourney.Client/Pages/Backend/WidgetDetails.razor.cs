/*
 * Shows and edits one hotel widget, identified by the route id, inside an EditForm built by hand
 * in BuildRenderTree and BuildForm. OnInitializedAsync sends anonymous users to the login page,
 * loads the widget in the current language and creates a five-second timer. Save and SaveBack post
 * or put the widget, reload it and start that timer. When the timer fires, TimerEvent hides the
 * save message and, after a successful SaveBack, navigates to the list that matches the widget
 * type. ChangeLanguage swaps the edited DTO for another language version and keeps the name.
 */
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
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Timer = System.Timers.Timer;

namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(MainLayoutLoggedIn))]
    [Route("/widgets/{id:guid}")]
    public class WidgetDetails : ComponentBase, IDisposable
    {
        /// <summary>
        /// Written as a bare attribute on every rendered element, and also hard-coded into the
        /// markup string in AddHelpIcon, so the two must stay the same.
        /// </summary>
        private const string ScopeAttribute = "widgetDetails";

        [Inject]
        private IStringLocalizer<Resources.App> Localizer { get; set; }

        /// <summary>
        /// Null until OnInitializedAsync finishes loading, and BuildRenderTree renders nothing
        /// while it is null.
        /// </summary>
        public WidgetsDTO widget { get; set; }
        private bool showInfoSave;
        private bool isSaved;
        /// <summary>
        /// Holds the id the widget is saved under. For a new widget this is a generated Guid that
        /// differs from the route id until the first successful post.
        /// </summary>
        private Guid widgetId;
        private Timer timer;
        /// <summary>
        /// Read by TimerEvent to decide whether to leave the page once the save message has been
        /// shown.
        /// </summary>
        private bool returnToList;
        private CurrentUserDTO account { get; set; }
        /// <summary>
        /// Has no initializer, so the first load uses the enum's default value until ChangeLanguage
        /// sets another one.
        /// </summary>
        public Languages language { get; set; }
        #region Proxy/Navigate
        [Inject]
        private IWidgetsProxy WidgetsProxy { get; set; }
        [Inject]
        private IAccountProxy AccountProxy { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        #endregion
        #region Parameters
        [Parameter] public Guid id { get; set; }
        #endregion

        RadzenHtmlEditor myHtmlEditor;
        /// <summary>
        /// Returns early, without loading a widget or creating the timer, when the user is missing
        /// or not authenticated. That is why widget can stay null and timer can be null in Dispose.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            showInfoSave = false;
            account = await AccountProxy.CurrentUser();
            if (account == null || !account.IsAuthenticated)
            {
                navigationManager.NavigateTo("/login/false");
                return;
            }
            // An empty route id means a new widget. The item fetched for the empty id becomes the
            // starting DTO, and its Id is then replaced by the freshly generated widgetId.
            if (id == Guid.Empty)
            {
                widgetId = Guid.NewGuid();
                widget = await WidgetsProxy.GetItem(id, language, account.Id);
                widget.Id = widgetId;
            }
            else
            {
                widget = await WidgetsProxy.GetItem(id, language, account.Id);
                widgetId = id;
            }
            // Only created and hooked up here, not started. Save turns it on by setting Enabled.
            timer = new Timer(5000);
            timer.Elapsed += TimerEvent;
        }

        /// <summary>
        /// returnToList must be true before Save runs, because Save starts the timer. It is then
        /// narrowed to the save result, so a failed save keeps the user on the page. The timer
        /// fires five seconds later and sees the final value.
        /// </summary>
        private async Task SaveBack()
        {
            returnToList = true;
            await Save();
            returnToList = isSaved;
        }
        /// <summary>
        /// Has three paths. An unsaved new widget is posted. A loaded widget whose Id is empty gets
        /// a new Id and is posted. Any other widget is put under its own Id. Every path ends by
        /// showing the result banner and starting the timer.
        /// </summary>
        private async Task Save()
        {
            if (id == Guid.Empty)
            {
                // Checks whether the generated id already belongs to a stored widget, using a
                // non-empty Id on the result as the sign. If it does, a new Guid is drawn before
                // posting.
                var existingWidget = await WidgetsProxy.GetItem(widgetId, language, account.Id);
                if (existingWidget.Id != Guid.Empty)
                {
                    widgetId = Guid.NewGuid();
                    widget.Id = widgetId;
                }
                isSaved = await WidgetsProxy.PostItem(widget);
                // Copying widgetId into id moves later saves out of this branch, so a second click
                // updates the widget instead of posting it again.
                if (isSaved)
                    id = widgetId;
            }
            else if (widget.Id == Guid.Empty)
            {
                widget.Id = Guid.NewGuid();
                isSaved = await WidgetsProxy.PostItem(widget);
                // Clears the Id again after a failed post, so the next attempt takes this branch
                // once more instead of putting to an id that was never stored.
                if (!isSaved)
                    widget.Id = Guid.Empty;
            }
            else
            {
                isSaved = await WidgetsProxy.PutItem(widget.Id, widget);
            }
            if (isSaved)
            {
                // Reloads the saved widget in the current language so the form shows what was
                // stored.
                widget = await WidgetsProxy.GetItem(widgetId, language, account.Id);
            }
            showInfoSave = true;
            timer.Enabled = true;
        }

        /// <summary>
        /// Handles the timer's Elapsed event and calls StateHasChanged directly from there. Setting
        /// Enabled to false stops further ticks, so the banner stays visible for about one
        /// interval.
        /// </summary>
        public void TimerEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            showInfoSave = false;
            StateHasChanged();
            timer.Enabled = false;
            if (returnToList)
            {
                // Guest-information widgets go back to their own page. Every other widget type
                // goes back to the widget list.
                if (widget.WidgetType == WidgetType.InformationGuest)
                    navigationManager.NavigateTo("/guestinformation");
                else
                    navigationManager.NavigateTo("/widgets");
            }
        }
        /// <summary>
        /// Bound to the language select's ValueChanged. The current name is saved first, because
        /// both branches replace the widget object.
        /// </summary>
        public async Task ChangeLanguage(Languages _language)
        {
            var name = widget.Name;
            language = _language;
            // Nothing is stored yet for a new widget, so a fresh DTO is built locally. It keeps
            // the id, widgetId, type and name and sets HotelId to the account id. Header, text,
            // order and visibility go back to their defaults.
            if (id == Guid.Empty)
            {
                widget = new WidgetsDTO() { HotelId = account.Id, Language = _language, WidgetId = widgetId, Id = widget.Id, Name = name, WidgetType = widget.WidgetType };
                return;
            }

            // Fetches the stored version in the chosen language and then puts the name from before
            // the switch back on it.
            widget = await WidgetsProxy.GetItem(id, _language, account.Id);
            widget.Name = name;
        }

        public void Dispose()
        {
            // The null check covers the early login redirect, which leaves timer unset.
            timer?.Dispose();
        }

        /// <summary>
        /// Replaces the pasted HTML with the result of Functions.OnPasteText before the editor
        /// inserts it.
        /// </summary>
        public async Task OnPaste(HtmlEditorPasteEventArgs args)
        {
            args.Html = Functions.OnPasteText(args.Html);
        }

        #region Layout
        /// <summary>
        /// Wraps the form in an EditForm whose model is the widget. The context argument of the
        /// child fragment is ignored, and BuildForm writes all the content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (widget == null)
                return;

            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", widget);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => BuildForm));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers are fixed per call site, and gaps are left where AddHelpIcon is called,
        /// because it uses five numbers starting at the one it is given. For example, 26 takes 26
        /// to 30, and the next element starts at 32.
        /// </summary>
        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(3);
            builder.CloseComponent();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "backend-content");
            builder.AddAttribute(7, ScopeAttribute);

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "header-fixed");
            builder.AddAttribute(10, ScopeAttribute);
            builder.OpenElement(11, "label");
            builder.AddAttribute(12, ScopeAttribute);
            builder.AddContent(13, Localizer["Widget"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "content-footer");
            builder.AddAttribute(17, ScopeAttribute);

            // Language selection
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "content-container");
            builder.AddAttribute(20, ScopeAttribute);
            builder.OpenElement(21, "label");
            builder.AddAttribute(22, "class", "bold content-header");
            builder.AddAttribute(23, ScopeAttribute);
            builder.AddContent(24, Localizer["Sprachauswahl"].Value);
            builder.AddContent(25, " ");
            AddHelpIcon(builder, 26, "HilfeSprache");
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "form-group d-flex");
            builder.AddAttribute(34, ScopeAttribute);
            // The select shows widget.Language, but its ValueChanged goes to ChangeLanguage
            // instead of assigning the value, so choosing a language loads a different DTO.
            builder.OpenComponent<InputSelect<Languages>>(35);
            builder.AddAttribute(36, "ValueExpression", (Expression<Func<Languages>>)(() => widget.Language));
            builder.AddAttribute(37, "Value", widget.Language);
            builder.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<Languages>(this, ChangeLanguage));
            builder.AddAttribute(39, "ChildContent", (RenderFragment)(optionBuilder =>
            {
                // Adds one option per enum member. The option's value is the member name, and its
                // text comes from the localizer using that name as the key. The sequence numbers
                // 40 to 43 repeat on every pass of the loop.
                foreach (var item in Enum.GetValues(typeof(Languages)))
                {
                    optionBuilder.OpenElement(40, "option");
                    optionBuilder.AddAttribute(41, "value", item.ToString());
                    optionBuilder.AddAttribute(42, ScopeAttribute);
                    optionBuilder.AddContent(43, Localizer[item.ToString()].Value);
                    optionBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Settings
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "content-container");
            builder.AddAttribute(47, ScopeAttribute);
            builder.OpenElement(48, "label");
            builder.AddAttribute(49, "class", "bold content-header");
            builder.AddAttribute(50, ScopeAttribute);
            builder.AddContent(51, Localizer["Einstellungen"].Value);
            builder.CloseElement();

            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "form-group d-flex");
            builder.AddAttribute(55, ScopeAttribute);
            builder.OpenElement(56, "label");
            builder.AddAttribute(57, ScopeAttribute);
            builder.AddContent(58, Localizer["Bezeichnung"].Value);
            builder.AddContent(59, " ");
            AddHelpIcon(builder, 60, "HilfeBezeichnung");
            builder.CloseElement();
            // Rendered disabled, so the name can't be typed here. The ValueChanged binding stays,
            // but the input can't trigger it.
            builder.OpenComponent<InputText>(66);
            builder.AddAttribute(67, "disabled", true);
            builder.AddAttribute(68, "Value", widget.Name);
            builder.AddAttribute(69, "ValueChanged", EventCallback.Factory.Create<string>(this, value => widget.Name = value));
            builder.AddAttribute(70, "ValueExpression", (Expression<Func<string>>)(() => widget.Name));
            builder.CloseComponent();
            builder.CloseElement();

            // The sort order field is hidden for guest-information widgets.
            if (widget.WidgetType != WidgetType.InformationGuest)
            {
                builder.OpenElement(71, "div");
                builder.AddAttribute(72, "class", "form-group d-flex");
                builder.AddAttribute(73, ScopeAttribute);
                builder.OpenElement(74, "label");
                builder.AddAttribute(75, ScopeAttribute);
                builder.AddContent(76, Localizer["Sortierung"].Value);
                builder.CloseElement();
                builder.OpenComponent<InputNumber<int>>(78);
                builder.AddAttribute(79, "Value", widget.Order);
                builder.AddAttribute(80, "ValueChanged", EventCallback.Factory.Create<int>(this, value => widget.Order = value));
                builder.AddAttribute(81, "ValueExpression", (Expression<Func<int>>)(() => widget.Order));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "form-group d-flex");
            builder.AddAttribute(84, ScopeAttribute);
            builder.OpenElement(85, "label");
            builder.AddAttribute(86, ScopeAttribute);
            builder.AddContent(87, Localizer["Sichtbar"].Value);
            builder.CloseElement();
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "text-center");
            builder.AddAttribute(91, ScopeAttribute);
            builder.OpenComponent<InputCheckbox>(92);
            builder.AddAttribute(93, "Value", widget.IsVisible);
            builder.AddAttribute(94, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => widget.IsVisible = value));
            builder.AddAttribute(95, "ValueExpression", (Expression<Func<bool>>)(() => widget.IsVisible));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Only these three widget types have a title and rich text. For other types, Header
            // and Text are neither shown nor edited here.
            if (widget.WidgetType == WidgetType.InformationHome || widget.WidgetType == WidgetType.InformationGuest || widget.WidgetType == WidgetType.QrCode)
            {
                builder.OpenElement(96, "div");
                builder.AddAttribute(97, "class", "form-group d-flex");
                builder.AddAttribute(98, ScopeAttribute);
                builder.OpenElement(99, "label");
                builder.AddAttribute(100, ScopeAttribute);
                builder.AddContent(101, Localizer["Titel"].Value);
                builder.AddContent(102, " ");
                AddHelpIcon(builder, 103, "HilfeTitel");
                builder.CloseElement();
                builder.OpenComponent<InputText>(109);
                builder.AddAttribute(110, "Value", widget.Header);
                builder.AddAttribute(111, "ValueChanged", EventCallback.Factory.Create<string>(this, value => widget.Header = value));
                builder.AddAttribute(112, "ValueExpression", (Expression<Func<string>>)(() => widget.Header));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(114, "div");
                builder.AddAttribute(115, "class", "form-group d-flex");
                builder.AddAttribute(116, ScopeAttribute);
                builder.OpenElement(117, "label");
                builder.AddAttribute(118, ScopeAttribute);
                builder.AddContent(119, Localizer["Text"].Value);
                builder.AddContent(120, " ");
                AddHelpIcon(builder, 121, "HilfeHotelText");
                builder.CloseElement();
                // Pastes go through OnPaste, and edits are written straight into widget.Text. The
                // toolbar is limited to undo and redo, four text styles, and adding or removing
                // links.
                builder.OpenComponent<RadzenHtmlEditor>(127);
                builder.AddAttribute(128, "Paste", EventCallback.Factory.Create<HtmlEditorPasteEventArgs>(this, OnPaste));
                builder.AddAttribute(129, "Style", "height:100%; min-height:500px");
                builder.AddAttribute(130, "Value", widget.Text);
                builder.AddAttribute(131, "ValueChanged", EventCallback.Factory.Create<string>(this, value => widget.Text = value));
                builder.AddAttribute(132, "ValueExpression", (Expression<Func<string>>)(() => widget.Text));
                builder.AddAttribute(133, "ChildContent", (RenderFragment)(toolBuilder =>
                {
                    toolBuilder.OpenComponent<RadzenHtmlEditorUndo>(134);
                    toolBuilder.CloseComponent();
                    toolBuilder.OpenComponent<RadzenHtmlEditorRedo>(136);
                    toolBuilder.CloseComponent();
                    toolBuilder.OpenComponent<RadzenHtmlEditorSeparator>(138);
                    toolBuilder.CloseComponent();
                    toolBuilder.OpenComponent<RadzenHtmlEditorBold>(140);
                    toolBuilder.CloseComponent();
                    toolBuilder.OpenComponent<RadzenHtmlEditorItalic>(142);
                    toolBuilder.CloseComponent();
                    toolBuilder.OpenComponent<RadzenHtmlEditorUnderline>(144);
                    toolBuilder.CloseComponent();
                    toolBuilder.OpenComponent<RadzenHtmlEditorStrikeThrough>(146);
                    toolBuilder.CloseComponent();
                    toolBuilder.OpenComponent<RadzenHtmlEditorSeparator>(148);
                    toolBuilder.CloseComponent();
                    toolBuilder.OpenComponent<RadzenHtmlEditorLink>(150);
                    toolBuilder.CloseComponent();
                    toolBuilder.OpenComponent<RadzenHtmlEditorUnlink>(152);
                    toolBuilder.CloseComponent();
                }));
                // Stores the rendered editor instance in myHtmlEditor.
                builder.AddComponentReferenceCapture(153, editor => myHtmlEditor = (RadzenHtmlEditor)editor);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // Footer
            builder.OpenElement(155, "div");
            builder.AddAttribute(156, "class", "footer");
            builder.AddAttribute(157, ScopeAttribute);
            builder.OpenElement(158, "div");
            builder.AddAttribute(159, ScopeAttribute);
            builder.OpenElement(160, "button");
            builder.AddAttribute(161, "type", "submit");
            // Both buttons call their save method directly from onclick. Because of this, the save
            // runs whether or not the form's data-annotation validation passes.
            builder.AddAttribute(162, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddAttribute(163, ScopeAttribute);
            builder.AddContent(164, Localizer["Speichern"].Value);
            builder.CloseElement();
            builder.OpenElement(166, "button");
            builder.AddAttribute(167, "type", "submit");
            builder.AddAttribute(168, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBack));
            builder.AddAttribute(169, ScopeAttribute);
            builder.AddContent(170, Localizer["SpeichernZurueck"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Shown from the end of Save until TimerEvent clears showInfoSave. Its color and text
            // both come from isSaved.
            if (showInfoSave)
            {
                builder.OpenElement(171, "div");
                builder.AddAttribute(172, "class", "save-dialog " + (isSaved ? "bg-success" : "bg-danger"));
                builder.AddAttribute(173, ScopeAttribute);
                builder.OpenElement(174, "label");
                builder.AddAttribute(175, ScopeAttribute);
                builder.AddContent(176, isSaved ? Localizer["SpeichernErfolgreich"].Value : Localizer["SpeichernFehler"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Renders an info icon with a localized tooltip read from helpKey. It uses the numbers
        /// sequence to sequence+4, so callers must leave that range free.
        /// </summary>
        private void AddHelpIcon(RenderTreeBuilder builder, int sequence, string helpKey)
        {
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "data-tooltip", Localizer[helpKey].Value);
            builder.AddAttribute(sequence + 2, "data-tooltip-position", "bottom");
            builder.AddAttribute(sequence + 3, ScopeAttribute);
            builder.AddMarkupContent(sequence + 4, "<span class=\"oi oi-info\" widgetDetails></span>");
            builder.CloseElement();
        }
        #endregion
    }
}
