/*
 * Draws a vertical thumb on the list's shared bitmap and turns mouse input into list scrolling.
 * The owner sends MouseDown, MouseMove, MouseUp and MouseWheel. A press on the thumb records the
 * grab offset, a move recolours on hover and drags while the button is held, and a release ends
 * the drag. ListHeight and ListY must be kept current by the owner, because thumb and list
 * positions are both derived from them. After each redraw the bitmap is copied to graphics at
 * parentPoint. A bar that isn't Visible ignores all input.
 */
using System;

using System.Collections.Generic;

using System.Drawing;





using System.Windows.Forms;


namespace 刷服器.MyControl


{
    class ScrollBar : Control_GDI


    {


       /// <summary>
       /// True between a press on the thumb and MouseUp, so moves drag instead of only hovering.
       /// </summary>
       bool scrollDown = false;


        /// <summary>
        /// Distance from the thumb's top to the pointer at press time, so the thumb doesn't jump
        /// under the pointer.
        /// </summary>
        int scrollDownY = 0;


        Color scrollColor = Color.FromArgb(215,214,220);



        List parentList;



        Graphics graphics;


        Bitmap bmp;




        /// <summary>
        /// Where the bitmap sits on graphics; mouse points are converted with it.
        /// </summary>
        Point parentPoint = new Point(0,0);




        public Bitmap Bitmap { set => bmp = value; }


        public int ListHeight { get ; set ; }

        public bool Visible { get; set ; }
        public int ListY { get; set; }

        public Point ParentPoint { get => parentPoint; set => parentPoint = value; }

        public ScrollBar(Graphics graphics,Bitmap bitmap,Point parentPoint,List list)


        {


            this.graphics = graphics;


            bmp=bitmap;



            this.parentPoint = parentPoint;

            parentList = list;

           


            Size = new Size(10,40);
            EnterColor = Color.FromArgb(143, 142, 146);
            LeaveColor = Color.FromArgb(215, 214, 220);

        }

        public void MouseWheel(int offset) {
            if (!Visible) return;
            // ListScroll returns a Graphics to draw the thumb on, or null when nothing was
            // scrolled.
            var g = parentList.ListScroll(offset);

            if (g == null) {



            }
            else
            {
                double f = (double)(ListHeight - bmp.Height) / (bmp.Height - Size.Height);

                f = ListY / f;

                Point = new Point(Point.X, -(int)f);

                Scroll(g);

                graphics.DrawImage(bmp, parentPoint.X, parentPoint.Y);
            }
          
                

                
           
                          
        }

        void CalibratePoint() {

            double f = (double)(ListHeight - bmp.Height) / (bmp.Height - Size.Height);

            f = ListY / f;

            Point = new Point(Point.X, -(int)f);
            Console.WriteLine(Point.Y);


        }



        public  void ScrollMoveEvent(Point mousePoint)


        {


            // Hit test uses the thumb's bitmap position plus parentPoint, because the mouse point
            // is in the outer surface's coordinates.
            if (OverLarp(mousePoint.X, mousePoint.Y, Point.X+parentPoint.X,Point.Y + parentPoint.Y, Size.Width, Size.Height))


            {


                // Repaints only when the colour changes, not on every move.
                if (scrollColor != EnterColor)


                {

                    using var g = Graphics.FromImage(bmp);
                    scrollColor = EnterColor;


                 


                    Scroll(g);

                    graphics.DrawImage(bmp,parentPoint.X,parentPoint.Y);


                }


            }


            else


            {


                // While dragging, the thumb keeps its hover colour even if the pointer leaves it.
                if (scrollColor != LeaveColor && scrollDown == false)


                {


                    using var g = Graphics.FromImage(bmp);

                  
                    scrollColor = LeaveColor;

                    Scroll(g);

                    graphics.DrawImage(bmp, parentPoint.X, parentPoint.Y);




                }


            }






            if (scrollDown)


            {


                ScrollMove(mousePoint);


            }





        }


        public void ScrollMove(Point mousePoint)


        {


            // Example: pointer at 200, parent Y 50 and grab 20 give a thumb top of 130, clamped to
            // 0 through the bitmap height minus the thumb height.
            int y = mousePoint.Y - parentPoint.Y - scrollDownY;


            if (y <= 0)


            {


                y = 0;


            }

            else if (y + Size.Height > bmp.Height)


            {


                y = bmp.Height - Size.Height;


            }





            // Example: list 500, bitmap 300, thumb 40 gives 200/260; y 260 gives 200, and with
            // ListY -100 the offset is 100, so the list scrolls by -100.
            double f = (double)(ListHeight - bmp.Height) / (bmp.Height - Size.Height);

            // The new thumb Y is turned into a list offset. Adding ListY gives how far the
            // list lags the thumb, and that amount is scrolled.
            f *= y;

            // Rounded, so that the bottom of the track gives the list's very end.
            int offset = (int)Math.Round(f+ListY);

         // Returns early when the thumb has not moved and the list already matches it.
         if (y == Point.Y && offset == 0) return;   

         Point = new Point(Point.X, y);

            var g = parentList.ListScroll(-offset);
            if (g == null) return;

            


            Scroll(g);



            graphics.DrawImage(bmp, parentPoint.X, parentPoint.Y);

        }


        public  void MouseDown(Point mousePoint)


        {
            if (!Visible) return;


            if (OverLarp(mousePoint.X, mousePoint.Y, Point.X + parentPoint.X, Point.Y + parentPoint.Y, Size.Width, Size.Height))


            {


                ScrollDown(mousePoint);


            }


        }


        public void MouseMove(Point mousePoint)

        {
            if (!Visible) return;

            ScrollMoveEvent(mousePoint);

        }

        public void MouseUp() {
            if (!Visible) return;
            ScrollUp();
        }







        void ScrollDown(Point mousePoint)


        {


            scrollDown=true;


            // Stored relative to the thumb's top in outer coordinates.
            scrollDownY = mousePoint.Y - (Point.Y + parentPoint.Y);


        }


        void ScrollUp()


        {


            scrollDown = false;


            scrollDownY = 0;


        }

        /// <summary>
        /// Clears the whole track column to white first, so the old thumb image doesn't remain,
        /// then draws a rounded thumb with radius 10.
        /// </summary>
        public void Scroll(Graphics graphics) {
            if (!Visible) return;
            using (SolidBrush white = new SolidBrush(Color.White))
                graphics.FillRectangle(white, Point.X, 0, Size.Width, bmp.Height);
            using (SolidBrush thumb = new SolidBrush(scrollColor))
                DrawRoundedRectangle(graphics, thumb, Point.X, Point.Y, Size.Width,Size.Height, 10);


        }

    }


}
