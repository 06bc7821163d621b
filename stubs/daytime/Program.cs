// Starts the Daytime stand-in (DaytimeServer) on 127.0.0.1 port 13 until the process is stopped.
using System;
using System.Threading;

using (new DaytimeServer())
{
	Console.WriteLine("Daytime stand-in on 127.0.0.1:13");
	Thread.Sleep(Timeout.Infinite);
}
