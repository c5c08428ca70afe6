/*
 * Holds fixed values shared across the program: baud-rate unit numbers, settings file names, tab
 * names, a key separator, a log timestamp format and file extensions.
 */
namespace Terminal
{
    internal static class Constants
    {
        /// <summary>
        /// Each unit is its baud rate divided by 192, e.g. 9600 / 192 = 50.
        /// </summary>
        public const int baud4800_Unit = 25;
        public const int baud9600_Unit = 50;
        public const int baud19200_Unit = 100;
        public const int baud38400_Unit = 200;
        public const int baud57600_Unit = 300;
        public const int baud115200_Unit = 600;
        public const int baud230400_Unit = 1200;
        public const int baud460800_Unit = 2400;
        public const int baud921600_Unit = 4800;

        /// <summary>
        /// Names start with a backslash so they can follow a folder path directly.
        /// </summary>
        public const string Setting_File_Name = @"\setting.ini";
        public const string Shortcut_File_Name = @"\shortcut.ini";

        public const string Expand_Tab = "Expand Tab";
        public const string Setting_Tab = "Setting Tab";
        public const string Macro_Tab = "Macro Tab";
        public const string Shortcut_Tab = "Shortcut Tab";
        public const char Key_Splitter = '+';
        public const string Log_Date_Format = "yy-MM-dd HH:mm:ss";
        public const string Macro_File_Extension = ".macro";
        public const string Log_File_Extension = ".txt";
    }
}
