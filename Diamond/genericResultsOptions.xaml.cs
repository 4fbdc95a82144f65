/*
 * Legend options panel for a temperature or warping result. It keeps a default range from the
 * caller and a user range, and shows one or the other in the min and max spinners, depending on
 * the automatic radio button. CalculateValues copies the spinners, colour count and paint combo
 * into fields that the getters return. Its StackPanel overload then builds one swatch-and-label
 * row per colour band, highest first, plus rows for values above the maximum and at or below the
 * minimum in manual mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit;
using Diamond.Common;
using Diamond.Library;

namespace Diamond
{
	/// <summary>
	/// Logique d'interaction pour genericResultsOptions.xaml
	/// </summary>
	public partial class genericResultsOptions : UserControl
	{
        /// <summary>
        /// Suffix added to every legend value: "°C" for temperature, empty for warping, and null
        /// for any other result type, which concatenates as nothing.
        /// </summary>
        private string units;
        //! \brief The number of colors (\p nbcurves + 1) to display
        private int nbCurves = 0;
        private double stepValue = 0;
        private double maxDefaultValue = 0;
        private double minDefaultValue = 0;
        private double maxSelectedValue = 0;
        private double minSelectedValue = 0;
        /// <summary>
        /// Manual range kept while the defaults are displayed, so unchecking automatic restores it;
        /// it is set by CalculateValues in manual mode or through UserMin and UserMax.
        /// </summary>
        private double maxUserValue = 0;
        private double minUserValue = 0;
        private bool automatic = false;
        private Common.TypeOfPaint paintType;
        /// <summary>
        /// Mirrors the automatic radio button, taken as checked at start, so checkEvent can ignore
        /// events that bring no change.
        /// </summary>
        private bool oldState = true;
        public bool isnormalpalette = true;

        public genericResultsOptions(double _min, double _max, Common.ResultType opt)
        {
            InitializeComponent();

            setDefaultMinMax(_min, _max);
            // Only these two result types set a header and units.
            switch(opt)
            {
                case ResultType.Temperature:
                    gbOptions.Header = "Temperature";
                    units = "°C";
                    break;

                case ResultType.Warping:
                    gbOptions.Header = "Warping";
                    units = "";
                    break;
            }
        }

        /// <summary>
        /// Replaces the default range; the spinners are overwritten only in automatic mode, so a
        /// manual range being edited is left alone.
        /// </summary>
        public void setDefaultMinMax(double _min, double _max)
        {
            minDefaultValue = _min;
            maxDefaultValue = _max;

            if(auto.IsChecked.Value == true)
            {
                dudMin.Value = minDefaultValue;
                dudMax.Value = maxDefaultValue;
            }
        }

        //! Triggered when the radio buttons change.
        /*!
		 * \param sender Who sent the message
		 * \param e The arguments
		 */
        public void checkEvent(object sender, RoutedEventArgs e)
        {
            // Returns when the automatic state is the same as at the last call, e.g. a second
            // event raised for the same switch.
            if (oldState == auto.IsChecked.Value)
                return;

            oldState = !oldState;

            // this disables both when clicking on show default
            if(auto.IsChecked.Value == true)
            {
                // The user range is not saved here, so manual edits made since the last
                // CalculateValues are not what reappears when switching back.
                dudMin.IsReadOnly = dudMax.IsReadOnly = true;

                dudMin.Value = minDefaultValue;
                dudMax.Value = maxDefaultValue;
            }
            else
            {
                dudMin.IsReadOnly = dudMax.IsReadOnly = false;

                dudMin.Value = minUserValue;
                dudMax.Value = maxUserValue;
            }
        }

        //! Triggered when the values change.
        /*!
		 * \param sender Who sent the message
		 * \param e The arguments
		 */
        private void valueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if(this.IsInitialized)
            {
                if (checkInputs())
                {
                    // Both branches give range divided by colour count, e.g. 0 to 100 with 5
                    // colours shows 20, unformatted.
                    if(auto.IsChecked.Value == true)
                        step.Content = (dudMax.Value.Value - dudMin.Value.Value) / nbColors.Value.Value;
                    else
                        step.Content = (dudMax.Value.Value -  dudMin.Value.Value) / nbColors.Value.Value;
                }
            }
        }

        /// <summary>
        /// Checks the spinners' text, not their values: the colour count must be numeric and parse
        /// to a positive integer, and min and max must be numeric.
        /// </summary>
        private bool checkInputs()
        {
            // Check the number of colors
            if (Validator.IsNumeric(nbColors.Text))
            {
                int tmp = Int32.Parse(nbColors.Text);

                if (tmp <= 0)
                    return false;
            }
            else
                return false;

            if (!Validator.IsNumeric(dudMin.Text))
                return false;
            else if (!Validator.IsNumeric(dudMax.Text))
                return false;
            else
                return true;
        }

        public void CalculateValues()
        {
            if(!checkInputs())
            {
                return;
            }
            minSelectedValue = dudMin.Value.GetValueOrDefault();
            maxSelectedValue = dudMax.Value.GetValueOrDefault();

           automatic = auto.IsChecked.GetValueOrDefault();


            // Automatic mode splits the range into nbColors bands, e.g. 0 to 100 with 5 colours
            // gives nbCurves 4 and step 100 / 5 = 20.
            if(automatic == true)
            {
                nbCurves = nbColors.Value.GetValueOrDefault(1) - 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves + 1);
            }
            else
            {
                // Manual mode saves the range as the user range and counts the two out-of-range
                // colours, e.g. 5 colours gives nbCurves 6 and step 100 / (6 - 1) = 20.
                minUserValue = minSelectedValue;
                maxUserValue = maxSelectedValue;
                //! We add the "<" color and the "=" color with nbcurves
                nbCurves = nbColors.Value.GetValueOrDefault(-1) + 1;
                stepValue = (maxSelectedValue - minSelectedValue) / (nbCurves - 1);
            }


            // The index is cast directly, so the combo items must follow the TypeOfPaint order.
            paintType = (TypeOfPaint)typePlot.SelectedIndex;
        }

        //! We fill the panel with the colors and the steps according to the GUI
        public void CalculateValues(ref StackPanel stackPanel)
        {
            // On invalid input this returns early, and the rows below use the fields from the
            // previous successful call.
            this.CalculateValues();

            Panel panel;

           // Rows run from the top band down, e.g. 0 to 100 with 5 colours gives 80 to 100 first
           // and 0 to 20 last.
           if(automatic == true)
            {
                for(int i = nbColors.Value.GetValueOrDefault()-1 ; i >= 0; i--)
                {
                    panel = new WrapPanel();
                    panel.Children.Add(new Rectangle(){ Width = 80, Height = 20, Fill = new SolidColorBrush(Library.Convertor.GenerateColor((paintType == TypeOfPaint.Gray), i + 1, nbCurves + 1, isnormalpalette)), Stroke = Brushes.Black });
                    // G4 keeps four significant digits, so 12345.6 prints as 1.235E+04.
                    panel.Children.Add(new TextBlock() { Text = " " + (minSelectedValue + (i * stepValue)).ToString("G4") + units + " to " + (minSelectedValue + ((i + 1) * stepValue)).ToString("G4") + units });

                    stackPanel.Children.Add(panel);
                }
            }
           else
            {
                //we add two for the "<" and the "=".
                int nbc = nbColors.Value.HasValue ? nbColors.Value.Value + 2 : 0;
                // Counting from nbColors down to -1 gives nbColors + 2 rows, e.g. 5 colours over 0
                // to 100 gives > 100, 80 to 100 down to 0 to 20, then <= 0. With no colour count,
                // nbc is 0 and no row is added.
                for (int i = nbc - 2; i >= -1; i--)
                {
                    // >
                    if (i == (nbc-2))
                    {
                        panel = new WrapPanel();
                        panel.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Library.Convertor.GenerateColor((paintType == TypeOfPaint.Gray), i + 1, nbCurves - 1, isnormalpalette)), Stroke = Brushes.Black });
                        panel.Children.Add(new TextBlock() { Text = " > " + maxSelectedValue.ToString("G4") + units});

                        stackPanel.Children.Add(panel);
                    }
                    else if(i == -1)
                    {
                        panel = new WrapPanel();
                        panel.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Library.Convertor.GenerateColor((paintType == TypeOfPaint.Gray), i + 1, nbCurves - 1, isnormalpalette)), Stroke = Brushes.Black });
                        panel.Children.Add(new TextBlock() { Text = " <= " + minSelectedValue.ToString("G4") + units  });

                        stackPanel.Children.Add(panel);
                    }
                    else
                    {
                        panel = new WrapPanel();
                        panel.Children.Add(new Rectangle() { Width = 80, Height = 20, Fill = new SolidColorBrush(Library.Convertor.GenerateColor((paintType == TypeOfPaint.Gray), i + 1, nbCurves - 1, isnormalpalette)), Stroke = Brushes.Black });
                        panel.Children.Add(new TextBlock() { Text = " " + (minSelectedValue + (i * stepValue)).ToString("G4") + units  + " to " + (minSelectedValue + ((i + 1) * stepValue)).ToString("G4") + units + ""});

                        stackPanel.Children.Add(panel);
                    }    
                }
            }
        }

        /// <summary>
        /// These getters return state from the last CalculateValues call, except the defaults,
        /// which come from the constructor or setDefaultMinMax.
        /// </summary>
        public double GetDefaultMin()
        {
            return minDefaultValue;
        }

        public double GetDefaultMax()
        {
            return maxDefaultValue;
        }

        public int GetNBCurves()
        {
            return nbCurves;
        }

        public double GetStepValue()
        {
            return stepValue;
        }

        /// <summary>
        /// UserMin and UserMax let a caller seed the range shown when automatic mode is unchecked.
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

        public Common.TypeOfPaint GetPaintType()
        {
            return paintType;
        }
    }
}
