/*
 * Shows and edits one hotel's license as a form of on/off switches, and saves it through the
 * license proxy. Each time parameters are set, the current user is checked: a user who is missing
 * or not signed in is sent to the login page, and otherwise the license for the route's hotelId is
 * loaded and a fresh five-second timer is prepared. Save stores the license, reloads it, shows a
 * success or error banner and starts the timer. When the timer fires, TimerEvent hides the banner
 * again. The render methods build the markup by hand with fixed sequence numbers.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Backend.Master
{
    [Route("/master/account/license/{hotelId}")]
    [Layout(typeof(MainLayoutMaster))]
    public class LicenseDetails : ComponentBase, IDisposable
    {
        /// <summary>
        /// True while the save result banner should be visible. It is set by Save and cleared by
        /// TimerEvent and by every parameter set.
        /// </summary>
        bool showInfoSave;
        /// <summary>
        /// Result of the last PostItem or PutItem call. It picks both the banner's colour class and
        /// its text.
        /// </summary>
        bool isSaved;
        [Inject] ILicenseProxy LicenseProxy { get; set; }
        [Inject] IAccountProxy AccountProxy { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] IStringLocalizer<App> Localizer { get; set; }
        /// <summary>
        /// Bound from the route segment. Both the first load and the reload after a save fetch the
        /// license by this value, not by license.Id.
        /// </summary>
        [Parameter] public string hotelId { get; set; }
        public LicenseDTO license { get; set; }
        CurrentUserDTO account { get; set; }
        public Languages language { get; set; }
        protected override async Task OnParametersSetAsync()
        {
            showInfoSave = false;
            account = await AccountProxy.CurrentUser();

            // On a rejected user the license is never fetched, so on a first visit license stays
            // null and BuildRenderTree renders nothing before the redirect.
            if (account == null || !account.IsAuthenticated)
            {
                navigationManager.NavigateTo("/login/false", false);
            }
            else
            {
                license = await LicenseProxy.GetItem(hotelId);
                // The old timer is disposed before a new one replaces it, so a parameter change
                // does not leave an earlier timer alive with TimerEvent still attached.
                timer?.Dispose();
                // The interval is 5000 ms. A new System.Timers.Timer starts disabled, so nothing
                // fires until Save sets Enabled.
                timer = new System.Timers.Timer(5000);
                timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerEvent);
            }
        }
        async Task Save()
        {
            // Guid.Empty marks a license that has not been stored yet. It gets a fresh id and is
            // created with PostItem; a license with a real id is updated with PutItem under that
            // id.
            if (license.Id == Guid.Empty)
            {
                license.Id = Guid.NewGuid();
                isSaved = await LicenseProxy.PostItem(license);
            }
            else
            {
                isSaved = await LicenseProxy.PutItem(license.Id, license);
            }

            // The license is reloaded whether or not the save worked, so the form shows what the
            // proxy returns rather than the local edits.
            license = await LicenseProxy.GetItem(hotelId);
            showInfoSave = true;
            // Starts the five-second countdown; TimerEvent then hides the banner.
            timer.Enabled = true;
        }
        private System.Timers.Timer timer;
        public void Dispose()
        {
            timer?.Dispose();
        }
        /// <summary>
        /// Runs on the timer's thread. It hides the banner, asks for a re-render and then disables
        /// the timer, so each save shows the banner only once.
        /// </summary>
        public void TimerEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            showInfoSave = false;
            StateHasChanged();
            timer.Enabled = false;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing is rendered until a license has been loaded.
            if (license == null)
            {
                return;
            }

            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", license);
            // The EditContext argument is unused; the same content is rendered for every context.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
            builder.CloseComponent();
        }

        void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "container-master");
            // AddAttribute with only a name adds an attribute without a value.
            builder.AddAttribute(3, "licenseDetails");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "licenseDetails");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "licenseDetails");
            builder.OpenElement(8, "label");
            builder.AddAttribute(9, "licenseDetails");
            builder.AddContent(10, Localizer["Lizenzen"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "container-master-license");
            builder.AddAttribute(13, "licenseDetails");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "content-container");
            builder.AddAttribute(16, "licenseDetails");
            // Each row gets its own outer sequence number (17 to 21). The helper opens a region,
            // so its inner numbers 0 to 10 can repeat without clashing.
            AddCheckboxRow(builder, 17, "DEMO", license.Demo, value => license.Demo = value, () => license.Demo);
            AddCheckboxRow(builder, 18, "Gäste-App", license.GuestApp, value => license.GuestApp = value, () => license.GuestApp);
            AddCheckboxRow(builder, 19, Localizer["Zimmerschluessel"].Value, license.RoomKey, value => license.RoomKey = value, () => license.RoomKey);
            AddCheckboxRow(builder, 20, Localizer["Adyen"].Value, license.Adyen, value => license.Adyen = value, () => license.Adyen);
            AddCheckboxRow(builder, 21, Localizer["Kiosk"].Value, license.Kiosk, value => license.Kiosk = value, () => license.Kiosk);
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "licenseDetails");
            builder.OpenElement(24, "button");
            builder.AddAttribute(25, "type", "submit");
            // Save is wired to the button's click, not to the EditForm's OnValidSubmit, so the
            // click calls Save whatever the validation result.
            builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddAttribute(27, "class", "btn btn-default btn-save");
            builder.AddAttribute(28, "licenseDetails");
            builder.AddContent(29, Localizer["Speichern"].Value);
            builder.CloseElement();
            // The banner is shown only between a finished save and the next timer tick.
            if (showInfoSave)
            {
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "license-save-dialog " + (isSaved ? "bg-success" : "bg-danger"));
                builder.AddAttribute(32, "licenseDetails");
                builder.OpenElement(33, "label");
                builder.AddAttribute(34, "licenseDetails");
                builder.AddContent(35, isSaved ? Localizer["SpeichernErfolgreich"].Value : Localizer["SpeichernFehler"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the button container. The next three calls close the elements opened with
            // sequences 11, 4 and 1.
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        void AddCheckboxRow(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group d-flex");
            builder.AddAttribute(2, "licenseDetails");
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "licenseDetails");
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.OpenComponent<InputCheckbox>(6);
            // InputCheckbox passes this unmatched attribute through to its rendered input.
            builder.AddAttribute(7, "licenseDetails", true);
            builder.AddAttribute(8, "Value", value);
            // Because the callback's receiver is this component, each change writes the value back
            // into the license and re-renders the page.
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            // InputCheckbox needs ValueExpression to find the field in the EditContext, and it
            // throws if the expression is missing.
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
