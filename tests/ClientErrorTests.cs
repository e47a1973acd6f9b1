/*
 * Checks that the client answers false, null or an exception instead of a result when a create
 * lacks a field, a lookup type is not one it knows, the user is signed out or an upload path does
 * not exist.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovex.APIClient;
using Evvovex.Data;
using Xunit;

namespace Evvovex.Tests
{
    /// <summary>
    /// The error paths the client checks before or instead of the service's answer.
    /// </summary>
    public class ClientErrorTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts signed in, even after
        /// SignedOutCallsAnswerNullOrFalse has signed out.
        /// </summary>
        public ClientErrorTests()
        {
            StandIn.SignIn();
        }

        [Fact]
        public async Task MissingRequiredFieldAnswersFalseWithoutARequest()
        {
            string name = Guid.NewGuid().ToString();
            // The empty siteDescription is what must be refused; the fresh GUID name lets the next
            // lookup show that no site was made.
            Assert.False(await EvvovexAPIAccess.CreateSite(new SiteCreate(new Site { siteName = name, siteDescription = "" }) { createdBy = "Ann Lee" }));
            Assert.DoesNotContain(await EvvovexAPIAccess.GetAllSites(), s => s.siteName == name);
        }

        [Fact]
        public async Task UnknownUserLookupTypeAnswersNull()
        {
            await EvvovexAPIAccess.CreateUser(new UserCreate { email = "cy@site.test" });
            // The user exists but the lookup type is lowercase; ServiceTests finds users with
            // "Email", so the case is expected to matter.
            Assert.Null(await EvvovexAPIAccess.GetUser("email", "cy@site.test"));
        }

        [Fact]
        public async Task BatchWithOneInvalidItemThrows()
        {
            var items = new List<ListItemCreate> { new ListItemCreate("e1", "Roof") { cardId = "c", itemDescription = "d" }, new ListItemCreate("e2", "Roof") };
            await Assert.ThrowsAsync<Exception>(() => EvvovexAPIAccess.CreateListItems(items));
        }

        [Fact]
        public async Task SignedOutCallsAnswerNullOrFalse()
        {
            string siteId = StandIn.NewSite();
            TokenHelper.LogOut();
            Assert.Null(await EvvovexAPIAccess.GetSite(siteId));
            Assert.False(await EvvovexAPIAccess.DeleteSite(siteId));
        }

        [Fact]
        public async Task UploadingAMissingPathAnswersFalse()
        {
            Assert.False(await EvvovexAPIAccess.UploadFile(StandIn.NewSite(), "gone.gltf", "/nonexistent/gone.gltf"));
        }
    }
}
