/*
 * Defines the text keys under which settings are stored and read: logging, send mode, line
 * endings, serial port parameters, flow control and macro options.
 */
namespace Terminal
{
    internal static class SettingKeys
    {
        public const string Log_Location = "Log Location";
        public const string Logging = "Logging";
        public const string Send_ASCII = "Send ASCII";
        public const string Send_HEX = "Send HEX";
        public const string EOL_CR = "EOL CR";
        public const string EOL_LF = "EOL LF";
        public const string Boud_Rate = "Boud Rate";
        public const string Parity = "Parity";
        public const string Data_Bits = "Data Bits";
        public const string Stop_Bits = "Stop Bits";
        /// <summary>
        /// Hardware flow control uses two separate keys, one per option, instead of one key holding
        /// the chosen mode.
        /// </summary>
        public const string Flow_Control_None = "Hardware Flow Control None";
        public const string Flow_Control_RTSCTS = "Hardware Flow Control RTSCTS";
        public const string Macro_Repeat = "Macro Repeat";
        public const string Macro_Delay = "Macro Delay";
        public const string Macro_Location = "Macro Location";
    }
}
