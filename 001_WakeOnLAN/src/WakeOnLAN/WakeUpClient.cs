/*
 * Builds and sends Wake-on-LAN magic packets over UDP. The public static WakeUp overloads validate
 * a hyphen-separated MAC string, convert it to six bytes and pass it to the private byte-array
 * overload, which sends. An instance validates and converts once in its constructor and reuses the
 * stored values in Wake.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Net.Sockets;

namespace WakeOnLan
{
    public class WakeUpClient
    {
        private int myPort; 
        private IPAddress myIp;
        private byte[] myMac;

        /// <summary>
        /// Throws for null arguments or a badly formatted MAC, and IPAddress.Parse throws on an
        /// unparseable IP.
        /// </summary>
        public WakeUpClient(String ip, int port, String mac)
        {
            if (ip == null) 
                throw new ArgumentNullException("ip"); 

            if (mac == null) 
                throw new ArgumentNullException("mac");

            if (!IsMac(mac)) 
                throw new ArgumentOutOfRangeException("mac");

            myIp = IPAddress.Parse(ip); 
            myPort = port; 
            myMac = ConvertMac(mac);
        }

        public void Wake()
        {
            WakeUp(myIp, myPort, myMac);
        }

        public static void WakeUp(int port, String mac)
        { 
            WakeUp(IPAddress.Broadcast, port, mac);
        }

        public static void WakeUp (IPAddress ip, int port, String mac)
        { 
            if (!IsMac(mac)) 
                throw new ArgumentOutOfRangeException("mac");

            WakeUp(ip, port, ConvertMac(mac));
        }

        private static void WakeUp(IPAddress ip, int port, byte[] mac)
        {
            UdpClient client = new UdpClient();
            try
            {
                client.Client.SetSocketOption(SocketOptionLevel.Socket,
                              SocketOptionName.Broadcast, 1);

                byte[] header = new byte[]{0xff, 0xff, 0xff, 0xff, 0xff, 0xff}; 
                byte[] buffer = new byte[512];
                header.CopyTo(buffer, 0);

                // The MAC lands at offsets 6, 12, ... 96, so the packet ends at byte 102; the rest
                // of the 512-byte buffer stays zero and is sent too.
                for (int i = 1; i <= 16; i++)
                    mac.CopyTo(buffer, i * 6);

                client.EnableBroadcast = true;
                client.Send(buffer, buffer.Length, new IPEndPoint(ip, port));
                client.Close();
            }
            catch (Exception ex)
            {
                // The socket is closed before rethrowing so a failed send does not leave it open.
                client.Close();
                throw ex;
            }
        }

        private static bool IsMac(string mac)
        {
            // Five hex pairs each followed by a hyphen, then a final pair, e.g.
            // "00-1A-2b-3C-4D-5E"; colon-separated forms do not match.
            string macPattern = @"^(([a-f]|[0-9]|[A-F]){2}\-){5}([a-f]|[0-9]|[A-F]){2}\b";
            return Regex.IsMatch(mac, macPattern);
        }

        private static byte[] ConvertMac(String mac)
        {
           try {
            // Each part is read as hex, so "1A" becomes 26; a parse failure returns null.
            String[] arr = mac.Split('-');
            byte[] mac2 = new byte[6];
            for (int i=0; i < mac2.Length; i++)
            {
                    mac2[i] = Byte.Parse(arr[i], System.Globalization.NumberStyles.HexNumber);
            }
            return mac2;

             } catch(Exception e)
               {
                    return null;
               }
        }
    }
}
