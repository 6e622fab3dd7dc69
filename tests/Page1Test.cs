/*
 * Drives the server list page through the main window as a user would. The tests cover the rows,
 * the colours, refreshing, search, the selection details, player expansion, both context menus,
 * clipboard links and scrolling. The helpers at the top find the page and its lists by field name,
 * turn a row index into window coordinates, and select a row then wait until the page holds a
 * different detail object. They also choose a menu entry by a move, a press and a release on one
 * spot, and press an animated button only after its hover animation has settled. Expected values
 * come from the JSON server entries, by index.
 */
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;
using 刷服器.MyControl;
using 刷服器.NetWork;
using 刷服器.Page;

namespace 刷服器.Tests
{
    /// <summary>The server list page, driven through the main window as a user drives it.</summary>
    public class Page1Test
    {
        static Page_1 Page(Main main) => Ui.Get<Page_1>(main, "_page1");

        /// <summary>
        /// The server rows live in the field named list. The detail lists are serverData and
        /// playerList.
        /// </summary>
        static List Rows(Main main, string name = "list") => Ui.Get<List>(Page(main), name);

        /// <summary>The middle of row index of a list, in the window's coordinates.</summary>
        static Point Row(List list, int index)
        {
            Item_Parent item = list.ListItem[index];
            // The point is 50 pixels into the list and half the row's height below its top,
            // shifted by the list's origin. Rows move as the list scrolls, so the position is read
            // afresh on each call.
            return new Point(list.ListPoint.X + 50, list.ListPoint.Y + item.Point.Y + item.Size.Height / 2);
        }

        /// <summary>Clicks a server row and waits for its details.</summary>
        static void Select(Main main, int index, MouseButtons button = MouseButtons.Left)
        {
            // The current detail object is taken before the click, because the wait below ends
            // only when the page holds a different one. Selecting a row whose details are already
            // shown would never end the wait.
            object before = Ui.Get<object>(Page(main), "gameInfo");
            Point row = Row(Rows(main), index);
            Ui.Click(main, row.X, row.Y, button);
            Ui.Until(() => Ui.Get<object>(Page(main), "gameInfo") != before);
        }

        /// <summary>Moves over a menu entry, presses and releases on it.</summary>
        static void Choose(ContextMenu menu, int index)
        {
            // Each entry's Point gives the y, so the menu must already have been laid out and
            // painted.
            var item = Ui.Get<System.Collections.Generic.List<List_Item1>>(menu, "_Items")[index];
            var e = new MouseEventArgs(MouseButtons.Left, 1, 20, item.Point.Y + item.Size.Height / 2, 0);
            // The move comes first so that the entry is hovered. The press and the release then
            // fall on the same spot, which the menu needs before it acts.
            Ui.Call(menu, "MainPanel_MouseMove", null, e);
            Ui.Call(menu, "MainPanel_MouseDown", null, e);
            Ui.Call(menu, "MainPanel_MouseUp", null, e);
        }

        /// <summary>
        /// Rests the pointer on an animated button, moving on the spot as a hand does, until it has
        /// widened (it takes no press before), then clicks it.
        /// </summary>
        static void Press(Main main, string name)
        {
            MyButton button = Ui.Get<MyButton>(Page(main), name);
            // The point 15, 15 from the button's corner is the middle of the 30-pixel button
            // before it widens. A widened button still covers that point.
            var middle = new MouseEventArgs(MouseButtons.None, 0, button.Point.X + 15, button.Point.Y + 15, 0);
            Ui.Until(() =>
            {
                Ui.Call(main, "OnMouseMove", middle);
                // The button is ready once the pointer is in and neither _Change nor _Recover is
                // set. The moves repeat because each one feeds the hover state.
                return button.Enter && !button._Change && !button._Recover;
            });
            Ui.Click(main, middle.X, middle.Y);
        }

        /// <summary>
        /// Cells may have line breaks inserted to fit their column, so these are removed before
        /// comparing.
        /// </summary>
        static string Cell(Item_Parent item, int column) => item.Item[column].Replace("\n", "");

        [Fact]
        public void ServerList_ShowsEveryServerWithLatencyAndTotals()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                var rows = Rows(main).ListItem;
                // There is one row per server, in the same order as the entries.
                Assert.Equal(Ui.Servers.Count, rows.Count);
                for (int i = 0; i < rows.Count; i++)
                {
                    JToken server = Ui.Servers[i];
                    Assert.Equal(new[] { (string)server["name"], (string)server["mode"], server["players"].Count() + "/" + server["capacity"] },
                        Enumerable.Range(0, 3).Select(c => Cell(rows[i], c)));
                    // Column 3 holds the measured latency in milliseconds, as text.
                    int latency = int.Parse(rows[i].Item[3]);
                    // A silent server shows 999. Any other server shows at least its delay, or 0
                    // when it has none, and less than 999.
                    if ((bool?)server["silent"] == true)
                        Assert.Equal(999, latency);
                    else
                        Assert.InRange(latency, (int?)server["delay"] ?? 0, 998);
                }
                // _serverNums counts the servers. _playerNums joins total players and total
                // capacity with " / ".
                Assert.Equal(Ui.Servers.Count, Ui.Get<int>(Page(main), "_serverNums"));
                Assert.Equal(Ui.Servers.Sum(s => s["players"].Count()) + " / " + Ui.Servers.Sum(s => (int)s["capacity"]), Ui.Get<string>(Page(main), "_playerNums"));
            });
        }

        [Fact]
        public void GetNumsColor_ByFreeSlots()
        {
            // GetUninitializedObject makes a page without running its constructor. These two
            // colour functions still work, since they read only their argument.
            var page = (Page_1)FormatterServices.GetUninitializedObject(typeof(Page_1));
            Color plenty = Color.FromArgb(200, 85, 211, 199), few = Color.FromArgb(255, 172, 133), full = Color.FromArgb(200, 255, 128, 128);
            // Counted as free slots, the inputs are 4, 4, 3, 1, 0 and −1. Four free slots give the
            // first colour, 3 and 1 the second, and 0 or fewer the third.
            Assert.Equal(new[] { plenty, plenty, few, few, full, full },
                new[] { "0/4", "4/8", "5/8", "7/8", "8/8", "9/8" }.Select(page.GetNumsColor));
        }

        [Fact]
        public void GetLatencyColor_ByMilliseconds()
        {
            var page = (Page_1)FormatterServices.GetUninitializedObject(typeof(Page_1));
            Color fast = Color.FromArgb(200, 85, 211, 199), slow = Color.FromArgb(255, 172, 133), lost = Color.FromArgb(200, 255, 128, 128);
            // The boundaries are 50 and 100 ms: 0–49 gives the first colour, 50–99 the second, and
            // 100 and above, including 999, the third.
            Assert.Equal(new[] { fast, fast, slow, slow, lost, lost },
                new[] { 0, 49, 50, 99, 100, 999 }.Select(page.GetLatencyColor));
        }

        [Fact]
        public void Refresh_ReloadsRefusesAnOverlapAndReportsAFailedFetch()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                Page_1 page = Page(main);
                Ui.CloseBoxes();
                // The first refresh starts after the button has settled. A second click at 905,
                // 210, inside the refresh button, comes while that refresh runs and is refused
                // with a message.
                Press(main, "refresh");
                Ui.Click(main, 905, 210);
                // _canrefresh reads false, so the first refresh is still running.
                Assert.False(Ui.Get<bool>(page, "_canrefresh"));
                // The wait lasts until refreshing is allowed again and the list holds every
                // server.
                Ui.Until(() => Ui.Get<bool>(page, "_canrefresh") && Rows(main).ListItem.Count == Ui.Servers.Count);
                Assert.Equal(new[] { "操作太频繁,请稍后再试" }, Ui.Boxes);

                // A failed fetch: the button says why, the timer just clears the list.
                Server_DataCrawler crawler = Ui.Get<Server_DataCrawler>(page, "_DataCrawler");
                string url = crawler.Url;
                // Swapping list_public in the path gives an address that the server answers with
                // 404. The status code appears in the message.
                crawler.Url = url.Replace("list_public", "missing");
                Press(main, "refresh");
                Ui.Until(() => Ui.Boxes.Count == 2);
                Assert.Contains("404", Ui.Boxes[1]);
                Assert.Empty(Rows(main).ListItem);

                // A list whose address has no port fails the same way, and refreshing goes on.
                var listener = new HttpListener();
                // A local listener answers a single request. The reply lists one server, whose
                // address has no port, followed by a totals entry.
                listener.Prefixes.Add("http://127.0.0.1:18080/");
                listener.Start();
                listener.BeginGetContext(r =>
                {
                    HttpListenerContext context = listener.EndGetContext(r);
                    byte[] body = Encoding.UTF8.GetBytes("[{\"hostname\":\"甲\",\"mode\":\"战役\",\"players\":\"1/8\",\"address\":\"127.0.0.1\",\"plugins\":[]},{\"total_players\":1,\"total_capacity\":8}]");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);
                crawler.Url = "http://127.0.0.1:18080/";
                Press(main, "refresh");
                // The wait covers both the third message and refreshing being allowed again after
                // the failure.
                Ui.Until(() => Ui.Boxes.Count == 3 && Ui.Get<bool>(page, "_canrefresh"));
                // The listener is closed only after its one reply has been sent.
                listener.Close();
                Assert.Empty(Rows(main).ListItem);

                // The timer's refresh runs on the UI thread between its messages, never beside them.
                crawler.Url = url;
                // With the working address restored, the page's timer is set to fire once after
                // 100 ms.
                var timer = Ui.Get<System.Timers.Timer>(page, "_refreshList");
                timer.AutoReset = false;
                timer.Interval = 100;
                // The UI thread sleeps past the interval. The flag still reads true afterwards, so
                // nothing touched the page while this thread was busy.
                Thread.Sleep(500);
                Assert.True(Ui.Get<bool>(page, "_canrefresh"));
                // Once messages flow again, the timer's refresh runs and refills the list.
                Ui.Until(() => Ui.Get<bool>(page, "_canrefresh") && Rows(main).ListItem.Count == Ui.Servers.Count);
                crawler.Url = url.Replace("list_public", "missing");
                // The timer handler is called directly with the failing address. The list empties
                // and refreshing is allowed again, but no fourth message appears.
                Ui.Call(page, "OnTimedEvent", null, null);
                Ui.Until(() => Rows(main).ListItem.Count == 0 && Ui.Get<bool>(page, "_canrefresh"));
                Assert.Equal(3, Ui.Boxes.Count);
            });
        }

        [Fact]
        public void Search_EnterKeepsMatchingRowsAndEmptyingRestoresAll()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                TextBox box = Ui.Get<TextBox>(Ui.Get<MyTextBox1>(Page(main), "_searchBox"), "_textBox");
                // The query is upper case, while the expected names are filtered by a lower-case
                // "tank", so matching ignores case.
                box.Text = "TANK";
                // The filter is applied when '\r' arrives, that is on Enter, not as the text
                // changes.
                Ui.Call(box, "OnKeyPress", new KeyPressEventArgs('\r'));
                Assert.Equal(Ui.Servers.Select(s => (string)s["name"]).Where(n => n.ToLower().Contains("tank")),
                    Rows(main).ListItem.Select(r => Cell(r, 0)));
                // Clearing the box restores every row without Enter.
                box.Text = "";
                Assert.Equal(Ui.Servers.Count, Rows(main).ListItem.Count);
            });
        }

        [Fact]
        public void Search_MatchesAnyColumnOfARow()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                Page_1 page = Page(main);
                // The queries are server 1's mode, its address and its first plugin in lower case.
                // Each must keep server 1 and only rows that have some cell containing the query,
                // ignoring the cell's case.
                foreach (var query in new[] { (string)Ui.Servers[1]["mode"], (string)Ui.Servers[1]["address"], ((string)Ui.Servers[1]["plugins"][0]).ToLower() })
                {
                    page.Search(query);
                    Assert.Contains((string)Ui.Servers[1]["name"], Rows(main).ListItem.Select(r => Cell(r, 0)));
                    // _serverList holds each server's full cells, including the address and
                    // plugins that the list does not show, so every cell can match a query.
                    var servers = Ui.Get<System.Collections.Generic.List<System.Collections.Generic.List<string>>>(page, "_serverList");
                    Assert.All(Rows(main).ListItem, r => Assert.Contains(servers, s => s[0] == Cell(r, 0) && s.Any(c => c.ToLower().Contains(query))));
                }
                // A query that matches nothing empties the list.
                page.Search("no such server");
                Assert.Empty(Rows(main).ListItem);
            });
        }

        [Fact]
        public void SelectingARow_FillsServerAndPlayerInfo()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                Select(main, 4);
                JToken server = Ui.Servers[4];
                var info = Rows(main, "serverData").ListItem;
                Assert.Equal((string)server["name"], Cell(info[0], 0));
                // The detail rows read the name, then the mode after 模式：, then the address after
                // 地址：.
                Assert.Equal("模式：" + server["mode"], Cell(info[1], 0));
                Assert.Equal("地址：" + server["address"], Cell(info[2], 0));
                // The player list holds one row per player name, in the entry's order.
                Assert.Equal(server["players"].Select(p => (string)p["name"]), Rows(main, "playerList").ListItem.Select(r => r.Item[0]));

                // The reply to a selection that a newer one has taken over changes nothing.
                object shown = Ui.Get<object>(Page(main), "gameInfo");
                Point row = Row(Rows(main), 6);
                // A click on row 6 starts a new load. Its token is cancelled at once, and a second
                // later the earlier detail object is still in place.
                Ui.Click(main, row.X, row.Y);
                Ui.Get<CancellationTokenSource>(Page(main), "cts").Cancel();
                Ui.Pump(1000);
                Assert.Same(shown, Ui.Get<object>(Page(main), "gameInfo"));

                // Rows reordered by a refresh while the details load leave them with the clicked row.
                row = Row(Rows(main), 5);
                // After a click on row 5, _searchList is reversed before the reply arrives. The
                // details still show server 5, so the reply is tied to the server that was
                // clicked, not to its row index.
                Ui.Click(main, row.X, row.Y);
                Ui.Get<System.Collections.Generic.List<System.Collections.Generic.List<string>>>(Page(main), "_searchList").Reverse();
                Ui.Until(() => Ui.Get<object>(Page(main), "gameInfo") != shown);
                Assert.Equal((string)Ui.Servers[5]["name"], Cell(Rows(main, "serverData").ListItem[0], 0));
            });
        }

        [Fact]
        public void ClickingAPlayer_ExpandsItWithItsAvatarAndCollapsesIt()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                Select(main, 0);
                List players = Rows(main, "playerList");
                // Row 1 is used so that rows 0 and 2 show where it sits and how far it pushes the
                // rows below.
                Item_Parent item = players.ListItem[1];
                int collapsed = item.Size.Height;
                // The click waits until the player's avatar bitmap has loaded.
                Ui.Until(() => Ui.Get<RoundImage>(item, "roundImage")?.Bitmap != null);
                var animation = Ui.Get<PlayerList_Animation>(Page(main), "animation");
                Point row = Row(players, 1);
                Ui.Click(main, row.X, row.Y);
                // The click expands the row, and the wait lasts until the animation stops.
                Ui.Until(() => !animation.IsStart());
                // The expanded row is 65 pixels tall, still starts right below the collapsed row
                // 0, and row 2 moves to start 65 pixels below it.
                Assert.Equal(65, item.Size.Height);
                Assert.Equal(players.ListItem[0].Point.Y + collapsed, item.Point.Y);
                Assert.Equal(item.Point.Y + 65, players.ListItem[2].Point.Y);
                row = Row(players, 1);
                // A second click on the same row collapses it back to its first height.
                Ui.Click(main, row.X, row.Y);
                Ui.Until(() => !animation.IsStart());
                Assert.Equal(collapsed, item.Size.Height);
            });
        }

        [Fact]
        public void ServerMenu_OpensWithEveryEntryAndCopiesTheLink()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                Ui.CloseBoxes();
                // A right click on row 2 selects it and opens the server menu.
                Select(main, 2, MouseButtons.Right);
                ContextMenu menu = Ui.Get<ContextMenu>(Page(main), "_serverMenu");
                Assert.True(menu.Visible);
                // The menu gets time to paint before the screen is captured.
                Ui.Pump(300);
                // Each entry's band shows text in the menu's font colour.
                using (var shot = new Bitmap(menu.Width, menu.Height))
                {
                    using (Graphics g = Graphics.FromImage(shot))
                        g.CopyFromScreen(menu.Location, Point.Empty, menu.Size);
                    foreach (List_Item1 item in Ui.Get<System.Collections.Generic.List<List_Item1>>(menu, "_Items"))
                        Assert.Contains(Enumerable.Range(item.Point.Y, item.Size.Height - 1).SelectMany(y => Enumerable.Range(0, menu.Width).Select(x => shot.GetPixel(x, y))),
                            c => c.B > c.R + 40 && c.B > c.G + 40);
                }
                // Entry 1 copies the server's connect link, shows a message and hides the menu.
                Choose(menu, 1);
                Ui.Until(() => Ui.Boxes.Count == 1);
                Assert.False(menu.Visible);
                Assert.Equal("steam://connect/" + Ui.Servers[2]["address"], Clipboard.GetText());
            });
        }

        [Fact]
        public void PlayerMenu_CopiesTheChosenPlayersNameOrAsksForOne()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                Ui.CloseBoxes();
                ContextMenu menu = Ui.Get<ContextMenu>(Page(main), "_playerMenu");
                // Choosing entry 0 before any player is selected only shows 请选择一个玩家.
                Choose(menu, 0);
                Select(main, 1);
                Point row = Row(Rows(main, "playerList"), 2);
                // A right click on player 2 of server 1 selects that player and opens the player
                // menu.
                Ui.Click(main, row.X, row.Y, MouseButtons.Right);
                Assert.True(menu.Visible);
                Choose(menu, 1);
                Ui.Until(() => Ui.Boxes.Count == 2);
                JToken player = Ui.Servers[1]["players"][2];
                Assert.Equal(new[] { "请选择一个玩家", "已将玩家“" + player["name"] + "”详细资料导出至剪切板" }, Ui.Boxes);
                // Entry 1 puts the player's steamid on the clipboard, while the message names the
                // player.
                Assert.Equal((string)player["steamid"], Clipboard.GetText());
            });
        }

        [Fact]
        public void Enter_HandsTheServerToSteamOrSaysItCannot()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                Ui.CloseBoxes();
                Select(main, 0);
                // enter is pressed only once row 0 is selected, so a server is known.
                Press(main, "enter");
                Ui.Until(() => Ui.Boxes.Count == 1);
                // Mono cannot open steam:// addresses, so this ends in the program's own message.
                Assert.Equal("无法连接服务器", Ui.Boxes[0]);
            });
        }

        [Fact]
        public void Copy_PutsTheSelectedRowsLinkOnTheClipboard()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                Ui.CloseBoxes();
                // Pressed with no row selected, the button only gives the first message.
                Press(main, "copyLink");
                Page(main).Search("tank");
                Select(main, 1);
                Press(main, "copyLink");
                Ui.Until(() => Ui.Boxes.Count == 2);
                // After the search, row 1 is the second server whose name contains "tank", so its
                // link and name are the ones expected.
                JToken server = Ui.Servers.Where(s => ((string)s["name"]).ToLower().Contains("tank")).ElementAt(1);
                Assert.Equal("当前为选择一个服务器", Ui.Boxes[0]);
                Assert.Equal("已将一个联机服务器“" + server["name"] + "”\n地址连接复制到剪切板", Ui.Boxes[1]);
                Assert.Equal("steam://connect/" + server["address"], Clipboard.GetText());
            });
        }

        [Fact]
        public void Scrolling_WheelAndThumbMoveTheRows()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                List list = Rows(main);
                // One wheel notch down (−120) over the list moves the rows up by 30 pixels, and
                // one notch back returns them to 0.
                Ui.Call(main, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 300, 400, -120));
                Assert.Equal(-30, list.ListItem[0].Point.Y);
                Ui.Call(main, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 300, 400, 120));
                Assert.Equal(0, list.ListItem[0].Point.Y);

                // The list starts at the top, so the thumb sits at the top of the scroll bar and
                // this point is 5 pixels into it.
                Point thumb = new Point(list.ScrollBar.Point.X + list.ListPoint.X + 5, list.ListPoint.Y + 5);
                Ui.Call(main, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, thumb.X, thumb.Y, 0));
                Ui.Call(main, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, thumb.X, thumb.Y, 0));
                // The list follows the thumb on each move, and reaches its end with the thumb.
                Ui.Call(main, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, thumb.X, thumb.Y + 50, 0));
                Assert.True(list.ListItem[0].Point.Y < 0);
                // Dragging 500 pixels in 50-pixel steps more than covers the track, so the list
                // ends with its last row's bottom on the bitmap's bottom edge.
                for (int y = thumb.Y + 100; y <= thumb.Y + 500; y += 50)
                    Ui.Call(main, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, thumb.X, y, 0));
                Ui.Call(main, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, thumb.X, thumb.Y + 500, 0));
                Item_Parent last = list.ListItem.Last();
                Assert.Equal(list.BitMap.Height, last.Point.Y + last.Size.Height);
            });
        }

        [Fact]
        public void AnimatedButtons_WidenOnHoverAndNarrowOnLeave()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                MyButton refresh = Ui.Get<MyButton>(Page(main), "refresh");
                // The point 905, 210 lies inside the 30 × 30 refresh button at 890, 195. Hovering
                // widens the button to 80 around its centre: 905 − 40 = 865.
                Ui.Call(main, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 905, 210, 0));
                Ui.Until(() => refresh.Size.Width == 80 && !refresh._Change);
                Assert.Equal(865, refresh.Point.X);
                // Moving the pointer to the header narrows the button back to 30 × 30 at 890, 195
                // once _Recover clears.
                Ui.Call(main, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 500, 30, 0));
                Ui.Until(() => !refresh._Recover);
                Assert.Equal(new Rectangle(890, 195, 30, 30), new Rectangle(refresh.Point, refresh.Size));
            });
        }
    }
}
