using System;

namespace NmeaParser
{
    public class GLL : Sentence
    {
        public double LatitudeDecimal;
        public Direction LatitudeDirection;
        public double LongitudeDecimal;
        public Direction LongitudeDirection;
        public TimeSpan UtcTime;
        public Status Status;

        public override void Parse()
        {
            // Nothing is parsed until a GLL sentence has been delivered.
            if (parseData == null) return;

            string o = ParseChecksum(parseData);

            this.Type = GetPartNumber(o, 0);
            this.LatitudeDecimal = ParseDegrees(GetPartNumber(o, 1));
            this.LatitudeDirection = ParseEnum<Direction>(GetPartNumber(o, 2));
            this.LongitudeDecimal = ParseDegrees(GetPartNumber(o, 3));
            this.LongitudeDirection = ParseEnum<Direction>(GetPartNumber(o, 4));
            this.UtcTime = ParseTime(GetPartNumber(o, 5));
            this.Status = ParseEnum<Status>(GetPartNumber(o, 6));
        }
    }
}
