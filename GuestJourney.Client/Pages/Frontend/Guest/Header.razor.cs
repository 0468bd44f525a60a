/*
 * Renders the guest app's top bar: the hotel logo, or a default image, and an optional DE/EN
 * language switch. OnParametersSetAsync turns the logo bytes into a data URL and forces German
 * when the switch is hidden. The private Culture property does the language change: it sets the
 * default thread cultures, passes the culture name to the JS function blazorCulture.set, and
 * forces a full page reload.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Guest
{
    public class Header : ComponentBase
    {
        [Inject] public NavigationManager NavManager { get; set; }
        [Inject] public IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// When false, the language labels are hidden and the culture is forced to de-DE.
        /// </summary>
        [Parameter] public bool showLanguages { get; set; }
        /// <summary>
        /// Raw image bytes; they are only used together with LogoType, which supplies the MIME part
        /// of the data URL.
        /// </summary>
        [Parameter] public byte[] Logo { get; set; }
        [Parameter] public string LogoType { get; set; }

        private string dataSourcePicture = "";

        protected override async Task OnParametersSetAsync()
        {
            // Example: with LogoType "image/png", this gives "data:image/png;base64, " followed by
            // the Base64 text of the bytes.
            if(Logo != null) dataSourcePicture = "data:" + LogoType + ";base64, " + Convert.ToBase64String(Logo);

            // Assigning Culture reloads the page. After the reload the name is de-DE, so this
            // branch does not fire again.
            if (!showLanguages && Culture.Name != "de-DE")
                Culture = new CultureInfo("de-DE");
        }

        /// <summary>
        /// Reading returns the current culture. Assigning a different culture triggers the
        /// switch-and-reload sequence in the setter.
        /// </summary>
        private CultureInfo Culture
        {
            get => CultureInfo.CurrentCulture;

            set
            {
                if (!CultureInfo.CurrentCulture.Equals(value))
                {
                    // This cast only succeeds with an in-process JS runtime, as in Blazor
                    // WebAssembly. The synchronous InvokeVoid below depends on it.
                    var js = (IJSInProcessRuntime)JSRuntime;
                    var culture = new CultureInfo(value.Name);
                    CultureInfo.DefaultThreadCurrentCulture = culture;
                    CultureInfo.DefaultThreadCurrentUICulture = culture;
                    js.InvokeVoid("blazorCulture.set", value.Name);
                    // forceLoad restarts the app at the same URL, so every component re-renders
                    // with resources for the new culture.
                    NavManager.NavigateTo(NavManager.Uri, forceLoad: true);
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "header-container");
            builder.AddAttribute(2, "header");
            builder.AddMarkupContent(3, "<div header></div>\r\n\r\n    ");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "text-center header-logo");
            builder.AddAttribute(6, "header");
            // Falls back to the bundled default logo unless both a data URL and a MIME type are
            // present.
            if (!string.IsNullOrEmpty(dataSourcePicture) && !string.IsNullOrEmpty(LogoType))
            {
                builder.OpenElement(7, "img");
                builder.AddAttribute(8, "src", dataSourcePicture);
                builder.AddAttribute(9, "header");
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(10, "<img src=\"/css/Logo.png\" header>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n\r\n    ");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "text-right");
            builder.AddAttribute(14, "header");
            if (showLanguages)
            {
                builder.OpenElement(15, "label");
                // Bolds the label of the culture that is active. Clicking a label assigns that
                // culture through the Culture setter.
                builder.AddAttribute(16, "class", Culture.Name == "de-DE" ? "font-weight-bold" : "");
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Culture = new CultureInfo("de-DE"); }));
                builder.AddAttribute(18, "header");
                builder.AddContent(19, "DE");
                builder.CloseElement();
                builder.AddMarkupContent(20, "\r\n            ");
                builder.AddMarkupContent(21, "<label header>|</label>\r\n            ");
                builder.OpenElement(22, "label");
                builder.AddAttribute(23, "class", Culture.Name == "en-US" ? "font-weight-bold" : "");
                builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Culture = new CultureInfo("en-US"); }));
                builder.AddAttribute(25, "header");
                builder.AddContent(26, "EN");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
