using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace TalsaNix
{
  internal class C_InternetTime
  {
    /// <summary>
    /// Tries up to 5 daytime servers on port 13 in random order and returns the first healthy
    /// answer, or DateTime.MinValue if none answers.
    /// </summary>
    public static DateTime GetFastestNISTDate()
    {
      DateTime result = DateTime.MinValue;
      string[] servers = {
        "time-a.nist.gov",
        "time-b.nist.gov",
        "nist1.aol-va.symmetricom.com",
        "nist1.columbiacountyga.gov",
        "nist1-chi.ustiming.org",
        "nist.expertsmi.com",
        "nist.netservicesgroup.com",
        "nist1-ny.ustiming.org",
        "nist1-nj.ustiming.org",
        "nist1-pa.ustiming.org",
      };

      var rnd = new Random();
      // The random order spreads the load across servers; OrderBy evaluates the key once per
      // element, so the shuffle is consistent.
      foreach (var server in servers.OrderBy(s => rnd.NextDouble()).Take(5))
      {
        //NIST Internet Time Service
        //http://www.boulder.nist.gov/timefreq/service/its.htm
        //
        //See https://tf.nist.gov/tf-cgi/servers.cgi
        //As per https://www.boulder.nist.gov/timefreq/service/its.htm, the 'daytime' server on port 13 should give a reply
        //in the form: JJJJJ YR-MO-DA Hr:Mn:Sc TT L H msADV UTC(NIST) OTM
        //             where JJJJJ is the Modified Julian Date, YR-MO-DA is the date and Hr:Mn:Sc is the UTC time.
        //TT is an offset, L is a leap indicator, H is the health of the server, msADV is the millisecond advance of the local clock timestamp.
        //UTC(NIST) is a time scale designation, and OTM is the on-time marker.

        try
        {
          string result_server = string.Empty;
          using (StreamReader reader = new StreamReader(new TcpClient(server, 13).GetStream()))
          {
            result_server = reader.ReadToEnd();
          }

          if (!string.IsNullOrEmpty(result_server))
          {
            var tokens = result_server.Split(' ');
            // Token 5 is the health field in the daytime format; only "0" counts as healthy.
            if ((tokens.Length >= 6) && (tokens[5] == "0"))
            {
              var t_d = tokens[1].Split(new char[] { '-' });
              var t_t = tokens[2].Split(new char[] { ':' });
              // The two-digit year gets 2000 added, so "24-03-05" becomes 2024-03-05.
              DateTime nistDate = new DateTime(
                      Convert.ToInt32(t_d[0]) + 2000,
                      Convert.ToInt32(t_d[1]),
                      Convert.ToInt32(t_d[2]),
                      Convert.ToInt32(t_t[0]),
                      Convert.ToInt32(t_t[1]),
                      Convert.ToInt32(t_t[2]));
              // DateTime Kind is Unspecified here, and ToLocalTime treats an Unspecified value as
              // UTC, so the UTC reply is converted to local time.
              result = nistDate.ToLocalTime();
              return result;
            }
          }
        }
        catch
        {
        }
      }
      return result;
    }

    /// <summary>
    /// Uses NTP first, and uses the daytime servers only if asked and NTP failed. Never returns a
    /// date before 1900-01-01.
    /// </summary>
    public static DateTime GetInternetDateTime(bool checkAllServers = false)
    {
      DateTime result = DateTime.MinValue;
      string[] servers = {
        "time-a.nist.gov",
        "time-b.nist.gov",
        "nist1.aol-va.symmetricom.com",
        "nist1.columbiacountyga.gov",
        "nist1-chi.ustiming.org",
        "nist.expertsmi.com",
        "nist.netservicesgroup.com",
        "nist1-ny.ustiming.org",
        "nist1-nj.ustiming.org",
        "nist1-pa.ustiming.org",
      };

      //Network Time protocol
      //First try
      result = GetFirstNetworkTime();

      if (checkAllServers)
      {
        //Second try
        //NIST Internet Time Service
        //http://www.boulder.nist.gov/timefreq/service/its.htm
        //
        //See https://tf.nist.gov/tf-cgi/servers.cgi
        //As per https://www.boulder.nist.gov/timefreq/service/its.htm, the 'daytime' server on port 13 should give a reply
        //in the form: JJJJJ YR-MO-DA Hr:Mn:Sc TT L H msADV UTC(NIST) OTM
        //             where JJJJJ is the Modified Julian Date, YR-MO-DA is the date and Hr:Mn:Sc is the UTC time.
        //TT is an offset, L is a leap indicator, H is the health of the server, msADV is the millisecond advance of the local clock timestamp.
        //UTC(NIST) is a time scale designation, and OTM is the on-time marker.
        if (result == DateTime.MinValue)
        {
          foreach (var server in servers)
          {
            try
            {
              string result_server = string.Empty;
              using (StreamReader reader = new StreamReader(new TcpClient(server, 13).GetStream()))
              {
                result_server = reader.ReadToEnd();
              }

              if (!string.IsNullOrEmpty(result_server))
              {
                var tokens = result_server.Split(' ');
                if ((tokens.Length >= 6) && (tokens[5] == "0"))
                {
                  var t_d = tokens[1].Split(new char[] { '-' });
                  var t_t = tokens[2].Split(new char[] { ':' });
                  DateTime nistDate = new DateTime(
                          Convert.ToInt32(t_d[0]) + 2000,
                          Convert.ToInt32(t_d[1]),
                          Convert.ToInt32(t_d[2]),
                          Convert.ToInt32(t_t[0]),
                          Convert.ToInt32(t_t[1]),
                          Convert.ToInt32(t_t[2]));
                  result = nistDate.ToLocalTime();
                  return result;
                }
              }
            }
            catch
            {
              ;
            }
          }
        }
      }

      // Failure gives 1900-01-01, the NTP epoch, rather than DateTime.MinValue, so callers must
      // test for that value.
      if (result < new DateTime(1900, 1, 1))
      {
        result = new DateTime(1900, 1, 1);
      }
      return result;
    }

    public static DateTime GetFirstNetworkTime()
    {
      string[] ntpServers = {
        "time.windows.com",
        "pool.ntp.org",
      };

      DateTime result = DateTime.MinValue;
      foreach (string ntpServer in ntpServers)
      {
        // Each server is tried in turn until one returns a time later than MinValue.
        result = GetNetworkTime(ntpServer);
        if (result > DateTime.MinValue)
        {
          break;
        }
      }

      return result;
    }

    public static DateTime GetNetworkTime(string ntpServer = "time.windows.com")
    {
      DateTime result = DateTime.MinValue;
      try
      {
        byte[] ntpData = new byte[48];
        // First byte 0x1B sets the NTP header to leap 0, version 3, mode 3 (client), and the other
        // 47 bytes stay zero.
        ntpData[0] = 0x1B;
        IPAddress[] addresses = System.Net.Dns.GetHostEntry(ntpServer).AddressList;
        // Only the first resolved address is used; the socket is IPv4-only, so an IPv6 first
        // address fails and the method returns MinValue.
        IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], 123);
        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        socket.SendTimeout = 3000;
        socket.ReceiveTimeout = 3000;
        socket.Connect(ipEndPoint);
        socket.Send(ntpData);
        socket.Receive(ntpData);
        socket.Close();

        // Transmit timestamp at bytes 40 to 47: seconds since 1900 (big-endian), then the fraction
        // in units of 2^-32 seconds.
        ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
        ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];

        // A fraction of 0x80000000 adds 500 ms; the whole-seconds part times 1000 fits easily in a
        // ulong.
        ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
        // The result is UTC, with Kind Unspecified, and unlike the daytime path it is not
        // converted to local time.
        result = (new DateTime(1900, 1, 1)).AddMilliseconds((long)milliseconds);
      }
      catch
      {
        ;
      }
      return result;
    }
  }
}
