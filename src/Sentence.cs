using System;
using System.Globalization;

namespace NmeaParser
{
    public abstract class Sentence
    {
        protected string parseData;
        public string Type;

        // Parser.AddSentence sets this; GSV overrides it to keep each part of its report.
        public virtual string ParseData
        {
            get { return this.parseData; }
            set { this.parseData = value; }
        }

        public abstract void Parse();

        // The sentence without its *hh checksum
        protected string ParseChecksum(string sentence)
        {
            return sentence.Split('*')[0];
        }

        // The comma-separated field at index (0 is the address such as $GPVTG), "" when missing
        protected string GetPartNumber(string sentence, int index)
        {
            string[] parts = sentence.Split(',');
            return index < parts.Length ? parts[index] : "";
        }

        // An empty field, as a receiver without a fix sends, is 0
        protected double ParseDouble(string value)
        {
            return value.Length == 0 ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
        }

        protected int ParseInt(string value)
        {
            return value.Length == 0 ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }

        // A letter or number field as its enum value; the enum's default when empty
        protected T ParseEnum<T>(string value) where T : struct
        {
            T result;
            Enum.TryParse(value, out result);
            return result;
        }

        // ddmm.mmmm or dddmm.mmmm to decimal degrees
        protected double ParseDegrees(string value)
        {
            double ddmm = ParseDouble(value);
            double degrees = Math.Floor(ddmm / 100);
            return degrees + (ddmm - degrees * 100) / 60;
        }

        // hhmmss.ss to the time of day
        protected TimeSpan ParseTime(string value)
        {
            double hhmmss = ParseDouble(value);
            return TimeSpan.FromHours(Math.Floor(hhmmss / 10000)) + TimeSpan.FromMinutes(Math.Floor(hhmmss / 100) % 100) + TimeSpan.FromSeconds(hhmmss % 100);
        }

        public static double KnotsToMiles(double knots)
        {
            return knots * 1.150779;
        }
    }
}
