using Bunit;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace GuestJourney.Tests
{
    /// <summary>
    /// The stand-in server in-process with the tests' seed data, and a bUnit context that holds the client's
    /// services as Program registers them, calling that server.
    /// </summary>
    public abstract class GuestJourneyTest : IDisposable
    {
        public const string HotelId = "00000000-0000-0000-0000-0000000000b1";
        public const string MasterId = "00000000-0000-0000-0000-00000000000a";

        protected readonly WebApplicationFactory<Program> Server;
        protected readonly BunitContext Context = new();
        protected readonly HttpClient Http;

        static GuestJourneyTest()
        {
            // The pages wait for the stand-in, which shares the machine with the other tests.
            BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        }

        protected GuestJourneyTest()
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Server = new WebApplicationFactory<Program>().WithWebHostBuilder(host =>
                host.UseSetting("SeedFile", Path.Combine(AppContext.BaseDirectory, "seed.json")));
            Http = Server.CreateClient();
            Context.JSInterop.Mode = JSRuntimeMode.Loose;
            GuestJourney.Client.Program.AddServices(Context.Services);
            Context.Services.AddSingleton(Http);
        }

        /// <summary>Types the values into the component's inputs, in their order.</summary>
        protected static void Fill<T>(IRenderedComponent<T> component, params string[] values) where T : class, IComponent
        {
            for (var i = 0; i < values.Length; i++)
            {
                component.FindAll("input")[i].Change(values[i]);
            }
        }

        /// <summary>The input of the form row whose label starts with the text.</summary>
        protected static AngleSharp.Dom.IElement Input<T>(IRenderedComponent<T> component, string label) where T : class, IComponent =>
            component.FindAll(".form-group").First(x => x.QuerySelector("label")?.TextContent.Trim().StartsWith(label) == true)
                .QuerySelector("input, select");

        /// <summary>Types the HTML into the component's n-th Radzen editor.</summary>
        protected static Task Edit<T>(IRenderedComponent<T> component, string html, int n = 0) where T : class, IComponent
        {
            var editor = component.FindComponents<Radzen.Blazor.RadzenHtmlEditor>()[n];
            return component.InvokeAsync(() => editor.Instance.ValueChanged.InvokeAsync(html));
        }

        /// <summary>Retries the assertion until it passes, for what a page goes on sending after it rendered.</summary>
        protected static async Task Eventually(Func<Task> assertion)
        {
            for (var i = 0; ; i++)
            {
                try
                {
                    await assertion();
                    return;
                }
                catch (Exception) when (i < 100)
                {
                    await Task.Delay(100);
                }
            }
        }

        protected T Service<T>() => Context.Services.GetRequiredService<T>();

        protected NavigationManager Navigation => Service<NavigationManager>();

        protected Task<bool> SignIn(string userName, string password) =>
            Service<IAccountProxy>().Login(new LoginDTO { UserName = userName, Password = password });

        protected Task SignInAsHotel() => SignIn("hotel", "hotel-pw");

        public void Dispose()
        {
            Context.Dispose();
            Http.Dispose();
            Server.Dispose();
        }
    }
}
