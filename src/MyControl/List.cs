/*
 * Keeps a list of rows and paints them into an off-screen bitmap that is copied onto the host
 * Graphics beneath a title row. DrawItem rebuilds the rows, stacking them from Y 0 and sizing the
 * scroll bar. ListScroll shifts every row by an offset, clamped at both ends, and repaints the
 * visible ones. MouseMove, MouseDown and the two hover helpers keep mouseEnterIndex and
 * mouseDownIndex in step with the pointer, repaint only the rows whose state changes and copy the
 * bitmap to the host. DrawTitle has to run before the bitmap is placed, because it fixes
 * listPoint.Y.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace 刷服器.MyControl
{
    /// <summary>
    /// Draws a title row and a scrollable bitmap of rows under it. The title row is drawn straight
    /// onto the host Graphics. The rows live in a fixed 640x470 bitmap that is copied to listPoint.
    /// Row positions (Point) are relative to that bitmap, and indices used for hover and selection
    /// are positions in the row list, items.
    /// </summary>
    internal class List : Control_GDI
    {
        private string[] head;

        /// <summary>
        /// Column widths; their sum is the list width, and each row receives the array in DrawItem.
        /// </summary>
        private int[] headWidth;

        /// <summary>
        /// Gap in pixels between the bottom of the title row and the top of the bitmap.
        /// </summary>
        private int offSetY;

        private List<Item_Parent> items;

        /// <summary>
        /// Host position of the bitmap: X is copied from the constructor point, and Y is recomputed
        /// by every DrawTitle call.
        /// </summary>
        private Point listPoint;

        private Bitmap bmp;

        /// <summary>
        /// Index in items of the hovered row, or -1 when there is none.
        /// </summary>
        private int mouseEnterIndex;

        /// <summary>
        /// Index in items of the selected row, or -1; it wins over hover when a row is repainted.
        /// </summary>
        private int mouseDownIndex;

        /// <summary>
        /// When false, MouseMove skips hover tracking and ListScroll paints every visible row in
        /// its plain state.
        /// </summary>
        private bool itemEvent;

        private ScrollBar scrollBar;

        private Control_GDI.HorizontalAlign h_Align;

        private Control_GDI.VerticalAlign v_Align;

        public string[] Head
        {
            get
            {
                return this.head;
            }
            set
            {
                this.head = value;
            }
        }

        public int EnterIndex
        {
            get
            {
                return this.mouseEnterIndex;
            }
            set
            {
                this.mouseEnterIndex = value;
            }
        }

        /// <summary>
        /// Last pointer position from MouseMove; ListScroll uses it to find the hovered row after
        /// the rows move.
        /// </summary>
        public Point MousePoint
        {
            get;
            set;
        }

        /// <summary>
        /// When false, a click on a row only raises mouseDown with the hovered index and leaves the
        /// selection as it is.
        /// </summary>
        public bool CanSelect
        {
            get;
            set;
        }

        public int DownIndex
        {
            get
            {
                return this.mouseDownIndex;
            }
            set
            {
                this.mouseDownIndex = value;
            }
        }

        public ScrollBar ScrollBar
        {
            get
            {
                return this.scrollBar;
            }
            set
            {
                this.scrollBar = value;
            }
        }

        public bool ItemEvent
        {
            get
            {
                return this.itemEvent;
            }
            set
            {
                this.itemEvent = value;
            }
        }

        public int TitleOffSet
        {
            get
            {
                return this.offSetY;
            }
            set
            {
                this.offSetY = value;
            }
        }

        public Control_GDI.HorizontalAlign Horizontal
        {
            set
            {
                this.h_Align = value;
            }
        }

        public Control_GDI.VerticalAlign Vertical
        {
            set
            {
                this.v_Align = value;
            }
        }

        /// <summary>
        /// Moves the scroll bar to the given X and resets its Y to 0.
        /// </summary>
        public int SetScroll_X
        {
            set
            {
                this.scrollBar.Point = new Point(value, 0);
            }
        }

        /// <summary>
        /// The setter also hands the bitmap to the scroll bar so both work on the same image.
        /// </summary>
        public Bitmap BitMap
        {
            get
            {
                return this.bmp;
            }
            set
            {
                this.bmp = value;
                this.scrollBar.Bitmap = this.bmp;
            }
        }

        /// <summary>
        /// Raised from MouseDown with the clicked row's index and the mouse arguments.
        /// </summary>
        public event Control_GDI.MouseEvent mouseDown;

        public List(Point point, Graphics graphics, string[] head, int[] headWidth)
        {
            this.offSetY = 0;
            this.items = new List<Item_Parent>();
            this.listPoint = new Point(0, 0);
            this.bmp = new Bitmap(640, 470);
            this.mouseEnterIndex = -1;
            this.mouseDownIndex = -1;
            this.itemEvent = true;
            this.h_Align = Control_GDI.HorizontalAlign.center;
            this.v_Align = Control_GDI.VerticalAlign.center;
            base.FontColor = Color.FromArgb(126, 118, 188);
            base.FontSize = 13;
            base.Point = point;
            this.listPoint.X = point.X;
            this.head = head;
            this.headWidth = headWidth;
            base.Graphics = graphics;
            // Width is the sum of headWidth, e.g. 100, 200 and 340 give 640; the height stays as
            // it is until DrawTitle measures the title.
            base.Size = new Size(this.HeadWidth(), base.Size.Height);
            this.CanSelect = true;
            this.scrollBar = new ScrollBar(graphics, this.bmp, this.listPoint, this);
            // Places the scroll bar two of its own widths in from the bitmap's right edge; with a
            // 10-pixel-wide bar that is X 620.
            this.scrollBar.Point = new Point(this.bmp.Width - this.scrollBar.Size.Width * 2, 0);
        }

        /// <summary>
        /// Paints the title into a temporary bitmap and copies it to the host, then stores the
        /// title height as Size.Height and moves listPoint below it. With Point.Y 10, a title 20
        /// high and offSetY 5, the rows start at Y 35. The scroll bar gets the new listPoint.
        /// </summary>
        public void DrawTitle(Graphics graphics)
        {
            int left = 0;
            using Font font = new Font(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(94), (float)this.FontSize, FontStyle.Bold);
            Control_GDI.AutoLine(graphics, this.headWidth, this.head, font);
            // The title is as tall as its tallest measured header.
            int titleHeight = this.MaxHeight(graphics, this.head, font);
            using (Bitmap bitmap = new Bitmap(base.Size.Width, titleHeight))
            {
                using (Graphics titleGraphics = Graphics.FromImage(bitmap))
                {
                    titleGraphics.Clear(this.BackColor);
                    for (int i = 0; i < this.head.Length; i++)
                    {
                        // x and y place the text inside its column cell; left adds the widths of
                        // the columns before it, so with widths 100 and 200 the second header
                        // starts at 100 + x.
                        int x = Control_GDI.Horizontal_Align(this.h_Align, font, this.head[i], graphics, this.headWidth[i]);
                        int y = Control_GDI.Vertical_Align(this.v_Align, font, this.head[i], graphics, titleHeight);
                        using (Font titleFont = new Font(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(94), (float)this.FontSize, FontStyle.Bold))
                        using (SolidBrush brush = new SolidBrush(this.FontColor))
                            Control_GDI.DrawString(titleGraphics, this.head[i], titleFont, brush, new Point(left + x, y));
                        left += this.headWidth[i];
                    }
                    graphics.DrawImage(bitmap, base.Point.X, base.Point.Y);
                }
            }
            base.Size = new Size(base.Size.Width, titleHeight);
            this.listPoint.Y = base.Point.Y + titleHeight + this.offSetY;
            this.ScrollBar.ParentPoint = this.listPoint;
        }

        private int HeadWidth()
        {
            int width = 0;
            for (int i = 0; i < this.headWidth.Length; i++)
            {
                width += this.headWidth[i];
            }
            return width;
        }

        /// <summary>
        /// Returns 0 for an empty array; heights are truncated to int.
        /// </summary>
        private int MaxHeight(Graphics graphics, string[] head, Font font)
        {
            int max = 0;
            for (int i = 0; i < head.Length; i++)
            {
                int height = (int)Control_GDI.MeasureString(graphics, head[i], font).Height;
                if (height > max)
                {
                    max = height;
                }
            }
            return max;
        }

        /// <summary>
        /// Moves every row by offset (a positive value moves them down) and repaints the visible
        /// ones into bmp. Offsets are clamped so the first row never goes below Y 0 and the last
        /// row's bottom never rises above the bitmap's bottom. Returns null when there are no rows,
        /// offset is 0 or the rows already sit at that end. Otherwise it returns the Graphics on
        /// bmp, which it does not dispose, and the host is not redrawn here.
        /// </summary>
        public Graphics ListScroll(int offset)
        {
            if (this.items.Count == 0 || offset == 0)
            {
                return null;
            }
            if (offset > 0)
            {
                if (this.items[0].Point.Y >= 0)
                {
                    return null;
                }
                // Example: with the first row at -30, an offset of 50 would give 20, so offset
                // becomes 30 and the row lands at 0.
                if (this.items[0].Point.Y + offset > 0)
                {
                    offset = 0 - this.items[0].Point.Y;
                }
            }
            else
            {
                Item_Parent last = this.items[this.items.Count - 1];
                if (last.Point.Y + last.Size.Height <= this.bmp.Height)
                {
                    return null;
                }
                // Example: with the last row ending at 500, an offset of -50 would give 450, so
                // offset becomes 470 - 500 = -30 and the row ends at 470.
                if (last.Point.Y + last.Size.Height + offset <= this.bmp.Height)
                {
                    offset = this.bmp.Height - (last.Point.Y + last.Size.Height);
                }
            }
            Graphics graphics = Graphics.FromImage(this.bmp);
            graphics.Clear(this.BackColor);
            // The rows move under a pointer that stays still, so the hovered row is found anew.
            this.mouseEnterIndex = -1;
            // index counts every row, including off-screen ones, so it stays equal to the row's
            // index in items.
            int index = 0;
            foreach (Item_Parent item in this.items)
            {
                // The new position is stored in the row, so later scrolls and hit tests start from
                // it.
                item.Point = new Point(item.Point.X, item.Point.Y + offset);
                Point point = new Point(item.Point.X + this.listPoint.X, item.Point.Y + this.listPoint.Y);
                // A row is skipped when it starts below the bitmap or ends at or above its top.
                if (item.Point.Y > this.bmp.Height || item.Point.Y + item.Size.Height <= 0)
                {
                    index++;
                }
                else
                {
                    if (this.itemEvent)
                    {
                        // Hover is tested in host coordinates, so the row's bitmap position is
                        // shifted by listPoint. The selected row can be the hovered one too.
                        bool over = Control_GDI.OverLarp(this.MousePoint.X, this.MousePoint.Y, point.X, point.Y, item.Size.Width, item.Size.Height);
                        if (over)
                        {
                            this.mouseEnterIndex = index;
                        }
                        // The selected row keeps its pressed look even when hovered, and skips the
                        // plain repaint.
                        if (this.mouseDownIndex != -1 && this.mouseDownIndex == index)
                        {
                            item.MouseDown(graphics);
                            index++;
                            continue;
                        }
                        if (over)
                        {
                            item.MouseEnter(graphics);
                            index++;
                            continue;
                        }
                    }
                    index++;
                    item.ReFresh(graphics);
                }
            }
            // Tells the scroll bar where the first row now is.
            this.ScrollBar.ListY = this.items[0].Point.Y;
            return graphics;
        }

        public void MouseWheel(MouseEventArgs e, int offset)
        {
            // Wheel input counts only while the pointer is over the bitmap; the sign of Delta
            // picks the direction, and the scroll bar does the move.
            if (!Control_GDI.OverLarp(e.X, e.Y, this.listPoint.X, this.listPoint.Y, this.bmp.Width, this.bmp.Height))
            {
                return;
            }
            this.ScrollBar.MouseWheel((e.Delta > 0) ? offset : (-offset));
        }

        public void Draw(Graphics graphics)
        {
            this.DrawTitle(graphics);
            if (this.items.Count != 0)
            {
                graphics.DrawImage(this.bmp, this.listPoint);
            }
        }

        public void MouseMove(Point mousePoint)
        {
            this.MousePoint = mousePoint;
            // The scroll bar gets every move, even when row events are off.
            this.ScrollBar.MouseMove(mousePoint);
            if (!this.itemEvent || this.items.Count <= 0)
            {
                return;
            }
            // The hit area is the first row's width by the bitmap's height. When the pointer is
            // over that area but past the last row, MouseEnterSub finds nothing and the hover is
            // cleared.
            int width = this.items[0].Size.Width;
            if (Control_GDI.OverLarp(mousePoint.X, mousePoint.Y, this.listPoint.X, this.listPoint.Y, width, this.bmp.Height))
            {
                if (this.MouseEnterSub(mousePoint))
                {
                    return;
                }
                this.MouseLeaveSub(mousePoint);
            }
            else
            {
                this.MouseLeaveSub(mousePoint);
            }
        }

        public List<Item_Parent> ListItem
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }

        public Point ListPoint
        {
            get
            {
                return this.listPoint;
            }
            set
            {
                this.listPoint = value;
            }
        }

        public void MouseDown(MouseEventArgs e)
        {
            // The scroll bar gets every press; rows react only when one is hovered.
            this.ScrollBar.MouseDown(e.Location);
            if (this.mouseEnterIndex != -1)
            {
                if (!this.CanSelect)
                {
                    if (this.mouseDown != null)
                    {
                        this.mouseDown(this.EnterIndex, e);
                    }
                    return;
                }
                // Clicking the already selected row raises the event again without repainting.
                if (this.mouseDownIndex == this.mouseEnterIndex)
                {
                    if (this.mouseDown != null)
                    {
                        this.mouseDown(this.DownIndex, e);
                    }
                    return;
                }
                using (Graphics graphics = Graphics.FromImage(this.bmp))
                {
                    // The old selection gets MouseLeave so it loses its pressed look before the
                    // new row is drawn pressed.
                    if (this.mouseDownIndex != -1 && this.mouseEnterIndex != this.mouseDownIndex)
                    {
                        this.items[this.mouseDownIndex].MouseLeave(graphics);
                    }
                    this.mouseDownIndex = this.mouseEnterIndex;
                    // The handler runs before the bitmap is repainted and copied to the host.
                    if (this.mouseDown != null)
                    {
                        this.mouseDown(this.DownIndex, e);
                    }
                    if (this.mouseDownIndex != -1)
                    {
                        this.items[this.mouseEnterIndex].MouseDown(graphics);
                    }
                }
                base.Graphics.DrawImage(this.bmp, this.listPoint.X, this.listPoint.Y);
            }
        }

        public void MouseUp()
        {
            this.ScrollBar.MouseUp();
        }

        /// <summary>
        /// Looks for the hovered row among the visible ones. Once it is found no longer under the
        /// pointer, it is repainted plain unless it is selected, the bitmap is copied to the host
        /// and the hover index is cleared. If that row is off the bitmap or still under the
        /// pointer, the index is kept.
        /// </summary>
        private void MouseLeaveSub(Point mousePoint)
        {
            if (this.mouseEnterIndex == -1)
            {
                return;
            }
            int index = 0;
            foreach (Item_Parent item in this.items)
            {
                if (item.Point.Y > this.bmp.Height || item.Point.Y + item.Size.Height <= 0)
                {
                    index++;
                }
                else
                {
                    Point point = new Point(item.Point.X + this.listPoint.X, item.Point.Y + this.listPoint.Y);
                    if (!Control_GDI.OverLarp(mousePoint.X, mousePoint.Y, point.X, point.Y, item.Size.Width, item.Size.Height))
                    {
                        if (index != this.mouseEnterIndex)
                        {
                            index++;
                        }
                        else
                        {
                            using (Graphics graphics = Graphics.FromImage(this.bmp))
                            {
                                if (this.mouseEnterIndex != this.mouseDownIndex)
                                {
                                    this.items[this.mouseEnterIndex].MouseLeave(graphics);
                                }
                            }
                            base.Graphics.DrawImage(this.bmp, this.listPoint.X, this.listPoint.Y);
                            this.mouseEnterIndex = -1;
                            break;
                        }
                    }
                    else
                    {
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Repaints every visible row in its current state, with pressed taking priority over
        /// hovered and hovered over plain, then copies the bitmap to the host.
        /// </summary>
        public void RefreshSubItem()
        {
            int index = 0;
            using (Graphics graphics = Graphics.FromImage(this.bmp))
            {
                graphics.Clear(this.BackColor);
                foreach (Item_Parent item in this.items)
                {
                    if (item.Point.Y > this.bmp.Height || item.Point.Y + item.Size.Height <= 0)
                    {
                        index++;
                    }
                    else
                    {
                        if (this.mouseDownIndex == index)
                        {
                            this.items[this.mouseDownIndex].MouseDown(graphics);
                        }
                        else if (this.mouseEnterIndex == index)
                        {
                            this.items[this.mouseEnterIndex].MouseEnter(graphics);
                        }
                        else
                        {
                            item.ReFresh(graphics);
                        }
                        index++;
                    }
                }
            }
            base.Graphics.DrawImage(this.bmp, this.listPoint.X, this.listPoint.Y);
        }

        /// <summary>
        /// Finds the first visible row under the pointer and returns true; if it is already the
        /// hovered row, nothing is redrawn. Otherwise the old hovered row loses its hover look and
        /// the new one gains it, except that the selected row is left pressed in both steps.
        /// Returns false when no visible row is under the pointer.
        /// </summary>
        private bool MouseEnterSub(Point mousePoint)
        {
            int index = 0;
            foreach (Item_Parent item in this.items)
            {
                if (item.Point.Y > this.bmp.Height || item.Point.Y + item.Size.Height <= 0)
                {
                    index++;
                }
                else
                {
                    Point point = new Point(item.Point.X + this.listPoint.X, item.Point.Y + this.listPoint.Y);
                    if (Control_GDI.OverLarp(mousePoint.X, mousePoint.Y, point.X, point.Y, item.Size.Width, item.Size.Height))
                    {
                        if (index == this.mouseEnterIndex)
                        {
                            return true;
                        }
                        using (Graphics graphics = Graphics.FromImage(this.bmp))
                        {
                            if (this.mouseEnterIndex != -1 && this.mouseEnterIndex != this.mouseDownIndex)
                            {
                                this.items[this.mouseEnterIndex].MouseLeave(graphics);
                            }
                            if (index != this.mouseDownIndex)
                            {
                                item.MouseEnter(graphics);
                            }
                        }
                        base.Graphics.DrawImage(this.bmp, this.listPoint.X, this.listPoint.Y);
                        this.mouseEnterIndex = index;
                        return true;
                    }
                    index++;
                }
            }
            return false;
        }

        /// <summary>
        /// Passing the held list itself works because DrawItem empties items before reading
        /// _Item, so nothing is drawn and the indices reset.
        /// </summary>
        public void ClearList()
        {
            // With items empty, the total height is 0, so the scroll bar is hidden and both
            // indices end as -1.
            this.items.Clear();
            this.DrawItem(this.items);
        }

        /// <summary>
        /// Rebuilds the list from _Item. Rows are stacked from Y 0 at X 0, each given the list
        /// width and height 0, then laid out by its own DrawItem, whose resulting height places the
        /// next row. For heights 40, 40 and 60 the rows start at 0, 40 and 80; the total of 140 is
        /// not above 470, so the scroll bar is hidden. Hover and selection are reset, and the
        /// result replaces bmp.
        /// </summary>
        public void DrawItem(List<Item_Parent> _Item)
        {
            // Runs first so listPoint.Y is current before the new bitmap is copied to the host.
            this.DrawTitle(base.Graphics);
            using (Bitmap bitmap = new Bitmap(this.bmp.Width, this.bmp.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(this.BackColor);
                    this.items.Clear();
                    int totalHeight = 0;
                    this.DownIndex = (this.EnterIndex = -1);
                    for (int i = 0; i < _Item.Count; i++)
                    {
                        int y = 0;
                        if (this.items.Count != 0)
                        {
                            Item_Parent last = this.items[this.items.Count - 1];
                            y = last.Point.Y + last.Size.Height;
                        }
                        _Item[i].Point = new Point(0, y);
                        _Item[i].Size = new Size(base.Size.Width, 0);
                        _Item[i].DrawItem(graphics, this.headWidth);
                        totalHeight += _Item[i].Size.Height;
                        this.items.Add(_Item[i]);
                    }
                    // The scroll bar learns the total height and, when there are rows, that the
                    // first row is at 0.
                    this.ScrollBar.ListHeight = totalHeight;
                    if (_Item.Count > 0)
                    {
                        this.scrollBar.ListY = 0;
                    }
                    if (totalHeight > this.bmp.Height)
                    {
                        this.ScrollBar.Visible = true;
                    }
                    else
                    {
                        this.ScrollBar.Visible = false;
                    }
                    // The scroll bar is moved back to the top and given the new bitmap's Graphics.
                    this.ScrollBar.Point = new Point(this.scrollBar.Point.X, 0);
                    this.ScrollBar.Scroll(graphics);
                }
                // A clone is kept because the source bitmap is disposed at the end of the using
                // block. The BitMap setter also hands the clone to the scroll bar, and the bitmap
                // it replaces is released.
                this.bmp.Dispose();
                this.BitMap = (Bitmap)bitmap.Clone();
            }
            base.Graphics.DrawImage(this.bmp, this.listPoint.X, this.listPoint.Y);
        }
    }
}
