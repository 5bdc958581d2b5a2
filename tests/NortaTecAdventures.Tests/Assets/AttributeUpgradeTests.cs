using System.Collections.Generic;
using Assets.ViewModels.AdventureRunner;
using NortaTec.Adventures.Data.AdventureModels;
using Xunit;

namespace NortaTecAdventures.Tests.Assets
{
    /// <summary>
    /// The upgrade screen's decrease command is refused at the committed value, so it cannot
    /// refund points that were never spent.
    /// </summary>
    public class AttributeUpgradeTests
    {
        [Fact]
        public void DecreaseAtTheCommittedValueRefundsNothing()
        {
            var spent = new List<float>();
            var item = new AttributeModificationItemViewModel(null, new AdventureAttribute { Key = "ATHL", Value = 3 },
                cost => { spent.Add(cost); return true; }, cost => true);

            item.DecreaseCommand.Execute();
            Assert.Equal(3, item.Value);
            Assert.Empty(spent);

            item.IncreaseCommand.Execute();
            item.DecreaseCommand.Execute();
            Assert.Equal(3, item.Value);
            Assert.Equal(new[] { 30f, -30f }, spent);
        }
    }
}
