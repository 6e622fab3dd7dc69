using System.Diagnostics;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace 刷服器.NetWork
{
	internal class UDP_Latency
	{
		public string IP { get; set; }

		public int Port { get; set; }

		public int ReceivePort { get; set; }

		public int Latency { get; set; }

		/// <summary>
		/// Sends one query packet and sets Latency to the round-trip milliseconds, or to 999 if
		/// nothing arrives within 1000 ms.
		/// </summary>
		public async Task SendPack()
		{
			// The socket is closed when the probe ends, answered or not.
			using UdpClient udpClient = new UdpClient();
			byte[] query = new byte[]
	{
		byte.MaxValue,
		byte.MaxValue,
		byte.MaxValue,
		byte.MaxValue,
		84,
		83,
		111,
		117,
		114,
		99,
		101,
		32,
		69,
		110,
		103,
		105,
		110,
		101,
		32,
		81,
		117,
		101,
		114,
		121,
		0
	};
			Stopwatch stopwatch = new Stopwatch();
			udpClient.Send(query, query.Length, this.IP, this.Port);
			// The timer starts after Send returns, so the time spent in the send call is not
			// counted.
			stopwatch.Start();
			Task<UdpReceiveResult> reply = udpClient.ReceiveAsync();
			if (await Task.WhenAny(reply, Task.Delay(1000)) == reply)
			{
				// On Windows a refused query (port unreachable) faults the receive, and reading
				// its result throws before a latency is set.
				byte[] buffer = reply.Result.Buffer;
				stopwatch.Stop();
				this.Latency = (int)stopwatch.Elapsed.TotalMilliseconds;
			}
			else
			{
				// 999 marks a timeout rather than a measured time.
				this.Latency = 999;
			}
		}
	}
}
