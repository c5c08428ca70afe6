/*
 * Converts between the WPF Key names of the top-row digit keys, D0 to D9, and the bare digits 0 to
 * 9. Every other string passes through unchanged.
 */
namespace Terminal.Functions
{
    class KeyControl
    {
        /// <summary>
        /// 0, 1 ~ 9로 리턴해줌
        /// </summary>
        public string SystemNumToNum(string num)
        {
            // Example: "D7" gives "7", while "NumPad7" or "F1" come back exactly as given.
            switch (num)
            {
                case "D0":
                    return "0";
                case "D1":
                    return "1";
                case "D2":
                    return "2";
                case "D3":
                    return "3";
                case "D4":
                    return "4";
                case "D5":
                    return "5";
                case "D6":
                    return "6";
                case "D7":
                    return "7";
                case "D8":
                    return "8";
                case "D9":
                    return "9";
            }
            return num;
        }
        /// <summary>
        /// D0, D1 ~ 9 로 리턴해줌
        /// </summary>
        public string NumToSystemNum(string num)
        {
            // Inverse of SystemNumToNum: "5" gives "D5", the Key member name, and strings such as
            // "A" or "Ctrl+5" are returned unchanged.
            switch (num)
            {
                case "0":
                    return "D0";
                case "1":
                    return "D1";
                case "2":
                    return "D2";
                case "3":
                    return "D3";
                case "4":
                    return "D4";
                case "5":
                    return "D5";
                case "6":
                    return "D6";
                case "7":
                    return "D7";
                case "8":
                    return "D8";
                case "9":
                    return "D9";
            }
            return num;
        }
    }
}
