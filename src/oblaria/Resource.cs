using System.Collections.Generic;
using System.Drawing;

namespace oblaria
{
    /// <summary>
    /// The program's pictures. The art is not part of these sources: the icons are blank
    /// placeholders, and the marks of an unregistered copy are plain opaque pictures of one flat
    /// colour each, so that they still show where they are drawn.
    /// </summary>
    public static class Resource
    {
        private static Dictionary<string, Image> images = new Dictionary<string, Image>();

        internal static Image Placeholder(string name, int width, int height, Color color)
        {
            lock (images)
            {
                Image image;
                // Only the first request for a name builds a bitmap. Later requests get that same
                // object back, even if they pass another size or colour.
                if (!images.TryGetValue(name, out image))
                {
                    Bitmap bitmap = new Bitmap(width, height);
                    // A new Bitmap starts with every pixel transparent, so Transparent needs no
                    // clear.
                    if (color != Color.Transparent)
                    {
                        using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(color);
                    }
                    images[name] = image = bitmap;
                }
                return image;
            }
        }

        public static Image masterimage_22 { get { return Placeholder("masterimage_22", 22, 22, Color.Transparent); } }
        public static Image database_cellImages_22 { get { return Placeholder("database_cellImages_22", 22, 22, Color.Transparent); } }
        public static Image wizard_22 { get { return Placeholder("wizard_22", 22, 22, Color.Transparent); } }
        public static Image correct_22 { get { return Placeholder("correct_22", 22, 22, Color.Transparent); } }
        public static Image document_save3 { get { return Placeholder("document_save3", 22, 22, Color.Transparent); } }
        public static Image _41 { get { return Placeholder("_41", 16, 16, Color.Transparent); } }
        public static Image waitinganimation8 { get { return Placeholder("waitinganimation8", 16, 16, Color.Transparent); } }
        public static Image UnregisteredVersion_logo { get { return Placeholder("UnregisteredVersion_logo", 48, 16, Color.Red); } }
        public static Image UnregisteredVersion { get { return Placeholder("UnregisteredVersion", 400, 60, Color.Red); } }
        public static Image evlalin_com { get { return Placeholder("evlalin_com", 400, 60, Color.Blue); } }
    }

    public static class ResourceAdditional
    {
        /// <summary>
        /// This shares Resource's cache, so a name already used there would return that other
        /// bitmap.
        /// </summary>
        public static Image copyrights_left { get { return Resource.Placeholder("copyrights_left", 400, 80, Color.DimGray); } }
    }
}
