/*
 * Reads NMEA text lines from an NmeaStream on a background thread, checks each line's checksum and
 * hands it to Parser, which stores the raw sentence by type and raises a per-type event. GPS
 * handles the GGA, GSA and RMC events on that reader thread: it parses the stored sentence, copies
 * fix and position values into its own fields, and raises Update after each RMC. GPS can also log
 * each RMC position to GPX. Start launches the reader; Stop clears the shared started flag and
 * blocks until the reader closes the stream and signals the waiter. The remaining types are
 * sentence enums, delegates, VTG parsing and serial-port setting enums.
 */
#pragma warning disable 1591, 1572, 1573

using System;

namespace NmeaParser
{
    using System;
    using System.Threading;

    public class GPS
    {
        private System.Threading.Thread readThread = null;
        /// <summary>
        /// Shared with the reader thread: doReading checks it on every pass of its read loop, and
        /// Stop clears it to end that loop.
        /// </summary>
        private bool started = false;
        public event LineReadEventHandler LineRead;
        /// <summary>
        /// Raised on the reader thread when a read fails or returns null while still started, just
        /// before the one-second retry pause.
        /// </summary>
        public event NmeaStreamReadError NmeaStreamReadError;
        /// <summary>
        /// Raised only from the RMC handler, so GGA and GSA changes become visible to listeners at
        /// the next RMC sentence.
        /// </summary>
        public event EventHandler Update;
        // AutoResetEvent used in the reset process to ensure a read completes.
        private System.Threading.AutoResetEvent waiter = new AutoResetEvent(false);
        private NmeaStream stream;
        /// <summary>
        /// Latitude and longitude are signed decimal degrees; south and west are stored as negative
        /// by the RMC handler.
        /// </summary>
        private double latitude;
        private double longitude;
        private double hdop;
        private int satellitecount;
        private System.DateTime timeStamp;
        /// <summary>
        /// Checked on every RMC update and again in Stop to decide whether to close the GPX output.
        /// </summary>
        private bool gpxLogging = false;

        public bool GPXLogging
        {
            get { return gpxLogging; }
            set { gpxLogging = value; }
        }
        private GPXWriter gpx;
        private FixQuality fixQuality = FixQuality.Invalid;
        private FixType fixType = FixType.NoFix;
        private Parser parser = new Parser();

        /// <summary>
        /// Only the GGA, RMC and GSA events are handled, so GLL, VTG and GSV sentences are stored
        /// by the parser but never reach this object's fields.
        /// </summary>
        public GPS()
        {

            /* Subscribe to parser events */
            this.parser.GgaUpdate += new GgaUpdateHandler(this.parser_GgaUpdate);
            this.parser.RmcUpdate += new RmcUpdateHandler(this.parser_RmcUpdate);
            this.parser.GsaUpdate += new GsaUpdateHandler(this.parser_GsaUpdate);

            gpx = new GPXWriter("\\");

        }

        /// <summary>
        /// Runs on the reader thread inside Parser.AddSentence; updates only the fix type and
        /// raises no event.
        /// </summary>
        private void parser_GsaUpdate()
        {
            this.parser.GSA.Parse();
            this.fixType = this.parser.GSA.FixType;
        }

        /// <summary>
        /// Returns whether the reader is listening for incoming NMEA messages
        /// </summary>
        public bool IsStarted()
        {
            return this.started;
        }

        public int SatelliteCount
        {
            get
            {
                return this.satellitecount;
            }
        }
        public FixType FixType
        {
            get
            {
                return this.fixType;
            }
        }
        /// <summary>
        /// Example: an RMC latitude of 47.5 with direction S is stored here as -47.5.
        /// </summary>
        public double Latitude
        {
            get
            {
                return this.latitude;
            }
        }
        public FixQuality FixQuality
        {
            get
            {
                return this.fixQuality;
            }
        }
        public double Longitude
        {
            get
            {
                return this.longitude;
            }
        }
        public double HDOP
        {
            get
            {
                return this.hdop;
            }
        }


        /// <summary>
        /// Runs on the reader thread, so Update handlers also run there. The GPX entry uses hdop
        /// and fixType from the most recent GGA and GSA sentences, not from this RMC.
        /// </summary>
        private void parser_RmcUpdate()
        {
            RMC rmc = this.parser.RMC;
            rmc.Parse();

            /* encapsulte coordinates */
            this.longitude = (rmc.LongitudeDirection == Direction.W ? -rmc.LongitudeDecimal : rmc.LongitudeDecimal);
            this.latitude = (rmc.LatitudeDirection == Direction.S ? -rmc.LatitudeDecimal : rmc.LatitudeDecimal);
            this.timeStamp = DateTime.UtcNow;

            if (this.Update != null)
            {
                this.Update(this, EventArgs.Empty);
            }

            if (gpxLogging)
            {
                gpx.addLocation(this.latitude, this.longitude, 50.0, 0.0, this.hdop, 0.0, System.DateTime.Now, fixType);
            }

        }

        /// <summary>
        /// clears the current position and fix data
        /// </summary>
        private void reset()
        {
            this.longitude = 0;
            this.latitude = 0;
            this.hdop = 0;

            this.fixQuality = FixQuality.Invalid;
            this.fixType = FixType.NoFix;
            this.satellitecount = 0;

        }

        /// <summary>
        /// Raises no Update; the satellite count, HDOP and quality wait until the next RMC for
        /// listeners to act on them.
        /// </summary>
        private void parser_GgaUpdate()
        {
            GGA gga = this.parser.GGA;
            gga.Parse();
            this.fixQuality = gga.FixQuality;
            this.satellitecount = gga.Satellites;
            this.hdop = gga.HorizontalDilution;

        }

        /// <summary>
        /// Leaves opening to the reader thread, so open errors are only logged there instead of
        /// reaching the caller.
        /// </summary>
        public void Start(NmeaStream stream)
        {
            Start(stream, false);
        }

        /// <summary>
        /// A second call while started is ignored and does not replace the stream. With OpenNow, an
        /// Open exception reaches the caller before started is set; the reader thread then calls
        /// Open again on its first pass.
        /// </summary>
        public void Start(NmeaStream stream, bool OpenNow)
        {
            if (this.started)
            {
                return;
            }

            this.stream = stream;

            // Open the stream before launching the reader thread.
            if (OpenNow)
                stream.Open();

            /* Start listening for NMEA sentences */
            this.started = true;
            this.readThread = new Thread(new ThreadStart(this.doReading));
            this.readThread.Start();

        }

        /// <summary>
        /// Blocks the caller until the reader thread ends, including while it waits inside ReadLine
        /// or in its one-second retry pause.
        /// </summary>
        public void Stop()
        {
            if (this.started == true)
            {
                this.started = false;
                // Blocks until the reader thread closes the stream and signals on exit, so reset()
                // below does not race with parser updates from that thread.
                this.waiter.WaitOne();
                this.reset();
                if (gpxLogging && gpx.Opened) gpx.endGPX();
            }
        }

        /// <summary>
        /// Method that reads incoming NMEA sentences.
        /// Implements the reading task.
        /// </summary>
        private void doReading()
        {
            bool reopen = true;
            while (reopen)
            {
                reopen = false;

                try
                {
                    System.Diagnostics.Debug.WriteLine("open this thang");
                    this.reset();
                    this.stream.Open();
                }
                catch (Exception e)
                {
                    // An open failure is only logged; the next ReadLine failing or returning null
                    // is what brings control back here after the one-second pause.
                    System.Diagnostics.Debug.WriteLine("error....");
                    System.Diagnostics.Debug.WriteLine(e);
                    /* Try to open the device over and over again ;) */
                }

                string sentence = string.Empty;

                /* Loop until the thread is commanded to stop */
                while (this.started == true)
                {

                    try
                    {
                        sentence = this.stream.ReadLine();

                        // A null line means the stream ended, so it is turned into an exception to
                        // share the close-and-retry path.
                        if (sentence == null)
                            throw new Exception(); // indication of stream EOF/inconsistancy
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Debug.WriteLine(e);
                        try
                        {
                            this.stream.Close();
                        }
                        catch
                        {
                        }

                        // if the reader thread needs to quit, then break
                        if (this.started == false)
                        {
                            break;
                        }

                        if (this.NmeaStreamReadError != null)
                        {
                            this.NmeaStreamReadError();
                        }

                        // If Stop is called during this pause, the outer loop still reopens once,
                        // finds started false, skips reading, and then closes the stream and
                        // signals.
                        Thread.Sleep(1000);
                        reopen = true;
                        break;
                    }

                    try
                    {
                        // Malformed or bad-checksum lines are dropped here without a LineRead
                        // event.
                        this.parser.AddSentence(sentence);
                    }
                    catch (NMEAException)
                    {
                        continue;
                    }
                    // refire our event

                    if (this.LineRead != null)
                    {
                        // Only lines the parser accepted are echoed, with CRLF added back after
                        // ReadLine removed it.
                        this.LineRead(sentence + "\r\n");
                    }
                }
            }

            // The stream may already be closed by the read-failure path, so close errors are only
            // logged.
            try
            {
                this.stream.Close();
            }
            catch (Exception e)
            {
                // Ignore Port Already Closed Exceptions
                System.Diagnostics.Debug.WriteLine(e);
            }
            this.waiter.Set();
        }


    }


}
namespace NmeaParser
{
    public enum AltUnits
    {
        M, F
    }


    public delegate void DataStart();

    /// <summary>
    /// GPS negates coordinates only for S and W.
    /// </summary>
    public enum Direction
    {
        N, E, S, W
    }

    public delegate void FakeGpsLine(String line);


    /// <summary>
    /// The numeric values follow the NMEA GGA fix quality indicator, from 0 for no fix up to 8 for
    /// simulation.
    /// </summary>
    public enum FixQuality
    {
        Invalid = 0,
        SPS = 1,
        DGPS = 2,
        PPS = 3,
        Kinematic = 4,
        RTK = 5,
        Estimated = 6,
        Manual = 7,
        Simulation = 8
    }

    public enum FixSelectionType
    {
        A, M
    }

    /// <summary>
    /// Unknown is the default value, but reset sets NoFix.
    /// </summary>
    public enum FixType
    {
        Unknown, NoFix, TwoDimensional, ThreeDimensional
    }



    public delegate void GgaUpdateHandler();


    public delegate void GllUpdateHandler();


    public delegate void GsaUpdateHandler();


    public delegate void GsvUpdateHandler();


    public delegate void LineReadEventHandler(String line);

    /// <summary>
    /// Derives from FormatException, so a handler that catches FormatException also catches these.
    /// </summary>
    public class NMEAException : FormatException
    {
        public NMEAException(String msg)
            : base(msg)
        {
        }
    }


    // Delegate for NmeaStream IO errors
    public delegate void NmeaStreamReadError();

    public delegate void NoDataFromGpsHandler();


    public delegate void OutOfSync(long difference);


    public delegate void PortTimeout();


    public delegate void RmcUpdateHandler();




    public enum Status
    {
        A, V
    }


    public delegate void VtgUpdateHandler();

}

namespace NmeaParser
{
    using Microsoft.Search.Mobile;

    /// <summary>
    /// Keeps one object for each sentence type, holding the latest raw sentence. Parsing happens
    /// only when that object's Parse is called, by an event handler or by ParseAll.
    /// </summary>
    public class Parser
    {
        public event GgaUpdateHandler GgaUpdate;


        public event GsaUpdateHandler GsaUpdate;

        public event RmcUpdateHandler RmcUpdate;

        public event VtgUpdateHandler VtgUpdate;

        public event GsvUpdateHandler GsvUpdate;


        public event GllUpdateHandler GllUpdate;

        public GGA GGA = new GGA();
        public GSA GSA = new GSA();
        public GLL GLL = new GLL();
        public RMC RMC = new RMC();
        public VTG VTG = new VTG();
        public GSV GSV = new GSV();
        // Won't implement MSS



        // Calculate the checksum for a sentence
        public string GetChecksum(string sentence)
        {
            int chk = 0;

            foreach (char c in sentence)
            {
                if (c == '$')
                { continue; }

                if (c == '*')
                { break; }

                if (chk == 0)
                {
                    chk = Convert.ToByte(c);
                }
                else
                {
                    chk = chk ^ Convert.ToByte(c);
                }
            }

            return chk.ToString("X2");
        }

        // Check to see if a sentence is valid.
        public bool IsValid(string sentence)
        {
            string chkRec = sentence.Substring(sentence.IndexOf("*") + 1, 2);

            string chkSent = GetChecksum(sentence);
            return (chkRec == chkSent);

        }

        /// <summary>
        /// Parses every stored sentence; a type that has received no data yet returns without
        /// changes, as VTG does.
        /// </summary>
        public void ParseAll()
        {
            GGA.Parse();
            GSA.Parse();
            GLL.Parse();
            RMC.Parse();
            VTG.Parse();
            GSV.Parse();
        }

        /// <summary>
        /// Accepts a line starting with '$' whose '*' sits either 3 characters from the end ("*hh")
        /// or 5 characters from the end ("*hh" plus CRLF). Characters 3 to 5 give the type after
        /// the two-letter talker ID, so "$GPGGA,..." becomes "GGA". Events fire synchronously on
        /// the caller's thread after ParseData is stored, so handlers see the new sentence.
        /// </summary>
        public void AddSentence(string sentence)
        {
            if (sentence == null || !sentence.StartsWith("$") || sentence.Length < 6 || !((sentence[sentence.Length - 5] == '*') || (sentence[sentence.Length - 3] == '*')) || !IsValid(sentence))
            {
                throw new NMEAException("Parser was delivered a malformed sentence...\n\t" + (sentence == null ? "null" : sentence));
            }

            switch (sentence.Substring(3, 3))
            {
                case "GGA":
                    GGA.ParseData = sentence;
                    if (GgaUpdate != null) { GgaUpdate(); }
                    break;
                case "GSA":
                    GSA.ParseData = sentence;
                    if (GsaUpdate != null) { GsaUpdate(); }
                    break;
                case "GLL":
                    GLL.ParseData = sentence;
                    if (GllUpdate != null) { GllUpdate(); }
                    break;
                case "RMC":
                    RMC.ParseData = sentence;
                    if (RmcUpdate != null) { RmcUpdate(); }
                    break;
                case "VTG":
                    VTG.ParseData = sentence;
                    if (VtgUpdate != null) { VtgUpdate(); }
                    break;
                case "GSV":
                    GSV.ParseData = sentence;
                    // The GSV event fires only once the GSV object reports Ready.
                    if (GsvUpdate != null) { if (this.GSV.Ready) { GsvUpdate(); } }
                    break;
                case "MSS":
                    break;
                // Unknown sentence types are ignored silently and raise no error.
                default:
                    return;
            }
        }

    }
}

namespace NmeaParser
{
    /// <summary>
    /// Parses a VTG sentence by comma position: track at part 1, magnetic track at part 3, knots at
    /// part 5 and km/h at part 7. The unit letters in the even-numbered parts are skipped.
    /// </summary>
    public class VTG : Sentence
    {
        public double TrueTrackMadeGood;
        public double MagneticTrackMadeGood;
        public double GroundSpeedInKnots;
        public double GroundSpeedInKmph;
        /// <summary>
        /// Computed on each read from the knots value, so it follows the latest Parse.
        /// </summary>
        public double GroundSpeedInMph
        {
            get
            {
                return Sentence.KnotsToMiles(GroundSpeedInKnots);
            }
        }
        public VTG()
        {
        }
        public override void Parse()
        {
            // Before any sentence is stored, the previous field values are kept.
            if (parseData == null) return;

            string sentence = ParseChecksum(parseData);

            this.Type = GetPartNumber(sentence, 0);
            this.TrueTrackMadeGood = ParseDouble(GetPartNumber(sentence, 1));
            this.MagneticTrackMadeGood = ParseDouble(GetPartNumber(sentence, 3));

            this.GroundSpeedInKnots = ParseDouble(GetPartNumber(sentence, 5));
            this.GroundSpeedInKmph = ParseDouble(GetPartNumber(sentence, 7));
        }
    }
}

namespace Microsoft.Search.Mobile
{
    /// <summary>
    /// Each value equals its bits-per-second rate.
    /// </summary>
    public enum BaudRates : uint
    {
        CBR_110 = 110,
        CBR_115200 = 115200,
        CBR_1200 = 1200,
        CBR_128000 = 128000,
        CBR_14400 = 14400,
        CBR_19200 = 19200,
        CBR_2400 = 2400,
        CBR_256000 = 256000,
        CBR_300 = 300,
        CBR_38400 = 38400,
        CBR_4800 = 4800,
        CBR_56000 = 56000,
        CBR_57600 = 57600,
        CBR_600 = 600,
        CBR_9600 = 9600
    }

    /// <summary>
    /// Flag values can be combined with bitwise OR.
    /// </summary>
    [Flags]
    public enum CommErrorFlags : uint
    {
        BREAK = 16,
        DNS = 2048,
        FRAME = 8,
        IOE = 1024,
        MODE = 32768,
        OOP = 4096,
        OVERRUN = 2,
        PTO = 512,
        RXOVER = 1,
        RXPARITY = 4,
        TXFULL = 256
    }

    [Flags]
    public enum CommEventFlags : uint
    {
        ALL = 16383,
        BREAK = 64,
        CTS = 8,
        DSR = 16,
        ERR = 128,
        EVENT1 = 2048,
        EVENT2 = 4096,
        NONE = 0,
        PERR = 512,
        POWER = 8192,
        RING = 256,
        RLSD = 32,
        RX80FULL = 1024,
        RXCHAR = 1,
        RXFLAG = 2,
        TXEMPTY = 4
    }

    public enum DTRControlFlows
    {
        disable = 0,
        enable = 1,
        handshake = 2
    }

    public enum Handshake
    {
        none = 0,
        XonXoff = 1,
        CtsRts = 2,
        DsrDtr = 3
    }

    public enum Parity
    {
        none = 0,
        odd = 1,
        even = 2,
        mark = 3,
        space = 4
    }

    public enum RTSControlFlows
    {
        disable = 0,
        enable = 1,
        handshake = 2,
        toggle = 3
    }

    /// <summary>
    /// These are setting codes, not counts: one stop bit is 0 and two stop bits is 2.
    /// </summary>
    public enum StopBits
    {
        one = 0,
        onePointFive = 1,
        two = 2
    }
}
