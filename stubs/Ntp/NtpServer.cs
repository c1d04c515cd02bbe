// Stand-in for an NTP time server: a loopback UDP responder (free port) answering the time now.
using System;
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class NtpServer
{
    readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

    public int Port => ((IPEndPoint)udp.Client.LocalEndPoint).Port;

    public NtpServer()
    {
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        IPEndPoint client = null;
        while (true)
        {
            udp.Receive(ref client);
            byte[] reply = new byte[48];
            reply[0] = 0x1C;
            BinaryPrimitives.WriteUInt32BigEndian(reply.AsSpan(40), (uint)(DateTime.UtcNow - new DateTime(1900, 1, 1)).TotalSeconds);
            udp.Send(reply, reply.Length, client);
        }
    }
}
