// Stand-in for the GuestJourney backend that the client's proxies call; it also hosts the built client.
using GuestJourney.Server;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
    .AddCookie(options =>
    {
        options.Events.OnRedirectToLogin = context => { context.Response.StatusCode = 401; return Task.CompletedTask; };
        options.Events.OnRedirectToAccessDenied = context => { context.Response.StatusCode = 403; return Task.CompletedTask; };
    });
builder.Services.AddAuthorization();
builder.Services.AddSingleton(new Store(Path.Combine(builder.Environment.ContentRootPath, builder.Configuration["SeedFile"])));

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseAuthentication();
app.UseAuthorization();

var store = app.Services.GetRequiredService<Store>();
var gate = new SemaphoreSlim(1);
var api = app.MapGroup("").AddEndpointFilter(async (context, next) =>
{
    // One request at a time on the in-memory data.
    await gate.WaitAsync();
    try { return await next(context); } finally { gate.Release(); }
});
AccountApi.Map(api, store);
SettingsApi.Map(api, store);
UserApi.Map(api, store);
GuestDataApi.Map(api, store);
StaffApi.Map(api, store, Path.Combine(builder.Environment.ContentRootPath, builder.Configuration["MailPickupFolder"]));

app.Map("/api/{**rest}", () => Results.NotFound());
app.MapFallbackToFile("index.html");
app.Run();

public partial class Program { }
