/*
 * Drives GPS end to end. A bash script under stubs replays a recorded NMEA file onto a port path,
 * and GPS reads it through NmeaStream. The tests check the update events, the raw lines, the GPX
 * file written, and the reading that resumes after the device goes away. Each test uses its own
 * port path, so runs don't share a device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Search.Mobile;
using Xunit;

namespace NmeaParser.Tests
{
    // Runs GPS against stubs/gps-device, the receiver's stand-in, each test on a port of its own.
    public class GpsTests
    {
        /// <summary>
        /// The path is relative to the test binaries' folder and only resolves while the build
        /// output sits five levels below the repository root.
        /// </summary>
        private static readonly string Stubs = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/");

        // Starts the stand-in playing the track and waits until its port is there.
        private static Process StartDevice(string port)
        {
            Process device = Process.Start("bash", new[] { Stubs + "gps-device", port, Stubs + "track.nmea", "0.05" });
            // Polls for the port path for up to 10 s, so the test fails here rather than in
            // NmeaStream when the script never creates the port.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(port), 10000));
            return device;
        }

        // Plays the whole track through gps and stops it; returns the lines read.
        private static List<string> Play(GPS gps, string port)
        {
            List<string> lines = new List<string>();
            // Subscribed before Start so no line is missed.
            gps.LineRead += line => lines.Add(line);
            Process device = StartDevice(port);
            try
            {
                gps.Start(new NmeaStream(port, BaudRates.CBR_4800));
                // The script exits once the track has played out; 30 s caps a run that hangs.
                Assert.True(device.WaitForExit(30000));
            }
            finally
            {
                // Kills the script only when it is still running after a failed wait, so it
                // doesn't hold the port for later runs.
                if (!device.HasExited) device.Kill();
            }
            // Stop runs after the device is gone; the tests then expect IsStarted false and the
            // position fields reset.
            gps.Stop();
            return lines;
        }

        [Fact]
        public void ReadsTheTrack()
        {
            GPS gps = new GPS();
            List<string> updates = new List<string>();
            gps.Update += (sender, e) => updates.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5}",
                gps.Latitude, gps.Longitude, gps.FixQuality, gps.FixType, gps.SatelliteCount, gps.HDOP));

            List<string> lines = Play(gps, "/tmp/gps-test-read");

            // One update per position cycle in the track, with south and west positions already
            // made negative by GPS.
            Assert.Equal(new[] { "0.75 0.5 SPS ThreeDimensional 8 0.9", "-0.25 -0.25 SPS ThreeDimensional 7 1.1", "0.5 0.75 SPS ThreeDimensional 9 1" }, updates);
            // Every line but the one with a wrong checksum, with its CR LF
            Assert.Equal(File.ReadLines(Stubs + "track.nmea").Where(l => !l.EndsWith("*00")).Select(l => l + "\r\n"), lines);
            Assert.False(gps.IsStarted());
            // After Stop, position, fix and satellite count are back at their defaults.
            Assert.Equal(new object[] { 0.0, 0.0, FixQuality.Invalid, FixType.NoFix, 0 }, new object[] { gps.Latitude, gps.Longitude, gps.FixQuality, gps.FixType, gps.SatelliteCount });
        }

        [Fact]
        public void LogsTheTrackAsGpx()
        {
            // Existing track files in / are taken out, so only the file this run writes is
            // checked.
            string[] before = Directory.GetFiles("/", "track-*.gpx");
            GPS gps = new GPS();
            gps.GPXLogging = true;

            Play(gps, "/tmp/gps-test-gpx");

            string file = Directory.GetFiles("/", "track-*.gpx").Except(before).Single();
            XDocument gpx = XDocument.Load(file);
            // Deleted before the asserts so a failing run leaves no file behind.
            File.Delete(file);
            XNamespace ns = "http://www.topografix.com/GPX/1/1";
            Assert.Equal(new[] { "0.75 0.5 3d", "-0.25 -0.25 3d", "0.5 0.75 3d" },
                gpx.Descendants(ns + "trkpt").Select(p => p.Attribute("lat").Value + " " + p.Attribute("lon").Value + " " + p.Element(ns + "fix").Value));
        }

        [Fact]
        public void ReopensALostDevice()
        {
            string port = "/tmp/gps-test-reopen";
            GPS gps = new GPS();
            AutoResetEvent updated = new AutoResetEvent(false);
            AutoResetEvent lost = new AutoResetEvent(false);
            gps.Update += (sender, e) => updated.Set();
            gps.NmeaStreamReadError += () => lost.Set();

            Process device = StartDevice(port);
            try
            {
                gps.Start(new NmeaStream(port, BaudRates.CBR_4800));
                Assert.True(updated.WaitOne(10000));
                Assert.True(device.WaitForExit(30000));
                Assert.True(lost.WaitOne(10000));
                // Clears any update that arrived between the first wait and the loss, so the next
                // wait proves that reading resumed.
                updated.Reset();

                // The same port comes back; GPS reopens it without a new Start.
                device = StartDevice(port);
                // Passes only if GPS reopened the port on its own after the read error.
                Assert.True(updated.WaitOne(10000));
            }
            finally
            {
                // Stop runs in finally so a failed assert doesn't leave the reader running on the
                // port.
                gps.Stop();
                if (!device.HasExited) device.Kill();
            }
        }
    }
}
