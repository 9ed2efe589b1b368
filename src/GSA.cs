using System.Collections.Generic;

namespace NmeaParser
{
    public class GSA : Sentence
    {
        public FixSelectionType FixSelection;
        public FixType FixType;
        public int[] PRNs;
        public double PDOP;
        public double HDOP;
        public double VDOP;

        public override void Parse()
        {
            // Nothing is parsed until a GSA sentence has been delivered.
            if (parseData == null) return;

            string sentence = ParseChecksum(parseData);

            this.Type = GetPartNumber(sentence, 0);
            this.FixSelection = ParseEnum<FixSelectionType>(GetPartNumber(sentence, 1));
            // 1 no fix, 2 2D, 3 3D: the FixType enum's own values
            this.FixType = ParseEnum<FixType>(GetPartNumber(sentence, 2));

            // Fields 3 to 14 hold the satellites used; unused ones are empty.
            List<int> prns = new List<int>();
            for (int i = 3; i <= 14; i++)
            {
                string prn = GetPartNumber(sentence, i);
                if (prn.Length > 0) prns.Add(ParseInt(prn));
            }
            this.PRNs = prns.ToArray();

            this.PDOP = ParseDouble(GetPartNumber(sentence, 15));
            this.HDOP = ParseDouble(GetPartNumber(sentence, 16));
            this.VDOP = ParseDouble(GetPartNumber(sentence, 17));
        }
    }
}
