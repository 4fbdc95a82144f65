/*
 * Checks with xUnit the text helpers of Helper, the comparison and number tests of Validator, and
 * two List extension methods. Each test feeds fixed values and compares the result exactly.
 */
using System.Collections.Generic;
using Diamond.Library;
using Diamond.Library.ExtensionMethods;
using Xunit;

namespace Diamond.Tests
{
    public class HelperTests
    {
        #region Helper

        [Fact]
        public void SplitArg_SplitsOnSpacesTabsAndNewLines()
        {
            // Runs of spaces, tabs and newlines count as one separator, and leading or trailing
            // whitespace yields no empty items.
            Assert.Equal(new[] { "1", "2.5", "-3", "STEEL" }, Helper.SplitArg("  1\t2.5\n   -3  STEEL "));
            Assert.Equal(new[] { "NODE" }, Helper.SplitArg("NODE"));
            // A trailing \r\n leaves no empty last item.
            Assert.Equal(new[] { "1", "2" }, Helper.SplitArg("1\r\n2\r\n"));
        }

        [Fact]
        public void ToStringKeepingSpaces_PadsLeftWithTheSignBeforeTheDigits()
        {
            // The sign is always written, '+' for positives, and counts toward the width: 5 in
            // width 4 gives two spaces then "+5".
            Assert.Equal("  +5", Helper.ToStringKeepingSpaces(5, 4));
            Assert.Equal(" -42", Helper.ToStringKeepingSpaces(-42, 4));
        }

        #endregion

        #region Validator

        [Fact]
        public void CheckCondition_AppliesTheOperatorAndRejectsUnknownOnes()
        {
            Assert.True(Validator.CheckCondition(">", 2, 1));
            Assert.False(Validator.CheckCondition(">", 1, 1));
            Assert.True(Validator.CheckCondition(">=", 1, 1));
            Assert.True(Validator.CheckCondition("=", 1.5, 1.5));
            // "=" is an exact comparison with no tolerance: 1.5 against 1.5000001 is false.
            Assert.False(Validator.CheckCondition("=", 1.5, 1.5000001));
            Assert.True(Validator.CheckCondition("<", 1, 2));
            Assert.False(Validator.CheckCondition("<", 1, 1));
            Assert.True(Validator.CheckCondition("<=", 1, 1));
            // An operator the method does not know gives false rather than an exception.
            Assert.False(Validator.CheckCondition("!=", 1, 2));
        }

        [Fact]
        public void IsNumeric_AcceptsOnlyNumbers()
        {
            Assert.True(Validator.IsNumeric("-3"));
            // Exponent notation counts as numeric; the empty string and null do not.
            Assert.True(Validator.IsNumeric("1e3"));
            Assert.False(Validator.IsNumeric("abc"));
            Assert.False(Validator.IsNumeric(""));
            Assert.False(Validator.IsNumeric(null));
        }

        #endregion

        #region List extensions

        [Fact]
        public void AddToFront_InsertsBeforeTheFirstItem()
        {
            var list = new List<int> { 2, 3 };
            list.AddToFront(1);
            Assert.Equal(new[] { 1, 2, 3 }, list);
        }

        [Fact]
        public void AddToListt_AppendsTheItemsInOrder()
        {
            var list = new List<string> { "a" };
            // AddToListt appends after the existing items, keeping the order of the added ones.
            list.AddToListt(new[] { "b", "c" });
            Assert.Equal(new[] { "a", "b", "c" }, list);
        }

        #endregion
    }
}
