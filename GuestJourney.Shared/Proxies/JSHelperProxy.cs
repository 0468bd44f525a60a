using GuestJourney.Shared.Interfaces;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class CustomEventHelper
    {
        readonly Func<EventArgs, Task> _callback;

        public CustomEventHelper(Func<EventArgs, Task> callback)
        {
            _callback = callback;
        }

        [JSInvokable]
        public Task OnCustomEvent(EventArgs args)
            => _callback.Invoke(args);
    }

    /// <summary>
    /// Proxy used to call JavaScript function from Server
    /// </summary>
    public class JSHelperProxy : IJSHelperProxy
    {
        private readonly IJSRuntime jsRuntime;
        private DotNetObjectReference<CustomEventHelper> Reference;
        public JSHelperProxy(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        /// <summary>
        /// Copy a specific string value to clipboard
        /// </summary>
        /// <param name="text">String value that is to be copied</param>
        /// <returns></returns>
        public async Task CopyToClipboard(string text)
        {
            await jsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", text);
        }

        /// <summary>
        /// Draw and display a map
        /// </summary>
        /// <param name="latitude">The number of latitude</param>
        /// <param name="longitude">The number of longitude</param>
        /// <returns></returns>
        public async Task DrawMap(string latitude, string longitude)
        {
            // Call JS helper
            await jsRuntime.InvokeVoidAsync("Helper.DrawMap", latitude, longitude);
        }

        public async Task InitSignature()
        {
            // Call JS helper
            await jsRuntime.InvokeVoidAsync("Helper.InitSignature");
        }

        public async Task<string> GetSignature(string elementId)
        {
            // Call JS helper
            return await jsRuntime.InvokeAsync<string>("Helper.GetSignature", elementId);
        }

        public async Task ClearSignature()
        {
            // Call JS helper
            await jsRuntime.InvokeVoidAsync("Helper.ClearSignature");
        }

        public async Task InitCarousel()
        {
            // Call JS helper
            await jsRuntime.InvokeVoidAsync("Helper.InitCarousel");
        }

        public async Task InitializeAdyenAsync(bool bTestAccount, string paymentMethodsResponse, Guid reservationId, string hotelId, string language, string amount, string currency)
        {
            // Call JS helper
            await jsRuntime.InvokeVoidAsync("Helper.InitializeAdyen", bTestAccount, paymentMethodsResponse, reservationId, hotelId, language, amount, currency);
        }
    }
}
