/*
 * Tests LimitCollection.SetLimitSum, which totals the StartPower values of the condition list into
 * Power.
 */
using BConstructor.Models;
using CTSModel.Models.Condition;
using Xunit;

namespace ITS.Tests
{
    /// <summary>
    /// The total score of a condition list.
    /// </summary>
    public class LimitCollectionTests
    {
        [Fact]
        public void WithoutPowerEnabled_TheTotalIsTheSumOfTheEnabledScores()
        {
            var limits = new LimitCollection();
            limits.Limits.Add(new BlockLimit() { StartPower = 3 });
            limits.Limits.Add(new BlockLimit() { StartPower = 4 });
            // This earlier value must be replaced, not added to.
            limits.Power = 5;

            // With power not enabled, the total is 3 + 4 = 7, and the earlier 5 is dropped.
            limits.SetLimitSum();

            Assert.Equal(7, limits.Power);
        }
    }
}
