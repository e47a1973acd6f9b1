/*
 * Tests two helpers: CopyPropertiesTo must fill a SiteCards from a Card by matching property
 * names, and Verification.WaitFor must report whether a condition held before its timeout.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using API.Utility;
using Evvovex.Data;
using Xunit;

namespace Evvovex.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void CopyPropertiesToCopiesWritablePropertiesOfTheSameName()
        {
            var card = new Card { id = "c1", cardName = "Roof", cardTypeString = "RFI" };
            var summary = new SiteCards();

            card.CopyPropertiesTo(summary);

            Assert.Equal("c1", summary.id);
            Assert.Equal("Roof", summary.cardName);
            // Assert.Same expects the CardType.RFI instance itself, not an equal copy.
            Assert.Same(CardType.RFI, summary.CardType);
        }

        [Fact]
        public async Task WaitForAnswersWhetherTheConditionHeldInTime()
        {
            var watch = Stopwatch.StartNew();
            // The condition turns true after about 50 ms, well inside the 1000 ms limit.
            Assert.True(await Verification.WaitFor(() => watch.ElapsedMilliseconds > 50, 1000));
            Assert.False(await Verification.WaitFor(() => false, 100));

            // Checks come before each delay of 10 and 20 ms; the third comes after the timeout.
            int checks = 0;
            // A condition first met on the final check, past the timeout, still counts as success.
            Assert.True(await Verification.WaitFor(() => ++checks == 3, 30));
        }
    }
}
