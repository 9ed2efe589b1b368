namespace NmeaParser
{
    // One satellite of a GSV report
    public class Satellite
    {
        public int PRN;
        public int Elevation;
        public int Azimuth;
        public int SNR;
    }
}
