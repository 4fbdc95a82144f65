/*
 * Converts between WPF imaging types and raw data, and maps label or stress indices to display
 * colors. ToImage and ToArray are extension methods on BitmapSource. ToImage re-encodes the pixels
 * as an in-memory PNG for System.Drawing, and ToArray copies the pixels into a byte array with the
 * row order flipped vertically. GenerateColor and GenerateStressColor share the same hand-picked
 * palettes for 2 to 14 colors, running from red at the top through yellow, green and cyan down to
 * blue, plus a gray-ramp alternative. If a palette entry is changed in one method, it must be
 * changed in the other or the two will disagree. The methods keep no shared state and can be
 * called in any order.
 */
using System;
using System.Windows.Media;
using System.Drawing;

namespace Diamond.Library
{
    /// <summary>
    /// Provides operations for classes.
    /// </summary>
    public static class Convertor
    {
        /// <summary>
        /// Converts a given BitmapSource to Bitmap.
        /// </summary>
        /// <param name="source">The BitmapSource to be converted to Bitmap.</param>
        /// <returns>The converted Bitmap.</returns>
        public static Image ToImage(this System.Windows.Media.Imaging.BitmapSource source)
        {
            // PNG is lossless and keeps the alpha channel, so the pixels reach System.Drawing
            // without compression artifacts.
            System.Windows.Media.Imaging.BitmapEncoder bitmapEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
            // An encoder cannot save without at least one frame, so the source is wrapped as the
            // single frame of the image.
            bitmapEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(source));

            // The stream is not disposed here; Image.FromStream needs its stream to stay open for
            // as long as the returned image is used.
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            bitmapEncoder.Save(stream);
            // Save leaves the position at the end of the written data, so it is rewound before the
            // image is read back; without this the decoder would start at the end and find no
            // image.
            stream.Position = 0;
            // The returned object is a GDI+ image decoded from the PNG bytes, so it has the same
            // pixel size as the source.
            return Image.FromStream(stream);
        }

        /// <summary>
        /// Generates the color that corresponds to a given label.
        /// </summary>
        /// <param name="oneColor">Boolean that indicates wether the number of known colors is one or more.</param>
        /// <param name="col">The label number.</param>
        /// <param name="nIsoColors">The number of isocolors for coloring.</param>
        /// <param name="isNormalPalette">False for the inverted palette (the labels are counted from the top).</param>
        /// <returns>The color that corresponds to the given isocolor label.</returns>
        public static System.Windows.Media.Color GenerateColor(bool oneColor, int col, int nIsoColors, bool isNormalPalette = true)
        {
            // Inverting renumbers labels so they count from the top, by mapping col to nIsoColors
            // + 1 - col. With nIsoColors = 5, label 1 becomes 5 and 5 becomes 1. Label 0 becomes
            // 6, which is above the range, and label 6 becomes 0, so the below-range and
            // above-range colors also swap.
            if (!isNormalPalette) col = nIsoColors + 1 - col;
            // The gray-scale branch ignores the fixed palettes and works for any number of labels.
            if (oneColor)
            {
                // Label 0 is the band below the first isocolor and is drawn pure black, the dark
                // end of the ramp.
                if (col == 0) return System.Windows.Media.Colors.Black;
                // Any label above the last isocolor is drawn pure white, the light end of the
                // ramp.
                if (col > nIsoColors) return System.Windows.Media.Colors.White;

                // Shifting col up by one and spreading over nIsoColors + 2 steps keeps every real
                // label strictly between black and white. With nIsoColors = 3, label 1 gives 2 *
                // 255 / 5 = 102 and label 3 gives 4 * 255 / 5 = 204, using integer division.
                col++; nIsoColors = nIsoColors + 2;
                // All three channels get the same value, so the result is a neutral gray.
                return System.Windows.Media.Color.FromRgb((byte)((col * 255) / nIsoColors), (byte)((col * 255) / nIsoColors), (byte)((col * 255) / nIsoColors));
            }

            // In the colored palette, the band below the first isocolor is dark blue and anything
            // above the last is brown, outside the red-to-blue range used for real labels.
            if (col == 0) return System.Windows.Media.Colors.DarkBlue;
            if (col > nIsoColors) return System.Windows.Media.Colors.Brown;

            
            // The palette is a lookup keyed by the pair (nIsoColors, col), with exactly one row
            // for each label from 1 to nIsoColors. The highest label is red and label 1 is blue.
            // For two colors these are the only two entries.
            if ((nIsoColors == 2) && (col == 2)) return System.Windows.Media.Color.FromRgb(255, 0, 0);
            if ((nIsoColors == 2) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 255);
            
            // With three colors, yellow is placed between the red top and the blue bottom.
            if ((nIsoColors == 3) && (col == 3)) return System.Windows.Media.Color.FromRgb(255, 0, 0);
            if ((nIsoColors == 3) && (col == 2)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 3) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 255);

            // With four colors, green joins between yellow and blue, giving red, yellow, green,
            // blue from top to bottom.
            if ((nIsoColors == 4) && (col == 4)) return System.Windows.Media.Color.FromRgb(255, 0, 0);
            if ((nIsoColors == 4) && (col == 3)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 4) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 255, 0);
            if ((nIsoColors == 4) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 255);

            // With five colors, cyan is inserted between green and blue.
            if ((nIsoColors == 5) && (col == 5)) return System.Windows.Media.Color.FromRgb(255, 0, 0);
            if ((nIsoColors == 5) && (col == 4)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 5) && (col == 3)) return System.Windows.Media.Color.FromRgb(0, 255, 0);
            if ((nIsoColors == 5) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 5) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 255);
            
            // From six colors on, an orange (255,171,0) sits between red and yellow.
            if ((nIsoColors == 6) && (col == 6)) return System.Windows.Media.Color.FromRgb(255, 0, 0);
            if ((nIsoColors == 6) && (col == 5)) return System.Windows.Media.Color.FromRgb(255, 171, 0);
            if ((nIsoColors == 6) && (col == 4)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 6) && (col == 3)) return System.Windows.Media.Color.FromRgb(0, 255, 0);
            if ((nIsoColors == 6) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 6) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 255);

            // With seven colors, the green band splits into a yellow-green (128,255,0) and a
            // softer green (89,231,83) in place of pure green.
            if ((nIsoColors == 7) && (col == 7)) return System.Windows.Media.Color.FromRgb(255, 0, 0);
            if ((nIsoColors == 7) && (col == 6)) return System.Windows.Media.Color.FromRgb(255, 171, 0);
            if ((nIsoColors == 7) && (col == 5)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 7) && (col == 4)) return System.Windows.Media.Color.FromRgb(128, 255, 0);
            if ((nIsoColors == 7) && (col == 3)) return System.Windows.Media.Color.FromRgb(89, 231, 83);
            if ((nIsoColors == 7) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 7) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 255);

            // With eight colors, a mid blue (0,128,255) is added between cyan and blue.
            if ((nIsoColors == 8) && (col == 8)) return System.Windows.Media.Color.FromRgb(255, 0, 0);
            if ((nIsoColors == 8) && (col == 7)) return System.Windows.Media.Color.FromRgb(255, 171, 0);
            if ((nIsoColors == 8) && (col == 6)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 8) && (col == 5)) return System.Windows.Media.Color.FromRgb(128, 255, 0);
            if ((nIsoColors == 8) && (col == 4)) return System.Windows.Media.Color.FromRgb(89, 231, 83);
            if ((nIsoColors == 8) && (col == 3)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 8) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 128, 255);
            if ((nIsoColors == 8) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 255);

            // From nine colors on, the top label uses a darker red (232,0,0), and a red-orange
            // (255,64,0) is added below it.
            if ((nIsoColors == 9) && (col == 9)) return System.Windows.Media.Color.FromRgb(232, 0, 0);
            if ((nIsoColors == 9) && (col == 8)) return System.Windows.Media.Color.FromRgb(255, 64, 0);
            if ((nIsoColors == 9) && (col == 7)) return System.Windows.Media.Color.FromRgb(255, 171, 0);
            if ((nIsoColors == 9) && (col == 6)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 9) && (col == 5)) return System.Windows.Media.Color.FromRgb(128, 255, 0);
            if ((nIsoColors == 9) && (col == 4)) return System.Windows.Media.Color.FromRgb(89, 231, 83);
            if ((nIsoColors == 9) && (col == 3)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 9) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 128, 255);
            if ((nIsoColors == 9) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 255);
            
            // From ten colors on, label 1 uses a darker blue (0,0,200). The blue end is split into
            // (0,171,255) and (0,85,255).
            if ((nIsoColors == 10) && (col == 10)) return System.Windows.Media.Color.FromRgb(232, 0, 0);
            if ((nIsoColors == 10) && (col == 9)) return System.Windows.Media.Color.FromRgb(255, 64, 0);
            if ((nIsoColors == 10) && (col == 8)) return System.Windows.Media.Color.FromRgb(255, 171, 0);
            if ((nIsoColors == 10) && (col == 7)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 10) && (col == 6)) return System.Windows.Media.Color.FromRgb(128, 255, 0);
            if ((nIsoColors == 10) && (col == 5)) return System.Windows.Media.Color.FromRgb(89, 231, 83);
            if ((nIsoColors == 10) && (col == 4)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 10) && (col == 3)) return System.Windows.Media.Color.FromRgb(0, 171, 255);
            if ((nIsoColors == 10) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 85, 255);
            if ((nIsoColors == 10) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 200);
                        
            // With eleven colors, the orange range gets two steps, (255,128,0) and (255,192,0),
            // between red-orange and yellow.
            if ((nIsoColors == 11) && (col == 11)) return System.Windows.Media.Color.FromRgb(232, 0, 0);
            if ((nIsoColors == 11) && (col == 10)) return System.Windows.Media.Color.FromRgb(255, 64, 0);
            if ((nIsoColors == 11) && (col == 9)) return System.Windows.Media.Color.FromRgb(255, 128, 0);
            if ((nIsoColors == 11) && (col == 8)) return System.Windows.Media.Color.FromRgb(255, 192, 0);
            if ((nIsoColors == 11) && (col == 7)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 11) && (col == 6)) return System.Windows.Media.Color.FromRgb(128, 255, 0);
            if ((nIsoColors == 11) && (col == 5)) return System.Windows.Media.Color.FromRgb(89, 231, 83);
            if ((nIsoColors == 11) && (col == 4)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 11) && (col == 3)) return System.Windows.Media.Color.FromRgb(0, 171, 255);
            if ((nIsoColors == 11) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 85, 255);
            if ((nIsoColors == 11) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 200);
           
            // With twelve colors, the blue range uses evenly spaced green channels of 192, 128 and
            // 64 between cyan and the dark blue label 1.
            if ((nIsoColors == 12) && (col == 12)) return System.Windows.Media.Color.FromRgb(232, 0, 0);
            if ((nIsoColors == 12) && (col == 11)) return System.Windows.Media.Color.FromRgb(255, 64, 0);
            if ((nIsoColors == 12) && (col == 10)) return System.Windows.Media.Color.FromRgb(255, 128, 0);
            if ((nIsoColors == 12) && (col == 9)) return System.Windows.Media.Color.FromRgb(255, 192, 0);
            if ((nIsoColors == 12) && (col == 8)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 12) && (col == 7)) return System.Windows.Media.Color.FromRgb(128, 255, 0);
            if ((nIsoColors == 12) && (col == 6)) return System.Windows.Media.Color.FromRgb(89, 231, 83);
            if ((nIsoColors == 12) && (col == 5)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 12) && (col == 4)) return System.Windows.Media.Color.FromRgb(0, 192, 255);
            if ((nIsoColors == 12) && (col == 3)) return System.Windows.Media.Color.FromRgb(0, 128, 255);
            if ((nIsoColors == 12) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 64, 255);
            if ((nIsoColors == 12) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 200);
            
            // With thirteen colors, a yellow-green (210,250,0) is added between yellow and
            // (128,255,0).
            if ((nIsoColors == 13) && (col == 13)) return System.Windows.Media.Color.FromRgb(232, 0, 0);
            if ((nIsoColors == 13) && (col == 12)) return System.Windows.Media.Color.FromRgb(255, 64, 0);
            if ((nIsoColors == 13) && (col == 11)) return System.Windows.Media.Color.FromRgb(255, 128, 0);
            if ((nIsoColors == 13) && (col == 10)) return System.Windows.Media.Color.FromRgb(255, 192, 0);
            if ((nIsoColors == 13) && (col == 9)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 13) && (col == 8)) return System.Windows.Media.Color.FromRgb(210, 250, 0);
            if ((nIsoColors == 13) && (col == 7)) return System.Windows.Media.Color.FromRgb(128, 255, 00);
            if ((nIsoColors == 13) && (col == 6)) return System.Windows.Media.Color.FromRgb(89, 231, 83);
            if ((nIsoColors == 13) && (col == 5)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 13) && (col == 4)) return System.Windows.Media.Color.FromRgb(0, 192, 255);
            if ((nIsoColors == 13) && (col == 3)) return System.Windows.Media.Color.FromRgb(0, 128, 255);
            if ((nIsoColors == 13) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 64, 255);
            if ((nIsoColors == 13) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 200);
            
            // With fourteen colors, a blue-green (0,234,180) is added between the soft green and
            // cyan, which completes the largest palette.
            if ((nIsoColors == 14) && (col == 14)) return System.Windows.Media.Color.FromRgb(232, 0, 0);
            if ((nIsoColors == 14) && (col == 13)) return System.Windows.Media.Color.FromRgb(255, 64, 0);
            if ((nIsoColors == 14) && (col == 12)) return System.Windows.Media.Color.FromRgb(255, 128, 0);
            if ((nIsoColors == 14) && (col == 11)) return System.Windows.Media.Color.FromRgb(255, 192, 0);
            if ((nIsoColors == 14) && (col == 10)) return System.Windows.Media.Color.FromRgb(255, 255, 0);
            if ((nIsoColors == 14) && (col == 9)) return System.Windows.Media.Color.FromRgb(210, 250, 0);
            if ((nIsoColors == 14) && (col == 8)) return System.Windows.Media.Color.FromRgb(128, 255, 0);
            if ((nIsoColors == 14) && (col == 7)) return System.Windows.Media.Color.FromRgb(89, 231, 83);
            if ((nIsoColors == 14) && (col == 6)) return System.Windows.Media.Color.FromRgb(0, 234, 180);
            if ((nIsoColors == 14) && (col == 5)) return System.Windows.Media.Color.FromRgb(0, 255, 255);
            if ((nIsoColors == 14) && (col == 4)) return System.Windows.Media.Color.FromRgb(0, 192, 255);
            if ((nIsoColors == 14) && (col == 3)) return System.Windows.Media.Color.FromRgb(0, 128, 255);
            if ((nIsoColors == 14) && (col == 2)) return System.Windows.Media.Color.FromRgb(0, 64, 255);
            if ((nIsoColors == 14) && (col == 1)) return System.Windows.Media.Color.FromRgb(0, 0, 200);
            
            // This is reached when nIsoColors is outside 2 to 14, or when col is negative. It is
            // also reached for nIsoColors = 1 with col = 1, because that pair has no table row. In
            // every such case the label is drawn in the above-range brown.
            return System.Windows.Media.Colors.Brown;
        }

        /// <summary>
        /// Generates a color for a static color
        /// </summary>
        /// <param name="oneStressColor">Indicates if all a gray scale should be used for all static colors or the 
        /// predefined colors for each number of static colors. </param>
        /// <param name="nStaticColors">Indicates how many colors are to be used for static colors</param>
        /// <param name="numColor">The number of the color to generate. 0 means the tensile/positive and nStaticColors-1 means the compressive/negative.</param>
        /// <returns></returns>
        public static System.Windows.Media.Color GenerateStressColor(bool oneStressColor, int nStaticColors, int numColor)
        {
            // The array lists the palette from top to bottom. Index 0 holds the color of the
            // highest label, so entry i matches GenerateColor label nStaticColors - i for the same
            // count.
            System.Windows.Media.Color[] staticColor;
            // The arrays for 2 to 14 colors repeat GenerateColor's tables exactly, so both methods
            // color the same count identically.
            switch (nStaticColors)
            {
                case (2): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 255, 0, 0), 
                    System.Windows.Media.Color.FromRgb(0, 0, 255)}; break;
                case (3): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 255, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb(0, 0, 255)}; break;
                case (4): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 255, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb(0, 255, 0), 
                    System.Windows.Media.Color.FromRgb(0, 0, 255)}; break;
                case (5): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 255, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb(0, 255, 0), 
                    System.Windows.Media.Color.FromRgb(0, 255, 255), 
                    System.Windows.Media.Color.FromRgb(0, 0, 255)}; break;
                case (6): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 255, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 171, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb(0, 255, 0), 
                    System.Windows.Media.Color.FromRgb(0, 255, 255), 
                    System.Windows.Media.Color.FromRgb(0, 0, 255)}; break;
                case (7): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 255, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 171, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 128, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 89, 231, 83), 
                    System.Windows.Media.Color.FromRgb(0, 255, 255), 
                    System.Windows.Media.Color.FromRgb(0, 0, 255)}; break;
                case (8): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 255, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 171, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 128, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 89, 231, 83), 
                    System.Windows.Media.Color.FromRgb(0, 255, 255), 
                    System.Windows.Media.Color.FromRgb(0, 128, 255), 
                    System.Windows.Media.Color.FromRgb(0, 0, 255)}; break;
                case (9): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 232, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 64, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 171, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 128, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 89, 231, 83), 
                    System.Windows.Media.Color.FromRgb( 0, 255, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 128, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 0, 255)}; break;
                case (10): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 232, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 64, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 171, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 128, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 89, 231, 83), 
                    System.Windows.Media.Color.FromRgb( 0, 255, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 171, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 85, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 0, 200)}; break;
                case (11): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 232, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 64, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 128, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 192, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 128, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 89, 231, 83), 
                    System.Windows.Media.Color.FromRgb( 0, 255, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 171, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 85, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 0, 200)}; break;
                case (12): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 232, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 64, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 128, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 192, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 128, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 89, 231, 83), 
                    System.Windows.Media.Color.FromRgb( 0, 255, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 192, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 128, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 64, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 0, 200)}; break;
                case (13): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 232, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 64, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 128, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 192, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 210, 250, 0), 
                    System.Windows.Media.Color.FromRgb( 128, 255, 00), 
                    System.Windows.Media.Color.FromRgb( 89, 231, 83), 
                    System.Windows.Media.Color.FromRgb( 0, 255, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 192, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 128, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 64, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 0, 200)}; break;
                case (14): staticColor = new System.Windows.Media.Color[]{  
                    System.Windows.Media.Color.FromRgb( 232, 0, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 64, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 128, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 192, 0), 
                    System.Windows.Media.Color.FromRgb( 255, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 210, 250, 0), 
                    System.Windows.Media.Color.FromRgb( 128, 255, 0), 
                    System.Windows.Media.Color.FromRgb( 89, 231, 83), 
                    System.Windows.Media.Color.FromRgb( 0, 234, 180), 
                    System.Windows.Media.Color.FromRgb( 0, 255, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 192, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 128, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 64, 255), 
                    System.Windows.Media.Color.FromRgb( 0, 0, 200)}; break;
                // For any other count, every entry is black. A count of 0 gives an empty array. A
                // negative count fails when the array is created, before either branch runs.
                default: staticColor = new System.Windows.Media.Color[nStaticColors]; 
                    for (int i = 0; i < nStaticColors; ++i) staticColor[i] = Colors.Black;
                    break;
            }

            // The array is built before this test, but the gray branch below never reads it.
            if (oneStressColor)
            {
                // The step is 256 divided by the count, so the colors climb from black in equal
                // steps. With 4 colors the step is 64, and numColor 3 gives gray 192.
                double n = 256.0 / nStaticColors;
                // numColor 0 is always black, and all three channels are equal, which gives a
                // neutral gray.
                return System.Windows.Media.Color.FromRgb((byte)(numColor * n), (byte)(numColor * n), (byte)(numColor * n));
            }
            else
            {
                // The index is reversed, so numColor 0 takes the last entry, the bottom blue, and
                // numColor nStaticColors - 1 takes the first entry, the top red. With 3 colors,
                // numColor 0 reads index 2, which is blue. This equals GenerateColor label
                // numColor + 1 for the same count. A numColor outside 0 to nStaticColors - 1
                // throws IndexOutOfRangeException.
                return staticColor[(nStaticColors - 1) - numColor];
            }
        }

        /// <summary>
        /// Converts the given BitmapSource to 24 or 32 bits per pixel array.
        /// </summary>
        /// <param name="bitmapSource">The source image to be converted to an array.</param>
        /// <returns>The array that corresponds to the given bitmap source.</returns>
        public static byte[] ToArray(this System.Windows.Media.Imaging.BitmapSource bitmapSource)
        {
            // The row length in bytes is width times whole bytes per pixel, with no padding. A
            // 24-bit image 100 pixels wide gives 300. The integer division is exact only for
            // whole-byte formats such as 24 or 32 bits per pixel.
            int stride = bitmapSource.PixelWidth * (bitmapSource.Format.BitsPerPixel / 8);
            // This buffer receives rows in the source's top-down order; the output array has the
            // same size.
            byte[] invertedPixels = new byte[bitmapSource.PixelHeight * stride];
            byte[] pixels = new byte[invertedPixels.Length];
            // The offset 0 makes CopyPixels copy the whole image into the buffer using the packed
            // stride computed above.
            bitmapSource.CopyPixels(invertedPixels, stride, 0);

            // Each output byte is pulled from the mirrored row, so the result holds the rows
            // bottom-up. Bytes within a row keep their order, so the channel layout is unchanged.
            for (int i = 0; i < invertedPixels.Length; ++i)
            {
                // The expression i / stride is the output row and i % stride is the byte within
                // it, and the source row is PixelHeight - 1 minus that row. With height 3 and
                // stride 300, i = 5 reads byte 605 from the last row, and i = 305 reads byte 305
                // because the middle row maps to itself.
                pixels[i] = invertedPixels[(bitmapSource.PixelHeight - i / stride - 1) * stride + i % stride];
            }

            // The result has the source's pixel format and channel order, with the last image row
            // first.
            return pixels;
        }
    }
}
