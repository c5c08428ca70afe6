/*
 * Reads a whole file into memory for sending over a serial port, with an offset starting at zero
 * and a rate taken from the baud rate.
 */
using System.IO;
using System.IO.Ports;

namespace Terminal
{
    /// <summary>
    /// Dump 파일 정보를 가지는 클래스
    /// 파일 정보
    /// </summary>
    public class DumpFile
    {
        public string location;

        public int bps;

        public byte[] data;
        public int offset;

        public DumpFile(SerialPort port, string path)
        {
            location = path;
            // Integer division: 115200 baud gives 144, 9600 gives 12, and anything below 800 gives
            // 0.
            bps = port.BaudRate / 800;
            data = File.ReadAllBytes(path);
            offset = 0;
        }
    }
}
