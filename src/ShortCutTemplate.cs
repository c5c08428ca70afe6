/*
 * Builds and manages one key-mapping row: a combo box choosing a target, a read-only box that
 * records a key combination, and a remove button. The target is one of four fixed tab entries or a
 * macro file from the macro folder. As with macro rows, the rows live in parallel lists whose
 * positions match the children of the main window's keyMappingTable panel, and each remove
 * button's Tag holds that position. Opening a combo box rebuilds its items from disk each time. A
 * key press in a key box replaces its text with a combination such as "Ctrl+Shift+1", after
 * duplicates and F4 or Return are turned away.
 */
using Terminal.Functions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace Terminal
{
    public class ShortCutTemplate
    {
        /// <summary>
        /// Row count: Add_ShortCut_Edit_Table uses the current value as the new Tag and then
        /// increments it, and RemoveTable decrements it.
        /// </summary>
        public int Index
        {
            set;
            get;
        }
        public List<ComboBox> macroComboBoxList = new List<ComboBox>();
        public List<TextBox> shortcutTextBoxList = new List<TextBox>();
        public List<Button> removeButtonList = new List<Button>();

        public Grid Add_ShortCut_Edit_Table()
        {
            BrushConverter brushConverter = new BrushConverter();

            // Two star columns split the width between the combo box and the key box, with 7-px
            // gaps and a 20-px remove button; row 0 holds labels and row 1 the controls.
            Grid new_shortcut_edit_table = new Grid() { Margin = new Thickness(0, 0, 0, 5) };
            new_shortcut_edit_table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(13) });
            new_shortcut_edit_table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            new_shortcut_edit_table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            new_shortcut_edit_table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7) });
            new_shortcut_edit_table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            new_shortcut_edit_table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7) });
            new_shortcut_edit_table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            new_shortcut_edit_table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7) });

            Label label_Label = new Label() { Content = Properties.Resources.Macro, FontSize = 9, VerticalContentAlignment = VerticalAlignment.Bottom, Padding = new Thickness(2, 0, 2, 0) };
            new_shortcut_edit_table.Children.Add(label_Label);

            ComboBox macroComboBox = new ComboBox() { VerticalContentAlignment = VerticalAlignment.Center };
            // Items are filled only when the drop-down opens, so a new combo box starts empty.
            macroComboBox.DropDownOpened += Macro_ComboBox_Dropdown_Opend;
            Grid.SetRow(macroComboBox, 1);
            new_shortcut_edit_table.Children.Add(macroComboBox);
            macroComboBoxList.Add(macroComboBox);

            Label shortcut_Label = new Label() { Content = Properties.Resources.Key, FontSize = 9, VerticalAlignment = VerticalAlignment.Bottom, Padding = new Thickness(2, 0, 2, 0) };
            Grid.SetColumn(shortcut_Label, 2);
            new_shortcut_edit_table.Children.Add(shortcut_Label);

            // Read-only, so its text is set only by the key handler below.
            TextBox shortcutTextBox = new TextBox() { VerticalContentAlignment = VerticalAlignment.Center, IsReadOnly = true };
            shortcutTextBox.PreviewKeyDown += ShortcutTextBox_PreviewKeyDown;
            Grid.SetRow(shortcutTextBox, 1);
            Grid.SetColumn(shortcutTextBox, 2);
            new_shortcut_edit_table.Children.Add(shortcutTextBox);
            shortcutTextBoxList.Add(shortcutTextBox);

            // Tag = Index++ gives the first row 0 and the second 1, leaving Index equal to the row
            // count.
            Button remove_shortcut_table_button = new Button
            {
                Content = "×",
                Height = 20,
                VerticalContentAlignment = VerticalAlignment.Center,
                BorderBrush = (System.Windows.Media.Brush)brushConverter.ConvertFrom("#ff999999"),
                Tag = Index++
            };
            remove_shortcut_table_button.Click += RemoveTable;
            Grid.SetRow(remove_shortcut_table_button, 1);
            Grid.SetColumn(remove_shortcut_table_button, 4);
            new_shortcut_edit_table.Children.Add(remove_shortcut_table_button);
            removeButtonList.Add(remove_shortcut_table_button);

            return new_shortcut_edit_table;
        }

        private void RemoveTable(object sender, RoutedEventArgs e)
        {
            // The Tag indexes both the panel children and the lists, so all must hold the same
            // rows in the same order.
            Button self = sender as Button;

            ((StackPanel)Application.Current.MainWindow.FindName("keyMappingTable")).Children.RemoveAt((int)self.Tag);
            macroComboBoxList.RemoveAt((int)self.Tag);
            shortcutTextBoxList.RemoveAt((int)self.Tag);
            removeButtonList.RemoveAt((int)self.Tag);
            // Example: rows tagged 0, 1, 2; removing Tag 0 turns the remaining Tags 1 and 2 into 0
            // and 1.
            for (int i = (int)self.Tag; i < removeButtonList.Count; i++)
            {
                removeButtonList[i].Tag = (int)removeButtonList[i].Tag - 1;
            }
            Index--;
        }

        private void Macro_ComboBox_Dropdown_Opend(object sender, EventArgs e)
        {
            ComboBox self = sender as ComboBox;
            Macro_ComboBox_Update(self);
        }

        public void Macro_ComboBox_Update(ComboBox comboBox)
        {
            // The selection is saved before Clear empties the items, and it is restored only if
            // the same string is listed again.
            TextBox macrolocation = (Application.Current.MainWindow.FindName("TBox_macrolocation")) as TextBox;
            string value = comboBox.SelectedItem as string;

            comboBox.Items.Clear();

            comboBox.Items.Add(Constants.Expand_Tab);
            comboBox.Items.Add(Constants.Setting_Tab);
            comboBox.Items.Add(Constants.Macro_Tab);
            comboBox.Items.Add(Constants.Shortcut_Tab);
            // Without the folder only the four fixed entries are offered; DirectoryInfo.GetFiles
            // in GetFileList would otherwise throw for a missing folder.
            if (Directory.Exists(macrolocation.Text))
            {
                foreach (string file in FileControl.GetFileList(macrolocation.Text, Constants.Macro_File_Extension, true))
                {
                    comboBox.Items.Add(file);
                }
            }
            if (comboBox.Items.IndexOf(value) >= 0)
            {
                comboBox.SelectedItem = value;
            }
        }

        private void ShortcutTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marks the key handled so it is not processed further as input to the box.
            e.Handled = true;
            KeyControl keyControl = new KeyControl();

            // While Alt is held WPF reports Key.System and puts the real key in SystemKey, so
            // Alt+F yields F here.
            var key = (e.Key == Key.System ? e.SystemKey : e.Key);
            // A modifier pressed alone is ignored, so holding Ctrl waits for the main key instead
            // of recording "Ctrl+LeftCtrl".
            if (key == Key.LeftShift || key == Key.RightShift || key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftAlt || key == Key.RightAlt || key == Key.LWin || key == Key.RWin)
            {
                return;
            }

            // Modifiers are appended in the fixed order Ctrl, Shift, Alt, so one combination
            // always gives one text; top-row digits lose their D prefix, so Ctrl+D1 becomes
            // "Ctrl+1".
            StringBuilder sb = new StringBuilder();
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0) sb.Append("Ctrl+");
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0) sb.Append("Shift+");
            if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0) sb.Append("Alt+");
            sb.Append(keyControl.SystemNumToNum(key.ToString()));

            // The list includes the sender's own box, so entering its current combination again is
            // reported as a duplicate.
            for (int j = 0; j < shortcutTextBoxList.Count; j++)
            {
                if (sb.ToString().Equals(shortcutTextBoxList[j].Text))
                {
                    MessageBox.Show(sb.ToString() + Properties.Resources.Is_Already_Add_Shortcut_Error, Properties.Resources.Error);
                    return;
                }
                else if (key.ToString().Equals("F4") || key.ToString().Equals("Return"))
                {
                    // The test uses the key alone, so F4 or Return with any modifier, Alt+F4
                    // included, is refused.
                    MessageBox.Show(key.ToString() + Properties.Resources.Is_Can_Not_Use, Properties.Resources.Error);
                    return;
                }
            }

            ((TextBox)sender).Text = sb.ToString();
        }
    }
}
