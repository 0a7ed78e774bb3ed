// Stands in for the hub: its entries (one loopback listener per transport kind, taking the plain
// VLESS header the xray stand-in sends, for the credentials of issued sessions), the HVP1 responder
// at 100.127.255.254:80 behind them (challenges and bulk, answered for the issued session named in
// the request, tagged with the key derived from its credential), and the exit, which relays other
// targets from the session's exit address, to loopback targets only.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using MivoRa.Session.Vpn;

namespace MivoRa.StandIns;

public sealed class HubStandIn(Leases sessions) : IDisposable
{
    private static readonly IPEndPoint Responder = new(new IPAddress([100, 127, 255, 254]), 80);
    private static readonly Dictionary<string, byte> Inbound = new() { ["reality"] = 1, ["xhttp"] = 2, ["hysteria2"] = 3 };
    private readonly List<TcpListener> listeners = [];

    /// <summary>Opens an entry of this kind on a free loopback port and returns the port.</summary>
    public int Open(string kind)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        lock (listeners) listeners.Add(listener);
        _ = Accept(listener, Inbound[kind]);
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Dispose()
    {
        lock (listeners) listeners.ForEach(l => l.Stop());
    }

    private async Task Accept(TcpListener listener, byte inbound)
    {
        try
        {
            while (true) _ = Serve(await listener.AcceptTcpClientAsync(), inbound);
        }
        catch (Exception e) when (e is SocketException or ObjectDisposedException) { }
    }

    private async Task Serve(TcpClient client, byte inbound)
    {
        using var _ = client;
        var s = client.GetStream();
        try
        {
            var head = await Read(s, 18);
            var user = new Guid(head.AsSpan(1, 16), bigEndian: true).ToString();
            await Read(s, head[17]);
            var request = await Read(s, 4);
            var address = request[3] == 1 ? new IPAddress(await Read(s, 4)) : null;
            var session = sessions.Issued.FirstOrDefault(i => i.CredentialId == user);
            if (head[0] != 0 || request[0] != 1 || address is null || session is null) return;
            var target = new IPEndPoint(address, BinaryPrimitives.ReadUInt16BigEndian(request.AsSpan(1)));
            await s.WriteAsync(new byte[] { 0, 0 });
            if (target.Equals(Responder)) await Answer(s, inbound);
            else if (IPAddress.IsLoopback(address)) await Relay(client.Client, s, session.Exit, target);
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
    }

    /// <summary>One HVP1 request, one 80-byte answer; a bulk request is followed by its payload.</summary>
    private async Task Answer(NetworkStream s, byte inbound)
    {
        var request = await Read(s, Hvp1.RequestLength);
        var answer = new byte[Hvp1.ResponseLength];
        "HVP1"u8.CopyTo(answer);
        var id = new Guid(request.AsSpan(8, 16), bigEndian: true).ToString();
        var session = sessions.Issued.FirstOrDefault(i => i.SessionId == id);
        if (!request.AsSpan(0, 4).SequenceEqual("HVP1"u8) || request[4] is not (Hvp1.OpChallenge or Hvp1.OpBulk))
            answer[4] = 2;
        else if (session is null)
            answer[4] = 1;
        else
        {
            answer[5] = inbound;
            answer[6] = (byte)ExitState.Available;
            BinaryPrimitives.WriteInt64BigEndian(answer.AsSpan(8), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            BinaryPrimitives.WriteInt64BigEndian(answer.AsSpan(16), session.ExpiresAt.ToUnixTimeMilliseconds());
            // The access country (the client's network's) is unknown here.
            "XX"u8.CopyTo(answer.AsSpan(24));
            var mac = (byte[])[.. "HVP1-MAC"u8, .. request, .. answer.AsSpan(0, 48)];
            HMACSHA256.HashData(Hvp1.Key(session.CredentialId), mac).CopyTo(answer, 48);
        }
        await s.WriteAsync(answer);
        if (answer[4] == 0 && request[4] == Hvp1.OpBulk)
            await s.WriteAsync(RandomNumberGenerator.GetBytes(BinaryPrimitives.ReadInt32BigEndian(request.AsSpan(40))));
    }

    private static async Task Relay(Socket client, NetworkStream s, IPAddress exit, IPEndPoint target)
    {
        using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.Bind(new IPEndPoint(exit, 0));
        await socket.ConnectAsync(target);
        using var upstream = new NetworkStream(socket);
        var up = s.CopyToAsync(upstream).ContinueWith(_ => socket.Shutdown(SocketShutdown.Send));
        await upstream.CopyToAsync(s);
        client.Shutdown(SocketShutdown.Send);
        await up;
    }

    private static async Task<byte[]> Read(Stream s, int n)
    {
        var b = new byte[n];
        await s.ReadExactlyAsync(b);
        return b;
    }
}
