// Stand-in for the Xceed Extended WPF Toolkit (Xceed.Wpf.Toolkit), which no NuGet registry here serves.
// UpDownBase<T> is the numeric entry behind DoubleUpDown and IntegerUpDown: a TextBox whose Text and
// Value agree, Value kept within Minimum and Maximum, ValueChanged raised whenever Value changes.

using System.Globalization;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>
    /// Unlike the toolkit's UpDownBase, a Control whose template holds a text box and spinner
    /// buttons, this stub is itself the TextBox and has no spinner and no Increment.
    /// </summary>
    public abstract class UpDownBase<T> : TextBox where T : struct, INumber<T>
    {
        #region Dependency properties and routed event

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(T?), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnValueChanged, CoerceValue));

        public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register(
            "DefaultValue", typeof(T?), typeof(UpDownBase<T>), new PropertyMetadata(null));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(T?), typeof(UpDownBase<T>), new PropertyMetadata(null, OnLimitChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(T?), typeof(UpDownBase<T>), new PropertyMetadata(null, OnLimitChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>),
            typeof(UpDownBase<T>));

        #endregion

        private readonly NumberStyles numberStyles;
        private bool synchronizing;

        protected UpDownBase(NumberStyles numberStyles)
        {
            this.numberStyles = numberStyles;
            MinWidth = 60;
            TextAlignment = TextAlignment.Right;
        }

        #region Properties

        public T? Value
        {
            get { return (T?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>The value the callers put back when the entry is left empty.</summary>
        public T? DefaultValue
        {
            get { return (T?)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        public T? Minimum
        {
            get { return (T?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T? Maximum
        {
            get { return (T?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        #endregion

        #region Value and Text kept in agreement

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            if (baseValue == null)
            {
                return null;
            }
            UpDownBase<T> upDown = (UpDownBase<T>)d;
            T value = (T)baseValue;
            T? minimum = upDown.Minimum;
            T? maximum = upDown.Maximum;
            if (minimum.HasValue && value < minimum.Value)
            {
                value = minimum.Value;
            }
            if (maximum.HasValue && value > maximum.Value)
            {
                value = maximum.Value;
            }
            return value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UpDownBase<T> upDown = (UpDownBase<T>)d;
            if (!upDown.synchronizing)
            {
                upDown.UpdateText();
            }
            upDown.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        /// <summary>Writes Value into Text.</summary>
        private void UpdateText()
        {
            T? value = Value;
            synchronizing = true;
            try
            {
                SetCurrentValue(TextProperty,
                    value.HasValue ? value.Value.ToString(null, CultureInfo.CurrentCulture) : string.Empty);
            }
            finally
            {
                synchronizing = false;
            }
        }

        /// <summary>Reads Value from the typed Text: empty gives no value, a number gives that number
        /// (kept within the limits), anything else leaves Value as it was.</summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (synchronizing)
            {
                return;
            }
            string text = Text;
            synchronizing = true;
            try
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    SetCurrentValue(ValueProperty, null);
                }
                else if (T.TryParse(text.Trim(), numberStyles, CultureInfo.CurrentCulture, out T parsed)
                    && T.IsFinite(parsed))
                {
                    SetCurrentValue(ValueProperty, parsed);
                }
            }
            finally
            {
                synchronizing = false;
            }
        }

        /// <summary>When the user leaves the entry, Text shows Value again (limited, formatted).</summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            UpdateText();
        }

        #endregion

        #region Keys

        /// <summary>
        /// In the toolkit, Up and Down keys and the mouse wheel step Value by Increment. In this
        /// stub they do nothing, and only Enter is handled, by writing Value back into Text.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            if (e.Key == Key.Enter)
            {
                UpdateText();
                SelectAll();
                e.Handled = true;
            }
        }

        #endregion
    }
}
