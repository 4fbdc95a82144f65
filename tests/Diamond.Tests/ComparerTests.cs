/*
 * Checks with xUnit the equality rules of the spy result types (NodeFound, ElemFound, Facet) and
 * of the relaxation types (RelaxNode, RelaxBeam). Each test builds instances that match or differ
 * in one value, then asserts Equals, GetHashCode and, for RelaxNode, the printed degrees of
 * freedom. No test shares state with another.
 */
using System.Linq;
using Diamond.Common;
using Diamond.Common.Entities;
using Xunit;

namespace Diamond.Tests
{
    public class ComparerTests
    {
        #region Spy comparers

        [Fact]
        public void NodeFound_EqualsWhenNodeDisplacementAndCoordinatesMatch()
        {
            // Two separately built objects with the same node, displacement flag and coordinates
            // must compare equal and hash alike; each following line changes exactly one of the
            // three values.
            var a = new NodeFound { Node = "12", Displaced = true, Coordinates = "1 2 3" };
            var b = new NodeFound { Node = "12", Displaced = true, Coordinates = "1 2 3" };
            Assert.True(a.Equals(b));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.False(a.Equals(new NodeFound { Node = "13", Displaced = true, Coordinates = "1 2 3" }));
            Assert.False(a.Equals(new NodeFound { Node = "12", Displaced = false, Coordinates = "1 2 3" }));
            Assert.False(a.Equals(new NodeFound { Node = "12", Displaced = true, Coordinates = "1 2 4" }));
            Assert.False(a.Equals(null));
            // The comparer-style GetHashCode(obj) overload maps null to -1 instead of throwing.
            Assert.Equal(-1, a.GetHashCode(null));
        }

        [Fact]
        public void ElemFound_IgnoresTheHitPointAndComparesPropertiesOnlyWhenBothHaveThem()
        {
            // The hit points differ (0 0 0 against 9 9 9), yet the two must be equal and hash
            // alike, so the hit point takes no part in equality.
            var a = new ElemFound { Element = "4", Displaced = false, MadeOfNodes = "1 2", HitPoint = "0 0 0" };
            var b = new ElemFound { Element = "4", Displaced = false, MadeOfNodes = "1 2", HitPoint = "9 9 9" };
            Assert.True(a.Equals(b));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());

            // Properties set on b alone makes the pair unequal in both directions: a missing value
            // does not match a set one.
            b.Properties = "IPE300";
            Assert.False(a.Equals(b));
            Assert.False(b.Equals(a));
            a.Properties = "IPE300";
            Assert.True(a.Equals(b));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            // Once both sides carry Properties, differing texts make them unequal.
            a.Properties = "HEA200";
            Assert.False(a.Equals(b));
            Assert.False(a.Equals(null));
        }

        [Fact]
        public void Facet_IsNeverEqualToANonFacet()
        {
            // Equals(Facet, Facet) and GetHashCode read the WPF mesh: not testable here.
            var f = new Facet { I1 = 1, I2 = 2, I3 = 3 };
            // A string holding the same indices is still unequal: a Facet only matches another
            // Facet.
            Assert.False(f.Equals("1 2 3"));
            Assert.False(f.Equals(null));
        }

        #endregion

        #region Relaxations

        [Fact]
        public void RelaxNode_EqualsAndHashesByDofValues()
        {
            var a = new RelaxNode(0, -1, 0.5);
            var b = new RelaxNode(0, -1, 0.5);
            Assert.True(a.Equals(b));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            // Distinct relies on Equals and GetHashCode together, so two equal nodes collapse into
            // one item.
            Assert.Single(new[] { a, b }.Distinct());
            Assert.False(a.Equals(new RelaxNode(0, -1, 0.25)));
            // The seven-value constructor with the same first three values is unequal, so the
            // extra degrees of freedom take part in equality.
            Assert.False(a.Equals(new RelaxNode(0, -1, 0.5, 0, -1, -1, -1)));
            Assert.False(a.Equals(null));
            Assert.False(a.Equals("0 -1 0.5"));
        }

        [Fact]
        public void RelaxNode_PrintDOFs_ShowsNoWhenAllStiffElseTheDofsOfTheDimension()
        {
            // A RelaxNode built with no values prints "(No)".
            Assert.Equal("(No)", new RelaxNode().PrintDOFs(3));
            // Dimension 2 prints three values; dimension 3 prints seven.
            Assert.Equal("0 -1 5", new RelaxNode(0, -1, 5).PrintDOFs(2));
            Assert.Equal("0 -1 5 -1 -1 -1 20", new RelaxNode(0, -1, 5, -1, -1, -1, 20).PrintDOFs(3));
        }

        [Fact]
        public void RelaxBeam_EqualsAndHashesByBothEndsInOrderAndDimension()
        {
            var a = new RelaxBeam(new RelaxNode(0, -1, -1), new RelaxNode(-1, -1, 0), 2);
            var b = new RelaxBeam(new RelaxNode(0, -1, -1), new RelaxNode(-1, -1, 0), 2);
            Assert.True(a.Equals(b));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            // Swapping the two ends makes the beams unequal, so end order counts; the next line
            // shows the dimension counts too.
            Assert.False(a.Equals(new RelaxBeam(a.rel2, a.rel1, 2)));
            Assert.False(a.Equals(new RelaxBeam(a.rel1, a.rel2, 3)));
            Assert.False(a.Equals(null));
        }

        #endregion
    }
}
