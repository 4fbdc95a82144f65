/*
 * A WPF options panel that sets the value range and the number of colour bands for a legend of
 * per-step results. The constructor stores the step data and seeds a default range from the first
 * step. setMinMaxFromStepAndStressType then picks the range for a chosen step and quantity, and
 * the auto checkbox switches between that default range and a remembered user range.
 * CalculateValues copies the current control values into fields that the getters expose, and its
 * overload also builds the legend rows. The getters reflect the controls only after
 * CalculateValues has run.
 */
using System;
using System.Windows.Controls;
using Diamond.Library;
using Diamond.Common;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit;

namespace Diamond
{
    /// <summary>
    /// Logica di interazione per ngssdOptions.xaml
    /// </summary>
    public partial class ngssdOptions : UserControl
    {
        //valori massimi e minimi
        //tracciatura della curva
        private string units;
        /// <summary>
        /// Mode-dependent count built from nbColors: in automatic mode it is colours minus one, in
        /// user mode colours plus one. With 10 colours that is 9 or 11.
        /// </summary>
        private int nbCurves;
        /// <summary>
        /// Width of one colour band. Both modes work out to (max - min) / colours, so a range of
        /// 0..100 with 10 colours gives 10.
        /// </summary>
        private double stepValue;
        /// <summary>
        /// Range for the current step and quantity, set only by setMinMaxFromStepAndStressType.
        /// </summary>
        private double maxDefaultValue, minDefaultValue;
        /// <summary>
        /// Range read from dudMin and dudMax by the last successful CalculateValues.
        /// </summary>
        private double maxSelectedValue, minSelectedValue;
        /// <summary>
        /// Manual range, saved when CalculateValues runs with auto unchecked and restored by
        /// checkEvent when the user leaves automatic mode.
        /// </summary>
        private double maxUserValue, minUserValue;
        /// <summary>
        /// Mirrors the auto checkbox state, starting checked, so checkEvent can ignore events that
        /// do not change that state.
        /// </summary>
        private bool oldState = true;
        private bool automatic;
        /// <summary>
        /// Taken from typePlot.SelectedIndex by CalculateValues; Gray selects the grey palette in
        /// the legend.
        /// </summary>
        TypeOfPaint paintType;
        /// <summary>
        /// Index of the step last loaded by setMinMaxFromStepAndStressType.
        /// </summary>
        private int curStep = 0;
        /// <summary>
        /// Per-step minimum and maximum of every quantity, indexed by step number.
        /// </summary>
        private List<StepDisp> steps; //dati degli stepsDisponibili    
        /// <summary>
        /// Passed to Convertor.GenerateColor for every legend swatch.
        /// </summary>
        public bool isnormalpalette_shells = true;
        
        /// <summary>
        /// costruttore delle opzioni di visualizzazione
        /// </summary>
        /// <param name="_steps">dati degli step disponibili</param>
        public ngssdOptions(List<StepDisp> _steps)
        {
            // Must run first, because the next call reads auto.IsChecked and writes dudMin and
            // dudMax.
            InitializeComponent();
            steps = _steps;
            // If the list is empty, the guard in the call returns at once and both default values
            // stay 0.
            setMinMaxFromStepAndStressType(0, TypeOfNGSSD.EpsXMean);
            this.auto.IsEnabled = this.user.IsEnabled = this.dudMin.IsEnabled = this.dudMax.IsEnabled = true;
            // Empty, so legend labels carry no unit suffix.
            units = "";
        }

        /// <summary>
        /// Takes the minimum and maximum of one quantity from one step and stores them as the
        /// default range. In automatic mode it also pushes that range into the min and max
        /// controls.
        /// </summary>
        public void setMinMaxFromStepAndStressType(int numStep, TypeOfNGSSD ngssdType)
        {
            // Returns without changing anything when the step does not exist, e.g. with 3 steps
            // and numStep 3.
            if (numStep + 1 > steps.Count)
                return;

            curStep = numStep;

            //carico dati dello step corrente
            StepDisp stepD = steps[numStep];
            double _maxDefaultValue = 0, _minDefaultValue = 0;
            // Mean variants use the raw range, Max variants clamp both bounds to at least 0 and
            // Min variants to at most 0. With MinEpsX -3 and MaxEpsX 5, EpsXMax gives 0..5 and
            // EpsXMin gives -3..0. A type not listed leaves 0..0.
            switch (ngssdType)
            {
                case TypeOfNGSSD.EpsXMean:
                    _minDefaultValue = stepD.MinEpsX;
                    _maxDefaultValue = stepD.MaxEpsX;
                    break;
                case TypeOfNGSSD.EpsXMax:
                    _minDefaultValue = Math.Max(stepD.MinEpsX, 0);
                    _maxDefaultValue = Math.Max(stepD.MaxEpsX, 0);
                    break;
                case TypeOfNGSSD.EpsXMin:
                    _minDefaultValue = Math.Min(stepD.MinEpsX, 0);
                    _maxDefaultValue = Math.Min(stepD.MaxEpsX, 0);
                    break;
                case TypeOfNGSSD.EpsYMean:
                    _minDefaultValue = stepD.MinEpsY;
                    _maxDefaultValue = stepD.MaxEpsY;
                    break;
                case TypeOfNGSSD.EpsYMax:
                    _minDefaultValue = Math.Max(stepD.MinEpsY, 0);
                    _maxDefaultValue = Math.Max(stepD.MaxEpsY, 0);
                    break;
                case TypeOfNGSSD.EpsYMin:
                    _minDefaultValue = Math.Min(stepD.MinEpsY, 0);
                    _maxDefaultValue = Math.Min(stepD.MaxEpsY, 0);
                    break;
                case TypeOfNGSSD.EpsXYMean:
                    _minDefaultValue = stepD.MinEpsXY;
                    _maxDefaultValue = stepD.MaxEpsXY;
                    break;
                case TypeOfNGSSD.EpsXYMax:
                    _minDefaultValue = Math.Max(stepD.MinEpsXY, 0);
                    _maxDefaultValue = Math.Max(stepD.MaxEpsXY, 0);
                    break;
                case TypeOfNGSSD.EpsXYMin:
                    _minDefaultValue = Math.Min(stepD.MinEpsXY, 0);
                    _maxDefaultValue = Math.Min(stepD.MaxEpsXY, 0);
                    break;
                case TypeOfNGSSD.RebarsSAMean:
                    _minDefaultValue = stepD.MinRebarsSA;
                    _maxDefaultValue = stepD.MaxRebarsSA;
                    break;
                case TypeOfNGSSD.RebarsSAMax:
                    _minDefaultValue = Math.Max(stepD.MinRebarsSA,0);
                    _maxDefaultValue = Math.Max(stepD.MaxRebarsSA, 0);
                    break;
                case TypeOfNGSSD.RebarsSAMin:
                    _minDefaultValue = Math.Min(stepD.MinRebarsSA, 0);
                    _maxDefaultValue = Math.Min(stepD.MaxRebarsSA, 0);
                    break;
                case TypeOfNGSSD.SigmaXMean:
                    _minDefaultValue = stepD.MinSigmaX;
                    _maxDefaultValue = stepD.MaxSigmaX;
                    break;
                case TypeOfNGSSD.SigmaXMax:
                    _minDefaultValue = Math.Max(stepD.MinSigmaX, 0);
                    _maxDefaultValue = Math.Max(stepD.MaxSigmaX, 0);
                    break;
                case TypeOfNGSSD.SigmaXMin:
                    _minDefaultValue = Math.Min(stepD.MinSigmaX, 0);
                    _maxDefaultValue = Math.Min(stepD.MaxSigmaX, 0);
                    break;
                case TypeOfNGSSD.SigmaYMean:
                    _minDefaultValue = stepD.MinSigmaY;
                    _maxDefaultValue = stepD.MaxSigmaY;
                    break;
                case TypeOfNGSSD.SigmaYMax:
                    _minDefaultValue = Math.Max(stepD.MinSigmaY, 0);
                    _maxDefaultValue = Math.Max(stepD.MaxSigmaY, 0);
                    break;
                case TypeOfNGSSD.SigmaYMin:
                    _minDefaultValue = Math.Min(stepD.MinSigmaY, 0);
                    _maxDefaultValue = Math.Min(stepD.MaxSigmaY, 0);
                    break;
                case TypeOfNGSSD.SigmaXYMean:
                    _minDefaultValue = stepD.MinSigmaXY;
                    _maxDefaultValue = stepD.MaxSigmaXY;
                    break;
                case TypeOfNGSSD.SigmaXYMax:
                    _minDefaultValue = Math.Max(stepD.MinSigmaXY, 0);
                    _maxDefaultValue = Math.Max(stepD.MaxSigmaXY, 0);
                    break;
                case TypeOfNGSSD.SigmaXYMin:
                    _minDefaultValue = Math.Min(stepD.MinSigmaXY, 0);
                    _maxDefaultValue = Math.Min(stepD.MaxSigmaXY, 0);
                    break;
                case TypeOfNGSSD.RebarsSEMean:
                    _minDefaultValue = stepD.MinRebarsSE;
                    _maxDefaultValue = stepD.MaxRebarsSE;
                    break;
                case TypeOfNGSSD.RebarsSEMax:
                    _minDefaultValue = Math.Max(stepD.MinRebarsSE,0);
                    _maxDefaultValue = Math.Max(stepD.MaxRebarsSE, 0);
                    break;
                case TypeOfNGSSD.RebarsSEMin:
                    _minDefaultValue = Math.Min(stepD.MinRebarsSE, 0);
                    _maxDefaultValue =Math.Min(stepD.MaxRebarsSE, 0);
                    break;
                // For tension, compression and APS, the Mean and Max variants share the same
                // unclamped range, and no Min variant is handled.
                case TypeOfNGSSD.TractDMean:
                case TypeOfNGSSD.TractDMax:
                    _minDefaultValue = stepD.MinTractD;
                    _maxDefaultValue = stepD.MaxTractD;
                    break;
                case TypeOfNGSSD.CompDMean:
                case TypeOfNGSSD.CompDMax:
                    _minDefaultValue = stepD.MinCompD;
                    _maxDefaultValue = stepD.MaxCompD;
                    break;
                case TypeOfNGSSD.APSMean:
                case TypeOfNGSSD.APSMax:
                    _minDefaultValue = stepD.MinApSA;
                    _maxDefaultValue = stepD.MaxApSA;
                    break;
            }

            minDefaultValue = _minDefaultValue;
            maxDefaultValue = _maxDefaultValue;

            // In manual mode the controls keep the values the user typed.
            if (this.auto.IsChecked.Value)
            {
                //cambiano pure quelli utente per facilitare le cose di uno step successivo
                this.dudMin.Value = minDefaultValue;
                this.dudMax.Value = maxDefaultValue;
            }

        }

        /// <summary>
        /// Refills a DoubleUpDown left empty with its DefaultValue, so checkInputs later finds
        /// numeric text.
        /// </summary>
        private void Dud_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is DoubleUpDown)
            {
                DoubleUpDown dud = (DoubleUpDown)sender;
                if (dud.Text == null || dud.Text == "")
                    dud.Text = dud.DefaultValue.ToString();
            }
        }

        /// <summary>
        /// Acts only on a real change of the auto checkbox. Entering auto makes the fields
        /// read-only and shows the defaults. Leaving it makes them editable and restores the saved
        /// user range, which is 0..0 until a manual CalculateValues or the UserMin and UserMax
        /// setters have set it.
        /// </summary>
        private void checkEvent(object sender, RoutedEventArgs e)
        {
            if (oldState == this.auto.IsChecked.Value)
                return; //voglio triggerare solo quando riempio le textbox di massimi e minimi!
            oldState = !oldState;
            if (this.auto.IsChecked.Value)
            {
                this.dudMin.IsReadOnly = this.dudMax.IsReadOnly = true;
                this.dudMin.Value = minDefaultValue;
                this.dudMax.Value = maxDefaultValue;
            }
            else
            {
                this.dudMin.IsReadOnly = this.dudMax.IsReadOnly = false;
                this.dudMin.Value = minUserValue;
                this.dudMax.Value = maxUserValue;
            }
        }

        //valore step
        private void ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Skips updates while the control is still initialising or while inputs are invalid.
            // The label shows (max - min) / colours, so 0..100 with 10 colours shows 10. Both
            // branches compute the same value.
            if (this.IsInitialized && checkInputs())
            {
                if (auto.IsChecked.Value)
                {
                    this.step.Content = (dudMax.Value.Value - dudMin.Value.Value) / nbColors.Value.Value;
                }
                else
                {
                    this.step.Content = (dudMax.Value.Value - dudMin.Value.Value) / nbColors.Value.Value;
                }
            }
        }

        /// <summary>
        /// Requires nbColors to be numeric and greater than zero, and both range fields to be
        /// numeric. It does not check that min is below max.
        /// </summary>
        private bool checkInputs()
        {
            //solo interi
            if (Validator.IsNumeric(nbColors.Text))
            {
                int stroke = Int32.Parse(nbColors.Text);
                if (stroke <= 0)
                {
                    return false;
                }
            }
            else
                return false;

            //numeri generici (interi e non)
            if (!Validator.IsNumeric(dudMin.Text))
                return false;
            else if (!Validator.IsNumeric(dudMax.Text))
                return false;
            return true;
        }

        public void CalculateValues()
        {
            // On invalid input, every field keeps its value from the previous call.
            if (!checkInputs())
            {
                //non serve popup qua perchè lo avrà già controllato quella che m'ha creato
                return;
            }

            minSelectedValue = dudMin.Value.GetValueOrDefault();
            maxSelectedValue = dudMax.Value.GetValueOrDefault();
            automatic = this.auto.IsChecked.GetValueOrDefault();
            if (automatic)
            {
                // With 10 colours, nbCurves is 9 and the step is (max - min) / 10.
                nbCurves = nbColors.Value.GetValueOrDefault(1) - 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves + 1);
            }
            else
            {
                // Saves the manual range so checkEvent can restore it after a switch back from
                // automatic mode.
                minUserValue = minSelectedValue;
                maxUserValue = maxSelectedValue;
                // With 10 colours, nbCurves is 11 and the step is (max - min) / 10.
                nbCurves = nbColors.Value.GetValueOrDefault(-1) + 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves - 1);
            }
            // Casts the selected index directly to the enum, so the order of typePlot items must
            // match TypeOfPaint.
            paintType = (TypeOfPaint)typePlot.SelectedIndex;
        }

        /// <summary>
        /// Refreshes the values, then adds one legend row per band to the given panel, highest band
        /// first. Each row holds a swatch and a label formatted to four significant digits.
        /// </summary>
        public void CalculateValues(ref StackPanel stackPanel)
        {
            CalculateValues();

            //calcolo i valori per il drawing dello StackPanel
            Panel panel;
            TextBlock curTextBlock;
            if (automatic)
            {
                // Automatic mode makes one row per colour, with colour index i + 1 of nbCurves +
                // 1, which equals the colour count. With min 0, step 10 and 10 colours, the top
                // row (i = 9) reads "90 to 100". A null colour count yields no rows.
                for (int i = nbColors.Value.GetValueOrDefault() - 1; i >= 0; i--)
                {
                    panel = new WrapPanel();
                    panel.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves + 1, isnormalpalette_shells)), Stroke = System.Windows.Media.Brushes.Black });
                    curTextBlock = new TextBlock();
                    curTextBlock.Text = " " + (minSelectedValue + i * stepValue).ToString("G4") + units + " to " + (minSelectedValue + (i + 1) * stepValue).ToString("G4") + units;
                    panel.Children.Add(curTextBlock);
                    stackPanel.Children.Add(panel);
                }
            }
            else
            {
                // Manual mode adds two rows beyond the colours. With 10 colours, nbRows is 12 and
                // i runs from 10 down to -1: i = 10 is the "> max" row, 9..0 are the bands and -1
                // is the "< min" row. Colour indices run from 11 down to 0 against a total of
                // nbCurves - 1, which is 10.
                int nbRows = (nbColors.Value + 2).GetValueOrDefault();
                for (int i = nbRows - 2; i >= -1; i--)
                {
                    if (i == nbRows - 2) //limite di sopra
                    {
                        panel = new WrapPanel();
                        panel.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves - 1, isnormalpalette_shells)), Stroke = System.Windows.Media.Brushes.Black });
                        panel.Children.Add(new TextBlock() { Text = " > " + maxSelectedValue.ToString("G4") + units });
                        stackPanel.Children.Add(panel);
                    }
                    else if (i == -1) //limite di sotto
                    {
                        panel = new WrapPanel();
                        panel.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves - 1, isnormalpalette_shells)), Stroke = System.Windows.Media.Brushes.Black });
                        panel.Children.Add(new TextBlock() { Text = " < " + minSelectedValue.ToString("G4") + units });
                        stackPanel.Children.Add(panel);
                    }
                    else
                    {
                        panel = new WrapPanel();
                        panel.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves - 1, isnormalpalette_shells)), Stroke = System.Windows.Media.Brushes.Black });
                        curTextBlock = new TextBlock();
                        curTextBlock.Text = " " + (minSelectedValue + i * stepValue).ToString("G4") + units + " to " + (minSelectedValue + (i + 1) * stepValue).ToString("G4") + units;
                        panel.Children.Add(curTextBlock);
                        stackPanel.Children.Add(panel);
                    }
                }
            }
        }

        /// <summary>
        /// Default bounds come from the last setMinMaxFromStepAndStressType call, not from the
        /// controls.
        /// </summary>
        public double GetDefaultMin()
        {
            return minDefaultValue;
        }

        public double GetDefaultMax()
        {
            return maxDefaultValue;
        }

        /// <summary>
        /// Setting this changes the range that checkEvent restores when leaving automatic mode. It
        /// does not update the controls.
        /// </summary>
        public double UserMin
        {
            get { return minUserValue; }
            set { minUserValue = value; }
        }

        public double UserMax
        {
            get { return maxUserValue; }
            set { maxUserValue = value; }
        }

        /// <summary>
        /// Mode-dependent count (colours - 1 in auto, colours + 1 in manual) as of the last
        /// CalculateValues.
        /// </summary>
        public int GetNBCurves()
        {
            return nbCurves;
        }

        /// <summary>
        /// Values from here down are those stored by the last successful CalculateValues.
        /// </summary>
        public double GetStepValue()
        {
            return stepValue;
        }

        public bool IsAutomatic()
        {
            return automatic;
        }

        public double GetSelectedMin()
        {
            return minSelectedValue;
        }
        public double GetSelectedMax()
        {
            return maxSelectedValue;
        }

        public TypeOfPaint GetPaintType()
        {
            return paintType;
        }

    }
}
