/*
 * Builds and paints the main window frame onto a parent control: a left strip holding a five-icon
 * navigation menu on a pink-to-purple gradient, a white top bar, and minimize and close buttons at
 * its top right. The owner forwards mouse input to MouseMove, MouseDown and MouseUp, and forwards
 * painting to Render with a Graphics, and each of these returns at once while Visible is false.
 * The menu raises mouseDown with the clicked index as its sender, and that index picks which
 * dialogs open. The close and minimize buttons act on the Main form passed to the constructor.
 */
using System.Security.AccessControl;
using System.Drawing;
using System.Windows.Forms;
using 刷服器.MyControl;
using 刷服器.Img_Resource;
using Icon = 刷服器.Img_Resource.Icon;
using 刷服器.NetWork;

namespace 刷服器.Page
{
    class MainPage
    {
        public bool Visible { get => visible; set => visible = value; }
        public MyButton CloseButton { get { return _closebutton; } }
        public MyButton MinButton { get { return _minbutton; } }

        NavMenu _navMenu;
        MyButton _minbutton;
        MyButton _closebutton;

        Control _parent;
        Main _main;
        bool visible = true;

        Server_DataCrawler Server_DataCrawler;
        public MainPage(Control control, Main main)
        {
            Server_DataCrawler = new Server_DataCrawler();
            _main = main;
            _parent = control;
            // The menu starts 100 pixels down, below the logo that Render draws at y 25, and is 80
            // pixels wide to match the gradient strip.
            _navMenu = new NavMenu(new Point(0, 100), new Size(80, 285), _parent);

            // Array order fixes each button's index: 0 serverlist, 1 setting, 2 music, 3 _char, 4
            // user, and the MenuButton calls and the switch in _navMenu_mouseDown rely on this
            // order.
            Image[] image = new Image[]{
                Icon.serverlist, Icon.setting, Icon.music ,Icon._char, Icon.user
            }; 

            _navMenu.OffSetY = 15;
            _navMenu.SetIcon = image;

            _navMenu.SelectIndex = 0;
            _navMenu.MenuButton(0).IconSize = 24;
            _navMenu.MenuButton(0).Icon_OffSet = new Point(1, 1);
            _navMenu.MenuButton(1).IconSize = 32;
            _navMenu.MenuButton(1).Icon_OffSet = new Point(1, 1);
            _navMenu.MenuButton(2).Icon_OffSet = new Point(1, 1);
            _navMenu.MenuButton(3).IconSize = 32;
            _navMenu.MenuButton(3).Icon_OffSet = new Point(1, 2);
            _navMenu.MenuButton(4).IconSize = 26;
            _navMenu.mouseDown += _navMenu_mouseDown;

            // The gradient spans the parent's height as it is when the page is built, not later
            // heights.
            using (Bitmap bitmap = new Bitmap(80, _parent.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    Control_GDI.DrawGradientRectangle(g, new Point(0, 0), new Size(80, _parent.Height), Color.FromArgb(255, 165, 194), Color.FromArgb(163, 129, 229));
                }
                _navMenu.BackGround = bitmap;
            }



            // The buttons sit at fixed x positions 950 and 1000, 50 apart, so they do not follow
            // the parent's width.
            _minbutton = new MyButton(_parent, Icon.min, new Size(30, 30), new Point(950, 15));
            _minbutton.IconSize = 22;
            _minbutton.EnterColor = Color.FromArgb(239, 239, 241);
            _minbutton.LeaveColor = Color.FromArgb(249, 249, 249);
            _minbutton.DownColor = Color.FromArgb(231, 231, 234);
            _minbutton.mouseUp += _minbutton_mouseUp;


            _closebutton = new MyButton(_parent, Icon.close, new Size(30, 30), new Point(1000, 15));
            _closebutton.IconSize = 14;
            _closebutton.mouseUp += _closebutton_mouseUp;
            _closebutton.EnterColor = Color.FromArgb(239, 239, 241);
            _closebutton.LeaveColor = Color.FromArgb(249, 249, 249);
            _closebutton.DownColor = Color.FromArgb(231, 231, 234);
        }

        private void _closebutton_mouseUp(object obj, MouseEventArgs e)
        {
            _main.Close();
        }

        private void _minbutton_mouseUp(object obj, MouseEventArgs e)
        {
            _main.WindowState = FormWindowState.Minimized;
        }

        private void _navMenu_mouseDown(object obj, MouseEventArgs e)
        {
            // The sender here is the boxed menu index, not a control, so a sender that is not an
            // int would throw InvalidCastException.
            int index = (int)obj;
            switch (index)
            {
                // Index 0, the first icon, opens nothing, and an index outside 0 to 4 matches no
                // case and does nothing.
                case 0:
                    break;
                case 1:
                    // ShowDialog blocks until the box is closed, so for indices 3 and 4 the second
                    // box appears only after the first is dismissed.
                    new InfoBox("(text 1)").ShowDialog();
                    break;
                case 2:
                    new InfoBox("(text 2)").ShowDialog();
                    break;
                case 3:
                    new InfoBox("(text 3)").ShowDialog();
                    new InfoBox("(text 4)").ShowDialog();
                    break;
                case 4:
                    new InfoBox("(text 5)").ShowDialog();
                    new InfoBox("(text 6)").ShowDialog();
                    break;
            }
        }

        public void MouseMove(Point mousePoint)
        {
            if (!visible) return;
            _navMenu.MouseMove(mousePoint);
            _minbutton.MouseMove(mousePoint);
            _closebutton.MouseMove(mousePoint);
        }
        public void MouseDown(MouseEventArgs e)
        {
            if (!visible) return;
            _navMenu.MouseDown(e);
            _closebutton.MouseDown(e);
            _minbutton.MouseDown(e);
        }
        /// <summary>
        /// Only the two buttons get MouseUp, because the menu acts on mouseDown and needs no
        /// release.
        /// </summary>
        public void MouseUp(MouseEventArgs e)
        {
            if (!visible) return;
            _closebutton.MouseUp(e);
            _minbutton.MouseUp(e);
        }
        public void MouseWheel(MouseEventArgs e)
        {
            if (!visible)
                return;
        }
        /// <summary>
        /// Later draws paint over earlier ones: the white bar, 65 pixels tall, covers the top 5
        /// pixels of the bottom shadow drawn at y 60, and the 80-pixel gradient covers the bar's
        /// first 5 pixels from x 75.
        /// </summary>
        public void Render(Graphics g)
        {
            if (!visible) return;

            Control_GDI.DrawImage(g, Shadow.mainpage__bottom,
                new Point(75, 60), new Size(_parent.Width - 75, 20));

            Control_GDI.DrawRectangle(g, Color.White, new Point(75, 0),
                new Size(_parent.Width - 75, 65));

            Control_GDI.DrawImage(g, Shadow.mainpage__left, new Point(76, 67),
                new Size(20, _parent.Height));

            // Same colors and width as the menu background bitmap, so the strip and the menu look
            // continuous.
            Control_GDI.DrawGradientRectangle(g,
                new Point(0, 0), new Size(80, _parent.Height),
                Color.FromArgb(255, 165, 194), Color.FromArgb(163, 129, 229));

            Control_GDI.DrawImage(g, Icon.logo,
                new Point(20, 25), new Size(40, 40));

            _navMenu.DrawMenu(g);
            _minbutton.Draw(g);
            _closebutton.Draw(g);
        }
    }
}
