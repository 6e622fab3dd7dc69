using System.Drawing;
using System.Resources;

namespace 刷服器.Img_Resource
{
    /// <summary>
    /// The icons of the menu, buttons and cards, read from Icon.resx; the art is missing,
    /// so each one is a blank placeholder.
    /// </summary>
    internal class Icon
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("刷服器.Img_Resource.Icon", typeof(Icon).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap serverlist => (Bitmap)ResourceManager.GetObject(nameof(serverlist));

        internal static Bitmap setting => (Bitmap)ResourceManager.GetObject(nameof(setting));

        internal static Bitmap music => (Bitmap)ResourceManager.GetObject(nameof(music));

        internal static Bitmap _char => (Bitmap)ResourceManager.GetObject(nameof(_char));

        internal static Bitmap user => (Bitmap)ResourceManager.GetObject(nameof(user));

        internal static Bitmap min => (Bitmap)ResourceManager.GetObject(nameof(min));

        internal static Bitmap close => (Bitmap)ResourceManager.GetObject(nameof(close));

        internal static Bitmap logo => (Bitmap)ResourceManager.GetObject(nameof(logo));

        internal static Bitmap game => (Bitmap)ResourceManager.GetObject(nameof(game));

        internal static Bitmap refresh => (Bitmap)ResourceManager.GetObject(nameof(refresh));

        internal static Bitmap copyLink => (Bitmap)ResourceManager.GetObject(nameof(copyLink));

        internal static Bitmap search => (Bitmap)ResourceManager.GetObject(nameof(search));

        internal static Bitmap server => (Bitmap)ResourceManager.GetObject(nameof(server));

        internal static Bitmap player => (Bitmap)ResourceManager.GetObject(nameof(player));
    }
}
