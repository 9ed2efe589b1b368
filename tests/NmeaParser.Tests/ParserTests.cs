/*
 * Unit tests for Parser cover checksum computation and validation, rejection of malformed input,
 * and silence on unknown sentence types. They also check the field values each sentence class
 * produces once AddSentence has delivered its text and Parse has run. Each test builds its own
 * Parser, so none shares sentence state.
 */
using System;
using Xunit;

namespace NmeaParser.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// Per NMEA, the checksum 6A is the XOR of every character between $ and *, written as two
        /// hex digits.
        /// </summary>
        private const string Rmc = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A";

        [Fact]
        public void ChecksumAndValidity()
        {
            Parser parser = new Parser();
            Assert.Equal("6A", parser.GetChecksum(Rmc));
            Assert.True(parser.IsValid(Rmc));
            // Changing one digit changes the XOR, so the stated 6A no longer matches and IsValid
            // is false.
            Assert.False(parser.IsValid(Rmc.Replace("4807", "4808")));
        }

        /// <summary>
        /// Each case must throw NMEAException: null, no leading $, a sentence too short with a
        /// one-digit checksum, no checksum at all, and a checksum off by one.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A")]
        [InlineData("$GP*6")]
        [InlineData("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W")]
        [InlineData("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6B")]
        public void MalformedSentenceThrows(string sentence)
        {
            // AddSentence itself rejects the input; no Parse call is needed to see the error.
            Assert.Throws<NMEAException>(() => new Parser().AddSentence(sentence));
        }

        [Fact]
        public void UnknownTypeIsIgnored()
        {
            Parser parser = new Parser();
            int events = 0;
            parser.GgaUpdate += () => events++;
            parser.GsaUpdate += () => events++;
            parser.GllUpdate += () => events++;
            parser.RmcUpdate += () => events++;
            parser.VtgUpdate += () => events++;
            parser.GsvUpdate += () => events++;
            // ZDA has no sentence class here, so AddSentence accepts it without throwing and
            // without raising any of the six events.
            parser.AddSentence("$GPZDA,201530.00,04,07,2002,00,00*60");
            Assert.Equal(0, events);
        }

        [Fact]
        public void ParsesGga()
        {
            Parser parser = new Parser();
            parser.AddSentence("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47");
            GGA gga = parser.GGA;
            // AddSentence sets the GGA object's ParseData; its fields stay unset until Parse runs.
            gga.Parse();
            Assert.Equal(new TimeSpan(12, 35, 19), gga.UtcTime);
            // Compared to six places: 48 + 7.038 / 60 = 48.1173.
            Assert.Equal(48.1173, gga.LatitudeDecimal, 6);
            Assert.Equal(Direction.N, gga.LatitudeDirection);
            // "01131.000" gives 11 + 31 / 60 = 11.516667 to six places.
            Assert.Equal(11.516667, gga.LongitudeDecimal, 6);
            Assert.Equal(Direction.E, gga.LongitudeDirection);
            Assert.Equal(FixQuality.SPS, gga.FixQuality);
            Assert.Equal(8, gga.Satellites);
            Assert.Equal(0.9, gga.HorizontalDilution);
            Assert.Equal(545.4, gga.Altitude);
            Assert.Equal(AltUnits.M, gga.AltitudeUnits);
        }

        [Fact]
        public void ParsesGsa()
        {
            Parser parser = new Parser();
            // Five of the twelve PRN slots are filled; the empty ones are skipped, so PRNs has
            // five entries in sentence order.
            parser.AddSentence("$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39");
            GSA gsa = parser.GSA;
            gsa.Parse();
            Assert.Equal(FixSelectionType.A, gsa.FixSelection);
            Assert.Equal(FixType.ThreeDimensional, gsa.FixType);
            Assert.Equal(new[] { 4, 5, 9, 12, 24 }, gsa.PRNs);
            Assert.Equal(2.5, gsa.PDOP);
            Assert.Equal(1.3, gsa.HDOP);
            Assert.Equal(2.1, gsa.VDOP);
        }

        [Fact]
        public void ParsesGll()
        {
            Parser parser = new Parser();
            parser.AddSentence("$GPGLL,4916.45,N,12311.12,W,225444,A*31");
            GLL gll = parser.GLL;
            gll.Parse();
            // "4916.45" gives 49 + 16.45 / 60 = 49.274167.
            Assert.Equal(49.274167, gll.LatitudeDecimal, 6);
            Assert.Equal(Direction.N, gll.LatitudeDirection);
            Assert.Equal(123.185333, gll.LongitudeDecimal, 6);
            Assert.Equal(Direction.W, gll.LongitudeDirection);
            Assert.Equal(new TimeSpan(22, 54, 44), gll.UtcTime);
            Assert.Equal(Status.A, gll.Status);
        }

        [Fact]
        public void ParsesRmc()
        {
            Parser parser = new Parser();
            parser.AddSentence(Rmc);
            RMC rmc = parser.RMC;
            rmc.Parse();
            Assert.Equal(new TimeSpan(12, 35, 19), rmc.UtcTime);
            Assert.Equal(Status.A, rmc.Status);
            Assert.Equal(48.1173, rmc.LatitudeDecimal, 6);
            Assert.Equal(11.516667, rmc.LongitudeDecimal, 6);
            Assert.Equal(22.4, rmc.GroundSpeedInKnots);
            Assert.Equal(84.4, rmc.TrackMadeGood);
            Assert.Equal(new DateTime(1994, 3, 23), rmc.Date);
        }

        [Fact]
        public void ParsesRmcWithoutFix()
        {
            Parser parser = new Parser();
            // All fields but the status are empty, so Parse must give zeros instead of throwing.
            parser.AddSentence("$GPRMC,,V,,,,,,,,,,N*53");
            parser.RMC.Parse();
            Assert.Equal(Status.V, parser.RMC.Status);
            Assert.Equal(0, parser.RMC.LatitudeDecimal);
        }

        [Fact]
        public void ParsesVtg()
        {
            Parser parser = new Parser();
            parser.AddSentence("$GPVTG,054.7,T,034.4,M,005.5,N,010.2,K*48");
            VTG vtg = parser.VTG;
            vtg.Parse();
            Assert.Equal(54.7, vtg.TrueTrackMadeGood);
            Assert.Equal(34.4, vtg.MagneticTrackMadeGood);
            Assert.Equal(5.5, vtg.GroundSpeedInKnots);
            Assert.Equal(10.2, vtg.GroundSpeedInKmph);
            // 6.329 matches 5.5 knots × 1.150779 = 6.3293, not 10.2 km/h converted, which would be
            // about 6.338.
            Assert.Equal(6.329, vtg.GroundSpeedInMph, 3);
        }

        [Fact]
        public void GsvReportSpansItsParts()
        {
            Parser parser = new Parser();
            int updates = 0;
            parser.GsvUpdate += () => updates++;
            parser.AddSentence("$GPGSV,3,1,11,03,03,111,00,04,15,270,00,06,01,010,00,13,06,292,00*74");
            parser.AddSentence("$GPGSV,3,2,11,14,25,170,00,16,57,208,39,18,67,296,40,19,40,246,00*74");
            // Ready compares the part count with the part number, so parts 1 and 2 of 3 are only
            // collected.
            Assert.Equal(0, updates);
            parser.AddSentence("$GPGSV,3,3,11,22,42,067,42,24,14,311,43,27,05,244,00,,,,*4D");
            // The third part completes the report, and exactly one update is raised for all three
            // parts.
            Assert.Equal(1, updates);
            parser.GSV.Parse();
            Assert.Equal(11, parser.GSV.SatellitesInView);
            // 4 + 4 + 3 satellites: the empty PRN after the third group in part 3 ends the loop.
            Assert.Equal(11, parser.GSV.Satellites.Count);
            // Parts are kept in arrival order, so the first satellite comes from part 1.
            Assert.Equal(3, parser.GSV.Satellites[0].PRN);
            Satellite last = parser.GSV.Satellites[10];
            // An SNR of "00" parses to 0.
            Assert.Equal(new[] { 27, 5, 244, 0 }, new[] { last.PRN, last.Elevation, last.Azimuth, last.SNR });
        }

        [Fact]
        public void ParseAllOnNewParser()
        {
            // Passes if ParseAll throws nothing on a Parser that has received no sentences.
            new Parser().ParseAll();
        }
    }
}
