using System;
using System.Globalization;

namespace NmeaParser
{
    public class RMC : Sentence
    {
        public TimeSpan UtcTime;
        public Status Status;
        // Positive; GPS applies the S and W directions.
        public double LatitudeDecimal;
        public Direction LatitudeDirection;
        public double LongitudeDecimal;
        public Direction LongitudeDirection;
        public double GroundSpeedInKnots;
        public double TrackMadeGood;
        public DateTime Date;

        public override void Parse()
        {
            // Nothing is parsed until an RMC sentence has been delivered.
            if (parseData == null) return;

            string o = ParseChecksum(parseData);

            this.Type = GetPartNumber(o, 0);
            this.UtcTime = ParseTime(GetPartNumber(o, 1));
            this.Status = ParseEnum<Status>(GetPartNumber(o, 2));
            this.LatitudeDecimal = ParseDegrees(GetPartNumber(o, 3));
            this.LatitudeDirection = ParseEnum<Direction>(GetPartNumber(o, 4));
            this.LongitudeDecimal = ParseDegrees(GetPartNumber(o, 5));
            this.LongitudeDirection = ParseEnum<Direction>(GetPartNumber(o, 6));
            this.GroundSpeedInKnots = ParseDouble(GetPartNumber(o, 7));
            this.TrackMadeGood = ParseDouble(GetPartNumber(o, 8));
            // ddmmyy; an empty date leaves DateTime's default
            DateTime.TryParseExact(GetPartNumber(o, 9), "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out this.Date);
        }
    }
}
