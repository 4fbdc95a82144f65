/*
 * Checks that MaterialsParser.FixDuplicatedNames rewrites the list in place, trimming every name
 * and suffixing each repeated one with " #n" in order of appearance.
 */
using System.Collections.Generic;
using Diamond.Common.Parser;
using Xunit;

namespace Diamond.Tests
{
    public class ParserTests
    {
        [Fact]
        public void FixDuplicatedNames_NumbersEachDuplicateAndTrimsTheOthers()
        {
            var materials = new List<string> { "STEEL", " CONC ", "STEEL", "STEEL" };
            MaterialsParser.FixDuplicatedNames(materials);
            Assert.Equal(new[] { "STEEL #1", "CONC", "STEEL #2", "STEEL #3" }, materials);

            // A name that ends another name keeps its own numbering.
            materials = new List<string> { "BA", "A", "BA", "A" };
            // "A" is a suffix of "BA", yet each name keeps a separate count.
            MaterialsParser.FixDuplicatedNames(materials);
            Assert.Equal(new[] { "BA #1", "A #1", "BA #2", "A #2" }, materials);
        }
    }
}
