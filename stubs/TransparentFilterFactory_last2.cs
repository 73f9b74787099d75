// Stand-in for the EasyDigitalPhotoEditor effect library, which is not part of these sources:
// the transparency filter the colour overlay uses, done with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace EasyDigitalPhotoEditor.EffectFactories
{
    public class TransparentFilterFactory_last2
    {
        /// <summary>
        /// Opacity of the result, 0 (invisible) to 255 (opaque).
        /// </summary>
        public int int_TransparentLevel = 255;

        /// <summary>
        /// Returns a new picture of the same size: the input with its alpha scaled by
        /// int_TransparentLevel / 255. The input is left as it is.
        /// </summary>
        public Image CreateImageAfterTransparentFilter1(Bitmap source)
        {
            int level = System.Math.Max(0, System.Math.Min(255, int_TransparentLevel));
            Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel);
            }
            BitmapData data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            for (int i = 3; i < pixels.Length; i += 4)
            {
                pixels[i] = (byte)(pixels[i] * level / 255);
            }
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            result.UnlockBits(data);
            return result;
        }
    }
}
