using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace UserInterfaceLibrary.Filtering.Controls
{
    /// <summary>
    /// A text box for a number (<see cref="Value"/>, bound both ways). With <see cref="AllowsMagnitude"/> it takes a
    /// magnitude: the sign of what is typed is dropped. Text that is not a number is put back to the value.
    /// </summary>
    public partial class NumericTextBox : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double), typeof(NumericTextBox),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((NumericTextBox)d).ShowValue()));

        public static readonly DependencyProperty AllowsMagnitudeProperty = DependencyProperty.Register(
            nameof(AllowsMagnitude), typeof(bool), typeof(NumericTextBox), new PropertyMetadata(false));

        public NumericTextBox()
        {
            InitializeComponent();
            ShowValue();
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool AllowsMagnitude
        {
            get => (bool)GetValue(AllowsMagnitudeProperty);
            set => SetValue(AllowsMagnitudeProperty, value);
        }

        private void TextLostFocus(object sender, RoutedEventArgs e)
        {
            if (double.TryParse(text.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value))
            {
                Value = AllowsMagnitude ? Math.Abs(value) : value;
            }
            ShowValue();
        }

        private void ShowValue()
        {
            if (text != null)
            {
                text.Text = Value.ToString(CultureInfo.CurrentCulture);
            }
        }
    }
}
