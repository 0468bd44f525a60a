/*
 * Starts the WebAssembly client. It adds the root component and services, builds the host, and
 * applies the culture the browser stored before running the app, so every component starts under
 * that culture. AddServices holds all injected services apart from the HttpClient registration,
 * which stays in Main because it needs the host's base address.
 */
using GuestJourney.Shared.Interfaces;
using GuestJourney.Shared.Proxies;
using Majorsoft.Blazor.Components.Common.JsInterop.Scroll;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Radzen;
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace GuestJourney.Client
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            // Routes renders into the page element whose id is app.
            builder.RootComponents.Add<Routes>("#app");

            // Relative request URLs resolve against the address the app was served from. In
            // WebAssembly a scoped service lives as long as the app, so one client is shared.
            builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
            AddServices(builder.Services);

            // The host is built before it runs so that its JS runtime can be used to read the
            // culture first.
            var host = builder.Build();

            // Restore the culture that Header stored through blazorCulture.set.
            var cultureName = await host.Services.GetRequiredService<IJSRuntime>().InvokeAsync<string>("blazorCulture.get");
            // A null or empty result keeps the default culture. A name that is not a valid culture
            // makes the CultureInfo constructor throw, which stops startup.
            if (!string.IsNullOrEmpty(cultureName))
            {
                var culture = new CultureInfo(cultureName);
                // Both defaults are set before RunAsync, so formatting and localized resources in
                // every component use this culture.
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }

            await host.RunAsync();
        }

        /// <summary>
        /// Everything the pages inject, apart from the HttpClient that the proxies call.
        /// </summary>
        public static void AddServices(IServiceCollection services)
        {
            services.AddLocalization();
            services.AddRadzenComponents();
            // CustomStateProvider is registered under its own type, and
            // AuthenticationStateProvider resolves to that same instance, so code injecting either
            // one shares one authentication state.
            services.AddScoped<CustomStateProvider>();
            services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<CustomStateProvider>());

            // Each proxy interface maps to a single implementation, created once per scope.
            services.AddScoped<IAccountProxy, AccountProxy>();
            services.AddScoped<IAdditionalQuestionsProxy, AdditionalQuestionsProxy>();
            services.AddScoped<IAddressFieldsProxy, AddressFieldsProxy>();
            services.AddScoped<IAdyenProxy, AdyenProxy>();
            services.AddScoped<IAutoMessagesProxy, AutoMessagesProxy>();
            services.AddScoped<IChatMessagesProxy, ChatMessagesProxy>();
            services.AddScoped<IEmailTemplatesProxy, EmailTemplatesProxy>();
            services.AddScoped<IGeneralSettingsProxy, GeneralSettingsProxy>();
            services.AddScoped<IGuestDataProxy, GuestDataProxy>();
            services.AddScoped<IGuestGuidesProxy, GuestGuidesProxy>();
            services.AddScoped<IGuestInformationProxy, GuestInformationProxy>();
            services.AddScoped<IHouseInformationProxy, HouseInformationProxy>();
            services.AddScoped<IJSHelperProxy, JSHelperProxy>();
            services.AddScoped<ILicenseProxy, LicenseProxy>();
            services.AddScoped<ILinksProxy, LinksProxy>();
            services.AddScoped<IPaymentMappingsProxy, PaymentMappingsProxy>();
            services.AddScoped<IQrCodeProxy, QrCodeProxy>();
            services.AddScoped<IReservationProxy, ReservationProxy>();
            services.AddScoped<ITextTemplatesProxy, TextTemplatesProxy>();
            services.AddScoped<IWeatherProxy, WeatherProxy>();
            services.AddScoped<IWidgetsProxy, WidgetsProxy>();
            services.AddScoped<IScrollHandler, ScrollHandler>();
        }
    }
}
