/*
 * Finds an unused loopback TCP port by binding to port zero, and makes this assembly's tests run
 * one at a time.
 */
using System.Net;
using System.Net.Sockets;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Balance.Tests
{
	public static class Support
	{
		public static int FreePort()
		{
			// Port 0 lets the OS choose an unused port, which is released again at Stop and not
			// held for the caller.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
