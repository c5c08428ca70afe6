/*
 * Holds one macro command's file location, repeat count and delay, which start as empty text and
 * zero.
 */
namespace Terminal
{
    /// <summary>
    /// location, delay, repeat 저장하는 매크로 클래스
    /// </summary>
    public class Macroinfo
    {
        public string location;
        public int repeat;
        public int delay;
        public Macroinfo()
        {
            location = "";
            repeat = 0;
            delay = 0;
        }
    }
}
