using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace oblaria.EffectFactories
{
    /// <summary>
    /// The soft-light blend the advanced colour overlay uses.
    /// </summary>
    public class SoftLightFactory
    {
        /// <summary>
        /// Each channel of the result is the soft light of the overlay on the background:
        /// (1 - 2o) b² + 2ob with both in 0..1. An overlay of mid grey leaves the background as it
        /// is; a light one lightens it, a dark one darkens it. Both pictures have the same size;
        /// the result is new and opaque.
        /// </summary>
        public Image CreateImageAfterSoftLightFilter1(Bitmap background, Bitmap overlay)
        {
            int w = background.Width, h = background.Height;
            byte[] b = Pixels(background, w, h);
            byte[] o = Pixels(overlay, w, h);
            for (int i = 0; i < b.Length; i++)
            {
                if (i % 4 == 3) { b[i] = 255; continue; }
                double bb = b[i] / 255.0, oo = o[i] / 255.0;
                b[i] = (byte)System.Math.Round(255.0 * ((1 - 2 * oo) * bb * bb + 2 * oo * bb));
            }
            Bitmap result = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            BitmapData data = result.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < h; y++) Marshal.Copy(b, y * w * 4, data.Scan0 + y * data.Stride, w * 4);
            result.UnlockBits(data);
            return result;
        }

        private static byte[] Pixels(Bitmap source, int w, int h)
        {
            using (Bitmap copy = new Bitmap(w, h, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(copy)) g.DrawImage(source, new Rectangle(0, 0, w, h), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel);
                BitmapData data = copy.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] pixels = new byte[w * h * 4];
                for (int y = 0; y < h; y++) Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * w * 4, w * 4);
                copy.UnlockBits(data);
                return pixels;
            }
        }
    }
}
