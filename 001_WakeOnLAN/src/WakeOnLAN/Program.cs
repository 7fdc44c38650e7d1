/*
 * Reads a MAC and an IP from "-mac" and "-ip" arguments and pings the IP. Only when the ping does
 * not succeed does it send wake packets through WakeUpClient, on UDP port 9. Each step is appended
 * to a log file, and any exception during ping or sending is reported and sets exit code 1.
 * Arguments that fail the checks end the program quietly with the default exit code.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;

namespace WakeOnLan
{
    class Program
    {
        [System.Runtime.InteropServices.DllImport("iphlpapi.dll", ExactSpelling = true)]
        public static extern int SendARP(int DestIP, int SrcIP, [Out] byte[] pMacAddr, ref int PhyAddrLen);
        private static bool IsMac(string mac)
        {
            string macPattern = @"(([a-f]|[0-9]|[A-F]){2}\-){5}([a-f]|[0-9]|[A-F]){2}\b";
            return Regex.IsMatch(mac, macPattern);
        }
        /// <summary>
        /// Opens and closes the file on each call, appending one line; any I/O failure is swallowed
        /// so logging cannot stop the program.
        /// </summary>
        private static void Logging(String str)
         {
            try
            {
                
                StreamWriter sw = new StreamWriter(@"c:\Programdata\EvdezaMeeting\log\unattended.log", true);
                sw.WriteLine(str);
                sw.Close();

            }
            catch (Exception)
            {

            }

        }
        private static void Main(string[] args)
        {
            string value = string.Join(" ", args);
            Console.WriteLine("args length is " + args.Length);
            Logging("\n" + "Wake on lan exe started: args:" + value);
            if (args.Length > 2)
            {
                string MAC = "";
                string IP = "";
                for (int i = 0; i < args.Length; i++)
                {
                    // Each flag consumes the next token by advancing i, so a value is never
                    // re-read as a flag; a flag in last position is ignored.
                    if (args[i] == "-mac" && i + 1 < args.Length)
                    {
                        MAC = args[i + 1];
                        i++;
                        Logging("mac is " + MAC);
                    }
                    if (args[i] == "-ip" && i + 1 < args.Length)
                    {
                        IP = args[i + 1];
                        i++;
                        Logging("ip is " + IP);
                    }
                }
                // Length over five is only a presence check; IP parsing and MAC format errors
                // surface as exceptions caught below.
                if (MAC.Length > 5 && IP.Length > 5)
                {
                    try {
                        Ping p = new Ping();
                        PingReply result = p.Send(IP);
                        // A timed-out or unreachable ping returns a non-success status rather than
                        // throwing, so it leads to waking.
                        if (result.Status.ToString() == "Success")
                        {
                            Console.WriteLine("System Already Powered On");
                            Logging("System Already Powered On");
                        }
                        else
                        {
                            // One packet goes to the host's own IP and a second to the broadcast
                            // address.
                            WakeUpClient.WakeUp(IPAddress.Parse(IP), 9, MAC);
                            WakeUpClient.WakeUp(9, MAC);
                            Console.WriteLine("Successfully sent the magic packets");
                            Logging("Successfully sent the magic packets");
                        }
                    }catch(Exception e) {
                        Console.WriteLine("Exception occured : " + e.Message);
                        Logging("Exception occured : " + e.Message);
                        Environment.ExitCode = 1;
                    }
                }
            }

        }
    }
}
