/*
 * Finds thermal result files that sit beside a mechanical result file and whose base names match
 * the model's beam or shell section type names, and sets the starting camera of every viewport.
 * For each match, CheckExistanceOfThermalFiles gets temperatures from a .tem or .tsh file, or from
 * a second MainWindow that opens the .xml file. It resamples them onto the display step times and
 * folds per-step minimum, maximum and mean values into per-section collections and six envelopes
 * shared by beams and shells. Matching .xml files also give beam contours and node lines, and
 * shell vertical bounds. InitForm_curview visits each viewport in turn and gives it an
 * orthographic camera and a default rotation. It then fits every view to the box around all nodes
 * and returns to the current view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Forms;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using System.Drawing.Printing;
using System.Windows.Controls;
using System.IO.Packaging;
using Microsoft.Win32;
using HelixToolkit.Wpf;
using System.Windows.Media.Animation;
using System.IO;
using System.Xml.Serialization;
using SharpAvi;
using SharpAvi.Output;
using System.Security.Policy;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Xml.Schema;
using Point = System.Windows.Point;
using Rect3D = System.Windows.Media.Media3D.Rect3D;
using Size = System.Windows.Size;
using Diamond.Common;
using System.Windows.Documents;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Fills the beam and shell thermal section data for a mechanical model. It reads the
        /// shared fields StepsDisp, BeamSectionTypeNames, ShellSectionTypeNames, TypeScenario and
        /// codeVersion, and writes its results only into fields. fileName is used only for its
        /// directory, and waitingReadFile is passed on to OpenFileWithoutResults for each .xml file
        /// opened.
        /// </summary>
        private void CheckExistanceOfThermalFiles(string fileName, WaitManager waitingReadFile)
        {
            // Output lists are created anew on each call, so a second call after loading another
            // model does not mix in sections from the previous one. When the scenario is not
            // Mechanical they stay empty.
            BeamSectionContours = new List<List<Point3D>>();
            BeamSectionNames = new List<string>();
            BeamSectionNodeline = new List<Point>();
            // times holds one entry per displayed step and is the target grid handed to
            // interpTimes. It is filled only inside the codeVersion block below and read only by
            // code under the same condition.
            var times = new double[StepsDisp.Count];

            // Per-section statistics and envelopes are created only when codeVersion is
            // "ZENVOLIN". Every later write to them sits behind the same check, so in other cases
            // those fields keep whatever they held before.
            if (codeVersion == "ZENVOLIN")
            {
                BeamSingleSectionNames = new List<string>();
                BeamSectionTempMin = new List<List<double>>();
                BeamSectionTempMax = new List<List<double>>();
                BeamSectionTempMean = new List<List<double>>();
                BeamMSectionTempMin = new Dictionary<int, List<double>>();
                BeamMSectionTempMax = new Dictionary<int, List<double>>();
                BeamMSectionTempMean = new Dictionary<int, List<double>>();
                // The MeanNb dictionaries hold, per zero-based element section, the temperature
                // count that weights the running mean when several SectionTemps of a Multiple file
                // share one element section.
                BeamMSectionTempMeanNb = new Dictionary<int, int>();
                ShellSingleSectionNames = new List<string>();
                ShellSectionTempMin = new List<List<double>>();
                ShellSectionTempMax = new List<List<double>>();
                ShellSectionTempMean = new List<List<double>>();
                ShellMSectionTempMin = new Dictionary<int, List<double>>();
                ShellMSectionTempMax = new Dictionary<int, List<double>>();
                ShellMSectionTempMean = new Dictionary<int, List<double>>();
                ShellMSectionTempMeanNb = new Dictionary<int, int>();

                AllSectionsMinTempMin = new List<double>();
                AllSectionsMinTempMax = new List<double>();
                AllSectionsMeanTempMin = new List<double>();
                AllSectionsMeanTempMax = new List<double>();
                AllSectionsMaxTempMin = new List<double>();
                AllSectionsMaxTempMax = new List<double>();

                // Each of the six envelopes is seeded with 20 for every display step. The Min-side
                // envelopes can therefore never rise above 20 and the Max-side ones never fall
                // below 20, even when no thermal file matches.
                for (int i = 0; i < StepsDisp.Count; ++i)
                {
                    AllSectionsMinTempMin.Add(20);
                    AllSectionsMinTempMax.Add(20);
                    AllSectionsMeanTempMin.Add(20);
                    AllSectionsMeanTempMax.Add(20);
                    AllSectionsMaxTempMin.Add(20);
                    AllSectionsMaxTempMax.Add(20);
                }


                // Copies the display step times in order, so times[i] lines up with index i of
                // every envelope and per-section list.
                for (int i = 0; i < StepsDisp.Count; ++i)
                {
                    times[i] = StepsDisp[i].Time;
                }
            }

            // ShellSectionZBounds and ShellSectionNames are parallel lists, filled only from
            // matching shell .xml files.
            ShellSectionZBounds = new List<(double, double)>();
            ShellSectionNames = new List<string>();
            // Thermal files are searched for only in the Mechanical scenario. For any other
            // scenario the method returns with the lists above empty and HasElemTemp unchanged.
            if (TypeScenario == Scenario.Mechanical)
            {
                // HasElemTemp starts false here. It turns true below once a beam file, or a shell
                // .xml file, matches a section type name while codeVersion is "ZENVOLIN".
                HasElemTemp = false;
                string path = System.IO.Path.GetDirectoryName(fileName);
                // First pass over every file in the result file's folder (Directory.GetFiles does
                // not enter subfolders), pairing each file with the beam section type names. A
                // file is processed once for each name it matches.
                foreach (string thermalFile in Directory.GetFiles(path + "\\", "*.*"))
                {
                    string thermalFileName = System.IO.Path.GetFileName(thermalFile);
                    string thermalFileNameExtension = System.IO.Path.GetExtension(thermalFileName).ToLower();
                    // Both base names are lowercased before comparing, so the match ignores case.
                    // The extension of the section type name plays no part.
                    string thermalFileNameFull = System.IO.Path.GetFileNameWithoutExtension(thermalFileName).ToLower();

                    // indSect follows positions in BeamSectionTypeNames and is handed to
                    // PassStressesToTemperatureFile for .xml matches.
                    int indSect = 0;
                    foreach (string singleSectionTypeName in this.BeamSectionTypeNames)
                    {
                        if (thermalFileNameFull.Equals(System.IO.Path.GetFileNameWithoutExtension(singleSectionTypeName).ToLower()))
                        {
                            // Files that share a section name but are neither .xml nor .tem are
                            // skipped for that name.
                            if (thermalFileNameExtension != ".xml" && thermalFileNameExtension != ".tem")
                            {
                                continue;
                            }
                            // These defaults describe a .tem file: Single section, Temperature
                            // scenario. The .xml branch overwrites them with what the opened file
                            // reports.
                            bool tempsRead = false;
                            NumberSections typeThermalFile = NumberSections.Single;
                            Scenario typeScenario = Scenario.Temperature;
                            // mw is only read later in branches that run for .xml files, where it
                            // has been replaced by the window built from that file.
                            MainWindow mw = new MainWindow(false);
                            List<SectionTemps> stepNodeTemps = new List<SectionTemps>();
                            List<StepTemp> stepNodeTemp = new List<StepTemp>();
                            List<StepTempOld> stepNodeTemp0 = new List<StepTempOld>();
                            // A .tem file is read directly only when no .xml with the same base
                            // name is in the folder. Otherwise tempsRead stays false here, and the
                            // data come in when the outer loop reaches the .xml, so the .xml takes
                            // precedence.
                            if (thermalFileNameExtension == ".tem")
                            {
                                bool alsoXMLExist = false;
                                foreach (string thermalFile1 in Directory.GetFiles(path + "\\", "*.xml"))
                                {
                                    string thermalFile1Name = System.IO.Path.GetFileName(thermalFile1);
                                    string thermalFile1NameFull = System.IO.Path.GetFileNameWithoutExtension(thermalFile1Name).ToLower();
                                    if (thermalFile1NameFull == thermalFileNameFull)
                                    {
                                        alsoXMLExist = true;
                                    }
                                }
                                if (!alsoXMLExist)
                                {
                                    typeThermalFile = NumberSections.Single;
                                    // ReadTempTEMFile gives the steps, and the Temperature branch
                                    // below resamples them.
                                    stepNodeTemp = ReadTempTEMFile(thermalFile);
                                    tempsRead = true;
                                }
                            }
                            else if (thermalFileNameExtension == ".xml")
                            {
                                // The .xml is opened in a separate MainWindow without results. Its
                                // NumberSections and TypeScenario decide which step lists are
                                // copied: SecsTemp for Multiple, StepsTemp for Temperature,
                                // StepsTempOld for OldTemperat.
                                mw = CreateNewMainWindow(thermalFileName);
                                mw.OpenFileWithoutResults(thermalFile, waitingReadFile, false);
                                tempsRead = true;
                                typeThermalFile = mw.NumberSections;
                                if (typeThermalFile == NumberSections.Multiple)
                                {
                                    stepNodeTemps = mw.SecsTemp;
                                }
                                typeScenario = mw.TypeScenario;
                                if (typeScenario == Scenario.Temperature)
                                {
                                    stepNodeTemp = mw.StepsTemp;
                                }
                                else if (typeScenario == Scenario.OldTemperat)
                                {
                                    stepNodeTemp0 = mw.StepsTempOld;
                                }
                            }

                            // Statistics are gathered only when temperatures were actually read,
                            // which excludes a .tem file shadowed by an .xml of the same name.
                            if (codeVersion == "ZENVOLIN" & tempsRead == true)
                            {
                                // Declared here so the Single path fills one set per section. The
                                // Multiple path allocates a fresh set for each SectionTemps.
                                List<double> SecTempMaxs = new List<double>();
                                List<double> SecTempMins = new List<double>();
                                List<double> SecTempMeans = new List<double>();
                                // Single: one list per statistic for the whole section, with one
                                // value per resampled step. They are appended to
                                // BeamSectionTempMin, BeamSectionTempMax and BeamSectionTempMean
                                // alongside BeamSingleSectionNames, at the same index.
                                if (typeThermalFile == NumberSections.Single)
                                {
                                    BeamSingleSectionNames.Add(singleSectionTypeName);
                                    List<StepTemp> stepTempInterp;
                                    List<StepTempOld> stepTempInterp0;
                                    switch (typeScenario)
                                    {
                                        case Scenario.Temperature:
                                            // interpTimes resamples the file's steps onto the
                                            // display times. Each resampled step then reduces to
                                            // the minimum, maximum and average of its
                                            // temperatures; for example, temperatures {20, 300,
                                            // 580} give 20, 580 and 300. LINQ Min, Max and Average
                                            // throw InvalidOperationException on a step with no
                                            // temperatures.
                                            stepTempInterp = new List<StepTemp>(times.Length);
                                            stepTempInterp = interpTimes(stepNodeTemp, times);
                                            for (int loop = 0; loop < stepTempInterp.Count; ++loop)
                                            {
                                                SecTempMins.Add(stepTempInterp[loop].Temperatures.Min());
                                                SecTempMaxs.Add(stepTempInterp[loop].Temperatures.Max());
                                                SecTempMeans.Add(stepTempInterp[loop].Temperatures.Average());
                                            }
                                            break;

                                        // The OldTemperat branch does the same with StepTempOld
                                        // steps.
                                        case Scenario.OldTemperat:
                                            stepTempInterp0 = new List<StepTempOld>(times.Length);
                                            stepTempInterp0 = interpTimes(stepNodeTemp0, times);
                                            for (int loop = 0; loop < stepTempInterp0.Count; ++loop)
                                            {
                                                SecTempMins.Add(stepTempInterp0[loop].Temperatures.Min());
                                                SecTempMaxs.Add(stepTempInterp0[loop].Temperatures.Max());
                                                SecTempMeans.Add(stepTempInterp0[loop].Temperatures.Average());
                                            }
                                            break;
                                    }
                                    BeamSectionTempMin.Add(SecTempMins);
                                    BeamSectionTempMax.Add(SecTempMaxs);
                                    BeamSectionTempMean.Add(SecTempMeans);

                                    // Folds every beam section recorded so far into the six
                                    // envelopes at each display step. Revisiting earlier sections
                                    // leaves the result unchanged, because taking a min or max
                                    // again with the same value changes nothing. Each section list
                                    // needs at least StepsDisp.Count entries, or indexing throws
                                    // ArgumentOutOfRangeException.
                                    for (int loop = 0; loop < StepsDisp.Count; ++loop)
                                    {
                                        for (int loopSec = 0; loopSec < BeamSectionTempMin.Count; ++loopSec)
                                        {
                                            AllSectionsMinTempMin[loop] = Math.Min(AllSectionsMinTempMin[loop], BeamSectionTempMin[loopSec][loop]);
                                            AllSectionsMinTempMax[loop] = Math.Max(AllSectionsMinTempMax[loop], BeamSectionTempMin[loopSec][loop]);
                                            AllSectionsMeanTempMin[loop] = Math.Min(AllSectionsMeanTempMin[loop], BeamSectionTempMean[loopSec][loop]);
                                            AllSectionsMeanTempMax[loop] = Math.Max(AllSectionsMeanTempMax[loop], BeamSectionTempMean[loopSec][loop]);
                                            AllSectionsMaxTempMin[loop] = Math.Min(AllSectionsMaxTempMin[loop], BeamSectionTempMax[loopSec][loop]);
                                            AllSectionsMaxTempMax[loop] = Math.Max(AllSectionsMaxTempMax[loop], BeamSectionTempMax[loopSec][loop]);
                                        }
                                    }
                                }
                                else if (typeThermalFile == NumberSections.Multiple)
                                {
                                    // Multiple: the .xml holds several SectionTemps, each tagged
                                    // with an ElementSection number. Their statistics are merged
                                    // per element section rather than kept per file.
                                    switch (typeScenario)
                                    {
                                        case Scenario.Temperature:
                                            int SecTempMeanNb = 0;
                                            for (int secTempIdx = 0; secTempIdx < stepNodeTemps.Count; ++secTempIdx)
                                            {
                                                SecTempMins = new List<double>();
                                                SecTempMaxs = new List<double>();
                                                SecTempMeans = new List<double>();
                                                List<StepTemp> stepTempInterp = new List<StepTemp>(times.Length);
                                                // A fresh resampling for each SectionTemps, so every
                                                // element section's lists are aligned with the
                                                // display times.
                                                stepTempInterp = interpTimes(stepNodeTemps[secTempIdx].StepTemps, times);
                                                // SecTempMeanNb is the number of temperatures in the
                                                // first resampled step and acts as this entry's
                                                // weight in the merged mean. Indexing [0] needs
                                                // interpTimes to return at least one step.
                                                SecTempMeanNb = stepTempInterp[0].Temperatures.Count();
                                                // ElementSection is one-based while the dictionaries
                                                // are keyed zero-based, so element section 1 maps to
                                                // key 0.
                                                int elSec = stepNodeTemps[secTempIdx].ElementSection - 1;
                                                for (int loop = 0; loop < stepTempInterp.Count; ++loop)
                                                {
                                                    SecTempMins.Add(stepTempInterp[loop].Temperatures.Min());
                                                    SecTempMaxs.Add(stepTempInterp[loop].Temperatures.Max());
                                                    SecTempMeans.Add(stepTempInterp[loop].Temperatures.Average());
                                                }
                                                // The first SectionTemps for an element section
                                                // stores its freshly allocated lists as they are.
                                                // Later ones for the same key are merged into those
                                                // stored lists in place.
                                                if (BeamMSectionTempMin.ContainsKey(elSec) == false)
                                                {
                                                    BeamMSectionTempMin.Add(elSec, SecTempMins);
                                                    BeamMSectionTempMax.Add(elSec, SecTempMaxs);
                                                    BeamMSectionTempMean.Add(elSec, SecTempMeans);
                                                    BeamMSectionTempMeanNb.Add(elSec, SecTempMeanNb);
                                                }
                                                else
                                                {
                                                    BeamMSectionTempMeanNb[elSec] = BeamMSectionTempMeanNb[elSec] + 1;
                                                    for (int loop = 0; loop < stepTempInterp.Count; ++loop)
                                                    {
                                                        BeamMSectionTempMin[elSec][loop] = Math.Min(BeamMSectionTempMin[elSec][loop], SecTempMins[loop]);
                                                        BeamMSectionTempMax[elSec][loop] = Math.Max(BeamMSectionTempMax[elSec][loop], SecTempMaxs[loop]);
                                                        // Per step, min and max keep the extremes. The mean
                                                        // becomes a count-weighted average of the stored
                                                        // mean and the new one, using the stored count as it
                                                        // stands at this point: a stored count of 4 with
                                                        // mean 100, plus 2 new temperatures with mean 200,
                                                        // gives (4*100 + 2*200) / 6 ≈ 133.3.
                                                        BeamMSectionTempMean[elSec][loop] = BeamMSectionTempMeanNb[elSec] * BeamMSectionTempMean[elSec][loop] + SecTempMeanNb * SecTempMeans[loop];
                                                        BeamMSectionTempMean[elSec][loop] = BeamMSectionTempMean[elSec][loop] / ((double)BeamMSectionTempMeanNb[elSec] + (double)SecTempMeanNb);
                                                    }
                                                    // The stored count then grows by this entry's count,
                                                    // so later merges weight the accumulated mean by it.
                                                    BeamMSectionTempMeanNb[elSec] = BeamMSectionTempMeanNb[elSec] + SecTempMeanNb;
                                                }

                                                // Only the element section just merged is folded
                                                // into the envelopes, once after each SectionTemps.
                                                // Its lists must hold at least StepsDisp.Count
                                                // values.
                                                for (int loop = 0; loop < StepsDisp.Count; ++loop)
                                                {
                                                    AllSectionsMinTempMin[loop] = Math.Min(AllSectionsMinTempMin[loop], BeamMSectionTempMin[elSec][loop]);
                                                    AllSectionsMinTempMax[loop] = Math.Max(AllSectionsMinTempMax[loop], BeamMSectionTempMin[elSec][loop]);
                                                    AllSectionsMeanTempMin[loop] = Math.Min(AllSectionsMeanTempMin[loop], BeamMSectionTempMean[elSec][loop]);
                                                    AllSectionsMeanTempMax[loop] = Math.Max(AllSectionsMeanTempMax[loop], BeamMSectionTempMean[elSec][loop]);
                                                    AllSectionsMaxTempMin[loop] = Math.Min(AllSectionsMaxTempMin[loop], BeamMSectionTempMax[elSec][loop]);
                                                    AllSectionsMaxTempMax[loop] = Math.Max(AllSectionsMaxTempMax[loop], BeamMSectionTempMax[elSec][loop]);
                                                }
                                            }
                                            break;

                                        case Scenario.OldTemperat:
                                            // OldTemperat data with multiple sections only shows a
                                            // message, and nothing is added to the statistics for
                                            // that file.
                                            System.Windows.MessageBox.Show("Multiple sections is not supported for SAFIR XML old format");
                                            break;

                                        default:
                                            break;
                                    }
                                }
                            }

                            // Each matching beam .xml, Single or Multiple, also gives a section
                            // outline. Contour, name and node line are appended together, so
                            // BeamSectionContours, BeamSectionNames and BeamSectionNodeline stay
                            // parallel.
                            if (thermalFileNameExtension == ".xml")
                            {
                                // The thermal window receives the displayed steps and indSect,
                                // then computes its faces before GenContourBase. The same
                                // PointLastNodeOld list passed to GenContourBase is what gets
                                // stored as the contour.
                                mw.PassStressesToTemperatureFile(StepsDisp, indSect);
                                mw.Faces = mw.ComputeFaces();
                                List<Point3D> PointLastNodeOld = new List<Point3D>();
                                mw.GenContourBase(false, false, PointLastNodeOld);
                                BeamSectionContours.Add(PointLastNodeOld);
                                BeamSectionNames.Add(singleSectionTypeName);
                                BeamSectionNodeline.Add(mw.Nodeline);
                            }
                            // For beams, HasElemTemp turns true for any matched .xml or .tem file,
                            // including a .tem left unread because its .xml exists.
                            if (codeVersion == "ZENVOLIN")
                            {
                                HasElemTemp = true;
                            }
                        }
                        indSect++;
                    }
                    // Refreshed after each file, so it ends equal to the number of entries in
                    // BeamSectionNames.
                    NbSectionContours = BeamSectionNames.Count;
                }

                // Second pass, same scheme for shell section type names, with .tsh files read
                // through ReadTempTSHFile instead of .tem. Results go to the Shell fields but into
                // the same six envelopes, so the envelopes bound beams and shells together.
                foreach (string thermalFile in Directory.GetFiles(path + "\\", "*.*"))
                {
                    string thermalFileName = System.IO.Path.GetFileName(thermalFile);
                    string thermalFileNameExtension = System.IO.Path.GetExtension(thermalFileName).ToLower();
                    string thermalFileNameFull = System.IO.Path.GetFileNameWithoutExtension(thermalFileName).ToLower();

                    int indSect = 0;
                    foreach (string singleSectionTypeName in this.ShellSectionTypeNames)
                    {
                        if (thermalFileNameFull.Equals(System.IO.Path.GetFileNameWithoutExtension(singleSectionTypeName).ToLower()))
                        {
                            if (thermalFileNameExtension != ".xml" && thermalFileNameExtension != ".tsh")
                            {
                                continue;
                            }
                            bool tempsRead = false;
                            NumberSections typeThermalFile = NumberSections.Single;
                            Scenario typeScenario = Scenario.Temperature;
                            MainWindow mw = new MainWindow(false);
                            List<SectionTemps> stepNodeTemps = new List<SectionTemps>();
                            List<StepTemp> stepNodeTemp = new List<StepTemp>();
                            List<StepTempOld> stepNodeTemp0 = new List<StepTempOld>();
                            // As for beams, a .tsh is read only when no .xml of the same base name
                            // is present.
                            if (thermalFileNameExtension == ".tsh")
                            {
                                bool alsoXMLExist = false;
                                foreach (string thermalFile1 in Directory.GetFiles(path + "\\", "*.xml"))
                                {
                                    string thermalFile1Name = System.IO.Path.GetFileName(thermalFile1);
                                    string thermalFile1NameFull = System.IO.Path.GetFileNameWithoutExtension(thermalFile1Name).ToLower();
                                    if (thermalFile1NameFull == thermalFileNameFull)
                                    {
                                        alsoXMLExist = true;
                                    }
                                }
                                if (!alsoXMLExist)
                                {
                                    typeThermalFile = NumberSections.Single;
                                    stepNodeTemp = ReadTempTSHFile(thermalFile);
                                    tempsRead = true;
                                }
                            }
                            else if (thermalFileNameExtension == ".xml")
                            {
                                mw = CreateNewMainWindow(thermalFileName);
                                mw.OpenFileWithoutResults(thermalFile, waitingReadFile, false);
                                tempsRead = true;
                                typeThermalFile = mw.NumberSections;
                                if (typeThermalFile == NumberSections.Multiple)
                                {
                                    stepNodeTemps = mw.SecsTemp;
                                }
                                typeScenario = mw.TypeScenario;
                                if (typeScenario == Scenario.Temperature)
                                {
                                    stepNodeTemp = mw.StepsTemp;
                                }
                                else if (typeScenario == Scenario.OldTemperat)
                                {
                                    stepNodeTemp0 = mw.StepsTempOld;
                                }
                            }

                            if (codeVersion == "ZENVOLIN" & tempsRead == true)
                            {
                                List<double> SecTempMaxs = new List<double>();
                                List<double> SecTempMins = new List<double>();
                                List<double> SecTempMeans = new List<double>();
                                if (typeThermalFile == NumberSections.Single)
                                {
                                    // Single shell sections are appended to ShellSectionTempMin,
                                    // ShellSectionTempMax and ShellSectionTempMean alongside
                                    // ShellSingleSectionNames, at the same index.
                                    ShellSingleSectionNames.Add(singleSectionTypeName);
                                    List<StepTemp> stepTempInterp;
                                    List<StepTempOld> stepTempInterp0;
                                    switch (typeScenario)
                                    {
                                        case Scenario.Temperature:
                                            stepTempInterp = new List<StepTemp>(times.Length);
                                            stepTempInterp = interpTimes(stepNodeTemp, times);
                                            for (int loop = 0; loop < stepTempInterp.Count; ++loop)
                                            {
                                                SecTempMins.Add(stepTempInterp[loop].Temperatures.Min());
                                                SecTempMaxs.Add(stepTempInterp[loop].Temperatures.Max());
                                                SecTempMeans.Add(stepTempInterp[loop].Temperatures.Average());
                                            }
                                            break;

                                        case Scenario.OldTemperat:
                                            stepTempInterp0 = new List<StepTempOld>(times.Length);
                                            stepTempInterp0 = interpTimes(stepNodeTemp0, times);
                                            for (int loop = 0; loop < stepTempInterp0.Count; ++loop)
                                            {
                                                SecTempMins.Add(stepTempInterp0[loop].Temperatures.Min());
                                                SecTempMaxs.Add(stepTempInterp0[loop].Temperatures.Max());
                                                SecTempMeans.Add(stepTempInterp0[loop].Temperatures.Average());
                                            }
                                            break;
                                    }
                                    ShellSectionTempMin.Add(SecTempMins);
                                    ShellSectionTempMax.Add(SecTempMaxs);
                                    ShellSectionTempMean.Add(SecTempMeans);

                                    // Folds all shell sections recorded so far into the shared
                                    // envelopes. Each list must hold at least StepsDisp.Count
                                    // values.
                                    for (int loop = 0; loop < StepsDisp.Count; ++loop)
                                    {
                                        for (int loopSec = 0; loopSec < ShellSectionTempMin.Count; ++loopSec)
                                        {
                                            AllSectionsMinTempMin[loop] = Math.Min(AllSectionsMinTempMin[loop], ShellSectionTempMin[loopSec][loop]);
                                            AllSectionsMinTempMax[loop] = Math.Max(AllSectionsMinTempMax[loop], ShellSectionTempMin[loopSec][loop]);
                                            AllSectionsMeanTempMin[loop] = Math.Min(AllSectionsMeanTempMin[loop], ShellSectionTempMean[loopSec][loop]);
                                            AllSectionsMeanTempMax[loop] = Math.Max(AllSectionsMeanTempMax[loop], ShellSectionTempMean[loopSec][loop]);
                                            AllSectionsMaxTempMin[loop] = Math.Min(AllSectionsMaxTempMin[loop], ShellSectionTempMax[loopSec][loop]);
                                            AllSectionsMaxTempMax[loop] = Math.Max(AllSectionsMaxTempMax[loop], ShellSectionTempMax[loopSec][loop]);
                                        }
                                    }
                                }
                                else if (typeThermalFile == NumberSections.Multiple)
                                {
                                    switch (typeScenario)
                                    {
                                        case Scenario.Temperature:
                                            int SecTempMeanNb = 0;
                                            for (int secTempIdx = 0; secTempIdx < stepNodeTemps.Count; ++secTempIdx)
                                            {
                                                SecTempMins = new List<double>();
                                                SecTempMaxs = new List<double>();
                                                SecTempMeans = new List<double>();
                                                List<StepTemp> stepTempInterp = new List<StepTemp>(times.Length);
                                                stepTempInterp = interpTimes(stepNodeTemps[secTempIdx].StepTemps, times);
                                                SecTempMeanNb = stepTempInterp[0].Temperatures.Count();
                                                int elSec = stepNodeTemps[secTempIdx].ElementSection - 1;
                                                for (int loop = 0; loop < stepTempInterp.Count; ++loop)
                                                {
                                                    SecTempMins.Add(stepTempInterp[loop].Temperatures.Min());
                                                    SecTempMaxs.Add(stepTempInterp[loop].Temperatures.Max());
                                                    SecTempMeans.Add(stepTempInterp[loop].Temperatures.Average());
                                                }
                                                // Shell element sections use their own dictionaries,
                                                // so a beam and a shell element section with the
                                                // same number are never merged together.
                                                if (ShellMSectionTempMin.ContainsKey(elSec) == false)
                                                {
                                                    ShellMSectionTempMin.Add(elSec, SecTempMins);
                                                    ShellMSectionTempMax.Add(elSec, SecTempMaxs);
                                                    ShellMSectionTempMean.Add(elSec, SecTempMeans);
                                                    ShellMSectionTempMeanNb.Add(elSec, SecTempMeanNb);
                                                }
                                                else
                                                {
                                                    ShellMSectionTempMeanNb[elSec] = ShellMSectionTempMeanNb[elSec] + 1;
                                                    for (int loop = 0; loop < stepTempInterp.Count; ++loop)
                                                    {
                                                        ShellMSectionTempMin[elSec][loop] = Math.Min(ShellMSectionTempMin[elSec][loop], SecTempMins[loop]);
                                                        ShellMSectionTempMax[elSec][loop] = Math.Max(ShellMSectionTempMax[elSec][loop], SecTempMaxs[loop]);
                                                        // Same weighted mean as for beams, with
                                                        // ShellMSectionTempMeanNb supplying the stored
                                                        // weight.
                                                        ShellMSectionTempMean[elSec][loop] = ShellMSectionTempMeanNb[elSec] * ShellMSectionTempMean[elSec][loop] + SecTempMeanNb * SecTempMeans[loop];
                                                        ShellMSectionTempMean[elSec][loop] = ShellMSectionTempMean[elSec][loop] / ((double)ShellMSectionTempMeanNb[elSec] + (double)SecTempMeanNb);
                                                    }
                                                    ShellMSectionTempMeanNb[elSec] = ShellMSectionTempMeanNb[elSec] + SecTempMeanNb;
                                                }

                                                for (int loop = 0; loop < StepsDisp.Count; ++loop)
                                                {
                                                    AllSectionsMinTempMin[loop] = Math.Min(AllSectionsMinTempMin[loop], ShellMSectionTempMin[elSec][loop]);
                                                    AllSectionsMinTempMax[loop] = Math.Max(AllSectionsMinTempMax[loop], ShellMSectionTempMin[elSec][loop]);
                                                    AllSectionsMeanTempMin[loop] = Math.Min(AllSectionsMeanTempMin[loop], ShellMSectionTempMean[elSec][loop]);
                                                    AllSectionsMeanTempMax[loop] = Math.Max(AllSectionsMeanTempMax[loop], ShellMSectionTempMean[elSec][loop]);
                                                    AllSectionsMaxTempMin[loop] = Math.Min(AllSectionsMaxTempMin[loop], ShellMSectionTempMax[elSec][loop]);
                                                    AllSectionsMaxTempMax[loop] = Math.Max(AllSectionsMaxTempMax[loop], ShellMSectionTempMax[elSec][loop]);
                                                }
                                            }
                                            break;

                                        case Scenario.OldTemperat:
                                            System.Windows.MessageBox.Show("Multiple sections is not supported for SAFIR XML old format");
                                            break;

                                        default:
                                            break;
                                    }
                                }
                            }

                            // Only shell .xml files feed ShellSectionZBounds and
                            // ShellSectionNames. Each bound is the thermal window's (BBYmin,
                            // BBYmax) pair, and a .tsh match leaves HasElemTemp unchanged.
                            if (thermalFileNameExtension == ".xml")
                            {
                                ShellSectionZBounds.Add((mw.BBYmin, mw.BBYmax));
                                ShellSectionNames.Add(singleSectionTypeName);
                                if (codeVersion == "ZENVOLIN") HasElemTemp = true;
                            }
                        }
                        indSect++;
                    }
                    // Ends as the number of shell .xml matches.
                    NbSSectionContours = ShellSectionNames.Count;
                }

            }
        }

        /// <summary>
        /// Gives every viewport its starting camera and orientation, then fits each one to the node
        /// bounding box. SetView and SaveView take one-based view numbers while
        /// DiamondViewport0.Children is zero-based, so child i pairs with view i + 1. curViewIdx
        /// must lie in 1..TotNbViews, and the viewport must hold at least TotNbViews children.
        /// </summary>
        private void InitForm_curview()
        {
            for (int i = 0; i < TotNbViews; i++)
            {
                // curView and the set view are switched together, so the camera and rotation below
                // apply to this viewport.
                curView = (myVp)DiamondViewport0.Children[i];
                SetView(i + 1);
                // The camera sits at z = 10 looking toward the origin along -z, with y up and a
                // width of 1.0. The shared Camera field gets the same instance, and the shared
                // Transformations are attached to it.
                curView.Vp.Camera = Camera = new OrthographicCamera(new Point3D(0, 0, 10), new Vector3D(0, 0, -10), new Vector3D(0, 1, 0), 1.0);   //the length of lookdirection sets 3D zoom level
                Camera.Transform = Transformations;
                // In 3D the rotation combines 135 degrees about z with Math.Atan(Math.Sqrt(2))
                // degrees about x, about 54.74 degrees. That is the angle between a cube's space
                // diagonal and any of its edges.
                if (NDim == 3)
                {
                    ((QuaternionRotation3D)Rot.Rotation).Quaternion = new Quaternion(new Vector3D(0, 0, 1), 135.0) * new Quaternion(new Vector3D(1, 0, 0), Math.Atan(Math.Sqrt(2)) * 180.0 / Math.PI);
                }
                else
                {
                    // In 2D the starting rotation depends on the scenario; scenarios not listed
                    // keep whatever rotation Rot already holds.
                    switch (TypeScenario)
                    {
                        // Mechanical: the identity quaternion, so no rotation is applied.
                        case Scenario.Mechanical:
                            ((QuaternionRotation3D)Rot.Rotation).Quaternion = new Quaternion();
                            break;

                        // These scenarios turn the view -90 degrees about y instead.
                        case Scenario.Torsion:
                        case Scenario.Temperature:
                        case Scenario.StressesStrainsOrModulusInFibers:
                        case Scenario.OldTemperat:
                            ((QuaternionRotation3D)Rot.Rotation).Quaternion = new Quaternion(new Vector3D(0, 1, 0), -90);
                            break;
                    }
                }
                // Stores this starting state for view i + 1 before moving to the next viewport.
                SaveView(i + 1);
            }
            // The loop leaves the last viewport selected, so the active one is selected again;
            // curViewIdx is one-based.
            curView = (myVp)DiamondViewport0.Children[curViewIdx - 1];
            SetView(curViewIdx);

            int j = 0;
            // The fit is skipped when there are no nodes, which also keeps ListNodes[0] from being
            // read on an empty model.
            if (NbNodes > 0)
            {
                for (int i = 0; i < TotNbViews; i++)
                {
                    curView = (myVp)DiamondViewport0.Children[i];
                    SetView(i + 1);
                    // The box starts at ListNodes[0] with an empty size and grows by union with
                    // every node. For example, nodes (0,0,0), (2,1,0) and (1,3,4) give a box at
                    // (0,0,0) with size 2×3×4.
                    BoundTotal = new Rect3D(ListNodes[0], Size3D.Empty);
                    for (j = 0; j < NbNodes; j++)
                    {
                        BoundTotal.Union(ListNodes[j]);
                    }
                    // Every viewport gets the same bounds, fitted by MyZoomExtents and then saved
                    // again for view i + 1.
                    MyZoomExtents(curView.Vp, BoundTotal);
                    SaveView(i + 1);
                }
                curView = (myVp)DiamondViewport0.Children[curViewIdx - 1];
                SetView(curViewIdx);
            }
            // ShowWait is switched on for models with more than 50000 nodes and off otherwise.
            ShowWait = NbNodes > 50000;
        }
    }
}
