/*
 * Builds one editable macro row: a command text box above a repeat box (default 1) and a delay box
 * (default 0), with a remove button on the right. Each new row's controls go into four parallel
 * lists, and RemoveTable expects the returned grid to sit at the same position among the children
 * of the main window's MacroEditTable panel, so position i in the panel and in every list is the
 * same row. The remove button's Tag holds that position. Removing a row shifts every later Tag
 * down by one to keep the match. Pressing Enter in a command box clicks the main window's
 * Btn_addmacro.
 */
using System;
using System.Collections.Generic;

using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;

namespace Terminal
{
    public class MacroTemplate
    {
        /// <summary>
        /// Position given to the next row's remove button; AddMacroEditTable reads it without
        /// advancing it, while RemoveTable decrements it.
        /// </summary>
        public int Index
        {
            set;
            get;
        }
        /// <summary>
        /// Parallel lists with one entry per row in panel order; an entry's index equals its row's
        /// button Tag.
        /// </summary>
        public List<TextBox> macroTextlist = new List<TextBox>();
        public List<TextBox> repeatTextBoxlist = new List<TextBox>();
        public List<TextBox> delayTextBoxlist = new List<TextBox>();
        public List<Button> removeButtonlist = new List<Button>();

        public Grid AddMacroEditTable()
        {
            Grid grid_macro_info = new Grid();
            FontFamily consolasFont = new System.Windows.Media.FontFamily("Consolas");
            BrushConverter brushConverter = new BrushConverter();

            // Columns are a star-width text area, a 7-px gap, the 20-px remove button and a 7-px
            // gap; rows are the 20-px command line, a 3-px gap and the 20-px repeat/delay line.
            grid_macro_info.Margin = new Thickness(0, 0, 0, 3);
            grid_macro_info.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(20) });
            grid_macro_info.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(3) });
            grid_macro_info.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(20) });
            grid_macro_info.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid_macro_info.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(7) });
            grid_macro_info.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(20) });
            grid_macro_info.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(7) });

            TextBox macrotext = new TextBox { VerticalContentAlignment = VerticalAlignment.Center, FontFamily = consolasFont };
            {
                macrotext.KeyDown += MacroText_Enter_KeyBind;
                Grid.SetRow(macrotext, 0);
                grid_macro_info.Children.Add(macrotext);
                macroTextlist.Add(macrotext);
            }

            // Four equal columns hold the repeat label, repeat box, delay label and delay box; the
            // grid sits in row 2, column 0, under the command box.
            Grid grid_macro_repeat_delay = new Grid();
            Grid.SetRow(grid_macro_repeat_delay, 2);
            grid_macro_repeat_delay.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid_macro_repeat_delay.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid_macro_repeat_delay.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid_macro_repeat_delay.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid_macro_info.Children.Add(grid_macro_repeat_delay);

            Label label_repeat = new Label
            {
                FontSize = 9,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                Padding = new Thickness(2, 0, 2, 0),
                Content = Properties.Resources.Repeat
            };
            grid_macro_repeat_delay.Children.Add(label_repeat);

            TextBox RepeatTextbox = new TextBox { Text = "1", VerticalContentAlignment = VerticalAlignment.Center, HorizontalContentAlignment = HorizontalAlignment.Right };
            Grid.SetColumn(RepeatTextbox, 1);
            grid_macro_repeat_delay.Children.Add(RepeatTextbox);
            {
                repeatTextBoxlist.Add(RepeatTextbox);
            }

            Label label_delay = new Label
            {
                FontSize = 9,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                Padding = new Thickness(2, 0, 2, 0),
                Content = Properties.Resources.Delay
            };
            Grid.SetColumn(label_delay, 2);
            grid_macro_repeat_delay.Children.Add(label_delay);

            TextBox DelayTextbox = new TextBox { Text = "0", VerticalContentAlignment = VerticalAlignment.Center, HorizontalContentAlignment = HorizontalAlignment.Right };
            Grid.SetColumn(DelayTextbox, 3);
            grid_macro_repeat_delay.Children.Add(DelayTextbox);
            {
                delayTextBoxlist.Add(DelayTextbox);
            }

            // Tag is the current Index as a boxed int, cast back by RemoveTable as this row's
            // position.
            Button remove_button = new Button { Content = "×", Height = 20, VerticalContentAlignment = VerticalAlignment.Center, BorderBrush = (System.Windows.Media.Brush)brushConverter.ConvertFrom("#ff999999"), Tag = Index };
            remove_button.Click += RemoveTable;
            Grid.SetColumn(remove_button, 2);
            // Spans all three rows so the button stands beside both the command line and the
            // repeat/delay line.
            Grid.SetRowSpan(remove_button, 3);
            grid_macro_info.Children.Add(remove_button);
            removeButtonlist.Add(remove_button);

            return grid_macro_info;
        }

        private void RemoveTable(object sender, RoutedEventArgs e)
        {
            // Uses the Tag both as the panel child index and as the list index, so the panel and
            // lists must still hold the same rows in the same order.
            Button self = sender as Button;

            ((StackPanel)Application.Current.MainWindow.FindName("MacroEditTable")).Children.RemoveAt((int)self.Tag);
            macroTextlist.RemoveAt((int)self.Tag);
            repeatTextBoxlist.RemoveAt((int)self.Tag);
            delayTextBoxlist.RemoveAt((int)self.Tag);
            removeButtonlist.RemoveAt((int)self.Tag);
            // Example: rows tagged 0, 1, 2; removing Tag 1 leaves two rows, and the former Tag 2
            // button becomes 1, matching its new list index.
            for (int i = (int)self.Tag; i < removeButtonlist.Count; i++)
            {
                removeButtonlist[i].Tag = (int)removeButtonlist[i].Tag - 1;
            }
            Index--;
        }

        private void MacroText_Enter_KeyBind(object sender, KeyEventArgs e)
        {
            // Looked up on every key press; only Return acts, raising Click on the add button so
            // its Click handlers run as if it were pressed.
            Button btn_addmacro = (Button)Application.Current.MainWindow.FindName("Btn_addmacro");
            if (e.Key == Key.Return)
            {
                btn_addmacro.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, btn_addmacro));
            }
        }
    }
}
