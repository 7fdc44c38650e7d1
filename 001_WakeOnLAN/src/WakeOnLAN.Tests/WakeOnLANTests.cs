/*
 * Tests the wake-up client three ways: by running the built program under mono against the
 * loopback address, by catching the packet Wake sends to a local UDP listener, and by checking
 * that the constructor and static WakeUp reject null or badly formed arguments.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using WakeOnLan;
using Xunit;

namespace WakeOnLAN.Tests
{
    public class WakeOnLANTests
    {
        [Fact]
        public void ProgramFindsLoopbackAlreadyPoweredOnAndLogsIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // The assembly runs as a separate process so that its console output and log file can
            // be checked, with the fresh temp folder as its working directory.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(WakeUpClient).Assembly.Location + "\" -mac 00-11-22-33-44-55 -ip 127.0.0.1");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.WorkingDirectory = folder;
            Process program = Process.Start(start);
            string output = program.StandardOutput.ReadToEnd();
            program.WaitForExit();

            Assert.Contains("System Already Powered On", output);
            Assert.DoesNotContain("magic packets", output);
            // Where this Windows-style path is not rooted, as under mono on Unix, Path.Combine
            // keeps it as one file name inside the temp folder.
            string log = File.ReadAllText(Path.Combine(folder, @"c:\Programdata\EvdezaMeeting\log\unattended.log"));
            Assert.Contains("ip is 127.0.0.1", log);
            Assert.Contains("System Already Powered On", log);
        }

        [Fact]
        public void WakeSendsTheMagicPacketToTheGivenPort()
        {
            // Port 0 lets the system pick a free port, and the timeout makes Receive fail after
            // five seconds instead of blocking the test.
            UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            listener.Client.ReceiveTimeout = 5000;
            int port = ((IPEndPoint)listener.Client.LocalEndPoint).Port;

            new WakeUpClient("127.0.0.1", port, "00-11-22-aa-BB-ff").Wake();

            IPEndPoint from = null;
            byte[] packet = listener.Receive(ref from);
            listener.Close();
            // The mixed-case hex in the argument must give these bytes: the packet is six 0xff
            // bytes, then the address sixteen times at offsets 6 to 96.
            byte[] mac = { 0x00, 0x11, 0x22, 0xaa, 0xbb, 0xff };
            Assert.Equal(Enumerable.Repeat((byte)0xff, 6), packet.Take(6));
            for (int i = 1; i <= 16; i++)
                Assert.Equal(mac, packet.Skip(i * 6).Take(6));
        }

        [Fact]
        public void MissingOrMalformedArgumentsAreRefused()
        {
            Assert.Throws<ArgumentNullException>(() => new WakeUpClient(null, 9, "00-11-22-33-44-55"));
            Assert.Throws<ArgumentNullException>(() => new WakeUpClient("127.0.0.1", 9, null));
            Assert.Throws<ArgumentOutOfRangeException>(() => new WakeUpClient("127.0.0.1", 9, "00:11:22:33:44:55"));
            Assert.Throws<ArgumentOutOfRangeException>(() => WakeUpClient.WakeUp(IPAddress.Loopback, 9, "00-11-22-33-44"));
        }
    }
}
