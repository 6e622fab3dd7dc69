/*
 * Shows a borderless, topmost popup menu that turns each given string into a List_Item1, stacks
 * the items from top to bottom, sizes itself to their total height and raises mouseDown with the
 * index of the item clicked. The caller sets SetLocation, which hides the window, lays out the
 * items and moves the window inside the screen's working area; the caller then shows it. Mouse
 * events on MainPanel go through MouseEnterSub, MouseDownSub and MouseUpSub, which share
 * _enterIndex and _downIndex and repaint into an offscreen bitmap that is then copied onto the
 * panel. canClose decides whether leaving the panel only clears the highlight or hides the window.
 * It turns true one second after each show, or on a left-button release over a pressed item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using 刷服器.MyControl;
using System.Drawing.Drawing2D;

namespace 刷服器
{
    public partial class ContextMenu : Form
    {
        /// <summary>
        /// Set each time CreateParams is read. WndProc then uses it on WM_NCPAINT to choose DWM
        /// frame extension over the class-style shadow.
        /// </summary>
        private bool m_aeroEnabled;//是否开启Aero
        //窗体移动相关常数和方法
        public const int HTCAPTION = 0x0002;
        public const int WM_SYSCOMMAND = 0x112;
        /// <summary>
        /// ContextMenu_MouseDown adds HTCAPTION to this: 0xF010 + 0x0002 = 0xF012, sent as
        /// WM_SYSCOMMAND so the window manager starts a move.
        /// </summary>
        public const int SC_MOVE = 0xF010;
        //窗体阴影相关函数
        [DllImport("Gdi32.dll")]
        static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect,
           int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);
        [DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);
        [DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);
        [DllImport("dwmapi.dll")]
        public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        //阴影特效窗体边框阴影设置
        public struct MARGINS
        {
            public int leftWidth;
            public int rightWidth;
            public int topHeight;
            public int bottomHeight;
        }
        //查看win7阴影是否开启
        protected override CreateParams CreateParams
        {
            get
            {
                // CreateParams is read when the window handle is built, so the flag reflects the
                // composition state at that moment. Without composition, the class style shadow is
                // used instead.
                m_aeroEnabled = CheckAeroEnabled();
                CreateParams cp = base.CreateParams;
                if (!m_aeroEnabled)
                    cp.ClassStyle |= 0x00020000;//开启阴影

                return cp;
            }
        }

        private bool CheckAeroEnabled()
        {
            // Composition is only queried on major version 6 or later. The call's return value is
            // ignored, and enabled starts at 0, so a failed call reads as disabled.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                int enabled = 0;
                DwmIsCompositionEnabled(ref enabled);
                return enabled == 1;
            }
            return false;
        }
        //重写窗口过程函数
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0085://NCPAINT 消息
                    // With composition on, every non-client paint sets the DWM attribute again and
                    // extends the frame one pixel into the client area at the bottom.
                    if (m_aeroEnabled) //开启阴影
                    {
                        var attrValue = 2;
                        DwmSetWindowAttribute(this.Handle, 2, ref attrValue, 4);
                        MARGINS margins = new MARGINS()
                        {
                            bottomHeight = 1,
                            leftWidth = 0,
                            rightWidth = 0,
                            topHeight = 0
                        };
                        DwmExtendFrameIntoClientArea(this.Handle, ref margins);

                    }
                    break;
                default:
                    break;
            }
            // Default processing runs first so a hit-test result exists. A client-area result (1)
            // is then rewritten as caption, which lets a press on form surface not covered by
            // MainPanel drag the window.
            base.WndProc(ref m);
            if (m.Msg == 0x0084)//NCHITTEST 消息
            {
                if ((int)m.Result == 0x01)
                    m.Result = (IntPtr)HTCAPTION;//允许窗口可拖动
            }
        }
        private void ContextMenu_MouseDown(object sender, MouseEventArgs e)//使form可拖动
        {
            // Releasing the mouse capture before sending the system command hands the drag over to
            // the window manager.
            ReleaseCapture();
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }
        /// <summary>
        /// The argument is the clicked item's index, passed boxed as object.
        /// </summary>
        public delegate void MouseEvent(object obj);
        public event MouseEvent mouseDown;
        #region 属性和构造函数

        string[] _content;

        public ContextMenu(string[] menuContent)
        {
            InitializeComponent();
            // InitializeComponent must run before LoadData. Each string becomes one item, in array
            // order.
            _content = menuContent;
            LoadData();
        }
        #endregion

        #region 画菜单相关
        List<List_Item1> _Items = new List<List_Item1>();//存放菜单项

        private void LoadData()
        {
            //载入图元
            for (int i = 0; i < _content.Length; i++)
            {
                // Each string is wrapped as a one-element array. Every item gets the same font,
                // colour, left alignment and 10-pixel text offset.
                List_Item1 item = new List_Item1(new string[] { _content[i] });
                item.FontSize = 12;
                item.ItemRound = 0;
                item.FontColor = Color.FromArgb(133, 125, 191);
                item.Horizontal = Control_GDI.HorizontalAlign.left;
                item.TextOffSet = new Point(10, 0);
                _Items.Add(item);
            }
        }

        /// <summary>
        /// Lays items out top to bottom. The first item goes at y 0, and each later item goes at
        /// the previous item's Y plus Height. Each item is given the form width and height 0, and
        /// its height is read back after its DrawItem. For example, three items of height 30 land
        /// at y 0, 30 and 60, giving the form Height 90 and MainPanel 89.
        /// </summary>
        private void DrawItem(Graphics graphics)
        {
            
            graphics.Clear(this.BackColor);
            // After a full redraw no item is highlighted, so the next move over any item, even the
            // same one, paints its hover state again.
            _enterIndex = -1;
            //重绘图元
            List<List_Item1> placed = new List<List_Item1>();

            int currentheight = 0;
            for (int i = 0; i < _Items.Count; i++)
            {
                //设置坐标
                int y = 0;
                if (placed.Count != 0)
                {
                    List_Item1 previous = placed[placed.Count - 1];
                    y = previous.Point.Y + previous.Size.Height;
                }
                _Items[i].Point = new Point(0, y);
                _Items[i].Size = new Size(this.Size.Width, 0);
                _Items[i].DrawItem(graphics, new int[] { this.Width });
                currentheight += _Items[i].Size.Height;
                placed.Add(_Items[i]);
            }
            this.Height = currentheight;
            // Keeping the panel one pixel shorter leaves a strip of form surface at the bottom,
            // which WndProc's caption hit-test covers.
            MainPanel.Height = this.Height - 1;
            _Items = placed;
        }
        #endregion

        #region  其他属性
        public Point SetLocation
        {
            set
            {
                // Hidden before repositioning, then laid out: the pointer sits on the new corner and
                // may move there before the first Paint, and the clamp needs the final Height.
                this.Visible = false;
                using (Graphics g = MainPanel.CreateGraphics())
                    DrawItem(g);
                // Right and bottom are clamped first, then left and top, so a menu larger than the
                // working area keeps its top-left edge visible. Example: area right 1920, width
                // 120, requested X 1850 gives maxX 1970, so X becomes 1800.
                Rectangle screenArea = Screen.GetWorkingArea(this);
                int maxX = value.X + this.Width;
                int maxY = value.Y + this.Height;
                if (maxX > screenArea.Right)
                {
                    value.X = screenArea.Right - this.Width;
                }
                if (maxY > screenArea.Bottom)
                {
                    value.Y = screenArea.Bottom - this.Height;
                }
                if (value.X < screenArea.Left)
                {
                    value.X = screenArea.Left;
                }
                if (value.Y < screenArea.Top)
                {
                    value.Y = screenArea.Top;
                }
                Location = value;
            }
        }
        #endregion
        //绘图
        private void ContextMenu_Paint(object sender, PaintEventArgs e)
        {
            using (Graphics g = MainPanel.CreateGraphics())
            {
                // A full layout on every paint also resets Height and _enterIndex.
                g.Clear(Color.White);
                DrawItem(g);
            }
        }
        int _enterIndex = -1;
        int _downIndex = -1;
        /// <summary>
        /// False while the one-second guard after showing runs; while false, leaving the panel only
        /// clears the highlight instead of hiding.
        /// </summary>
        private bool canClose = false;
        /// <summary>
        /// Counts shows so a delayed continuation can tell whether it still belongs to the latest
        /// one.
        /// </summary>
        int _shows = 0;
        /// <summary>
        /// Returns true only when the pointer has moved onto a different item. It returns false for
        /// the same item or for no item, and then leaves the highlight unchanged. The first item
        /// for which Control_GDI.OverLarp returns true wins. The earlier hover and press states are
        /// restored before the new hover is drawn.
        /// </summary>
        private bool MouseEnterSub(Point mousePoint)
        {
            int index = 0;
            foreach (var item in _Items)//判断鼠标是否经过
            {
                if (Control_GDI.OverLarp(mousePoint.X, mousePoint.Y, item.Point.X, item.Point.Y, item.Size.Width, item.Size.Height))
                {
                    if (index == _enterIndex) return false;
                    using (Bitmap bm = new Bitmap(this.Width, this.Height))
                    {
                        using (Graphics g = Graphics.FromImage(bm))
                        {
                            if (_enterIndex != -1)//先前的经过恢复
                            {
                                _Items[_enterIndex].MouseLeave(g);
                            }
                            if (_downIndex != -1)
                            {
                                _Items[_downIndex].MouseLeave(g);
                                // Moving to another item cancels a pending press, so a release
                                // there does not select anything.
                                _downIndex = -1;
                            }
                            item.MouseEnter(g);
                        }
                        using (Graphics panel = MainPanel.CreateGraphics())
                            panel.DrawImage(bm, 0, 0);
                    }
                    _enterIndex = index;
                    return true;
                }
                index++;
            }
            return false;
        }

        private void MouseDownSub(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)//重绘
            {
                // A press with no hovered item is ignored. _downIndex records that the press
                // started on an item, which MouseUpSub requires.
                if (_enterIndex != -1)
                {
                    using (Bitmap bm = new Bitmap(this.Width, this.Height))
                    {
                        using (Graphics g = Graphics.FromImage(bm))
                        {
                            _Items[_enterIndex].MouseDown(g);
                        }
                        using (Graphics panel = MainPanel.CreateGraphics())
                            panel.DrawImage(bm, 0, 0);
                    }
                    _downIndex = _enterIndex;
                }
            }
        }

        private void MouseUpSub(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Because MouseEnterSub clears _downIndex when the pointer changes item, index
                // here is always the item that was pressed. It is captured before
                // MainPanel_MouseLeave resets _enterIndex, and canClose is forced true so that
                // call hides the menu before the event is raised.
                if (_downIndex == -1) return;
                int index = _enterIndex;
                this.canClose = true;
                MainPanel_MouseLeave(null, null);
                mouseDown?.Invoke(index);
            }
        }

        private void MainPanel_MouseMove(object sender, MouseEventArgs e)
        {
            MouseEnterSub(e.Location);
        }

        private async void ContextMenu_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                // async void handler. Each show gets a new number and restarts the guard so
                // leaving early does not close the menu.
                int show = ++_shows;
                canClose = false;
                await Task.Delay(1000);
                // The one-second wait can outlive a later show, whose own wait ends its guard and
                // may hide the window; a stale continuation leaves both alone.
                if (show != _shows) return;
                canClose = true;

                // If the pointer is not over an item once the guard ends, the menu hides itself.
                if (_enterIndex == -1 && this.Visible)
                    MainPanel_MouseLeave(null, null);
            }
        }

        private void MainPanel_MouseLeave(object sender, EventArgs e)
        {
            if (!canClose) { this.MouseLeaveSub(); }
            else
            {
                // Hiding also resets both indices so the next show starts with no hover or press.
                this.Hide();
                _enterIndex = -1;
                _downIndex = -1;
            }
        }

        private void MouseLeaveSub()
        {
            using (Bitmap bm = new Bitmap(this.Width, this.Height))
            {
                using (Graphics g = Graphics.FromImage(bm))
                {
                    // Only one item is restored: a pressed item takes precedence over the hovered
                    // one.
                    if (_downIndex != -1)
                    {
                        _Items[_downIndex].MouseLeave(g);
                    }
                    else if (_enterIndex != -1)
                    {
                        _Items[_enterIndex].MouseLeave(g);
                    }

                }
                using (Graphics panel = MainPanel.CreateGraphics())
                    panel.DrawImage(bm, 0, 0);
            }
            this._enterIndex = -1;
            _downIndex = -1;
        }

        private void MainPanel_MouseUp(object sender, MouseEventArgs e)
        {
            MouseUpSub(e);
        }

        private void MainPanel_MouseDown(object sender, MouseEventArgs e)
        {
            MouseDownSub(e);
        }

        private void ContextMenu_SizeChanged(object sender, EventArgs e)
        {
            // The form is never allowed to stay maximized; it is put back to normal size right
            // away.
            if (this.WindowState == FormWindowState.Maximized) this.WindowState = FormWindowState.Normal;
        }
    }

}
