/*
 * A rectangular text button that paints straight onto a Graphics taken from its parent control.
 * MouseMove tests whether the pointer is inside the button's rectangle. The private enter and
 * leave handlers check the Enter flag, so the redraw, the cursor change and the event happen once
 * per crossing. MouseDown and MouseUp act only while the pointer is inside and only for the left
 * button, and they repaint with the down or hover colour.
 */
using System.Drawing;
using System.Windows.Forms;

namespace 刷服器.MyControl
{
    internal class MyButton1 : Control_GDI
    {

        public event MouseEvent mouseDown;
        public event MouseEvent mouseEnter;
        public event MouseEvent mouseLeave;
        public event MouseEvent mouseUp;



        private SizeF fontpixel = new SizeF(0, 0);
        private string _text = string.Empty;
        public int Round { get; set; }
        public string Text
        {
            get     //检索属性值
            {
                return _text;
            }
            set     //将新值存储到属性的内部存储区中
            {
                // The text size is measured once here and kept in fontpixel for centring, so
                // Graphics must already be set; the constructor assigns it before any caller can
                // set Text.
                _text = value;
                using (Font font = new Font("黑体", FontSize, FontStyle.Bold))
                    fontpixel = MeasureString(Graphics, _text, font);
            }
        }



        public MyButton1(Control parent)
        {
            //构造函数
            this.ParentControl = parent;
            this.Graphics = parent.CreateGraphics();
            Size = new Size(40, 20);
            Round = 10;
            FontSize = 10;


            EnterColor = Color.FromArgb(190, 117, 229);
            DownColor = Color.FromArgb(155, 95, 187);
        }

        public void Draw(Graphics graphics)
        {
            using (SolidBrush leave = new SolidBrush(LeaveColor))
                DrawRoundedRectangle(graphics, leave, Point.X, Point.Y, Size.Width, Size.Height, Round);

            if (Text != string.Empty)
            {
                // Centres the text: a 40-wide button with text 25 pixels wide gives 20 - 12 = 8.
                int fontX = Size.Width / 2 - (int)fontpixel.Width / 2;
                int fontY = Size.Height / 2 - (int)fontpixel.Height / 2;
                using (Font font = new Font("黑体", FontSize, FontStyle.Bold))
                using (SolidBrush fontBrush = new SolidBrush(FontColor))
                    DrawString(graphics, Text, font, fontBrush, new Point(Point.X + fontX, Point.Y + fontY));
            }
        }

        /// <param name="color">指定颜色</param>
        public void Draw(Color color)
        {
            // Draws off screen at origin 0,0 and then copies the finished bitmap to Point on the
            // parent's Graphics. The whole rectangle is therefore repainted, including the corners
            // outside the rounded shape, which get BackColor.
            using (Bitmap bitmap = new Bitmap(Size.Width, Size.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(BackColor);
                    using (SolidBrush fill = new SolidBrush(color))
                        DrawRoundedRectangle(graphics, fill, 0, 0, Size.Width, Size.Height, Round);

                    if (Text != string.Empty)
                    {
                        int fontX = Size.Width / 2 - (int)fontpixel.Width / 2;
                        int fontY = Size.Height / 2 - (int)fontpixel.Height / 2;
                        using (Font font = new Font("黑体", FontSize, FontStyle.Bold))
                        using (SolidBrush fontBrush = new SolidBrush(FontColor))
                            DrawString(graphics, Text, font, fontBrush, new Point(fontX, fontY));
                    }
                }
                Graphics.DrawImage(bitmap, Point);
            }

        }





        public void MouseMove(Point mousePoint)
        {
            if (OverLarp(mousePoint.X, mousePoint.Y, Point.X, Point.Y, Size.Width, Size.Height))
            {
                MouseEnter();
            }
            else
            {
                MouseLeave();
            }
        }




        /// <summary>
        /// 进入
        /// </summary>
        private void MouseEnter()
        {
            // Once the flag is set, further moves inside the button do nothing.
            if (Enter == true) return;


            ParentControl.Cursor = Cursors.Hand;

            Draw(EnterColor);

            Enter = true;
            // Events are raised with a null sender and null arguments, so handlers cannot tell
            // from them which button fired.
            mouseEnter?.Invoke(null, null);
        }

       

        private void MouseLeave()
        {

            if (Enter == false) return;


            Draw(LeaveColor);

            ParentControl.Cursor = Cursors.Default;

            Enter = false;
            mouseLeave?.Invoke(null, null);
        }

        public void MouseDown(MouseEventArgs e)
        {
            // Presses outside the button or with other mouse buttons are ignored; mouseDown
            // receives the original MouseEventArgs.
            if (Enter == true)
            {
                if (e.Button == MouseButtons.Left)
                {
                    Draw(DownColor);
                    mouseDown?.Invoke(null, e);
                }
            }
        }


        public void MouseUp(MouseEventArgs e)
        {

            if (Enter == true)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Releasing returns to the hover colour rather than the leave colour, since
                    // the pointer is still inside.
                    Draw(EnterColor);
                    mouseUp?.Invoke(null, e);
                }
            }
        }

    }

}
