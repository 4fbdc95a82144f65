using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Diamond
{
    /// <summary>
    /// Constants of DIAMOND
    /// </summary>
    public static class Constants
    {
        #region Colours

        /// <summary>
        /// Palette of distinct colours for sections, materials and element groups (264 colours: LoadSettings draws 256 of them at random)
        /// </summary>
        public static readonly IReadOnlyList<Color> DiamondColors = BuildDiamondColors();

        /// <summary>
        /// Builds the palette: hues a golden angle apart, so that neighbours differ, in three saturation and brightness levels
        /// </summary>
        private static List<Color> BuildDiamondColors()
        {
            const int count = 264;
            double[] saturations = { 0.85, 0.60, 1.00 };
            double[] values = { 0.95, 0.75, 0.60 };
            var colors = new List<Color>(count);
            for (var i = 0; i < count; i++)
            {
                // Successive hues step by the golden angle of 137.508 degrees. For example, i=1
                // gives 137.508, i=2 gives 275.016, and i=3 gives 52.524 after the modulo.
                double hue = (i * 137.508) % 360.0;
                // Saturation changes at every index and value every third index, so each
                // saturation-value pair comes back every nine colours.
                colors.Add(FromHsv(hue, saturations[i % 3], values[(i / 3) % 3]));
            }
            return colors;
        }

        /// <summary>
        /// Colour of a hue (degrees), saturation and value (0 to 1)
        /// </summary>
        private static Color FromHsv(double hue, double saturation, double value)
        {
            // For example, hue 0, saturation 0.85 and value 0.95 give c 0.8075 and m 0.1425, which
            // yields RGB 242, 36, 36.
            double c = value * saturation;
            double x = c * (1 - Math.Abs((hue / 60.0) % 2 - 1));
            double m = value - c;
            double r = 0, g = 0, b = 0;
            // This picks the 60-degree sector of the hue. Hue must lie in [0, 360), which the
            // modulo in BuildDiamondColors keeps.
            switch ((int)(hue / 60.0) % 6)
            {
                case 0:
                    r = c; g = x;
                    break;
                case 1:
                    r = x; g = c;
                    break;
                case 2:
                    g = c; b = x;
                    break;
                case 3:
                    g = x; b = c;
                    break;
                case 4:
                    r = x; b = c;
                    break;
                default:
                    r = c; b = x;
                    break;
            }
            // Each channel sum is at most value, which is at most 1, so the byte casts stay within
            // 0 to 255.
            return Color.FromRgb((byte)Math.Round((r + m) * 255), (byte)Math.Round((g + m) * 255), (byte)Math.Round((b + m) * 255));
        }

        #endregion
    }
}
