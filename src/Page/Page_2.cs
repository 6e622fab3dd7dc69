/*
 * Paints a red rounded rectangle through Control_GDI when Visible is true, using the Graphics its
 * owner passes to Render.
 */
using System.Drawing;
using System.Windows.Forms;
using 刷服器.MyControl;
using System.Drawing.Drawing2D;

namespace 刷服器.Page
{
    class Page_2
    {
        Control parent;
        Graphics graphics;
        bool visible = true;
        public Page_2(Control parent)
        {
            this.parent = parent;
            // Render draws with the Graphics it is given, not with this stored one.
            graphics = parent.CreateGraphics();
        }
        public bool Visible { get => visible; set => visible = value; }
        public void Render(Graphics g)
        {
            if (!visible) return;
            using (SolidBrush brush = new SolidBrush(Color.Red))
                Control_GDI.DrawRoundedRectangle(g,
                    brush,
                    105,100,350,400,20);
        }
    }
}
