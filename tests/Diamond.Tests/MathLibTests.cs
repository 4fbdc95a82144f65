/*
 * Checks MathLib's numeric helpers with xUnit facts: tolerance-based double comparison,
 * Gauss-point force extrapolation to beam ends, 3D triangle area, linear interpolation and
 * significant-digit rounding. The tests share no state and each works out its expected value by
 * hand.
 */
using System;
using Diamond.Library;
using Xunit;

namespace Diamond.Tests
{
    public class MathLibTests
    {
        #region Comparisons

        [Fact]
        public void DoublesAreEquals_IsExactByDefaultAndInclusiveOfEpsilon()
        {
            Assert.True(MathLib.DoublesAreEquals(2.5, 2.5));
            // In binary floating point, 0.1 + 0.2 is not exactly 0.3, so the comparison with no
            // tolerance fails while a 1e-12 tolerance passes.
            Assert.False(MathLib.DoublesAreEquals(0.1 + 0.2, 0.3));
            Assert.True(MathLib.DoublesAreEquals(0.1 + 0.2, 0.3, 1e-12));
            // The difference is exactly 0.5, equal to the tolerance, which shows the bound is
            // inclusive.
            Assert.True(MathLib.DoublesAreEquals(1.0, 1.5, 0.5));
            Assert.False(MathLib.DoublesAreEquals(1.0, 1.6, 0.5));
        }

        #endregion

        #region Beam forces

        [Fact]
        public void ExtremityForce_ExtrapolatesGaussPointValuesToBeamEnds()
        {
            double fx1, fx2;
            // With one Gauss point the value is constant along the beam, so the 99 arguments must
            // not reach either end.
            MathLib.ExtremityForce(1, 7.0, 99.0, 99.0, out fx1, out fx2);
            Assert.Equal(7.0, fx1);
            Assert.Equal(7.0, fx2);

            // f(x) = 10 + 2x sampled at the Gauss points gives 8 and 12 at x = -1 and x = 1.
            double g2 = 1.0 / Math.Sqrt(3.0);
            // The samples at ±1/√3 are 10 ∓ 2/√3; linear extrapolation to x = ∓1 gives 8 and 12,
            // compared to 9 decimals.
            MathLib.ExtremityForce(2, 10 - 2 * g2, 10 + 2 * g2, 99.0, out fx1, out fx2);
            Assert.Equal(8.0, fx1, 9);
            Assert.Equal(12.0, fx2, 9);

            double g3 = Math.Sqrt(0.6);
            // The three-point rule samples at -√0.6, 0 and +√0.6.
            MathLib.ExtremityForce(3, 10 - 2 * g3, 10.0, 10 + 2 * g3, out fx1, out fx2);
            Assert.Equal(8.0, fx1, 9);
            Assert.Equal(12.0, fx2, 9);
        }

        #endregion

        #region Geometry and numbers

        [Fact]
        public void TriangleArea3D_IsHalfTheCrossProductNorm()
        {
            // The edges are (1,1,0) and (0,0,1), their cross product is (1,-1,0) with norm √2, and
            // half of that is √2/2.
            Assert.Equal(Math.Sqrt(2.0) / 2.0, MathLib.TriangleArea3D(1, 1, 1, 2, 2, 1, 1, 1, 2), 12);
            // Collinear points give a zero cross product.
            Assert.Equal(0.0, MathLib.TriangleArea3D(0, 0, 0, 1, 1, 1, 3, 3, 3), 12);
        }

        [Fact]
        public void LinearInterpolation_FollowsTheLineThroughBothPoints()
        {
            Assert.Equal(15.0, MathLib.LinearInterpolation(0, 10, 2, 20, 1), 12);
            Assert.Equal(30.0, MathLib.LinearInterpolation(0, 10, 2, 20, 4), 12);
        }

        [Fact]
        public void RoundToSignificantDigits_KeepsTheLeadingDigits()
        {
            Assert.Equal(0.0, 0.0.RoundToSignificantDigits(3));
            Assert.Equal(120.0, 123.456.RoundToSignificantDigits(2), 9);
            Assert.Equal(-0.00123, (-0.0012345).RoundToSignificantDigits(3), 12);
            // Rounding carries into a new leading digit.
            Assert.Equal(1000.0, 999.7.RoundToSignificantDigits(2), 9);
        }

        #endregion
    }
}
