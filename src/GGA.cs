using System;

namespace NmeaParser
{
    public class GGA : Sentence
    {
        public TimeSpan UtcTime;
        public double LatitudeDecimal;
        public Direction LatitudeDirection;
        public double LongitudeDecimal;
        public Direction LongitudeDirection;
        public FixQuality FixQuality;
        public int Satellites;
        public double HorizontalDilution;
        public double Altitude;
        public AltUnits AltitudeUnits;

        public override void Parse()
        {
            // Nothing is parsed until a GGA sentence has been delivered.
            if (parseData == null) return;

            string o = ParseChecksum(parseData);

            this.Type = GetPartNumber(o, 0);
            this.UtcTime = ParseTime(GetPartNumber(o, 1));
            this.LatitudeDecimal = ParseDegrees(GetPartNumber(o, 2));
            this.LatitudeDirection = ParseEnum<Direction>(GetPartNumber(o, 3));
            this.LongitudeDecimal = ParseDegrees(GetPartNumber(o, 4));
            this.LongitudeDirection = ParseEnum<Direction>(GetPartNumber(o, 5));
            this.FixQuality = ParseEnum<FixQuality>(GetPartNumber(o, 6));
            this.Satellites = ParseInt(GetPartNumber(o, 7));
            this.HorizontalDilution = ParseDouble(GetPartNumber(o, 8));
            this.Altitude = ParseDouble(GetPartNumber(o, 9));
            this.AltitudeUnits = ParseEnum<AltUnits>(GetPartNumber(o, 10));
        }
    }
}
