namespace Terminal.Properties
{
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Terminal.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Alert { get { return ResourceManager.GetString("Alert", resourceCulture); } }

        public static string Baud_Rate { get { return ResourceManager.GetString("Baud Rate", resourceCulture); } }

        public static string Capture { get { return ResourceManager.GetString("Capture", resourceCulture); } }

        public static string Clear { get { return ResourceManager.GetString("Clear", resourceCulture); } }

        public static string Close { get { return ResourceManager.GetString("Close", resourceCulture); } }

        public static string Connection { get { return ResourceManager.GetString("Connection", resourceCulture); } }

        public static string Create_Macro_First_Error { get { return ResourceManager.GetString("Create Macro First Error", resourceCulture); } }

        public static string Data { get { return ResourceManager.GetString("Data", resourceCulture); } }

        public static string Data_Bits { get { return ResourceManager.GetString("Data Bits", resourceCulture); } }

        public static string Delay { get { return ResourceManager.GetString("Delay", resourceCulture); } }

        public static string Delete { get { return ResourceManager.GetString("Delete", resourceCulture); } }

        public static string End_of_Line { get { return ResourceManager.GetString("End of Line", resourceCulture); } }

        public static string Error { get { return ResourceManager.GetString("Error", resourceCulture); } }

        public static string Execute { get { return ResourceManager.GetString("Execute", resourceCulture); } }

        public static string Expand_Tab { get { return ResourceManager.GetString("Expand Tab", resourceCulture); } }

        public static string File { get { return ResourceManager.GetString("File", resourceCulture); } }

        public static string File_Not_Exist_Error { get { return ResourceManager.GetString("File Not Exist Error", resourceCulture); } }

        public static string File_Transfer_in_Progress_Error { get { return ResourceManager.GetString("File Transfer in Progress Error", resourceCulture); } }

        public static string Filename { get { return ResourceManager.GetString("Filename", resourceCulture); } }

        public static string Global { get { return ResourceManager.GetString("Global", resourceCulture); } }

        public static string Hardware_Flow_Control { get { return ResourceManager.GetString("Hardware Flow Control", resourceCulture); } }

        public static string Invalid_Data_Error { get { return ResourceManager.GetString("Invalid Data Error", resourceCulture); } }

        public static string Is_Already_Add_Shortcut_Error { get { return ResourceManager.GetString("Is Already Add Shortcut Error", resourceCulture); } }

        public static string Is_Can_Not_Use { get { return ResourceManager.GetString("Is Can Not Use", resourceCulture); } }

        public static string Is_Invalid_Data_Type_Error { get { return ResourceManager.GetString("Is Invalid Data Type Error", resourceCulture); } }

        public static string Key { get { return ResourceManager.GetString("Key", resourceCulture); } }

        public static string Key_Mapping { get { return ResourceManager.GetString("Key Mapping", resourceCulture); } }

        public static string Log { get { return ResourceManager.GetString("Log", resourceCulture); } }

        public static string Log_Location { get { return ResourceManager.GetString("Log Location", resourceCulture); } }

        public static string Macro { get { return ResourceManager.GetString("Macro", resourceCulture); } }

        public static string Macro_Edit { get { return ResourceManager.GetString("Macro Edit", resourceCulture); } }

        public static string Macro_Execute_in_Progress_Error { get { return ResourceManager.GetString("Macro Execute in Progress Error", resourceCulture); } }

        public static string Macro_Location { get { return ResourceManager.GetString("Macro Location", resourceCulture); } }

        public static string Macro_Tab { get { return ResourceManager.GetString("Macro Tab", resourceCulture); } }

        public static string New { get { return ResourceManager.GetString("New", resourceCulture); } }

        public static string Open { get { return ResourceManager.GetString("Open", resourceCulture); } }

        public static string Parity { get { return ResourceManager.GetString("Parity", resourceCulture); } }

        public static string Port { get { return ResourceManager.GetString("Port", resourceCulture); } }

        public static string Port_is_Not_Opened_Error { get { return ResourceManager.GetString("Port is Not Opened Error", resourceCulture); } }

        public static string Port_Not_Selected_Error { get { return ResourceManager.GetString("Port Not Selected Error", resourceCulture); } }

        public static string Radio_Button_Error { get { return ResourceManager.GetString("Radio Button Error", resourceCulture); } }

        public static string Repeat { get { return ResourceManager.GetString("Repeat", resourceCulture); } }

        public static string Save { get { return ResourceManager.GetString("Save", resourceCulture); } }

        public static string Select_Log_Location { get { return ResourceManager.GetString("Select Log Location", resourceCulture); } }

        public static string Select_Macro_Location { get { return ResourceManager.GetString("Select Macro Location", resourceCulture); } }

        public static string Send { get { return ResourceManager.GetString("Send", resourceCulture); } }

        public static string Send_File { get { return ResourceManager.GetString("Send File", resourceCulture); } }

        public static string Send_Type { get { return ResourceManager.GetString("Send Type", resourceCulture); } }

        public static string Setting { get { return ResourceManager.GetString("Setting", resourceCulture); } }

        public static string Setting_Tab { get { return ResourceManager.GetString("Setting Tab", resourceCulture); } }

        public static string Shortcut { get { return ResourceManager.GetString("Shortcut", resourceCulture); } }

        public static string Shortcut_Tab { get { return ResourceManager.GetString("Shortcut Tab", resourceCulture); } }

        public static string Stop { get { return ResourceManager.GetString("Stop", resourceCulture); } }

        public static string Stop_Bits { get { return ResourceManager.GetString("Stop Bits", resourceCulture); } }

        public static string Title { get { return ResourceManager.GetString("Title", resourceCulture); } }

        public static string Update { get { return ResourceManager.GetString("Update", resourceCulture); } }
    }
}
