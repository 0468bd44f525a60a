/*
 * Drives the back office's log-in, registration, deletion and licence pages through bUnit, and
 * checks each outcome both on the rendered markup and through the account and licence proxies
 * taken from the test services. Each test renders its page in the Context inherited from
 * GuestJourneyTest, changes inputs and submits forms, then waits for the message or navigation the
 * page produces before it reads proxy state. Some tests sign in first through the base class and
 * others run signed out on purpose, so the order of SignIn, Render and Logout in each test is part
 * of what it checks.
 */
using Bunit;
using GuestJourney.Client.Pages.Backend;
using GuestJourney.Client.Pages.Backend.Master;
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Interfaces;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace GuestJourney.Tests
{
    public class AccountTests : GuestJourneyTest
    {
        /// <summary>
        /// The user name goes into the first input that is neither a password field nor a checkbox,
        /// so the form must keep that field ahead of any other plain input. The caller uses the
        /// returned component to wait for the redirect or error that the submit causes.
        /// </summary>
        private async Task<IRenderedComponent<Login>> SubmitLogin(bool isMasterLogin, string userName, string password)
        {
            var login = Context.Render<Login>(p => p.Add(x => x.isMasterLogin, isMasterLogin));
            await login.Find("input:not([type=password]):not([type=checkbox])").ChangeAsync(userName);
            await login.Find("input[type=password]").ChangeAsync(password);
            await login.Find("form").SubmitAsync();
            return login;
        }

        [Fact]
        public async Task HotelSignsInAndGoesToSettings()
        {
            var login = await SubmitLogin(false, "hotel", "hotel-pw");

            // Navigation is checked inside WaitForAssertion because the redirect may happen after
            // SubmitAsync has returned.
            login.WaitForAssertion(() => Assert.EndsWith("/settings", Navigation.Uri));
            var user = await Service<IAccountProxy>().CurrentUser();
            Assert.True(user.IsAuthenticated);
            // The hotel account's Id is the same value as HotelId, which the other tests use to
            // reach that hotel's data.
            Assert.Equal(HotelId, user.Id);
            // The authentication state provider must report the same user name, not only the
            // proxy.
            Assert.Equal("hotel", (await Service<Microsoft.AspNetCore.Components.Authorization.AuthenticationStateProvider>().GetAuthenticationStateAsync()).User.Identity.Name);
        }

        [Fact]
        public async Task MasterSignsInAndGoesToTheMasterPages()
        {
            // A master log-in leads to the page for creating a new account instead of to the
            // settings.
            var login = await SubmitLogin(true, "master", "master-pw");

            login.WaitForAssertion(() => Assert.EndsWith("/master/account/new/false", Navigation.Uri));
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            var login = await SubmitLogin(false, "hotel", "wrong");

            // The German error text is matched exactly, so changing the page's wording breaks this
            // test.
            login.WaitForAssertion(() => Assert.Equal("Benutzername oder Passwort ist falsch.", login.Find(".text-danger").TextContent));
            // Besides the message nothing may change: there is no redirect and no user is signed
            // in.
            Assert.DoesNotContain("/settings", Navigation.Uri);
            Assert.False((await Service<IAccountProxy>().CurrentUser()).IsAuthenticated);
        }

        [Fact]
        public async Task LogOutFromTheBackOfficeMenu()
        {
            await SignInAsHotel();
            // The layout is rendered after signing in, and the last link in its nav is taken as
            // the log-out link, so a link added after it would change what this test clicks.
            var layout = Context.Render<MainLayoutLoggedIn>();

            await layout.FindAll("nav a").Last().ClickAsync();

            layout.WaitForAssertion(() => Assert.EndsWith("/login/false", Navigation.Uri));
            Assert.False((await Service<IAccountProxy>().CurrentUser()).IsAuthenticated);
        }

        [Fact]
        public async Task RegisteredAccountCanSignIn()
        {
            // The registration is made while signed in as master with isMasterLogin false, and the
            // last assertion shows that the new account is not a master user.
            await SignIn("master", "master-pw");
            var register = Context.Render<Register>(p => p.Add(x => x.isMasterLogin, false));
            await Fill(register, "new-hotel", "new@example.org", "secret", "secret");

            await register.Find("form").SubmitAsync();

            register.WaitForAssertion(() => Assert.Equal("Der Account wurde angelegt.", register.Find(".text-success").TextContent));
            // Logging out first makes the later SignIn prove that the new credentials work on
            // their own.
            await Service<IAccountProxy>().Logout();
            Assert.True(await SignIn("new-hotel", "secret"));
            var account = await Service<IAccountProxy>().GetAccount((await Service<IAccountProxy>().CurrentUser()).Id);
            Assert.False(account.IsMasterUser);
        }

        [Fact]
        public async Task RegisteringATakenUserNameFails()
        {
            // This test runs signed out and uses the existing user name hotel with an empty
            // e-mail, and the page must show its failure text.
            var register = Context.Render<Register>(p => p.Add(x => x.isMasterLogin, true));
            await Fill(register, "hotel", "", "secret", "secret");

            await register.Find("form").SubmitAsync();

            register.WaitForAssertion(() => Assert.Equal("Der Account konnte nicht angelegt werden.", register.Find(".text-danger").TextContent));
        }

        [Fact]
        public async Task DeleteAnAccountAfterAFailedAttempt()
        {
            // The page is rendered without signing in. The first attempt, on an unknown name, must
            // fail and leave the form usable, because the same input and form are used again for
            // an existing account.
            var delete = Context.Render<Delete>();

            await delete.Find("input").ChangeAsync("nobody");
            await delete.Find("form").SubmitAsync();
            delete.WaitForAssertion(() => Assert.Equal("Der Account konnte nicht gelöscht werden.", delete.Find(".text-danger").TextContent));

            await delete.Find("input").ChangeAsync("other");
            await delete.Find("form").SubmitAsync();
            delete.WaitForAssertion(() => Assert.Equal("Der Account wurde gelöscht.", delete.Find(".text-success").TextContent));
            // After the deletion the account's old password no longer signs in.
            Assert.False(await SignIn("other", "other-pw"));
        }

        [Fact]
        public async Task LicenceSaveIsRefused()
        {
            await SignIn("master", "master-pw");
            var licence = Context.Render<LicenseDetails>(p => p.Add(x => x.hotelId, HotelId));
            // The checkbox appears only once the licence has loaded, hence WaitForElement.
            await licence.WaitForElement("input[type=checkbox]").ChangeAsync(true);

            await licence.Find("button.btn-save").ClickAsync();

            licence.WaitForAssertion(() => Assert.Equal("Fehler beim Speichern", licence.Find(".license-save-dialog").TextContent));
            // The refused save leaves the stored licence with Demo still false.
            Assert.False((await Service<ILicenseProxy>().GetItem(HotelId)).Demo);
        }

        [Fact]
        public void LicencePageSendsSignedOutUsersToTheLogIn()
        {
            // No one is signed in here, so the page must redirect to the log-in with false as its
            // route value.
            var licence = Context.Render<LicenseDetails>(p => p.Add(x => x.hotelId, HotelId));

            licence.WaitForAssertion(() => Assert.EndsWith("/login/false", Navigation.Uri));
        }

        [Fact]
        public async Task MasterListsReadsAndSignsInAsAccounts()
        {
            var accounts = Service<IAccountProxy>();
            await SignIn("master", "master-pw");

            // GetAccounts with null returns all three accounts, and with HotelId it returns only
            // the hotel's account.
            Assert.Equal(3, (await accounts.GetAccounts(null)).Count());
            Assert.Equal("hotel", (await accounts.GetAccounts(HotelId)).Single().Username);
            Assert.Equal("hotel@example.org", (await accounts.GetAccount(HotelId)).Email);
            // LoginById switches the master to the hotel's account without a password, and
            // CurrentUser then reports the hotel's id.
            Assert.True(await accounts.LoginById(HotelId));
            Assert.Equal(HotelId, (await accounts.CurrentUser()).Id);
        }
    }
}
