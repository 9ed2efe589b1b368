/*
 * Holds one GLL position report and fills it from the last sentence delivered. Its field order
 * differs from GGA and RMC, with the position first and the time after it.
 */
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

            string sentence = ParseChecksum(parseData);

            this.Type = GetPartNumber(sentence, 0);
            this.LatitudeDecimal = ParseDegrees(GetPartNumber(sentence, 1));
            this.LatitudeDirection = ParseEnum<Direction>(GetPartNumber(sentence, 2));
            // "12311.12" gives 123 + 11.12 / 60 = 123.185333. The W stays only in
            // LongitudeDirection.
            this.LongitudeDecimal = ParseDegrees(GetPartNumber(sentence, 3));
            this.LongitudeDirection = ParseEnum<Direction>(GetPartNumber(sentence, 4));
            this.UtcTime = ParseTime(GetPartNumber(sentence, 5));
            // The letter A or V is matched to the Status enum name.
            this.Status = ParseEnum<Status>(GetPartNumber(sentence, 6));
        }
    }
}
