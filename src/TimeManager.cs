using System;
using System.Buffers.Binary;
using System.Net.Sockets;

/// <summary>
/// The time of an NTP server, which the device's clock cannot change.
/// </summary>
public static class TimeManager
{
    public static string ntpHost = "localhost";
    public static int ntpPort = 123;

    /// <summary>Asks the server with a 48-byte NTP packet; its transmit seconds, in UTC.</summary>
    public static DateTime NtpTime()
    {
        byte[] data = new byte[48];
        data[0] = 0x1B;
        using UdpClient udp = new UdpClient(ntpHost, ntpPort);
        udp.Client.ReceiveTimeout = 3000;
        udp.Send(data, data.Length);
        udp.Client.Receive(data);
        return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(40)));
    }
}
