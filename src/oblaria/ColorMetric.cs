/*
 * Bundles six public integers, R, G, B and l, a, b, which the constructor sets in parameter order.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using classa;


namespace oblaria
{
    public class ColorMetric
    {
        public int R, G, B, l, a, b;

        public ColorMetric(int r1, int g1, int b1, int l2, int a2, int b2) {
            R = r1; G = g1; B = b1;
            l = l2; a = a2; b = b2;
        }
    }
  
}
