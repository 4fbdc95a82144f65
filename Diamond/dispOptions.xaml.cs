/*
 * Computes a colour-scale range for the displacement values of one step and builds the matching
 * legend rows. The constructor stores the step list and loads step 0. A component change in
 * typeComb reloads the current step. checkEvent switches the spin boxes between the data range and
 * the remembered user range. CalculateValues copies the control values into fields, and its legend
 * overload runs it first and then adds one coloured row per band. The getters return those fields,
 * so they only reflect the controls as of the last CalculateValues or setMinMaxFromStep call.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using Diamond.Common;
using Diamond.Library;
using Xceed.Wpf.Toolkit;

namespace Diamond
{
    /// <summary>
    /// Lógica de interacción para dispOptions.xaml
    /// </summary>
    public partial class dispOptions : UserControl
    {
        /// <summary>
        /// Set to "" in the constructor and appended to every value in the legend labels.
        /// </summary>
        private string units;
        /// <summary>
        /// Set by CalculateValues: the colour count minus one in automatic mode, or plus one in
        /// user mode, where two out-of-range bands are added.
        /// </summary>
        private int nbCurves;
        private double stepValue;

        /// <summary>
        /// Extremes of the chosen component over the current step, as computed by
        /// setMinMaxFromStep.
        /// </summary>
        private double maxDefaultValue;
        private double minDefaultValue;

        /// <summary>
        /// Range held by the spin boxes at the last successful CalculateValues.
        /// </summary>
        private double maxSelectedValue;
        private double minSelectedValue;
        /// <summary>
        /// Range remembered from the last user-mode CalculateValues or set through UserMin/UserMax,
        /// and restored when switching to user mode; both are 0 until then.
        /// </summary>
        private double maxUserValue;
        private double minUserValue;
        
        private bool automatic;

        private TypeOfPaint paintType;
        /// <summary>
        /// Last auto state that checkEvent handled; starts true, so an event arriving while auto is
        /// still checked is ignored.
        /// </summary>
        private bool oldState = true;

        public bool isnormalpalette = true;

        List<StepDisp> steps;

        /// <summary>
        /// Index of the step last loaded, reused when the component selection changes.
        /// </summary>
        private int curStep = 0;

        public dispOptions(List<StepDisp> _steps)
        {
            this.InitializeComponent();


            
            this.steps = _steps;
            // Needs typeComb and auto, which InitializeComponent has already created.
            this.setMinMaxFromStep(0);

            // Setting up the form
            auto.IsEnabled = 
                user.IsEnabled = 
                dudMin.IsEnabled = 
                dudMax.IsEnabled = 
                typeComb.IsEnabled = true;
            this.units = "";
        }

        /// <summary>
        /// Setting up the min and max values with the step variable. Fill the step shown on the Label
        /// </summary>
        public void setMinMaxFromStep(int numStep)
        {
            // An index at or past the end of the list is ignored, and curStep and the defaults
            // keep their previous values.
            if (numStep + 1 > this.steps.Count)
                return;
            curStep = numStep;
            // Starting at the opposite extremes lets the first value replace both; with no
            // displacements the minimum stays MaxValue and the maximum stays MinValue.
            double minimum = double.MaxValue;
            double maximum = double.MinValue;
            StepDisp cur_setp = this.steps[numStep];
            for (int i = 0; i < cur_setp.Displacements.Length; i++)
            {
                Displacement data = cur_setp.Displacements[i];
                Vector3D vals = new Vector3D(data.Displacement1, data.Displacement2, data.Displacement3);
                double curVal;
                // Index 0 is the vector length rounded to 6 decimals; indices 1 to 3 are signed
                // components. For (3, 4, 0), index 0 gives 5 and index 1 gives 3.
                switch (typeComb.SelectedIndex) {
                    case 0:
                        curVal = Math.Round(vals.Length, 6);
                        break;
                    case 1:
                        curVal = vals.X;
                        break;
                    case 2:
                        curVal = vals.Y;
                        break;
                    case 3:
                        curVal = vals.Z;
                        break;
                    default:
                        curVal = 0;
                        break;
                }

                if (curVal < minimum)
                    minimum = curVal;
                if (curVal > maximum)
                    maximum = curVal;
            }
            this.minDefaultValue = minimum;
            this.maxDefaultValue = maximum;

            // The spin boxes are only overwritten in automatic mode, so a range the user typed
            // survives a step or component change.
            if (auto.IsChecked.Value)
            {
                dudMin.Value = this.minDefaultValue;
                dudMax.Value = this.maxDefaultValue;
            }
        }

        /// <summary>
        /// Control if the user selects automatic or User option. 
        /// </summary>
        private void checkEvent(object sender, RoutedEventArgs e)
        {
            // This is in order to prevent the event to be called on sources not intended
            // I say "on sources not intended" because it seems to be called more than 1 time
            // Use of a boolean zone in order to prevent it
            if (this.oldState == auto.IsChecked.Value)
                return;
            // Flipping is enough because the guard above ensures the stored state differs from the
            // check box.
            this.oldState = !this.oldState;
            if (auto.IsChecked.Value)
            {
                // Automatic mode locks the boxes on the data range; user mode unlocks them and
                // restores the last user range.
                dudMin.IsReadOnly =
                    dudMax.IsReadOnly = true;
                dudMin.Value = this.minDefaultValue;
                dudMax.Value = this.maxDefaultValue;
            }
            else
            {
                dudMin.IsReadOnly =
                    dudMax.IsReadOnly = false;
                dudMin.Value = this.minUserValue;
                dudMax.Value = this.maxUserValue;
            }
        }

        private void typeComb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            // Selection events can fire while InitializeComponent is still building controls that
            // setMinMaxFromStep reads.
            if (!this.IsInitialized) return;
            this.setMinMaxFromStep(curStep);
        }

        /// <summary>
        /// Manage the differents types of graphics
        /// </summary>
        private void typePlot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsInitialized) return;
            // All three indices enable the same controls; any other index leaves them as they
            // were.
            switch (typePlot.SelectedIndex)
            {
                case 0:
                case 1:
                case 2:
                    auto.IsEnabled = 
                        user.IsEnabled =
                        dudMin.IsEnabled = 
                        dudMax.IsEnabled = 
                        typeComb.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// When the values changed, generate the value of the step. Use to help the user
        ///  when he's choosing the minimum and maximum values
        /// </summary>
        private void valueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.IsInitialized && checkInputs())
            {
                if (auto.IsChecked.Value)
                {
                    // Band width is the range divided by the colour count; for example min 0, max
                    // 10 and 5 colours show 2. Both branches compute the same value.
                    this.step.Content = (dudMax.Value.Value - dudMin.Value.Value) / nbColors.Value.Value;
                }
                else
                {
                    this.step.Content = (dudMax.Value.Value - dudMin.Value.Value) / nbColors.Value.Value;
                }
            }
        }

        
        
        /// <summary>
        /// Check the inputs that the user gave
        /// </summary>
        /// <returns>Returns if the inputs are correct</returns>
        private bool checkInputs()
        {
            // The colour count must be numeric and positive, and both bounds must be numeric;
            // otherwise no value is computed.
            if (Validator.IsNumeric(this.nbColors.Text))
            {
                int nb = int.Parse(this.nbColors.Text);
                if (nb <= 0)
                    return false;
            }
            else
                return false;

            if (!Validator.IsNumeric(this.dudMin.Text))
                return false;

            if (!Validator.IsNumeric(this.dudMax.Text))
                return false;

            return true;
        }

        /// <summary>
        /// Calculate the values that will be shown and bind to generate the map
        /// </summary>
        public void CalculateValues()
        {
            // On invalid input every field keeps its previous value, so the getters return stale
            // results.
            if (!checkInputs())
                return;
            
            minSelectedValue = dudMin.Value.GetValueOrDefault();
            maxSelectedValue = dudMax.Value.GetValueOrDefault();
            automatic = auto.IsChecked.GetValueOrDefault();
            
            if (this.automatic)
            {
                // Automatic mode splits the range into n bands. With 0 to 10 and n = 5, nbCurves
                // is 4 and the step is 10 / 5 = 2.
                nbCurves = nbColors.Value.GetValueOrDefault(1) - 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves + 1);
            }
            else
            {
                // Saved so that checkEvent can put this range back after a switch to automatic
                // mode and back again.
                minUserValue = minSelectedValue;
                maxUserValue = maxSelectedValue;
                // User mode adds a band below min and one above max. With 0 to 10 and n = 5,
                // nbCurves is 6 and the step is 10 / 5 = 2.
                nbCurves = nbColors.Value.GetValueOrDefault(-1) + 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves - 1);
            }
            // The plot combo index is cast directly to TypeOfPaint, so the item order must match
            // the enum.
            paintType = (TypeOfPaint)typePlot.SelectedIndex;
        }
        /// <summary>
        /// Calculate the values that will be shown
        /// </summary>
        /// <param name="stackPanel">Reference from where it will be put in the legend</param>
        public void CalculateValues(ref StackPanel stackPanel)
        {
            this.CalculateValues();
            WrapPanel wPanel;
            if (this.automatic)
            {
                // Rows are added from the top band down, so the highest values are listed first.
                // With min 0, step 2 and n = 5, the first row (i = 4) reads "8 to 10".
                for (int i = nbColors.Value.GetValueOrDefault() - 1; i >= 0; i--)
                {
                    wPanel = new WrapPanel();
                    // The colour index i + 1 runs from n down to 1, out of nbCurves + 1 = n
                    // colours.
                    wPanel.Children.Add(new Rectangle
                    {
                        Width = 80,
                        Height = 20,
                        Fill = new SolidColorBrush(Convertor.GenerateColor(this.paintType == TypeOfPaint.Gray, i+1, this.nbCurves + 1, isnormalpalette)),
                        Stroke = Brushes.Black
                    });
                    wPanel.Children.Add(new TextBlock
                    {
                        Text = " " + (this.minSelectedValue + (i) * this.stepValue).ToString("G4") + units
                            + " to " + (this.minSelectedValue + (i + 1) * this.stepValue).ToString("G4") + units
                    });
                    stackPanel.Children.Add(wPanel);
                }
            }
            else
            {
                // This local shadows the nbColors control and holds n + 2 rows, so i runs from n
                // down to -1.
                int nbColors = (this.nbColors.Value + 2).GetValueOrDefault();
                for (int i = nbColors-2; i >= -1; i--)
                {
                    // The top row (i = n) covers values above max and takes colour index n + 1 out
                    // of nbCurves - 1 = n.
                    if (i == nbColors - 2)
                    {
                        wPanel = new WrapPanel();
                        wPanel.Children.Add(new Rectangle
                        {
                            Width = 80,
                            Height = 20,
                            Fill = new SolidColorBrush(Convertor.GenerateColor(this.paintType == TypeOfPaint.Gray, i+1, this.nbCurves-1, isnormalpalette)),
                            Stroke = Brushes.Black
                        });
                        wPanel.Children.Add(new TextBlock
                        {
                            Text = " > " + this.maxSelectedValue.ToString("G4") + units
                        });
                        stackPanel.Children.Add(wPanel);
                    }
                    else if (i == -1)
                    {
                        // The bottom row (i = -1) covers values below min and takes colour index
                        // 0.
                        wPanel = new WrapPanel();
                        wPanel.Children.Add(new Rectangle
                        {
                            Width = 80,
                            Height = 20,
                            Fill = new SolidColorBrush(Convertor.GenerateColor(this.paintType == TypeOfPaint.Gray, i+1, this.nbCurves-1, isnormalpalette)),
                            Stroke = Brushes.Black
                        });
                        wPanel.Children.Add(new TextBlock
                        {
                            Text = " < " + this.minSelectedValue.ToString("G4") + units
                        });
                        stackPanel.Children.Add(wPanel);
                    }
                    else
                    {
                        // Rows i = n - 1 down to 0 are labelled as in automatic mode; with min 0,
                        // step 2 and n = 5, row i = 4 reads "8 to 10".
                        wPanel = new WrapPanel();
                        wPanel.Children.Add(new Rectangle
                        {
                            Width = 80,
                            Height = 20,
                            Fill = new SolidColorBrush(Convertor.GenerateColor(this.paintType == TypeOfPaint.Gray, i+1, this.nbCurves-1, isnormalpalette)),
                            Stroke = Brushes.Black
                        });
                        wPanel.Children.Add(new TextBlock
                        {
                            Text = " " + (this.minSelectedValue + (i) * this.stepValue).ToString("G4") + units
                                + " to " + (this.minSelectedValue + (i + 1) * this.stepValue).ToString("G4") + units
                        });
                        stackPanel.Children.Add(wPanel);
                    }
                }
            }
        }

        #region GettersAndSetters

        /// <summary>
        /// The getters return cached fields, not the live control values.
        /// </summary>
        public double GetDefaultMin()
        {
            return this.minDefaultValue;
        }

        public double GetDefaultMax()
        {
            return this.maxDefaultValue;
        }

        public int GetNBCurves()
        {
            return this.nbCurves;
        }

        public double GetStepValue()
        {
            return this.stepValue;
        }

        /// <summary>
        /// Setting these before switching to user mode lets checkEvent load that range into the
        /// spin boxes.
        /// </summary>
        public double UserMin
        {
            get { return this.minUserValue; }
            set { this.minUserValue = value; }
        }
        public double UserMax
        {
            get { return this.maxUserValue; }
            set { this.maxUserValue = value; }
        }

        public bool IsAutomatic()
        {
            return this.automatic;
        }

        public double GetSelectedMin()
        {
            return this.minSelectedValue;
        }

        public double GetSelectedMax()
        {
            return this.maxSelectedValue;
        }

        public TypeOfPaint GetPaintType()
        {
            return this.paintType;
        }
        #endregion
    }
}
