/*
 * Builds the whole main window and checks what a user would see and get: the starting selection
 * and paint, the title-bar buttons, the side menu's messages, and the InfoBox's modal life. The
 * tests name private fields as strings and act at fixed window coordinates. Moving the header or
 * the menu items, or renaming those fields, breaks them.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using 刷服器.MyControl;
using 刷服器.Page;

namespace 刷服器.Tests
{
    /// <summary>The main window: its start, its chrome, the side menu and the InfoBox.</summary>
    public class MainTest
    {
        [Fact]
        public void Start_PaintsMenuChromeAndServerListPage()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                // The side menu starts on index 0, and the second page starts hidden.
                Assert.Equal(0, Ui.Get<NavMenu>(Ui.Get<MainPage>(main, "_mainPage"), "_navMenu").SelectIndex);
                Assert.False(Ui.Get<Page_2>(main, "_page2").Visible);
                using (var bitmap = new Bitmap(main.ClientSize.Width, main.ClientSize.Height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        // The background is painted before OnPaint, as the form does, so pixels
                        // that no page covers keep BackColor.
                        Ui.Call(main, "OnPaintBackground", new PaintEventArgs(g, main.ClientRectangle));
                        Ui.Call(main, "OnPaint", new PaintEventArgs(g, main.ClientRectangle));
                    }
                    // The menu's gradient, the white header, the white list card, and the grey
                    // window under the cards; Page_2's red panel stays away.
                    Assert.Equal(Color.FromArgb(255, 165, 194), bitmap.GetPixel(40, 0));
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(500, 30).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(700, 600).ToArgb());
                    // The point 1040, 670 lies in the bottom-right margin of the 1050 × 680 client
                    // area, outside every card.
                    Assert.Equal(main.BackColor.ToArgb(), bitmap.GetPixel(1040, 670).ToArgb());
                }
            });
        }

        [Fact]
        public void MinimiseAndCloseButtons()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                // The header's minimise button is at 965, 30 and its close button at 1015, 30.
                // Closing a form shown without ShowDialog disposes it.
                Ui.Click(main, 965, 30);
                Ui.Until(() => main.WindowState == FormWindowState.Minimized);
                // The window is restored so that the close click lands on a visible window.
                main.WindowState = FormWindowState.Normal;
                Ui.Click(main, 1015, 30);
                Ui.Until(() => main.IsDisposed);
            });
        }

        [Fact]
        public void SideMenu_ItemsOpenTheirMessages()
        {
            Ui.Run(() =>
            {
                Main main = Ui.NewMain();
                Ui.CloseBoxes();
                // Clicked in this order, the items at y 182, 302 and 122 give messages 1, 3 and 4.
                // The selection stays at 0, so these items only open messages.
                Ui.Click(main, 40, 182);
                Ui.Click(main, 40, 302);
                Ui.Click(main, 40, 122);
                Assert.Equal(new[] { "(text 1)", "(text 3)", "(text 4)" }, Ui.Boxes);
                Assert.Equal(0, Ui.Get<NavMenu>(Ui.Get<MainPage>(main, "_mainPage"), "_navMenu").SelectIndex);
            });
        }

        [Fact]
        public void InfoBox_ShowsModalAndClosesOnItsButton()
        {
            Ui.Run(() =>
            {
                // The text is long enough to wrap. The box height is the text height plus 100, so
                // a height over 130 means the text took more than 30 pixels.
                var box = new InfoBox("一条很长的消息，长到一行放不下，所以要折成好几行来显示");
                var timer = new Timer { Interval = 100 };
                // ShowDialog does not return until the box closes. The click therefore comes from
                // a timer tick inside the dialog's loop, and the tick stops the timer first so
                // that it fires once.
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    Assert.True(box.Modal);
                    // The point at height less 35 is the middle of the 30-pixel button, whose top
                    // sits 50 above the bottom.
                    Ui.Click(box, box.ClientSize.Width / 2, box.ClientSize.Height - 35);
                };
                timer.Start();
                box.ShowDialog();
                // ShowDialog has returned, so the button's release closed the box.
                Assert.False(box.Visible);
                Assert.True(box.ClientSize.Height > 130);
            });
        }
    }
}
