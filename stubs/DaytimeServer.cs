// Stand-in for the public Daytime (RFC 867) time servers that TimeMgr asks: on 127.0.0.1, port 13
// by default, it answers each connection with the current UTC time in the NIST line format
// ("JJJJJ YY-MM-DD HH:MM:SS ..." with JJJJJ the Modified Julian Date) and closes it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class DaytimeServer : IDisposable
{
	readonly TcpListener listener;

	public DaytimeServer(int port = 13)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(Serve);
	}

	public static string Line(DateTime utc)
	{
		int mjd = (utc.Date - new DateTime(1858, 11, 17)).Days;
		return mjd + " " + utc.ToString("yy-MM-dd HH:mm:ss") + " 00 0 0 0.0 UTC(NIST) *\n";
	}

	async Task Serve()
	{
		try
		{
			while (true)
			{
				using (var client = await listener.AcceptTcpClientAsync())
					client.GetStream().Write(Encoding.ASCII.GetBytes(Line(DateTime.UtcNow)));
			}
		}
		catch (Exception) { }	// the listener was stopped
	}

	public void Dispose() { listener.Stop(); }
}
