/*
 * Animates the list on a WinForms Timer that ticks every 10 ms. Start enables the timer and sets
 * recover mode. Each tick lets every item advance through Animation and shifts the items below it
 * by the offsets already returned, so the stack stays packed. It then repaints the parent's
 * bitmap, updates the parent's scroll bar height, offset and thumb, and copies the bitmap to
 * Graphics at drawPoint. The timer stops once a tick's items return no movement in total, or when
 * the list is empty.
 */
using System;

using System.Collections.Generic;

using System.Drawing;

using System.Windows.Forms;


namespace 刷服器.MyControl


{


    class PlayerList_Animation


    {

        Timer animationTimer;

        

        List<Item_Parent> playerList;

        public Graphics Graphics { get; set; }

        Point drawPoint = new Point(0,0);

    

        public Point DrawPoint { get => drawPoint;set => drawPoint = value; }

        public List<Item_Parent> List_Item { get => playerList; set => playerList = value; }

        public List Parent { get; set; }

        public bool IsStart() {

           return animationTimer.Enabled;

        }

        /// <summary>
        /// Pixels per tick passed to each item as its AnimationStep, unless recover mode cuts it.
        /// </summary>
        int itemStep = 2;

        /// <summary>
        /// Set by Start; picks whether a tick may shorten the step or reverse the direction.
        /// </summary>
        bool recover = false;

        public PlayerList_Animation(Graphics graphics, List list) {

           

            animationTimer = new Timer();

            animationTimer.Tick += AnimationTimer_Tick;

            animationTimer.Interval = 10;

            Graphics = graphics;

            drawPoint = list.ListPoint;

            Parent = list;

        }

        private void AnimationTimer_Tick(object sender, EventArgs e)

        {
            // An empty list stops the timer at once, so the later reads of the first and last
            // items never run on an empty list.
            if (playerList.Count <= 0) {

                animationTimer.Enabled = false;

                return;
            }

            var bmp = Parent.BitMap;

          
            int itemH = 0;


            int addStep = 0;

            int step = itemStep;

            // The last item's bottom edge tells whether the list overshoots the bitmap's bottom.
            Item_Parent last = playerList[playerList.Count-1];

            bool isDown = true;

            // In recover mode the step is cut so the list lands exactly on an edge. Example: on a
            // 300 px bitmap with itemStep 2, the step stays 2 while the last item's bottom is past
            // 302, and a bottom at 301 gives a step of 1.
            if (recover)
            {   
                if (last.Point.Y + last.Size.Height > bmp.Height)
                {
                    if (!(last.Point.Y + last.Size.Height - itemStep > bmp.Height))
                    {

                        step = (last.Point.Y + last.Size.Height - bmp.Height);

                    }
                }
                else if (last.Size.Height + last.Point.Y == bmp.Height &&
                    Parent.ScrollBar.ListHeight > bmp.Height)
                {
                    var top = playerList[0];
                   
                    // The top item's Y is used to cut the step. Example: a top at -1 with itemStep
                    // 2 gives a step of 1, and a top at -5 keeps the step of 2.
                    if (!(top.Point.Y + itemStep < 0))
                    {
                        step = -top.Point.Y;
                    }
                    // The bottom is flush and the list is taller than the view, so items are
                    // walked from last to first and moved up.
                    isDown = false;

                    

                }

            }

            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);

                if (isDown)
                {
                    for (int i = 0; i < playerList.Count; i++)
                    {

                        Item_Parent item = playerList[i];

                        item.AnimationStep = step;
                        // Earlier items' returned movement is added before this item animates, so
                        // each item follows the one above it.
                        item.Point = new Point(item.Point.X, item.Point.Y + addStep);

                        addStep += item.Animation();

                        if (item.Point.Y + item.Size.Height > 0 || item.Point.Y < bmp.Height)
                        {
                            // The hovered index is drawn in its mouse-enter state so that hover
                            // survives the repaint.
                            if (i == Parent.EnterIndex)
                            {
                                item.MouseEnter(g);
                            }
                            else
                            {
                                item.ReFresh(g);
                            }

                        }




                        itemH += item.Size.Height;
                    }
                }
                else {

                    for (int i = playerList.Count-1; i >= 0; i-- )
                    {
                        Item_Parent item = playerList[i];
                        item.AnimationStep = step;
                        addStep += item.Animation();
                        // In reverse order the item's own movement is already in addStep, so it
                        // moves up by the running total.
                        item.Point = new Point(item.Point.X, item.Point.Y + -addStep);
                        if (item.Point.Y + item.Size.Height > 0 || item.Point.Y < bmp.Height)
                        {
                            if (i == Parent.EnterIndex)
                            {
                                item.MouseEnter(g);
                            }
                            else
                            {
                                item.ReFresh(g);
                            }

                        }




                        itemH += item.Size.Height;


                    }
                }
             

                Parent.ScrollBar.ListHeight = itemH;
                // ListY is the first item's Y, which is zero or negative once the list has
                // scrolled.
                Parent.ScrollBar.ListY = playerList[0].Point.Y;
                
                if (itemH > bmp.Height)
                {

                    Parent.ScrollBar.Visible = true;
                    // List pixels per thumb pixel. Example: list 500, bitmap 300, thumb 40 gives
                    // 200/260; ListY -100 gives a thumb Y of 130, and ListY -200 gives 260, the
                    // bottom of the track.
                    double f = (double)(itemH - bmp.Height) / (bmp.Height - Parent.ScrollBar.Size.Height);

                    f = Parent.ScrollBar.ListY / f;

                    Parent.ScrollBar.Point = new Point(Parent.ScrollBar.Point.X, -(int)f);
                    
                }
                else if(playerList[0].Point.Y ==0 && itemH < bmp.Height)
                {
                    Parent.ScrollBar.Visible = false;
                }

                Parent.ScrollBar.Scroll(g);

            }
                Graphics.DrawImage(bmp, new Rectangle(drawPoint, new Size(bmp.Width, bmp.Height)));

            // No item moved on this tick, so the animation has settled.
            if (addStep == 0)
            {

                animationTimer.Enabled = false;

            }




        }

        /// <summary>
        /// List_Item must be set before this, because the first tick reads its Count.
        /// </summary>
        public void Start(bool recover) {

            animationTimer.Enabled = true;
            this.recover = recover;
        }

    }



}
