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
        protected static void Fill<T>(IRenderedComponent<T> component, params string[] values) where T : IComponent
        {
            for (var i = 0; i < values.Length; i++)
            {
                component.FindAll("input")[i].Change(values[i]);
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
