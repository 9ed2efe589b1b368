/*
 * Runs a GPS reader on the serial port named in the first argument. Each raw line and each
 * position update are echoed to the console while GPX logging is on, and reading stops after the
 * chosen number of seconds.
 */
using System;
using System.Threading;
using Microsoft.Search.Mobile;
using NmeaParser;

namespace GpsTrack
{
    // Prints what a GPS receiver on PORT reports for SECONDS (default 10) and logs it as a GPX track.
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: GpsTrack PORT [SECONDS]");
                return;
            }
            // The optional second argument is whole seconds; int.Parse throws on anything else,
            // and "5" gives a five-second run.
            int seconds = args.Length > 1 ? int.Parse(args[1]) : 10;

            GPS gps = new GPS();
            gps.GPXLogging = true;
            gps.LineRead += line => Console.Write(line);
            gps.Update += (sender, e) => Console.WriteLine("Latitude {0}, Longitude {1}, FixQuality {2}, FixType {3}, Satellites {4}, HDOP {5}",
                gps.Latitude, gps.Longitude, gps.FixQuality, gps.FixType, gps.SatelliteCount, gps.HDOP);
            gps.NmeaStreamReadError += () => Console.WriteLine("Read error: reopening the device");

            gps.Start(new NmeaStream(args[0], BaudRates.CBR_4800));
            Thread.Sleep(seconds * 1000);
            gps.Stop();
        }
    }
}
