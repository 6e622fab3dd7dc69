using System;
using System.Drawing;
using System.Windows.Forms;

namespace 刷服器.MyControl
{
    /// <summary>
    /// 搜索框: a borderless TextBox after an icon. Its Text, TextChanged and KeyPress are the inner
    /// box's; while the text is empty the watermark shows in its place.
    /// </summary>
    internal class MyTextBox1 : UserControl
    {
        TextBox _textBox = new TextBox();
        Label _waterMark = new Label();
        int _iconSize = 18;

        public Image Icon { get; set; }

        public Point IconOffSet { get; set; }

        /// <summary>
        /// 图标与文字的间距
        /// </summary>
        public int IconSpacing { get; set; }

        public string WaterMark { get => _waterMark.Text; set => _waterMark.Text = value; }

        public Color WaterMarkColor { get => _waterMark.ForeColor; set => _waterMark.ForeColor = value; }

        public int SetWidth { set => Width = value; }

        public override string Text { get => _textBox.Text; set => _textBox.Text = value; }

        public MyTextBox1()
        {
            Font = new Font("微软雅黑", 11F);
            Size = new Size(160, 30);
            _textBox.BorderStyle = BorderStyle.None;
            _textBox.TextChanged += TextBox_TextChanged;
            _textBox.KeyPress += TextBox_KeyPress;
            _waterMark.AutoSize = false;
            _waterMark.TextAlign = ContentAlignment.MiddleLeft;
            // A click on the watermark goes to the box under it.
            _waterMark.MouseDown += (s, e) => _textBox.Focus();
            Controls.Add(_waterMark);
            Controls.Add(_textBox);
        }

        void TextBox_TextChanged(object sender, EventArgs e)
        {
            _waterMark.Visible = _textBox.Text == "";
            OnTextChanged(e);
        }

        void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            _textBox.ForeColor = ForeColor;
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            _textBox.BackColor = BackColor;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int left = IconOffSet.X + _iconSize + IconSpacing;
            _textBox.Bounds = new Rectangle(left, (Height - _textBox.Height) / 2, Width - left, _textBox.Height);
            // The watermark takes the full height, since a label shorter than its line shows nothing.
            _waterMark.Bounds = new Rectangle(left, 0, Width - left, Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Icon != null)
                Control_GDI.DrawImage(e.Graphics, Icon, new Point(IconOffSet.X, (Height - _iconSize) / 2 + IconOffSet.Y), new Size(_iconSize, _iconSize));
        }
    }
}
