using System.IO;
using System.Threading.Tasks;
using Evvovex.APIClient;
using Evvovex.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evvovex.Tests
{
    public class SignInTests
    {
        public SignInTests()
        {
            StandIn.Start();
            // A new empty store and no sign-in, so no earlier sign-in is expected to carry over
            // into the test.
            _ = new EvvovexAPIAccess(new ConsoleDialogue(), new FileSecureStore(Directory.CreateTempSubdirectory("evvovex").FullName));
        }

        [Fact]
        public async Task SignInReadsTheAccountAndSignOutEndsIt()
        {
            Assert.Equal("Success", await TokenHelper.LoginByEmailPassword("ann@site.test", "secret", true));
            Assert.True(await EvvovexAPIAccess.IsLoggedIn());
            Assert.Equal("ann@site.test", await EvvovexAPIAccess.GetLoginEmail());
            string id = await EvvovexAPIAccess.GetLoginId();
            Assert.False(string.IsNullOrEmpty(id));

            Assert.True(TokenHelper.LogOut());
            Assert.False(await EvvovexAPIAccess.IsLoggedIn());
            Assert.Null(await EvvovexAPIAccess.GetLoginEmail());

            await TokenHelper.LoginByEmailPassword("ann@site.test", "other", true);
            // Signing in again with the same email is expected to give back the same login id.
            Assert.Equal(id, await EvvovexAPIAccess.GetLoginId());
        }

        [Fact]
        public async Task RefusedSignInAnswersTheFailureTextAndStaysSignedOut()
        {
            // A refusal answers the failure text instead of "Success" and leaves the client signed
            // out.
            Assert.Equal("MISSING_PASSWORD", await TokenHelper.LoginByEmailPassword("ann@site.test", "", true));
            Assert.Equal("INVALID_EMAIL", await TokenHelper.LoginByEmailPassword("ann", "secret", true));
            Assert.False(await EvvovexAPIAccess.IsLoggedIn());
        }
    }
}
