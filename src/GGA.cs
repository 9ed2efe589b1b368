/*
 * Holds one GGA fix report and fills its fields from the last sentence delivered. Parse drops the
 * *hh checksum and reads each comma-separated field by position. Empty fields become 0 or the
 * enum's default rather than throwing.
 */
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

            string sentence = ParseChecksum(parseData);

            this.Type = GetPartNumber(sentence, 0);
            // "123519" gives 12:35:19.
            this.UtcTime = ParseTime(GetPartNumber(sentence, 1));
            // ddmm.mmm to degrees: "4807.038" gives 48 + 7.038 / 60 = 48.1173. The value stays
            // positive; the hemisphere is kept apart in LatitudeDirection.
            this.LatitudeDecimal = ParseDegrees(GetPartNumber(sentence, 2));
            this.LatitudeDirection = ParseEnum<Direction>(GetPartNumber(sentence, 3));
            this.LongitudeDecimal = ParseDegrees(GetPartNumber(sentence, 4));
            this.LongitudeDirection = ParseEnum<Direction>(GetPartNumber(sentence, 5));
            // ParseEnum maps the numeric code to the enum value of that number, so "1" gives
            // FixQuality.SPS in the tests.
            this.FixQuality = ParseEnum<FixQuality>(GetPartNumber(sentence, 6));
            this.Satellites = ParseInt(GetPartNumber(sentence, 7));
            this.HorizontalDilution = ParseDouble(GetPartNumber(sentence, 8));
            this.Altitude = ParseDouble(GetPartNumber(sentence, 9));
            this.AltitudeUnits = ParseEnum<AltUnits>(GetPartNumber(sentence, 10));
        }
    }
}
