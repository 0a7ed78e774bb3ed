// Stands in for the exit trace page (the served trace URL, e.g. /cdn-cgi/trace): plain HTTP on a
// loopback port, answering "ip=<the caller's address>" and, when that address is an issued
// session's exit, "loc=<that session's country>".
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace MivoRa.StandIns;

public sealed class TracePageStandIn : IDisposable
{
    private readonly Leases sessions;
    private readonly TcpListener listener = new(IPAddress.Loopback, 0);

    public TracePageStandIn(Leases sessions)
    {
        this.sessions = sessions;
        listener.Start();
        _ = Accept();
    }

    public string Url => $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/cdn-cgi/trace";

    public void Dispose() => listener.Stop();

    private async Task Accept()
    {
        try
        {
            while (true) _ = Serve(await listener.AcceptTcpClientAsync());
        }
        catch (Exception e) when (e is SocketException or ObjectDisposedException) { }
    }

    private async Task Serve(TcpClient client)
    {
        using var _ = client;
        try
        {
            var s = client.GetStream();
            var reader = new StreamReader(s, Encoding.ASCII);
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
            var from = ((IPEndPoint)client.Client.RemoteEndPoint!).Address;
            var country = sessions.Issued.FirstOrDefault(i => i.Exit.Equals(from))?.Country;
            var body = $"ip={from}\n{(country is null ? "" : $"loc={country}\n")}";
            await s.WriteAsync(Encoding.ASCII.GetBytes(
                $"HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}"));
        }
        catch (IOException) { }
    }
}
