/*
 * Checks with xUnit the geometry entities of Diamond.Library: equality and hashing of Entity3D and
 * its Node and VectorCustom kinds, their text form, translation, collinearity, cloning, vector
 * length and direction. Each test builds its own objects, so no test depends on another.
 */
using Diamond.Library;
using Xunit;

namespace Diamond.Tests
{
    public class EntityTests
    {
        #region Entity3D

        [Fact]
        public void Entity3D_EqualsAndHashesByCoordinatesAndExactType()
        {
            var a = new Node(1, 2, 3);
            Assert.True(a.Equals(new Node(1, 2, 3)));
            Assert.Equal(a.GetHashCode(), new Node(1, 2, 3).GetHashCode());
            Assert.False(a.Equals(new Node(1, 2, 4)));
            // Same coordinates but a different exact type is unequal, and that holds against the
            // base Entity3D as well.
            Assert.False(a.Equals(new VectorCustom(1, 2, 3)));
            Assert.False(a.Equals(new Entity3D(1, 2, 3)));
            Assert.False(a.Equals(null));
        }

        [Fact]
        public void Entity3D_ToString_WritesInvariantScientificCoordinates()
        {
            var e = new Entity3D(1.5, -0.25, 1200);
            // The full form writes eight decimals and a signed three-digit exponent with a dot
            // decimal separator; ToString(true) keeps two decimals and ToString(false) also drops
            // Z.
            Assert.Equal("1.50000000E+000 -2.50000000E-001 1.20000000E+003", e.ToString());
            Assert.Equal("1.50E+000 -2.50E-001 1.20E+003", e.ToString(true));
            Assert.Equal("1.50E+000 -2.50E-001", e.ToString(false));
        }

        [Fact]
        public void Entity3D_AddVector_TranslatesTheCoordinates()
        {
            var n = new Node(1, 2, 3);
            n.AddVector(new VectorCustom(0.5, -2, 10));
            // AddVector changes the node itself: (1 + 0.5, 2 - 2, 3 + 10) gives (1.5, 0, 13).
            Assert.Equal(new Node(1.5, 0, 13), n);
        }

        #endregion

        #region Node and VectorCustom

        [Fact]
        public void Node_IsNodeCollinearWith_IsTrueOnTheLineAnywhere()
        {
            var p1 = new Node(0, 0, 0);
            var p2 = new Node(2, 2, 2);
            Assert.True(new Node(1, 1, 1).IsNodeCollinearWith(p1, p2));
            // Points beyond either end, (3,3,3) and (-1,-1,-1), still count, so the test is
            // against the infinite line, not the segment.
            Assert.True(new Node(3, 3, 3).IsNodeCollinearWith(p1, p2));
            Assert.True(new Node(-1, -1, -1).IsNodeCollinearWith(p1, p2));
            Assert.False(new Node(1, 1, 0).IsNodeCollinearWith(p1, p2));
        }

        [Fact]
        public void Clone_CopiesIntoANewObject()
        {
            var n = new Node(1, 2, 3);
            var nc = n.Clone();
            Assert.NotSame(n, nc);
            Assert.Equal(n, nc);
            var v = new VectorCustom(4, 5, 6);
            var vc = v.Clone();
            Assert.NotSame(v, vc);
            Assert.Equal(v, vc);
        }

        [Fact]
        public void VectorCustom_GetLengthOfVector_IsTheDistanceBetweenItsNodes()
        {
            // From (1,1,1) to (4,5,1) the differences are 3, 4 and 0, so the length is 5; compared
            // to 12 decimal places.
            Assert.Equal(5.0, new VectorCustom(new Node(1, 1, 1), new Node(4, 5, 1)).GetLengthOfVector(), 12);
        }

        [Fact]
        public void VectorCustom_HasTheSameDirectionAs_UsesTheDotProductSign()
        {
            bool sameOrientation = false;
            var v = new VectorCustom(1, 0, 0);
            // A parallel vector returns true whatever its sign; sameOrientation carries the sign,
            // true for (2,0,0) and false for (-2,0,0).
            Assert.True(v.HasTheSameDirectionAs(new VectorCustom(2, 0, 0), ref sameOrientation));
            Assert.True(sameOrientation);
            Assert.True(v.HasTheSameDirectionAs(new VectorCustom(-2, 0, 0), ref sameOrientation));
            Assert.False(sameOrientation);
            sameOrientation = true;
            // A perpendicular vector returns false and also resets sameOrientation, which was set
            // true just before; an oblique one, (1,1,0), is rejected too.
            Assert.False(v.HasTheSameDirectionAs(new VectorCustom(0, 3, 0), ref sameOrientation));
            Assert.False(sameOrientation);
            Assert.False(v.HasTheSameDirectionAs(new VectorCustom(1, 1, 0), ref sameOrientation));
        }

        #endregion
    }
}
