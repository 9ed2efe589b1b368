using System.Collections.Generic;

namespace NmeaParser
{
    public class GSV : Sentence
    {
        public int SatellitesInView;
        public List<Satellite> Satellites;
        // The parts of the current report, without their checksums
        private List<string> parts = new List<string>();

        // Part 1 starts a new report; each part is kept until then.
        public override string ParseData
        {
            get { return this.parseData; }
            set
            {
                this.parseData = value;
                string sentence = ParseChecksum(value);
                if (GetPartNumber(sentence, 2) == "1") this.parts.Clear();
                this.parts.Add(sentence);
            }
        }

        // True once the last part of the report is in
        public bool Ready
        {
            get
            {
                string sentence = ParseChecksum(this.parseData);
                return GetPartNumber(sentence, 1) == GetPartNumber(sentence, 2);
            }
        }

        public override void Parse()
        {
            // Nothing is parsed until a GSV sentence has been delivered.
            if (parseData == null) return;

            string sentence = ParseChecksum(parseData);

            this.Type = GetPartNumber(sentence, 0);
            this.SatellitesInView = ParseInt(GetPartNumber(sentence, 3));

            // Each part holds up to four groups of PRN, elevation, azimuth and SNR after field 3.
            this.Satellites = new List<Satellite>();
            foreach (string part in this.parts)
            {
                for (int i = 4; GetPartNumber(part, i).Length > 0; i += 4)
                {
                    Satellite satellite = new Satellite();
                    satellite.PRN = ParseInt(GetPartNumber(part, i));
                    satellite.Elevation = ParseInt(GetPartNumber(part, i + 1));
                    satellite.Azimuth = ParseInt(GetPartNumber(part, i + 2));
                    satellite.SNR = ParseInt(GetPartNumber(part, i + 3));
                    this.Satellites.Add(satellite);
                }
            }
        }
    }
}
