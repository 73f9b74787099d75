using System;
using System.Drawing;

namespace oblaria
{
    /// <summary>
    /// A CARCI row: the colour description of one orientation variant of a library photo. The 3x3
    /// grid of Lab colours is kept row by row (index row * 3 + column); turning or mirroring the
    /// variant moves the grid cells as the picture's parts move.
    /// </summary>
    public class CARCIElement
    {
        public int IdCARCI;
        public int IdFolders;
        public string MD5 = "";
        public ENUM_ORIENTATION OrientationOrig;
        public ENUM_ORIENTATION OrientationCurrent;
        public bool Mirror, L90, R90, R180;
        /// <summary>
        /// The 27 grid values as stored: nine L, then nine a, then nine b, separated by commas.
        /// </summary>
        public string LabData = "";

        private short[,] lab = new short[3, 9];
        private short[,] labOrig = new short[3, 9];

        public CARCIElement()
        {
        }

        /// <summary>
        /// Measures the tile with the block colour maths of SCell1: the average colour of each
        /// ninth of the picture, in Lab. The tile itself is left as it is.
        /// </summary>
        public CARCIElement(Bitmap tile, QueueElement queueElement, string md5)
        {
            MD5 = md5;
            IdFolders = queueElement.IdFolders;
            SCell1 block = new SCell1(new Bitmap(tile), tile.Width, tile.Height);
            block.GetAverageColorsForChild_3x3();
            foreach (SCell1 child in new SCell1[] { block.c1, block.c2, block.c3, block.c4 })
            {
                child.bmpCurrentBlockSRC1.Dispose();
            }
            ColorMetric[] grid = { block.AverageColor_child3x3_1, block.AverageColor_child3x3_2, block.AverageColor_child3x3_3,
                block.AverageColor_child3x3_4, block.AverageColor_child3x3_5, block.AverageColor_child3x3_6,
                block.AverageColor_child3x3_7, block.AverageColor_child3x3_8, block.AverageColor_child3x3_9 };
            for (int k = 0; k < 9; k++)
            {
                lab[0, k] = (short)grid[k].l;
                lab[1, k] = (short)grid[k].a;
                lab[2, k] = (short)grid[k].b;
            }
            labOrig = (short[,])lab.Clone();
            LabData = GetLabData();
        }

        public short L1 { get { return lab[0, 0]; } } public short L2 { get { return lab[0, 1]; } } public short L3 { get { return lab[0, 2]; } }
        public short L4 { get { return lab[0, 3]; } } public short L5 { get { return lab[0, 4]; } } public short L6 { get { return lab[0, 5]; } }
        public short L7 { get { return lab[0, 6]; } } public short L8 { get { return lab[0, 7]; } } public short L9 { get { return lab[0, 8]; } }
        public short A1 { get { return lab[1, 0]; } } public short A2 { get { return lab[1, 1]; } } public short A3 { get { return lab[1, 2]; } }
        public short A4 { get { return lab[1, 3]; } } public short A5 { get { return lab[1, 4]; } } public short A6 { get { return lab[1, 5]; } }
        public short A7 { get { return lab[1, 6]; } } public short A8 { get { return lab[1, 7]; } } public short A9 { get { return lab[1, 8]; } }
        public short B1 { get { return lab[2, 0]; } } public short B2 { get { return lab[2, 1]; } } public short B3 { get { return lab[2, 2]; } }
        public short B4 { get { return lab[2, 3]; } } public short B5 { get { return lab[2, 4]; } } public short B6 { get { return lab[2, 5]; } }
        public short B7 { get { return lab[2, 6]; } } public short B8 { get { return lab[2, 7]; } } public short B9 { get { return lab[2, 8]; } }

        public string GetLabData()
        {
            string[] values = new string[27];
            for (int i = 0; i < 27; i++) values[i] = lab[i / 9, i % 9].ToString();
            return string.Join(",", values);
        }

        /// <summary>
        /// Reads the grid from LabData, taking 27 values from the given position of the list.
        /// </summary>
        public void ParseLabData(int startIndex)
        {
            string[] values = LabData.Split(',');
            for (int i = 0; i < 27; i++) lab[i / 9, i % 9] = short.Parse(values[startIndex + i].Trim());
            labOrig = (short[,])lab.Clone();
        }

        public CARCIElement CloneCARCIElement()
        {
            CARCIElement clone = (CARCIElement)this.MemberwiseClone();
            clone.lab = (short[,])lab.Clone();
            clone.labOrig = (short[,])labOrig.Clone();
            return clone;
        }

        /// <summary>
        /// Moves the grid cells: the new cell (r, c) takes the old cell source(r, c).
        /// </summary>
        private void MoveGrid(Func<int, int, int> source)
        {
            short[,] moved = new short[3, 9];
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    for (int channel = 0; channel < 3; channel++)
                        moved[channel, r * 3 + c] = lab[channel, source(r, c)];
            lab = moved;
            LabData = GetLabData();
        }

        private void SwitchOrientation()
        {
            OrientationCurrent = OrientationCurrent == ENUM_ORIENTATION.Vertical ? ENUM_ORIENTATION.Horizontal : ENUM_ORIENTATION.Vertical;
        }

        /// <summary>
        /// A quarter turn anticlockwise.
        /// </summary>
        public void Left()
        {
            MoveGrid((r, c) => c * 3 + (2 - r));
            L90 = true;
            SwitchOrientation();
        }

        /// <summary>
        /// A quarter turn clockwise.
        /// </summary>
        public void Right()
        {
            MoveGrid((r, c) => (2 - c) * 3 + r);
            R90 = true;
            SwitchOrientation();
        }

        public void Rotate180()
        {
            MoveGrid((r, c) => (2 - r) * 3 + (2 - c));
            R180 = true;
        }

        /// <summary>
        /// Mirrors left and right.
        /// </summary>
        public void Mirrorr()
        {
            MoveGrid((r, c) => r * 3 + (2 - c));
            Mirror = true;
        }

        /// <summary>
        /// Back to the photo as it was measured: unturned, unmirrored.
        /// </summary>
        public void Reset()
        {
            lab = (short[,])labOrig.Clone();
            LabData = GetLabData();
            Mirror = L90 = R90 = R180 = false;
            OrientationCurrent = OrientationOrig;
        }
    }
}
