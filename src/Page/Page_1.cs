/*
 * Runs a server-browser page: a table of servers fetched by Server_DataCrawler, a details panel
 * and a player panel for the selected server, three buttons, a search box and two right-click
 * menus. RefreshList fills _serverList, sends one UDP latency probe per server, waits a second,
 * then builds _serverItem so that item a matches row a. Search filters rows and items together
 * into _searchList, and every selection handler indexes _searchList with list.DownIndex. Picking a
 * different row cancels the previous token source and starts GetServerData, which fills both
 * panels and stores gameInfo for the player menu. The owning form forwards mouse input and paint
 * calls, and each of these forwarded methods returns at once while Visible is false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Forms;
using 刷服器.MyControl;
using 刷服器.NetWork;
using System.Diagnostics;

namespace 刷服器.Page
{
    class Page_1
    {
        /// <summary>
        /// Main server table with four columns. Its DownIndex points into _searchList, which may be
        /// a filtered subset, not into _serverList.
        /// </summary>
        List list;
        MyButton enter;
        MyButton refresh;
        MyButton copyLink;
        MyTextBox1 _searchBox = new MyTextBox1();
        /// <summary>
        /// Text panel for the selected server, filled by GetServerData.
        /// </summary>
        List serverData;
        /// <summary>
        /// Players of the selected server. Left click plays the animation, right click opens
        /// _playerMenu.
        /// </summary>
        List playerList;

        Control parent;
        /// <summary>
        /// Created once from parent, so ServerNums and PlayerNums can redraw the counters right
        /// away instead of waiting for Render.
        /// </summary>
        Graphics graphics;

        bool visible = true;

        PlayerList_Animation animation;
        Server_DataCrawler _DataCrawler = new Server_DataCrawler();

        /// <summary>
        /// Rows from the crawler. Cells used are 0 name, 1 mode, 2 players as "n/m" and 3 address
        /// as "ip:port". The last row is a totals row whose cells 0 and 1 are total players and
        /// capacity.
        /// </summary>
        List<List<string>> _serverList = new List<List<string>>();
        /// <summary>
        /// Rows currently shown in the table. This is either the same object as _serverList or a
        /// filtered list built by Search.
        /// </summary>
        List<List<string>> _searchList = new List<List<string>>();
        /// <summary>
        /// One table item per server row, in _serverList order without the totals row. Search picks
        /// item a for row a, so the two must stay aligned.
        /// </summary>
        List<Item_Parent> _serverItem = new List<Item_Parent>();
        /// <summary>
        /// Details from the last fetch that finished without being cancelled. _playerIndex indexes
        /// its players.
        /// </summary>
        Server_DataCrawler.GameInfo gameInfo;
        /// <summary>
        /// The counter values currently on screen. ServerNums and PlayerNums measure them to know
        /// how much to blank before drawing a new value.
        /// </summary>
        string _playerNums = "0/0";
        int _serverNums = 0;

        /// <summary>
        /// 服务器菜单
        /// </summary>
        ContextMenu _serverMenu;
        /// <summary>
        /// 玩家菜单
        /// </summary>
        ContextMenu _playerMenu;
        /// <summary>
        /// Set to false while RefreshList runs. A second refresh, or a non-empty Search, is refused
        /// with a message until the refresh ends.
        /// </summary>
        bool _canrefresh = true;
        System.Timers.Timer _refreshList;
        /// <summary>
        /// One source per details fetch. Each new fetch cancels the old source and replaces it, so
        /// an older request that finishes late is ignored.
        /// </summary>
        CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// The row whose details were last requested. Clicking the same row again does not refetch.
        /// ClearData and Search reset it to -1, so the next click on any row fetches.
        /// </summary>
        int _listDownIndex = -1;
        /// <summary>
        /// Player row chosen by the last right click on playerList, or -1 for none.
        /// </summary>
        int _playerIndex = -1;
        UDP_Latency _pack = new UDP_Latency();
        /// <summary>
        /// Both gradients run from y 0 to y 60. brush paints the server count and brush1 paints the
        /// player count.
        /// </summary>
        LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(0, 60), Color.FromArgb(180, 0x97, 0xe9, 0xe9), Color.FromArgb(180, 0xff, 0xa4, 0xf0));
        LinearGradientBrush brush1 = new LinearGradientBrush(new Point(0, 0), new Point(0, 60), Color.FromArgb(150, 0xff, 0xa5, 0xc2), Color.FromArgb(150, 0xa3, 0x81, 0xe5));

        public Page_1(Control parent)
        {
            this.parent = parent;
            graphics = parent.CreateGraphics();

            #region--------serverList------
            // Column widths for the four headers, in the same order.
            int[] listOffSet = new int[] { 250, 200, 80, 60 };
            list = new List(new Point(110, 120), parent.CreateGraphics(), new string[] { "服务器", "模式", "玩家", "延迟" }, listOffSet);
            list.TitleOffSet = 10;
            list.SetScroll_X = 615;
            list.mouseDown += List_mouseDown;
            #endregion

            #region-----serverData playerList-----

            serverData = new List(new Point(780, 245), parent.CreateGraphics(), new string[] { "服务器信息" }, new int[] { 220 });
            serverData.FontSize = 13;
            serverData.TitleOffSet = 5;
            serverData.BitMap = new Bitmap(240, 95);
            serverData.SetScroll_X = 230;
            serverData.ScrollBar.Size = new Size(10, 30);
            serverData.ItemEvent = false;

            playerList = new List(new Point(780, 395), parent.CreateGraphics(), new string[] { "玩家信息" }, new int[] { 220 });
            playerList.FontSize = 13;
            playerList.TitleOffSet = 5;
            playerList.BitMap = new Bitmap(240, 215);
            playerList.SetScroll_X = 230;
            playerList.ScrollBar.Size = new Size(10, 30);
            playerList.mouseDown += PlayerList_mouseDown;
            playerList.DrawTitle(parent.CreateGraphics());
            playerList.CanSelect = false;
            #endregion

            #region-----button------

            enter = new MyButton(Img_Resource.Icon.game, parent);
            enter.Text = "进入";
            enter.IconSize = 24;
            enter.AnimatioAction = true;
            enter.Animation_Icon_OffSet = new Point(4, 0);
            enter.TextPoint = new Point(8, 0);
            enter.Point = new Point(805, 195);
            enter.DrawLinear = true;
            enter.mouseUp += Enter_mouseUp;

            refresh = new MyButton(Img_Resource.Icon.refresh, parent);
            refresh.Text = "刷新";
            refresh.AnimatioAction = true;
            refresh.IconSize = 24;
            refresh.Animation_Icon_OffSet = new Point(4, 0);
            refresh.TextPoint = new Point(8, 0);
            refresh.Point = new Point(890, 195);
            refresh.DrawLinear = true;
            refresh.mouseUp += Refresh_mouseUp;

            copyLink = new MyButton(Img_Resource.Icon.copyLink, parent);
            copyLink.Text = "复制";
            copyLink.AnimatioAction = true;
            copyLink.IconSize = 24;
            copyLink.mouseUp += CopyLink_mouseUp;
            copyLink.Animation_Icon_OffSet = new Point(4, 0);
            copyLink.TextPoint = new Point(8, 0);
            copyLink.Point = new Point(965, 195);
            copyLink.DrawLinear = true;

            //搜索框
            _searchBox.Location = new Point(100, 18);
            _searchBox.BackColor = Color.White;
            _searchBox.SetWidth = 160;
            _searchBox.IconSpacing = 3;
            _searchBox.ForeColor = Color.FromArgb(119, 119, 119);
            _searchBox.WaterMark = "搜索";
            _searchBox.WaterMarkColor = Color.FromArgb(205, 205, 205);
            _searchBox.Icon = Img_Resource.Icon.search;
            _searchBox.IconOffSet = new Point(8, 0);
            _searchBox.KeyPress += Search_KeyPress;
            _searchBox.TextChanged += Search_TextChanged;
            // Stays hidden until the first Render shows it. The Visible setter hides it again.
            _searchBox.Visible = false;
            parent.Controls.Add(_searchBox);
            #endregion

            // Draws over playerList. PlayerList_mouseDown starts it, and GetServerData hands it
            // each new set of player items.
            animation = new PlayerList_Animation(parent.CreateGraphics(), playerList);
            _DataCrawler.Url = "https://server-list.example/game_center/list_public.php";

            #region---------ServerMenu---------
            // A menu entry's position in this array is the case number in _serverMenu_mouseDown,
            // so order and switch must match.
            _serverMenu = new ContextMenu(new string[] { "进入服务器", "复制链接地址", "刷新准实时列表", "刷新服务器数据" });
            _serverMenu.mouseDown += _serverMenu_mouseDown;
            #endregion

            #region--------PlayerMenu---------
            // Entry positions map to cases 0–3 in _playerMenu_mouseDown.
            _playerMenu = new ContextMenu(new string[] { "复制昵称", "复制Steam ID", "复制 Steam 64位 ID", "打开 Steam 个人资料" });
            _playerMenu.mouseDown += _playerMenu_mouseDown;
            _playerMenu.Width = 170;
            #endregion
            // 120000 ms is two minutes. Elapsed is handed to the UI thread through parent, as the
            // refresh draws, opens dialogs and shares the list state with the UI.
            _refreshList = new System.Timers.Timer(120000);
            _refreshList.SynchronizingObject = parent;
            _refreshList.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            _refreshList.Enabled = true;

            // First fetch shows its errors. It is not awaited, so the constructor returns before
            // any data arrives.
            RefreshList(true);
        }


        /// <summary>
        /// 汇报准实时玩家情况
        /// </summary>
        void OnTimedEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Passes false so a failing timed refresh empties the list quietly instead of opening
            // a dialog every two minutes.
            RefreshList(false);

        }

        void Enter_mouseUp(object obj, MouseEventArgs e)
        {
            try
            {
                // With no row selected nothing happens and no message is shown, unlike
                // CopyLink_mouseUp.
                if (list.DownIndex == -1) return;
                string _url = _searchList[list.DownIndex][3];
                Process.Start($"steam://connect/{_url}");
            }
            catch
            {
                // Any failure, from a bad index to Process.Start throwing, ends up in this one
                // message.
                new InfoBox("无法连接服务器").ShowDialog();
            }
        }

        /// <summary>
        /// 搜索框值更改
        /// </summary>
        void Search_TextChanged(object obj, EventArgs e)
        {
            // Clearing the box restores the full list at once. Other text only filters when Enter
            // is pressed.
            if (_searchBox.Text == "")
                Search("");
        }

        /// <summary>
        /// 搜索框键盘输入
        /// </summary>
        void Search_KeyPress(object obj, KeyPressEventArgs e)
        {
            // '\r' is Enter. Marking it handled keeps it out of the box. The text is lowercased
            // because Search compares against lowercased cells.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                if (_searchBox.Text.Trim() != "")
                {
                    Search(_searchBox.Text.ToLower());
                }
            }
        }

        /// <summary>
        /// Fetches details for the selected row and fills serverData and playerList. The list
        /// handler and the server menu call it without awaiting, right after swapping in a fresh
        /// cts.
        /// </summary>
        async Task GetServerData(CancellationToken ct)
        {
            // Checked before the request, so no request is sent when there is no selection or the
            // fetch is already cancelled.
            if (list.DownIndex == -1 || ct.IsCancellationRequested) return;
            // The row is captured before the request is awaited, so the details belong to the row
            // selected when the request began, even if a click or a refresh changes the rows meanwhile.
            List<string> row = _searchList[list.DownIndex];
            //获取数据
            Server_DataCrawler.GameInfo info = await _DataCrawler.PostRequest("https://server-list.example/game_center2/", row[3]);
            // The token is checked again after the await. If another row was clicked meanwhile,
            // this result is dropped. A null result leaves both panels unchanged.
            if (info != null && !ct.IsCancellationRequested)
            {
                gameInfo = info;
                // The player selection is dropped with the players it indexed, as the player list
                // is replaced by this server's players below.
                _playerIndex = -1;
                List<Item_Parent> items = new List<Item_Parent>();
                // Seven lines: name, mode, address and "n/m" player count come from the table row,
                // and the last three come from the fetched info.
                string[] details = new string[] { row[0], "模式：" + row[1], "地址：" + row[3], "玩家：" + row[2], "服務端：" + gameInfo.mode, "難度：" + gameInfo.difficulty, "存活：" + gameInfo.tick + "天数" };
                for (int i = 0; i < details.Length; i++)
                {
                    List_Item1 item = new List_Item1(new string[] { details[i] });
                    item.OffSetY(8, 8);
                    item.Horizontal = Control_GDI.HorizontalAlign.left;
                    items.Add(item);
                }
                serverData.DrawItem(items);
                items.Clear();

                for (int i = 0; i < gameInfo.players.Count; i++)
                {
                    // Cells are name, score, time, adr, ping and steam64, in that order.
                    // playerList is passed so each item knows its owner list.
                    List_Item_Player item = new List_Item_Player(new string[]{ gameInfo.players[i].name, gameInfo.players[i].score, gameInfo.players[i].time ,
                        gameInfo.players[i].adr, gameInfo.players[i].ping,gameInfo.players[i].steam64},playerList);
                    item.OffSetY(8, 8);
                    list.DownColor = Color.White;
                    items.Add(item);
                }
                playerList.DrawItem(items);
                // The animation gets the same items that were just drawn, so its player lookups
                // match the new rows.
                animation.List_Item = items;
            }
        }
        void _playerMenu_mouseDown(object obj)
        {
            // Also covers a right click made before any details have loaded.
            if (_playerIndex == -1 || gameInfo == null)
            {
                new InfoBox("请选择一个玩家").ShowDialog();
                return;
            }
            // obj carries the entry's position in _playerMenu's array.
            int index = (int)obj;
            // Cases 0–2 all show this same message before writing their value to the clipboard.
            string text = "已将玩家“" + gameInfo.players[_playerIndex].name + "”详细资料导出至剪切板";
            switch (index)
            {
                case 0:
                    new InfoBox(text).ShowDialog();
                    Clipboard.SetText(gameInfo.players[_playerIndex].name);
                    break;
                case 1:
                    new InfoBox(text).ShowDialog();
                    Clipboard.SetText(gameInfo.players[_playerIndex].steamid);
                    break;
                case 2:
                    new InfoBox(text).ShowDialog();
                    Clipboard.SetText(gameInfo.players[_playerIndex].steam64);
                    break;
                case 3:
                    // The profile address is built from the 64-bit id and opened with the system's
                    // default handler.
                    string url = "http://steamcommunity.com/profiles/" + gameInfo.players[_playerIndex].steam64;
                    Process.Start(url);
                    break;
            }
        }
        void _serverMenu_mouseDown(object obj)
        {
            // Position in _serverMenu's array. Cases 0–2 reuse the button handlers with null
            // arguments, which those handlers never read.
            int index = (int)obj;
            switch (index)
            {
                case 0:
                    Enter_mouseUp(null, null);
                    break;
                case 1:
                    CopyLink_mouseUp(null, null);
                    break;
                case 2:
                    Refresh_mouseUp(null, null);
                    break;
                case 3:
                    // Unlike a row click, this always refetches, even for the same row, and
                    // cancels any pending fetch first.
                    cts.Cancel();
                    cts = new CancellationTokenSource();
                    GetServerData(cts.Token);
                    break;
            }
        }

        void List_mouseDown(object obj, MouseEventArgs e)
        {
            // The menu opens at the cursor, and the selection check below still runs, so
            // right-clicking a new row also loads its details.
            if (e.Button == MouseButtons.Right)
            {
                _serverMenu.SetLocation = Cursor.Position;
                _serverMenu.Show();
            }
            // Fetching only on a change means repeated clicks on one row do not spam requests.
            if (_listDownIndex != list.DownIndex)
            {
                cts.Cancel();
                cts = new CancellationTokenSource();
                GetServerData(cts.Token);
            }
            _listDownIndex = list.DownIndex;
        }

        void CopyLink_mouseUp(object obj, MouseEventArgs e)
        {
            int index = list.DownIndex;
            if (index == -1)
            {
                new InfoBox("当前为选择一个服务器").ShowDialog();
            }
            else
            {
                Clipboard.SetText("steam://connect/" + _searchList[index][3]);
                new InfoBox("已将一个联机服务器“" + _searchList[index][0] + "”\n地址连接复制到剪切板").ShowDialog();
            }

        }

        void Refresh_mouseUp(object obj, MouseEventArgs e)
        {
            // Restarting the timer makes the next automatic refresh come a full two minutes after
            // this manual one.
            RefreshList(true);
            _refreshList.Stop();
            _refreshList.Start();
        }

        public bool Visible
        {
            get { return visible; }
            set
            {

                visible = value;
                // A hidden page takes its search box with it; Render shows it again.
                if (!value) _searchBox.Visible = false;
            }
        }

        void PlayerList_mouseDown(object item, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Clicks during a running animation are ignored rather than queued.
                if (animation.IsStart()) return;

                // item is the clicked row's index in playerList.ListItem. SetValue's result is
                // what the animation plays.
                animation.Start(((List_Item_Player)playerList.ListItem[(int)item]).SetValue());
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Stored for _playerMenu_mouseDown, which reads the player at this index from
                // gameInfo.
                _playerIndex = (int)item;
                _playerMenu.SetLocation = Cursor.Position;
                _playerMenu.Show();
            }
        }

        /// <summary>
        /// 清除列表数据
        /// </summary>
        void ClearData()
        {
            // Empties the table, forgets the last requested row and draws zero counters.
            // _serverList, _searchList and the two side panels stay as they were.
            list.ClearList();
            _serverItem.Clear();
            _listDownIndex = -1;
            ServerNums(0);
            PlayerNums("0/0");
        }

        /// <summary>
        /// Fetches the list, probes latency, rebuilds the table and updates both counters.
        /// _canrefresh keeps two runs from overlapping, and showError decides whether a failure
        /// opens a dialog.
        /// </summary>
        public async Task RefreshList(bool showError)
        {
            if (_canrefresh)
            {
                _canrefresh = false;
                try
                {
                    // Both fields get the same list, so the full list is shown and selections
                    // index it directly. When the result is null, the old table stays on screen.
                    _searchList = _serverList = await _DataCrawler.GetServerAsync();

                    if (_serverList != null)
                    {
                        Random rand = new Random();
                        // Ports start at a random value from 49152 to 60534, since Next's upper
                        // bound is exclusive, and increase by one per server, so each probe uses
                        // its own receive port.
                        int receivePort = rand.Next(49152, 60535);
                        // The last row of the server list is a totals row, not a server: only the
                        // first Count - 1 rows get a latency probe and a list item, and the last row
                        // supplies the player / capacity figures. An empty result makes the array
                        // length -1 and throws here; the catch below reports it as a failed fetch.
                        UDP_Latency[] packs = new UDP_Latency[_serverList.Count - 1];

                        List<List<string>> rows = new List<List<string>>();
                        for (int a = 0; a < _serverList.Count - 1; a++)
                        {
                            rows.Add(new List<string>());
                            rows[a].Add(_serverList[a][0]);
                            rows[a].Add(_serverList[a][1]);
                            rows[a].Add(_serverList[a][2]);
                            // Address is expected as "ip:port"; a value without a colon or with a
                            // non-numeric port throws and ends the refresh like a failed fetch.
                            string ip = _serverList[a][3].Split(':')[0];
                            int port = int.Parse(_serverList[a][3].Split(':')[1]);
                            packs[a] = new UDP_Latency();
                            packs[a].IP = ip;
                            packs[a].Port = port;
                            packs[a].ReceivePort = receivePort++;
                            // Preset before sending. Whatever value the probe holds after the
                            // one-second wait is displayed, and 999 falls in GetLatencyColor's top
                            // band.
                            packs[a].Latency = 999;
                            packs[a].SendPack();
                        }
                        // Replies get one second. The old table is cleared only after this, so it
                        // stays visible during the wait.
                        await Task.Delay(1000);
                        ClearData();
                        for (int a = 0; a < packs.Length; a++)
                        {
                            string[] cells = new string[] { rows[a][0], rows[a][1], rows[a][2], packs[a].Latency.ToString() };
                            List_Item1 item = new List_Item1(cells);
                            item.FontSize = 11;
                            // Columns 2 and 3 get coloured backgrounds with white text: player
                            // fullness and latency. A malformed "n/m" throws in GetNumsColor and
                            // ends in the catch.
                            item.SetRectangle(new List<int>() { 2, 3 }, new Brush[] { new SolidBrush(GetNumsColor(rows[a][2])), new SolidBrush(GetLatencyColor(packs[a].Latency)) }, new Color[] { Color.White, Color.White });
                            _serverItem.Add(item);
                        }
                        list.DrawItem(_serverItem);
                        // The totals row is not counted as a server.
                        ServerNums(_serverList.Count - 1);
                        // Totals row: cell 0 players, cell 1 capacity, for example "120 / 300".
                        PlayerNums(_serverList[_serverList.Count - 1][0] + " / " + _serverList[_serverList.Count - 1][1]);
                    }
                }
                catch (Exception e)
                {
                    if (showError)
                    {
                        new InfoBox(e.Message).ShowDialog();
                    }
                    // On any failure the table is emptied, the guard is released and the method
                    // returns early, skipping the reset after the try.
                    ClearData();
                    _canrefresh = true;
                    return;
                }
                _canrefresh = true;

            }
            else
                new InfoBox("操作太频繁,请稍后再试").ShowDialog();
        }

        /// <summary>
        /// 搜索实现方法
        /// </summary>
        /// <param name="content">关键词</param>
        public void Search(string content)
        {
            // There is nothing to search before the first successful fetch.
            if (_serverList == null || !(_serverList.Count > 0)) return;


            // Blank input restores all items and points _searchList back at _serverList.
            if (content.Trim() == "")
            {
                list.DrawItem(_serverItem);
                _searchList = _serverList;
            }
            else if (_canrefresh)
            {
                List<Item_Parent> serverItem = new List<Item_Parent>();
                List<List<string>> searchList = new List<List<string>>();
                // The totals row is skipped. A row matches when any of its lowercased cells
                // contains content. The break adds each row once. content must already be
                // lowercase, as Search_KeyPress passes it.
                for (int a = 0; a < _serverList.Count - 1; a++)
                {
                    foreach (string sl in _serverList[a])
                    {
                        if (sl.ToLower().Contains(content))
                        {
                            // Relies on _serverItem[a] being built from _serverList[a].
                            serverItem.Add(_serverItem[a]);
                            searchList.Add(_serverList[a]);
                            break;
                        }
                    }
                }
                _searchList = searchList;
                list.DrawItem(serverItem);
            }
            else

                new InfoBox("操作太频繁,请稍后再试").ShowDialog();

            // Row positions in _searchList have changed, so the next click on any row loads
            // details again.
            _listDownIndex = -1;
        }
        /// <summary>
        /// 获取人数计颜色
        /// </summary>
        public Color GetNumsColor(string nums)
        {
            // Parses "n/m" and computes free = m − n. For example "2/8" gives 6, the first colour;
            // "5/8" gives 3, the second; "8/8" gives 0 and "9/8" gives −1, both the last. Text
            // that is not two numbers throws FormatException or IndexOutOfRangeException.
            var counts = nums.Split('/').Select(int.Parse).ToArray();
            int free = counts[1] - counts[0];
            if (free >= 4)
                return Color.FromArgb(200, 85, 211, 199);
            else if (free <= 3 && free > 0)
                return Color.FromArgb(255, 172, 133);
            else return Color.FromArgb(200, 255, 128, 128);
        }
        public Color GetLatencyColor(int latency)
        {
            // 100 and above gets the first colour, 50–99 the second, below 50 the third. The 999
            // preset lands in the first.
            if (latency >= 100)
                return Color.FromArgb(200, 255, 128, 128);
            else if (latency >= 50)
                return Color.FromArgb(255, 172, 133);
            else return Color.FromArgb(200, 85, 211, 199);
        }
        #region--------事件------
        /// <summary>
        /// Forwards the pointer to the three lists and three buttons. The form must call these for
        /// hover and click handling to work.
        /// </summary>
        public void MouseMove(Point mousePoint)
        {
            if (!visible) return;
            list.MouseMove(mousePoint);
            serverData.MouseMove(mousePoint);
            playerList.MouseMove(mousePoint);

            enter.MouseMove(mousePoint);
            refresh.MouseMove(mousePoint);
            copyLink.MouseMove(mousePoint);
        }

        public void MouseDown(MouseEventArgs e)
        {
            if (!visible) return;
            list.MouseDown(e);
            serverData.MouseDown(e);
            playerList.MouseDown(e);

            enter.MouseDown(e);
            refresh.MouseDown(e);
            copyLink.MouseDown(e);
        }
        public void MouseUp(MouseEventArgs e)
        {
            if (!visible) return;
            list.MouseUp();
            serverData.MouseUp();
            playerList.MouseUp();

            enter.MouseUp(e);
            refresh.MouseUp(e);
            copyLink.MouseUp(e);
        }

        public void MouseWheel(MouseEventArgs e)
        {
            if (!visible) return;
            list.MouseWheel(e, 30);
            serverData.MouseWheel(e, 30);
            playerList.MouseWheel(e, 30);
        }
        #endregion

        void ServerNums(int content)
        {
            // Measures the old value in the same font, paints a white box over it and then draws
            // the new one. For example, going from 120 to 9 blanks the wider "120" first so no
            // digits are left behind.
            SizeF f1 = Control_GDI.MeasureString(graphics, _serverNums.ToString(), new Font("微软雅黑", 23F, FontStyle.Bold));
            Control_GDI.DrawRectangle(graphics, Color.White, new Point(780, 135), new Size((int)f1.Width, (int)f1.Height));
            Control_GDI.DrawString(graphics, content.ToString(), new Font("微软雅黑", 23F, FontStyle.Bold), brush, new Point(780, 135));
            _serverNums = content;
        }
        void PlayerNums(string content)
        {
            // Same blank-then-draw step as ServerNums, measured from the old player text.
            SizeF f1 = Control_GDI.MeasureString(graphics, _playerNums, new Font("微软雅黑", 20F, FontStyle.Bold));
            Control_GDI.DrawRectangle(graphics, Color.White, new Point(900, 135), new Size((int)f1.Width, (int)f1.Height));
            Control_GDI.DrawString(graphics, content, new Font("微软雅黑", 20F, FontStyle.Bold), brush1, new Point(900, 135));
            _playerNums = content;
        }

        /// <summary>
        /// Paints the panels and their shadows, draws both counters from the stored fields, then
        /// the table, buttons and side lists. The counters use the same fonts and positions as
        /// ServerNums and PlayerNums, so direct redraws line up.
        /// </summary>
        public void Render(Graphics g)
        {
            if (!visible) return;

            Control_GDI.DrawRoundedRectangle(g, new SolidBrush(Color.White), 105, 100, 650, 550, 30);

            Control_GDI.DrawImage(g, Img_Resource.Shadow.page1_Shadow_4, new Point(95, 91), new Size(668, 568));

            Control_GDI.DrawRoundedRectangle(g, new SolidBrush(Color.White), 770, 100, 110, 80, 15);
            Control_GDI.DrawImage(g, Img_Resource.Shadow.page1_Shadow, new Point(755, 87), new Size(140, 104));

            #region--------说明---------
            Control_GDI.DrawString(g, "服务器总数", new Font("微软雅黑", 12F, FontStyle.Bold), new SolidBrush(Color.FromArgb(200, 198, 224)), new Point(780, 110));
            Control_GDI.DrawString(g, _serverNums.ToString(), new Font("微软雅黑", 23F, FontStyle.Bold), brush, new Point(780, 135));
            g.DrawImage(Img_Resource.Icon.server, 840, 108, 22, 22);
            #endregion

            Control_GDI.DrawRoundedRectangle(g, new SolidBrush(Color.White), 890, 100, 140, 80, 15);
            Control_GDI.DrawImage(g, Img_Resource.Shadow.page1_Shadow, new Point(871, 87), new Size(178, 104));

            #region--------说明---------
            Control_GDI.DrawString(g, "玩家 / 上限", new Font("微软雅黑", 12F, FontStyle.Bold), new SolidBrush(Color.FromArgb(200, 198, 224)), new Point(900, 110));
            Control_GDI.DrawString(g, _playerNums, new Font("微软雅黑", 20F, FontStyle.Bold), brush1, new Point(900, 135));
            g.DrawImage(Img_Resource.Icon.player, 960, 102, 30, 30);
            #endregion

            Control_GDI.DrawRoundedRectangle(g, new SolidBrush(Color.White), 770, 190, 260, 40, 20);
            Control_GDI.DrawImage(g, Img_Resource.Shadow.page1_Shadow_1, new Point(764, 183), new Size(270, 54));
            Control_GDI.DrawRoundedRectangle(g, new SolidBrush(Color.White), 770, 240, 260, 140, 25);
            Control_GDI.DrawImage(g, Img_Resource.Shadow.page1_Shadow_2, new Point(761, 232), new Size(277, 157));
            Control_GDI.DrawRoundedRectangle(g, new SolidBrush(Color.White), 770, 390, 260, 260, 15);
            Control_GDI.DrawImage(g, Img_Resource.Shadow.page1_Shadow_3, new Point(761, 381), new Size(277, 277));
            list.Draw(g);
            enter.Draw(g);
            refresh.Draw(g);
            copyLink.Draw(g);
            serverData.Draw(g);
            playerList.Draw(g);
            // Each paint makes the search box visible again after the Visible setter hid it.
            _searchBox.Visible = true;
        }
    }
}
