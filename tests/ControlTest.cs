/*
 * Tests each painted control on its own, feeding it pointer events directly and checking its
 * state, its raised indexes and the positions of its rows. NewList builds a one-column list of
 * numbered rows, and Move rests the pointer in the middle of a row in window coordinates. The
 * ContextMenu test names the menu's handlers and item list as strings and calls them in the order
 * a real move, press and release would come. The last two tests measure text on a small bitmap's
 * Graphics and need no window.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using 刷服器.MyControl;

namespace 刷服器.Tests
{
    /// <summary>The painted controls: List, ContextMenu, NavMenu and the Control_GDI helpers.</summary>
    public class ControlTest
    {
        static List NewList(Form form, int rows)
        {
            // The list has one 200-pixel column under a single heading and draws through the
            // form's Graphics.
            var list = new List(new Point(0, 0), form.CreateGraphics(), new[] { "服务器" }, new[] { 200 });
            // Each row holds one cell reading 第i行. The rows are cast to Item_Parent because
            // DrawItem takes a list of that base type.
            list.DrawItem(Enumerable.Range(0, rows).Select(i => (Item_Parent)new List_Item1(new[] { "第" + i + "行" })).ToList());
            return list;
        }

        static void Move(List list, int index)
        {
            Item_Parent item = list.ListItem[index];
            // Row positions are relative to the list, so the list's origin is added. The x of 20
            // and the half-height y keep the pointer inside the row wherever the row has scrolled
            // to.
            list.MouseMove(new Point(list.ListPoint.X + 20, list.ListPoint.Y + item.Point.Y + item.Size.Height / 2));
        }

        [Fact]
        public void ListScroll_StopsAtTheFirstRowsTopAndTheLastRowsBottom()
        {
            Ui.Run(() =>
            {
                List list = NewList(new Form(), 30);
                // A positive amount moves the rows toward their top end. At the top it changes
                // nothing and returns null, with nothing to dispose.
                Assert.Null(list.ListScroll(50));
                // A huge negative amount is clamped. The last row comes to rest with its bottom on
                // the bitmap's bottom edge, and the returned object is disposed at once.
                list.ListScroll(-100000).Dispose();
                Item_Parent last = list.ListItem.Last();
                Assert.Equal(list.BitMap.Height, last.Point.Y + last.Size.Height);
                // At the bottom, a further push the same way also returns null.
                Assert.Null(list.ListScroll(-50));
                list.ListScroll(100000).Dispose();
                // The opposite huge push stops with the first row back at y 0.
                Assert.Equal(0, list.ListItem[0].Point.Y);
            });
        }

        [Fact]
        public void ListClick_SelectsTheRowOrOnlyReportsIt()
        {
            Ui.Run(() =>
            {
                List list = NewList(new Form(), 30);
                var raised = new List<object>();
                list.mouseDown += (obj, e) => raised.Add(obj);
                // The press's own coordinates are zero, so the row it hits is set by the preceding
                // Move.
                var press = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                Move(list, 3);
                list.MouseDown(press);
                // A second press on the row that is already selected keeps DownIndex at 3 and
                // still raises the event. That gives the two leading 3s expected at the end.
                list.MouseDown(press);
                Assert.Equal(3, list.DownIndex);
                // A wheel turn that brings the selected row under the still pointer hovers that row.
                Move(list, 2);
                // Scrolling by row 2's height moves row 3 up into row 2's place under the unmoved
                // pointer. The press then hits row 3 again, giving the third 3.
                list.ListScroll(-list.ListItem[2].Size.Height).Dispose();
                list.MouseDown(press);
                Assert.Equal(3, list.DownIndex);
                // With CanSelect off, a press on row 1 still raises 1 but leaves DownIndex at 3.
                list.CanSelect = false;
                Move(list, 1);
                list.MouseDown(press);
                Assert.Equal(3, list.DownIndex);
                Assert.Equal(new object[] { 3, 3, 3, 1 }, raised);
            });
        }

        [Fact]
        public void ContextMenu_StaysInTheWorkingAreaAndTakesOnlyAPressAndReleaseOnOneEntry()
        {
            Ui.Run(() =>
            {
                // Here mouseDown carries one object, the chosen entry's index, so the list's Add
                // method can take it directly.
                var menu = new ContextMenu(new[] { "甲", "乙", "丙" });
                var chosen = new List<object>();
                menu.mouseDown += chosen.Add;
                Rectangle area = Screen.GetWorkingArea(menu);
                // A point 10 pixels inside the bottom-right corner would push the menu past the
                // working area. The menu is moved back until its right and bottom edges meet the
                // area's edges.
                menu.SetLocation = new Point(area.Right - 10, area.Bottom - 10);
                Assert.Equal(new Point(area.Right - menu.Width, area.Bottom - menu.Height), menu.Location);
                // A point above and to the left of the area is clamped to the area's top-left
                // corner.
                menu.SetLocation = new Point(area.Left - 50, area.Top - 50);
                Assert.Equal(area.Location, menu.Location);

                menu.Show();
                // The pointer rests on the menu's corner, and may move there before the first paint.
                Ui.Call(menu, "MainPanel_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
                // The entries' positions are read only after this paint call.
                Ui.Call(menu, "ContextMenu_Paint", null, null);
                var items = Ui.Get<List<List_Item1>>(menu, "_Items");
                // A point 5 pixels below an entry's top, at x 20, lies inside that entry.
                MouseEventArgs At(int index) => new MouseEventArgs(MouseButtons.Left, 1, 20, items[index].Point.Y + 5, 0);
                Ui.Call(menu, "MainPanel_MouseMove", null, At(0));
                // The press is on entry 0 and the release on entry 1. A press and release on
                // different entries choose nothing.
                Ui.Call(menu, "MainPanel_MouseDown", null, At(0));
                Ui.Call(menu, "MainPanel_MouseMove", null, At(1));
                Ui.Call(menu, "MainPanel_MouseUp", null, At(1));
                Assert.Empty(chosen);
                // A press and a release both on entry 1 choose it: the handler gets 1 and the menu
                // hides.
                Ui.Call(menu, "MainPanel_MouseDown", null, At(1));
                Ui.Call(menu, "MainPanel_MouseUp", null, At(1));
                Assert.Equal(new object[] { 1 }, chosen);
                Assert.False(menu.Visible);
            });
        }

        [Fact]
        public void NavMenu_ClickSelectsAnItemOnceAndRaisesItsIndex()
        {
            Ui.Run(() =>
            {
                // The menu sits at y 100 and is 80 wide and 285 tall, with five 1-pixel icons and
                // a 15-pixel offset.
                var menu = new NavMenu(new Point(0, 100), new Size(80, 285), new Form());
                menu.SetIcon = Enumerable.Range(0, 5).Select(i => (Image)new Bitmap(1, 1)).ToArray();
                menu.OffSetY = 15;
                var raised = new List<object>();
                menu.mouseDown += (obj, e) => raised.Add(obj);
                // An x of 40 is the middle of the 80-pixel menu, and y 222 falls on the item with
                // index 2.
                var press = new MouseEventArgs(MouseButtons.Left, 1, 40, 222, 0);
                menu.MouseMove(press.Location);
                menu.MouseDown(press);
                // A second press on the selected item raises nothing more, so only one 2 is
                // recorded.
                menu.MouseDown(press);
                Assert.Equal(2, menu.SelectIndex);
                Assert.Equal(new object[] { 2 }, raised);
            });
        }

        [Fact]
        public void AutoLine_WrapsATitleWiderThanItsColumn()
        {
            using (var bitmap = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                var font = new Font("微软雅黑", 12F);
                string title = "一个比它的列宽得多的标题";
                // There are two columns: 60 pixels is far narrower than the title, and 500 is
                // wider than it.
                string[] lines = Control_GDI.AutoLine(g, new[] { 60, 500 }, new[] { title, title }, font);
                // Wrapping only inserts newlines, so removing them gives back the title, split
                // into more than two lines.
                Assert.Equal(title, lines[0].Replace("\n", ""));
                Assert.True(lines[0].Split('\n').Length > 2);
                // Each line, measured with the same Graphics and font, is between 1 and 60 pixels
                // wide.
                Assert.All(lines[0].Split('\n'), line => Assert.InRange(g.MeasureString(line, font).Width, 1, 60));
                // In the wide column the title is left untouched.
                Assert.Equal(title, lines[1]);
            }
        }

        [Fact]
        public void AlignHelpers_PlaceTextInItsBox()
        {
            using (var bitmap = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                var font = new Font("微软雅黑", 12F);
                SizeF size = g.MeasureString("延迟", font);
                // In a 100-pixel box, left gives 0, centre gives half the box less half the text
                // width, and right gives the box less the whole width. Each result is truncated to
                // an int.
                Assert.Equal(0, Control_GDI.Horizontal_Align(Control_GDI.HorizontalAlign.left, font, "延迟", g, 100));
                Assert.Equal(50 - (int)(size.Width / 2), Control_GDI.Horizontal_Align(Control_GDI.HorizontalAlign.center, font, "延迟", g, 100));
                Assert.Equal(100 - (int)size.Width, Control_GDI.Horizontal_Align(Control_GDI.HorizontalAlign.right, font, "延迟", g, 100));
                // Vertical alignment in a 60-pixel box follows the same rule, using the text
                // height.
                Assert.Equal(0, Control_GDI.Vertical_Align(Control_GDI.VerticalAlign.top, font, "延迟", g, 60));
                Assert.Equal(30 - (int)(size.Height / 2), Control_GDI.Vertical_Align(Control_GDI.VerticalAlign.center, font, "延迟", g, 60));
                Assert.Equal(60 - (int)size.Height, Control_GDI.Vertical_Align(Control_GDI.VerticalAlign.bottom, font, "延迟", g, 60));
            }
        }
    }
}
