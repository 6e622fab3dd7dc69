/*
 * Draws one list row as text cells laid out left to right. Cells whose column index appears in a
 * caller-supplied index list get a rounded highlight and bold text in a matching color; all other
 * cells use the regular font in FontColor. DrawItem has to run first, because it stores the column
 * widths, measures the tallest cell and sets the row height that ReFresh and the mouse handlers
 * reuse. Each mouse handler paints a state background and then calls ReFresh to redraw the
 * separator and text on top. Until SetRectangle is called, every cell takes the plain path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace 刷服器.MyControl
{
    //有文本颜色变化的列表子项
    class List_Item1 : Item_Parent
    {
        /// <summary>
        /// A cell's position in this list, not its column number, picks its brush and color. For
        /// example, with {2, 0}, column 2 uses _brush[0] and penColor[0], and column 0 uses
        /// _brush[1] and penColor[1].
        /// </summary>
        List<int> itemIndex;//存放需要变形的项索引序列
        /// <summary>
        /// Parallel to itemIndex and read by the same position, so it must be at least as long as
        /// itemIndex.
        /// </summary>
        private Color[] penColor;
        private Brush[] _brush;

        //初始化
        public List_Item1(string[] item)
        {
            // Item holds one string per column; the remaining lines set the default colors, a
            // corner radius of 20 and a font size of 10.
            Item = item;
            EnterColor = Color.FromArgb(245, 247, 251);
            LeaveColor = Color.White;
            DownColor = Color.FromArgb(230, 235, 245);
            FontColor= Color.FromArgb(127, 127, 130);
            ItemRound = 20;
            FontSize = 10;
        }

        //设置画刷
        public void SetRectangle(List<int> itemIndex, Brush[] brushes,Color[] colors)
        {
            // Only references are stored, so later changes the caller makes to the same list or
            // arrays show up on the next draw.
            this.itemIndex = itemIndex;
            this._brush = brushes;
            this.penColor = colors;
        }

        /// <summary>
        /// 刷新子项
        /// </summary>
        public override void ReFresh(Graphics graphics)
        {
            // The separator runs along the row's top edge, with lineHeight as the pen width.
            if (DrawSpileLine)
            {
                using Pen pen = new Pen(LineColor, lineHeight);
                Control_GDI.DrawLine(pen, graphics, Point.X, Point.Y, Point.X+Size.Width,Point.Y);
            }
            int x, y;

            x = Point.X;
            // x starts at the row's left edge and advances by each column width; y is pushed down
            // by OffsetUp so text clears the top padding.
            y = Point.Y + OffsetUp;
            using Font font = new Font("微软雅黑", FontSize, FontStyle.Bold);
            using Font regular = new Font("微软雅黑", FontSize);
                // Loops over the widths stored by DrawItem, so Item must have at least that many
                // entries.
                for (int i = 0; i < itemsWidth.Length; i++)
                {
                    // Alignment is measured with the bold font even for cells later drawn in the
                    // regular font.
                    int left = Control_GDI.Horizontal_Align(h_Align, font, Item[i], graphics, itemsWidth[i]);
                    int top = Control_GDI.Vertical_Align(v_Align, font, Item[i], graphics, maxHeight);
                    int index = -1;
                    if (itemIndex != null)
                        index = itemIndex.IndexOf(i);
                    if (index != -1)
                    {
                        // The highlight is sized to the bold text and starts at the text origin,
                        // with a corner radius of 10.
                        SizeF size = Control_GDI.MeasureString(graphics, Item[i], font);
                        Control_GDI.DrawRoundedRectangle(graphics, _brush[index], x + left + TextOffSet.X, y + top + TextOffSet.Y,size.Width, size.Height, 10);
                    }
                    // Kept as a second check after the background so the text is painted over the
                    // highlight rather than under it.
                    if (index != -1)
                    {
                        using (SolidBrush brush = new SolidBrush(penColor[index]))
                            Control_GDI.DrawString(graphics, Item[i], font, brush,
                            new Point(x + left + TextOffSet.X, y + top + TextOffSet.Y));
                    }
                    else
                    {
                        using (SolidBrush brush = new SolidBrush(FontColor))
                            Control_GDI.DrawString(graphics, Item[i], regular, brush,
                            new Point(x + left + TextOffSet.X, y + top + TextOffSet.Y));
                    }
                
                // With widths {100, 80}, the first cell starts at Point.X and the second at
                // Point.X + 100.
                x += itemsWidth[i];
                }
            
        }

        /// <summary>
        /// 鼠标经过
        /// </summary>
        public override void MouseEnter(Graphics graphics)
        {
            // The background starts below the separator and is that much shorter, so the line
            // stays visible. With lineHeight 1, the fill begins 1 px under Point.Y.
            int offect = (int)lineHeight;
            if (ItemRound>0)
            {
                Control_GDI.DrawRoundedRectangle(graphics,new SolidBrush(EnterColor), Point.X, Point.Y + offect, Size.Width, Size.Height - offect, ItemRound);
            }
            else
            {
                Control_GDI.DrawRectangle(graphics, EnterColor, new Point(Point.X, Point.Y + offect), new Size(Size.Width, Size.Height - offect));
            }
            // Redraws the separator and text over the freshly painted background.
            ReFresh(graphics);
        }

        /// <summary>
        /// 离开
        /// </summary>
        public override void MouseLeave(Graphics graphics)
        {
            int offect = (int)lineHeight;
            // Unlike enter and down, this fill starts offect above Point.Y and is offect taller.
            // With Point.Y 40, height 30 and offect 2, it covers 38 to 70, and ReFresh then
            // redraws the separator.
            Rectangle rect = new Rectangle(new Point(Point.X, Point.Y - offect), new Size(Size.Width, Size.Height + offect));
            Control_GDI.DrawRectangle(graphics, LeaveColor, new Point(rect.X, rect.Y), new Size(rect.Width, rect.Height));
            ReFresh(graphics);
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        public override void MouseDown(Graphics graphics)
        {
            // Same geometry as MouseEnter, using DownColor.
            int offect = (int)lineHeight;
            if (ItemRound > 0)
            {
                Control_GDI.DrawRoundedRectangle(graphics, new SolidBrush(DownColor), Point.X, Point.Y + offect, Size.Width, Size.Height - offect, ItemRound);
            }
            else
            {
                Control_GDI.DrawRectangle(graphics, DownColor, new Point(Point.X, Point.Y + offect), new Size(Size.Width, Size.Height - offect));
            }
            ReFresh(graphics);
        }

        //返回最高子项的高度
        protected override int MaxSubHeight(Graphics graphics)
        {
            // Returns the tallest cell measured in the regular font, truncated to int, or 0 when
            // Item is empty.
            int max = 0;
            for (int i = 0; i < Item.Length;i++)
            {
                int height= (int)Control_GDI.MeasureString(graphics, Item[i], new Font("微软雅黑", FontSize)).Height;
                if (height>max)
                {
                    max = height;
                }
            }
            return max;
        }

        //绘制子项
        public override void DrawItem(Graphics graphics, int[] width)
        {
            // Keeps the widths for later ReFresh calls.
            itemsWidth = width;
            Control_GDI.AutoLine(graphics, width, Item, new Font("微软雅黑", FontSize));
            // Measured after the AutoLine call, so the height reflects the Item contents as they
            // stand then.
            maxHeight = MaxSubHeight(graphics);
                // Only the height changes. A tallest cell of 17 with OffsetUp 5 and OffsetDown 5
                // gives a height of 27.
                Size = new Size(Size.Width, maxHeight + OffsetUp + OffsetDown);
                int x = Point.X;
                int y = Point.Y + OffsetUp;

                if (DrawSpileLine)
                {
                    using Pen pen = new Pen(LineColor, LinePiexl);
                    // This first draw uses LinePiexl for the pen width, while ReFresh uses
                    // lineHeight.
                    Control_GDI.DrawLine(pen, graphics, x, Point.Y, x + Size.Width, Point.Y);
                }
                using Font font = new Font("微软雅黑", FontSize);
                using Font bold = new Font("微软雅黑", FontSize, FontStyle.Bold);
                for (int i = 0; i < width.Length; i++)
                {
                    // Here alignment is measured with the regular font, while the highlight size
                    // below uses the bold font.
                    int left = Control_GDI.Horizontal_Align(h_Align, font, Item[i], graphics, itemsWidth[i]);
                    int top = Control_GDI.Vertical_Align(v_Align, font, Item[i], graphics, maxHeight);
                    int index = -1;
                    if (itemIndex != null)
                        index = itemIndex.IndexOf(i);
                    if (index != -1)
                    {
                        SizeF size = Control_GDI.MeasureString(graphics, Item[i], bold);
                        Control_GDI.DrawRoundedRectangle(graphics, _brush[index], x + left + TextOffSet.X, y + top  + TextOffSet.Y, size.Width, size.Height, 10);
                    }
                    if (index != -1)
                    {
                        using (SolidBrush brush = new SolidBrush(penColor[index]))
                            Control_GDI.DrawString(graphics, Item[i], bold, brush,
                            new Point(x + left + TextOffSet.X, y + top + TextOffSet.Y));
                    }
                    else
                    {
                        using (SolidBrush brush = new SolidBrush(FontColor))
                            Control_GDI.DrawString(graphics, Item[i], font, brush, new Point(x + left + TextOffSet.X, y + top + TextOffSet.Y));
                    }
                    // Moves to the next column's left edge.
                    x += itemsWidth[i];
                }

        }
    }
}
