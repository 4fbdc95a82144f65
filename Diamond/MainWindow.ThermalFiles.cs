  /*
   * Reads local fire descriptions and thermal result files and resamples them onto a list of
   * output times. CheckLFireFile parses every HASEMI or LOCAFI file in a folder into per-fire
   * diameter and heat-release series. It then reads the times from StepsDisp and uses the
   * two-series interpTimes overload to sample each fire at those times, storing the result in
   * StepsLFireHASEMI or StepsLFireLOCAFI. StepsDisp must therefore be filled before CheckLFireFile
   * runs. ReadTempTEMFile and ReadTempTSHFile turn text result files into lists of timed
   * temperature arrays, which the one-series interpTimes overloads resample linearly in time.
   */
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media.Media3D;
  using Diamond.Library;
  using HelixToolkit.Wpf;
  using System.Linq;
  using System.IO;
  using Diamond.Common;
  using SharpAvi.Codecs;
  using SharpAvi.Output;
  using SharpAvi;
  
namespace Diamond
{
  public partial class MainWindow : Window
  {
      
      #region coupled calculations
      /// <summary>
      /// Resamples temperature steps at each requested time using linear interpolation between the
      /// two stored steps that bracket it. The input must be non-empty and sorted by ascending
      /// Time, and every step should have a Temperatures array of the same length. The result holds
      /// one entry per output time, in the same order as outtimes.
      /// </summary>
      private List<StepTempOld> interpTimes(List<StepTempOld> instpstmp, double[] outtimes)
      {
          List<StepTempOld> res = new List<StepTempOld>(outtimes.Length);
          // startJ keeps the last bracket found, so the next time's search starts there instead of
          // at 1; this relies on outtimes being in ascending order.
          int startJ = 1;
          for (int i = 0; i < outtimes.Length; i++)
          {
              // Times at or before the first step, or after the last one, are clamped: the stored
              // step object itself is added, keeping its own Time rather than the requested one.
              if (outtimes[i] <= instpstmp[0].Time) res.Add(instpstmp[0]);
              else if (outtimes[i] > instpstmp[instpstmp.Count - 1].Time) res.Add(instpstmp[instpstmp.Count - 1]);
              else
              {
                  bool trouve = false;
                  // The loop has no break, so it runs to the end of the list; trouve makes sure
                  // only the first j with outtimes[i] <= Time[j] is used, which is the upper end
                  // of the bracket.
                  for (int j = startJ; j < instpstmp.Count; j++)
                  {
                      if ((outtimes[i] <= instpstmp[j].Time) && !trouve)
                      {
                          // coef is the weight of the earlier step. With Time[j-1] = 10, Time[j] =
                          // 20 and a requested time of 12, coef = (20 - 12) / 10 = 0.8, so the
                          // result is 0.8 of the earlier temperature plus 0.2 of the later one.
                          double coef = (instpstmp[j].Time - outtimes[i]) / (instpstmp[j].Time - instpstmp[j - 1].Time);
                          double[] temps = new double[instpstmp[j].Temperatures.Length];
                          for (int k = 0; k < instpstmp[j].Temperatures.Length; k++)
                          {
                              temps[k] = coef * instpstmp[j - 1].Temperatures[k] + (1 - coef) * instpstmp[j].Temperatures[k];
                          }
                          // Only the interpolated values are new; ElementSection and PointSection
                          // are taken from the later step of the bracket.
                          res.Add(new StepTempOld { Time = outtimes[i], Temperatures = temps, ElementSection = instpstmp[j].ElementSection, PointSection = instpstmp[j].PointSection });
                          // Storing j, not j + 1, lets the next output time fall in the same
                          // bracket.
                          startJ = j;
                          trouve = true;
                      }
                  }
              }
          }
          return res;
      }
      /// <summary>
      /// Applies the same bracket search, clamping and weighting as the StepTempOld overload to
      /// StepTemp lists. It has the same preconditions: a non-empty input sorted by Time, and
      /// ascending outtimes because startJ carries forward.
      /// </summary>
      private List<StepTemp> interpTimes(List<StepTemp> instpstmp, double[] outtimes)
      {
          List<StepTemp> res = new List<StepTemp>(outtimes.Length);
          int startJ = 1;
          for (int i = 0; i < outtimes.Length; i++)
          {
              if (outtimes[i] <= instpstmp[0].Time) res.Add(instpstmp[0]);
              else if (outtimes[i] > instpstmp[instpstmp.Count - 1].Time) res.Add(instpstmp[instpstmp.Count - 1]);
              else
              {
                  bool trouve = false;
                  for (int j = startJ; j < instpstmp.Count; j++)
                  {
                      if ((outtimes[i] <= instpstmp[j].Time) && !trouve)
                      {
                          // coef is 1 at the earlier step's time and 0 at the later step's time.
                          double coef = (instpstmp[j].Time - outtimes[i]) / (instpstmp[j].Time - instpstmp[j - 1].Time);
                          double[] temps = new double[instpstmp[j].Temperatures.Length];
                          for (int k = 0; k < instpstmp[j].Temperatures.Length; k++)
                          {
                              temps[k] = coef * instpstmp[j - 1].Temperatures[k] + (1 - coef) * instpstmp[j].Temperatures[k];
                          }
                          res.Add(new StepTemp { Time = outtimes[i], Temperatures = temps, ElementSection = instpstmp[j].ElementSection, PointSection = instpstmp[j].PointSection });
                          startJ = j;
                          trouve = true;
                      }
                  }
              }
          }
          return res;
      }
      /// <summary>
      /// Samples one fire at each output time. Diameter D is interpolated from instpstmp_d, and
      /// heat release rate RHR is interpolated from instpstmp_r; the two series may have different
      /// time points. Both lists must be non-empty and sorted by Time. Position, height and type
      /// are copied from the first diameter step.
      /// </summary>
      private List<StepLFire> interpTimes(List<StepLFire> instpstmp_r, List<StepLFire> instpstmp_d, double[] outtimes)
      {
          List<StepLFire> res = new List<StepLFire>(outtimes.Length);
          for (int i = 0; i < outtimes.Length; i++)
          {
              // These first-step values are only placeholders in the new entry; D and RHR are
              // overwritten at the end of the iteration.
              double d = instpstmp_d[0].D;
              double rhr = instpstmp_r[0].RHR;
              res.Add(new StepLFire
              {
                  Time = outtimes[i],
                  D = d,
                  RHR = rhr,
                  CenterX = instpstmp_d[0].CenterX,
                  CenterY = instpstmp_d[0].CenterY,
                  CenterZ = instpstmp_d[0].CenterZ,
                  Height = instpstmp_d[0].Height,
                  Type = instpstmp_d[0].Type,
              });

              // startJ is reset to 1 for every output time and for each series, so outtimes need
              // not be sorted here, at the cost of a full scan each time.
              int startJ = 1;
              // Diameter is clamped to the first value at or before the first time and to the last
              // value after the last time.
              if (outtimes[i] <= instpstmp_d[0].Time) d = instpstmp_d[0].D;
              else if (outtimes[i] > instpstmp_d[instpstmp_d.Count - 1].Time) d = instpstmp_d[instpstmp_d.Count - 1].D;
              else
              {
                  bool found = false;
                  for (int j = startJ; j < instpstmp_d.Count; j++)
                  {
                      if ((outtimes[i] <= instpstmp_d[j].Time) && !found)
                      {
                          // Example: diameters 2 at t = 0 and 4 at t = 100, sampled at t = 25,
                          // give coef = 0.75 and d = 0.75 * 2 + 0.25 * 4 = 2.5.
                          double coef = (instpstmp_d[j].Time - outtimes[i]) / (instpstmp_d[j].Time - instpstmp_d[j - 1].Time);
                          d = coef * instpstmp_d[j - 1].D + (1 - coef) * instpstmp_d[j].D;
                          startJ = j;
                          found = true;
                      }
                  }
              }
              // The heat release series has its own time grid, so it gets its own bracket search
              // and clamping.
              startJ = 1;
              if (outtimes[i] <= instpstmp_r[0].Time) rhr = instpstmp_r[0].RHR;
              else if (outtimes[i] > instpstmp_r[instpstmp_r.Count - 1].Time) rhr = instpstmp_r[instpstmp_r.Count - 1].RHR;
              else
              {
                  bool found = false;
                  for (int j = startJ; j < instpstmp_r.Count; j++)
                  {
                      if ((outtimes[i] <= instpstmp_r[j].Time) && !found)
                      {
                          double coef = (instpstmp_r[j].Time - outtimes[i]) / (instpstmp_r[j].Time - instpstmp_r[j - 1].Time);
                          rhr = coef * instpstmp_r[j - 1].RHR + (1 - coef) * instpstmp_r[j].RHR;
                          startJ = j;
                          found = true;
                      }
                  }
              }
              // The entry was added before interpolation, so it is updated in place by index; i is
              // also its position in res.
              res[i].D = d;
              res[i].RHR = rhr;
          }
          return res;
      }
      
      /// <summary>
      /// Runs only in a Mechanical scenario. It searches the directory that holds fileName, not the
      /// file itself, for every file whose name ends in hasemi.txt or locafi.txt, ignoring case.
      /// Each matching file is parsed into per-fire series, checked against its NFIRE count, and
      /// resampled onto the StepsDisp times. Read and interpolation errors are shown in a message
      /// box rather than thrown, so the loop goes on to the next file.
      /// </summary>
      private void CheckLFireFile(string fileName)
      {
          if (TypeScenario == Scenario.Mechanical)
          {
              string dir = System.IO.Path.GetDirectoryName(fileName);

              // These accumulators are shared by all matching files and are cleared before each
              // one. For each fire there is one list of times and one list of values, for diameter
              // and for heat release rate.
              List<List<double>> timeseriesremaindered = new List<List<double>>();
              List<List<double>> timeseriesrhr = new List<List<double>>();
              List<List<double>> valuesremaindered = new List<List<double>>();
              List<List<double>> valuesrhr = new List<List<double>>();

              List<double> firePosXs = new List<double>();
              List<double> firePosYs = new List<double>();
              List<double> firePosZs = new List<double>();
              List<double> heights = new List<double>();
              List<string> types = new List<string>();
              int nFire = 0;

              string line;
              List<string> lines = new List<string>();

              // Directory.GetFiles gives no sorted order, so if two files share a suffix, the one
              // processed last sets the stored result.
              foreach (string file in System.IO.Directory.GetFiles(dir + "\\", "*.*"))
              {
                  bool isHASEMI = false;
                  bool isLOCAFI = false;
                  isHASEMI = file.ToLower().EndsWith("hasemi.txt");
                  isLOCAFI = file.ToLower().EndsWith("locafi.txt");
                  if (isHASEMI | isLOCAFI)
                  {
                      // Clearing here keeps one file's fires from being counted against the next
                      // file's NFIRE.
                      timeseriesremaindered.Clear();
                      timeseriesrhr.Clear();
                      valuesremaindered.Clear();
                      valuesrhr.Clear();

                      firePosXs.Clear();
                      firePosYs.Clear();
                      firePosZs.Clear();
                      heights.Clear();
                      types.Clear();
                      lines.Clear();
                      nFire = 0;

                      // stepslfirefinal gets one RHR series per fire (with D = 0), and steplfireR
                      // gets the matching diameter series (with RHR = 0); a fire has the same
                      // index in both.
                      List<List<StepLFire>> stepslfirefinal = new List<List<StepLFire>>();
                      List<List<StepLFire>> steplfireR = new List<List<StepLFire>>();
                      try
                      {
                          StreamReader sr = new StreamReader(file);

                          line = sr.ReadLine();
                          while (line != null)
                          {
                              // Blank lines are dropped, so the parser below only sees lines with
                              // content, and 'the next line' means the next non-blank one.
                              if (line.Trim() != "")
                              {
                                  lines.Add(line);
                              }
                              line = sr.ReadLine();
                          }
                          ;
                          sr.Close();
                          //Control Number of Fires
                          for (int firenum = 0; firenum < lines.Count; firenum++)
                          {
                              // The first line containing NFIRE gives the fire count in its second
                              // token. The exception is raised only if no non-empty line has it; a
                              // file with no non-blank lines skips this loop, leaving nFire at 0.
                              if (lines[firenum].Contains("NFIRE"))
                              {
                                  string[] splittedline = Helper.SplitArg(lines[firenum]);
                                  nFire = int.Parse(splittedline[1]);
                                  break;
                              }
                              else if (firenum == lines.Count - 1) throw new System.Exception("No NFIRE defined");
                          }
                          int i = 0;
                          List<double> timesremaindered = new List<double>();
                          List<double> timesrhr = new List<double>();
                          i = 0;
                          // The branches test keywords as substrings, in a fixed order, so the
                          // first matching keyword on a line wins.
                          while (i < lines.Count())
                          {
                              string[] split = Helper.SplitArg(lines[i]);
                              // FIRE_POS takes x, y and z as tokens 1 to 3, parsed with the
                              // invariant culture so the decimal separator is always a dot.
                              if (lines[i].Contains("FIRE_POS"))
                              {
                                  firePosXs.Add(Double.Parse(split[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                  firePosYs.Add(Double.Parse(split[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                  firePosZs.Add(Double.Parse(split[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                              }
                              else if (lines[i].Contains("HEIGHT") & (isHASEMI))
                              {
                                  // HEIGHT counts only for HASEMI files; in LOCAFI files,
                                  // Z_CEILING below fills the same heights list, so both formats
                                  // give one height per fire.
                                  heights.Add(Double.Parse(split[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                              }
                              else if (lines[i].Contains("Z_CEILING") & (isLOCAFI))
                              {
                                  heights.Add(Double.Parse(split[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                              }
                              else if (lines[i].Contains("PLUME_TYPE") & (isLOCAFI))
                              {
                                  // Plume types come only from LOCAFI files; HASEMI fires get an
                                  // empty type later.
                                  types.Add(split[1]);
                              }
                              else if (lines[i].Contains("DIAMETER"))
                              {
                                  // The block reads at least one time/value pair from the line
                                  // after DIAMETER, and keeps reading while the following line is
                                  // not END_DIAM. When it ends, i points at the last pair, and the
                                  // i++ at the bottom moves onto END_DIAM, which matches none of
                                  // the branches.
                                  bool isFound = true;
                                  List<double> valuestemp = new List<double>();
                                  timesremaindered = new List<double>();
                                  while((isFound) && (i+1<lines.Count()))
                                  {
                                      i++;
                                      string[] diamtemp = Helper.SplitArg(lines[i].Trim());
                                      timesremaindered.Add(Double.Parse(diamtemp[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                      valuestemp.Add(Double.Parse(diamtemp[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                    // This looks one line ahead, so the END_DIAM marker line
                                    // itself is never parsed as a pair.
                                    if (lines[i + 1].Contains("END_DIAM")) isFound = false;
                                  }
                                  // isFound remains true only when the lines ran out before an
                                  // END_DIAM marker.
                                  if (isFound) throw new System.Exception("DIAMETER has no END_DIAM");
                                  timeseriesremaindered.Add(timesremaindered);
                                  valuesremaindered.Add(valuestemp);
                              }
                              else if (lines[i].Contains("RHR") && !lines[i].Contains("END_RHR"))
                              {
                                  // The enclosing test excludes END_RHR because that marker also
                                  // contains the text RHR and would otherwise start a new series.
                                  // As in the DIAMETER block, each line up to the one before
                                  // END_RHR is parsed as a time followed by a value.
                                  bool isFound = true;
                                  List<double> valuestemp = new List<double>();
                                  timesrhr = new List<double>();
                                  while ((isFound) && (i + 1 < lines.Count()))
                                  {
                                      i++;
                                      string[] rhrtemp = Helper.SplitArg(lines[i].Trim());
                                      timesrhr.Add(Double.Parse(rhrtemp[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                      valuestemp.Add(Double.Parse(rhrtemp[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture));
                                    if (lines[i + 1].Contains("END_RHR")) isFound = false;
                                  }
                                  if (isFound) throw new System.Exception("DIAMETER has no END_DIAM");
                                  timeseriesrhr.Add(timesrhr);
                                  valuesrhr.Add(valuestemp);
                              }
                              else if (i == lines.Count - 1)
                              {
                                  // These checks run only when the last line is not consumed by
                                  // one of the branches above. They reject a file that has no
                                  // position, height, diameter or RHR at all, whatever its format.
                                  if (firePosXs.Count == 0) throw new System.Exception("No FIRE_POS in HASEMI file");
                                  if (heights.Count == 0) throw new System.Exception("No HEIGHT in HASEMI file");
                                  if (valuesremaindered.Count == 0) throw new System.Exception("No DIAMETERs in HASEMI file");
                                  if (valuesrhr.Count == 0) throw new System.Exception("No RHRs in HASEMI file");
                              }
                              i++;
                          }
                          // Each list must have exactly NFIRE entries, so the i-th position,
                          // height, diameter series and RHR series all describe the same fire.
                          // Plume types are not checked against NFIRE.
                          if (firePosXs.Count != nFire) throw new System.Exception("Some FIRE_POS are missing");
                          if (heights.Count != nFire) throw new System.Exception("Some HEIGHT are missing");
                          if (valuesremaindered.Count != nFire) throw new System.Exception("Some DIAMETERs are missing");
                          if (valuesrhr.Count != nFire) throw new System.Exception("Some RHRs are missing");

                          // Every fire gets two separate series with its position, height and type
                          // repeated in each step.
                          for (int fireC = 0; fireC < valuesremaindered.Count; fireC++)
                          {
                              List<StepLFire> lstpf_tempremaindered = new List<StepLFire>();
                              for (int j = 0; j < valuesremaindered[fireC].Count; j++)
                              {
                                  string type;
                                  // Without PLUME_TYPE lines the type is empty. If only some types
                                  // are given, types[fireC] must still exist for every fire.
                                  if (types.Count == 0) { type = ""; }
                                  else { type = types[fireC]; }
                                  StepLFire stpf_tempremaindered = new StepLFire
                                  {
                                      Time = timeseriesremaindered[fireC][j],
                                      D = valuesremaindered[fireC][j],
                                      RHR = 0,
                                      CenterX = firePosXs[fireC],
                                      CenterY = firePosYs[fireC],
                                      CenterZ = firePosZs[fireC],
                                      Height = heights[fireC],
                                      Type = type,
                                  };
                                  lstpf_tempremaindered.Add(stpf_tempremaindered);
                              }
                              // steplfireR and stepslfirefinal grow together, one entry per fire,
                              // which the interpolation loop below depends on.
                              steplfireR.Add(lstpf_tempremaindered);

                              List<StepLFire> lstpf_tempRHR = new List<StepLFire>();
                              for (int j = 0; j < valuesrhr[fireC].Count; j++)
                              {
                                  string type;
                                  if (types.Count == 0) { type = ""; }
                                  else { type = types[fireC]; }
                                  StepLFire stpf_tempRHR = new StepLFire
                                  {
                                      Time = timeseriesrhr[fireC][j],
                                      D = 0,
                                      RHR = valuesrhr[fireC][j],
                                      CenterX = firePosXs[fireC],
                                      CenterY = firePosYs[fireC],
                                      CenterZ = firePosZs[fireC],
                                      Height = heights[fireC],
                                      Type = type,
                                  };
                                  lstpf_tempRHR.Add(stpf_tempRHR);
                              }
                              stepslfirefinal.Add(lstpf_tempRHR);
                          }

                          // These flags are set only when parsing gets this far without an
                          // exception.
                          if (isHASEMI) HasHasemi = true;
                          if (isLOCAFI) HasLocafi = true;
                      }
                      catch (Exception ex)
                      {
                          // The error is reported and processing goes on. Interpolation below
                          // still runs with whatever fire lists were built, which is none if
                          // parsing failed before the building loop.
                          MessageBox.Show("The HASEMI or LOCAFI file could not be read correctly by DIAMOND : " + ex);
                      }
                      //Ecriture
                      try
                      {
                          // The target list is replaced, not appended to, so an earlier file with
                          // the same suffix is discarded. If nothing was parsed, the list is left
                          // empty.
                          if (isHASEMI) StepsLFireHASEMI = new List<List<StepLFire>>();
                          if (isLOCAFI) StepsLFireLOCAFI = new List<List<StepLFire>>();
                          // The output times come from StepsDisp, so every fire ends with exactly
                          // one sample per displacement step.
                          double[] tdb = new double[StepsDisp.Count];
                          for (int i = 0; i < StepsDisp.Count; i++)
                          {
                              tdb[i] = StepsDisp[i].Time;
                          }
                          for (int i = 0; i < stepslfirefinal.Count; i++)
                          {
                              // The RHR series goes in as instpstmp_r and the diameter series as
                              // instpstmp_d, which matches the overload's parameters.
                              if (isHASEMI) StepsLFireHASEMI.Add(this.interpTimes(stepslfirefinal[i], steplfireR[i], tdb));
                              if (isLOCAFI) StepsLFireLOCAFI.Add(this.interpTimes(stepslfirefinal[i], steplfireR[i], tdb));
                          }
                      }
                      catch (Exception ex)
                      {
                          MessageBox.Show("The Local Fire file could not be interpolated correctly by DIAMOND : " + ex);
                      }
                  }
              }
          }
      }
      
      /// <summary>
      /// Reads a TEM temperature file into one StepTemp for each TIME= block. Each block has a
      /// temperature array with NFIBERBEAM entries. A file containing COLD anywhere gives a single
      /// step at time 0 with every element at 20 instead.
      /// </summary>
      private List<StepTemp> ReadTempTEMFile(string fileName)
      {
          List<StepTemp> stepstemptemp = new List<StepTemp>();

          // VARIABLES POUR STOCKER LES INFORMATIONS TROUVÉES
          int numElements = 0;                             // Nombre d'éléments
          // This scan covers every line, so the last line with a parseable NFIBERBEAM value sets
          // numElements.
          bool foundNFIBERBEAM = false;                    // Vérifier si on a trouvé NFIBERBEAM
          bool isCold = false;

          // 1) OUVRIR LE FICHIER ET LIRE POUR EXTRAIRE NFIBERBEAM
          // Lire toutes les lignes du fichier d'un coup
          string[] allLines = System.IO.File.ReadAllLines(fileName);

          for (int i = 0; i < allLines.Length; i++)
          {
              string line = allLines[i];

              // 2) RECHERCHER LA LIGNE CONTENANT "NFIBERBEAM"
              if (line.Contains("NFIBERBEAM"))
              {
                  string[] parts = line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                  // Chercher l'index de "NFIBERBEAM" dans ce tableau
                  // On suppose qu'après, vient la valeur du nombre d'éléments
                  for (int j = 0; j < parts.Length; j++)
                  {
                      // The value must be the token right after the exact token NFIBERBEAM; a
                      // value that does not parse as an integer is skipped.
                      if (parts[j] == "NFIBERBEAM" && (j + 1) < parts.Length)
                      {
                          if (int.TryParse(parts[j + 1], out numElements))
                          {
                              // On a trouvé NFIBERBEAM
                              foundNFIBERBEAM = true;
                              break;
                          }
                      }
                  }
              }
              // This is a substring test, so any line containing COLD, including inside a longer
              // word, switches to the fixed-temperature branch.
              if (line.Contains("COLD")) { isCold = true; }
          }

          // Vérification : si on n'a pas trouvé NFIBERBEAM, on lance une exception
          if (!foundNFIBERBEAM)
          {
              // Without NFIBERBEAM the array size is unknown, so the method throws instead of
              // returning a partial list.
              throw new System.IO.InvalidDataException("Le mot-clé NFIBERBEAM n'a pas été trouvé dans le fichier.");
          }

          // 3) SEGMENTER LES BLOCS (chaque TIME=... ) ET RÉCUPÉRER LES LIGNES DES ÉLÉMENTS

          int k = 0;
          // Parcours des lignes restantes

          k = 0; // Index pour parcourir les lignes

          //SI PAS FROID, ON TRAITE LES LIGNES
          if (!isCold)
          {
              // Each pass finds the next line containing TIME=, reads its time and then the block
              // of element lines that follows it.
              while (k < allLines.Length)
              {
                  // Trouver la ligne commençant par "TIME="
                  while (k < allLines.Length && !allLines[k].Contains("TIME="))
                  {
                      k++;
                  }

                  // Si on est arrivé à la fin sans trouver "TIME=", on sort du while
                  if (k >= allLines.Length)
                      break;

                  // La ligne courante contient "TIME="
                  StepTemp stp_temp = new StepTemp();
                  string timeLine = allLines[k];
                  int timeIndex = timeLine.IndexOf("TIME=");
                  if (timeIndex >= 0)
                  {
                      string afterTime = timeLine.Substring(timeIndex + "TIME=".Length);
                      string[] parts = afterTime.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                      try
                      {
                          // Only the first token after TIME= is used. An empty remainder throws
                          // IndexOutOfRange and a non-number throws a format error; both are
                          // caught below.
                          stp_temp.Time = double.Parse(parts[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                      }
                      catch (Exception)
                      {
                          // A TIME= line with no valid time is skipped, and the search for the
                          // next one starts from the line after it.
                          k++;
                          continue;
                      }
                  }
                  // k est maintenant la ligne où est "TIME="
                  // Les lignes des éléments se trouvent juste en dessous (k+1)

                  stp_temp.Temperatures = new double[numElements];
                  // filledCount counts only parsed lines. Skipped lines do not leave gaps, so
                  // unfilled slots stay 0 at the end of the array.
                  int filledCount = 0;

                  // On va lire numElements lignes à partir de k+1
                  // (mais on fait attention à ne pas dépasser la fin du fichier)
                  k++;
                  for (int i = 1; i <= numElements; i++)
                  {
                      if ((k + i) >= allLines.Length)
                          break;

                      string elementLine = allLines[k + i];

                      string[] elementParts = elementLine.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                      // The line still uses up one of the numElements slots in this loop, so a
                      // blank line in the block shortens the number of values read.
                      if (elementParts.Length < 2)
                      {
                          // Ligne vide ou malformée, on l'ignore
                          continue;
                      }

                      // Index d'élément = elementParts[0], Température = elementParts[1]
                      try
                      {
                          // The element index in token 0 is ignored; values are stored in file
                          // order, and token 1 is taken as the temperature.
                          stp_temp.Temperatures[filledCount] = double.Parse(elementParts[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                          filledCount++;
                      }
                      catch (Exception)
                      {
                      }
                  }

                  // The step is kept even if fewer than numElements values were read.
                  stepstemptemp.Add(stp_temp);
                  // Continuing the example above, k goes from 11 to 15, the line after the last
                  // element line read.
                  k += numElements + 1;

              }
          }
          //SI FROID, ON NE TRAITE PAS LES LIGNES, ON AJOUTE DES TEMPERATURES à 20 pour chaque element pour toutes les sections
          else
          {
              // With COLD, no TIME= blocks are read; one step at time 0 holds 20 for every
              // element.
              StepTemp stp_temp = new StepTemp();
              stp_temp.Time = 0;
              stp_temp.Temperatures = new double[numElements];
              for (int i = 0; i < numElements; i++)
              {
                  stp_temp.Temperatures[i] = 20;
              }
              stepstemptemp.Add(stp_temp);
          }
          return stepstemptemp;
      }
      
      /// <summary>
      /// Reads a TSH temperature file into one StepTemp for each TIME= block. The array size comes
      /// from the NUMBER OF POSITIONS: line. Unlike the TEM reader, it accepts semicolons and
      /// commas as separators and keeps only blocks in which every position got a value. A COLD
      /// file gives a single step at time 0 with all values at 20.
      /// </summary>
      private List<StepTemp> ReadTempTSHFile(string fileName)
      {
          List<StepTemp> stepsTempTsh = new List<StepTemp>();

          // RÉSULTATS À RÉCUPÉRER
          int numElements = 0;         // Nombre de positions / éléments
          bool foundPositions = false; // Indicateur : a-t-on trouvé la ligne avec le nombre d'éléments ?
          bool isCold = false;

          // The whole file is loaded into memory, and the lines are scanned twice: once for the
          // header keywords and once for the blocks.
          string[] allLines = File.ReadAllLines(fileName);

          // 1) CHERCHER LA LIGNE DU TYPE : NUMBER OF POSITIONS: X
          for (int i = 0; i < allLines.Length; i++)
          {
              // Lines are trimmed before the tests, so leading spaces do not matter for the
              // keywords.
              string line = allLines[i].Trim();

              // Détection du mot-clé
              if (line.Contains("NUMBER OF POSITIONS:"))
              {
                  // On enlève le début "NUMBER OF POSITIONS:" pour récupérer la valeur
                  // Par exemple : "NUMBER OF POSITIONS: 4" => on extrait "4"
                  string tempKey = "NUMBER OF POSITIONS:";
                  int pos = line.IndexOf(tempKey);
                  if (pos >= 0)
                  {
                      string afterKey = line.Substring(pos + tempKey.Length).Trim();
                      // On parse la suite comme un entier
                      string[] parts = afterKey.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                      if (parts.Length > 0)
                      {
                          // Tentative de conversion
                          try
                          {
                              // The last line that parses sets the count. A line that does not
                              // parse leaves the earlier value and does not set foundPositions.
                              numElements = int.Parse(parts[0]);
                              foundPositions = true;
                          }
                          catch (Exception)
                          {
                              // Par robustesse, on garde 0
                          }
                      }
                  }
              }
              // As in the TEM reader, any line containing COLD selects the fixed 20-degree result.
              if (line.Contains("COLD")) { isCold = true; }
          }

          // Si on n'a pas trouvé le nombre de positions, on lève une exception
          if (!foundPositions)
          {
              // Without a position count the block size is unknown, so reading stops here.
              throw new InvalidDataException("Le mot-clé 'NUMBER OF POSITIONS:' n'a pas été trouvé dans le fichier.");
          }

          // 2) SEGMENTATION DES BLOCS
          int index = 0;
          int totalLines = allLines.Length;

          index = 0;
          if (!isCold)
          {
              // Each pass finds the next TIME= line, reads up to numElements + 1 lines after it,
              // and moves forward past the values read.
              while (index < totalLines)
              {
                  // Chercher la ligne contenant "TIME="
                  while (index < totalLines && !allLines[index].Contains("TIME="))
                  {
                      index++;
                  }

                  // Si on est arrivé à la fin sans trouver "TIME=", on sort
                  if (index >= totalLines)
                      break;

                  // On crée un nouveau bloc
                  StepTemp stpTempTsh = new StepTemp();

                  // Récupérer la valeur de TIME (le reste de la ligne après "TIME=")
                  string timeLine = allLines[index];
                  int timeIndex = timeLine.IndexOf("TIME=");
                  if (timeIndex >= 0)
                  {
                      string afterTime = timeLine.Substring(timeIndex + "TIME=".Length).Trim();
                      // The time ends at the first space, tab, semicolon or comma, so a line like
                      // TIME=120; still gives 120.
                      string[] tSplit = afterTime.Split(new char[] { ' ', '\t', ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                      if (tSplit.Length > 0)
                      {
                          try
                          {
                              stpTempTsh.Time = double.Parse(tSplit[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                          }
                          catch (Exception)
                          {
                              // Gérer proprement si la conversion échoue
                              index++;
                              continue;
                          }
                      }
                      else
                      {
                          // Aucune info après TIME= sur la ligne
                          index++;
                          continue;
                      }
                  }
                  else
                  {
                      // Pas de "TIME=" => Sécurité
                      index++;
                      continue;
                  }

                  // Préparer le tableau de températures avec la bonne taille
                  stpTempTsh.Temperatures = new double[numElements];

                  int readCount = 0;

                  // Limiter à la fin du fichier pour éviter index out of bound
                  int linesToRead = Math.Min(numElements, totalLines - index - 1);

                  // On démarre une lecture
                  for (int lineIdx = 1; lineIdx <= linesToRead + 1 && index + lineIdx < totalLines; lineIdx++)
                  {
                      // Blank, short or non-numeric lines do not raise readCount, so they are
                      // skipped without leaving gaps in the array.
                      string lineContent = allLines[index + lineIdx].Trim();
                      if (string.IsNullOrWhiteSpace(lineContent))
                      {
                          // Ligne vide : on l'ignore
                          continue;
                      }

                      string[] parts = lineContent.Split(new char[] { ' ', '\t', ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                      if (parts.Length < 2)
                      {
                          // Ligne malformée (pas assez d'infos)
                          continue;
                      }

                      try
                      {
                          // Token 1 is taken as the temperature. A value read after the array is
                          // full throws IndexOutOfRange, and this catch swallows it too, so at
                          // most numElements values are stored.
                          stpTempTsh.Temperatures[readCount] = double.Parse(parts[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                          readCount++;
                      }
                      catch (Exception)
                      {
                          // Si c'est un élément non numérique (ex : texte), on ignore
                          continue;
                      }
                  }

                  // Si on a rempli le tableau, on l'ajoute à nos résultats
                  if (readCount == numElements)
                  {
                      stepsTempTsh.Add(stpTempTsh);
                  }

                  // On met à jour l'index pour continuer à parcourir le fichier
                  index += readCount + 1;
              }
          }
          else
          {
              // As in the TEM reader, a COLD file gives one step at time 0 with numElements values
              // of 20.
              StepTemp stpTempTsh = new StepTemp();
              stpTempTsh.Time = 0;
              stpTempTsh.Temperatures = new double[numElements];
              for (int i = 0; i < numElements; i++)
              {
                  stpTempTsh.Temperatures[i] = 20;
              }
              stepsTempTsh.Add(stpTempTsh);
          }
          return stepsTempTsh;
      }
      #endregion
  }
}
