/*
 * Small dialog that asks for a macro file name and reports the result through static fields: value
 * gets the typed text, and isok is true after OK and false otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Terminal
{
    public partial class NewMacroDlg : Window
    {
        /// <summary>
        /// Static, so the caller can read them once the window has closed.
        /// </summary>
        public static string value = "";
        public static bool isok = false;

        public NewMacroDlg()
        {
            InitializeComponent();
            isok = false;
            TBox_macrofilename.Focus();
        }
        private void Macro_Filename_KeyDown_Event(object sender, KeyEventArgs e)
        {
            // Enter and Escape in the name box raise the Click event of OK or Cancel, running the
            // same handlers as a mouse click.
            if (e.Key == Key.Return)
            {
                accept_Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, accept_Button));
            }
            else if (e.Key == Key.Escape)
            {
                cancel_Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, cancel_Button));
            }
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            isok = false;
            this.Close();
        }

        private void Accept_Button_Click(object sender, RoutedEventArgs e)
        {
            value = TBox_macrofilename.Text;
            isok = true;
            this.Close();
        }
    }
}
