/*
 * Backs the options panel for colouring stress results. It keeps a default minimum and maximum for
 * the selected step and stress kind, and lets the user switch between those defaults (auto) and
 * their own bounds. It also turns the chosen range and colour count into a band step and legend
 * rows. setMinMaxFromStepAndStressType loads the defaults from the StepDisp list, the checkbox and
 * spinner handlers keep dudMin, dudMax and the step label in sync, and CalculateValues copies the
 * inputs into fields. The getters return only those copies, so CalculateValues must run before
 * they are read; the legend overload calls it itself.
 */
using Diamond.Common;
using Diamond.Library;
using OxyPlot;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour stressOptions.xaml
    /// </summary>
    public partial class stressOptions : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Text appended after each number in the legend labels; the constructor sets it to an
        /// empty string.
        /// </summary>
        private string units;

        /// <summary>
        /// The auto checkbox state that checkEvent last handled. It starts true, so the box is
        /// taken to be checked when the control is built.
        /// </summary>
        private bool oldState = true;
        private int nbCurves;
        private double stepValue;

        /// <summary>
        /// Bounds read from the current StepDisp for the current stress kind. They are shown in the
        /// spinners whenever auto is checked.
        /// </summary>
        private double maxDefaultValue;
        private double minDefaultValue;

        /// <summary>
        /// The spinner values copied by the last CalculateValues call. They are used for the legend
        /// and the getters.
        /// </summary>
        private double maxSelectedValue;
        private double minSelectedValue;

        /// <summary>
        /// Bounds the user entered in manual mode. checkEvent puts them back into the spinners when
        /// auto is unchecked.
        /// </summary>
        private double maxUserValue;
        private double minUserValue;

        /// <summary>
        /// Index into steps of the step last loaded by setMinMaxFromStepAndStressType.
        /// </summary>
        private int curStep = 0;

        private bool automatic;

        private TypeOfPaint paintType;

        private List<StepDisp> steps;

        /// <summary>
        /// Passed as the last argument to Convertor.GenerateColor for every legend swatch.
        /// </summary>
        public bool isnormalpalette = true;

        /// <summary>
        /// InitializeComponent must run first, because setMinMaxFromStepAndStressType reads and
        /// writes the auto, dudMin and dudMax controls. The first step and StressNx supply the
        /// starting defaults.
        /// </summary>
        public stressOptions(List<StepDisp> _steps)
        {
            InitializeComponent();
            steps = _steps;
            setMinMaxFromStepAndStressType(0, TypeOfStress.StressNx);
            auto.IsEnabled = user.IsEnabled = dudMin.IsEnabled = dudMax.IsEnabled = true;
            units = "";
        }

        /// <summary>
        /// Loads the default range of one stress kind from one step. The spinners are updated only
        /// while auto is checked, so in manual mode the user's bounds stay on screen.
        /// </summary>
        public void setMinMaxFromStepAndStressType(int numStep, TypeOfStress stressType)
        {
            // An index at or past the end of steps leaves every field unchanged. For example, with
            // 3 steps, numStep 3 gives 4 > 3 and the method returns.
            if (numStep + 1 > steps.Count) return;
            curStep = numStep;
            StepDisp curStepDisp = steps[numStep];
            double _minDefaultValue = 0;
            double _maxDefaultValue = 0;
            // A stress kind not listed below keeps both defaults at 0.
            switch (stressType)
            {
                case TypeOfStress.AxialStiffness:
                    _minDefaultValue = curStepDisp.MinAS;
                    _maxDefaultValue = curStepDisp.MaxAS;
                    break;
                case TypeOfStress.BendingStiffness:
                    _minDefaultValue = curStepDisp.MinBS;
                    _maxDefaultValue = curStepDisp.MaxBS;
                    break;
                case TypeOfStress.BendingStiffnessY:
                    _minDefaultValue = curStepDisp.MinBSy;
                    _maxDefaultValue = curStepDisp.MaxBSy;
                    break;
                case TypeOfStress.BendingStiffnessZ:
                    _minDefaultValue = curStepDisp.MinBSz;
                    _maxDefaultValue = curStepDisp.MaxBSz;
                    break;
                case TypeOfStress.AxialForce:
                    _minDefaultValue = curStepDisp.MinAF;
                    _maxDefaultValue = curStepDisp.MaxAF;
                    break;
                case TypeOfStress.BendingMy:
                    _minDefaultValue = curStepDisp.MinBMMy;
                    _maxDefaultValue = curStepDisp.MaxBMMy;
                    break;
                case TypeOfStress.BendingMz:
                    _minDefaultValue = curStepDisp.MinBMMz;
                    _maxDefaultValue = curStepDisp.MaxBMMz;
                    break;
                case TypeOfStress.BendingMw:
                    _minDefaultValue = curStepDisp.MinBMMw;
                    _maxDefaultValue = curStepDisp.MaxBMMw;
                    break;
                case TypeOfStress.ShearVy:
                    _minDefaultValue = curStepDisp.MinVy;
                    _maxDefaultValue = curStepDisp.MaxVy;
                    break;
                case TypeOfStress.ShearVz:
                    _minDefaultValue = curStepDisp.MinVz;
                    _maxDefaultValue = curStepDisp.MaxVz;
                    break;
                case TypeOfStress.StressNx:
                    _minDefaultValue = curStepDisp.MinNx;
                    _maxDefaultValue = curStepDisp.MaxNx;
                    break;
                case TypeOfStress.StressNy:
                    _minDefaultValue = curStepDisp.MinNy;
                    _maxDefaultValue = curStepDisp.MaxNy;
                    break;
                case TypeOfStress.StressNxy:
                    _minDefaultValue = curStepDisp.MinNxy;
                    _maxDefaultValue = curStepDisp.MaxNxy;
                    break;
                case TypeOfStress.StressMx:
                    _minDefaultValue = curStepDisp.MinMx;
                    _maxDefaultValue = curStepDisp.MaxMx;
                    break;
                case TypeOfStress.StressMy:
                    _minDefaultValue = curStepDisp.MinMy;
                    _maxDefaultValue = curStepDisp.MaxMy;
                    break;
                case TypeOfStress.StressMxy:
                    _minDefaultValue = curStepDisp.MinMxy;
                    _maxDefaultValue = curStepDisp.MaxMxy;
                    break;
            }
            minDefaultValue = _minDefaultValue;
            maxDefaultValue = _maxDefaultValue;
            if (auto.IsChecked.Value)
            {
                dudMin.Value = minDefaultValue;
                dudMax.Value = maxDefaultValue;
            }
        }

        /// <summary>
        /// Refills a spinner that was left blank with its DefaultValue, so the other handlers never
        /// see empty text.
        /// </summary>
        private void Dud_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is Xceed.Wpf.Toolkit.DoubleUpDown dud)
                if (dud.Text == null || dud.Text == "") dud.Text = dud.DefaultValue.ToString();
        }

        /// <summary>
        /// Handles the auto checkbox changing state. In auto the spinners are read-only and show
        /// the step defaults; in manual they become editable and show the user's last bounds.
        /// </summary>
        private void checkEvent(object sender, RoutedEventArgs e)
        {
            // Ignores a call when the box is already in the state last handled, so repeated events
            // don't overwrite the spinner values. Otherwise oldState is flipped to match.
            if (oldState == auto.IsChecked.Value) return;
            oldState = !oldState;

            if (auto.IsChecked.Value)
            {
                dudMin.IsReadOnly = dudMax.IsReadOnly = true;

                dudMin.Value = minDefaultValue;
                dudMax.Value = maxDefaultValue;
            } else
            {
                dudMin.IsReadOnly = dudMax.IsReadOnly = false;

                dudMin.Value = minUserValue;
                dudMax.Value = maxUserValue;
            }
        }

        /// <summary>
        /// Refreshes the step label each time a spinner value changes.
        /// </summary>
        private void ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // IsInitialized is false while the XAML is still loading, and at that time some
            // controls may not exist yet. Invalid input leaves the label as it was.
            if (IsInitialized && checkInputs())
            {
                if (auto.IsChecked.Value)
                {
                    // Band width is range / colour count. For example, min 0, max 100 and 5
                    // colours show 20.
                    step.Content = (dudMax.Value.Value - dudMin.Value.Value) / (nbColors.Value.Value);
                }
                else
                {
                    step.Content = (dudMax.Value.Value - dudMin.Value.Value) / (nbColors.Value.Value);
                }
            }
                
        }

        /// <summary>
        /// Accepts only a positive whole colour count plus numeric min and max text. Validation is
        /// done on the Text of each control, not on its Value.
        /// </summary>
        private bool checkInputs()
        {
            if(Library.Validator.IsNumeric(nbColors.Text))
            {
                int val = int.Parse(nbColors.Text);
                if(val <= 0)
                    return false;
            } else
            {
                return false;
            }

            if (!Library.Validator.IsNumeric(dudMin.Text))
                return false;
            if (!Library.Validator.IsNumeric(dudMax.Text))
                return false;
            return true;
        }

        /// <summary>
        /// Copies the spinner values and the mode into fields and derives nbCurves and stepValue.
        /// Invalid input returns early and keeps the previous copies.
        /// </summary>
        public void CalculateValues()
        {
            if (!checkInputs())
            {
                return;
            }
            minSelectedValue = dudMin.Value.GetValueOrDefault();
            maxSelectedValue = dudMax.Value.GetValueOrDefault();
            automatic = auto.IsChecked.GetValueOrDefault();

            
            // Both modes end with a step of range / colour count. With 0 to 100 and 5 colours,
            // auto gives nbCurves 4 and a step of 100 / 5 = 20. Manual gives nbCurves 6 and a step
            // of 100 / (6 - 1) = 20; its two extra curves leave room for the below-min and
            // above-max bands.
            if (automatic)
            {
                nbCurves = (nbColors.Value ?? 1) - 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves + 1);
            } else
            {
                // Manual bounds are saved here so that checkEvent can bring them back after a
                // switch to auto and back again.
                minUserValue = minSelectedValue;
                maxUserValue = maxSelectedValue;
                nbCurves = (nbColors.Value ?? -1) + 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves - 1);
            }
            // The typePlot item index is cast to TypeOfPaint, so the list order must match the
            // order of the enum.
            paintType = (TypeOfPaint)typePlot.SelectedIndex;
        }

        /// <summary>
        /// Adds one legend row (swatch plus label) per band to stackPanel, from the highest band
        /// down. Existing children are not removed here.
        /// </summary>
        public void CalculateValues(ref StackPanel stackPanel)
        {
            CalculateValues();
            WrapPanel wrap;
            if (automatic)
            {
                // With 0 to 100 and 5 colours, the rows read 80 to 100, 60 to 80, and so on down
                // to 0 to 20. Colour index i + 1 is passed with a count of nbCurves + 1, which
                // equals the colour count.
                for (int i = nbColors.Value.GetValueOrDefault() - 1; i >= 0; i--)
                {
                    wrap = new WrapPanel();
                    wrap.Children.Add(
                        new System.Windows.Shapes.Rectangle()
                        {
                            Width = 80,
                            Height = 20,
                            Fill = new System.Windows.Media.SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves + 1, isnormalpalette)),
                            Stroke = System.Windows.Media.Brushes.Black
                        });
                    wrap.Children.Add(new TextBlock()
                    {
                        Text = " " + (minSelectedValue + (i) * stepValue).ToString("G4") + units + " to " + (minSelectedValue + (i + 1) * stepValue).ToString("G4") + units
                    });
                    stackPanel.Children.Add(wrap);
                }
            } else
            {
                // Runs from the colour count down to -1, giving colour count + 2 rows. If nbColors
                // has no value, the start is 0 - 2 = -2 and no row is added.
                for (int i = (nbColors.Value + 2).GetValueOrDefault() - 2; i >= -1; i--)
                {
                    
                    // The top row covers everything above maxSelectedValue. With 5 colours it is i
                    // = 5, using colour index 6 and a count of nbCurves - 1 = 5.
                    if (i == (nbColors.Value + 2).GetValueOrDefault() - 2)
                    {
                        wrap = new WrapPanel();
                        wrap.Children.Add(
                        new System.Windows.Shapes.Rectangle()
                        {
                            Width = 80,
                            Height = 20,
                            Fill = new System.Windows.Media.SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves - 1, isnormalpalette)),
                            Stroke = System.Windows.Media.Brushes.Black,
                        });

                        wrap.Children.Add(new TextBlock()
                        {
                            Text = " > " + maxSelectedValue.ToString("G4") + units
                        });
                        stackPanel.Children.Add(wrap);
                    }
                    else if (i == -1)
                    {
                        // The bottom row covers everything below minSelectedValue and uses colour
                        // index 0.
                        wrap = new WrapPanel();
                        wrap.Children.Add(
                        new System.Windows.Shapes.Rectangle()
                        {
                            Width = 80,
                            Height = 20,
                            Fill = new System.Windows.Media.SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves - 1, isnormalpalette)),
                            Stroke = System.Windows.Media.Brushes.Black
                        });
                        wrap.Children.Add(new TextBlock() {
                            Text = " < " + minSelectedValue.ToString("G4") + units
                        });
                        stackPanel.Children.Add(wrap);
                    }
                    else
                    {
                        // The inner rows are the regular bands. With 0 to 100 and 5 colours, i = 4
                        // gives 80 to 100 and i = 0 gives 0 to 20.
                        wrap = new WrapPanel();
                        wrap.Children.Add(
                            new System.Windows.Shapes.Rectangle()
                            {
                                Width = 80,
                                Height = 20,
                                Fill = new System.Windows.Media.SolidColorBrush(Convertor.GenerateColor(paintType == TypeOfPaint.Gray, i + 1, nbCurves - 1, isnormalpalette)),
                                Stroke = System.Windows.Media.Brushes.Black
                            });
                        wrap.Children.Add(new TextBlock()
                        {
                            Text = " " + (minSelectedValue + (i) * stepValue).ToString("G4") + units +" to " + (minSelectedValue + (i+1) * stepValue).ToString("G4") + units
                        });
                        stackPanel.Children.Add(wrap);
                    }
                }
            }
        }

        /// <summary>
        /// These getters return the values from the last setMinMaxFromStepAndStressType call or
        /// CalculateValues call, not values recomputed from the controls.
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
        /// In auto mode this is the colour count minus 1; in manual mode it is the colour count
        /// plus 1.
        /// </summary>
        public int GetNBCurves()
        {
            return nbCurves;
        }

        public double GetStepValue()
        {
            return stepValue;
        }

        /// <summary>
        /// Setting these changes only the stored bounds, not the spinners. The new values appear
        /// the next time checkEvent switches to manual, and a manual CalculateValues call
        /// overwrites them.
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
