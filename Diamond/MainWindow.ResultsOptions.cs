/*
 * Each Apply button on the results option panels redraws the matching result view, and each Save
 * button writes that panel's colour settings to a small text file. Every Apply handler does
 * nothing while formActive is false. The stress and NGSSD handlers first reset their option
 * panel's limits from the selected time step in Times and the current type, then redraw. The Save
 * handlers share one text format, one value per line: the user checkbox, colour count, user
 * maximum, user minimum and plot type index. The displacement file adds a sixth line. Each Save
 * handler skips writing when its colour count is empty and silently discards any exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;
using System.Windows.Xps.Packaging;
using OxyPlot.Wpf;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using System.Windows.Media.Media3D;
using Diamond.Library;

namespace Diamond
{
    public partial class MainWindow : Window
    {

        #region ResultsOptions

        #region Temperature


        /// <summary>
        /// Temperatures are redrawn with UpdateTemperature and then UpdateTempValues. The extra
        /// UpdateBSAllTemperatures pass runs only when codeVersion is "ZENVOLIN" and HasElemTemp is
        /// true.
        /// </summary>
        private void applyThermalOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            UpdateTemperature();
            UpdateTempValues();
            if(codeVersion=="ZENVOLIN" && HasElemTemp==true)
            {
                UpdateBSAllTemperatures();
            }
        }
        #endregion

        #region Warping

        private void applyWarpOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            UpdateWarping();
        }

        #endregion

        #region Stress

        private void applyStressOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            // The min/max limits are recomputed from the Times index and TypeStress before
            // UpdateStresses runs, so the redraw sees limits that match the step chosen now.
            StressOptions.setMinMaxFromStepAndStressType(Times.SelectedIndex, TypeStress);
            UpdateStresses();
        }

        private void applyNGSSDOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            // This is the same sequence as the stress handler, using NGSSDOptions and TypeNGSSD
            // before UpdateNGSSD.
            NGSSDOptions.setMinMaxFromStepAndStressType(Times.SelectedIndex, TypeNGSSD);
            UpdateNGSSD();
        }
        #endregion

        #endregion

        #region ForcesOptions

        private void applyForcesOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            // One Apply on the forces panel refreshes reactions, stresses and all four kinds of
            // load drawing (point, distributed, trapezoidal global, trapezoidal local), in that
            // order.
            UpdateReactions();
            UpdateStresses();
            UpdatePonctualLoads();
            UpdateDistributedLoads();
            UpdateTrapGlobalLoads();
            UpdateTrapLocalLoads();
        }

        #endregion

        #region DispOptions

        private void applyDispOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            UpdateDisplacements();
        }

        #endregion

        #region StressContourOptions

        private void applyContourError_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            UpdateContour();
        }

        #endregion

        #region FiberOptions

        private void applyFiberStressesOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            UpdateFiberStresses();
        }

        private void applyFiberStrainsOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            UpdateFiberStrains();
        }

        private void applyFiberModulusOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            UpdateFiberModulus();
        }

        #endregion

        #region SaveConfig
        private void TemperatureSaveUserConfig(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            try
            {
                // The relative folder name resolves against the process's current directory.
                // Directory.CreateDirectory returns the existing folder without error when it is
                // already there.
                string path = @"Configs";
                DirectoryInfo TempDirInfo = Directory.CreateDirectory(path);
                // With an empty colour count the method returns before the file is opened, so any
                // earlier temp.safircfg stays as it was. The folder is still created.
                if (ThermOptions.nbColors.Value == null) return;
                // This StreamWriter constructor overwrites the file rather than appending, so each
                // save replaces the previous settings.
                using (StreamWriter outputFile = new StreamWriter(System.IO.Path.Combine(TempDirInfo.FullName, "temp.safircfg")))
                {
                    // Line order forms the file layout (user flag, colours, max, min, plot index),
                    // so any code reading it back must keep this order. If IsChecked is null,
                    // .Value throws and the catch below ends the save.
                    outputFile.WriteLine(ThermOptions.user.IsChecked.Value);
                    
                    outputFile.WriteLine(ThermOptions.nbColors.Value.Value);
                    outputFile.WriteLine(ThermOptions.UserMax);
                    outputFile.WriteLine(ThermOptions.UserMin);
                    outputFile.WriteLine(ThermOptions.typePlot.SelectedIndex);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// This writes the same five-line layout to fiberStresses.safircfg. Unlike the temperature
        /// save, there is no formActive check, so it also runs while the form is inactive.
        /// </summary>
        private void FiberStressesSaveUserConfig(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = @"Configs";
                DirectoryInfo TempDirInfo = Directory.CreateDirectory(path);
                if (FiberStressesOptions.nbColors.Value == null) return;
                using (StreamWriter outputFile = new StreamWriter(System.IO.Path.Combine(TempDirInfo.FullName, "fiberStresses.safircfg")))
                {
                    outputFile.WriteLine(FiberStressesOptions.user.IsChecked.Value);
                    
                    outputFile.WriteLine(FiberStressesOptions.nbColors.Value.Value);
                    outputFile.WriteLine(FiberStressesOptions.UserMax);
                    outputFile.WriteLine(FiberStressesOptions.UserMin);
                    outputFile.WriteLine(FiberStressesOptions.typePlot.SelectedIndex);
                }
            }
            catch (Exception) { }
        }


        /// <summary>
        /// This is the five-line layout again, written to fiberStrains.safircfg.
        /// </summary>
        private void FiberStrainsSaveUserConfig(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = @"Configs";
                DirectoryInfo TempDirInfo = Directory.CreateDirectory(path);
                if (FiberStrainsOptions.nbColors.Value == null) return;
                using (StreamWriter outputFile = new StreamWriter(System.IO.Path.Combine(TempDirInfo.FullName, "fiberStrains.safircfg")))
                {
                    outputFile.WriteLine(FiberStrainsOptions.user.IsChecked.Value);
                    
                    outputFile.WriteLine(FiberStrainsOptions.nbColors.Value.Value);
                    outputFile.WriteLine(FiberStrainsOptions.UserMax);
                    outputFile.WriteLine(FiberStrainsOptions.UserMin);
                    outputFile.WriteLine(FiberStrainsOptions.typePlot.SelectedIndex);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// This is the five-line layout again, written to fiberMod.safircfg.
        /// </summary>
        private void FiberModulusSaveUserConfig(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = @"Configs";
                DirectoryInfo TempDirInfo = Directory.CreateDirectory(path);
                if (FiberModulusOptions.nbColors.Value == null) return;
                using (StreamWriter outputFile = new StreamWriter(System.IO.Path.Combine(TempDirInfo.FullName, "fiberMod.safircfg")))
                {
                    outputFile.WriteLine(FiberModulusOptions.user.IsChecked.Value);
                    
                    outputFile.WriteLine(FiberModulusOptions.nbColors.Value.Value);
                    outputFile.WriteLine(FiberModulusOptions.UserMax);
                    outputFile.WriteLine(FiberModulusOptions.UserMin);
                    outputFile.WriteLine(FiberModulusOptions.typePlot.SelectedIndex);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// This is the five-line layout again, written to warp.safircfg.
        /// </summary>
        private void WarpingSaveUserConfig(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = @"Configs";
                DirectoryInfo TempDirInfo = Directory.CreateDirectory(path);
                if (WarpingOptions.nbColors.Value == null) return;
                using (StreamWriter outputFile = new StreamWriter(System.IO.Path.Combine(TempDirInfo.FullName, "warp.safircfg")))
                {
                    outputFile.WriteLine(WarpingOptions.user.IsChecked.Value);

                    outputFile.WriteLine(WarpingOptions.nbColors.Value.Value);
                    outputFile.WriteLine(WarpingOptions.UserMax);
                    outputFile.WriteLine(WarpingOptions.UserMin);
                    outputFile.WriteLine(WarpingOptions.typePlot.SelectedIndex);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The displacement settings use the shared layout plus a sixth line, so a reader of
        /// disp.safircfg must expect six values.
        /// </summary>
        private void DisplacementSaveUserConfig(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = @"Configs";
                DirectoryInfo TempDirInfo = Directory.CreateDirectory(path);
                if (DispOptions.nbColors.Value == null) return;
                using (StreamWriter outputFile = new StreamWriter(System.IO.Path.Combine(TempDirInfo.FullName, "disp.safircfg")))
                {
                    outputFile.WriteLine(DispOptions.user.IsChecked.Value);
                    
                    outputFile.WriteLine(DispOptions.nbColors.Value.Value);
                    outputFile.WriteLine(DispOptions.UserMax);
                    outputFile.WriteLine(DispOptions.UserMin);
                    outputFile.WriteLine(DispOptions.typePlot.SelectedIndex);
                    // The sixth line is the selected index of the combination selector. An index
                    // of -1 is written when nothing is selected.
                    outputFile.WriteLine(DispOptions.typeComb.SelectedIndex);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// This is the five-line layout again, written to stresses.safircfg.
        /// </summary>
        private void StressSaveUserConfig(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = @"Configs";
                DirectoryInfo TempDirInfo = Directory.CreateDirectory(path);
                if (StressOptions.nbColors.Value == null) return;
                using (StreamWriter outputFile = new StreamWriter(System.IO.Path.Combine(TempDirInfo.FullName, "stresses.safircfg")))
                {
                    outputFile.WriteLine(StressOptions.user.IsChecked.Value);
                    
                    outputFile.WriteLine(StressOptions.nbColors.Value.Value);
                    outputFile.WriteLine(StressOptions.UserMax);
                    outputFile.WriteLine(StressOptions.UserMin);
                    outputFile.WriteLine(StressOptions.typePlot.SelectedIndex);
                }
            }
            catch (Exception) { }
        }
        #endregion

    }
}
