using System;
using System.Globalization;
using System.IO;

namespace NmeaParser
{
    // Writes a GPX 1.1 track, one file from the first addLocation until endGPX
    public class GPXWriter
    {
        private string location;
        private StreamWriter writer;

        public GPXWriter(string location)
        {
            // A backslash stands for the platform's directory separator.
            this.location = location.Replace('\\', Path.DirectorySeparatorChar);
        }

        public bool Opened
        {
            get { return this.writer != null; }
        }

        public void addLocation(double latitude, double longitude, double elevation, double geoidHeight, double hdop, double vdop, DateTime time, FixType fix)
        {
            if (this.writer == null)
            {
                string name = "track-" + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + ".gpx";
                this.writer = new StreamWriter(Path.Combine(this.location, name));
                this.writer.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                this.writer.WriteLine("<gpx version=\"1.1\" creator=\"NmeaParser\" xmlns=\"http://www.topografix.com/GPX/1/1\">");
                this.writer.WriteLine("<trk><trkseg>");
            }

            // GPX names the fix types none, 2d and 3d; Unknown is left out.
            string fixName = fix == FixType.NoFix ? "none" : fix == FixType.TwoDimensional ? "2d" : fix == FixType.ThreeDimensional ? "3d" : null;

            // The elements stand in the schema's order.
            this.writer.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "<trkpt lat=\"{0}\" lon=\"{1}\"><ele>{2}</ele><time>{3:o}</time><geoidheight>{4}</geoidheight>{5}<hdop>{6}</hdop><vdop>{7}</vdop></trkpt>",
                latitude, longitude, elevation, time, geoidHeight, fixName == null ? "" : "<fix>" + fixName + "</fix>", hdop, vdop));
            this.writer.Flush();
        }

        public void endGPX()
        {
            this.writer.WriteLine("</trkseg></trk>");
            this.writer.WriteLine("</gpx>");
            this.writer.Close();
            this.writer = null;
        }
    }
}
