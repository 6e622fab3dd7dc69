/*
 * Checks the server list fetcher and the UDP latency probe. Their results are compared with the
 * JSON server entries that the expected values are built from, and the open UDP sockets are
 * counted before and after probing.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using 刷服器.NetWork;

namespace 刷服器.Tests
{
    /// <summary>The crawler and the latency probe against the stand-in services.</summary>
    public class NetWorkTest
    {
        [Fact]
        public async Task GetServerAsync_GivesServerRowsThenTheTotals()
        {
            var crawler = new Server_DataCrawler { Url = "https://server-list.example/game_center/list_public.php" };
            var rows = await crawler.GetServerAsync();
            // There is one row for each server plus a final row of totals.
            Assert.Equal(Ui.Servers.Count + 1, rows.Count);
            for (int i = 0; i < Ui.Servers.Count; i++)
            {
                JToken server = Ui.Servers[i];
                // Each row holds the name, the mode, players/capacity and the address, then each
                // plugin as a cell of its own.
                Assert.Equal(new[] { (string)server["name"], (string)server["mode"], server["players"].Count() + "/" + server["capacity"], (string)server["address"] }
                    .Concat(server["plugins"].Select(p => (string)p)), rows[i]);
            }
            // The totals row holds the sum of player counts and the sum of capacities, as strings.
            Assert.Equal(new[] { Ui.Servers.Sum(s => s["players"].Count()).ToString(), Ui.Servers.Sum(s => (int)s["capacity"]).ToString() }, rows.Last());
            // An empty Url makes the fetch return null instead of throwing.
            crawler.Url = "";
            Assert.Null(await crawler.GetServerAsync());
        }

        [Fact]
        public async Task PostRequest_AnUnknownAddressGivesNull()
        {
            // An address with no list behind it also gives null.
            Assert.Null(await new Server_DataCrawler().PostRequest("https://server-list.example/game_center2/", "127.0.0.1:1"));
        }

        [Fact]
        public async Task UDP_Latency_MeasuresAnAnswerAndGives999ForSilence()
        {
            // /proc/net/udp lists one line per open UDP socket after a header line. An equal count
            // afterwards means the probes left no socket open.
            int sockets = File.ReadAllLines("/proc/net/udp").Length;
            // At most two servers are probed, in this order: the first entry with a delay and then
            // the first silent one.
            foreach (JToken server in Ui.Servers.Where(s => s["delay"] != null).Take(1).Concat(Ui.Servers.Where(s => s["silent"] != null).Take(1)))
            {
                string[] address = ((string)server["address"]).Split(':');
                var probe = new UDP_Latency { IP = address[0], Port = int.Parse(address[1]) };
                await probe.SendPack();
                if (server["silent"] != null)
                    Assert.Equal(999, probe.Latency);
                else
                    Assert.InRange(probe.Latency, (int)server["delay"], 998);
            }
            // Each probe closes its socket, answered or not.
            Assert.Equal(sockets, File.ReadAllLines("/proc/net/udp").Length);
        }
    }
}
