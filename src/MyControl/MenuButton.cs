/*
 * Draws one round navigation button onto a Graphics the caller supplies. The coloured Draw fills a
 * rounded square of side Size and then puts the icon centred inside it. The plain Draw adds only
 * the icon, so whatever the caller painted first shows behind it. The mouse methods keep no state
 * and only choose which colour to draw with.
 */
using System.Drawing;
using System.Windows.Forms;

namespace 刷服器.MyControl
{
    internal class MenuButton : Control_GDI
    {
        public Image Icon { get; set; }
        public Point Icon_OffSet { get; set; }
        public int IconSize { get; set; }
        public int Size { get; set; }


        public MenuButton()
        {
            EnterColor = Color.FromArgb(50, 255, 255, 255);
            DownColor = Color.FromArgb(80, 255, 255, 255);
            IconSize = 28;
        }
        public void Draw(Graphics graphics, Color c)
        {
            // Centres the icon in the square: with Size 45 and IconSize 28, (45 - 28) / 2 is 8 by
            // integer division, so the icon starts 8 pixels in and is then moved by Icon_OffSet.
            int _y = Point.Y + (Size - IconSize) / 2 + Icon_OffSet.Y;
            int _x = Point.X + (Size - IconSize) / 2 + Icon_OffSet.X;

            using (SolidBrush brush = new SolidBrush(c))
                DrawRoundedRectangle(graphics, brush, Point.X, Point.Y, Size, Size, Size);
            DrawImage(graphics, Icon, new Point(_x, _y), new Size(IconSize, IconSize));

        }

        public void Draw(Graphics graphics)
        {
            int _y = Point.Y + (Size - IconSize) / 2 + Icon_OffSet.Y;
            int _x = Point.X + (Size - IconSize) / 2 + Icon_OffSet.X;
            DrawImage(graphics, Icon, new Point(_x, _y), new Size(IconSize, IconSize));
        }

        public void MouseDown(Graphics graphics)
        {
            Draw(graphics, DownColor);
        }
        public void MouseEnter(Graphics graphics)
        {
            Draw(graphics, EnterColor);
        }

        public void MouseLeave(Graphics graphics)
        {
            Draw(graphics);
        }
    }

}
