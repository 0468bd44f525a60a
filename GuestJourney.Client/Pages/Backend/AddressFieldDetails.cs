/*
 * Renders an admin page for editing the address form fields of one language, built by hand in
 * BuildRenderTree rather than from markup. On start it loads the current user and sends
 * unauthenticated visitors to the login page; otherwise it loads the field list and creates the
 * timer. Text inputs and checkboxes write straight into the loaded DTOs, and nothing reaches the
 * server until Save sends every item back one by one. After saving, a success or error notice
 * stays up until the timer fires, and TimerEvent then hides it and, when SaveBack started a
 * save that succeeded, navigates back to the list. Switching language reloads the list and
 * replaces any unsaved edits.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(Shared.MainLayoutLoggedIn))]
    [Route("/addressfields/{isEditing:bool}")]
    public class AddressFieldDetails : ComponentBase, IDisposable
    {
        #region Variables
        #region Inject

        [Inject]
        IAddressFieldsProxy AddressFieldsProxy { get; set; }
        [Inject]
        IAccountProxy AccountProxy { get; set; }
        [Inject]
        private IStringLocalizer<Resources.App> Localizer { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }

        #endregion
        #region Properties

        /// <summary>
        /// Passed as a valueless attribute name on every rendered element, so stylesheets scoped to
        /// that attribute match only this page's markup.
        /// </summary>
        private const string CssScope = "addressFieldDetails";

        [Parameter]
        public bool isEditing { get; set; }
        /// <summary>
        /// Controls whether the save notice is rendered; Save sets it and TimerEvent clears it.
        /// </summary>
        private bool showInfoSave = false;
        /// <summary>
        /// Decides the notice's colour and text: true only if every PutItem call in the last Save
        /// returned true.
        /// </summary>
        private bool isSaved = false;
        /// <summary>
        /// Created only on the authenticated path of OnInitializedAsync, so Save relies on
        /// initialisation having got that far.
        /// </summary>
        private System.Timers.Timer timer;
        /// <summary>
        /// Set by SaveBack and read by TimerEvent, which navigates back to the list when the notice
        /// expires.
        /// </summary>
        private bool returnToList;

        public IEnumerable<AddressFieldsDTO> addressFields { get; set; }
        private CurrentUserDTO account { get; set; }
        public Languages language { get; set; }
        /// <summary>
        /// Drives both the select's shown value and which list GetItems loads; it starts at the
        /// enum's default value until ChangeLanguage changes it.
        /// </summary>
        public Languages Language { get; set; }

        #endregion
        #endregion

        protected override async Task OnInitializedAsync()
        {
            // A null user or an unauthenticated one is redirected, and in that case neither the
            // fields nor the timer are created.
            account = await AccountProxy.CurrentUser();
            if (account is null || !account.IsAuthenticated)
                navigationManager.NavigateTo("/login/false");
            else
            {
                addressFields = await AddressFieldsProxy.GetItems(Language, account.Id);
                // Interval of 5000 ms, so the save notice stays visible for about five seconds
                // after each Save.
                timer = new System.Timers.Timer(5000);
                timer.Elapsed += TimerEvent;
            }
        }

        /// <summary>
        /// Setting the flag before saving lets TimerEvent leave the page only after the notice has
        /// been shown; a failed save stays on the page.
        /// </summary>
        private async Task SaveBack()
        {
            returnToList = true;
            await Save();
            returnToList = isSaved;
        }

        private async Task Save()
        {
            // Starts optimistic and is lowered by any failed PutItem. For example, with three
            // fields where the second PUT returns false, the third is still sent and the notice
            // turns red.
            isSaved = true;
            // Each field is sent under its own Id.
            foreach (AddressFieldsDTO addressField in addressFields)
            {
                if (!await AddressFieldsProxy.PutItem(addressField.Id, addressField))
                    isSaved = false;
            }
            showInfoSave = true;
            // Starts the countdown to TimerEvent. The notice itself appears on the re-render that
            // follows the click handler.
            timer.Enabled = true;
        }

        /// <summary>
        /// Blendet die Speichermeldung nach Ablauf des Timers aus und kehrt bei Bedarf zur Liste zurück
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public void TimerEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed is raised outside Blazor's event handling, so StateHasChanged is needed to
            // remove the notice from the screen.
            showInfoSave = false;
            base.StateHasChanged();
            // System.Timers.Timer restarts by default after each Elapsed, so disabling it here
            // stops the event from repeating every five seconds.
            timer.Enabled = false;
            if(returnToList)
                navigationManager.NavigateTo("/addressfields");
        }

        public void Dispose()
        {
            timer?.Dispose();
        }

        /// <summary>
        /// Methode zum ändern der Spräche
        /// </summary>
        /// <param name="e"></param>
        public async Task ChangeLanguage(ChangeEventArgs e)
        {
            // Each option carries its Languages name as value, so the select reports Deutsch or
            // Englisch. Any text whose upper-case form contains DE selects Deutsch, and everything
            // else falls back to Englisch.
            Languages _language = Languages.Englisch;
            if (e.Value.ToString().ToUpper().Contains("DE"))
                _language = Languages.Deutsch;
            // The list is fetched again only when the language actually changes, and the newly
            // loaded DTOs replace any edits not yet saved.
            if (Language != _language)
                addressFields = await AddressFieldsProxy.GetItems(_language, account.Id);
            Language = _language;
        }

        /// <summary>
        /// Sequence numbers are fixed per source position, and loop bodies reuse the same numbers
        /// on every pass so the renderer can diff consistently. The helper methods open regions, so
        /// their inner numbering restarts at 0 without clashing with this method's numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "backend-content");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "header-fixed");
            builder.AddAttribute(5, CssScope);
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, CssScope);
            builder.AddContent(8, Localizer["Adressfelder"].Value);
            builder.AddContent(9, " ");
            AddInfoIcon(builder, 10, "HilfeAdressfelder");
            builder.CloseElement();
            builder.CloseElement();

            // Until the fields have loaded, or when the user was redirected, only the header is
            // rendered.
            if (addressFields != null)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "content-footer content-footer-addressfields");
                builder.AddAttribute(13, CssScope);

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "content-container");
                builder.AddAttribute(16, CssScope);
                builder.OpenElement(17, "label");
                builder.AddAttribute(18, "class", "bold content-header");
                builder.AddAttribute(19, CssScope);
                builder.AddContent(20, Localizer["Sprachauswahl"].Value);
                builder.AddContent(21, " ");
                AddInfoIcon(builder, 22, "HilfeSprache");
                builder.CloseElement();

                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "form-group d-flex");
                builder.AddAttribute(25, CssScope);
                builder.OpenElement(26, "select");
                // The enum value is written as the select's value so that the matching option
                // shows as selected.
                builder.AddAttribute(27, "value", Language);
                builder.AddAttribute(28, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeLanguage));
                builder.AddAttribute(29, CssScope);
                // One option is rendered per enum member, labelled with the localizer entry for
                // that member's name.
                foreach (object languageValue in Enum.GetValues(typeof(Languages)))
                {
                    builder.OpenElement(30, "option");
                    builder.AddAttribute(31, "value", languageValue.ToString());
                    builder.AddAttribute(32, CssScope);
                    builder.AddContent(33, Localizer[languageValue.ToString()].Value);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "content-container");
                builder.AddAttribute(36, CssScope);

                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "content-list-edit");
                builder.AddAttribute(39, CssScope);
                // An empty top-left cell keeps the text column's header row aligned with the grid
                // below.
                builder.AddMarkupContent(40, "<div " + CssScope + "></div>");
                AddLabelCell(builder, 41, "text-center", "grid-column-start:2; grid-column-end: 5", "Pflichtfeld");
                AddLabelCell(builder, 42, "text-center", "grid-column-start:5; grid-column-end: 8", "Sichtbar");
                AddLabelCell(builder, 43, "align-self-end", null, "Text");
                // The three address headers repeat for the mandatory group and the visible group,
                // in the same order as the checkbox cells added per row.
                AddLabelCell(builder, 44, "column-header-vertical d-flex", null, "Hauptadresse");
                AddLabelCell(builder, 45, "column-header-vertical d-flex", null, "Begleitadresse");
                AddLabelCell(builder, 46, "column-header-vertical d-flex", null, "Rechnungsadresse");
                AddLabelCell(builder, 47, "column-header-vertical d-flex", null, "Hauptadresse");
                AddLabelCell(builder, 48, "column-header-vertical d-flex", null, "Begleitadresse");
                AddLabelCell(builder, 49, "column-header-vertical d-flex", null, "Rechnungsadresse");
                builder.CloseElement();

                builder.OpenElement(50, "div");
                builder.AddAttribute(51, CssScope);
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "class", "content-list-edit");
                builder.AddAttribute(54, "ondragover", "event.preventDefault();");
                builder.AddAttribute(55, "ondragstart", "event.dataTransfer.setData('', event.target.id);");
                builder.AddAttribute(56, CssScope);
                // Ordering by Sorting affects display only; Save walks the collection in its
                // stored order.
                foreach (AddressFieldsDTO item in addressFields.OrderBy(x => x.Sorting))
                {
                    builder.OpenElement(57, "div");
                    builder.AddAttribute(58, "class", "form-group d-flex");
                    builder.AddAttribute(59, CssScope);
                    builder.OpenElement(60, "input");
                    builder.AddAttribute(61, "type", "text");
                    builder.AddAttribute(62, "value", BindConverter.FormatValue(item.Text));
                    // The binder writes the new text into the DTO in memory on change; it is sent
                    // to the server only by a later Save.
                    builder.AddAttribute(63, "onchange", EventCallback.Factory.CreateBinder<string>(this, value => item.Text = value, item.Text));
                    // Tells the renderer that this event updates the value attribute, so diffing
                    // keeps the input and the DTO in step.
                    builder.SetUpdatesAttributeName("value");
                    builder.AddAttribute(64, CssScope);
                    builder.CloseElement();
                    builder.CloseElement();

                    // The argument order must match the column headers: main, companion and
                    // billing address for mandatory, then the same three for visible.
                    AddCheckboxCell(builder, 65, item.IsMandatory, value => item.IsMandatory = value);
                    AddCheckboxCell(builder, 66, item.IsMandatoryFellowTraveler, value => item.IsMandatoryFellowTraveler = value);
                    AddCheckboxCell(builder, 67, item.IsMandatoryInvoiceAddress, value => item.IsMandatoryInvoiceAddress = value);
                    AddCheckboxCell(builder, 68, item.IsVisible, value => item.IsVisible = value);
                    AddCheckboxCell(builder, 69, item.IsVisibleFellowTraveler, value => item.IsVisibleFellowTraveler = value);
                    AddCheckboxCell(builder, 70, item.IsVisibleInvoiceAddress, value => item.IsVisibleInvoiceAddress = value);
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(71, "div");
                builder.AddAttribute(72, "class", "footer");
                builder.AddAttribute(73, CssScope);
                builder.OpenElement(74, "div");
                builder.AddAttribute(75, CssScope);
                builder.OpenElement(76, "button");
                builder.AddAttribute(77, "type", "submit");
                // Save stays on the page, while the second button's SaveBack also returns to the
                // list once the notice times out.
                builder.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                builder.AddAttribute(79, CssScope);
                builder.AddContent(80, Localizer["Speichern"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(81, " ");
                builder.OpenElement(82, "button");
                builder.AddAttribute(83, "type", "submit");
                builder.AddAttribute(84, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBack));
                builder.AddAttribute(85, CssScope);
                builder.AddContent(86, Localizer["SpeichernZurueck"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                if (showInfoSave)
                {
                    builder.OpenElement(87, "div");
                    // Green on full success, red if any item failed, with the message text chosen
                    // the same way.
                    builder.AddAttribute(88, "class", "save-dialog " + (isSaved ? "bg-success" : "bg-danger"));
                    builder.AddAttribute(89, CssScope);
                    builder.OpenElement(90, "label");
                    builder.AddAttribute(91, CssScope);
                    builder.AddContent(92, Localizer[isSaved ? "SpeichernErfolgreich" : "SpeichernFehler"].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Renders an info icon whose tooltip text is looked up from the given localizer key and
        /// shown below the icon.
        /// </summary>
        private void AddInfoIcon(RenderTreeBuilder builder, int sequence, string tooltipKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "data-tooltip", Localizer[tooltipKey].Value);
            builder.AddAttribute(2, "data-tooltip-position", "bottom");
            builder.AddAttribute(3, CssScope);
            builder.AddMarkupContent(4, "<span class=\"oi oi-info\" " + CssScope + "></span>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddLabelCell(RenderTreeBuilder builder, int sequence, string cssClass, string style, string textKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            // The style attribute is added only when a style is given, so the plain header cells
            // carry none.
            if (style != null)
                builder.AddAttribute(1, "style", style);
            builder.AddAttribute(2, "class", cssClass);
            builder.AddAttribute(3, CssScope);
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, CssScope);
            builder.AddContent(6, Localizer[textKey].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one checkbox showing the value read at render time; on change the binder passes
        /// the new bool to setValue, which writes it into the DTO property captured by the caller.
        /// </summary>
        private void AddCheckboxCell(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group d-flex");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "type", "checkbox");
            builder.AddAttribute(5, "checked", BindConverter.FormatValue(value));
            builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder<bool>(this, setValue, value));
            builder.SetUpdatesAttributeName("checked");
            builder.AddAttribute(7, CssScope);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
