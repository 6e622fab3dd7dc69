using System.Drawing;
using System.Windows.Forms;
using 刷服器.Page;

namespace 刷服器
{
    /// <summary>
    /// 主窗体: a borderless window that the pages paint themselves. It hands its paint and mouse
    /// input to them; Page_2 stays hidden, since no menu entry selects it.
    /// </summary>
    class Main : Form
    {
        MainPage _mainPage;
        Page_1 _page1;
        Page_2 _page2;

        public Main()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "刷服器";
            BackColor = Color.FromArgb(244, 245, 249);
            // The pages draw up to about x 1030 and y 660, and read the size when they are made.
            ClientSize = new Size(1050, 680);
            _mainPage = new MainPage(this, this);
            _page1 = new Page_1(this);
            _page2 = new Page_2(this);
            _page2.Visible = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            _mainPage.Render(e.Graphics);
            _page1.Render(e.Graphics);
            _page2.Render(e.Graphics);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            _mainPage.MouseMove(e.Location);
            _page1.MouseMove(e.Location);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _mainPage.MouseDown(e);
            _page1.MouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _mainPage.MouseUp(e);
            _page1.MouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            _mainPage.MouseWheel(e);
            _page1.MouseWheel(e);
        }
    }
}
