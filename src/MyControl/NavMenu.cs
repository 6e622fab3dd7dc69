/*
 * A vertical column of round icon buttons drawn into one off-screen bitmap, which is then copied
 * to the parent at Point. Setting the icons, the item size or the vertical gap rebuilds every
 * MenuButton, stacking them from the top and centring them across the width. Mouse moves update
 * the hovered index with a circular hit test and repaint only when that index changes. A left
 * press on a hovered button selects it and raises mouseDown with the index as sender.
 */
using System.Drawing;
using System.Windows.Forms;
namespace 刷服器.MyControl
{
    internal class NavMenu : Control_GDI
    {

        private Image[] _icon;
        private MyControl.MenuButton[] _button;
        private int _offsetY = 0;
        private int buttonSize = 45;
        private Bitmap _bitmap;
        private Bitmap background;
        /// <summary>
        /// -1 means no button; _enterIndex is the hovered button and _downIndex the selected one.
        /// </summary>
        private int _enterIndex = -1;
        private int _downIndex = -1;

        public event MouseEvent mouseDown;

        public NavMenu(Point point, Size size, Control parent, Image[] icon)
        {
            Point = point;
            Graphics = parent.CreateGraphics();
            ParentControl = parent;
            Size = size;
            _bitmap = new Bitmap(size.Width, size.Height);
            // Builds the buttons right away; the other constructor leaves _button unset until
            // SetIcon is assigned.
            SetIcon = icon;
        }
        public MenuButton MenuButton(int _index)
        {
            return _button[_index];
        }

        public int ItemSize
        {
            get { return buttonSize; }
            set
            {
                buttonSize = value;
                LoadMenuButton();
            }
        }
        public NavMenu(Point point, Size size, Control parent)
        {
            Point = point;
            Graphics = parent.CreateGraphics();
            ParentControl = parent;
            Size = size;
            _bitmap = new Bitmap(size.Width, size.Height);
        }

        public Image[] SetIcon
        {
            set
            {
                _icon = value;
                _button = new MyControl.MenuButton[_icon.Length];
                LoadMenuButton();
            }
        }

        public Bitmap BackGround
        {
            set
            {
                Bitmap b = new Bitmap(Size.Width, Size.Height);
                using (Graphics graphics = System.Drawing.Graphics.FromImage(b))
                {
                    // Shifts the source by the menu's position so the crop lines up with the menu:
                    // with Point at (10, 50), source pixel (10, 50) lands at (0, 0) of the stored
                    // copy.
                    graphics.DrawImage(value, new Point(-Point.X, -Point.Y));
                }
                background = b;
            }
        }

        /// <summary>
        /// 按钮高度的偏移量
        /// </summary>
        public int OffSetY
        {

            set
            {
                _offsetY = value;
                LoadMenuButton();
            }

        }
        
        

        /// <summary>
        /// 当前选中的按钮Index
        /// </summary>
        public int SelectIndex
        {
            get
            {
                return _downIndex;
            }
            set
            {
                // Only stores the index; the menu is not repainted until the next DrawMenu.
                _downIndex = value;
            }
        }

        private void LoadMenuButton()
        {
            if (_icon == null) return;

            int start_y = 0;            //按钮起始Y坐标



            _button = new MyControl.MenuButton[_icon.Length];




            for (int i = 0; i < _icon.Length; i++)
            {
                _button[i] = new MyControl.MenuButton();
                _button[i].Size = buttonSize;
                _button[i].Icon = _icon[i];
                // With a width of 60 and buttonSize 45, each button's X is 30 - 22 = 8. Y starts
                // at 0 and grows by size plus gap, so a gap of 10 gives 0, 55 and 110.
                _button[i].Point = new Point(Size.Width / 2 - buttonSize / 2, start_y);
                start_y += _button[i].Size + _offsetY;
            }

        }


        public void DrawMenu(Graphics graphics)
        {
            using Graphics _graphicsimg = Graphics.FromImage(_bitmap);
            if (background != null)
            {
                // Painting the background first covers the previous frame, since the plain Draw
                // adds only the icon.
                _graphicsimg.DrawImage(background, 0, 0);
            }

            

            for (int i = 0; i < _button.Length; i++)
            {
                // The selected button keeps the down colour even while it is hovered.
                if (i == _downIndex) _button[i].MouseDown(_graphicsimg);

                else if (i == _enterIndex) _button[i].MouseEnter(_graphicsimg);

                else _button[i].Draw(_graphicsimg);
            }
            graphics.DrawImage(_bitmap, Point);

        }


        public void MouseMove(Point mousePoint)
        {

            if (OverLarp(mousePoint.X, mousePoint.Y, Point.X, Point.Y, Size.Width, Size.Height))
            {
                EnterMenu(mousePoint);
            }
            else
            {
                if (_enterIndex != -1)
                {
                    ParentControl.Cursor = Cursors.Default;
                    _enterIndex = -1;
                    DrawMenu(Graphics);
                }
            }
        }


        public void MouseDown(MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {
                if (_enterIndex != -1)
                {
                    // Clicking the button that is already selected does nothing, so mouseDown
                    // fires only when the selection changes.
                    if (_downIndex != -1&&_enterIndex==_downIndex) { }
                    else
                    {
                        _downIndex = _enterIndex;
                        DrawMenu(Graphics);
                        mouseDown?.Invoke(_downIndex, e);
                    }
                }

            }

        }


        private void EnterMenu(Point mousePoint)
        {
            int index = 0;
            bool open = false;

            foreach (var item in _button)
            {

                //检测光标
                if (RoundOverLarp(item.Size / 2, mousePoint.X, mousePoint.Y, item.Point.X + Point.X + item.Size / 2, item.Point.Y + Point.Y + (item.Size / 2)))
                {
                    open = true;
                    if (index == _enterIndex)
                    {
                        // Still over the same button: nothing needs repainting, and the clearing
                        // step below is skipped.
                        return;
                    }
                    ParentControl.Cursor = Cursors.Hand;
                    _enterIndex = index;
                    DrawMenu(Graphics);
                }

                index++;
            }
            // The loop does not stop at a hit; open records whether any button was hit, so the
            // hover is cleared only when the pointer is inside the menu but over no button.
            if (!open && !(_enterIndex == -1))
            {
                ParentControl.Cursor = Cursors.Default;
                _enterIndex = -1;
                DrawMenu(Graphics);
            }

        }

    }

}
