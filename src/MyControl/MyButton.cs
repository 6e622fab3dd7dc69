/*
 * Draws a rounded button with an icon straight onto a parent control's drawing surface, and
 * animates it when the host forwards pointer input. The host passes pointer positions to MouseMove
 * and clicks to MouseDown and MouseUp. MouseMove hit-tests the current bounds; on entering or
 * leaving it either repaints a static state or sets the _change/_recover flags and starts a 10 ms
 * timer. Each tick widens the button evenly toward buttonWidth (Animation) or narrows it back to
 * its stored resting width and x (Recover), drawing each frame through an off-screen bitmap.
 * location, roundSize, originalWidth and original_X are shared by every drawing path, and Recover
 * returns to the resting values that the Point and Size setters record.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace 刷服器.MyControl
{
    /// <summary>
    /// Relies on the base class for the drawing surface, the colours, the font size, the Enter flag
    /// and the draw and hit-test helpers used throughout.
    /// </summary>
    internal class MyButton : Control_GDI
    {
        /// <summary>
        /// The same family is used to measure text in the Text setter and to draw it in Animation
        /// and Draw(Graphics, Color), so changing it affects both centring and rendering.
        /// </summary>
        private const string FontName = "FONT_FAMILY_PLACEHOLDER";

        /// <summary>
        /// Top-left corner of the button on the parent surface; it moves during animation, while
        /// original_X keeps the resting x.
        /// </summary>
        private Point location;

        private Image icon;

        private string text = string.Empty;
        /// <summary>
        /// Measured size of the current text, used to centre it; it is refreshed only when Text is
        /// assigned.
        /// </summary>
        private SizeF fontPixel;
        /// <summary>
        /// Offset added to the icon position in Draw, in DrawStaticButton and, for y only, in
        /// Recover; Animation and Draw(Graphics, Color) use animation_Icon instead.
        /// </summary>
        private Point iconOffet;

        /// <summary>
        /// A WinForms timer, so Tick runs on the UI thread; MouseEnter and MouseLeave enable it,
        /// and the tick handler disables it once both animation flags are clear.
        /// </summary>
        private Timer animationTimer = new Timer();


       

        /// <summary>
        /// Raised with a null sender, and the enter and leave events also pass null arguments, so
        /// handlers must not dereference them.
        /// </summary>
        public event MouseEvent mouseDown;

        public event MouseEvent mouseEnter;

        public event MouseEvent mouseLeave;

        public event MouseEvent mouseUp;

        /// <summary>
        /// When true, hover and clicks use the expand/shrink animation with text; when false, only
        /// DrawStaticButton repaints, in fixed colours.
        /// </summary>
        private bool animatioAction;
        /// <summary>
        /// Vertical gradients running from y 0 to 60 and 0 to 50; inside the off-screen bitmaps
        /// this range maps onto the button's own height, but Draw paints at location, so there it
        /// is relative to the surface origin.
        /// </summary>
        LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(0, 60), Color.FromArgb(210, 254, 165, 194), Color.FromArgb(210, 165, 130, 228));
        LinearGradientBrush _downbrush = new LinearGradientBrush(new Point(0, 0), new Point(0, 50), Color.FromArgb(250, 254, 165, 194), Color.FromArgb(250, 165, 130, 228));
        public bool AnimatioAction
        {
            get
            {
                return animatioAction;
            }
            set
            {
                animatioAction = value;
            }
        }
        public LinearGradientBrush LinearBrush
        {
            get
            {
                return brush;
            }
            set
            {
                brush = value;
            }
        }

        public LinearGradientBrush DownLinearBrush
        {
            get
            {
                return _downbrush;
            }
            set
            {
                _downbrush = value;
            }
        }
        bool _drawLinear;
        /// <summary>
        /// Selects a gradient fill over a solid colour; Draw(Graphics) uses the gradient only when
        /// AnimatioAction is also set.
        /// </summary>
        public bool DrawLinear
        {
            get
            {
                return _drawLinear;
            }
            set
            {
                _drawLinear = value;
            }
        }

        /// <summary>
        /// Setting this also records the resting x that Recover returns to; the second constructor
        /// writes location and original_X itself to the same effect.
        /// </summary>
        public Point Point
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
                original_X = location.X;
            }
        }

        /// <summary>
        /// Also records the resting width that Recover returns to and that is passed to every
        /// rounded-rectangle call.
        /// </summary>
        public Size Size
        {
            get
            {
                return roundSize;
            }
            set
            {
                roundSize = value;
                originalWidth = roundSize.Width;
            }
        }

        public Image Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
            }
        }
        public Point Icon_OffSet
        {
            get
            {
                return iconOffet;
            }
            set
            {
                iconOffet = value;
            }
        }
        /// <summary>
        /// Measures once, here, using the shared Graphics and a regular-weight font; Graphics must
        /// already be set, and both constructors set it.
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                using (Font font = new Font(FontName, FontSize))
                    this.fontPixel = MeasureString(Graphics, value, font);
            }
        }


        int step = 6;
        /// <summary>
        /// Pixels added or removed per tick; odd values are rounded up to even, so step / 2 moves x
        /// by exactly half the width change and the centre stays put. Example: 5 becomes 6, giving
        /// 3 px per side.
        /// </summary>
        public int Step
        {
            get
            {
                return step;
            }
            set
            {
                step = CorrectStep(value);
            }
        }

        /// <summary>
        /// Target width of the expanded button, fixed at 80 with no setter.
        /// </summary>
        int buttonWidth = 80;
        int originalWidth = 0, original_X = 0;

        /// <summary>
        /// Icon offset used while animating and in Draw(Graphics, Color); its X is measured from
        /// the bitmap's left edge, not added to a centred position.
        /// </summary>
        Point animation_Icon = new Point(0, 0);
        public Point Animation_Icon_OffSet
        {
            get
            {
                return animation_Icon;
            }
            set
            {
                animation_Icon = value;
            }
        }
        Point textPoint = new Point(0, 0);
        public Point TextPoint
        {
            get
            {
                return textPoint;
            }
            set
            {
                textPoint = value;
            }
        }
        /// <summary>
        /// The icon is drawn as a square of this size; the setter rounds odd values up to even, as
        /// Step does.
        /// </summary>
        protected int iconSize = 26;

        public int IconSize
        {
            get
            {
                return iconSize;
            }
            set
            {
                iconSize = CorrectStep(value);

            }
        }

        /// <summary>
        /// _change marks an expansion in progress and _recover a shrink; when both are set, the
        /// tick handler runs the expansion first, so a leave during expansion finishes widening
        /// before shrinking.
        /// </summary>
        bool _recover = false;
        bool _change = false;
        public bool _Recover
        {
            get
            {
                return _recover;
            }
            set
            {
                _recover = value;
            }
        }
        public bool _Change
        {
            get
            {
                return _change;
            }
            set
            {
                _change = value;
            }
        }

        /// <summary>
        /// Runs every 10 ms and does at most one animation step per tick, expansion before shrink.
        /// Once both flags are clear it stops the timer, unless Enter is still set at less than
        /// full width; in that case it clears Enter and queues another expansion.
        /// </summary>
        private void AnimationTimer_Tick(object sender, EventArgs e)//动画引擎
        {
            if (_change)
            {
                Animation();
            }
            else if (_recover)
            {
                Recover();
            }
            if (!_recover && !_change)
            {

                if (Enter && roundSize.Width < buttonWidth)
                {
                    // With Enter cleared, the next MouseMove inside the bounds runs MouseEnter
                    // again.
                    Enter = false;
                    _change = true;
                }
                else
                {
                    animationTimer.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Shrinks by step per tick and moves x right by step / 2, keeping the centre. Example from
        /// 80 wide with step 6 and resting width 30: 74, 68 … 32; on the next tick 26 is not above
        /// 30, so the button snaps to 30 at original_X.
        /// </summary>
        private void Recover()
        {
            #region 收缩动画
            if (roundSize.Width - step > originalWidth)
            {

                roundSize.Width -= step;
                location.X += step / 2;
            }
            else
            {
                #region 结束动画处理
                location.X = original_X;
                roundSize.Width = originalWidth;
                _recover = false;
                // Erases a strip that is step wider than the restored button and starts step / 2
                // to its left, clearing what the last wider frame left behind before the resting
                // button is drawn.
                DrawRectangle(Graphics, BackColor, new Point(location.X - step / 2, location.Y), new Size(roundSize.Width + step, roundSize.Height));
                #endregion
                Draw(Graphics);
                return;
            }
            // Each shrink frame is built off-screen: fill, icon at the left edge, no text.
            using (Bitmap b = new Bitmap(roundSize.Width, roundSize.Height))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(BackColor);

                    int x_ = 0;
                    if (DrawLinear)
                    {
                        DrawRoundedRectangle(g, brush, 0, 0, roundSize.Width, roundSize.Height, originalWidth);
                    }
                    else
                    {
                        using (SolidBrush leave = new SolidBrush(LeaveColor))
                            DrawRoundedRectangle(g, leave, 0, 0, roundSize.Width, roundSize.Height, originalWidth);
                    }
                    int y_ = (roundSize.Height - iconSize) / 2 + iconOffet.Y;//图标居中
                    DrawImage(g, icon, new Point(x_, y_), new Size(iconSize, iconSize));


                }
                // The previous frame was step wider and started step / 2 further left, so this
                // rectangle covers it exactly before the narrower frame is painted.
                DrawRectangle(Graphics, BackColor, new Point(location.X - step / 2, location.Y), new Size(roundSize.Width + step, roundSize.Height));
                DrawImage(Graphics, b, location, b.Size);
            }
            #endregion
        }
        /// <summary>
        /// Widens by step per tick and moves x left by step / 2. Example with resting width 30,
        /// step 6 and buttonWidth 80: 36, 42 … 78; then 84 is not below 80, so the final branch
        /// adds the leftover 2 and shifts x by 1, for a total shift of 25 = (80 - 30) / 2.
        /// </summary>
        private void Animation()
        {
            #region 扩展动画
            if (roundSize.Width + step < buttonWidth)
            {

                roundSize.Width += step;
                location.X -= step / 2;
            }
            else
            {
                #region 结束动画处理
                // Closes the last gap, which is at most step; halfGap rounds down when the gap is
                // odd.
                int halfGap = (buttonWidth - roundSize.Width) / 2;
                location.X -= halfGap;
                roundSize.Width = buttonWidth;
                _change = false;
                #endregion
            }
            #region 渲染动画
            // No erase is needed here, because each frame covers the narrower one before it.
            using (Bitmap b = new Bitmap(roundSize.Width, roundSize.Height))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(BackColor);
                    if (DrawLinear)
                    {
                        DrawRoundedRectangle(g, brush, 0, 0, roundSize.Width, roundSize.Height, originalWidth);
                    }
                    else
                    {
                        DrawRoundedRectangle(g, new SolidBrush(EnterColor), 0, 0, roundSize.Width, roundSize.Height, originalWidth);
                    }
                    int x_ = animation_Icon.X;
                    int y_ = (roundSize.Height - iconSize) / 2 + animation_Icon.Y;//图标居中
                    DrawImage(g, icon, new Point(x_, y_), new Size(iconSize, iconSize));
                    // Text appears only on the final, full-width frame.
                    if (roundSize.Width == buttonWidth)
                    {
                        //文字渲染
                        int dx = (int)fontPixel.Width / 2; int dy = (int)fontPixel.Height / 2;
                        // Centres the measured text in the button; textPoint then shifts it.
                        x_ = (roundSize.Width / 2) - dx;
                        y_ = (roundSize.Height / 2) - dy;
                        using (Font font = new Font(FontName, FontSize, FontStyle.Bold))
                        using (SolidBrush fontBrush = new SolidBrush(FontColor))
                            DrawString(g, text, font, fontBrush, new Point(x_ + textPoint.X, y_ + textPoint.Y));
                    }

                }
                DrawImage(Graphics, b, location, roundSize);
            }
            #endregion
            #endregion

        }


        /// <summary>
        /// Rounds odd values up by one; even values, including zero, pass through unchanged.
        /// </summary>
        private int CorrectStep(int step)
        {
            if (step % 2 != 0) step++; return step;
        }





        /// <summary>
        /// Current drawn size; it starts at 30 x 30 and changes while animating, and MouseMove
        /// passes these animated bounds to the hit-test.
        /// </summary>
        protected Size roundSize = new Size(30, 30);
        #region 构造函数
        /// <summary>
        /// 只带有图标的按钮
        /// </summary>
        /// <param name="icon">图标</param>
        /// <param name="control">父控件实例</param>
        public MyButton(Image icon, Control control)
        {
            
            // location stays at (0,0) and original_X at 0 here, so Point must be assigned for the
            // button to rest anywhere else.
            this.icon = icon;
            animationTimer.Tick += new EventHandler(AnimationTimer_Tick);      //初始化动画时间器事件监听
            animationTimer.Interval = 10;
            // CreateGraphics gives a surface that is not kept across the parent's repaints, so the
            // host must draw the button again after one.
            Graphics = control.CreateGraphics();                                //获取绘图层
            originalWidth = roundSize.Width;
            ParentControl = control;
            FontSize = 12;

        }
        /// <summary>
        /// 具有方形按钮
        /// </summary>
        /// <param name="control"></param>
        /// <param name="icon"></param>
        /// <param name="size"></param>
        /// <param name="point"></param>
        public MyButton(Control control, Image icon, Size size, Point point)
        {

            // These fields are written directly rather than through Point and Size, so the resting
            // width and x are set explicitly below.
            this.icon = icon;
            location = point;
            roundSize = size;

            animationTimer.Tick += new EventHandler(AnimationTimer_Tick);      //初始化动画时间器事件监听
            animationTimer.Interval = 10;
            Graphics = control.CreateGraphics();                                //获取绘图层
            ParentControl = control;
            originalWidth = roundSize.Width;
            original_X = point.X;
            FontSize = 12;


        }
        #endregion


        /// <summary>
        /// Paints the resting button straight onto the given surface at location, with the icon
        /// centred plus iconOffet, without clearing behind it; Recover calls it at the end of a
        /// shrink.
        /// </summary>
        public void Draw(Graphics graphics)
        {
            int y_ = location.Y + (roundSize.Height - iconSize) / 2 + iconOffet.Y;//图标居中
            int x_ = location.X + (roundSize.Width - iconSize) / 2 + iconOffet.X;
            if (DrawLinear && AnimatioAction)
            {
                DrawRoundedRectangle(graphics, brush, location.X, location.Y, roundSize.Width, roundSize.Height, originalWidth);
            }
            else
            {

                DrawRoundedRectangle(graphics, new SolidBrush(LeaveColor), location.X, location.Y, roundSize.Width, roundSize.Height, originalWidth);
            }
            DrawImage(graphics, icon, new Point(x_, y_), new Size(iconSize, iconSize));

        }


        /// <summary>
        /// Used when animation is off: builds the fill and centred icon off-screen at the current
        /// size, then copies the result to location with the target's own DrawImage.
        /// </summary>
        public void DrawStaticButton(Graphics graphics, Color color)
        {

            int y_ = (roundSize.Height - iconSize) / 2 + iconOffet.Y;//图标居中
            int x_ = (roundSize.Width - iconSize) / 2 + iconOffet.X;
            using (Bitmap b = new Bitmap(roundSize.Width, roundSize.Height))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(BackColor);
                    DrawRoundedRectangle(g, new SolidBrush(color), 0, 0, roundSize.Width, roundSize.Height, originalWidth);
                    DrawImage(g, icon, new Point(x_, y_), new Size(iconSize, iconSize));
                }
                graphics.DrawImage(b, location);

            }
        }


        /// <summary>
        /// Pressed and released look for the animated mode, with the same layout as the final
        /// expansion frame; the gradient switches to DownLinearBrush when the colour equals
        /// DownColor.
        /// </summary>
        public void Draw(Graphics graphics, Color color)
        {
            #region 圆角矩形方法6
            //带动画的文字绘制
            using (Bitmap b = new Bitmap(roundSize.Width, roundSize.Height))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(BackColor);

                    int y_ = (roundSize.Height - iconSize) / 2 + animation_Icon.Y;//图标居中
                    int x_ = animation_Icon.X;
                    if (DrawLinear)
                    {
                        LinearGradientBrush lgb = color == DownColor ? DownLinearBrush : brush;
                        DrawRoundedRectangle(g, lgb, 0, 0, roundSize.Width, roundSize.Height, originalWidth);
                    }
                    else
                    {
                        DrawRoundedRectangle(g, new SolidBrush(color), 0, 0, roundSize.Width, roundSize.Height, originalWidth);
                    }
                    DrawImage(g, icon, new Point(x_, y_), new Size(iconSize, iconSize));
                    //文字渲染
                    int dx = (int)fontPixel.Width / 2; int dy = (int)fontPixel.Height / 2;
                    x_ = (roundSize.Width / 2) - dx;
                    y_ = (roundSize.Height / 2) - dy;
                    using (Font font = new Font(FontName, FontSize, FontStyle.Bold))
                    using (SolidBrush fontBrush = new SolidBrush(FontColor))
                        DrawString(g, text, font, fontBrush, new Point(x_ + textPoint.X, y_ + textPoint.Y));
                }

                DrawImage(graphics, b, location, b.Size);
            }
            #endregion

        }


        #region 用于动画事件的公共方法
        /// <summary>
        /// The host must forward pointer positions; enter and leave fire only when the Enter flag
        /// changes, so repeated moves inside or outside do nothing.
        /// </summary>
        public void MouseMove(Point mousePoint)
        {

            if (OverLarp(mousePoint.X, mousePoint.Y, location.X, location.Y, roundSize.Width, roundSize.Height))
            {

                if (Enter)
                    return;

                ParentControl.Cursor = Cursors.Hand;

                MouseEnter();
                Enter = true;


            }
            else
            {

                if (!Enter)
                    return;

                MouseLeave();
                ParentControl.Cursor = Cursors.Default;
                Enter = false;

            }

        }



        /// <summary>
        /// Ignored while the pointer is outside, while either animation is running, and for any
        /// button other than the left; the pressed state is drawn before the handler runs.
        /// </summary>
        public void MouseDown(MouseEventArgs e)
        {
            if (Enter)
            {

                if (_recover || _change)
                    return;
                if (e.Button == MouseButtons.Left)
                {
                    if (AnimatioAction)
                        Draw(Graphics, DownColor);
                    else
                        DrawStaticButton(Graphics, DownColor);
                    if (mouseDown != null)
                    {
                        mouseDown(null, e);
                    }
                }
            }
        }


        /// <summary>
        /// Mirrors MouseDown but redraws in EnterColor; a release after the pointer has left is
        /// ignored, because Enter is already false.
        /// </summary>
        public void MouseUp(MouseEventArgs e)
        {
            if (Enter)
            {
                if (_recover || _change)
                    return;
                if (e.Button == MouseButtons.Left)
                {
                    if (AnimatioAction)
                        Draw(Graphics, EnterColor);
                    else
                        DrawStaticButton(Graphics, EnterColor);
                    if (mouseUp != null)
                    {
                        mouseUp(null, e);
                    }
                }
            }
        }
        #endregion

        private void MouseEnter()
        {

            if (AnimatioAction)
            {
                // Only the flags are set and the timer started. Drawing happens on later ticks;
                // a shrink still running is dropped, so the button widens and stays wide.
                _change = true;
                _recover = false;
                animationTimer.Enabled = true;
            }
            else
            {
                DrawStaticButton(Graphics, EnterColor);
            }
            if (mouseEnter != null)
            {
                mouseEnter(null, null);
            }

        }



        /// <summary>
        /// Sets only _recover; if an expansion is still running, the tick handler finishes it first
        /// and then shrinks.
        /// </summary>
        private void MouseLeave()
        {
            if (AnimatioAction)
            {
                _recover = true;
                animationTimer.Enabled = true;
            }
            else
            {
                DrawStaticButton(Graphics, LeaveColor);
            }

            if (mouseLeave != null)
            {
                mouseLeave(null, null);
            }


        }
    }


}
