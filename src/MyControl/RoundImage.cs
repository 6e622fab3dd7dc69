using System;


using System.Drawing;

using System.IO;

using System.Net.Http;


namespace 刷服器.MyControl


{
    /// <summary>
    /// A round avatar cut from Image, or from a picture downloaded from Url, with a ring border.
    /// The result is cached in Bitmap.
    /// </summary>
    class RoundImage : Control_GDI


    {
        public event Control_GDI.MouseEvent mouseDown;


        public event Control_GDI.MouseEvent mouseEnter;


        public event Control_GDI.MouseEvent mouseLeave;

        

        public Color AntiColor

        {

            get

            {

               

                return antiColor;

            }

            set

            {

                // Clearing Bitmap makes the next Draw rebuild the avatar, so the ring is redrawn
                // in the new colour.
                if (antiColor != value) { 

                    Bitmap?.Dispose();
                    Bitmap = null;

                   }

                antiColor = value;

            }

        }


        Color antiColor = Color.White;


        public Image Image { get; set; }


        public int Size { get ; set ; }


        public string Url { get ; set ; }





        public RoundImage(Image img,Graphics graphics,int size,Point point)


        {

           

            Size = size;


            Point = point;


            Image = img;


            // This overrides the size argument, so every avatar is built at 80 px.
            this.Size = 80;

           

        }

        public RoundImage(string _url, Graphics graphics, int size, Point point)

        {

           

            Size = size;


            Point = point;

            Url = _url;


            this.Size = 80;

        }


        public RoundImage(Image img,Graphics graphics,int size)






        {

          

            Size = size;


            Image = img;


            size = 80;

        }


        public RoundImage(string _url, Graphics graphics, int size)





        {


          

            Size = size;


            size = 80;

            Url = _url;

        }








        public Bitmap Bitmap { get; set; }



        // One client serves every avatar, so connections are reused rather than left open.
        static readonly HttpClient client = new HttpClient();







        public void Draw(Graphics graphics)


        {


            // Once Bitmap exists it is reused. Otherwise it is built from Url first, or from Image
            // if there is no Url.
            if (Bitmap != null)


            {

                Refresh(graphics);


            }


            else if (!string.IsNullOrEmpty(Url))


            {

                // The call is not awaited, so nothing is drawn on this call. A later Draw paints
                // the avatar after the download has set Bitmap.
                GetUrlImage();

            }


            else 


            {


                ClipImage();






                graphics.DrawImage(Bitmap, Point);


            }





        }

        void ClipImage() {
            // A new Bitmap is made on every call, and the one it replaces is released. The image is
            // clipped to the inscribed circle before the ring is drawn.
            Bitmap?.Dispose();
            Bitmap = new Bitmap(Size, Size);


            //裁剪圆形头像


            using (Graphics dg = Graphics.FromImage(Bitmap))


            {


                using System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();


                  gp.AddEllipse(new Rectangle(0, 0, Size, Size));








                dg.SetClip(gp);


                dg.DrawImage(Image, 0,0,Size , Size );


                       // The clip is lifted first so the 2 px ring is not cut off by the circle
                       // path.
                       dg.ResetClip();






                       dg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


                       dg.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;


                       dg.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;


                       dg.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;






                       //画圆框


                // The 2 px pen is centred on the path, so the ring is inset to stay inside the bitmap.
                using (Pen ring = new Pen(antiColor, 2))
                    dg.DrawEllipse(ring, new Rectangle(1, 1, Size - 2, Size - 2));







            }



        }


       public async System.Threading.Tasks.Task GetUrlImage() {
            byte[] imgBytes= await  client.GetByteArrayAsync(Url);

          

            // A bitmap needs its stream for its whole life, so the one read from the stream is
            // copied before the stream is disposed. It is then redrawn into Bitmap by ClipImage.
            using (MemoryStream mimage = new MemoryStream(imgBytes)) {
                using (Bitmap loaded = new Bitmap(mimage))
                    Image = new Bitmap(loaded);
            }
            ClipImage();



            

        }

        void Refresh(Graphics graphics)


        {


            graphics.DrawImage(Bitmap, Point);

        }




        public void MouseDown(Point mousePoint)

        {

            // A hit is tested against the circle with radius Size/2, not the square, so clicks in
            // the corners are ignored.
            if (RoundOverLarp(Size / 2, Point.X + Size / 2, Point.Y + Size / 2, mousePoint.X, mousePoint.Y))
            {
                mouseDown?.Invoke(null, null);
            }

        }


        void MouseEnter() { 
            
            mouseEnter?.Invoke(null, null);
        }

        void MouseLeave()
        {

            mouseLeave?.Invoke(null, null);
        }


    }


}
