/*
 * Runs a WPF serial terminal: it configures and opens one SerialPort from the settings controls,
 * shows incoming text in the terminal box, optionally appends it to a capture file, and sends
 * typed text as UTF-8 or as hex byte pairs. Macros are tab-separated text files (text, repeat,
 * delay) edited in a row table and replayed on a background thread through senddata, while file
 * dumps are written in chunks on a second thread. Each successful open starts a watcher thread
 * that polls IsOpen and, when the port goes away, stops the dump and the macro, rescans ports and
 * resets the buttons. Flags such as openstate, receivecheck, macrocheck and logch are shared
 * across the UI, receive, macro, dump and watcher threads, and UI changes from worker threads go
 * through the Dispatcher. Settings and shortcut bindings are read from two files in the current
 * directory at startup and written back when the window closes.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;
using System.IO;

namespace Terminal
{
    public partial class MainWindow : Window
    {
        #region member variable
        /// <summary>
        /// Holds the expanded flag and the column widths that TabExpand switches between.
        /// </summary>
        WindowExpand windowExpand = new WindowExpand();
        /// <summary>
        /// Holds the shortcut rows as parallel lists of combo boxes, key text boxes and remove
        /// buttons; Index is read as the row count when rows are added.
        /// </summary>
        ShortCutTemplate shortCutTemplate = new ShortCutTemplate();
        /// <summary>
        /// One SerialPort is reused for every open; PortOpen and IsUpdatable copy the UI settings
        /// into it before each Open.
        /// </summary>
        SerialPort serialPort = new SerialPort();
        /// <summary>
        /// Created here so StopSendDump can call Stop before any dump has run; each dump start
        /// replaces it with a fresh timer.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Last macro thread that was started; it is not reset to null when the thread ends, so a
        /// null check only means no macro has run yet.
        /// </summary>
        Thread macrothread;
        Thread dumpthread;
        /// <summary>
        /// Time a file dump started; Timer_Tick shows the time elapsed since it.
        /// </summary>
        DateTime starttime;

        /// <summary>
        /// Carries the dump bytes and the offset that SendDump advances; the progress bar is
        /// computed from the two.
        /// </summary>
        DumpFile dumpfile;
        /// <summary>
        /// True after a successful open; PortOpenButton decides between open and close from this
        /// flag rather than from serialPort.IsOpen.
        /// </summary>
        private bool openstate = false;
        /// <summary>
        /// Handshake between execmacro and senddata: the macro thread waits while it is true and
        /// sets it before queuing a send, and the queued send clears it after a successful write.
        /// </summary>
        private bool macrocheck = false;

        /// <summary>
        /// Watcher thread created by each successful open; PortClose aborts it before closing the
        /// port.
        /// </summary>
        Thread disconnect_Checker;
        /// <summary>
        /// Received text waiting to be passed to sendlog; it is emptied right after each call.
        /// </summary>
        String buffer = String.Empty;
        private bool receivecheck;

        /// <summary>
        /// Capture file name, starting with a backslash so it can be appended directly to the log
        /// folder text.
        /// </summary>
        string log_File = string.Empty;
        /// <summary>
        /// Capture switch: sendlog writes only while this is true, and closing the port or a
        /// detected disconnect clears it.
        /// </summary>
        bool logch = false;

        /// <summary>
        /// Parallel to key_Mappings: entry i is the function or macro name bound to the key text in
        /// key_Mappings[i]; Key_Re_Binding fills both and SaveSettings writes them.
        /// </summary>
        List<String> macro_Mappings = new List<string>() { };
        List<String> key_Mappings   = new List<string>();
        #endregion

        #region basic functions
        /// <summary>
        /// InitializeComponent has to run first, because LoadSettings writes into the controls it
        /// creates.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            InitializeProgram();
        }
        /// <summary>
        /// LoadSettings runs first so that the log and macro folders read from the settings file
        /// are the ones checked and created by the two Init calls.
        /// </summary>
        private void InitializeProgram()
        {
            LoadSettings();

            InitLogFile();

            InitMacroLocation();
        }
        /// <summary>
        /// A blank or missing log folder is replaced by a Log folder under the current directory,
        /// and that folder is created if needed.
        /// </summary>
        private void InitLogFile()
        {
            if (TBox_loglocation.Text == String.Empty || !Directory.Exists(TBox_loglocation.Text))
            {
                TBox_loglocation.Text = Environment.CurrentDirectory + "\\Log\\";
            }

            // Only the default folder can still be missing here, since any missing user path was
            // replaced above.
            if (!Directory.Exists(TBox_loglocation.Text))
            {
                Directory.CreateDirectory(TBox_loglocation.Text);
            }
        }
        /// <summary>
        /// Uses the same fallback rule as InitLogFile for the macro folder, then fills both macro
        /// combo boxes from it.
        /// </summary>
        private void InitMacroLocation()
        {
            if (TBox_macrolocation.Text == String.Empty || !Directory.Exists(TBox_macrolocation.Text))
            {
                TBox_macrolocation.Text = Environment.CurrentDirectory + "\\Macro\\";
            }

            if (!Directory.Exists(TBox_macrolocation.Text))
            {
                Directory.CreateDirectory(TBox_macrolocation.Text);
            }

            DirectoryInfo di = new DirectoryInfo(TBox_macrolocation.Text);

            macroupdate(CBox_execmacro, di);
            macroupdate(CBox_macrolist, di);
        }
        /// <summary>
        /// The port is closed first, which stops the dump, macro and watcher threads, and the
        /// settings are saved afterwards.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (serialPort.IsOpen)
            {
                PortClose();
            }

            SaveSettings();
        }
        /// <summary>
        /// Toggles the settings pane by widening or narrowing the window by ExpandedSplitter +
        /// ExpandedSettings. MinWidth is set to 0 before each width change so the new width is not
        /// clamped, then restored to 780 when expanded or 477 when collapsed.
        /// </summary>
        private void TabExpand(object sender, RoutedEventArgs e)
        {
            if (!windowExpand.IsExpanded)
            {
                window.MinWidth = 0;
                window.Width += windowExpand.ExpandedSplitter + windowExpand.ExpandedSettings;
                window.MinWidth = 780;

                Splitter.Width = new GridLength(windowExpand.ExpandedSplitter);
                Settings.Width = new GridLength(windowExpand.ExpandedSettings);

                windowExpand.IsExpanded = true;
            }
            else
            {
                // The columns shrink first, and the window then loses the same amount it gained
                // when expanding, so repeated toggles return to the original width.
                Splitter.Width = new GridLength(windowExpand.Splitter);
                Settings.Width = new GridLength(windowExpand.Settings);

                window.MinWidth = 0;
                window.Width -= windowExpand.ExpandedSplitter + windowExpand.ExpandedSettings;
                window.MinWidth = 477;

                windowExpand.IsExpanded = false;
            }
        }

        #endregion

        #region Macro functions
        /// <summary>
        /// Static row store for the macro editor: parallel lists of text, repeat and delay boxes
        /// and remove buttons, with Index as the current row count.
        /// </summary>
        static MacroTemplate macroTemplate = new MacroTemplate();
        private void Btn_addmacro_Click(object sender, RoutedEventArgs e)
        {
            AddMacroLines(true);

        }
        /// <summary>
        /// Rows can be added only while a macro file is selected. The new row goes at position
        /// Index, after the existing rows, and only a click from the Add button moves focus to it.
        /// </summary>
        private void AddMacroLines(bool isAutoFocus)
        {
            if (CBox_macrolist.SelectedItem != null)
            {
                MacroEditTable.Children.Insert(macroTemplate.Index, macroTemplate.AddMacroEditTable());
            
                if (isAutoFocus == true)
                {
                    macroTemplate.macroTextlist[macroTemplate.Index].Focus();
                }

                // Index is raised after Focus, so Focus used the new row's index; the loop below
                // then checks every row, including the new one.
                macroTemplate.Index++;
                for (int i = 0; i < macroTemplate.Index; i++)
                {
                    // Text that does not parse counts as 0, so a blank or non-numeric delay is
                    // also replaced with 10.
                    int.TryParse(macroTemplate.delayTextBoxlist[i].Text, out int v);
                    if (v < 10)
                    {
                        macroTemplate.delayTextBoxlist[i].Text = "10";

                    }
                }
            }
            else
            {
                MessageBox.Show(Properties.Resources.Create_Macro_First_Error, Properties.Resources.Error);
            }
        }

        /// <summary>
        /// ReadShortcut raises this handler and then addresses the row at shortCutTemplate.Index -
        /// 1 as the one just added.
        /// </summary>
        private void AddKeyMappingButtonClick(object sender, RoutedEventArgs e)
        {
            keyMappingTable.Children.Insert(shortCutTemplate.Index, shortCutTemplate.Add_ShortCut_Edit_Table());
        }

        /// <summary>
        /// Cancelling keeps the current folder. Otherwise the text box is updated before
        /// macroupdate runs, because macroupdate lists the folder named in TBox_macrolocation.Text.
        /// </summary>
        private void Btn_macrolocation_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = Properties.Resources.Macro_Location;
            dlg.SelectedPath = TBox_macrolocation.Text;
            dlg.ShowNewFolderButton = true;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            TBox_macrolocation.Text = dlg.SelectedPath;

            DirectoryInfo di = new DirectoryInfo(dlg.SelectedPath);
            macroupdate(CBox_macrolist, di);
            macroupdate(CBox_execmacro, di);

        }
        /// <summary>
        /// Shared by the macro combo boxes' drop-down opened event; sender is the combo box to
        /// refresh.
        /// </summary>
        private void DropDownOpendMacroUpdate(object sender, EventArgs e)
        {
            DirectoryInfo di = new DirectoryInfo(TBox_macrolocation.Text);

            macroupdate(sender, di);
        }
        /// <summary>
        /// Rebuilds a combo box from the macro folder. The previous selection is kept if its name
        /// is still listed, and the first entry is chosen only when nothing was selected before.
        /// Example: "a" selected, folder holds "b" and "c": after the rebuild nothing is selected.
        /// </summary>
        private void macroupdate(object target, DirectoryInfo di)
        {
            ComboBox comboBox = target as ComboBox;

            String selectedtext = string.Empty;
            if (comboBox.SelectedItem != null)
            {
                selectedtext = comboBox.SelectedItem.ToString();
            }
            // Clearing the items also drops the selection, so for CBox_macrolist the selection
            // handler runs with a null value and empties the editor until a name is selected
            // again.
            comboBox.Items.Clear();

            // The entries are compared with names that carry no extension, as Btn_newmacro_Click
            // selects the bare name and adds the extension only to the path, so the list holds
            // names without the extension.
            List<string> list = Functions.FileControl.GetFileList(TBox_macrolocation.Text, Constants.Macro_File_Extension, true);

            foreach (var item in list)
            {
                comboBox.Items.Add(item);
                if (item.Equals(selectedtext))
                {
                    comboBox.SelectedItem = selectedtext;
                }
            }

            if (selectedtext.Equals(string.Empty))
            {
                if (list.Count != 0)
                {
                    comboBox.SelectedItem = list[0];
                }
                else
                {
                    return;
                }
            }
        }
        /// <summary>
        /// NewMacroDlg reports through the static isok and value, which are read after ShowDialog
        /// returns. An existing file of the same name is left as it is and nothing changes.
        /// </summary>
        private void Btn_newmacro_Click(object sender, RoutedEventArgs e)
        {
            if (TBox_macrolocation.Text != "")
            {
                String text = "";
                NewMacroDlg newmacro = new NewMacroDlg
                {
                    Owner = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };

                newmacro.ShowDialog();
                if (NewMacroDlg.isok == true)
                {
                    text = NewMacroDlg.value;
                    if (text != "")
                    {
                        DirectoryInfo di = new DirectoryInfo(TBox_macrolocation.Text);

                        String filepath = TBox_macrolocation.Text + "\\" + text + Constants.Macro_File_Extension;
                        if (!File.Exists(filepath))
                        {
                            try
                            {
                                // Creates an empty macro file. Selecting it then loads zero lines,
                                // which removes every row from the editor.
                                File.Create(filepath).Close();
                                macroupdate(CBox_macrolist, di);
                                CBox_macrolist.SelectedItem = text;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, Properties.Resources.Error);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the file matching the selected name plus extension, clicks each row's remove
        /// button from the last row to the first to empty the editor, then refreshes both lists.
        /// </summary>
        private void Btn_deletemacro_Click(object sender, RoutedEventArgs e)
        {
            if (TBox_macrolocation.Text != "" && CBox_macrolist.SelectedValue != null)
            {
                DirectoryInfo di = new DirectoryInfo(TBox_macrolocation.Text);

                FileInfo[] fi = di.GetFiles();

                foreach (FileInfo fileInfo in fi)
                {
                    if (fileInfo.Name.Equals(CBox_macrolist.SelectedValue.ToString() + Constants.Macro_File_Extension))
                    {
                        fileInfo.Delete();
                    }
                }

                for(int i = macroTemplate.Index - 1; i >= 0; i--)
                {
                    macroTemplate.removeButtonlist[i].RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, macroTemplate.removeButtonlist[i]));
                }
                macroupdate(CBox_macrolist, di);
                macroupdate(CBox_execmacro, di);
            }
        }

        /// <summary>
        /// Returns false when a row's delay is below 10. The one exception is the final row with
        /// repeat 1 and delay 0, which is accepted. On the first failing row, every later row with
        /// a delay below 10 is raised to 10, so the next save can pass.
        /// </summary>
        public Boolean isSaveMacro()
        {
            for (int i = 0; i < macroTemplate.Index; i++)
            {
                int.TryParse(macroTemplate.repeatTextBoxlist[i].Text, out int r);
                int.TryParse(macroTemplate.delayTextBoxlist[i].Text, out int v);
                if (v < 10)
                {
                    // Example: delays "10", "5", "0" with repeat "1" on the last row: row 1 fails
                    // first, rows 1 and 2 both become 10, and the method returns false.
                    if (i == macroTemplate.Index - 1 && r == 1 && v == 0)
                    {
                        break;
                    }
                    MessageBox.Show("매크로 delay의 최솟값은 10입니다.");
                    for (int j = i; j < macroTemplate.Index; j++)
                    {
                        int.TryParse(macroTemplate.delayTextBoxlist[j].Text, out int val);
                        if (val < 10)
                        {
                            macroTemplate.delayTextBoxlist[j].Text = "10";

                        }
                    }
                    return false;
                }
            }
            return true;
        }

        private void Btn_savemacro_Click(object sender, RoutedEventArgs e)
        {
            if (isSaveMacro())
            {
                if (TBox_macrolocation.Text != "" && CBox_macrolist.SelectedValue != null)
                {
                    // Overwrites the file with one line per row in the form text TAB repeat TAB
                    // delay, the same layout that the selection handler and execmacro split on.
                    StreamWriter sw = new StreamWriter(TBox_macrolocation.Text + "\\" + CBox_macrolist.SelectedValue.ToString() + Constants.Macro_File_Extension);
                    for (int i = 0; i < macroTemplate.macroTextlist.Count; i++)
                    {
                        sw.WriteLine(macroTemplate.macroTextlist[i].Text + '\t' + macroTemplate.repeatTextBoxlist[i].Text + '\t' + macroTemplate.delayTextBoxlist[i].Text);
                    }
                    sw.Close();
                }
            }
        }
        /// <summary>
        /// Loads the selected macro file into the editor. Rows are added or removed until their
        /// count matches the number of lines, and the fields are then filled from each line's
        /// tab-separated parts.
        /// </summary>
        private void CBox_macrolist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TBox_macrolocation.Text != "" && CBox_macrolist.SelectedValue != null)
            {
                DirectoryInfo di = new DirectoryInfo(TBox_macrolocation.Text);

                FileInfo[] fi = di.GetFiles();

                foreach (FileInfo fileInfo in fi)
                {
                    if (fileInfo.Name.Equals(CBox_macrolist.SelectedValue.ToString() + Constants.Macro_File_Extension))
                    {
                        string[] lines = System.IO.File.ReadAllLines(TBox_macrolocation.Text + "\\" + fileInfo.Name);

                        // AddMacroLines(false) adds rows without moving focus. The delay clamp it
                        // runs is harmless here, because every row is overwritten below.
                        if (lines.Length > macroTemplate.macroTextlist.Count)
                        {
                            for (int i = macroTemplate.macroTextlist.Count; i < lines.Length; i++)
                            {
                                AddMacroLines(false);
                            }
                        }
                        // Surplus rows are removed from the end by clicking their own remove
                        // buttons.
                        if (lines.Length < macroTemplate.macroTextlist.Count)
                        {
                            for (int i = macroTemplate.macroTextlist.Count; i > lines.Length; i--)
                            {
                                macroTemplate.removeButtonlist[i - 1].RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, macroTemplate.removeButtonlist[i - 1]));
                            }
                        }

                        for (int i = 0; i < lines.Length; i++)
                        {
                            // Part 0 is the text sent, part 1 the repeat count and part 2 the
                            // delay in milliseconds.
                            var tmp = lines[i].Split('\t');
                            macroTemplate.macroTextlist[i].Text = tmp[0];
                            macroTemplate.repeatTextBoxlist[i].Text = tmp[1];
                            macroTemplate.delayTextBoxlist[i].Text = tmp[2];
                        }
                    }
                }
            }
            else
            {
                // A cleared selection, for example during macroupdate, empties the editor.
                if (CBox_macrolist.SelectedValue == null)
                {
                    for (int i = macroTemplate.macroTextlist.Count; i > 0; i--)
                    {
                        macroTemplate.removeButtonlist[i - 1].RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, macroTemplate.removeButtonlist[i - 1]));
                    }
                }
            }
        }

        #endregion

        #region Serial port functions

        private void ScanPort_Event(object sender, EventArgs e)
        {
            ScanPort();
        }

        /// <summary>
        /// GetPortNames runs on the calling thread, but the combo box is rebuilt on the UI thread
        /// because the watcher thread also calls this. The selection is kept if that port still
        /// exists.
        /// </summary>
        private void ScanPort()
        {
            string[] ports = SerialPort.GetPortNames();
            string selectedItem = string.Empty;

            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate {
                if (portComboBox.SelectedItem != null)
                {
                    selectedItem = portComboBox.SelectedItem.ToString();
                }
                portComboBox.Items.Clear();

                foreach (string port in ports)
                {
                    portComboBox.Items.Add(port);
                    if (port.Equals(selectedItem))
                    {
                        portComboBox.SelectedItem = selectedItem;
                    }
                }
            }));

        }

        /// <summary>
        /// Toggles the port from openstate: open when false, close when true.
        /// </summary>
        private void PortOpenButton(object sender, RoutedEventArgs e)
        {
            if (!openstate)
            {
                PortOpen();
            }
            else
            {
                PortClose();
            }

        }

        /// <summary>
        /// Reapplies the settings to an open port; the update button is enabled only while the port
        /// is open. Raising the open button's click with openstate true runs PortClose first.
        /// </summary>
        private void UpdateButtonClick(object sender, RoutedEventArgs e)
        {
            if (portComboBox.SelectedItem == null)
            {
                MessageBox.Show(Properties.Resources.Port_Not_Selected_Error, Properties.Resources.Error);
                return;
            }

            portOpenButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, portOpenButton));

            if (!serialPort.IsOpen)
            {
                // IsUpdatable reopens with the current settings. When it fails, Open is tried
                // again with whatever properties it had already applied, and errors go only to the
                // console.
                if (!IsUpdatable())
                {
                    try
                    {
                        serialPort.Open();
                        serialPort.DataReceived += DataReceivedHandler;
                        receivecheck = false;

                        disconnect_Checker = new Thread(SerialPort_Disconnected_Checker);
                        disconnect_Checker.Start();

                        portOpenButton.Content = Properties.Resources.Close;
                        portUpdateButton.IsEnabled = true;
                        openstate = true;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);

                    }
                }
            }
        }
        /// <summary>
        /// Copies the port name, baud, data bits, stop bits, parity and flow control into
        /// serialPort. Combo text outside the listed cases returns without opening, and openstate
        /// is set only after Open succeeds.
        /// </summary>
        private void PortOpen()
        {
            if (portComboBox.SelectedItem != null)
            {
                serialPort.PortName = portComboBox.SelectedItem.ToString();

                // A baud text that is not a positive number keeps the port's previous BaudRate.
                if (Int32.TryParse(boudRate.Text, out int v) && v > 0)
                {
                    serialPort.BaudRate = v;
                }

                string item;
                // The selected item's text must be exactly "7 bits" or "8 bits"; any other text
                // leaves the port closed.
                item = (dataBits.SelectedItem as ComboBoxItem).Content.ToString();
                if (item != null)
                {
                    switch (item)
                    {
                        case "7 bits":
                            serialPort.DataBits = 7;
                            break;
                        case "8 bits":
                            serialPort.DataBits = 8;
                            break;
                        default:
                            return;
                    }
                }
                else
                {
                    return;
                }

                item = (stopBits.SelectedItem as ComboBoxItem).Content.ToString();
                if (item != null)
                {
                    switch (item)
                    {
                        case "1 bit":
                            serialPort.StopBits = StopBits.One;
                            break;
                        case "2 bits":
                            serialPort.StopBits = StopBits.Two;
                            break;
                        default:
                            return;
                    }
                }
                else
                {
                    return;
                }

                item = (parity.SelectedItem as ComboBoxItem).Content.ToString();
                if (item != null)
                {
                    switch (item)
                    {
                        case "None":
                            serialPort.Parity = Parity.None;
                            break;
                        case "Odd":
                            serialPort.Parity = Parity.Odd;
                            break;
                        case "Even":
                            serialPort.Parity = Parity.Even;
                            break;
                        default:
                            return;
                    }
                }
                else
                {
                    return;
                }

                // Only the None and RTS/CTS radio buttons are handled; if neither is checked, an
                // error is shown and the port is not opened.
                if ((bool)radio_FlowControl_None.IsChecked)
                {
                    serialPort.Handshake = Handshake.None;
                }
                else if ((bool)radio_FlowControl_RTSCTS.IsChecked)
                {
                    serialPort.Handshake = Handshake.RequestToSend;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Radio_Button_Error, Properties.Resources.Error);
                    return;
                }

                try
                {
                    serialPort.Open();
                    // PortClose removes this handler again, so each open adds it back exactly
                    // once.
                    serialPort.DataReceived += DataReceivedHandler;

                    // This clears a receivecheck flag that may have been left set when a handler
                    // was cut off by a close, so reading can resume.
                    receivecheck = false;
                    portOpenButton.Content = Properties.Resources.Close;
                    portUpdateButton.IsEnabled = true;

                    disconnect_Checker = new Thread(SerialPort_Disconnected_Checker);
                    disconnect_Checker.Start();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }

                openstate = true;

            }
        }

        /// <summary>
        /// Stops the dump first, so its output buffer is discarded while the port is still open.
        /// The macro and the watcher are then aborted before Close, so the watcher does not treat
        /// this close as a disconnect. The capture is switched off as well.
        /// </summary>
        private void PortClose()
        {
            StopSendDump();

            if (macrothread != null)
            {
                macrothread.Abort();
                Btn_execmacro.Content = Properties.Resources.Execute;
            }

            try
            {
                // The try also covers a watcher field that is still null.
                disconnect_Checker.Abort();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            try
            {
                serialPort.DataReceived -= DataReceivedHandler;
                serialPort.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.Error);
            }

            // Capture stops with the port, so the next capture needs a new Capture click and a new
            // file name.
            logch = false;
            Btn_capture.Content = "Capture";
            TBox_logfilename.IsReadOnly = false;
            portOpenButton.Content = Properties.Resources.Open;
            portUpdateButton.IsEnabled = false;
            openstate = false;
        }

        /// <summary>
        /// Works like PortOpen, except that it returns the outcome. A missing port selection does
        /// nothing and returns true; a bad baud, unknown combo text, no flow option or a failing
        /// Open returns false.
        /// </summary>
        private bool IsUpdatable()
        {
            if (portComboBox.SelectedItem != null)
            {
                serialPort.PortName = portComboBox.SelectedItem.ToString();

                // Unlike PortOpen, a bad baud value here stops the update instead of keeping the
                // old rate.
                if (Int32.TryParse(boudRate.Text, out int v) && v > 0)
                {
                    serialPort.BaudRate = v;
                }
                else
                {
                    return false;
                }

                string item;
                item = (dataBits.SelectedItem as ComboBoxItem).Content.ToString();
                if (item != null)
                {
                    switch (item)
                    {
                        case "7 bits":
                            serialPort.DataBits = 7;
                            break;
                        case "8 bits":
                            serialPort.DataBits = 8;
                            break;
                        default:
                            return false;
                    }
                }
                else
                {
                    return false;
                }

                item = (stopBits.SelectedItem as ComboBoxItem).Content.ToString();
                if (item != null)
                {
                    switch (item)
                    {
                        case "1 bit":
                            serialPort.StopBits = StopBits.One;
                            break;
                        case "2 bits":
                            serialPort.StopBits = StopBits.Two;
                            break;
                        default:
                            return false;
                    }
                }
                else
                {
                    return false;
                }

                item = (parity.SelectedItem as ComboBoxItem).Content.ToString();
                if (item != null)
                {
                    switch (item)
                    {
                        case "None":
                            serialPort.Parity = Parity.None;
                            break;
                        case "Odd":
                            serialPort.Parity = Parity.Odd;
                            break;
                        case "Even":
                            serialPort.Parity = Parity.Even;
                            break;
                        default:
                            return false;
                    }
                }
                else
                {
                    return false;
                }

                if ((bool)radio_FlowControl_None.IsChecked)
                {
                    serialPort.Handshake = Handshake.None;
                }
                else if ((bool)radio_FlowControl_RTSCTS.IsChecked)
                {
                    serialPort.Handshake = Handshake.RequestToSend;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Radio_Button_Error, Properties.Resources.Error);
                    return false;
                }

                try
                {
                    serialPort.Open();
                    serialPort.DataReceived += DataReceivedHandler;

                    receivecheck = false;

                    // After reopening, bytes left in either buffer are dropped, so nothing from
                    // before the update is sent or shown.
                    serialPort.DiscardOutBuffer();
                    serialPort.DiscardInBuffer();

                    disconnect_Checker = new Thread(SerialPort_Disconnected_Checker);
                    disconnect_Checker.Start();

                    portOpenButton.Content = Properties.Resources.Close;
                    portUpdateButton.IsEnabled = true;
                    openstate = true;

                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        #endregion


        #region Send functions
        /// <summary>
        /// Sends the send box text. Non-empty text is first pushed to the top of the history list.
        /// Hex mode sends raw bytes parsed from pairs of hex digits, and ASCII mode goes through
        /// senddata. With an empty box, only the selected CR/LF is sent.
        /// </summary>
        private void SendButtonClick(object sender, RoutedEventArgs e)
        {
            String returnArgs = string.Empty;
            string data = sendBox.Text;

            if (PortOpenCheck())
            {
                if (!data.Equals(""))
                {
                    sendBox.Items.Insert(0, data);
                    sendBox.Text = "";
                }

                // In hex mode, CR and LF are appended as the hex digits 0D and 0A. Example: "4142"
                // with both checked becomes "41420D0A", which is written as 0x41 0x42 0x0D 0x0A.
                if ((bool)send_HEX_RadioBox.IsChecked)
                {
                    if ((bool)carrageReturnCheckBox.IsChecked)
                    {
                        returnArgs += "0D";
                    }

                    if ((bool)lineFeedCheckBox.IsChecked)
                    {
                        returnArgs += "0A";
                    }
                    string sendmessage = data + returnArgs;
                    // The text needs an even number of hex digits. Every pair is parsed before
                    // anything is written, so a bad pair such as "4G" sends nothing. Spaces count
                    // as characters, so "41 42" has five and is rejected.
                    if (sendmessage.Length % 2 == 0)
                    {
                        byte[] temp = new byte[sendmessage.Length / 2];
                        for (int i = 0; i < temp.Length; i++)
                        {
                            string sub = sendmessage.Substring(i * 2, 2);
                            try
                            {
                                temp[i] = byte.Parse(sub, System.Globalization.NumberStyles.HexNumber);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, Properties.Resources.Error);
                                return;
                            }
                        }
                        serialPort.Write(temp, 0, temp.Length);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Invalid_Data_Error, Properties.Resources.Error);
                        return;
                    }

                }
                else
                {   // ASCII
                    senddata(data);
                }

                // DropDownScrollViewer is the scroll viewer part of the ComboBox template;
                // scrolling it to the top shows the entry just added.
                ScrollViewer scrollViewer = sendBox.Template.FindName("DropDownScrollViewer", sendBox) as ScrollViewer;
                scrollViewer.ScrollToTop();
            }

        }

        /// <summary>
        /// Shows an error and returns false when the port is not open.
        /// </summary>
        private Boolean PortOpenCheck()
        {
            try
            {
                if (serialPort.IsOpen == false)
                {
                    MessageBox.Show(Properties.Resources.Port_is_Not_Opened_Error, Properties.Resources.Error);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Queues the whole send on the UI thread at Background priority and returns at once, so
        /// macro callers continue before the write happens. The text plus the selected CR/LF is
        /// sent as UTF-8.
        /// </summary>
        private void senddata(string data)
        {
            String returnArgs = string.Empty;

            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                if ((bool)carrageReturnCheckBox.IsChecked)
                {
                    returnArgs += "\r";
                }

                if ((bool)lineFeedCheckBox.IsChecked)
                {
                    returnArgs += "\n";
                }

                string tmp = data + returnArgs;

                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(tmp);

                try
                {
                    serialPort.Write(bytes, 0, bytes.Length);

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Properties.Resources.Error);
                    // A failed write also aborts a running macro, and returns before macrocheck is
                    // cleared.
                    if (macrothread != null)
                    {
                        macrothread.Abort();
                        Btn_execmacro.Content = Properties.Resources.Execute;
                    }
                    return;
                }

                // Clearing the flag only after a successful write lets execmacro queue its next
                // line.
                macrocheck = false;

            }));
        }
        /// <summary>
        /// Enter in the send box acts as a click on the Send button.
        /// </summary>
        private void sendkey_enter(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Btn_send.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, Btn_send));
            }
        }
        #endregion

        #region Data Reveiver functions
        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            string receivedData = string.Empty;

            // DataReceived is raised on a thread-pool thread and calls can overlap. While one call
            // is sleeping, receivecheck is set and later calls return at once. receivecheck is
            // cleared just before ReadExisting, so the bytes they signalled are read by it.
            if (receivecheck)
            {
                return;
            }
            receivecheck = true;
            // Waiting 50 ms lets more bytes arrive, so a burst is read and shown as one chunk
            // rather than many small ones.
            Thread.Sleep(50);

            try
            {

                // If the port closed during the wait, only the open button is reset here and
                // openstate is cleared.
                if (!serialPort.IsOpen)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                    {
                        portOpenButton.Content = Properties.Resources.Open;
                        portUpdateButton.IsEnabled = false;

                    }));
                    openstate = false;
                    return;
                }

                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {

                    try
                    {
                        // Once the terminal passes 4000 lines it is cleared before new text is
                        // added, which keeps the text box from growing without limit.
                        if (terminal.LineCount > 4000)
                        {
                            terminal.Clear();
                            GC.Collect();
                        }
                        receivecheck = false;
                        // This runs inside Dispatcher.Invoke on the UI thread, so the
                        // Dispatcher.Invoke in AppendTerminal runs inline here.
                        receivedData = serialPort.ReadExisting();
                        AppendTerminal(receivedData);
                    }
                    catch
                    {

                    }

                    // When the read fails, receivedData is still empty, so nothing new is logged.
                    buffer += receivedData;

                    sendlog(buffer);
                    buffer = "";
                }));
            }
            catch (System.TimeoutException)
            {
                receivedData = string.Empty;
            }

            // On the normal path the flag is cleared here, so the next DataReceived call reads
            // again.
            receivecheck = false;

        }
        #endregion

        #region Send File functions
        /// <summary>
        /// Choosing a file also resets the progress fill to 0.
        /// </summary>
        private void FileDumpBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            var result = dialog.ShowDialog();
            if (result == true)
            {
                dumpFileTextBox.Text = dialog.FileName;
                dumpFileTextBox.FillPercent = 0;
            }
        }

        /// <summary>
        /// Works only while the port is open. The button text decides whether this starts a dump or
        /// stops the running one.
        /// </summary>
        [Obsolete]
        private void FileDumpSendButtonClick(object sender, RoutedEventArgs e)
        {

            if (serialPort.IsOpen)
            {
                if (Sendfile.Content.Equals(Properties.Resources.Send_File))
                {
                    if (File.Exists(dumpFileTextBox.Text))
                    {
                        // DumpFile is built from the port and the path; SendDump reads its data
                        // and offset on a new thread.
                        dumpfile = new DumpFile(serialPort, dumpFileTextBox.Text);
                        dumpthread = new Thread(SendDump);
                        dumpthread.Start();

                        Sendfile.Content = Properties.Resources.Stop;
                        timer = new DispatcherTimer();
                        // A 1 ms interval makes the label refresh as often as the dispatcher
                        // allows; the label itself shows whole seconds.
                        timer.Interval = new TimeSpan(0, 0, 0, 0, 1);
                        timer.Tick += Timer_Tick;
                        starttime = DateTime.Now;
                        timer.Start();
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.File_Not_Exist_Error, Properties.Resources.Error);
                        return;
                    }
                }
                else
                {
                    StopSendDump();
                }
            }
        }

        /// <summary>
        /// Called from the UI, from PortClose, from the watcher thread and from SendDump when it
        /// finishes, so the button change goes through Dispatcher.Invoke.
        /// </summary>
        private void StopSendDump()
        {
            timer.Stop();

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                Sendfile.Content = Properties.Resources.Send_File;
            }));

            if (serialPort.IsOpen)
            {
                // Drops dump bytes that the driver has not sent yet, so a stop takes effect at
                // once.
                serialPort.DiscardOutBuffer();
            }

            if (dumpthread != null)
            {
                // When SendDump calls this itself at the end, dumpthread is the current thread,
                // and the abort ends it here.
                dumpthread.Abort();
            }
        }

        private void SendDump()
        {
            int sendsize = 0;

            // The chunk size is baud/192 bytes, and at least 1 byte. For example, 9600 baud gives
            // 50 bytes, and 115200 gives 600. Each write blocks until the driver takes the chunk,
            // so the chunk size sets how often the progress bar moves.
            switch (serialPort.BaudRate)
            {
                case 4800:
                    sendsize = Constants.baud4800_Unit;
                    break;
                case 9600:
                    sendsize = Constants.baud9600_Unit;
                    break;
                case 19200:
                    sendsize = Constants.baud19200_Unit;
                    break;
                case 38400:
                    sendsize = Constants.baud38400_Unit;
                    break;
                case 57600:
                    sendsize = Constants.baud57600_Unit;
                    break;
                case 115200:
                    sendsize = Constants.baud115200_Unit;
                    break;
                case 230400:
                    sendsize = Constants.baud230400_Unit;
                    break;
                case 460800:
                    sendsize = Constants.baud460800_Unit;
                    break;
                case 921600:
                    sendsize = Constants.baud921600_Unit;
                    break;
                default:
                    // Example: 14400 baud gives 75-byte chunks, and 300 baud gives 1 because 300 /
                    // 192 rounds down to 1; Math.Max keeps rates below 192 at 1 byte.
                    sendsize = Math.Max(1, serialPort.BaudRate / 192);
                    break;
            }

            // Writes chunks until offset reaches the data length, then updates the progress bar
            // after each chunk.
            while (dumpfile.offset < dumpfile.data.Length)
            {
                try
                {
                    // The last chunk takes only what is left. Example: 200 bytes at 75 per chunk
                    // are written as 75, 75 and 50, with the fill at 37.5, 75 and 100 percent.
                    if (dumpfile.data.Length - dumpfile.offset <= sendsize)
                    {
                        serialPort.Write(dumpfile.data, dumpfile.offset, dumpfile.data.Length - dumpfile.offset);
                        dumpfile.offset += dumpfile.data.Length - dumpfile.offset;
                    }
                    else
                    {
                        serialPort.Write(dumpfile.data, dumpfile.offset, sendsize);
                        dumpfile.offset += sendsize;
                    }
                }
                catch (ThreadAbortException)
                {
                    // StopSendDump's Abort arrives here, and the thread ends without reporting an
                    // error.
                    return;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }

                // Invoke waits for the UI update, so the writer stays at most one chunk ahead of
                // the progress bar.
                this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
                {
                    dumpFileTextBox.FillPercent = (double)dumpfile.offset / dumpfile.data.Length * 100;
                }));
            }
            // A completed dump stops the timer and resets the button in the same way as a manual
            // stop.
            StopSendDump();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            TimeSpan ts = DateTime.Now - starttime;

            // TimeSpan custom formats need the colons escaped; hh shows the hour part, so days are
            // not shown.
            Timerlabel.Content = String.Format("{0:hh\\:mm\\:ss}", ts);
        }

        #endregion
        /// <summary>
        /// Marshals the append to the UI thread, so it can be called from any thread.
        /// </summary>
        private void AppendTerminal(string data)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                terminal.AppendText(data);
            }));
        }

        private void Btn_clear_Click(object sender, RoutedEventArgs e)
        {
            terminal.Clear();
        }

        /// <summary>
        /// Converts a repeat (type 0) or delay (type 1) field. Blank means 1 for repeat and 0 for
        /// delay. Text that is not a number, or a negative number, gives -1, which callers treat as
        /// invalid. Examples: ("", 0) gives 1, ("", 1) gives 0, ("7", 1) gives 7, ("-3", 0) gives
        /// -1, ("x", 1) gives -1.
        /// </summary>
        private int changeformacro(int type, string str)
        {
            int num = -1;

            // Blank text with any other type keeps -1.
            if (str.Equals(""))
            {
                if (type == 0)
                {
                    num = 1;
                }
                if (type == 1)
                {
                    num = 0;
                }
            }
            else if (!int.TryParse(str, out num))
            {
                num = -1;
            }

            if (num < 0)
            {
                num = -1;
            }

            return num;
        }

        /// <summary>
        /// Starts the macro selected in CBox_execmacro, using the overall Repeat and Delay boxes,
        /// or stops it when the button shows Stop.
        /// </summary>
        private void Btn_execmacro_Click(object sender, RoutedEventArgs e)
        {

            if (TBox_macrolocation.Text != "" && CBox_execmacro.SelectedValue != null)
            {
                if (Btn_execmacro.Content.Equals(Properties.Resources.Execute))
                {
                    int.TryParse(Repeat.Text, out int r);
                    int.TryParse(Delay.Text, out int v);

                    // A delay below 10 is refused unless repeat is 1 and delay is 0. Blank fields
                    // parse as 0 here, so a repeat "1" with a blank delay passes. Repeat "3" with
                    // delay "5" sets Delay to 10 and returns without starting.
                    if (v < 10)
                    {
                        if (r != 1 || v != 0)
                        {
                            MessageBox.Show("매크로 delay의 최솟값은 10입니다.");
                            Delay.Text = "10";
                            return;
                        }
                    }


                    macrothread = new Thread(new ParameterizedThreadStart(execmacro));
                    Macroinfo mi = new Macroinfo();
                    mi.location = TBox_macrolocation.Text + "\\" + CBox_execmacro.SelectedValue.ToString() + Constants.Macro_File_Extension;
                    // Repeat 0 means endless and -1 means invalid; the thread created above is
                    // started only when both values are valid.
                    mi.repeat = changeformacro(0, Repeat.Text);
                    mi.delay = changeformacro(1, Delay.Text);

                    // A repeat of 0 starts the endless mode described in execmacro.
                    if (mi.repeat != -1 && mi.delay != -1)
                    {
                        macrocheck = false;
                        macrothread.Start(mi);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Repeat + "," + Properties.Resources.Delay + Properties.Resources.Is_Invalid_Data_Type_Error, Properties.Resources.Error);
                    }
                }
                else
                {
                    Stopexecmacro();
                }
            }
        }

        /// <summary>
        /// Runs for a shortcut bound to a macro name, which arrives in e.Parameter. It runs once
        /// and is refused while another macro is running. CBox_execmacro still needs a selection
        /// even though its value is not used.
        /// </summary>
        private void Routed_Exec_Macro(object sender, ExecutedRoutedEventArgs e)
        {
            if (TBox_macrolocation.Text != "" && CBox_execmacro.SelectedValue != null)
            {
                if (Btn_execmacro.Content.Equals(Properties.Resources.Execute))
                {

                    macrothread = new Thread(new ParameterizedThreadStart(execmacro));
            
                    Macroinfo mi = new Macroinfo();
                    mi.location = TBox_macrolocation.Text + "\\" + e.Parameter + Constants.Macro_File_Extension;
                    // Only location and repeat are set here; delay keeps whatever Macroinfo starts
                    // with.
                    mi.repeat = 1;

                    if (mi.repeat != -1)
                    {
                        macrocheck = false;
                        macrothread.Start(mi);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Repeat + "," + Properties.Resources.Delay + Properties.Resources.Is_Invalid_Data_Type_Error, Properties.Resources.Error);
                    }
                }
                else
                {
                    MessageBox.Show("실행중인 매크로가 있습니다.", Properties.Resources.Error);
                }
            }
        }
        /// <summary>
        /// Macro thread body. It reads the file once, then for each round sends every line's text
        /// its own repeat count of times, sleeping the line's delay after each send and mi.delay
        /// after each round. Example: lines "AT\t2\t100" and "ATI\t1\t50" with repeat 3 give 9
        /// sends.
        /// </summary>
        private void execmacro(object info)
        {
            Macroinfo mi = (Macroinfo)info;

            try
            {
                if (serialPort.IsOpen == false)
                {
                    MessageBox.Show(Properties.Resources.Port_is_Not_Opened_Error, Properties.Resources.Error);
                    return;
                }
            }
            catch (Exception)
            {
                throw;
            }
            if (File.Exists(mi.location))
            {

                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    Btn_execmacro.Content = Properties.Resources.Stop;
                }));

                // Lines are read once, so edits saved during a run take effect only on the next
                // run.
                string[] lines = System.IO.File.ReadAllLines(mi.location);

                bool isRepeatInf = false;
                // An overall repeat of 0 runs one round, and i-- at the end of each round keeps
                // the loop running until the thread is aborted or the port closes.
                if (mi.repeat == 0)
                {
                    isRepeatInf = true;
                    mi.repeat = 1;
                }

                for (int i = 0; i < mi.repeat; i++)
                {
                    for (int j = 0; j < lines.Length; j++)
                    {
                        var tmp = lines[j].Split('\t');
                        int tmprepeat = changeformacro(0, tmp[1]);
                        int tmpdelay = changeformacro(1, tmp[2]);

                        bool isrepeatinf = false;
                        // A line repeat of 0 likewise repeats that one line endlessly, so later
                        // lines are not reached.
                        if (tmprepeat == 0)
                        {
                            tmprepeat = 1;
                            isrepeatinf = true;
                        }

                        // A bad field on any line ends the whole run with a message, and the
                        // button is not reset here.
                        if (tmprepeat != -1 && tmpdelay != -1)
                        {
                            for (int k = 0; k < tmprepeat; k++)
                            {
                                if (serialPort != null)
                                {
                                    if (serialPort.IsOpen == true)
                                    {
                                        while (macrocheck == true) ;
                                        // The loop above waits until senddata's queued write for
                                        // the previous line has finished; the flag is then claimed
                                        // for this line.
                                        macrocheck = true;
                                        senddata(tmp[0]);
                                        // The delay starts right after the send is queued, so it
                                        // also covers the time until the UI thread performs the
                                        // write.
                                        Thread.Sleep(tmpdelay);
                                        if (isrepeatinf)
                                        {
                                            k--;
                                        }
                                    }
                                    else
                                    {
                                        // If the port closes during a run, the button is reset and
                                        // the thread ends.
                                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                                        {
                                            Btn_execmacro.Content = Properties.Resources.Execute;
                                        }));
                                        return;
                                    }

                                }
                                else
                                {
                                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                                    {
                                        Btn_execmacro.Content = Properties.Resources.Execute;
                                    }));
                                    return;
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Repeat + "," + Properties.Resources.Delay + Properties.Resources.Is_Invalid_Data_Type_Error, Properties.Resources.Error);
                            return;
                        }
                    }
                    // Pause between rounds, taken from the overall Delay box; it is also taken
                    // after the last round.
                    Thread.Sleep(mi.delay);
                    if (isRepeatInf)
                    {
                        i--;
                    }
                }

                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    Btn_execmacro.Content = Properties.Resources.Execute;
                }));
            }
            else
            {
                MessageBox.Show(Properties.Resources.File_Not_Exist_Error, Properties.Resources.Error);
                return;
            }
        }
        /// <summary>
        /// Called from the UI and from the watcher thread, so the button change goes through
        /// Dispatcher.Invoke; queued output is dropped before the thread is aborted.
        /// </summary>
        private void Stopexecmacro()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                Btn_execmacro.Content = Properties.Resources.Execute;
            }));

            if (serialPort.IsOpen)
            {
                serialPort.DiscardOutBuffer();
            }

            if (macrothread != null)
            {
                macrothread.Abort();
            }
        }

        /// <summary>
        /// Cancelling keeps the current log folder. The new folder is not created or checked until
        /// Capture is pressed.
        /// </summary>
        private void Btn_loglocation_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = Properties.Resources.Select_Log_Location;
            dlg.SelectedPath = TBox_loglocation.Text;
            dlg.ShowNewFolderButton = true;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            TBox_loglocation.Text = dlg.SelectedPath;

        }

        /// <summary>
        /// Appends the text to the capture file, opening and closing it on each call. The work runs
        /// on the UI thread, and the Dispatcher.Invoke runs inline when the caller is already
        /// there, as DataReceivedHandler is.
        /// </summary>
        private void sendlog(string contents)
        {
            if (logch)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    FileStream file = new FileStream(TBox_loglocation.Text + log_File, FileMode.Append);
                    StreamWriter writer = new StreamWriter(file);

                    writer.Write(contents);
                    writer.Flush();
                    writer.Close();
                    file.Close();
                }));
            }
        }

        private void KeyMapping_Save_Button_Click(object sender, RoutedEventArgs e)
        {
            // All bindings and both mapping lists are rebuilt from the rows, so a row removed in
            // the table loses its shortcut.
            InputBindings.Clear();
            CommandBindings.Clear();
            key_Mappings.Clear(); //초기화
            macro_Mappings.Clear(); //초기화

            for (int i = 0; i < shortCutTemplate.macroComboBoxList.Count; i++)
            {
                // Only rows with a selected function and non-empty key text are bound.
                if (shortCutTemplate.macroComboBoxList[i].SelectedItem != null && shortCutTemplate.shortcutTextBoxList[i].Text != string.Empty)
                {
                    Key_Re_Binding(shortCutTemplate.macroComboBoxList[i].SelectedItem as string, shortCutTemplate.shortcutTextBoxList[i].Text);

                }
                else
                {
                    // Incomplete rows are removed by clicking their remove button, and i is
                    // stepped back so the same index is checked again after the remove handler
                    // runs.
                    shortCutTemplate.removeButtonList[i].RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, shortCutTemplate.removeButtonList[i]));
                    i--;
                }
            }
            
        }

        /// <summary>
        /// Binds a key chord to a tab action or to running a named macro. The key text is split on
        /// Constants.Key_Splitter: the last part is the key and the earlier parts are modifiers.
        /// Example: parts "Ctrl", "Shift", "F5" give the key from "F5" with modifiers Control |
        /// Shift.
        /// </summary>
        private void Key_Re_Binding(String function, String keys)
        {
            if(function == null)
            {
                return;
            }

            KeyConverter conv = new KeyConverter();
            Key key = Key.None;
            
            ModifierKeys modifierKey = ModifierKeys.None;
            
            Functions.KeyControl keyControl = new Functions.KeyControl();

            String[] keylist = keys.Split(Constants.Key_Splitter);

            try
            {
                // The loop runs from the last part down, so the key is converted first and the
                // modifiers after it.
                for (int i = keylist.Length-1; i >=0; i--)
                {
                    if (i == keylist.Length-1)
                    {
                        // The key part passes through NumToSystemNum before KeyConverter reads it.
                        key = (Key)conv.ConvertFromString(keyControl.NumToSystemNum(keylist[i]));
                    }
                    else
                    {
                        // ModifierKeys names the control key Control, so the display text Ctrl is
                        // renamed before parsing.
                        if (keylist[i].Equals("Ctrl"))
                        {
                            keylist[i] = "Control";
                        }
                        ModifierKeys tmp;
                        Enum.TryParse(keylist[i], out tmp);
                        // A name that does not parse gives ModifierKeys.None, and OR-ing None into
                        // modifierKey changes nothing.
                        modifierKey |= tmp;
                    }
                }
            }
            catch (Exception ex)
            {
                // After a conversion error the binding is still added, with whatever key and
                // modifiers were read before it, so the key can still be Key.None.
                MessageBox.Show(ex.Message, Properties.Resources.Error);
            }

            // Each binding gets its own command, so the handler chosen below is tied to this key
            // alone.
            RoutedCommand mycommand = new RoutedCommand();

            if (function.Equals(Constants.Expand_Tab))
            {
                CommandBindings.Add(new CommandBinding(mycommand, TabExpand));
            }
            else if (function.Equals(Constants.Setting_Tab))
            {
                CommandBindings.Add(new CommandBinding(mycommand, Open_SettingTab));
            }
            else if (function.Equals(Constants.Macro_Tab))
            {
                CommandBindings.Add(new CommandBinding(mycommand, Open_MacroTab));
            }
            else if (function.Equals(Constants.Shortcut_Tab))
            {
                CommandBindings.Add(new CommandBinding(mycommand, Open_ShortcutTab));
            }
            else
            {
                // Any function that is not one of the four tab names is treated as a macro name,
                // which Routed_Exec_Macro reads from the command parameter.
                CommandBindings.Add(new CommandBinding(mycommand, Routed_Exec_Macro));
            }

            
            KeyBinding kb = new KeyBinding
            {
                Command = mycommand,
                CommandParameter = function,
                Key = key,
                Modifiers = modifierKey
            };

            // Recording the pair lets SaveSettings write back exactly the bindings applied by the
            // last save.
            InputBindings.Add(kb);
            key_Mappings.Add(keys);
            macro_Mappings.Add(function);
        }
        /// <summary>
        /// Expands the pane first, by raising the expand button's click, when it is collapsed, so
        /// the selected tab is visible; index 0 is the settings tab.
        /// </summary>
        private void Open_SettingTab(object sender, RoutedEventArgs e)
        {
            if (windowExpand.IsExpanded == false)
            {
                extend_Button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, extend_Button));
            }
            tabcontrol.SelectedIndex = 0;
        }
        /// <summary>
        /// Same as Open_SettingTab, for tab index 1.
        /// </summary>
        private void Open_MacroTab(object sender, RoutedEventArgs e)
        {
            if (windowExpand.IsExpanded == false)
            {
                extend_Button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, extend_Button));
            }
            tabcontrol.SelectedIndex = 1;
        }
        /// <summary>
        /// Same as Open_SettingTab, for tab index 2.
        /// </summary>
        private void Open_ShortcutTab(object sender, RoutedEventArgs e)
        {
            if (windowExpand.IsExpanded == false)
            {
                extend_Button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, extend_Button));
            }
            tabcontrol.SelectedIndex = 2;
        }

        /// <summary>
        /// Keeps the newest terminal text in view after each change.
        /// </summary>
        private void Terminal_TextChanged(object sender, TextChangedEventArgs e)
        {
            terminal.ScrollToEnd();
        }
        /// <summary>
        /// CreateDirectory does nothing when the folder already exists.
        /// </summary>
        private void Default_LogLocation_Create()
        {
            System.IO.Directory.CreateDirectory(Environment.CurrentDirectory + "\\Log\\");
        }

        /// <summary>
        /// Overwrites the settings file with key=value lines and the shortcut file with one
        /// function TAB keys line per applied binding. Rows that were edited but never saved with
        /// the shortcut save button are not written.
        /// </summary>
        private void SaveSettings()
        {
            StreamWriter streamSettingWriter = new StreamWriter(Environment.CurrentDirectory + Constants.Setting_File_Name);
            StreamWriter streamShortcutWriter = new StreamWriter(Environment.CurrentDirectory + Constants.Shortcut_File_Name);

            WriteSetting(streamSettingWriter, SettingKeys.Log_Location, TBox_loglocation.Text);
            WriteSetting(streamSettingWriter, SettingKeys.Macro_Repeat, Repeat.Text);
            WriteSetting(streamSettingWriter, SettingKeys.Macro_Location, TBox_macrolocation.Text);

            // key_Mappings and macro_Mappings are filled together in Key_Re_Binding, so their
            // indexes match.
            for(int i=0; i<macro_Mappings.Count; i++)
            {
                WriteShortcut(streamShortcutWriter, macro_Mappings[i], key_Mappings[i]);
            }

            streamSettingWriter.Close();
            streamShortcutWriter.Close();
        }

        /// <summary>
        /// Writes one line as key=value; LoadSettings splits it on '='.
        /// </summary>
        void WriteSetting(StreamWriter streamWriter, string key, string value)
        {
            streamWriter.WriteLine("{0}={1}",key,value);
        }

        /// <summary>
        /// Writes one line as name TAB keys; LoadSettings splits it on tab.
        /// </summary>
        void WriteShortcut(StreamWriter streamWriter, string key, string value)
        {
            streamWriter.WriteLine("{0}\t{1}", key, value);
        }

        /// <summary>
        /// Creates empty files when they are missing, applies each settings line, adds a shortcut
        /// row for each shortcut line, then raises the shortcut save click to bind those rows. That
        /// save also drops rows whose function is not in the list, because their selection stays
        /// null.
        /// </summary>
        void LoadSettings()
        {
            string settingPath = Environment.CurrentDirectory + Constants.Setting_File_Name;
            string shortcutPath = Environment.CurrentDirectory + Constants.Shortcut_File_Name;

            if (!File.Exists(settingPath))
            {
                FileStream fs = File.Create(settingPath);
                fs.Close();
            }

            if (!File.Exists(shortcutPath))
            {
                FileStream fs = File.Create(shortcutPath);
                fs.Close();
            }

            StreamReader streamReader = new StreamReader(Environment.CurrentDirectory + Constants.Setting_File_Name);
            StreamReader shortcutReader = new StreamReader(Environment.CurrentDirectory + Constants.Shortcut_File_Name);

            while (streamReader.Peek() >= 0)
            {
                // Only the text before the first '=' is the key and only the text up to the second
                // '=' is the value.
                string[] line = streamReader.ReadLine().Split('=');
                ReadSetting(line[0], line[1]);
            }

            while (shortcutReader.Peek() >= 0)
            {
                string[] line = shortcutReader.ReadLine().Split('\t');
                ReadShortcut(line[0], line[1]);
            }

            // Binding happens through the same handler as a manual save, so startup and saving
            // follow the same rules.
            shortcut_Save_Button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, shortcut_Save_Button));

            streamReader.Close();
            shortcutReader.Close();
        }

        /// <summary>
        /// Applies one setting; unknown keys are ignored. A blank log location falls back to the
        /// Log folder under the current directory, which is created here.
        /// </summary>
        void ReadSetting(string key, string value)
        {
            switch (key)
            {
                case SettingKeys.Log_Location:
                    if (value != string.Empty)
                    {
                        TBox_loglocation.Text = value;
                    }
                    else
                    {
                        String str = Environment.CurrentDirectory + "\\Log\\";
                        DirectoryInfo di = new DirectoryInfo(str);
                        if (!di.Exists)
                        {
                            di.Create();
                        }
                        TBox_loglocation.Text = str;
                    }
                    break;

                case SettingKeys.Macro_Repeat:
                    Repeat.Text = value;
                    break;
                case SettingKeys.Macro_Location:
                    // The macro folder is taken as it is; InitMacroLocation checks it afterwards.
                    TBox_macrolocation.Text = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds a row through the add button, fills that row's function list, then sets the saved
        /// function and key text on it.
        /// </summary>
        void ReadShortcut(string action, string key)
        {
            add_Shortcut_Button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, add_Shortcut_Button));
            shortCutTemplate.Macro_ComboBox_Update(shortCutTemplate.macroComboBoxList[shortCutTemplate.Index-1]);

            shortCutTemplate.macroComboBoxList[shortCutTemplate.Index - 1].SelectedItem = action;

            shortCutTemplate.shortcutTextBoxList[shortCutTemplate.Index - 1].Text = key;

        }

        /// <summary>
        /// Runs once per open. It checks the port every 10 ms and, when the port is no longer open,
        /// cleans up once and exits. PortClose aborts it first, so this path handles closes that do
        /// not go through PortClose.
        /// </summary>
        private void SerialPort_Disconnected_Checker()
        {
            while (true)
            {
                Thread.Sleep(10);
                try
                {
                    // The comparison is the same as !serialPort.IsOpen. Errors from the checks are
                    // written to the console and polling continues.
                    if (serialPort == null || !serialPort.IsOpen == true)
                    {
                        StopSendDump();
                        if (macrothread != null)
                        {
                            Stopexecmacro();
                        }
                        // Rescanning refreshes the port list so a port that has disappeared drops
                        // out of it.
                        ScanPort();

                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                        {
                            logch = false;
                            Btn_capture.Content = "Capture";
                            TBox_logfilename.IsReadOnly = false;
                            portOpenButton.Content = Properties.Resources.Open;
                            portUpdateButton.IsEnabled = false;
                        }));

                        // break ends the thread; the next successful open starts a new watcher.
                        openstate = false;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
        }

        private void Btn_capture_Click(object sender, RoutedEventArgs e)
        {
            // Capture cannot be toggled while a dump or macro is running, judged from those
            // buttons' text.
            if (Sendfile.Content.Equals("Stop") || Btn_execmacro.Content.Equals("Stop"))
            {
                MessageBox.Show("먼저 실행중인 매크로나 파일전송을 중지하세요");
                return;
            }
            // Starting a capture needs an open port, an existing log folder and a non-empty file
            // name.
            if (Btn_capture.Content.Equals("Capture"))
            {
                if(serialPort.IsOpen)
                {
                    if (TBox_loglocation.Text == String.Empty || !Directory.Exists(TBox_loglocation.Text))
                    {
                        MessageBox.Show("부적절한 경로명입니다.");
                        return;
                    }
                    if (TBox_logfilename.Text.Equals(""))
                    {
                        MessageBox.Show("파일명을 입력해주세요");
                        return;
                    }

                    // Example: name "test" on COM3 gives "\test_COM3_" followed by the
                    // yyMMdd-HHmmss time stamp and "-log.txt".
                    log_File = "\\" + TBox_logfilename.Text + "_" + serialPort.PortName + "_" + DateTime.Now.ToString("yyMMdd-HHmmss") + "-log.txt";

                    string filepath = TBox_loglocation.Text + log_File;

                    // A name matching an existing file asks whether to append to it; No cancels
                    // the capture.
                    if (File.Exists(filepath))
                    {
                        if (MessageBox.Show("파일이 이미 존재합니다. 이어서 쓰시겠습니까?", "File Exist", MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (!Directory.Exists(TBox_loglocation.Text))
                        {
                            Directory.CreateDirectory(TBox_loglocation.Text);
                        }
                        File.Create(filepath).Close();
                    }

                    // From here on, DataReceivedHandler passes each received chunk to sendlog.
                    logch = true;
                    Btn_capture.Content = "Stop";
                    TBox_logfilename.IsReadOnly = true;
                }
                else
                {
                    MessageBox.Show("포트를 먼저 열어주세요");
                }

            }
            else
            {
                // Stopping works even when the port is closed; the log file is left as written.
                logch = false;
                Btn_capture.Content = "Capture";
                TBox_logfilename.IsReadOnly = false;
            }


        }

    }
}
