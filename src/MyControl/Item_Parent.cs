/*
 * Abstract base for the rows that List stacks into its bitmap. It holds per-row layout settings
 * (vertical padding, alignment, separator line width and color, an animation step) and declares
 * the drawing calls List makes for each row state. List places a row by setting Point and Size and
 * calls DrawItem to lay it out. As hover and selection change, it calls ReFresh, MouseEnter,
 * MouseDown or MouseLeave with a Graphics on its bitmap. The constructor defaults are 12 pixels of
 * padding above and below, a 1.5 pixel line that is drawn, and centred text.
 */
using System.Drawing;

namespace 刷服器.MyControl
{
    internal abstract class Item_Parent : Control_GDI
    {
        private int offsetUp;

        private int offsetDown;

        protected int[] itemsWidth;

        protected int maxHeight;

        protected float lineHeight;

        protected Control_GDI.HorizontalAlign h_Align;

        protected Control_GDI.VerticalAlign v_Align;

        private Color lineColor;

        private bool drawLine;

        private int step;

        public int OffsetUp
        {
            get
            {
                return this.offsetUp;
            }
            set
            {
                this.offsetUp = value;
            }
        }

        public int ItemRound
        {
            get;
            set;
        }

        public string[] Item
        {
            get;
            set;
        }

        public int AnimationStep
        {
            get
            {
                return this.step;
            }
            set
            {
                this.step = value;
            }
        }

        public int OffsetDown
        {
            get
            {
                return this.offsetDown;
            }
            set
            {
                this.offsetDown = value;
            }
        }

        /// <summary>
        /// Sets both paddings at once; the first argument is the top one.
        /// </summary>
        public void OffSetY(int offsetup, int offsetdown)
        {
            this.offsetDown = offsetdown;
            this.offsetUp = offsetup;
        }

        /// <summary>
        /// Write-only; the value is kept in the protected h_Align field for subclasses, and
        /// Vertical does the same with v_Align.
        /// </summary>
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

        public float LinePiexl
        {
            get
            {
                return this.lineHeight;
            }
            set
            {
                this.lineHeight = value;
            }
        }

        public Color LineColor
        {
            get
            {
                return this.lineColor;
            }
            set
            {
                this.lineColor = value;
            }
        }

        public bool DrawSpileLine
        {
            get
            {
                return this.drawLine;
            }
            set
            {
                this.drawLine = value;
            }
        }

        public abstract void ReFresh(Graphics graphics);

        public abstract void MouseEnter(Graphics graphics);

        public abstract void MouseLeave(Graphics graphics);

        public abstract void MouseDown(Graphics graphics);

        /// <summary>
        /// List sets Size to the list width with height 0 before this call and then reads
        /// Size.Height to place the next row, so an implementation has to set its own height here.
        /// </summary>
        public abstract void DrawItem(Graphics graphics, int[] width);

        /// <summary>
        /// The base version returns -1, and Animation below returns 0; subclasses may override
        /// either.
        /// </summary>
        protected virtual int MaxSubHeight(Graphics graphics)
        {
            return -1;
        }

        public virtual int Animation()
        {
            return 0;
        }

        protected Item_Parent()
        {
            this.offsetUp = 12;
            this.offsetDown = 12;
            this.maxHeight = 0;
            this.lineHeight = 1.5f;
            this.h_Align = Control_GDI.HorizontalAlign.center;
            this.v_Align = Control_GDI.VerticalAlign.center;
            this.lineColor = Color.FromArgb(232, 231, 242);
            this.drawLine = true;
            this.step = 0;
        }
    }
}
