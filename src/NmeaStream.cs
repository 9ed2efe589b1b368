using System.IO.Ports;
using System.Text;
using Microsoft.Search.Mobile;

namespace NmeaParser
{
    // The NMEA output of a GPS receiver on a serial port
    public class NmeaStream
    {
        private SerialPort port;

        public NmeaStream(string portName, BaudRates baudRate)
        {
            this.port = new SerialPort(portName, (int)baudRate);
            this.port.Encoding = Encoding.ASCII;
            this.port.NewLine = "\r\n";
            // A silent receiver makes ReadLine throw, so GPS notices a lost device and Stop is not
            // kept waiting.
            this.port.ReadTimeout = 3000;
        }

        public void Open()
        {
            this.port.Open();
        }

        // One sentence without its CR LF
        public string ReadLine()
        {
            return this.port.ReadLine();
        }

        public void Close()
        {
            this.port.Close();
        }
    }
}
