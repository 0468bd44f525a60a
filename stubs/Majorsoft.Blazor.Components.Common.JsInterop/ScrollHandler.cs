// Stand-in for Majorsoft.Blazor.Components.Common.JsInterop, which is not served: only the scrolling that the
// guest folder calls, done through the browser's scrollIntoView.
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace Majorsoft.Blazor.Components.Common.JsInterop.Scroll
{
    public interface IScrollHandler
    {
        Task ScrollToElementByIdAsync(string id);
    }

    public class ScrollHandler : IScrollHandler
    {
        private readonly IJSRuntime jsRuntime;

        public ScrollHandler(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        public async Task ScrollToElementByIdAsync(string id)
        {
            var element = await jsRuntime.InvokeAsync<IJSObjectReference>("document.getElementById", id);
            if (element != null)
            {
                await element.InvokeVoidAsync("scrollIntoView");
                await element.DisposeAsync();
            }
        }
    }
}
