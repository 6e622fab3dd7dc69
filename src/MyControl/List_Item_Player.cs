/*
 * Draws one player row that can expand to show details and shrink back. The constructor starts an
 * avatar download built from Item[5] without waiting for it; when the download finishes, the
 * parent list refreshes if the row is already expanded. DrawItem sets a compact height and records
 * it as oraginHeight. SetValue then starts a shrink or grow phase, and each Animation call changes
 * Size.Height by up to AnimationStep and returns the signed change. SetText picks the layout from
 * that state, and the mouse handlers paint a background and then call ReFresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading.Tasks;
using System.Windows.Forms;
using 刷服器.NetWork;

namespace 刷服器.MyControl
{
    //玩家列表子项
    class List_Item_Player : Item_Parent
    {
        /// <summary>
        /// Passed to RoundImage and used to center the avatar vertically.
        /// </summary>
        int roundSize = 55;
        bool recover = false;
        /// <summary>
        /// recover means shrinking and change means growing. SetValue sets one of them only when
        /// both are false.
        /// </summary>
        bool change = false;
        List _parentList;
        Server_DataCrawler _DataCrawler = new Server_DataCrawler();
        /// <summary>
        /// Expanded height; SetText shows the detail layout only at this height or above.
        /// </summary>
        private int max = 65;
        /// <summary>
        /// Compact height; it stays 0 until DrawItem runs.
        /// </summary>
        private int oraginHeight = 0;
        private RoundImage roundImage;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="item">子项文字</param>
        /// <param name="parentList">所属列表</param>
        public List_Item_Player(string[] item,List parentList)
        {
            Item = item;
            this._parentList = parentList;
            // Reads the sixth field, so item needs at least six entries.
            string url = "http://www.minebbs.com/api/minecraft/user/name/" + item[5];
            EnterColor = Color.FromArgb(245, 247, 251);
            LeaveColor = Color.White;
            DownColor = Color.FromArgb(235, 239, 243);
            ItemRound = 20;
            // The task is not awaited, so the constructor returns before the download ends.
            LoadImage(url);
        }

        //下载用户图片
        private async Task LoadImage(string _url)
        {
            var info = await _DataCrawler.GetImgUrl(_url);
            // Replaces a leading "http:" with "https:" and keeps the rest of the string unchanged.
            if (info[0].StartsWith("http:"))
                info[0] = "https:" + info[0].Substring(5);
            roundImage = new RoundImage(info[0], Graphics, roundSize);
            await roundImage.GetUrlImage();
            //刷新
            //如果不做这一层判断会导致刚刚加载就有一个resize而出现来回扭动的问题
            if (!change && !recover && Size.Height >= max)
            {
                _parentList.RefreshSubItem();
            }
        }
        
        //刷新绘制
        public override void ReFresh(Graphics graphics)
        {
            //玩家ID
            if (DrawSpileLine)
            {
                using Pen pen = new Pen(LineColor, lineHeight);
                Control_GDI.DrawLine(pen, graphics, Point.X, Point.Y, Point.X + Size.Width, Point.Y);
            }
            SetText(graphics);
        }

        //设置是否恢复或者伸缩动画
        public bool SetValue()
        {
            //当控件长度大于等于某个值时且在伸张状态,触发恢复动画
            if (!change && !recover && Size.Height >= max)
            {
                // An expanded row at rest starts shrinking, and a compact row at rest starts
                // growing. During a phase nothing changes, and the return value tells whether
                // shrinking is active.
                recover = true;
            }
            //当子项大小为起始大小的时候,触发增大动画
            else if (!recover && !change && Size.Height <= oraginHeight)
            {
                change = true;
            }
            return recover;
        }

        //高度伸缩动画
        public override int Animation()
        {
            // Returns 0 when no phase is active.
            int step = 0;
            if (recover)
            {
                //恢复动画
                step=RecoverAnimation();
            }
            else if (change)
            {
                //增加动画
                step=ChangeAnimtaion();
            }
            return step;
        }

        //高度恢复动画
        private int RecoverAnimation()
        {
            int step = AnimationStep;
            // The last step is clamped to land exactly on oraginHeight. With height 65,
            // oraginHeight 30 and step 10, heights go 55, 45, 35, 30 and the calls return -10,
            // -10, -10, -5.
            if (Size.Height - AnimationStep <= oraginHeight)
            {
                step = Size.Height - oraginHeight;
                Size = new Size(Size.Width, oraginHeight);
                recover = false;
            }
            else
            {
                Size = new Size(Size.Width, Size.Height - AnimationStep);
            }
            // Negative, so the caller gets the height lost.
            return -step;
        }

        //高度增加动画
        private int ChangeAnimtaion()
        {
            // Guard for calls made outside a growing phase.
            if (!change) return 0;
            int step = AnimationStep;
            // The last step is clamped to max. From 30 with step 10, heights go 40, 50, 60, 65 and
            // the calls return 10, 10, 10, 5.
            if (Size.Height + AnimationStep >= max)
            {
                step = max - Size.Height;
                Size = new Size(Size.Width, max);
                change = false;
            }
            else
            {
                Size = new Size(Size.Width, Size.Height + AnimationStep);
            }
            return step;
        }

        //鼠标经过
        public override void MouseEnter(Graphics graphics)
        {
            // Offsets the background by the separator thickness, as in MouseDown.
            int offect = (int)lineHeight;
            if (ItemRound > 0)
            {
                Control_GDI.DrawRoundedRectangle(graphics, new SolidBrush(EnterColor), Point.X, Point.Y + offect, Size.Width, Size.Height - offect, ItemRound);
            }
            else
            {
                Control_GDI.DrawRectangle(graphics,EnterColor, new Point(Point.X, Point.Y + offect), new Size(Size.Width, Size.Height - offect));
            }
            ReFresh(graphics);
        }

        //鼠标按下
        public override void MouseDown(Graphics graphics)
        {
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


        //鼠标离开
        public override void MouseLeave(Graphics graphics)
        {
            int offect = (int)lineHeight;
            // Fills directly with LeaveColor, including the separator strip above the row, before
            // ReFresh redraws it.
            Rectangle rect = new Rectangle(new Point(Point.X, Point.Y - offect), new Size(Size.Width, Size.Height +offect));
            using (SolidBrush brush = new SolidBrush(LeaveColor))
                graphics.FillRectangle(brush, rect);
            ReFresh(graphics);
        }

        //处理文字长度限制
        private string ProcessString(string input,int length)
        {
            // "abcdefg" with length 5 gives "abcde...", so the result can exceed length by three
            // characters.
            if (input.Length > length)
            {
                return input.Substring(0, length) + "...";
            }
            return input;
        }

        //绘制子项
        public override void DrawItem(Graphics graphics, int[] width)
        {
            itemsWidth = width;
            maxHeight = 10;
            // The compact height is maxHeight 10 plus both offsets, and it is recorded so SetValue
            // and the animations have a floor.
            Size = new Size(Size.Width, maxHeight + OffsetUp + OffsetDown);
            oraginHeight = Size.Height;
            int x = Point.X;
            // The separator uses LinePiexl as its width.
            if (DrawSpileLine)
            {
                Pen pen = new Pen(LineColor, LinePiexl);
                Control_GDI.DrawLine(pen, graphics, x, Point.Y, x + Size.Width, Point.Y);
            }
            SetText(graphics);
        }

        //设置文字绘制
        private void SetText(Graphics graphics)
        {
            //字体起始横坐标
            int left = 0;
            //如果这个时候高度等于最大高度时，绘制玩家详细信息
            if (this.change == false && this.recover == false && this.Size.Height >= max)
            {
                //绘制头像
                if (roundImage != null)
                {
                    // Centers the avatar vertically within the row; x is fixed at 0.
                    int top1 = Size.Height / 2 - roundSize / 2 + Point.Y;
                    roundImage.Point = new Point(0, top1);
                    roundImage.Draw(graphics);
                }
                //绘制玩家名
                left = 0;
                // The name starts at x 60, leaving room for the avatar.
                string item0 = ProcessString(Item[0], 10);
                Control_GDI.DrawString(graphics, item0, new Font("微软雅黑", 10, FontStyle.Bold)
                , new SolidBrush(Color.FromArgb(127, 127, 130)), new Point(60, Point.Y + 5));
                //绘制玩家API
                string item1 = ProcessString("玩家:" + Item[1], 6);
                // Labels are added before truncation, so each limit counts the label's characters
                // too; "玩家:" is three characters, leaving three for Item[1].
                Control_GDI.DrawString(graphics
                    , item1, new Font("微软雅黑", 9)
                    , new SolidBrush(Color.FromArgb(127, 127, 130)), new Point(60, Point.Y + 25));

                string item2 = ProcessString("时长:" + Item[2], 11);
                int width2 = (int)Control_GDI.MeasureString(graphics, item2, new Font("微软雅黑", 9)).Width;
                // Right-aligns the field by subtracting its measured width from the row width.
                left = Size.Width - width2;
                Control_GDI.DrawString(graphics, item2, new Font("微软雅黑", 9)
                    , new SolidBrush(Color.FromArgb(127, 127, 130)), new Point(left, Point.Y + 25));

                string item3 = ProcessString("模式:" + Item[3], 14);
                Control_GDI.DrawString(graphics, item3, new Font("微软雅黑", 9)
                    , new SolidBrush(Color.FromArgb(127, 127, 130)), new Point(60, Point.Y + 45));

                string item4 = ProcessString("服务器:" + Item[4], 8);
                int width4 = (int)Control_GDI.MeasureString(graphics, item4, new Font("微软雅黑", 9)).Width;
                left = Size.Width - width4;
                Control_GDI.DrawString(graphics, item4, new Font("微软雅黑", 9)
                    , new SolidBrush(Color.FromArgb(127, 127, 130)), new Point(left, Point.Y + 45));
            }
            else if (!this.recover && !this.change && this.Size.Height <= oraginHeight)
            {
                // Compact layout, used only at rest at or below oraginHeight. While a phase runs,
                // neither branch draws text.
                int left2 = 0;

                //绘制玩家名
                string item0 = ProcessString(Item[0], 5);
                Control_GDI.DrawString(graphics, item0, new Font("微软雅黑", 10), new SolidBrush(Color.FromArgb(127, 127, 130)), new Point(left2, Point.Y + 5));

                //绘制玩家API
                string item1 = ProcessString(Item[1], 3);
                int width0_1 = (int)Control_GDI.MeasureString(graphics, item1, new Font("微软雅黑", 10)).Width;
                // Centers the second field horizontally using its measured width.
                left2 = Size.Width / 2 - width0_1 / 2;
                Control_GDI.DrawString(graphics, item1, new Font("微软雅黑", 10), new SolidBrush(Color.FromArgb(127, 127, 130)), new Point(left2, Point.Y + 5));

                //绘制持续时间
                string item2 = ProcessString(Item[2], 8);
                int width2_1 = (int)Control_GDI.MeasureString(graphics, item2, new Font("微软雅黑", 10)).Width;
                // Right-aligns the third field against the row's right edge.
                left2 = Size.Width - width2_1;
                Control_GDI.DrawString(graphics, item2, new Font("微软雅黑", 10), new SolidBrush(Color.FromArgb(127, 127, 130)), new Point(left2, Point.Y + 5));
            }
        }
    }
}
