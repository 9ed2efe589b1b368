/*
 * Holds one RMC report of time, status, position, speed, course and date, and fills it from the
 * last sentence delivered. Parse cuts off the checksum and reads fields by position. With no fix,
 * the empty fields parse to zeros and defaults, so a partial sentence still parses.
 */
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

            string sentence = ParseChecksum(parseData);

            this.Type = GetPartNumber(sentence, 0);
            this.UtcTime = ParseTime(GetPartNumber(sentence, 1));
            // V, as a receiver without a fix sends, maps to Status.V while the empty position
            // fields become 0.
            this.Status = ParseEnum<Status>(GetPartNumber(sentence, 2));
            this.LatitudeDecimal = ParseDegrees(GetPartNumber(sentence, 3));
            this.LatitudeDirection = ParseEnum<Direction>(GetPartNumber(sentence, 4));
            this.LongitudeDecimal = ParseDegrees(GetPartNumber(sentence, 5));
            this.LongitudeDirection = ParseEnum<Direction>(GetPartNumber(sentence, 6));
            // Speed stays in knots; Sentence.KnotsToMiles multiplies by 1.150779, so 22.4 knots is
            // about 25.78 mph.
            this.GroundSpeedInKnots = ParseDouble(GetPartNumber(sentence, 7));
            // Course over ground in degrees, so "084.4" gives 84.4.
            this.TrackMadeGood = ParseDouble(GetPartNumber(sentence, 8));
            // ddmmyy; an empty date leaves DateTime's default
            DateTime.TryParseExact(GetPartNumber(sentence, 9), "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out this.Date);
        }
    }
}
