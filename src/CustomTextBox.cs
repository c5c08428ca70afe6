/*
 * TextBox subclass that adds a double FillPercent dependency property and sets its default style
 * key to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Terminal
{
    /// <summary>
    /// custom textbox
    /// https://stackoverflow.com/questions/8150187/custom-textbox-with-background-fill-level-with-text
    /// </summary>
    public class CustomTextBox : TextBox
    {
        public double FillPercent
        {
            get { return (double)GetValue(FillPercentProperty); }
            set { SetValue(FillPercentProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so the value starts at 0.0.
        /// </summary>
        public static readonly DependencyProperty FillPercentProperty =
            DependencyProperty.Register("FillPercent", typeof(double), typeof(CustomTextBox));

        static CustomTextBox()
        {
            // Without this override the control would take the plain TextBox default style, not a
            // style keyed to CustomTextBox.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTextBox),
                new FrameworkPropertyMetadata(typeof(CustomTextBox)));
        }
    }
}
