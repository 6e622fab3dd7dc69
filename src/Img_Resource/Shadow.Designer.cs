using System.Drawing;
using System.Resources;

namespace 刷服器.Img_Resource
{
    /// <summary>
    /// The shadow images drawn around the header and the cards, read from Shadow.resx; the art is missing,
    /// so each one is a blank placeholder.
    /// </summary>
    internal class Shadow
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("刷服器.Img_Resource.Shadow", typeof(Shadow).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap mainpage__bottom => (Bitmap)ResourceManager.GetObject(nameof(mainpage__bottom));

        internal static Bitmap mainpage__left => (Bitmap)ResourceManager.GetObject(nameof(mainpage__left));

        internal static Bitmap page1_Shadow => (Bitmap)ResourceManager.GetObject(nameof(page1_Shadow));

        internal static Bitmap page1_Shadow_1 => (Bitmap)ResourceManager.GetObject(nameof(page1_Shadow_1));

        internal static Bitmap page1_Shadow_2 => (Bitmap)ResourceManager.GetObject(nameof(page1_Shadow_2));

        internal static Bitmap page1_Shadow_3 => (Bitmap)ResourceManager.GetObject(nameof(page1_Shadow_3));

        internal static Bitmap page1_Shadow_4 => (Bitmap)ResourceManager.GetObject(nameof(page1_Shadow_4));
    }
}
