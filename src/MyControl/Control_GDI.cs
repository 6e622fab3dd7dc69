/*
 * Holds drawing and hit-testing helpers for GDI+ custom painting, plus per-instance style state
 * (colours, font size, text offset, position, size, target Graphics) whose colour defaults come
 * from the constructor. Each drawing helper sets antialiasing and high-quality interpolation,
 * pixel offset and compositing on the caller's Graphics before drawing, and those settings stay on
 * that Graphics afterwards. The text helpers all measure with Graphics.MeasureString: AutoLine
 * inserts line breaks so text fits a width, and Horizontal_Align and Vertical_Align turn a
 * measured size into a pixel offset inside a box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace 刷服器.MyControl
{
	internal class Control_GDI
	{
		/// <summary>
		/// Horizontal_Align returns 0 for left, so left means no offset from the box's edge.
		/// </summary>
		public enum HorizontalAlign
		{
			left,
			right,
			center
		}

		public enum VerticalAlign
		{
			top,
			center,
			bottom
		}

		public delegate void MouseEvent(object obj, MouseEventArgs e);

		public Color EnterColor
		{
			get
			{
			    return this.enterColor;
			}
			set
			{
			    this.enterColor = value;
			}
		}

		public int FontSize { get; set; }

		public Color LeaveColor
		{
			get
			{
			    return this.leaveColor;
			}
			set
			{
			    this.leaveColor = value;
			}
		}

		public Point TextOffSet { get; set; }

		public Color DownColor
		{
			get
			{
			    return this.downColor;
			}
			set
			{
			    this.downColor = value;
			}
		}

		public Color FontColor
		{
			get
			{
			    return this._fontColor;
			}
			set
			{
			    this._fontColor = value;
			}
		}

		public Point Point { get; set; }

		public Size Size { get; set; }

		public Graphics Graphics { get; set; }

		public bool Enter { get; set; }

		public Color BackColor
		{
			get
			{
			    return this._backColor;
			}
			set
			{
			    this._backColor = value;
			}
		}

		public Control ParentControl { get; set; }

		/// <summary>
		/// Tests whether point (x1,y1) lies in the rectangle whose corner is (x2,y2), edges
		/// included: with x2 = 0 and width = 10, x1 = 10 still counts as inside.
		/// </summary>
		public static bool OverLarp(int x1, int y1, int x2, int y2, int width, int height)
		{
			return x1 >= x2 && x1 <= x2 + width && y1 >= y2 && y1 <= y2 + height;
		}

		/// <summary>
		/// True when the two points are at most r apart, the boundary included: r = 5, (3,4)
		/// against (0,0) gives 9 + 16 = 25 &lt;= 25.
		/// </summary>
		public static bool RoundOverLarp(int r, int x1, int y1, int x2, int y2)
		{
			return Math.Pow(x1 - x2, 2.0) + Math.Pow(y1 - y2, 2.0) <= Math.Pow(r, 2.0);
		}

		public static void DrawImage(Graphics g, Image image, Point point, Size size)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.DrawImage(image, point.X, point.Y, size.Width, size.Height);
		}

		public static void DrawString(Graphics graphics, string content, Font font, Brush brush, Point point)
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
			graphics.CompositingQuality = CompositingQuality.HighQuality;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			graphics.DrawString(content, font, brush, point);
			graphics.DrawString(content, font, brush, point);
		}

		public static SizeF MeasureString(Graphics graphics, string content, Font font)
		{
			return graphics.MeasureString(content, font);
		}

		/// <summary>
		/// radius is passed as the arc's bounding-box width and height, so each corner curve spans
		/// radius pixels, not twice that: with width 100 and radius 20 the top-right arc's box runs
		/// from x+80 to x+100.
		/// </summary>
		public static void DrawRoundedRectangle(Graphics g, Brush brush, float x, float y, float width, float height, float radius)
		{
			using GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.StartFigure();
			// Arcs are added clockwise from the top-right corner; AddArc joins each one to the
			// previous with a straight edge.
			graphicsPath.AddArc(x + width - radius, y, radius, radius, 270f, 90f);
			graphicsPath.AddArc(x + width - radius, y + height - radius, radius, radius, 0f, 90f);
			graphicsPath.AddArc(x, y + height - radius, radius, radius, 90f, 90f);
			graphicsPath.AddArc(x, y, radius, radius, 180f, 90f);
			// Closing the figure adds the last straight edge, from the top-left arc back to the
			// top-right one.
			graphicsPath.CloseFigure();
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.FillPath(brush, graphicsPath);
		}

		public static void DrawRoundedRectangle(Graphics g, Pen pen, float x, float y, float width, float height, float radius)
		{
			using GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.StartFigure();
			graphicsPath.AddArc(x + width - radius, y, radius, radius, 270f, 90f);
			graphicsPath.AddArc(x + width - radius, y + height - radius, radius, radius, 0f, 90f);
			graphicsPath.AddArc(x, y + height - radius, radius, radius, 90f, 90f);
			graphicsPath.AddArc(x, y, radius, radius, 180f, 90f);
			graphicsPath.CloseFigure();
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.DrawPath(pen, graphicsPath);
		}

		public void DrawEllipse(Graphics graphics, Color color, Size size, Point point)
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
			graphics.CompositingQuality = CompositingQuality.HighQuality;
			graphics.FillEllipse(new SolidBrush(color), new Rectangle(point, size));
		}

		/// <summary>
		/// The gradient runs top to bottom, c1 at the top edge and c2 at the bottom.
		/// </summary>
		public static void DrawGradientRectangle(Graphics g, Point point, Size size, Color c1, Color c2)
		{
			Rectangle rect = new Rectangle(point.X, point.Y, size.Width, size.Height);
			LinearGradientMode mode = LinearGradientMode.Vertical;
			using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect, c1, c2, mode))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;
				g.CompositingQuality = CompositingQuality.HighQuality;
				g.FillRectangle(linearGradientBrush, rect);
			}
		}

		public static void DrawRectangle(Graphics g, Color color, Point point, Size size)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			g.CompositingQuality = CompositingQuality.HighQuality;
			using (SolidBrush brush = new SolidBrush(color))
				g.FillRectangle(brush, point.X, point.Y, size.Width, size.Height);
		}

		public static void DrawLine(Pen pen, Graphics graphics, int x1, int y1, int x2, int y2)
		{
			// The round caps are set on the caller's pen and stay on it for later drawing.
			pen.StartCap = LineCap.Round;
			pen.EndCap = LineCap.Round;
			graphics.DrawLine(pen, x1, y1, x2, y2);
		}

		/// <summary>
		/// width is read in step with contents, so it needs at least contents.Length entries; the
		/// array is rewritten in place and the same array is returned.
		/// </summary>
		public static string[] AutoLine(Graphics graphics, int[] width, string[] contents, Font font)
		{
			for (int i = 0; i < contents.Length; i++)
			{
				int contentWidth = (int)graphics.MeasureString(contents[i], font).Width;
				// Strings that already fit are left untouched.
				if (contentWidth > width[i])
				{
					string line = string.Empty;
					string fitted = string.Empty;
					List<string> lines = new List<string>();
					for (int j = 0; j < contents[i].Length; j++)
					{
						// line is the line being built, with the new character; fitted is the same
						// line without it.
						line += contents[i][j].ToString();
						int lineWidth = (int)graphics.MeasureString(line, font).Width;
						// Example with width 30 and each character 12 wide: "abcd" fits "ab" (24),
						// "abc" (36) overflows, so "ab" is emitted, j steps back, and "c" then
						// "cd" build the last line, giving "ab\ncd".
						if (lineWidth > width[i])
						{
							// A single character wider than the limit cannot be split, so it is
							// kept as its own line rather than stepping back forever.
							if (line.Length > 1)
							{
								j--;
								line = fitted;
							}
							lines.Add(line);
							line = "";
							fitted = "";
						}
						else
						{
							fitted += contents[i][j].ToString();
						}
					}
					lines.Add(line);
					contents[i] = string.Join("\n", lines);
				}
			}
			return contents;
		}

		/// <summary>
		/// Returns an x offset within width: with width 100 and text 40 wide, center gives 100/2 -
		/// 20 = 30 and right gives 60; text wider than the box gives a negative offset.
		/// </summary>
		public static int Horizontal_Align(Control_GDI.HorizontalAlign h_align, Font font, string content, Graphics graphics, int width)
		{
			int result = 0;
			switch (h_align)
			{
			case Control_GDI.HorizontalAlign.right:
				result = width - (int)graphics.MeasureString(content, font).Width;
				break;
			case Control_GDI.HorizontalAlign.center:
				result = (int)(graphics.MeasureString(content, font).Width / 2f);
				result = width / 2 - result;
				break;
			}
			return result;
		}

		/// <summary>
		/// Same scheme on height: top gives 0, and with maxHeight 50 and text 20 high, center gives
		/// 25 - 10 = 15 and bottom gives 30.
		/// </summary>
		public static int Vertical_Align(Control_GDI.VerticalAlign v_align, Font font, string content, Graphics graphics, int maxHeight)
		{
			int result = 0;
			switch (v_align)
			{
			case Control_GDI.VerticalAlign.bottom:
				result = maxHeight - (int)graphics.MeasureString(content, font).Height;
				break;
			case Control_GDI.VerticalAlign.center:
				result = (int)(graphics.MeasureString(content, font).Height / 2f);
				result = maxHeight / 2 - result;
				break;
			}
			return result;
		}

		/// <summary>
		/// Back and font colours start white; the leave and enter colours share one translucent
		/// (alpha 220) colour, while the down colour is the same RGB fully opaque.
		/// </summary>
		public Control_GDI()
		{
			this._backColor = Color.White;
			this._fontColor = Color.White;
			this.leaveColor = Color.FromArgb(220, 188, 111, 229);
			this.enterColor = Color.FromArgb(220, 188, 111, 229);
			this.downColor = Color.FromArgb(188, 111, 229);
		}

		private Color _backColor;

		private Color _fontColor;

		private Color leaveColor;

		private Color enterColor;

		private Color downColor;
	}
}
