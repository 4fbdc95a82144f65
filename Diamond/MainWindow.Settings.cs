/*
 * Moves display preferences between the window and the application's stored Settings, builds
 * per-section-type color lists, moves fiber results out of a temperature scenario, and redraws
 * node and beam visuals across views. LoadSettings rereads the store into the window's properties.
 * It builds each 256-entry color list either from stored packed RGB integers or by random draws
 * from Constants.DiamondColors, then calls SaveSettings so a freshly drawn palette is stored.
 * ApplySettings pushes the background color and recent-file menu entries to the UI, and all three
 * of these methods do nothing while formActive is false. UpdateNodes and UpdateBeams walk the
 * 1-based views with SetView and SaveView, or touch only the current view while IsLocked is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Diamond.Common;
using Diamond.Library;
using Diamond.Properties;
using Color = System.Windows.Media.Color;
using SystemFonts = System.Drawing.SystemFonts;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region Functions and subs

        /// <summary>
        /// Switches the window from a temperature scenario to StressesStrainsOrModulusInFibers,
        /// keeping the stress, strain and modulus fiber values for one section type from each
        /// passed step. It returns without change unless the current scenario is Temperature or
        /// OldTemperat. Each step becomes one StepValuesInFibers carrying its Time, so the output
        /// has one entry per input step in the same order, even for a step with no values for the
        /// section.
        /// </summary>
        public void PassStressesToTemperatureFile(List<StepDisp> StepsDispToPass, int secType)
        {
            if (TypeScenario != Scenario.Temperature && TypeScenario != Scenario.OldTemperat)
                return;
            // Temperature data of the scenario being left is dropped before the scenario type
            // changes, so none of it survives into the fiber view.
            StepsDisp.Clear();
            SecsTemp.Clear();
            StepsTempOld.Clear();
            StepsTemp.Clear();
            StepsValuesInFibers.Clear();
            TypeScenario = Scenario.StressesStrainsOrModulusInFibers;
            // sectionType is stored before the loop because the three lookups below key on the
            // field, not on the parameter.
            sectionType = secType;
            // The Have flags start false and become true when at least one step has an entry for
            // the section. For example, three steps with strains only in the second leave
            // HaveStrainsInBeam true, with StrainsInBeamElems unset on the other two steps.
            HaveStressesInBeam = false;
            HaveStrainsInBeam = false;
            HaveModulusInBeam = false;
            HaveSSDinShells = false;
            StepsValuesInFibers = new List<StepValuesInFibers>();
            foreach (var s in StepsDispToPass)
            {
                var sea = new StepValuesInFibers
                {
                    Time = s.Time
                };
                // A missing key leaves tmpVal at its default, so the null check below skips both
                // the flag and the assignment; a key stored with a null value is handled the same
                // way.
                s.stressesInBeamSections.ValuesInBeamsPerSection.TryGetValue(sectionType,
                    out FiberValuesInBeamElements tmpVal);
                if (tmpVal != null)
                {
                    HaveStressesInBeam = true;
                    sea.StressesInBeamElems = tmpVal;
                }
                s.strainsInBeamSections.ValuesInBeamsPerSection.TryGetValue(sectionType,
                    out FiberValuesInBeamElements tmpValStrain);
                if (tmpValStrain != null)
                {
                    HaveStrainsInBeam = true;
                    sea.StrainsInBeamElems = tmpValStrain;
                }
                s.modulusInBeamSections.ValuesInBeamsPerSection.TryGetValue(sectionType,
                    out FiberValuesInBeamElements tmpValModulus);
                if (tmpValModulus != null)
                {
                    HaveModulusInBeam = true;
                    sea.ModulusInBeamElems = tmpValModulus;
                }
                StepsValuesInFibers.Add(sea);
            }
            // InitForm is called only after StepsValuesInFibers and the Have flags are complete,
            // since the form is rebuilt for the new scenario from this state.
            InitForm();
        }

        /// <summary>
        /// Pushes loaded preferences to the UI in order: the background brush, the ten recent-file
        /// menu slots, then a full redraw once the window is loaded.
        /// </summary>
        public void ApplySettings()
        {
            if (!formActive) return;
            // A transparent background is replaced with white before the brush is built, and the
            // property itself changes, so a later SaveSettings stores white.
            if (BackgroundColor == Colors.Transparent)
                BackgroundColor = Colors.White;
            DiamondBorder.Background = new SolidColorBrush(BackgroundColor);
            // Slot File n is filled when LastFiles has more than n entries, and entries past the
            // tenth have no slot. Slots are only made visible here, so a slot past the end of
            // LastFiles keeps whatever visibility it already had. Each header is the path
            // shortened by Helper.ShortenPath with a width of 300 and the system menu font.
            if (LastFiles.Count > 0)
            {
                File0.Header = Helper.ShortenPath(LastFiles[0], 300, SystemFonts.MenuFont);
                File0.Visibility = Visibility.Visible;
            }
            if (LastFiles.Count > 1)
            {
                File1.Header = Helper.ShortenPath(LastFiles[1], 300, SystemFonts.MenuFont);
                File1.Visibility = Visibility.Visible;
            }
            if (LastFiles.Count > 2)
            {
                File2.Header = Helper.ShortenPath(LastFiles[2], 300, SystemFonts.MenuFont);
                File2.Visibility = Visibility.Visible;
            }
            if (LastFiles.Count > 3)
            {
                File3.Header = Helper.ShortenPath(LastFiles[3], 300, SystemFonts.MenuFont);
                File3.Visibility = Visibility.Visible;
            }
            if (LastFiles.Count > 4)
            {
                File4.Header = Helper.ShortenPath(LastFiles[4], 300, SystemFonts.MenuFont);
                File4.Visibility = Visibility.Visible;
            }
            if (LastFiles.Count > 5)
            {
                File5.Header = Helper.ShortenPath(LastFiles[5], 300, SystemFonts.MenuFont);
                File5.Visibility = Visibility.Visible;
            }
            if (LastFiles.Count > 6)
            {
                File6.Header = Helper.ShortenPath(LastFiles[6], 300, SystemFonts.MenuFont);
                File6.Visibility = Visibility.Visible;
            }
            if (LastFiles.Count > 7)
            {
                File7.Header = Helper.ShortenPath(LastFiles[7], 300, SystemFonts.MenuFont);
                File7.Visibility = Visibility.Visible;
            }
            if (LastFiles.Count > 8)
            {
                File8.Header = Helper.ShortenPath(LastFiles[8], 300, SystemFonts.MenuFont);
                File8.Visibility = Visibility.Visible;
            }
            if (LastFiles.Count > 9)
            {
                File9.Header = Helper.ShortenPath(LastFiles[9], 300, SystemFonts.MenuFont);
                File9.Visibility = Visibility.Visible;
            }
            // Before the window is loaded, only properties and menu headers are set; UpdateAll
            // runs once views exist.
            if (IsWindowLoaded)
                UpdateAll();
        }

        /// <summary>
        /// Copies the window's display properties into Settings.Default and persists them with
        /// Save. The six color lists are stored as StringCollections of decimal packed RGB
        /// integers, the form LoadSettings parses back.
        /// </summary>
        public void SaveSettings()
        {
            if (!formActive) return;
            Settings.Default.FPS = Fps;
            Settings.Default.trussLineThick = TrussLineThick;
            Settings.Default.trussLineOpacity = TrussLineOpacity;
            Settings.Default.beamLineThick = BeamLineThick;
            Settings.Default.beamLineOpacity = BeamLineOpacity;
            Settings.Default.springLineThick = SpringLineThick;
            Settings.Default.springLineOpacity = SpringLineOpacity;
            Settings.Default.frontiersLineThick = FrontiersLineThick;
            Settings.Default.frontiersLineOpacity = FrontiersLineOpacity;
            Settings.Default.contourLineThick = ContourLineThick;
            Settings.Default.contourLineOpacity = ContourLineOpacity;
            Settings.Default.meshLineThick = MeshLineThick;
            Settings.Default.meshLineOpacity = MeshLineOpacity;
            Settings.Default.voidsLineThick = VoidsLineThick;
            Settings.Default.voidsLineOpacity = VoidsLineOpacity;
            Settings.Default.localAxesLineThick = LocalAxesLineThick;
            Settings.Default.localAxesLineOpacity = LocalAxesLineOpacity;
            Settings.Default.SectionLineThick = SectionLineThick;
            Settings.Default.SectionLineOpacity = SectionLineOpacity;
            Settings.Default.SSectionLineThick = SSectionLineThick;
            Settings.Default.SSectionLineOpacity = SSectionLineOpacity;
            Settings.Default.labelsMargin = LabelsOffset;
            Settings.Default.backgroundColor = BackgroundColor;
            Settings.Default.plotFont = PlotFont;
            Settings.Default.legendFont = LegendFont;
            Settings.Default.lastFiles = LastFiles;
            var ssc = new StringCollection();
            ssc = new StringCollection();
            // Each list is read at indices 0 to 255, so each one must hold at least 256 colors by
            // this point or the indexer throws.
            var nbc = 256;
            for (var i = 0; i < nbc; i++)
                ssc.Add(((ColorFrontiers[i].R << 16) | (ColorFrontiers[i].G << 8) | ColorFrontiers[i].B).ToString());
            Settings.Default.colorFrontiers = ssc;
            ssc = new StringCollection();
            for (var i = 0; i < nbc; i++)
                ssc.Add(((ColorBeam[i].R << 16) | (ColorBeam[i].G << 8) | ColorBeam[i].B).ToString());
            Settings.Default.colorBeam = ssc;
            ssc = new StringCollection();
            for (var i = 0; i < nbc; i++)
                ssc.Add(((ColorSolid[i].R << 16) | (ColorSolid[i].G << 8) | ColorSolid[i].B).ToString());
            Settings.Default.colorSolid = ssc;
            ssc = new StringCollection();
            for (var i = 0; i < nbc; i++)
                ssc.Add(((ColorTruss[i].R << 16) | (ColorTruss[i].G << 8) | ColorTruss[i].B).ToString());
            Settings.Default.colorTruss = ssc;
            ssc = new StringCollection();
            for (var i = 0; i < nbc; i++)
                ssc.Add(((ColorShell[i].R << 16) | (ColorShell[i].G << 8) | ColorShell[i].B).ToString());
            Settings.Default.colorShell = ssc;
            ssc = new StringCollection();
            for (var i = 0; i < nbc; i++)
                ssc.Add(((ColorRelax[i].R << 16) | (ColorRelax[i].G << 8) | ColorRelax[i].B).ToString());
            Settings.Default.colorRelax = ssc;
            Settings.Default.colorContour = ColorContour;
            Settings.Default.colorMesh = ColorMesh;
            Settings.Default.colorVoid = ColorVoid;
            Settings.Default.colorLocalAxes = ColorLocalAxes;
            Settings.Default.colorSection = ColorSection;
            Settings.Default.colorSSection = ColorSSection;
            Settings.Default.springElemColor = SpringElemColor;
            Settings.Default.positiveAxialStiffnessColor = PositiveAxialStiffnessColor;
            Settings.Default.negativeAxialStiffnessColor = NegativeAxialStiffnessColor;
            Settings.Default.positiveBendingStiffnessColor = PositiveBendingStiffnessColor;
            Settings.Default.negativeBendingStiffnessColor = NegativeBendingStiffnessColor;
            Settings.Default.positiveBendingStiffnessYColor = PositiveBendingStiffnessYColor;
            Settings.Default.negativeBendingStiffnessYColor = NegativeBendingStiffnessYColor;
            Settings.Default.positiveBendingStiffnessZColor = PositiveBendingStiffnessZColor;
            Settings.Default.negativeBendingStiffnessZColor = NegativeBendingStiffnessZColor;
            Settings.Default.positiveAxialForceColor = PositiveAxialForceColor;
            Settings.Default.negativeAxialForceColor = NegativeAxialForceColor;
            Settings.Default.bendingMomentMyColor = BendingMomentMyColor;
            Settings.Default.bendingMomentMzColor = BendingMomentMzColor;
            Settings.Default.bendingMomentMwColor = BendingMomentMwColor;
            Settings.Default.shearForceVyColor = ShearForceVyColor;
            Settings.Default.shearForceVzColor = ShearForceVzColor;
            Settings.Default.pointLoadColor = PointLoadColor;
            Settings.Default.pointMLoadColor = PointMLoadColor;
            Settings.Default.distributedLoadColor = DistributedLoadColor;
            Settings.Default.positiveMembraneForceColor = PositiveMembraneForceColor;
            Settings.Default.negativeMembraneForceColor = NegativeMembraneForceColor;
            Settings.Default.positiveBendingForceColor = PositiveBendingForceColor;
            Settings.Default.negativeBendingForceColor = NegativeBendingForceColor;
            Settings.Default.nbThreads = NbThreads;
            Settings.Default.useAA = UseAa;
            Settings.Default.doClipBounds = DoClipBounds;
            // Save writes the values to storage; the assignments above only change the in-memory
            // settings.
            Settings.Default.Save();
        }

        /// <summary>
        /// Returns ncols colors taken from Constants.DiamondColors. It gives an empty list for zero
        /// or fewer, the first ncols palette entries when the palette is large enough, and
        /// otherwise ncols colors spread evenly along the palette, blending linearly between
        /// neighbours.
        /// </summary>
        public List<Color> GenerateColorsFromPalette(int ncols)
        {
            if (ncols <= 0)
                return new List<Color>();

            // No blending is needed here: the result is the leading slice of the palette in its
            // original order.
            if (ncols <= Constants.DiamondColors.Count)
            {
                return Constants.DiamondColors.Take(ncols).ToList();
            }

            // Create a color palette by interpolating the original colors
            var colors = new List<Color>(ncols);
            var originalCount = Constants.DiamondColors.Count;
            
            // This loop is reached only with ncols greater than the palette count, so ncols - 1 is
            // positive. The first color maps to position 0 and the last to originalCount - 1, so
            // both palette ends appear exactly. With a 4-color palette and ncols = 7, i = 3 gives
            // 3/6 * 3 = 1.5, blending entries 1 and 2 half and half.
            for (int i = 0; i < ncols; i++)
            {
                // Map the current index to a position in the original palette (0 to originalCount-1)
                float position = (float)i / (ncols - 1) * (originalCount - 1);
                
                // Find the two colors to interpolate between
                int lowerIndex = (int)Math.Floor(position);
                // Clamping keeps the last index in range. With the same numbers, i = 6 gives
                // position 3.0, lowerIndex 3, upperIndex min(4, 3) = 3 and fraction 0, so the last
                // palette color is returned unchanged.
                int upperIndex = Math.Min(lowerIndex + 1, originalCount - 1);
                
                // Get the fractional part for interpolation
                float fraction = position - lowerIndex;
                
                // Interpolate between the two colors
                Color lowerColor = Constants.DiamondColors[lowerIndex];
                Color upperColor = Constants.DiamondColors[upperIndex];
                
                Color interpolatedColor = InterpolateColor(lowerColor, upperColor, fraction);
                colors.Add(interpolatedColor);
            }
            
            return colors;
        }
        
        /// <summary>
        /// Blends each channel, alpha included, from color1 at fraction 0 to color2 at fraction 1,
        /// and the byte cast truncates: R going from 100 to 201 at fraction 0.5 gives 150.5, stored
        /// as 150. Fractions from GenerateColorsFromPalette lie in [0, 1), which keeps each channel
        /// between its two end values.
        /// </summary>
        private Color InterpolateColor(Color color1, Color color2, float fraction)
        {
            byte r = (byte)(color1.R + (color2.R - color1.R) * fraction);
            byte g = (byte)(color1.G + (color2.G - color1.G) * fraction);
            byte b = (byte)(color1.B + (color2.B - color1.B) * fraction);
            byte a = (byte)(color1.A + (color2.A - color1.A) * fraction);
            
            return Color.FromArgb(a, r, g, b);
        }

        public void DynLoadColors()
        {
            // The flag is cleared first, whether or not any list is regenerated below.
            colorsToBeChanged = false;
            
            // Generate color lists based on the number of beam, shell and truss section types
            if (NbBeamSectionType > 0)
            {
                // A list is rebuilt only for a positive section-type count. With zero types, the
                // previous ColorBeamProps, ColorShellProps or ColorTrussProps is left as it was.
                ColorBeamProps = GenerateColorsFromPalette(NbBeamSectionType);
            }
            
            if (NbShellSectionType > 0)
            {
                ColorShellProps = GenerateColorsFromPalette(NbShellSectionType);
            }
            
            if (NbTrussSectionType > 0)
            {
                ColorTrussProps = GenerateColorsFromPalette(NbTrussSectionType);
            }
        }

        /// <summary>
        /// Rereads Settings.Default into the window's properties and rebuilds the six 256-entry
        /// color lists. It then calls SaveSettings, so the result, including any freshly drawn
        /// colors, is written back.
        /// </summary>
        public void LoadSettings()
        {
            if (!formActive) return;
            // One Random instance serves all six lists; cdc is a working copy of the palette, and
            // drawn colors are removed from it.
            var rnd = new Random();
            var cdc = new List<Color>(Constants.DiamondColors);
            // Reload discards in-memory setting values and rereads them from storage, so values
            // assigned but not yet saved are lost.
            Settings.Default.Reload();
            Fps = Settings.Default.FPS;
            TrussLineThick = Settings.Default.trussLineThick;
            TrussLineOpacity = Settings.Default.trussLineOpacity;
            BeamLineThick = Settings.Default.beamLineThick;
            BeamLineOpacity = Settings.Default.beamLineOpacity;
            SpringLineThick = Settings.Default.springLineThick;
            SpringLineOpacity = Settings.Default.springLineOpacity;
            FrontiersLineThick = Settings.Default.frontiersLineThick;
            FrontiersLineOpacity = Settings.Default.frontiersLineOpacity;
            ContourLineThick = Settings.Default.contourLineThick;
            ContourLineOpacity = Settings.Default.contourLineOpacity;
            MeshLineThick = Settings.Default.meshLineThick;
            MeshLineOpacity = Settings.Default.meshLineOpacity;
            VoidsLineThick = Settings.Default.voidsLineThick;
            VoidsLineOpacity = Settings.Default.voidsLineOpacity;
            LocalAxesLineThick = Settings.Default.localAxesLineThick;
            LocalAxesLineOpacity = Settings.Default.localAxesLineOpacity;
            SectionLineThick = Settings.Default.SectionLineThick;
            SectionLineOpacity = Settings.Default.SectionLineOpacity;
            SSectionLineThick = Settings.Default.SSectionLineThick;
            SSectionLineOpacity = Settings.Default.SSectionLineOpacity;
            LabelsOffset = Settings.Default.labelsMargin;
            BackgroundColor = Settings.Default.backgroundColor;
            LastFiles = Settings.Default.lastFiles;
            // A null stored font falls back to Verdana at size 12.
            PlotFont = Settings.Default.plotFont ?? new Font("Verdana", 12);
            LegendFont = Settings.Default.legendFont ?? new Font("Verdana", 12);
            var nbc = 256;
            ColorFrontiers = new List<Color>(nbc);
            // A stored list with any count other than 256, including an empty one, is ignored and
            // the list is drawn at random instead.
            if (Settings.Default.colorFrontiers.Count != nbc)
            {
                for (var i = 0; i < nbc; i++)
                {
                    // Draws an index into the shrinking copy, retrying while it is 0, 26 or 42.
                    // Because each drawn entry is removed, no palette entry is used twice within
                    // one list. The excluded positions refer to the current copy, so the colors
                    // they hold shift as entries are removed.
                    int randomIndexInColors;
                    do
                        randomIndexInColors = rnd.Next(cdc.Count);
                    while (randomIndexInColors == 0 || randomIndexInColors == 26 ||
                           randomIndexInColors == 42);
                    ColorFrontiers.Add(cdc[randomIndexInColors]);
                    cdc.RemoveAt(randomIndexInColors);
                }
            }
            else
            {
                for (var i = 0; i < nbc; i++)
                {
                    // Int32.Parse throws FormatException on a non-numeric entry. The value is
                    // unpacked the opposite way to SaveSettings: 16744448 >> 16 = 255, (16744448
                    // >> 8) & 0xFF = 128 and 16744448 & 0xFF = 0, and FromRgb sets alpha to 255.
                    var value = Int32.Parse(Settings.Default.colorFrontiers[i]);
                    ColorFrontiers.Add(Color.FromRgb((byte) (value >> 16), (byte) ((value >> 8) & 0xFF),
                        (byte) (value & 0xFF)));
                }
            }
            // ColorBeam, ColorSolid, ColorTruss, ColorShell and ColorRelax repeat the
            // draw-or-parse steps used for ColorFrontiers. Before each list the copy is refilled
            // from the full palette, so each list draws independently of the lists drawn before
            // it.
            ColorBeam = new List<Color>(nbc);
            cdc = new List<Color>(Constants.DiamondColors);
            if (Settings.Default.colorBeam.Count != nbc)
            {
                for (var i = 0; i < nbc; i++)
                {
                    int randomIndexInColors;
                    do
                        randomIndexInColors =
                            rnd.Next(cdc.Count);
                    while (randomIndexInColors == 0 || randomIndexInColors == 26 ||
                           randomIndexInColors == 42);
                    ColorBeam.Add(cdc[randomIndexInColors]);
                    cdc.RemoveAt(randomIndexInColors);
                }
            }
            else
            {
                for (var i = 0; i < nbc; i++)
                {
                    var value = Int32.Parse(Settings.Default.colorBeam[i]);
                    ColorBeam.Add(Color.FromRgb((byte) (value >> 16), (byte) ((value >> 8) & 0xFF),
                        (byte) (value & 0xFF)));
                }
            }
            ColorSolid = new List<Color>(nbc);
            cdc = new List<Color>(Constants.DiamondColors);
            if (Settings.Default.colorSolid.Count != nbc)
            {
                for (var i = 0; i < nbc; i++)
                {
                    int randomIndexInColors;
                    do
                        randomIndexInColors =
                            rnd.Next(cdc.Count);
                    while (randomIndexInColors == 0 || randomIndexInColors == 26 ||
                           randomIndexInColors == 42);
                    ColorSolid.Add(cdc[randomIndexInColors]);
                    cdc.RemoveAt(randomIndexInColors);
                }
            }
            else
            {
                for (var i = 0; i < nbc; i++)
                {
                    var value = Int32.Parse(Settings.Default.colorSolid[i]);
                    ColorSolid.Add(Color.FromRgb((byte) (value >> 16), (byte) ((value >> 8) & 0xFF),
                        (byte) (value & 0xFF)));
                }
            }
            ColorTruss = new List<Color>(nbc);
            cdc = new List<Color>(Constants.DiamondColors);
            if (Settings.Default.colorTruss.Count != nbc)
            {
                for (var i = 0; i < nbc; i++)
                {
                    int randomIndexInColors;
                    do
                        randomIndexInColors =
                            rnd.Next(cdc.Count);
                    while (randomIndexInColors == 0 || randomIndexInColors == 26 ||
                           randomIndexInColors == 42);
                    ColorTruss.Add(cdc[randomIndexInColors]);
                    cdc.RemoveAt(randomIndexInColors);
                }
            }
            else
            {
                for (var i = 0; i < nbc; i++)
                {
                    var value = Int32.Parse(Settings.Default.colorTruss[i]);
                    ColorTruss.Add(Color.FromRgb((byte) (value >> 16), (byte) ((value >> 8) & 0xFF),
                        (byte) (value & 0xFF)));
                }
            }
            ColorShell = new List<Color>(nbc);
            cdc = new List<Color>(Constants.DiamondColors);
            if (Settings.Default.colorShell.Count != nbc)
            {
                for (var i = 0; i < nbc; i++)
                {
                    int randomIndexInColors;
                    do
                        randomIndexInColors =
                            rnd.Next(cdc.Count);
                    while (randomIndexInColors == 0 || randomIndexInColors == 26 ||
                           randomIndexInColors == 42);
                    ColorShell.Add(cdc[randomIndexInColors]);
                    cdc.RemoveAt(randomIndexInColors);
                }
            }
            else
            {
                for (var i = 0; i < nbc; i++)
                {
                    var value = Int32.Parse(Settings.Default.colorShell[i]);
                    ColorShell.Add(Color.FromRgb((byte) (value >> 16), (byte) ((value >> 8) & 0xFF),
                        (byte) (value & 0xFF)));
                }
            }
            ColorRelax = new List<Color>(nbc);
            cdc = new List<Color>(Constants.DiamondColors);
            if (Settings.Default.colorRelax.Count != nbc)
            {
                for (var i = 0; i < nbc; i++)
                {
                    int randomIndexInColors;
                    do
                        randomIndexInColors =
                            rnd.Next(cdc.Count);
                    while (randomIndexInColors == 0 || randomIndexInColors == 26 ||
                           randomIndexInColors == 42);
                    ColorRelax.Add(cdc[randomIndexInColors]);
                    cdc.RemoveAt(randomIndexInColors);
                }
            }
            else
            {
                for (var i = 0; i < nbc; i++)
                {
                    var value = Int32.Parse(Settings.Default.colorRelax[i]);
                    ColorRelax.Add(Color.FromRgb((byte) (value >> 16), (byte) ((value >> 8) & 0xFF),
                        (byte) (value & 0xFF)));
                }
            }
            ColorContour = Settings.Default.colorContour;
            ColorMesh = Settings.Default.colorMesh;
            ColorVoid = Settings.Default.colorVoid;
            ColorLocalAxes = Settings.Default.colorLocalAxes;
            ColorSection = Settings.Default.colorSection;
            ColorSSection = Settings.Default.colorSSection;
            SpringElemColor = Settings.Default.springElemColor;
            PositiveAxialStiffnessColor = Settings.Default.positiveAxialStiffnessColor;
            NegativeAxialStiffnessColor = Settings.Default.negativeAxialStiffnessColor;
            PositiveBendingStiffnessColor = Settings.Default.positiveBendingStiffnessColor;
            NegativeBendingStiffnessColor = Settings.Default.negativeBendingStiffnessColor;
            PositiveBendingStiffnessYColor = Settings.Default.positiveBendingStiffnessYColor;
            NegativeBendingStiffnessYColor = Settings.Default.negativeBendingStiffnessYColor;
            PositiveBendingStiffnessZColor = Settings.Default.positiveBendingStiffnessZColor;
            NegativeBendingStiffnessZColor = Settings.Default.negativeBendingStiffnessZColor;
            PositiveAxialForceColor = Settings.Default.positiveAxialForceColor;
            NegativeAxialForceColor = Settings.Default.negativeAxialForceColor;
            BendingMomentMyColor = Settings.Default.bendingMomentMyColor;
            BendingMomentMzColor = Settings.Default.bendingMomentMzColor;
            BendingMomentMwColor = Settings.Default.bendingMomentMwColor;
            ShearForceVyColor = Settings.Default.shearForceVyColor;
            ShearForceVzColor = Settings.Default.shearForceVzColor;
            PointLoadColor = Settings.Default.pointLoadColor;
            PointMLoadColor = Settings.Default.pointMLoadColor;
            DistributedLoadColor = Settings.Default.distributedLoadColor;
            PositiveMembraneForceColor = Settings.Default.positiveMembraneForceColor;
            NegativeMembraneForceColor = Settings.Default.negativeMembraneForceColor;
            PositiveBendingForceColor = Settings.Default.positiveBendingForceColor;
            NegativeBendingForceColor = Settings.Default.negativeBendingForceColor;
            NbThreads = Settings.Default.nbThreads;
            UseAa = Settings.Default.useAA;
            DoClipBounds = Settings.Default.doClipBounds;
            // Saving at the end stores a randomly drawn palette, so the next LoadSettings finds
            // 256 entries and parses them instead of drawing again.
            SaveSettings();
        }

        #endregion

        #region Plot nodes

        /// <summary>
        /// Regenerates node visuals, and does nothing until the form is active and the window
        /// loaded. When IsLocked is false, each view in turn becomes current with SetView, is
        /// redrawn and is written back with SaveView, and then the previously selected view is
        /// restored. When locked, only the current view is redrawn and saved.
        /// </summary>
        private void UpdateNodes()
        {
            if (!formActive || !IsWindowLoaded)
                return;
            if (!IsLocked)
            {
                var tnv = TotNbViews;
                for (var i = 0; i < tnv; i++)
                {
                    // Views are numbered from 1, so loop index i addresses view i + 1.
                    SetView(i + 1);
                    SgUpdateNodes();
                    SaveView(i + 1);
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateNodes();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds nodes in curView only. It removes the node legend entry and node visuals from
        /// the viewport, then adds them back according to Nodes, NbNodes, DrawInit, DrawDisp and
        /// the scenario.
        /// </summary>
        private void SgUpdateNodes()
        {
            // A viewport with zero width or height, such as one not yet laid out, is left
            // untouched.
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0)
                return;
            // The window is disabled while visuals are rebuilt. The wait manager exists only when
            // ShowWait is set, so w is null otherwise and the null-conditional calls skip it.
            var w = ShowWait ? new WaitManager() : null;
            IsEnabled = false;
            if (LegendModelItemsPlotted.Children.Contains(_legendNodesPlot))
                LegendModelItemsPlotted.Children.Remove(_legendNodesPlot);
            if (curView.Vp.Children.Contains(curView.VisualNodesPoint))
                curView.Vp.Children.Remove(curView.VisualNodesPoint);
            if (curView.Vp.Children.Contains(curView.VisualNodesPointDisplacements))
                curView.Vp.Children.Remove(curView.VisualNodesPointDisplacements);
            // Children are cleared after the visuals leave the viewport, and the null-conditional
            // covers views where these visuals have not been created yet.
            curView.VisualNodesPoint?.Children.Clear();
            curView.VisualNodesPointDisplacements?.Children.Clear();
            // The node line and shear centre exist only for 2D temperature scenarios, so they are
            // removed here and regenerated below under the same condition.
            if (NDim == 2 && (TypeScenario == Scenario.Temperature || TypeScenario == Scenario.OldTemperat))
            {
                if (curView.Vp.Children.Contains(curView.VisualNodeline))
                    curView.Vp.Children.Remove(curView.VisualNodeline);
                if (curView.Vp.Children.Contains(curView.VisualShearCentre))
                    curView.Vp.Children.Remove(curView.VisualShearCentre);
            }
            // With Nodes off, the method ends with the legend entry and all node visuals removed.
            // With Nodes on, the legend entry is restored even when NbNodes is zero and nothing is
            // drawn.
            if (Nodes)
            {
                if (!LegendModelItemsPlotted.Children.Contains(_legendNodesPlot))
                    LegendModelItemsPlotted.Children.Add(_legendNodesPlot);
                if (NbNodes > 0)
                {
                    if (ShowWait)
                        w?.ShowMessage("Generating Visual for Nodes");

                    if (DrawInit)
                    {
                        curView.VisualNodesPoint = GenNodes(false);
                        curView.Vp.Children.Add(curView.VisualNodesPoint);
                    }
                    // Displacement nodes are drawn only for a model with results when DrawDisp is
                    // set. GenNodes(true) builds VisualNodesPointDisplacements, while
                    // GenNodes(false) above builds VisualNodesPoint.
                    if (modelWithResults && DrawDisp)
                    {
                        curView.VisualNodesPointDisplacements = GenNodes(true);
                        curView.Vp.Children.Add(curView.VisualNodesPointDisplacements);
                    }
                    if (NDim == 2 && (TypeScenario == Scenario.Temperature || TypeScenario == Scenario.OldTemperat))
                    {
                        // GenNdLineShCentre writes both visuals straight into curView's fields
                        // through out parameters, and they are then added to the viewport.
                        GenNdLineShCentre(out curView.VisualNodeline, out curView.VisualShearCentre);
                        curView.Vp.Children.Add(curView.VisualNodeline);
                        curView.Vp.Children.Add(curView.VisualShearCentre);
                    }
                }
            }
            // ApplyFontToLegend runs after the legend children change, so a restored node entry
            // also gets the legend font.
            ApplyFontToLegend();
            if (ShowWait)
                w?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region Plot beams

        /// <summary>
        /// Walks the views the same way as UpdateNodes, but for beams. SgUpdateBeams receives a
        /// 0-based index: i for view i + 1 in the loop, and curViewIdx - 1 when locked.
        /// </summary>
        private void UpdateBeams()
        {
            if (!formActive || !IsWindowLoaded)
                return;
            if (!IsLocked)
            {
                var tnv = TotNbViews;
                for (var i = 0; i < tnv; i++)
                {
                    SetView(i + 1);
                    SgUpdateBeams(i);
                    SaveView(i + 1);
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateBeams(curViewIdx - 1);
                SaveView(curViewIdx);
            }
        }

        #endregion
    }
}
