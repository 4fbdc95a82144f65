/*
 * A WPF control that sets up colour-legend options for fiber stress, strain or modulus results.
 * The constructor fixes the result kind, and setMinMaxFromStep scans one step, beam and gauss
 * point for the data range. checkEvent switches the min/max boxes between that range and the
 * user's own values. CalculateValues reads the inputs into fields that the getters expose, and its
 * StackPanel overload also builds the legend rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Diamond.Common;
using Diamond.Library;

namespace Diamond
{
    /// <summary>
    /// Lógica de interacción para fiberOptions.xaml
    /// </summary>
    public partial class fiberOptions : UserControl
    {
        /// <summary>
        /// Suffix appended to every legend value text.
        /// </summary>
        private String units;

        /// <summary>
        /// Set by CalculateValues: colour count minus one in automatic mode, plus one in manual
        /// mode.
        /// </summary>
        int nbCurves;
        double stepValue;
        double maxDefaultValue;
        double minDefaultValue;
        double maxSelectedValue;
        double minSelectedValue;
        double maxUserValue;
        double minUserValue;
        /// <summary>
        /// oldState holds the last auto checkbox state seen by checkEvent and starts true;
        /// automatic is copied from the checkbox by CalculateValues.
        /// </summary>
        bool oldState = true, automatic;
        TypeOfPaint paintType;
        ResultType opt;
        List<StepValuesInFibers> steps;
        /// <summary>
        /// Last step, beam and gauss point passed to setMinMaxFromStep.
        /// </summary>
        int curStep = 0;
        int curBeam = 0;
        int curGauss = 0;

        /// <summary>
        /// Passed unchanged to Convertor.GenerateColor for every legend swatch.
        /// </summary>
        public bool isnormalpalette = true;

        /// <summary>
        /// The result kind chooses the group box header and which fiber values setMinMaxFromStep
        /// reads later; any other kind returns before the inputs are enabled.
        /// </summary>
        public fiberOptions(List<StepValuesInFibers> _steps, ResultType _opt) {
            InitializeComponent();
            steps = _steps;
            opt = _opt;
            switch (opt) {
                case ResultType.FiberStresses:
                    gbOptions.Header = "Fiber Stresses";
                    units = "kN/m^2";
                    break;
                case ResultType.FiberStrains:
                    gbOptions.Header = "Fiber Strains";
                    units = "";
                    break;
                case ResultType.FiberModulus:
                    gbOptions.Header = "Fiber Modulus";
                    units = "kN/m^2";
                    break;
                default:
                    return;
            }
            auto.IsEnabled = user.IsEnabled = dudMin.IsEnabled = dudMax.IsEnabled = true;
            units = "";
        }
        /// <summary>
        /// This funciton set the minium and the maximum values of stress/strain/modulus from a specific step, 
        /// beam element and gauss point.
        /// </summary>
        /// <param name="numStep">Number of the analysis step.</param>
        /// <param name="numBeam">Number of the beam element.</param>
        /// <param name="numGauss">Number of gauss point.</param>
        public void setMinMaxFromStep(int numStep, int numBeam, int numGauss) {

            // Out-of-range steps are ignored, so the previous range and current indices stay in
            // place.
            if (numStep + 1 > steps.Count)
                return;

            curStep = numStep;
            curBeam = numBeam;
            curGauss = numGauss;
            double min = Double.MaxValue;
            double max = Double.MinValue;
            double value;
            // A kind other than the three fiber results returns here, after the current indices
            // have already been updated.
            StepValuesInFibers step = steps[numStep];
            FiberValuesInBeamElements fibers = new FiberValuesInBeamElements();
            switch (opt) {
                case ResultType.FiberStresses:
                    fibers = step.StressesInBeamElems;
                    break;
                case ResultType.FiberStrains:
                    fibers = step.StrainsInBeamElems;
                    break;
                case ResultType.FiberModulus:
                    fibers = step.ModulusInBeamElems;
                    break;
                default:
                    return;
            }
            // The (beam, gauss) tuple key must exist in the dictionary, or the indexer throws
            // KeyNotFoundException. An empty list leaves min at Double.MaxValue and max at
            // Double.MinValue.
            for (int i = 0; i < fibers.ValuesInFibers[Tuple.Create(curBeam, curGauss)].Count; i++) {
                value = fibers.ValuesInFibers[Tuple.Create(curBeam, curGauss)][i];
                if (value < min) min = value;
                if (value > max) max = value;
            }
            minDefaultValue = min;
            maxDefaultValue = max;

            // In automatic mode the boxes follow the new range right away. In manual mode the
            // range is only stored until auto is checked again.
            if ((bool)auto.IsChecked) {
                dudMin.Value = minDefaultValue;
                dudMax.Value = maxDefaultValue;
            }

        }

        /// <summary>
        /// oldState makes repeated events with an unchanged checkbox state do nothing. Unchecking
        /// shows the stored user values, which CalculateValues saves in manual mode or which
        /// UserMin/UserMax set.
        /// </summary>
        private void checkEvent(object sender, System.Windows.RoutedEventArgs e) {
            if (oldState == (bool) auto.IsChecked)
                return;

            //this funciton is to avoid multi calls when it changes
            oldState = !oldState;

            if ((bool) auto.IsChecked) {
                dudMin.IsReadOnly = dudMax.IsReadOnly = true;
                dudMin.Value = minDefaultValue;
                dudMax.Value = maxDefaultValue;
            } else {
                dudMin.IsReadOnly = dudMax.IsReadOnly = false;
                dudMin.Value = minUserValue;
                dudMax.Value = maxUserValue;
            }
        }

        private void valueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            // The step label shows range divided by colour count, for example (100 - 0) / 4 = 25.
            if (this.IsInitialized && checkInputs()) {
                if ((bool) auto.IsChecked) {
                    step.Content = (dudMax.Value.Value - dudMin.Value.Value) / nbColors.Value.Value;
                } else {
                    step.Content = (dudMax.Value.Value - dudMin.Value.Value) / nbColors.Value.Value;
                }
            }
        }

        /// <summary>
        /// The colour count must be numeric and greater than zero, and both bounds must be numeric.
        /// Any other input makes the callers skip their work.
        /// </summary>
        private bool checkInputs() {
            if (Validator.IsNumeric(nbColors.Text)) {
                int nb = Int32.Parse(nbColors.Text);
                if (nb <= 0) return false;
            } else return false;
            if (!Validator.IsNumeric(dudMin.Text)) return false;
            if (!Validator.IsNumeric(dudMax.Text)) return false;
            return true;
        }

        /// <summary>
        /// If validation fails, every field keeps the value from the last successful call.
        /// </summary>
        public void CalculateValues() {
            if (!checkInputs())
                return;

            minSelectedValue = dudMin.Value.GetValueOrDefault();
            maxSelectedValue = dudMax.Value.GetValueOrDefault();
            automatic = auto.IsChecked.GetValueOrDefault();

            // Both branches give the same step, range / colour count. Automatic: 4 colours over 0
            // to 100 gives nbCurves 3 and step 100 / 4 = 25. Manual: nbCurves 5 and step 100 / (5
            // - 1) = 25.
            if (automatic) {
                nbCurves = (nbColors.Value ?? 1) - 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves + 1);
            }
            else {
                // Only manual mode stores the bounds as user values, so checkEvent can bring them
                // back later.
                minUserValue = minSelectedValue;
                maxUserValue = maxSelectedValue;
                nbCurves = (nbColors.Value ?? -1) + 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves - 1);
            }

            // The combo box index is cast straight to TypeOfPaint, so item order must match the
            // enum.
            paintType = (TypeOfPaint)typePlot.SelectedIndex;
        }

        /// <summary>
        /// Rows are added to the given panel from the highest band down, after the values are
        /// recalculated.
        /// </summary>
        public void CalculateValues(ref StackPanel stackPanel) {
            CalculateValues();

            if (automatic) {
                // With 0 to 100 and 4 colours, rows run from "75 to 100" at colour index 4 down to
                // "0 to 25" at index 1, each out of nbCurves + 1 = 4.
                for (int i = (nbColors.Value ?? 0) - 1; i >= 0; i--) {
                    WrapPanel newColor = new WrapPanel();
                    newColor.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves + 1, isnormalpalette)), Stroke = Brushes.Black });
                    newColor.Children.Add(new TextBlock() { Text = " " + (minSelectedValue + (i * stepValue)).ToString("G4") + units + " to " + (minSelectedValue + ((i + 1) * stepValue)).ToString("G4") + units });
                    stackPanel.Children.Add(newColor);
                }
            }
            else {
                // Manual mode wraps the bands with two open-ended rows. With 4 colours, i = 4
                // gives "> max" at colour 5, i = 3 to 0 give the bands, and i = -1 gives "< min"
                // at colour 0, each out of nbCurves - 1 = 4.
                int top = nbColors.Value ?? -2;
                for (int i = top; i >= -1; i--) {
                    if (i == top) {
                        WrapPanel newColor = new WrapPanel();
                        newColor.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves - 1, isnormalpalette)), Stroke = Brushes.Black });
                        newColor.Children.Add(new TextBlock() { Text = " > " + maxSelectedValue.ToString("G4") + units });
                        stackPanel.Children.Add(newColor);
                    } else if (i == -1) {
                        WrapPanel newColor = new WrapPanel();
                        newColor.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves - 1, isnormalpalette)), Stroke = Brushes.Black });
                        newColor.Children.Add(new TextBlock() { Text = " < " + minSelectedValue.ToString("G4") + units });
                        stackPanel.Children.Add(newColor);
                    } else {
                        WrapPanel newColor = new WrapPanel();
                        newColor.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves - 1, isnormalpalette)), Stroke = Brushes.Black });
                        newColor.Children.Add(new TextBlock() { Text = " " + (minSelectedValue + (i * stepValue)).ToString("G4") + units + " to " + (minSelectedValue + ((i + 1) * stepValue)).ToString("G4") + units });
                        stackPanel.Children.Add(newColor);
                    }
                }
            }
        }

        /// <summary>
        /// These values come from the last setMinMaxFromStep or CalculateValues call; UserMin and
        /// UserMax can also be set directly.
        /// </summary>
        public double GetDefaultMin() { return minDefaultValue; }
        public double GetDefaultMax() { return maxDefaultValue; }
        public double UserMin { get { return minUserValue; } set { minUserValue = value; } }
        public double UserMax { get { return maxUserValue; } set { maxUserValue = value; } }
        public int GetNBCurves() { return nbCurves; }
        public double GetStepValue() { return stepValue; }
        public bool IsAutomatic() { return automatic; }
        public double GetSelectedMin() { return minSelectedValue; }
        public double GetSelectedMax() { return maxSelectedValue; }
        public TypeOfPaint GetPaintType() { return paintType; }
    }
}
