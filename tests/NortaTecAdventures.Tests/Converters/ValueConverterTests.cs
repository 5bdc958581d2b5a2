/*
 * Checks each value converter the views bind through by calling ConvertToTarget directly. Each
 * call passes a source value, a target type and, where the converter reads one, a key as the
 * parameter, then asserts the returned value. Every converter is a fresh instance, so no state
 * passes between the checks.
 */
using System.Collections.Generic;
using Assets.Converters;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using Xunit;

namespace NortaTecAdventures.Tests.Converters
{
    /// <summary>
    /// The value converters the views bind through give the values their callers show.
    /// </summary>
    public class ValueConverterTests
    {
        [Fact]
        public void ConvertersGiveTheirValues()
        {
            Assert.Equal("R'LYEH", new AllCapsConverter().ConvertToTarget("r'lyeh", typeof(string), null));
            // A null source gives an empty string, not null and not an exception.
            Assert.Equal(string.Empty, new AllCapsConverter().ConvertToTarget(null, typeof(string), null));

            var counts = new Dictionary<string, int> { { "GOLD", 5 } };
            Assert.Equal(5, new ArrayKeyToValueConverter().ConvertToTarget(counts, typeof(int), "GOLD"));
            // A key missing from the dictionary gives 0 instead of throwing KeyNotFoundException.
            Assert.Equal(0, new ArrayKeyToValueConverter().ConvertToTarget(counts, typeof(int), "SILVER"));

            // Only LIT has a definition, with a Boolean value type; ATHL has none, so the float
            // lookup must work without a definition.
            var flag = new AdventureAttributeDefinition { Key = "LIT", ValueType = AdventureAttributeValueType.Boolean };
            var attributes = new Dictionary<string, AdventureAttribute>
            {
                { "LIT", new AdventureAttribute { Key = "LIT", Value = 1, AttributeDefinition = flag } },
                { "ATHL", new AdventureAttribute { Key = "ATHL", Value = 4 } },
            };
            // A stored 1 under a Boolean definition comes back as true.
            Assert.Equal(true, new AttributeToValueConverter().ConvertToTarget(attributes, typeof(bool), "LIT"));
            Assert.Equal(4f, new AttributeToValueConverter().ConvertToTarget(attributes, typeof(float), "ATHL"));

            // The number is rewritten inside the text: 1.5E+03 becomes 1500 and the "Gold: "
            // prefix is kept.
            Assert.Equal("Gold: 1500", new NoScientificNotationConverter().ConvertToTarget("Gold: 1.5E+03", typeof(string), null));

            var reduced = new ReducedLengthNumberNotationConverter();
            // 1234 gives 1.2k+ while the exact 50000, 2500000 and 3000000000 give no plus sign, as
            // the next asserts show.
            Assert.Equal("1.2k+", reduced.ConvertToTarget(1234, typeof(string), null));
            Assert.Equal("50k", reduced.ConvertToTarget(50000, typeof(string), null));
            Assert.Equal("2.5M", reduced.ConvertToTarget(2500000, typeof(string), null));
            Assert.Equal("3B", reduced.ConvertToTarget(3000000000, typeof(string), null));
            // There is no unit above B, so 1000000000000 stays in billions as 1000B.
            Assert.Equal("1000B", reduced.ConvertToTarget(1000000000000, typeof(string), null));

            // Zero maps to false and a nonzero count, 3 here, to true.
            Assert.Equal(false, new ZeroToFalseConverter().ConvertToTarget(0, typeof(bool), null));
            Assert.Equal(true, new ZeroToFalseConverter().ConvertToTarget(3, typeof(bool), null));
        }
    }
}
