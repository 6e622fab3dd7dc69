/*
 * Shows a borderless, topmost, centred message box that is not in the taskbar. The constructor
 * wraps the text to a 280-pixel column, sizes the window to fit the wrapped text, and places one
 * 确定 button under it. The button is not a child control. The form paints the button along with its
 * frame and text, and passes pointer moves, presses and releases on to it. The button's mouseUp
 * handler closes the form.
 */
using System.Drawing;
using System.Windows.Forms;
using 刷服器.MyControl;

namespace 刷服器
{
    /// <summary>
    /// 消息框: a small modal box that shows its text, wrapped to the box, and closes on its
    /// 确定 button.
    /// </summary>
    public class InfoBox : Form
    {
        string[] _text;
        Font _font = new Font("微软雅黑", 11F);
        MyButton1 _okButton;

        public InfoBox(string text)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;
            Text = text;

            _okButton = new MyButton1(this);
            _okButton.Size = new Size(80, 30);
            _okButton.Round = 15;
            _okButton.FontSize = 11;
            _okButton.Text = "确定";
            _okButton.BackColor = BackColor;
            _okButton.mouseUp += OkButton_mouseUp;

            // The box grows with the wrapped text; the button sits centred under it.
            _text = Control_GDI.AutoLine(_okButton.Graphics, new int[] { 280 }, new string[] { text }, _font);
            // The one input string comes back as the first entry, now holding line breaks. Its
            // measured height, across all the lines, sets the window height.
            int textHeight = (int)Control_GDI.MeasureString(_okButton.Graphics, _text[0], _font).Height;
            // The extra 100 pixels hold the 30-pixel top margin above the text and the band for
            // the button. For example, a 40-pixel text gives a 320 × 140 box, and the button's top
            // lands at 90.
            ClientSize = new Size(320, textHeight + 100);
            // An x of 120 centres the 80-pixel button in the 320-pixel width: (320 − 80) / 2.
            _okButton.Point = new Point(120, ClientSize.Height - 50);
        }

        void OkButton_mouseUp(object obj, MouseEventArgs e)
        {
            Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A 4-pixel accent strip runs across the top, then comes a 1-pixel border. The border
            // uses width and height less one, so its right and bottom edges fall inside the client
            // area.
            Control_GDI.DrawRectangle(e.Graphics, Color.FromArgb(163, 129, 229), new Point(0, 0), new Size(ClientSize.Width, 4));
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(232, 231, 242)), 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            Control_GDI.DrawString(e.Graphics, _text[0], _font, new SolidBrush(Color.FromArgb(119, 119, 119)), new Point(20, 30));
            // The button is painted last, so it sits over the text.
            _okButton.Draw(e.Graphics);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            _okButton.MouseMove(e.Location);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _okButton.MouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _okButton.MouseUp(e);
        }
    }
}
