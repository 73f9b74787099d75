using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace oblaria
{
    /// <summary>
    /// One variant of a library photo as the mosaic uses it: its cached tile, the 3x3 grid of Lab
    /// colours of the variant, and how the tile is turned and mirrored to show that variant.
    /// </summary>
    public class CellImage
    {
        public string fullname = "";
        public int id;
        public int IdCARCI;
        public int IdFolders;
        public string MD5 = "";
        public int column;
        public int row;
        public short L1, L2, L3, L4, L5, L6, L7, L8, L9;
        public short A1, A2, A3, A4, A5, A6, A7, A8, A9;
        public short B1, B2, B3, B4, B5, B6, B7, B8, B9;
        public ENUM_ORIENTATION OrientationCurrent;
        public ENUM_ORIENTATION OrientationOrig;
        public bool Mirror, L90, R90, R180;

        public CellImage()
        {
        }

        public CellImage(string cachedFile, int idCARCI, int column, int row,
            short L1, short L2, short L3, short L4, short L5, short L6, short L7, short L8, short L9,
            short A1, short A2, short A3, short A4, short A5, short A6, short A7, short A8, short A9,
            short B1, short B2, short B3, short B4, short B5, short B6, short B7, short B8, short B9,
            int IdCARCI, int IdFolders, string MD5, ENUM_ORIENTATION OrientationCurrent, ENUM_ORIENTATION OrientationOrig,
            bool Mirror, bool L90, bool R90, bool R180)
        {
            this.fullname = cachedFile; this.id = idCARCI; this.column = column; this.row = row;
            this.L1 = L1; this.L2 = L2; this.L3 = L3; this.L4 = L4; this.L5 = L5; this.L6 = L6; this.L7 = L7; this.L8 = L8; this.L9 = L9;
            this.A1 = A1; this.A2 = A2; this.A3 = A3; this.A4 = A4; this.A5 = A5; this.A6 = A6; this.A7 = A7; this.A8 = A8; this.A9 = A9;
            this.B1 = B1; this.B2 = B2; this.B3 = B3; this.B4 = B4; this.B5 = B5; this.B6 = B6; this.B7 = B7; this.B8 = B8; this.B9 = B9;
            this.IdCARCI = IdCARCI; this.IdFolders = IdFolders; this.MD5 = MD5;
            this.OrientationCurrent = OrientationCurrent; this.OrientationOrig = OrientationOrig;
            this.Mirror = Mirror; this.L90 = L90; this.R90 = R90; this.R180 = R180;
        }

        public CellImage ClonePik()
        {
            return (CellImage)this.MemberwiseClone();
        }

        /// <summary>
        /// The cached tile as this variant shows it: mirrored first where Mirror is set, then
        /// turned. A new 32-bit bitmap the caller owns, or null when the tile cannot be read.
        /// </summary>
        public Bitmap GetBitmapWithTrans()
        {
            Bitmap result;
            try
            {
                using (Bitmap file = new Bitmap(fullname))
                {
                    result = new Bitmap(file);
                }
            }
            catch (Exception)
            {
                return null;
            }
            if (Mirror) MirrorLeftRight(result);
            if (R90) result.RotateFlip(RotateFlipType.Rotate90FlipNone);
            if (L90) result.RotateFlip(RotateFlipType.Rotate270FlipNone);
            if (R180) result.RotateFlip(RotateFlipType.Rotate180FlipNone);
            return result;
        }

        /// <summary>
        /// Swaps the left and right of the picture in place, pixel by pixel (the RotateFlip of
        /// libgdiplus leaves the picture as it is when asked only to flip).
        /// </summary>
        private static void MirrorLeftRight(Bitmap bitmap)
        {
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int[] row = new int[bitmap.Width];
            for (int y = 0; y < bitmap.Height; y++)
            {
                IntPtr line = data.Scan0 + y * data.Stride;
                Marshal.Copy(line, row, 0, row.Length);
                Array.Reverse(row);
                Marshal.Copy(row, 0, line, row.Length);
            }
            bitmap.UnlockBits(data);
        }
    }

    /// <summary>
    /// A library variant ranked against one block of the master picture.
    /// </summary>
    public class MasterImagePixel
    {
        public string fullname;
        public double dec_min;
        public int id;
        public int libraryIndex;
        public CellImage CurrentCellImage;

        public MasterImagePixel(string fullname)
        {
            this.fullname = fullname;
        }
    }

    public class classFormaxraznost
    {
        public double maxRaznost;

        public classFormaxraznost(double maxRaznost)
        {
            this.maxRaznost = maxRaznost;
        }
    }

    /// <summary>
    /// Best match first: ascending distance dec_min.
    /// </summary>
    public class MyComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((MasterImagePixel)x).dec_min.CompareTo(((MasterImagePixel)y).dec_min);
        }
    }

    /// <summary>
    /// Largest difference first, so the entry at count / coefficient is the threshold above which
    /// that share of the blocks is divided.
    /// </summary>
    public class MyComparer2 : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((classFormaxraznost)y).maxRaznost.CompareTo(((classFormaxraznost)x).maxRaznost);
        }
    }

    /// <summary>
    /// Cells of one level in reading order: row by row, left to right.
    /// </summary>
    public class MyComparerSCell : IComparer
    {
        public int Compare(object x, object y)
        {
            SCell1 a = (SCell1)x;
            SCell1 b = (SCell1)y;
            int byRow = a.intYOfLevel.CompareTo(b.intYOfLevel);
            return byRow != 0 ? byRow : a.intXOfLevel.CompareTo(b.intXOfLevel);
        }
    }
}
