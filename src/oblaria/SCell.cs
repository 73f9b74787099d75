/*
 * Builds a tree of image blocks. Each cell averages the colour of its bitmap in RGB and CIE
 * L*a*b*, cuts the bitmap into four quadrant children, and scores how far the quadrant averages
 * stray from the block's own average. CreateObjects runs this recursively from the root until the
 * level passes MainForm.Instance.intLevels. Along the way it numbers cells through
 * MainForm.Instance.lastBlockId and appends every included cell to MainForm.Instance.SourceBlocks
 * after its children. GetUpdatedBlockBitmap3 then compares each subtree's largest score with a
 * per-level threshold from MainForm.Instance.arrayofMaxRaznost to decide where splitting stops,
 * and GetUpdatedBlockWithMosaic55 marks the cells where it stopped. The three passes must run in
 * that order, because each reads levels, scores, child links or flags that the one before it sets.
 */
using System;
using System.Drawing;

namespace oblaria
{
    /// <summary>
    /// One node of the block tree. After CreateObjects has run on a cell, that cell holds four
    /// child objects in c1..c4, even at the deepest level, where the children are never processed
    /// further. The later passes reach only children whose own CreateObjects has run, because they
    /// stop at a cell whose level is past intLevels or whose isItHasChilds is false.
    /// </summary>
    public class SCell
    {
        public int selected;

        /// <summary>
        /// Black threshold for one channel, on the 0 to 255 scale. A pixel or an average counts as
        /// black when R, G and B are all at most this value, so (5, 5, 5) counts and (6, 0, 0) does
        /// not. The same test decides both which pixels are cut from averages and whether
        /// IsItBlackArea is set.
        /// </summary>
        public int intMinBlack = 5;
        /// <summary>
        /// White threshold: R, G and B must all be at least this value, so (250, 250, 250) is white
        /// and (255, 255, 249) is not. The same test decides both which pixels are cut from
        /// averages and whether IsItWhiteArea is set.
        /// </summary>
        public int intMaxWhite = 250;
        public bool IsHasCratedTheImage = false;
        public Bitmap bmp;

		public bool isSelected;
		public int[] array;
        public bool isShow1;
        /// <summary>
        /// Set to true by GetAverageColor from this cell's own average, and by the parent's
        /// GetAverageColorsForChild_3x3 from the matching quadrant average. Nothing in this class
        /// sets these flags back to false. CreateObjects reads them, together with the form's
        /// switches, to decide whether the cell stays out of SourceBlocks.
        /// </summary>
        public bool IsItWhiteArea = false;
        public bool IsItBlackArea = false;
       
        public int newid = -1;
        public int newCARCIId = -1;
        public string newIdMD5 = "";
        /// <summary>
        /// Position in a square coordinate space of side MainForm.Instance.intBeginMaxSize1024, set
        /// by the parent. The right and lower children are offset by intBeginMaxSize1024 / 2^level
        /// from the parent. With a side of 1024 and the root at level 1, the root's children sit at
        /// 0 or 512 and their children a further 0 or 256 along, whatever the real pixel size is.
        /// </summary>
        public int intOtnositKoord_x;
        public int intOtnositKoord_y;

        public int intXOfLevel;
        public int intYOfLevel;

        private int minblocksize_old = 4;

        /// <summary>
        /// Assigned by CreateObjects from the counter MainForm.Instance.lastBlockId, which the
        /// whole tree shares. A cell receives its id before any of its descendants do, so the ids
        /// of one build rise in depth-first pre-order.
        /// </summary>
        public int id;
     
        /// <summary>
        /// Starts true, and CreateObjects clears it for white or black areas when the form does not
        /// want them. An excluded cell is not added to SourceBlocks, is never split by
        /// GetUpdatedBlockBitmap3 and is left untouched by GetUpdatedBlockWithMosaic55. Its
        /// children stay in the tree and are judged on their own.
        /// </summary>
        public bool includeToList = true;

        /// <summary>
        /// Depth counter. CreateObjects adds one before deciding whether to descend and passes the
        /// new value to the children, which add one again. With the default root value of 1, the
        /// root ends at 2, its children at 3, and a cell at depth d at d + 2. Children of a cell
        /// whose level went past intLevels keep the default 1.
        /// </summary>
        public int level = 1;
        /// <summary>
        /// Split decision written by GetUpdatedBlockBitmap3, where true means the descent went into
        /// this cell's children. It starts true, so GetUpdatedBlockWithMosaic55 depends on
        /// GetUpdatedBlockBitmap3 having run first.
        /// </summary>
        public bool bool_flagIsShow = true;
		
        public bool show = true;
		/// <summary>
		/// Tells GetMaxRaznost whether to look into c1..c4. CreateObjects overwrites whatever the
		/// constructor stored: it becomes true when the children were processed and false at the
		/// deepest level.
		/// </summary>
		public bool isItHasChilds = false;

		/// <summary>
		/// Top-left corner of this block in the root bitmap's pixels, computed as the parent's
		/// global position plus src_x and src_y. It stays 0, 0 for the root unless a caller sets
		/// it.
		/// </summary>
		public int src_global_x = 0;
        public int src_global_y = 0;

        /// <summary>
        /// Rectangle of this block inside its parent's bitmap. For the root, this is the x and y
        /// given to the constructor and the bitmap's own size.
        /// </summary>
        public int src_x = 0;
        public int src_y = 0;
        public int src_w = 0;
        public int src_h = 0;

        /// <summary>
        /// Shortest side among the four quadrants the parent cut, and all four siblings get the
        /// same value. A 7x5 parent splits into 3x2, 4x2, 3x3 and 4x3 quadrants, so each child gets
        /// 2.
        /// </summary>
        public int minimumwidth = 0;

        /// <summary>
        /// Average of this block's kept pixels, filled by GetAverageColor: R, G and B on the 0 to
        /// 255 scale, plus the CIE L*a*b* values of that average in l, a and b.
        /// </summary>
        public ColorMetric AverageColor = new ColorMetric(0, 0, 0, 0, 0, 0);

        /// <summary>
        /// Averages of the four quadrants, in the same order as c1..c4: top-left, top-right,
        /// bottom-left, bottom-right. They are measured on this block's pixels while the parent
        /// still holds them. GetRaznost compares them with AverageColor.
        /// </summary>
        public ColorMetric AverageColor_child1 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child2 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child3 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child4 = new ColorMetric(0, 0, 0, 0, 0, 0);

        /// <summary>
        /// Averages of a 3x3 grid over the block, numbered row by row from the top-left. Cells 1 to
        /// 3 form the top row and cell 5 is the centre. Filled by GetAverageColorsForChild_3x3 with
        /// both RGB and Lab values.
        /// </summary>
        public ColorMetric AverageColor_child3x3_1 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child3x3_2 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child3x3_3 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child3x3_4 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child3x3_5 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child3x3_6 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child3x3_7 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child3x3_8 = new ColorMetric(0, 0, 0, 0, 0, 0);
        public ColorMetric AverageColor_child3x3_9 = new ColorMetric(0, 0, 0, 0, 0, 0);

        /// <summary>
        /// Quadrant children: c1 is top-left, c2 top-right, c3 bottom-left and c4 bottom-right.
        /// Each call to GetAverageColorsForChild_3x3 or GetAverageColorsForChild_ replaces all four
        /// with new objects.
        /// </summary>
        public SCell c1;
        public SCell c2;
        public SCell c3;
        public SCell c4;
        private int FatherLevel;

        /// <summary>
        /// Score from GetRaznost, stored by CreateObjects once the averages exist. It stays at -1
        /// on cells that never ran CreateObjects. GetMaxRaznost uses it as this cell's own
        /// contribution.
        /// </summary>
        public double currentraznost = -1;
        private double raznost_all;

        /// <summary>
        /// Pixels of this block. The constructor stores the caller's reference, and
        /// GetAverageColorsForChild_3x3 disposes the bitmap once the children have their own
        /// copies. After CreateObjects, the pixels can only be read through the children.
        /// </summary>
        public Bitmap bmpCurrentBlockSRC;
        public Bitmap bmpBlockWithMosaic;

        /// <summary>
        /// Records the block's bitmap, position and size. GetRaznost here reads the averages as the
        /// field initializers left them, since nothing has been sampled yet, and CreateObjects
        /// later overwrites isItHasChilds. Sampling, splitting and scoring all happen in
        /// CreateObjects, not here.
        /// </summary>
        public SCell(Bitmap currentBlock, int x, int y)
        {

            this.bmpCurrentBlockSRC = currentBlock;

            this.src_x = x;
            this.src_y = y;
            // Size comes from the bitmap itself. A child built by GetAverageColorsForChild_3x3
            // first sees a 1x1 placeholder here, and the parent then overwrites its size and
            // position with the real quadrant.
            this.src_w = currentBlock.Width;
            this.src_h = currentBlock.Height;

            if (GetRaznost() > 100)
            {
                this.isItHasChilds = true;
                CreateChilds();
            }
            else
            {
                this.isItHasChilds = false;
            }
        
        }

        /// <summary>
        /// Processes this cell and its whole subtree. GetAverageColor must read bmpCurrentBlockSRC
        /// before GetAverageColorsForChild_3x3 cuts the children out of it and disposes it, and
        /// GetRaznost needs both sets of averages. Children are processed before this cell is
        /// appended, so SourceBlocks fills in post-order: a root with four leaf children adds c1,
        /// c2, c3, c4 and then itself.
        /// </summary>
        public void CreateObjects()
        {
            
            // The counter is raised before it is read. If it held 0, the root gets id 1 and c1
            // gets id 2, since c1 is the next cell to run this line.
            MainForm.Instance.lastBlockId++;
            int tagcounter = MainForm.Instance.lastBlockId;
            id = tagcounter;

            // The whole block is averaged first; the quadrant and grid averages come from the same
            // pixels in the next call.
            AverageColor = GetAverageColor();
            GetAverageColorsForChild_3x3();

            bmpCurrentBlockSRC.Dispose();

            // Computed only now, after AverageColor and the four quadrant averages have both been
            // filled from this block's pixels.
            currentraznost = GetRaznost();

            // Raised before the depth test. With intLevels 3 and the root at 1, the root becomes 2
            // and descends, its children become 3 and descend, and the grandchildren become 4 and
            // stop. The processed tree therefore has three rows of cells.
            level++;

            // Deepest level. The children just built will not run CreateObjects, which is where
            // their bitmaps would otherwise be released, so they are released here. The children
            // stay in c1..c4 with unsampled averages and a score of -1. isItHasChilds false keeps
            // GetMaxRaznost from reading them.
            if (level > MainForm.Instance.intLevels)
            {
                c1.bmpCurrentBlockSRC.Dispose();
                c2.bmpCurrentBlockSRC.Dispose();
                c3.bmpCurrentBlockSRC.Dispose();
                c4.bmpCurrentBlockSRC.Dispose();
                bmpCurrentBlockSRC.Dispose();

                isItHasChilds = false;
            }
            else
            {
                // The children receive this cell's raised level, and their own CreateObjects adds
                // one more, so they end one level below this cell.
                isItHasChilds = true;
                c1.level = level;
                c2.level = level;
                c3.level = level;
                c4.level = level;

                // Each child finishes its whole subtree before the next child starts. The ids
                // therefore follow depth-first pre-order: c1 and all of its descendants are
                // numbered before c2.
                c1.CreateObjects();
                c2.CreateObjects();
                c3.CreateObjects();
                c4.CreateObjects();
            }


            // Exclusion is decided after the recursion and affects only this cell. An excluded
            // block's children have already been processed and may still be in the list. Either
            // test alone is enough to exclude the cell.
            if (!MainForm.Instance.isWaitAreasInclude & IsItWhiteArea)
            {
                includeToList = false;
            }
            if (!MainForm.Instance.isBlackAreasInclude & IsItBlackArea)
            {
                includeToList = false;
            }

            // Excluded cells stay in the tree with their children; only this list entry is
            // withheld.
            if (includeToList)
            {
                MainForm.Instance.SourceBlocks.Add(this);
            }

        }

        /// <summary>
        /// Makes the same decision as GetUpdatedBlockBitmap3 for this cell only, without visiting
        /// the children. It counts the outcomes in countKeptWhole and countSplit. The same index
        /// range applies to arrayofMaxRaznost.
        /// </summary>
        public void GetUpdatedBlockBitmap_forExperiments()
        {

            // Unlike GetUpdatedBlockBitmap3, no child is visited. On a split only this cell's flag
            // is set, and the children keep whatever flags they already had.
            double raznostfor = MainForm.Instance.arrayofMaxRaznost[level];
            if (this.GetMaxRaznost() > raznostfor & level <= MainForm.Instance.intLevels & includeToList)
            {
                countSplit++;
                bool_flagIsShow = true;
            }
            else
            {
                countKeptWhole++;
                this.bool_flagIsShow = false;

                c1.bool_flagIsShow = false;
                c2.bool_flagIsShow = false;
                c3.bool_flagIsShow = false;
                c4.bool_flagIsShow = false;
            }
        }

        /// <summary>
        /// Instance fields, not shared across the tree. Each call adds 1 to one of them on the cell
        /// it was called on, so a total over the tree means summing every cell's counters.
        /// </summary>
        private int countKeptWhole = 0;
        private int countSplit = 0;

        /// <summary>
        /// Top-down split decision. A cell is split when the largest score anywhere in its subtree
        /// exceeds the threshold for its level, its level is within intLevels, and it is included;
        /// the same test is then made on all four children. Otherwise this cell and its direct
        /// children are marked unsplit and nothing deeper is visited. It must follow CreateObjects,
        /// which sets the levels, scores and children it reads.
        /// </summary>
        public void GetUpdatedBlockBitmap3()
        {

            // The threshold is indexed by the raised level. With a root starting at 1, the indices
            // read run from 2 up to intLevels + 1, because a deepest-level cell reads its entry
            // before failing the level test. Example: with threshold 30, a subtree maximum of 42
            // splits, while a maximum of exactly 30 does not, since the test is strict.
            double raznostfor = MainForm.Instance.arrayofMaxRaznost[level];
            // The non-short-circuit & evaluates every operand, so GetMaxRaznost walks the subtree
            // even when the level or inclusion test alone already fails.
            if (this.GetMaxRaznost() > raznostfor & level <= MainForm.Instance.intLevels & includeToList)
            {
                bool_flagIsShow = true;

                c1.GetUpdatedBlockBitmap3();
                c2.GetUpdatedBlockBitmap3();
                c3.GetUpdatedBlockBitmap3();
                c4.GetUpdatedBlockBitmap3();
            }
            else
            {
                // The children are marked too, so anything that looks one level below a stopped
                // cell sees them as unsplit. Grandchildren are left as they were.
                this.bool_flagIsShow = false;

                c1.bool_flagIsShow = false;
                c2.bool_flagIsShow = false;
                c3.bool_flagIsShow = false;
                c4.bool_flagIsShow = false;
            }
        }

        /// <summary>
        /// Marks where the descent of GetUpdatedBlockBitmap3 stopped. An included cell that was not
        /// split gets isShow1 true; a split one gets isShow1 false and passes the call on to its
        /// children. Excluded cells and everything below them are left untouched. With
        /// bool_flagIsShow still at its default true, the descent would go below the deepest
        /// processed cells into children whose own c1..c4 were never created.
        /// </summary>
        public void GetUpdatedBlockWithMosaic55()
        {
            if (includeToList)
            {
                // Example: a root split into four, with only c2 split again. The root and c2 end
                // with isShow1 false, while c1, c3, c4 and the four children of c2 end with
                // isShow1 true.
                if (bool_flagIsShow)
                {
                    this.isShow1 = false;
                    c1.GetUpdatedBlockWithMosaic55();
                    c2.GetUpdatedBlockWithMosaic55();
                    c3.GetUpdatedBlockWithMosaic55();
                    c4.GetUpdatedBlockWithMosaic55();
                }
                else
                {
                    this.isShow1 = true;
                   
                }
            }
        }

        /// <summary>
        /// Largest currentraznost in this subtree, found depth-first and cached in MaxRaznost on
        /// every cell it visits. A cell with isItHasChilds false contributes only its own score.
        /// Example: an own score of 10 and children whose subtree maxima are 12, 40, 7 and 40
        /// returns 40. The second 40 does not replace the first, because the comparison is strict.
        /// </summary>
        public double GetMaxRaznost()
        {
            MaxRaznost = currentraznost;
            if (isItHasChilds)
            {
                // The winning child is called a second time to fetch its value. Nothing changes
                // between the two calls, so both return the same number.
                if (c1.GetMaxRaznost() > MaxRaznost)
                {
                    MaxRaznost = c1.GetMaxRaznost();
                }
                if (c2.GetMaxRaznost() > MaxRaznost)
                {
                    MaxRaznost = c2.GetMaxRaznost();
                }
                if (c3.GetMaxRaznost() > MaxRaznost)
                {
                    MaxRaznost = c3.GetMaxRaznost();
                }
                if (c4.GetMaxRaznost() > MaxRaznost)
                {
                    MaxRaznost = c4.GetMaxRaznost();
                }
            }

            return MaxRaznost;
        }

        /// <summary>
        /// Cache written by GetMaxRaznost. It reflects the tree as it was when that method last ran
        /// on this cell.
        /// </summary>
        public double MaxRaznost;

        public void CreateChilds()
        {
        }

        /// <summary>
        /// Scores how unevenly coloured the block is: the square root of the sum of all 12 squared
        /// R, G and B differences between the block's average and its four quadrant averages. A
        /// flat block scores 0. Example: a block at (100, 100, 100) with three quadrants equal to
        /// it and one at (140, 130, 100) gives sqrt(40² + 30²) = sqrt(2500) = 50. Only RGB is
        /// compared, not the Lab values.
        /// </summary>
        public double GetRaznost()
        {
            int n = id;

            double returnvalue = -1;

            returnvalue = Math.Sqrt(((AverageColor.R - AverageColor_child1.R) * (AverageColor.R - AverageColor_child1.R)) + ((AverageColor.G - AverageColor_child1.G) * (AverageColor.G - AverageColor_child1.G)) + ((AverageColor.B - AverageColor_child1.B) * (AverageColor.B - AverageColor_child1.B)) + ((AverageColor.R - AverageColor_child2.R) * (AverageColor.R - AverageColor_child2.R)) + ((AverageColor.G - AverageColor_child2.G) * (AverageColor.G - AverageColor_child2.G)) + ((AverageColor.B - AverageColor_child2.B) * (AverageColor.B - AverageColor_child2.B)) + ((AverageColor.R - AverageColor_child3.R) * (AverageColor.R - AverageColor_child3.R)) + ((AverageColor.G - AverageColor_child3.G) * (AverageColor.G - AverageColor_child3.G)) + ((AverageColor.B - AverageColor_child3.B) * (AverageColor.B - AverageColor_child3.B)) + ((AverageColor.R - AverageColor_child4.R) * (AverageColor.R - AverageColor_child4.R)) + ((AverageColor.G - AverageColor_child4.G) * (AverageColor.G - AverageColor_child4.G)) + ((AverageColor.B - AverageColor_child4.B) * (AverageColor.B - AverageColor_child4.B)));

            return returnvalue;
        }

        /// <summary>
        /// Averages every pixel of bmpCurrentBlockSRC, writes R, G, B and Lab into AverageColor and
        /// returns that same field object, and may flag the block as a white or black area. Pixels
        /// near white or near black are left out when the form's isCutWhites or isCutBlacks switch
        /// is on. It must run before GetAverageColorsForChild_3x3, which disposes the bitmap this
        /// method reads.
        /// </summary>
        public ColorMetric GetAverageColor()
        {
            ColorMetric averageColor = new ColorMetric(0, 0, 0, 0, 0, 0);

            Bitmap bm = bmpCurrentBlockSRC;

            double summB1 = 0;
            double summG1 = 0;
            double summR1 = 0;
            int i1;
            int j1;

            int id1 = id;

            int w = bm.Width;
            int h = bm.Height;

            summB1 = 0;
            summG1 = 0;
            summR1 = 0;

            

            int W = bm.Width;
            int H = bm.Height;

            bool capChecker = false;

            int borderchecker = 0;
            double summAllR1 = 0, summAllG1 = 0, summAllB1 = 0;
            // Every pixel is read with GetPixel, column by column. Totals over all pixels are kept
            // beside the filtered totals, so the fallback below can use them when every pixel was
            // cut.
            for (i1 = 0; i1 < W; i1++)
            {
                for (j1 = 0; j1 < H; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR1 = summAllR1 + c.R; summAllG1 = summAllG1 + c.G; summAllB1 = summAllB1 + c.B;

                    // A pixel is cut only when all three channels pass the threshold. With
                    // intMaxWhite at 250, (255, 255, 249) is kept, and so is (0, 0, 200) under the
                    // black test.
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    // Example with isCutWhites on: for a 2x2 block of three (255, 255, 255) pixels
                    // and one (100, 100, 100), only the grey pixel is kept. The average is
                    // therefore (100, 100, 100) rather than the all-pixel (216, 216, 216).
                    if (capChecker)
                    {
                        summR1 = summR1 + c.R;
                        summG1 = summG1 + c.G;
                        summB1 = summB1 + c.B;
                        borderchecker++;
                    }
                }
            }

            // The cast truncates. A sum of 1000 over 3 pixels gives 333, not 333.33. If every
            // pixel was cut, the average is taken over all of them.
            if (borderchecker == 0)
            {
                // Example of the fallback: with isCutWhites on, a 2x2 block of four (255, 255,
                // 255) pixels has every pixel cut, so the all-pixel totals are used. That gives
                // 1020 / 4 = 255 per channel, and the block is flagged white below.
                summR1 = summAllR1; summG1 = summAllG1; summB1 = summAllB1;
                borderchecker = Math.Max(1, W * H);
            }
            double averageR = (int)(summR1 / (borderchecker));
            double averageG = (int)(summG1 / (borderchecker));
            double averageB = (int)(summB1 / (borderchecker));

            int checker = Convert.ToInt32(averageR) + Convert.ToInt32(averageG) + Convert.ToInt32(averageB);

            int imagestandartsize = intMinBlack;

            // The truncating cast has already made the averages whole numbers, so these
            // conversions do not round anything.
            AverageColor.R = Convert.ToInt32(averageR);
            AverageColor.G = Convert.ToInt32(averageG);
            AverageColor.B = Convert.ToInt32(averageB);

            int R = AverageColor.R;

            // The Lab conversion starts from the truncated averages, not the exact means, so a
            // mean of 127.9 is converted as 127.
            double rr = Convert.ToDouble(averageR);
            double gg = Convert.ToDouble(averageG);
            double bb = Convert.ToDouble(averageB);

            // Standard sRGB to CIE L*a*b* conversion with a D65 white point. Channels are first
            // scaled to 0..1, then linearised, then mapped to XYZ and finally to Lab.
            double var_RED = rr / 255; // R from 0 to 255
            double var_GREEN = gg / 255; // G from 0 to 255
            double var_BLUE = bb / 255; // B from 0 to 255
            double var_X, var_Y, var_Z;
            double _11 = 0.33333333333333333333333333333333;

            // Gamma removal. A channel of 128 becomes 0.502 and then ((0.502 + 0.055) / 1.055)^2.4
            // ≈ 0.216. A channel of 10 becomes 0.0392, which is below the threshold, so it takes
            // the straight segment instead: 0.0392 / 12.92 ≈ 0.0030.
            if (var_RED > 0.04045)
                var_RED = Math.Pow((var_RED + 0.055) / 1.055, 2.4);
            else
                var_RED = var_RED / 12.92;

            if (var_GREEN > 0.04045)
                var_GREEN = Math.Pow((var_GREEN + 0.055) / 1.055, 2.4);
            else
                var_GREEN = var_GREEN / 12.92;

            if (var_BLUE > 0.04045)
                var_BLUE = Math.Pow((var_BLUE + 0.055) / 1.055, 2.4);
            else
                var_BLUE = var_BLUE / 12.92;

            // Scaled to 0..100 so that white reaches Y = 100, on the same scale as the reference
            // white used below.
            var_RED = var_RED * 100;
            var_GREEN = var_GREEN * 100;
            var_BLUE = var_BLUE * 100;

            // Linear RGB to XYZ with the sRGB primaries. For white, every channel is 100 and the
            // rows give X 95.05, Y 100 and Z 108.9. Mid grey 128 gives about 21.6 times each row's
            // sum.
            double X = var_RED * 0.4124 + var_GREEN * 0.3576 + var_BLUE * 0.1805;
            double Y = var_RED * 0.2126 + var_GREEN * 0.7152 + var_BLUE * 0.0722;
            double Z = var_RED * 0.0193 + var_GREEN * 0.1192 + var_BLUE * 0.9505;


            double _95047 = Convert.ToDouble(95.047);
            double _1000 = Convert.ToDouble(100.000);
            double _108883 = Convert.ToDouble(108.883);

            // Divided by the D65 reference white, so white gives ratios of almost exactly 1 on all
            // three axes.
            var_X = X / _95047;
            var_Y = Y / _1000;
            var_Z = Z / _108883;

            // The cube root applies above 0.008856, and the linear segment 7.787t + 16/116 below
            // it. A black block, whose ratios are all 0, gets 16/116 on each axis.
            if (var_X > 0.008856)
                var_X = Math.Pow(var_X, _11);
            else
                var_X = (7.787 * var_X) + (16.0 / 116.0);

            if (var_Y > 0.008856)
                var_Y = Math.Pow(var_Y, _11);
            else
                var_Y = (7.787 * var_Y) + (16.0 / 116.0);

            if (var_Z > 0.008856)
                var_Z = Math.Pow(var_Z, _11);
            else
                var_Z = (7.787 * var_Z) + (16.0 / 116.0);


            // L runs from 0 for black to 100 for white, and a and b are near 0 for any grey. White
            // gives L = 116 × 1 − 16 = 100; black gives L = 116 × 16/116 − 16 = 0; grey 128 gives
            // a cube root of 0.6 and L = 53.6.
            double _CIE_L = (116 * var_Y) - 16;
            double _CIE_a = 500 * (var_X - var_Y);
            double __cie_b = 200 * (var_Y - var_Z);


            // The Int16 casts truncate toward zero, so grey 128's L of 53.6 is stored as 53, and
            // an a of −0.4 is stored as 0. Lab values from 0..255 input stay far inside the Int16
            // range.
            Int16 corrected_CIE_L = (Int16)_CIE_L;
            Int16 corrected__CIE_a = (Int16)_CIE_a;
            Int16 corrected__cie_b = (Int16)__cie_b;

            AverageColor.l = corrected_CIE_L;
            AverageColor.a = corrected__CIE_a;
            AverageColor.b = corrected__cie_b;



            // These flags test the filtered average, not every pixel. With isCutWhites on, a white
            // block holding a few grey pixels averages only the grey ones and is not flagged
            // white. The flags are only ever set here, never cleared.
            if (rr >= intMaxWhite & gg >= intMaxWhite & bb >= intMaxWhite)
            {
                IsItWhiteArea = true;
            }
            if (rr <= intMinBlack & gg <= intMinBlack & bb <= intMinBlack)
            {
                IsItBlackArea = true;
            }


            return (AverageColor);
        }

        /// <summary>
        /// Builds the four quadrant children and averages their regions from this block's pixels.
        /// It has no 3x3 grid and no all-pixels fallback: each quadrant's divisor is the count of
        /// its kept pixels. At the end it disposes this block's bitmap.
        /// </summary>
        public void GetAverageColorsForChild_()
        {
            int n = id;

            Bitmap bm = bmpCurrentBlockSRC;

            int averageR_child1, averageG_child1, averageB_child1;
            int averageR_child2, averageG_child2, averageB_child2;
            int averageR_child3, averageG_child3, averageB_child3;
            int averageR_child4, averageG_child4, averageB_child4;

            double summB_child1 = 0;
            double summG_child1 = 0;
            double summR_child1 = 0;
            double summB_child2 = 0;
            double summG_child2 = 0;
            double summR_child2 = 0;
            double summB_child3 = 0;
            double summG_child3 = 0;
            double summR_child3 = 0;
            double summB_child4 = 0;
            double summG_child4 = 0;
            double summR_child4 = 0;

            int i1, j1;

            

            // Halves round down on the left and top, so an odd size gives the extra column or row
            // to the right or bottom half; a width of 5 splits into 2 and 3. A block 1 pixel wide
            // would need a zero-width quadrant, which GetCurrentBitmap cannot create.
            int W_child1 = bm.Width / 2;
            int H_child1 = bm.Height / 2;
            int W_child2 = bm.Width - W_child1;
            int H_child2 = bm.Height - H_child1;

            // The constructor needs a bitmap, so each child starts on a 1x1 placeholder. Its
            // rectangle fields are then overwritten with the real quadrant.
            c1 = new SCell(new Bitmap(1, 1), 0, 0);
            c2 = new SCell(new Bitmap(1, 1), 0, 0);
            c3 = new SCell(new Bitmap(1, 1), 0, 0);
            c4 = new SCell(new Bitmap(1, 1), 0, 0);

            c1.src_x = 0;
            c1.src_y = 0;
            c1.src_w = W_child1;
            c1.src_h = H_child1;
            c2.src_x = W_child1;
            c2.src_y = 0;
            c2.src_w = W_child2;
            c2.src_h = H_child1;
            c3.src_x = 0;
            c3.src_y = H_child1;
            c3.src_w = W_child1;
            c3.src_h = H_child2;
            c4.src_x = W_child1;
            c4.src_y = H_child1;
            c4.src_w = W_child2;
            c4.src_h = H_child2;

            int minblocksize1 = Math.Min(Math.Min(W_child1, H_child1), Math.Min(W_child2, H_child2));

            c1.minimumwidth = minblocksize1;
            c2.minimumwidth = minblocksize1;
            c3.minimumwidth = minblocksize1;
            c4.minimumwidth = minblocksize1;

            // Global position is the parent's global position plus the local offset. A parent at
            // global (512, 0) with W_child1 = 256 puts c2 and c4 at x = 768.
            c1.src_global_x = c1.src_x + src_global_x;
            c1.src_global_y = c1.src_y + src_global_y;
            c2.src_global_x = c2.src_x + src_global_x;
            c2.src_global_y = c2.src_y + src_global_y;
            c3.src_global_x = c3.src_x + src_global_x;
            c3.src_global_y = c3.src_y + src_global_y;
            c4.src_global_x = c4.src_x + src_global_x;
            c4.src_global_y = c4.src_y + src_global_y;

            // Each child receives its own copy of its quadrant, so it stays readable after this
            // block's bitmap is disposed at the end.
            c1.bmpCurrentBlockSRC = GetCurrentBitmap(c1.src_x, c1.src_y, c1.src_w, c1.src_h);
            c2.bmpCurrentBlockSRC = GetCurrentBitmap(c2.src_x, c2.src_y, c2.src_w, c2.src_h);
            c3.bmpCurrentBlockSRC = GetCurrentBitmap(c3.src_x, c3.src_y, c3.src_w, c3.src_h);
            c4.bmpCurrentBlockSRC = GetCurrentBitmap(c4.src_x, c4.src_y, c4.src_w, c4.src_h);

            // CreateObjects calls this before raising level, so the root, still at 1, offsets by
            // intBeginMaxSize1024 / 2. With 1024 that is 512; its children, at level 2 when they
            // run, offset by 256.
            int powidvalue = (int)(Math.Pow(2, level));

            c1.intOtnositKoord_x = this.intOtnositKoord_x;
            c1.intOtnositKoord_y = this.intOtnositKoord_y;

            c2.intOtnositKoord_x = this.intOtnositKoord_x + (MainForm.Instance.intBeginMaxSize1024 / powidvalue);
            c2.intOtnositKoord_y = this.intOtnositKoord_y;

            c3.intOtnositKoord_x = this.intOtnositKoord_x;
            c3.intOtnositKoord_y = this.intOtnositKoord_y + (MainForm.Instance.intBeginMaxSize1024 / powidvalue);

            c4.intOtnositKoord_x = this.intOtnositKoord_x + (MainForm.Instance.intBeginMaxSize1024 / powidvalue);
            c4.intOtnositKoord_y = this.intOtnositKoord_y + (MainForm.Instance.intBeginMaxSize1024 / powidvalue);

            summB_child1 = 0;
            summG_child1 = 0;
            summR_child1 = 0;
            summB_child2 = 0;
            summG_child2 = 0;
            summR_child2 = 0;
            summB_child3 = 0;
            summG_child3 = 0;
            summR_child3 = 0;
            summB_child4 = 0;
            summG_child4 = 0;
            summR_child4 = 0;

            int W = bm.Width;
            int H = bm.Height;

            bool capChecker = false;

            int borderchecker_child1 = 0;
            int borderchecker_child2 = 0;
            int borderchecker_child3 = 0;
            int borderchecker_child4 = 0;

            // Quadrant 1, top-left: columns 0 to W_child1 − 1 and rows 0 to H_child1 − 1, read
            // from this block's bitmap rather than from the child's copy.
            for (i1 = 0; i1 < W_child1; i1++)
            {
                for (j1 = 0; j1 < H_child1; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child1 = summR_child1 + c.R;
                        summG_child1 = summG_child1 + c.G;
                        summB_child1 = summB_child1 + c.B;
                        borderchecker_child1++;
                    }
                }
            }
            // Quadrant 2, top-right: columns W_child1 to the right edge and the top H_child1 rows.
            // For a width of 5, that is columns 2, 3 and 4.
            for (i1 = W_child1; i1 < W_child1 + W_child2; i1++)
            {
                for (j1 = 0; j1 < H_child1; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }


                    if (capChecker)
                    {
                        summR_child2 = summR_child2 + c.R;
                        summG_child2 = summG_child2 + c.G;
                        summB_child2 = summB_child2 + c.B;
                        borderchecker_child2++;
                    }
                }
            }
            // Quadrant 3, bottom-left: columns 0 to W_child1 − 1 and rows H_child1 to the bottom
            // edge.
            for (i1 = 0; i1 < W_child1; i1++)
            {
                for (j1 = H_child1; j1 < H_child1 + H_child2; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child3 = summR_child3 + c.R;
                        summG_child3 = summG_child3 + c.G;
                        summB_child3 = summB_child3 + c.B;
                        borderchecker_child3++;
                    }
                }
            }
            // Quadrant 4, bottom-right: the remaining columns and rows, which take the extra
            // column and row of an odd-sized block.
            for (i1 = W_child1; i1 < W_child1 + W_child2; i1++)
            {
                for (j1 = H_child1; j1 < H_child1 + H_child2; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }


                    if (capChecker)
                    {
                        summR_child4 = summR_child4 + c.R;
                        summG_child4 = summG_child4 + c.G;
                        summB_child4 = summB_child4 + c.B;
                        borderchecker_child4++;
                    }
                }
            }

            // Truncated to whole numbers in the same way as GetAverageColor, so a sum of 1000 over
            // 3 kept pixels gives 333.
            averageR_child1 = (int)(summR_child1 / borderchecker_child1);
            averageG_child1 = (int)(summG_child1 / borderchecker_child1);
            averageB_child1 = (int)(summB_child1 / borderchecker_child1);
            averageR_child2 = (int)(summR_child2 / borderchecker_child2);
            averageG_child2 = (int)(summG_child2 / borderchecker_child2);
            averageB_child2 = (int)(summB_child2 / borderchecker_child2);
            averageR_child3 = (int)(summR_child3 / borderchecker_child3);
            averageG_child3 = (int)(summG_child3 / borderchecker_child3);
            averageB_child3 = (int)(summB_child3 / borderchecker_child3);
            averageR_child4 = (int)(summR_child4 / borderchecker_child4);
            averageG_child4 = (int)(summG_child4 / borderchecker_child4);
            averageB_child4 = (int)(summB_child4 / borderchecker_child4);

            AverageColor_child1.R = averageR_child1;
            AverageColor_child1.G = averageG_child1;
            AverageColor_child1.B = averageB_child1;

            AverageColor_child2.R = averageR_child2;
            AverageColor_child2.G = averageG_child2;
            AverageColor_child2.B = averageB_child2;

            AverageColor_child3.R = averageR_child3;
            AverageColor_child3.G = averageG_child3;
            AverageColor_child3.B = averageB_child3;

            AverageColor_child4.R = averageR_child4;
            AverageColor_child4.G = averageG_child4;
            AverageColor_child4.B = averageB_child4;

            int averageR_child1b = Convert.ToInt32(averageR_child1);
            int averageG_child1b = Convert.ToInt32(averageG_child1);
            int averageB_child1b = Convert.ToInt32(averageB_child1);

            int averageR_child2b = Convert.ToInt32(averageR_child2);
            int averageG_child2b = Convert.ToInt32(averageG_child2);
            int averageB_child2b = Convert.ToInt32(averageB_child2);

            int averageR_child3b = Convert.ToInt32(averageR_child3);
            int averageG_child3b = Convert.ToInt32(averageG_child3);
            int averageB_child3b = Convert.ToInt32(averageB_child3);

            int averageR_child4b = Convert.ToInt32(averageR_child4);
            int averageG_child4b = Convert.ToInt32(averageG_child4);
            int averageB_child4b = Convert.ToInt32(averageB_child4);

            // The child flags come from these quadrant averages, before each child has sampled
            // anything itself.
            if (averageR_child1b >= intMaxWhite & averageG_child1b >= intMaxWhite & averageB_child1b >= intMaxWhite)
            {
                c1.IsItWhiteArea = true;
            }
            if (averageR_child2b >= intMaxWhite & averageG_child2b >= intMaxWhite & averageB_child2b >= intMaxWhite)
            {
                c2.IsItWhiteArea = true;
            }
            if (averageR_child3b >= intMaxWhite & averageG_child3b >= intMaxWhite & averageB_child3b >= intMaxWhite)
            {
                c3.IsItWhiteArea = true;
            }
            if (averageR_child4b >= intMaxWhite & averageG_child4b >= intMaxWhite & averageB_child4b >= intMaxWhite)
            {
                c4.IsItWhiteArea = true;
            }


            if (averageR_child1b <= intMinBlack & averageG_child1b <= intMinBlack & averageB_child1b <= intMinBlack)
            {
                c1.IsItBlackArea = true;
            }
            if (averageR_child2b <= intMinBlack & averageG_child2b <= intMinBlack & averageB_child2b <= intMinBlack)
            {
                c2.IsItBlackArea = true;
            }
            if (averageR_child3b <= intMinBlack & averageG_child3b <= intMinBlack & averageB_child3b <= intMinBlack)
            {
                c3.IsItBlackArea = true;
            }
            if (averageR_child4b <= intMinBlack & averageG_child4b <= intMinBlack & averageB_child4b <= intMinBlack)
            {
                c4.IsItBlackArea = true;
            }


            // The same sRGB to Lab steps as GetAverageColor, written out four times. Variables
            // without a suffix are c1's region, and suffixes 1, 2 and 3 are c2, c3 and c4.
            double var_RED = Convert.ToDouble(averageR_child1);
            double var_GREEN = Convert.ToDouble(averageG_child1);
            double var_BLUE = Convert.ToDouble(averageB_child1);
            double var_RED1 = Convert.ToDouble(averageR_child2);
            double var_GREEN1 = Convert.ToDouble(averageG_child2);
            double var_BLUE1 = Convert.ToDouble(averageB_child2);
            double var_RED2 = Convert.ToDouble(averageR_child3);
            double var_GREEN2 = Convert.ToDouble(averageG_child3);
            double var_BLUE2 = Convert.ToDouble(averageB_child3);
            double var_RED3 = Convert.ToDouble(averageR_child4);
            double var_GREEN3 = Convert.ToDouble(averageG_child4);
            double var_BLUE3 = Convert.ToDouble(averageB_child4);
            double var_X, var_Y, var_Z;
            double var_X1, var_Y1, var_Z1;
            double var_X2, var_Y2, var_Z2;
            double var_X3, var_Y3, var_Z3;
            double _11 = 0.33333333333333333333333333333333;
            var_RED = var_RED / 255; // R from 0 to 255
            var_GREEN = var_GREEN / 255; // G from 0 to 255
            var_BLUE = var_BLUE / 255; // B from 0 to 255
            var_RED1 = var_RED1 / 255; // R from 0 to 255
            var_GREEN1 = var_GREEN1 / 255; // G from 0 to 255
            var_BLUE1 = var_BLUE1 / 255; // B from 0 to 255
            var_RED2 = var_RED2 / 255; // R from 0 to 255
            var_GREEN2 = var_GREEN2 / 255; // G from 0 to 255
            var_BLUE2 = var_BLUE2 / 255; // B from 0 to 255
            var_RED3 = var_RED3 / 255; // R from 0 to 255
            var_GREEN3 = var_GREEN3 / 255; // G from 0 to 255
            var_BLUE3 = var_BLUE3 / 255; // B from 0 to 255
            if (var_RED > 0.04045)
                var_RED = Math.Pow((var_RED + 0.055) / 1.055, 2.4);
            else
                var_RED = var_RED / 12.92;
            if (var_GREEN > 0.04045)
                var_GREEN = Math.Pow((var_GREEN + 0.055) / 1.055, 2.4);
            else
                var_GREEN = var_GREEN / 12.92;
            if (var_BLUE > 0.04045)
                var_BLUE = Math.Pow((var_BLUE + 0.055) / 1.055, 2.4);
            else
                var_BLUE = var_BLUE / 12.92;
            var_RED = var_RED * 100;
            var_GREEN = var_GREEN * 100;
            var_BLUE = var_BLUE * 100;
            double X = var_RED * 0.4124 + var_GREEN * 0.3576 + var_BLUE * 0.1805;
            double Y = var_RED * 0.2126 + var_GREEN * 0.7152 + var_BLUE * 0.0722;
            double Z = var_RED * 0.0193 + var_GREEN * 0.1192 + var_BLUE * 0.9505;
            if (var_RED1 > 0.04045)
                var_RED1 = Math.Pow((var_RED1 + 0.055) / 1.055, 2.4);
            else
                var_RED1 = var_RED1 / 12.92;
            if (var_GREEN1 > 0.04045)
                var_GREEN1 = Math.Pow((var_GREEN1 + 0.055) / 1.055, 2.4);
            else
                var_GREEN1 = var_GREEN1 / 12.92;
            if (var_BLUE1 > 0.04045)
                var_BLUE1 = Math.Pow((var_BLUE1 + 0.055) / 1.055, 2.4);
            else
                var_BLUE1 = var_BLUE1 / 12.92;
            var_RED1 = var_RED1 * 100;
            var_GREEN1 = var_GREEN1 * 100;
            var_BLUE1 = var_BLUE1 * 100;
            double X1 = var_RED1 * 0.4124 + var_GREEN1 * 0.3576 + var_BLUE1 * 0.1805;
            double Y1 = var_RED1 * 0.2126 + var_GREEN1 * 0.7152 + var_BLUE1 * 0.0722;
            double Z1 = var_RED1 * 0.0193 + var_GREEN1 * 0.1192 + var_BLUE1 * 0.9505;
            if (var_RED2 > 0.04045)
                var_RED2 = Math.Pow((var_RED2 + 0.055) / 1.055, 2.4);
            else
                var_RED2 = var_RED2 / 12.92;
            if (var_GREEN2 > 0.04045)
                var_GREEN2 = Math.Pow((var_GREEN2 + 0.055) / 1.055, 2.4);
            else
                var_GREEN2 = var_GREEN2 / 12.92;
            if (var_BLUE2 > 0.04045)
                var_BLUE2 = Math.Pow((var_BLUE2 + 0.055) / 1.055, 2.4);
            else
                var_BLUE2 = var_BLUE2 / 12.92;
            var_RED2 = var_RED2 * 100;
            var_GREEN2 = var_GREEN2 * 100;
            var_BLUE2 = var_BLUE2 * 100;
            double X2 = var_RED2 * 0.4124 + var_GREEN2 * 0.3576 + var_BLUE2 * 0.1805;
            double Y2 = var_RED2 * 0.2126 + var_GREEN2 * 0.7152 + var_BLUE2 * 0.0722;
            double Z2 = var_RED2 * 0.0193 + var_GREEN2 * 0.1192 + var_BLUE2 * 0.9505;
            if (var_RED3 > 0.04045)
                var_RED3 = Math.Pow((var_RED3 + 0.055) / 1.055, 2.4);
            else
                var_RED3 = var_RED3 / 12.92;
            if (var_GREEN3 > 0.04045)
                var_GREEN3 = Math.Pow((var_GREEN3 + 0.055) / 1.055, 2.4);
            else
                var_GREEN3 = var_GREEN3 / 12.92;
            if (var_BLUE3 > 0.04045)
                var_BLUE3 = Math.Pow((var_BLUE3 + 0.055) / 1.055, 2.4);
            else
                var_BLUE3 = var_BLUE3 / 12.92;
            var_RED3 = var_RED3 * 100;
            var_GREEN3 = var_GREEN3 * 100;
            var_BLUE3 = var_BLUE3 * 100;
            double X3 = var_RED3 * 0.4124 + var_GREEN3 * 0.3576 + var_BLUE3 * 0.1805;
            double Y3 = var_RED3 * 0.2126 + var_GREEN3 * 0.7152 + var_BLUE3 * 0.0722;
            double Z3 = var_RED3 * 0.0193 + var_GREEN3 * 0.1192 + var_BLUE3 * 0.9505;
            double _95047 = Convert.ToDouble(95.047);
            double _1000 = Convert.ToDouble(100.000);
            double _108883 = Convert.ToDouble(108.883);
            var_X = X / _95047;
            var_Y = Y / _1000;
            var_Z = Z / _108883;
            if (var_X > 0.008856)
                var_X = Math.Pow(var_X, _11);
            else
                var_X = (7.787 * var_X) + (16.0 / 116.0);
            if (var_Y > 0.008856)
                var_Y = Math.Pow(var_Y, _11);
            else
                var_Y = (7.787 * var_Y) + (16.0 / 116.0);
            if (var_Z > 0.008856)
                var_Z = Math.Pow(var_Z, _11);
            else
                var_Z = (7.787 * var_Z) + (16.0 / 116.0);
            double _CIE_L = (116 * var_Y) - 16;
            double _CIE_a = 500 * (var_X - var_Y);
            double __cie_b = 200 * (var_Y - var_Z);
            var_X1 = X1 / _95047;
            var_Y1 = Y1 / _1000;
            var_Z1 = Z1 / _108883;
            if (var_X1 > 0.008856)
                var_X1 = Math.Pow(var_X1, _11);
            else
                var_X1 = (7.787 * var_X1) + (16.0 / 116.0);
            if (var_Y1 > 0.008856)
                var_Y1 = Math.Pow(var_Y1, _11);
            else
                var_Y1 = (7.787 * var_Y1) + (16.0 / 116.0);
            if (var_Z1 > 0.008856)
                var_Z1 = Math.Pow(var_Z1, _11);
            else
                var_Z1 = (7.787 * var_Z1) + (16.0 / 116.0);
            double _CIE_L1 = (116 * var_Y1) - 16;
            double _CIE_a1 = 500 * (var_X1 - var_Y1);
            double __cie_b1 = 200 * (var_Y1 - var_Z1);
            var_X2 = X2 / _95047;
            var_Y2 = Y2 / _1000;
            var_Z2 = Z2 / _108883;
            if (var_X2 > 0.008856)
                var_X2 = Math.Pow(var_X2, _11);
            else
                var_X2 = (7.787 * var_X2) + (16.0 / 116.0);
            if (var_Y2 > 0.008856)
                var_Y2 = Math.Pow(var_Y2, _11);
            else
                var_Y2 = (7.787 * var_Y2) + (16.0 / 116.0);
            if (var_Z2 > 0.008856)
                var_Z2 = Math.Pow(var_Z2, _11);
            else
                var_Z2 = (7.787 * var_Z2) + (16.0 / 116.0);
            double _CIE_L2 = (116 * var_Y2) - 16;
            double _CIE_a2 = 500 * (var_X2 - var_Y2);
            double __cie_b2 = 200 * (var_Y2 - var_Z2);
            var_X3 = X3 / _95047;
            var_Y3 = Y3 / _1000;
            var_Z3 = Z3 / _108883;
            if (var_X3 > 0.008856)
                var_X3 = Math.Pow(var_X3, _11);
            else
                var_X3 = (7.787 * var_X3) + (16.0 / 116.0);
            if (var_Y3 > 0.008856)
                var_Y3 = Math.Pow(var_Y3, _11);
            else
                var_Y3 = (7.787 * var_Y3) + (16.0 / 116.0);
            if (var_Z3 > 0.008856)
                var_Z3 = Math.Pow(var_Z3, _11);
            else
                var_Z3 = (7.787 * var_Z3) + (16.0 / 116.0);
            double _CIE_L3 = (116 * var_Y3) - 16;
            double _CIE_a3 = 500 * (var_X3 - var_Y3);
            double __cie_b3 = 200 * (var_Y3 - var_Z3);
            Int16 corrected_CIE_L = (Int16)_CIE_L;
            Int16 corrected__CIE_a = (Int16)_CIE_a;
            Int16 corrected__cie_b = (Int16)__cie_b;
            Int16 corrected_CIE_L1 = (Int16)_CIE_L1;
            Int16 corrected__CIE_a1 = (Int16)_CIE_a1;
            Int16 corrected__cie_b1 = (Int16)__cie_b1;
            Int16 corrected_CIE_L2 = (Int16)_CIE_L2;
            Int16 corrected__CIE_a2 = (Int16)_CIE_a2;
            Int16 corrected__cie_b2 = (Int16)__cie_b2;
            Int16 corrected_CIE_L3 = (Int16)_CIE_L3;
            Int16 corrected__CIE_a3 = (Int16)_CIE_a3;
            Int16 corrected__cie_b3 = (Int16)__cie_b3;
            AverageColor_child1.l = corrected_CIE_L;
            AverageColor_child1.a = corrected__CIE_a;
            AverageColor_child1.b = corrected__cie_b;
            AverageColor_child2.l = corrected_CIE_L1;
            AverageColor_child2.a = corrected__CIE_a1;
            AverageColor_child2.b = corrected__cie_b1;
            AverageColor_child3.l = corrected_CIE_L2;
            AverageColor_child3.a = corrected__CIE_a2;
            AverageColor_child3.b = corrected__cie_b2;
            AverageColor_child4.l = corrected_CIE_L3;
            AverageColor_child4.a = corrected__CIE_a3;
            AverageColor_child4.b = corrected__cie_b3;


            // bm refers to the same bitmap as bmpCurrentBlockSRC. From here on, this block's
            // pixels exist only in the children's copies.
            bmpCurrentBlockSRC.Dispose();
            if (bm != null)
            {
                bm.Dispose();
            }
        }//GetAverageColorsForChild_

        /// <summary>
        /// The version CreateObjects calls. It builds the four quadrant children with their own
        /// bitmap copies, averages the four quadrants and a 3x3 grid from this block's pixels,
        /// converts all thirteen averages to Lab, flags white or black children, and disposes this
        /// block's bitmap. Each region is averaged over its kept pixels, or over all of its pixels
        /// when every one was cut.
        /// </summary>
        public void GetAverageColorsForChild_3x3()
        {
           

            Bitmap bm = bmpCurrentBlockSRC;

            int averageR_child1, averageG_child1, averageB_child1;
            int averageR_child2, averageG_child2, averageB_child2;
            int averageR_child3, averageG_child3, averageB_child3;
            int averageR_child4, averageG_child4, averageB_child4;

            int averageR_child3x3_1, averageG_child3x3_1, averageB_child3x3_1;
            int averageR_child3x3_2, averageG_child3x3_2, averageB_child3x3_2;
            int averageR_child3x3_3, averageG_child3x3_3, averageB_child3x3_3;
            int averageR_child3x3_4, averageG_child3x3_4, averageB_child3x3_4;
            int averageR_child3x3_5, averageG_child3x3_5, averageB_child3x3_5;
            int averageR_child3x3_6, averageG_child3x3_6, averageB_child3x3_6;
            int averageR_child3x3_7, averageG_child3x3_7, averageB_child3x3_7;
            int averageR_child3x3_8, averageG_child3x3_8, averageB_child3x3_8;
            int averageR_child3x3_9, averageG_child3x3_9, averageB_child3x3_9;

            double summB_child1 = 0;
            double summG_child1 = 0;
            double summR_child1 = 0;
            double summB_child2 = 0;
            double summG_child2 = 0;
            double summR_child2 = 0;
            double summB_child3 = 0;
            double summG_child3 = 0;
            double summR_child3 = 0;
            double summB_child4 = 0;
            double summG_child4 = 0;
            double summR_child4 = 0;

            double summB_child3x3_1 = 0;
            double summG_child3x3_1 = 0;
            double summR_child3x3_1 = 0;
            double summB_child3x3_2 = 0;
            double summG_child3x3_2 = 0;
            double summR_child3x3_2 = 0;
            double summB_child3x3_3 = 0;
            double summG_child3x3_3 = 0;
            double summR_child3x3_3 = 0;
            double summB_child3x3_4 = 0;
            double summG_child3x3_4 = 0;
            double summR_child3x3_4 = 0;
            double summB_child3x3_5 = 0;
            double summG_child3x3_5 = 0;
            double summR_child3x3_5 = 0;
            double summB_child3x3_6 = 0;
            double summG_child3x3_6 = 0;
            double summR_child3x3_6 = 0;
            double summB_child3x3_7 = 0;
            double summG_child3x3_7 = 0;
            double summR_child3x3_7 = 0;
            double summB_child3x3_8 = 0;
            double summG_child3x3_8 = 0;
            double summR_child3x3_8 = 0;
            double summB_child3x3_9 = 0;
            double summG_child3x3_9 = 0;
            double summR_child3x3_9 = 0;
            int i1, j1;
            // Sums and counts over every pixel of a region, for a region whose pixels are all cut.
            double summAllR_child1 = 0, summAllG_child1 = 0, summAllB_child1 = 0; int countAll_child1 = 0;
            double summAllR_child2 = 0, summAllG_child2 = 0, summAllB_child2 = 0; int countAll_child2 = 0;
            double summAllR_child3 = 0, summAllG_child3 = 0, summAllB_child3 = 0; int countAll_child3 = 0;
            double summAllR_child4 = 0, summAllG_child4 = 0, summAllB_child4 = 0; int countAll_child4 = 0;
            double summAllR_child3x3_1 = 0, summAllG_child3x3_1 = 0, summAllB_child3x3_1 = 0; int countAll_child3x3_1 = 0;
            double summAllR_child3x3_2 = 0, summAllG_child3x3_2 = 0, summAllB_child3x3_2 = 0; int countAll_child3x3_2 = 0;
            double summAllR_child3x3_3 = 0, summAllG_child3x3_3 = 0, summAllB_child3x3_3 = 0; int countAll_child3x3_3 = 0;
            double summAllR_child3x3_4 = 0, summAllG_child3x3_4 = 0, summAllB_child3x3_4 = 0; int countAll_child3x3_4 = 0;
            double summAllR_child3x3_5 = 0, summAllG_child3x3_5 = 0, summAllB_child3x3_5 = 0; int countAll_child3x3_5 = 0;
            double summAllR_child3x3_6 = 0, summAllG_child3x3_6 = 0, summAllB_child3x3_6 = 0; int countAll_child3x3_6 = 0;
            double summAllR_child3x3_7 = 0, summAllG_child3x3_7 = 0, summAllB_child3x3_7 = 0; int countAll_child3x3_7 = 0;
            double summAllR_child3x3_8 = 0, summAllG_child3x3_8 = 0, summAllB_child3x3_8 = 0; int countAll_child3x3_8 = 0;
            double summAllR_child3x3_9 = 0, summAllG_child3x3_9 = 0, summAllB_child3x3_9 = 0; int countAll_child3x3_9 = 0;

            // Grid columns: two are Width / 3 wide and the third takes the remainder, so a width
            // of 10 gives columns 0..2, 3..5 and 6..9. Rows are split the same way from Height, so
            // a height of 9 gives rows 0..2, 3..5 and 6..8. X_child1_3x3 and X_child1_3x3_H mark
            // where the middle column and middle row start.
            int W_child1_3x3 = bm.Width / 3;
            int X_child1_3x3 = W_child1_3x3;
            int W_child2_3x3 = bm.Width - X_child1_3x3 - W_child1_3x3;

            int H_child1_3x3 = bm.Height / 3;
            int X_child1_3x3_H = H_child1_3x3;
            int H_child2_3x3 = bm.Height - X_child1_3x3_H - H_child1_3x3;

            // Quadrants use halves instead, with the extra column or row going right or down; a
            // 10x9 block gives 5x4, 5x4, 5x5 and 5x5. A side of 1 pixel would give a zero-sized
            // quadrant, and new Bitmap rejects that size in GetCurrentBitmap, so a block needs at
            // least 2 pixels each way.
            int W_child1 = bm.Width / 2;
            int H_child1 = bm.Height / 2;
            int W_child2 = bm.Width - W_child1;
            int H_child2 = bm.Height - H_child1;

            // Each child is created around a placeholder, and the real quadrant rectangle is
            // written into it just below. The child's level, id and averages are set later, by its
            // own CreateObjects.
            c1 = new SCell(new Bitmap(1,1), 0, 0);
            c2 = new SCell(new Bitmap(1,1), 0, 0);
            c3 = new SCell(new Bitmap(1,1), 0, 0);
            c4 = new SCell(new Bitmap(1,1), 0, 0);

            c1.src_x = 0;
            c1.src_y = 0;
            c1.src_w = W_child1;
            c1.src_h = H_child1;
            c2.src_x = W_child1;
            c2.src_y = 0;
            c2.src_w = W_child2;
            c2.src_h = H_child1;
            c3.src_x = 0;
            c3.src_y = H_child1;
            c3.src_w = W_child1;
            c3.src_h = H_child2;
            c4.src_x = W_child1;
            c4.src_y = H_child1;
            c4.src_w = W_child2;
            c4.src_h = H_child2;

            // All four siblings share the shortest quadrant side; for the 10x9 example, that is 4.
            int minblocksize1 = Math.Min(Math.Min(W_child1, H_child1), Math.Min(W_child2, H_child2));

            c1.minimumwidth = minblocksize1;
            c2.minimumwidth = minblocksize1;
            c3.minimumwidth = minblocksize1;
            c4.minimumwidth = minblocksize1;

            // Each child's global corner is this block's global corner plus the quadrant's local
            // offset inside this block.
            c1.src_global_x = c1.src_x + src_global_x;
            c1.src_global_y = c1.src_y + src_global_y;
            c2.src_global_x = c2.src_x + src_global_x;
            c2.src_global_y = c2.src_y + src_global_y;
            c3.src_global_x = c3.src_x + src_global_x;
            c3.src_global_y = c3.src_y + src_global_y;
            c4.src_global_x = c4.src_x + src_global_x;
            c4.src_global_y = c4.src_y + src_global_y;

            // The 1x1 placeholders the children were made with are released first.
            c1.bmpCurrentBlockSRC.Dispose();
            c2.bmpCurrentBlockSRC.Dispose();
            c3.bmpCurrentBlockSRC.Dispose();
            c4.bmpCurrentBlockSRC.Dispose();
            // GetCurrentBitmap copies from bmpCurrentBlockSRC, so these copies must be made before
            // that bitmap is disposed at the end of this method.
            c1.bmpCurrentBlockSRC = GetCurrentBitmap(c1.src_x, c1.src_y, c1.src_w, c1.src_h);
            c2.bmpCurrentBlockSRC = GetCurrentBitmap(c2.src_x, c2.src_y, c2.src_w, c2.src_h);
            c3.bmpCurrentBlockSRC = GetCurrentBitmap(c3.src_x, c3.src_y, c3.src_w, c3.src_h);
            c4.bmpCurrentBlockSRC = GetCurrentBitmap(c4.src_x, c4.src_y, c4.src_w, c4.src_h);

            // level has not been raised yet when CreateObjects calls this method. With
            // intBeginMaxSize1024 at 1024, the root at level 1 offsets its right and lower
            // children by 512, and children at level 2 offset theirs by 256.
            int powidvalue = (int)(Math.Pow(2, level));

            c1.intOtnositKoord_x = this.intOtnositKoord_x;
            c1.intOtnositKoord_y = this.intOtnositKoord_y;

            c2.intOtnositKoord_x = this.intOtnositKoord_x + (MainForm.Instance.intBeginMaxSize1024 / powidvalue);
            c2.intOtnositKoord_y = this.intOtnositKoord_y;

            c3.intOtnositKoord_x = this.intOtnositKoord_x;
            c3.intOtnositKoord_y = this.intOtnositKoord_y + (MainForm.Instance.intBeginMaxSize1024 / powidvalue);

            c4.intOtnositKoord_x = this.intOtnositKoord_x + (MainForm.Instance.intBeginMaxSize1024 / powidvalue);
            c4.intOtnositKoord_y = this.intOtnositKoord_y + (MainForm.Instance.intBeginMaxSize1024 / powidvalue);

            summB_child1 = 0;
            summG_child1 = 0;
            summR_child1 = 0;
            summB_child2 = 0;
            summG_child2 = 0;
            summR_child2 = 0;
            summB_child3 = 0;
            summG_child3 = 0;
            summR_child3 = 0;
            summB_child4 = 0;
            summG_child4 = 0;
            summR_child4 = 0;

            summB_child3x3_1 = 0;
            summG_child3x3_1 = 0;
            summR_child3x3_1 = 0;
            summB_child3x3_2 = 0;
            summG_child3x3_2 = 0;
            summR_child3x3_2 = 0;
            summB_child3x3_3 = 0;
            summG_child3x3_3 = 0;
            summR_child3x3_3 = 0;
            summB_child3x3_4 = 0;
            summG_child3x3_4 = 0;
            summR_child3x3_4 = 0;
            summB_child3x3_5 = 0;
            summG_child3x3_5 = 0;
            summR_child3x3_5 = 0;
            summB_child3x3_6 = 0;
            summG_child3x3_6 = 0;
            summR_child3x3_6 = 0;
            summB_child3x3_7 = 0;
            summG_child3x3_7 = 0;
            summR_child3x3_7 = 0;
            summB_child3x3_8 = 0;
            summG_child3x3_8 = 0;
            summR_child3x3_8 = 0;
            summB_child3x3_9 = 0;
            summG_child3x3_9 = 0;
            summR_child3x3_9 = 0;

            int W = bm.Width;
            int H = bm.Height;

            bool capChecker = false;

            int borderchecker_child1 = 0;
            int borderchecker_child2 = 0;
            int borderchecker_child3 = 0;
            int borderchecker_child4 = 0;


            int borderchecker_child3x3_1 = 0;
            int borderchecker_child3x3_2 = 0;
            int borderchecker_child3x3_3 = 0;
            int borderchecker_child3x3_4 = 0;
            int borderchecker_child3x3_5 = 0;
            int borderchecker_child3x3_6 = 0;
            int borderchecker_child3x3_7 = 0;
            int borderchecker_child3x3_8 = 0;
            int borderchecker_child3x3_9 = 0;

            // Quadrant 1, top-left. Each pixel is added to the all-pixel totals before the cut
            // test, so the fallback after the loops has complete sums even when every pixel is
            // cut.
            for (i1 = 0; i1 < W_child1; i1++)
            {
                for (j1 = 0; j1 < H_child1; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child1 += c.R; summAllG_child1 += c.G; summAllB_child1 += c.B; countAll_child1++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child1 = summR_child1 + c.R;
                        summG_child1 = summG_child1 + c.G;
                        summB_child1 = summB_child1 + c.B;
                        borderchecker_child1++;
                    }
                }
            }
            // Quadrant 2, top-right: columns W_child1 to the right edge and the top H_child1 rows.
            // For the 10x9 example, that is columns 5..9 and rows 0..3.
            for (i1 = W_child1; i1 < W_child1 + W_child2; i1++)
            {
                for (j1 = 0; j1 < H_child1; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child2 += c.R; summAllG_child2 += c.G; summAllB_child2 += c.B; countAll_child2++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }
                    if (capChecker)
                    {
                        summR_child2 = summR_child2 + c.R;
                        summG_child2 = summG_child2 + c.G;
                        summB_child2 = summB_child2 + c.B;
                        borderchecker_child2++;
                    }
                }
            }
            // Quadrant 3, bottom-left: the left W_child1 columns and rows H_child1 to the bottom
            // edge. For the 10x9 example, that is columns 0..4 and rows 4..8.
            for (i1 = 0; i1 < W_child1; i1++)
            {
                for (j1 = H_child1; j1 < H_child1 + H_child2; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3 += c.R; summAllG_child3 += c.G; summAllB_child3 += c.B; countAll_child3++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }
                    if (capChecker)
                    {
                        summR_child3 = summR_child3 + c.R;
                        summG_child3 = summG_child3 + c.G;
                        summB_child3 = summB_child3 + c.B;
                        borderchecker_child3++;
                    }
                }
            }
            // Quadrant 4, bottom-right: columns 5..9 and rows 4..8 in the 10x9 example.
            for (i1 = W_child1; i1 < W_child1 + W_child2; i1++)
            {
                for (j1 = H_child1; j1 < H_child1 + H_child2; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child4 += c.R; summAllG_child4 += c.G; summAllB_child4 += c.B; countAll_child4++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child4 = summR_child4 + c.R;
                        summG_child4 = summG_child4 + c.G;
                        summB_child4 = summB_child4 + c.B;
                        borderchecker_child4++;
                    }
                }
            }



            // Grid cell 1, top-left: columns 0..2 and rows 0..2 in the 10x9 example. The grid
            // cells reuse the same cut rule and all-pixel totals as the quadrants.
            for (i1 = 0; i1 < W_child1_3x3; i1++)
            {
                for (j1 = 0; j1 < H_child1_3x3; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3x3_1 += c.R; summAllG_child3x3_1 += c.G; summAllB_child3x3_1 += c.B; countAll_child3x3_1++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child3x3_1 = summR_child3x3_1 + c.R;
                        summG_child3x3_1 = summG_child3x3_1 + c.G;
                        summB_child3x3_1 = summB_child3x3_1 + c.B;
                        borderchecker_child3x3_1++;
                    }
                }
            }
            // Grid cell 2, top-middle: columns X_child1_3x3 to X_child1_3x3 + W_child1_3x3 − 1,
            // which are 3..5 in the example, over the top rows.
            for (i1 = X_child1_3x3; i1 < X_child1_3x3 + W_child1_3x3; i1++)
            {
                for (j1 = 0; j1 < H_child1_3x3; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3x3_2 += c.R; summAllG_child3x3_2 += c.G; summAllB_child3x3_2 += c.B; countAll_child3x3_2++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }
                    if (capChecker)
                    {
                        summR_child3x3_2 = summR_child3x3_2 + c.R;
                        summG_child3x3_2 = summG_child3x3_2 + c.G;
                        summB_child3x3_2 = summB_child3x3_2 + c.B;
                        borderchecker_child3x3_2++;
                    }
                }
            }
            // Grid cell 3, top-right: the remainder column band, 6..9 in the example, so it can be
            // wider than the other two.
            for (i1 = X_child1_3x3 + W_child1_3x3; i1 < X_child1_3x3 + W_child1_3x3 + W_child2_3x3; i1++)
            {
                for (j1 = 0; j1 < H_child1_3x3; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3x3_3 += c.R; summAllG_child3x3_3 += c.G; summAllB_child3x3_3 += c.B; countAll_child3x3_3++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child3x3_3 = summR_child3x3_3 + c.R;
                        summG_child3x3_3 = summG_child3x3_3 + c.G;
                        summB_child3x3_3 = summB_child3x3_3 + c.B;
                        borderchecker_child3x3_3++;
                    }
                }
            }
            // Grid cell 4, middle-left: columns 0..2 and the middle row band, rows 3..5 in the
            // example.
            for (i1 = 0; i1 < W_child1_3x3; i1++)
            {
                for (j1 = X_child1_3x3_H; j1 < X_child1_3x3_H + H_child1_3x3; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3x3_4 += c.R; summAllG_child3x3_4 += c.G; summAllB_child3x3_4 += c.B; countAll_child3x3_4++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child3x3_4 = summR_child3x3_4 + c.R;
                        summG_child3x3_4 = summG_child3x3_4 + c.G;
                        summB_child3x3_4 = summB_child3x3_4 + c.B;
                        borderchecker_child3x3_4++;
                    }
                }
            }
            // Grid cell 5, the centre: the middle column band and the middle row band.
            for (i1 = X_child1_3x3; i1 < X_child1_3x3 + W_child1_3x3; i1++)
            {
                for (j1 = X_child1_3x3_H; j1 < X_child1_3x3_H + H_child1_3x3; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3x3_5 += c.R; summAllG_child3x3_5 += c.G; summAllB_child3x3_5 += c.B; countAll_child3x3_5++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }


                    if (capChecker)
                    {
                        summR_child3x3_5 = summR_child3x3_5 + c.R;
                        summG_child3x3_5 = summG_child3x3_5 + c.G;
                        summB_child3x3_5 = summB_child3x3_5 + c.B;
                        borderchecker_child3x3_5++;
                    }
                }
            }
            // Grid cell 6, middle-right: the remainder column band over the middle row band.
            for (i1 = X_child1_3x3 + W_child1_3x3; i1 < X_child1_3x3 + W_child1_3x3 + W_child2_3x3; i1++)
            {
                for (j1 = X_child1_3x3_H; j1 < X_child1_3x3_H + H_child1_3x3; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3x3_6 += c.R; summAllG_child3x3_6 += c.G; summAllB_child3x3_6 += c.B; countAll_child3x3_6++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child3x3_6 = summR_child3x3_6 + c.R;
                        summG_child3x3_6 = summG_child3x3_6 + c.G;
                        summB_child3x3_6 = summB_child3x3_6 + c.B;
                        borderchecker_child3x3_6++;
                    }
                }
            }
            // Grid cell 7, bottom-left: the remainder row band, rows 6..8 in the example, over the
            // left columns.
            for (i1 = 0; i1 < W_child1_3x3; i1++)
            {
                for (j1 = X_child1_3x3_H + H_child1_3x3; j1 < X_child1_3x3_H + H_child1_3x3 + H_child2_3x3; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3x3_7 += c.R; summAllG_child3x3_7 += c.G; summAllB_child3x3_7 += c.B; countAll_child3x3_7++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }
                    if (capChecker)
                    {
                        summR_child3x3_7 = summR_child3x3_7 + c.R;
                        summG_child3x3_7 = summG_child3x3_7 + c.G;
                        summB_child3x3_7 = summB_child3x3_7 + c.B;
                        borderchecker_child3x3_7++;
                    }
                }
            }
            // Grid cell 8, bottom-middle: the middle column band over the remainder row band.
            for (i1 = X_child1_3x3; i1 < X_child1_3x3 + W_child1_3x3; i1++)
            {
                for (j1 = X_child1_3x3_H + H_child1_3x3; j1 < X_child1_3x3_H + H_child1_3x3 + H_child2_3x3; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3x3_8 += c.R; summAllG_child3x3_8 += c.G; summAllB_child3x3_8 += c.B; countAll_child3x3_8++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child3x3_8 = summR_child3x3_8 + c.R;
                        summG_child3x3_8 = summG_child3x3_8 + c.G;
                        summB_child3x3_8 = summB_child3x3_8 + c.B;
                        borderchecker_child3x3_8++;
                    }
                }
            }
            // Grid cell 9, bottom-right: the remainder column and row bands together, which is the
            // largest cell when neither side divides by 3.
            for (i1 = X_child1_3x3 + W_child1_3x3; i1 < X_child1_3x3 + W_child1_3x3 + W_child2_3x3; i1++)
            {
                for (j1 = X_child1_3x3_H + H_child1_3x3; j1 < X_child1_3x3_H + H_child1_3x3 + H_child2_3x3; j1++)
                {
                    capChecker = true;
                    Color c = bm.GetPixel(i1, j1);
                    summAllR_child3x3_9 += c.R; summAllG_child3x3_9 += c.G; summAllB_child3x3_9 += c.B; countAll_child3x3_9++;
                    if (MainForm.Instance.isCutWhites)
                    {
                        if (c.R >= intMaxWhite & c.G >= intMaxWhite & c.B >= intMaxWhite)
                        {
                            capChecker = false;
                        }
                    }
                    if (MainForm.Instance.isCutBlacks)
                    {
                        if (c.R <= intMinBlack & c.G <= intMinBlack & c.B <= intMinBlack)
                        {
                            capChecker = false;
                        }
                    }

                    if (capChecker)
                    {
                        summR_child3x3_9 = summR_child3x3_9 + c.R;
                        summG_child3x3_9 = summG_child3x3_9 + c.G;
                        summB_child3x3_9 = summB_child3x3_9 + c.B;
                        borderchecker_child3x3_9++;
                    }
                }
            }



            // A region whose pixels were all cut is averaged over all of them; one with no pixels
            // at all counts as 0.
            if (borderchecker_child1 == 0) { summR_child1 = summAllR_child1; summG_child1 = summAllG_child1; summB_child1 = summAllB_child1; borderchecker_child1 = Math.Max(1, countAll_child1); }
            if (borderchecker_child2 == 0) { summR_child2 = summAllR_child2; summG_child2 = summAllG_child2; summB_child2 = summAllB_child2; borderchecker_child2 = Math.Max(1, countAll_child2); }
            if (borderchecker_child3 == 0) { summR_child3 = summAllR_child3; summG_child3 = summAllG_child3; summB_child3 = summAllB_child3; borderchecker_child3 = Math.Max(1, countAll_child3); }
            if (borderchecker_child4 == 0) { summR_child4 = summAllR_child4; summG_child4 = summAllG_child4; summB_child4 = summAllB_child4; borderchecker_child4 = Math.Max(1, countAll_child4); }
            if (borderchecker_child3x3_1 == 0) { summR_child3x3_1 = summAllR_child3x3_1; summG_child3x3_1 = summAllG_child3x3_1; summB_child3x3_1 = summAllB_child3x3_1; borderchecker_child3x3_1 = Math.Max(1, countAll_child3x3_1); }
            if (borderchecker_child3x3_2 == 0) { summR_child3x3_2 = summAllR_child3x3_2; summG_child3x3_2 = summAllG_child3x3_2; summB_child3x3_2 = summAllB_child3x3_2; borderchecker_child3x3_2 = Math.Max(1, countAll_child3x3_2); }
            if (borderchecker_child3x3_3 == 0) { summR_child3x3_3 = summAllR_child3x3_3; summG_child3x3_3 = summAllG_child3x3_3; summB_child3x3_3 = summAllB_child3x3_3; borderchecker_child3x3_3 = Math.Max(1, countAll_child3x3_3); }
            if (borderchecker_child3x3_4 == 0) { summR_child3x3_4 = summAllR_child3x3_4; summG_child3x3_4 = summAllG_child3x3_4; summB_child3x3_4 = summAllB_child3x3_4; borderchecker_child3x3_4 = Math.Max(1, countAll_child3x3_4); }
            if (borderchecker_child3x3_5 == 0) { summR_child3x3_5 = summAllR_child3x3_5; summG_child3x3_5 = summAllG_child3x3_5; summB_child3x3_5 = summAllB_child3x3_5; borderchecker_child3x3_5 = Math.Max(1, countAll_child3x3_5); }
            if (borderchecker_child3x3_6 == 0) { summR_child3x3_6 = summAllR_child3x3_6; summG_child3x3_6 = summAllG_child3x3_6; summB_child3x3_6 = summAllB_child3x3_6; borderchecker_child3x3_6 = Math.Max(1, countAll_child3x3_6); }
            if (borderchecker_child3x3_7 == 0) { summR_child3x3_7 = summAllR_child3x3_7; summG_child3x3_7 = summAllG_child3x3_7; summB_child3x3_7 = summAllB_child3x3_7; borderchecker_child3x3_7 = Math.Max(1, countAll_child3x3_7); }
            if (borderchecker_child3x3_8 == 0) { summR_child3x3_8 = summAllR_child3x3_8; summG_child3x3_8 = summAllG_child3x3_8; summB_child3x3_8 = summAllB_child3x3_8; borderchecker_child3x3_8 = Math.Max(1, countAll_child3x3_8); }
            if (borderchecker_child3x3_9 == 0) { summR_child3x3_9 = summAllR_child3x3_9; summG_child3x3_9 = summAllG_child3x3_9; summB_child3x3_9 = summAllB_child3x3_9; borderchecker_child3x3_9 = Math.Max(1, countAll_child3x3_9); }
            // Truncated to whole numbers, so a kept-pixel sum of 1000 over 3 pixels gives 333.
            averageR_child1 = (int)(summR_child1 / borderchecker_child1);
            averageG_child1 = (int)(summG_child1 / borderchecker_child1);
            averageB_child1 = (int)(summB_child1 / borderchecker_child1);
            averageR_child2 = (int)(summR_child2 / borderchecker_child2);
            averageG_child2 = (int)(summG_child2 / borderchecker_child2);
            averageB_child2 = (int)(summB_child2 / borderchecker_child2);
            averageR_child3 = (int)(summR_child3 / borderchecker_child3);
            averageG_child3 = (int)(summG_child3 / borderchecker_child3);
            averageB_child3 = (int)(summB_child3 / borderchecker_child3);
            averageR_child4 = (int)(summR_child4 / borderchecker_child4);
            averageG_child4 = (int)(summG_child4 / borderchecker_child4);
            averageB_child4 = (int)(summB_child4 / borderchecker_child4);

            averageR_child3x3_1 = (int)(summR_child3x3_1 / borderchecker_child3x3_1);
            averageG_child3x3_1 = (int)(summG_child3x3_1 / borderchecker_child3x3_1);
            averageB_child3x3_1 = (int)(summB_child3x3_1 / borderchecker_child3x3_1);
            averageR_child3x3_2 = (int)(summR_child3x3_2 / borderchecker_child3x3_2);
            averageG_child3x3_2 = (int)(summG_child3x3_2 / borderchecker_child3x3_2);
            averageB_child3x3_2 = (int)(summB_child3x3_2 / borderchecker_child3x3_2);
            averageR_child3x3_3 = (int)(summR_child3x3_3 / borderchecker_child3x3_3);
            averageG_child3x3_3 = (int)(summG_child3x3_3 / borderchecker_child3x3_3);
            averageB_child3x3_3 = (int)(summB_child3x3_3 / borderchecker_child3x3_3);
            averageR_child3x3_4 = (int)(summR_child3x3_4 / borderchecker_child3x3_4);
            averageG_child3x3_4 = (int)(summG_child3x3_4 / borderchecker_child3x3_4);
            averageB_child3x3_4 = (int)(summB_child3x3_4 / borderchecker_child3x3_4);
            averageR_child3x3_5 = (int)(summR_child3x3_5 / borderchecker_child3x3_5);
            averageG_child3x3_5 = (int)(summG_child3x3_5 / borderchecker_child3x3_5);
            averageB_child3x3_5 = (int)(summB_child3x3_5 / borderchecker_child3x3_5);
            averageR_child3x3_6 = (int)(summR_child3x3_6 / borderchecker_child3x3_6);
            averageG_child3x3_6 = (int)(summG_child3x3_6 / borderchecker_child3x3_6);
            averageB_child3x3_6 = (int)(summB_child3x3_6 / borderchecker_child3x3_6);
            averageR_child3x3_7 = (int)(summR_child3x3_7 / borderchecker_child3x3_7);
            averageG_child3x3_7 = (int)(summG_child3x3_7 / borderchecker_child3x3_7);
            averageB_child3x3_7 = (int)(summB_child3x3_7 / borderchecker_child3x3_7);
            averageR_child3x3_8 = (int)(summR_child3x3_8 / borderchecker_child3x3_8);
            averageG_child3x3_8 = (int)(summG_child3x3_8 / borderchecker_child3x3_8);
            averageB_child3x3_8 = (int)(summB_child3x3_8 / borderchecker_child3x3_8);
            averageR_child3x3_9 = (int)(summR_child3x3_9 / borderchecker_child3x3_9);
            averageG_child3x3_9 = (int)(summG_child3x3_9 / borderchecker_child3x3_9);
            averageB_child3x3_9 = (int)(summB_child3x3_9 / borderchecker_child3x3_9);

            AverageColor_child1.R = averageR_child1;
            AverageColor_child1.G = averageG_child1;
            AverageColor_child1.B = averageB_child1;

            AverageColor_child2.R = averageR_child2;
            AverageColor_child2.G = averageG_child2;
            AverageColor_child2.B = averageB_child2;

            AverageColor_child3.R = averageR_child3;
            AverageColor_child3.G = averageG_child3;
            AverageColor_child3.B = averageB_child3;

            AverageColor_child4.R = averageR_child4;
            AverageColor_child4.G = averageG_child4;
            AverageColor_child4.B = averageB_child4;


            // Only RGB is stored for the grid cells at this point. Their Lab values are filled by
            // RGBtoLABinColorMetric below, while the quadrants' Lab values are computed inline
            // further down.
            AverageColor_child3x3_1.R = averageR_child3x3_1;
            AverageColor_child3x3_1.G = averageG_child3x3_1;
            AverageColor_child3x3_1.B = averageB_child3x3_1;

            AverageColor_child3x3_2.R = averageR_child3x3_2;
            AverageColor_child3x3_2.G = averageG_child3x3_2;
            AverageColor_child3x3_2.B = averageB_child3x3_2;

            AverageColor_child3x3_3.R = averageR_child3x3_3;
            AverageColor_child3x3_3.G = averageG_child3x3_3;
            AverageColor_child3x3_3.B = averageB_child3x3_3;

            AverageColor_child3x3_4.R = averageR_child3x3_4;
            AverageColor_child3x3_4.G = averageG_child3x3_4;
            AverageColor_child3x3_4.B = averageB_child3x3_4;

            AverageColor_child3x3_5.R = averageR_child3x3_5;
            AverageColor_child3x3_5.G = averageG_child3x3_5;
            AverageColor_child3x3_5.B = averageB_child3x3_5;

            AverageColor_child3x3_6.R = averageR_child3x3_6;
            AverageColor_child3x3_6.G = averageG_child3x3_6;
            AverageColor_child3x3_6.B = averageB_child3x3_6;

            AverageColor_child3x3_7.R = averageR_child3x3_7;
            AverageColor_child3x3_7.G = averageG_child3x3_7;
            AverageColor_child3x3_7.B = averageB_child3x3_7;

            AverageColor_child3x3_8.R = averageR_child3x3_8;
            AverageColor_child3x3_8.G = averageG_child3x3_8;
            AverageColor_child3x3_8.B = averageB_child3x3_8;

            AverageColor_child3x3_9.R = averageR_child3x3_9;
            AverageColor_child3x3_9.G = averageG_child3x3_9;
            AverageColor_child3x3_9.B = averageB_child3x3_9;

            // Whole-number copies of the quadrant averages, used for the white and black tests on
            // the children.
            int averageR_child1b = Convert.ToInt32(averageR_child1);
            int averageG_child1b = Convert.ToInt32(averageG_child1);
            int averageB_child1b = Convert.ToInt32(averageB_child1);

            int averageR_child2b = Convert.ToInt32(averageR_child2);
            int averageG_child2b = Convert.ToInt32(averageG_child2);
            int averageB_child2b = Convert.ToInt32(averageB_child2);

            int averageR_child3b = Convert.ToInt32(averageR_child3);
            int averageG_child3b = Convert.ToInt32(averageG_child3);
            int averageB_child3b = Convert.ToInt32(averageB_child3);

            int averageR_child4b = Convert.ToInt32(averageR_child4);
            int averageG_child4b = Convert.ToInt32(averageG_child4);
            int averageB_child4b = Convert.ToInt32(averageB_child4);

            // Passed by ref, so the field itself receives l, a and b; the R, G and B set above are
            // not changed.
            RGBtoLABinColorMetric(averageR_child3x3_1, averageG_child3x3_1, averageB_child3x3_1, ref AverageColor_child3x3_1);
            RGBtoLABinColorMetric(averageR_child3x3_2, averageG_child3x3_2, averageB_child3x3_2, ref AverageColor_child3x3_2);
            RGBtoLABinColorMetric(averageR_child3x3_3, averageG_child3x3_3, averageB_child3x3_3, ref AverageColor_child3x3_3);
            RGBtoLABinColorMetric(averageR_child3x3_4, averageG_child3x3_4, averageB_child3x3_4, ref AverageColor_child3x3_4);
            RGBtoLABinColorMetric(averageR_child3x3_5, averageG_child3x3_5, averageB_child3x3_5, ref AverageColor_child3x3_5);
            RGBtoLABinColorMetric(averageR_child3x3_6, averageG_child3x3_6, averageB_child3x3_6, ref AverageColor_child3x3_6);
            RGBtoLABinColorMetric(averageR_child3x3_7, averageG_child3x3_7, averageB_child3x3_7, ref AverageColor_child3x3_7);
            RGBtoLABinColorMetric(averageR_child3x3_8, averageG_child3x3_8, averageB_child3x3_8, ref AverageColor_child3x3_8);
            RGBtoLABinColorMetric(averageR_child3x3_9, averageG_child3x3_9, averageB_child3x3_9, ref AverageColor_child3x3_9);

            // The child's own GetAverageColor, run later by CreateObjects, can set the same flags
            // again from its own pixels. Neither step ever clears them.
            if (averageR_child1b >= intMaxWhite & averageG_child1b >= intMaxWhite & averageB_child1b >= intMaxWhite)
            {
                c1.IsItWhiteArea = true;
            }
            if (averageR_child2b >= intMaxWhite & averageG_child2b >= intMaxWhite & averageB_child2b >= intMaxWhite)
            {
                c2.IsItWhiteArea = true;
            }
            if (averageR_child3b >= intMaxWhite & averageG_child3b >= intMaxWhite & averageB_child3b >= intMaxWhite)
            {
                c3.IsItWhiteArea = true;
            }
            if (averageR_child4b >= intMaxWhite & averageG_child4b >= intMaxWhite & averageB_child4b >= intMaxWhite)
            {
                c4.IsItWhiteArea = true;
            }


            if (averageR_child1b <= intMinBlack & averageG_child1b <= intMinBlack & averageB_child1b <= intMinBlack)
            {
                c1.IsItBlackArea = true;
            }
            if (averageR_child2b <= intMinBlack & averageG_child2b <= intMinBlack & averageB_child2b <= intMinBlack)
            {
                c2.IsItBlackArea = true;
            }
            if (averageR_child3b <= intMinBlack & averageG_child3b <= intMinBlack & averageB_child3b <= intMinBlack)
            {
                c3.IsItBlackArea = true;
            }
            if (averageR_child4b <= intMinBlack & averageG_child4b <= intMinBlack & averageB_child4b <= intMinBlack)
            {
                c4.IsItBlackArea = true;
            }


            // The same sRGB to Lab steps and constants as GetAverageColor, written out for the
            // four quadrants. Variables without a suffix are c1's region, and suffixes 1, 2 and 3
            // are c2, c3 and c4.
            double var_RED = Convert.ToDouble(averageR_child1);
            double var_GREEN = Convert.ToDouble(averageG_child1);
            double var_BLUE = Convert.ToDouble(averageB_child1);
            double var_RED1 = Convert.ToDouble(averageR_child2);
            double var_GREEN1 = Convert.ToDouble(averageG_child2);
            double var_BLUE1 = Convert.ToDouble(averageB_child2);
            double var_RED2 = Convert.ToDouble(averageR_child3);
            double var_GREEN2 = Convert.ToDouble(averageG_child3);
            double var_BLUE2 = Convert.ToDouble(averageB_child3);
            double var_RED3 = Convert.ToDouble(averageR_child4);
            double var_GREEN3 = Convert.ToDouble(averageG_child4);
            double var_BLUE3 = Convert.ToDouble(averageB_child4);

            double var_X, var_Y, var_Z;
            double var_X1, var_Y1, var_Z1;
            double var_X2, var_Y2, var_Z2;
            double var_X3, var_Y3, var_Z3;
            double _11 = 0.33333333333333333333333333333333;
            var_RED = var_RED / 255; // R from 0 to 255
            var_GREEN = var_GREEN / 255; // G from 0 to 255
            var_BLUE = var_BLUE / 255; // B from 0 to 255
            var_RED1 = var_RED1 / 255; // R from 0 to 255
            var_GREEN1 = var_GREEN1 / 255; // G from 0 to 255
            var_BLUE1 = var_BLUE1 / 255; // B from 0 to 255
            var_RED2 = var_RED2 / 255; // R from 0 to 255
            var_GREEN2 = var_GREEN2 / 255; // G from 0 to 255
            var_BLUE2 = var_BLUE2 / 255; // B from 0 to 255
            var_RED3 = var_RED3 / 255; // R from 0 to 255
            var_GREEN3 = var_GREEN3 / 255; // G from 0 to 255
            var_BLUE3 = var_BLUE3 / 255; // B from 0 to 255
            if (var_RED > 0.04045)
                var_RED = Math.Pow((var_RED + 0.055) / 1.055, 2.4);
            else
                var_RED = var_RED / 12.92;
            if (var_GREEN > 0.04045)
                var_GREEN = Math.Pow((var_GREEN + 0.055) / 1.055, 2.4);
            else
                var_GREEN = var_GREEN / 12.92;
            if (var_BLUE > 0.04045)
                var_BLUE = Math.Pow((var_BLUE + 0.055) / 1.055, 2.4);
            else
                var_BLUE = var_BLUE / 12.92;
            var_RED = var_RED * 100;
            var_GREEN = var_GREEN * 100;
            var_BLUE = var_BLUE * 100;
            double X = var_RED * 0.4124 + var_GREEN * 0.3576 + var_BLUE * 0.1805;
            double Y = var_RED * 0.2126 + var_GREEN * 0.7152 + var_BLUE * 0.0722;
            double Z = var_RED * 0.0193 + var_GREEN * 0.1192 + var_BLUE * 0.9505;

            if (var_RED1 > 0.04045)
                var_RED1 = Math.Pow((var_RED1 + 0.055) / 1.055, 2.4);
            else
                var_RED1 = var_RED1 / 12.92;
            if (var_GREEN1 > 0.04045)
                var_GREEN1 = Math.Pow((var_GREEN1 + 0.055) / 1.055, 2.4);
            else
                var_GREEN1 = var_GREEN1 / 12.92;
            if (var_BLUE1 > 0.04045)
                var_BLUE1 = Math.Pow((var_BLUE1 + 0.055) / 1.055, 2.4);
            else
                var_BLUE1 = var_BLUE1 / 12.92;
            var_RED1 = var_RED1 * 100;
            var_GREEN1 = var_GREEN1 * 100;
            var_BLUE1 = var_BLUE1 * 100;
            double X1 = var_RED1 * 0.4124 + var_GREEN1 * 0.3576 + var_BLUE1 * 0.1805;
            double Y1 = var_RED1 * 0.2126 + var_GREEN1 * 0.7152 + var_BLUE1 * 0.0722;
            double Z1 = var_RED1 * 0.0193 + var_GREEN1 * 0.1192 + var_BLUE1 * 0.9505;

            if (var_RED2 > 0.04045)
                var_RED2 = Math.Pow((var_RED2 + 0.055) / 1.055, 2.4);
            else
                var_RED2 = var_RED2 / 12.92;
            if (var_GREEN2 > 0.04045)
                var_GREEN2 = Math.Pow((var_GREEN2 + 0.055) / 1.055, 2.4);
            else
                var_GREEN2 = var_GREEN2 / 12.92;
            if (var_BLUE2 > 0.04045)
                var_BLUE2 = Math.Pow((var_BLUE2 + 0.055) / 1.055, 2.4);
            else
                var_BLUE2 = var_BLUE2 / 12.92;
            var_RED2 = var_RED2 * 100;
            var_GREEN2 = var_GREEN2 * 100;
            var_BLUE2 = var_BLUE2 * 100;
            double X2 = var_RED2 * 0.4124 + var_GREEN2 * 0.3576 + var_BLUE2 * 0.1805;
            double Y2 = var_RED2 * 0.2126 + var_GREEN2 * 0.7152 + var_BLUE2 * 0.0722;
            double Z2 = var_RED2 * 0.0193 + var_GREEN2 * 0.1192 + var_BLUE2 * 0.9505;

            if (var_RED3 > 0.04045)
                var_RED3 = Math.Pow((var_RED3 + 0.055) / 1.055, 2.4);
            else
                var_RED3 = var_RED3 / 12.92;
            if (var_GREEN3 > 0.04045)
                var_GREEN3 = Math.Pow((var_GREEN3 + 0.055) / 1.055, 2.4);
            else
                var_GREEN3 = var_GREEN3 / 12.92;
            if (var_BLUE3 > 0.04045)
                var_BLUE3 = Math.Pow((var_BLUE3 + 0.055) / 1.055, 2.4);
            else
                var_BLUE3 = var_BLUE3 / 12.92;
            var_RED3 = var_RED3 * 100;
            var_GREEN3 = var_GREEN3 * 100;
            var_BLUE3 = var_BLUE3 * 100;
            double X3 = var_RED3 * 0.4124 + var_GREEN3 * 0.3576 + var_BLUE3 * 0.1805;
            double Y3 = var_RED3 * 0.2126 + var_GREEN3 * 0.7152 + var_BLUE3 * 0.0722;
            double Z3 = var_RED3 * 0.0193 + var_GREEN3 * 0.1192 + var_BLUE3 * 0.9505;
            double _95047 = Convert.ToDouble(95.047);
            double _1000 = Convert.ToDouble(100.000);
            double _108883 = Convert.ToDouble(108.883);
            var_X = X / _95047;
            var_Y = Y / _1000;
            var_Z = Z / _108883;
            if (var_X > 0.008856)
                var_X = Math.Pow(var_X, _11);
            else
                var_X = (7.787 * var_X) + (16.0 / 116.0);
            if (var_Y > 0.008856)
                var_Y = Math.Pow(var_Y, _11);
            else
                var_Y = (7.787 * var_Y) + (16.0 / 116.0);
            if (var_Z > 0.008856)
                var_Z = Math.Pow(var_Z, _11);
            else
                var_Z = (7.787 * var_Z) + (16.0 / 116.0);
            double _CIE_L = (116 * var_Y) - 16;
            double _CIE_a = 500 * (var_X - var_Y);
            double __cie_b = 200 * (var_Y - var_Z);

            var_X1 = X1 / _95047;
            var_Y1 = Y1 / _1000;
            var_Z1 = Z1 / _108883;
            if (var_X1 > 0.008856)
                var_X1 = Math.Pow(var_X1, _11);
            else
                var_X1 = (7.787 * var_X1) + (16.0 / 116.0);
            if (var_Y1 > 0.008856)
                var_Y1 = Math.Pow(var_Y1, _11);
            else
                var_Y1 = (7.787 * var_Y1) + (16.0 / 116.0);
            if (var_Z1 > 0.008856)
                var_Z1 = Math.Pow(var_Z1, _11);
            else
                var_Z1 = (7.787 * var_Z1) + (16.0 / 116.0);
            double _CIE_L1 = (116 * var_Y1) - 16;
            double _CIE_a1 = 500 * (var_X1 - var_Y1);
            double __cie_b1 = 200 * (var_Y1 - var_Z1);

            var_X2 = X2 / _95047;
            var_Y2 = Y2 / _1000;
            var_Z2 = Z2 / _108883;
            if (var_X2 > 0.008856)
                var_X2 = Math.Pow(var_X2, _11);
            else
                var_X2 = (7.787 * var_X2) + (16.0 / 116.0);
            if (var_Y2 > 0.008856)
                var_Y2 = Math.Pow(var_Y2, _11);
            else
                var_Y2 = (7.787 * var_Y2) + (16.0 / 116.0);
            if (var_Z2 > 0.008856)
                var_Z2 = Math.Pow(var_Z2, _11);
            else
                var_Z2 = (7.787 * var_Z2) + (16.0 / 116.0);
            double _CIE_L2 = (116 * var_Y2) - 16;
            double _CIE_a2 = 500 * (var_X2 - var_Y2);
            double __cie_b2 = 200 * (var_Y2 - var_Z2);

            var_X3 = X3 / _95047;
            var_Y3 = Y3 / _1000;
            var_Z3 = Z3 / _108883;
            if (var_X3 > 0.008856)
                var_X3 = Math.Pow(var_X3, _11);
            else
                var_X3 = (7.787 * var_X3) + (16.0 / 116.0);
            if (var_Y3 > 0.008856)
                var_Y3 = Math.Pow(var_Y3, _11);
            else
                var_Y3 = (7.787 * var_Y3) + (16.0 / 116.0);
            if (var_Z3 > 0.008856)
                var_Z3 = Math.Pow(var_Z3, _11);
            else
                var_Z3 = (7.787 * var_Z3) + (16.0 / 116.0);
            double _CIE_L3 = (116 * var_Y3) - 16;
            double _CIE_a3 = 500 * (var_X3 - var_Y3);
            double __cie_b3 = 200 * (var_Y3 - var_Z3);

            // Truncation toward zero, as in GetAverageColor, so grey 128 stores L 53 rather than
            // 54.
            Int16 corrected_CIE_L = (Int16)_CIE_L;
            Int16 corrected__CIE_a = (Int16)_CIE_a;
            Int16 corrected__cie_b = (Int16)__cie_b;

            Int16 corrected_CIE_L1 = (Int16)_CIE_L1;
            Int16 corrected__CIE_a1 = (Int16)_CIE_a1;
            Int16 corrected__cie_b1 = (Int16)__cie_b1;

            Int16 corrected_CIE_L2 = (Int16)_CIE_L2;
            Int16 corrected__CIE_a2 = (Int16)_CIE_a2;
            Int16 corrected__cie_b2 = (Int16)__cie_b2;

            Int16 corrected_CIE_L3 = (Int16)_CIE_L3;
            Int16 corrected__CIE_a3 = (Int16)_CIE_a3;
            Int16 corrected__cie_b3 = (Int16)__cie_b3;

            AverageColor_child1.l = corrected_CIE_L;
            AverageColor_child1.a = corrected__CIE_a;
            AverageColor_child1.b = corrected__cie_b;

            AverageColor_child2.l = corrected_CIE_L1;
            AverageColor_child2.a = corrected__CIE_a1;
            AverageColor_child2.b = corrected__cie_b1;

            AverageColor_child3.l = corrected_CIE_L2;
            AverageColor_child3.a = corrected__CIE_a2;
            AverageColor_child3.b = corrected__cie_b2;

            AverageColor_child4.l = corrected_CIE_L3;
            AverageColor_child4.a = corrected__CIE_a3;
            AverageColor_child4.b = corrected__cie_b3;



            // bm is the same bitmap as bmpCurrentBlockSRC. After this line, only the children's
            // copies hold this block's pixels.
            bmpCurrentBlockSRC.Dispose();
            if (bm != null)
            {
                bm.Dispose();
            }

        }//GetAverageColorsForChild_3x3

        /// <summary>
        /// Converts one RGB triple on the 0 to 255 scale to CIE L*a*b*, with the same steps and
        /// constants as GetAverageColor, and writes the truncated results into l, a and b of
        /// colmetr. Example: pure red (255, 0, 0) gives L 53, a 80, b 67, and black gives 0, 0, 0.
        /// </summary>
        public void RGBtoLABinColorMetric(int R, int G, int B,ref ColorMetric colmetr)
        {
            double var_RED = Convert.ToDouble(R);
            double var_GREEN = Convert.ToDouble(G);
            double var_BLUE = Convert.ToDouble(B);
            double var_X, var_Y, var_Z;
            double _11 = 0.33333333333333333333333333333333;
            var_RED = var_RED / 255; // R from 0 to 255
            var_GREEN = var_GREEN / 255; // G from 0 to 255
            var_BLUE = var_BLUE / 255; // B from 0 to 255

            // Linearising red (255, 0, 0): red is 1.0, which is above the threshold, and ((1 +
            // 0.055) / 1.055)^2.4 = 1. Green and blue are 0 and take the straight segment, staying
            // 0.
            if (var_RED > 0.04045)
            {
                var_RED = Math.Pow((var_RED + 0.055) / 1.055, 2.4);
            }
            else
            {
                var_RED = var_RED / 12.92;
            }
            if (var_GREEN > 0.04045)
            {
                var_GREEN = Math.Pow((var_GREEN + 0.055) / 1.055, 2.4);
            }
            else
            {
                var_GREEN = var_GREEN / 12.92;
            }
            if (var_BLUE > 0.04045)
            {
                var_BLUE = Math.Pow((var_BLUE + 0.055) / 1.055, 2.4);
            }
            else
            {
                var_BLUE = var_BLUE / 12.92;
            }
            
            // For red, this step gives a linear red of 100 and green and blue of 0.
            var_RED = var_RED * 100;
            var_GREEN = var_GREEN * 100;
            var_BLUE = var_BLUE * 100;
            
            // For red, only the first column counts: X = 41.24, Y = 21.26 and Z = 1.93.
            double X = (var_RED * 0.4124) + (var_GREEN * 0.3576) + (var_BLUE * 0.1805);
            double Y = (var_RED * 0.2126) + (var_GREEN * 0.7152) + (var_BLUE * 0.0722);
            double Z = (var_RED * 0.0193) + (var_GREEN * 0.1192) + (var_BLUE * 0.9505);
            
            double _95047 = Convert.ToDouble(95.047);
            double _1000 = Convert.ToDouble(100.000);
            double _108883 = Convert.ToDouble(108.883);

            // For red, the ratios to D65 white are about 0.4339, 0.2126 and 0.0177, all above
            // 0.008856, so each takes the cube root below.
            var_X = X / _95047;
            var_Y = Y / _1000;
            var_Z = Z / _108883;
            
            // For red, the cube roots are about 0.757, 0.597 and 0.261.
            if (var_X > 0.008856)
            {
                var_X = Math.Pow(var_X, _11);
            }
            else
            {
                var_X = (7.787 * var_X) + (16.0 / 116.0);
            }
            
            if (var_Y > 0.008856)
            {
                var_Y = Math.Pow(var_Y, _11);
            }    
            else
            {
                var_Y = (7.787 * var_Y) + (16.0 / 116.0);
            }

            if (var_Z > 0.008856)
            {
                var_Z = Math.Pow(var_Z, _11);
            }
            else
            {
                var_Z = (7.787 * var_Z) + (16.0 / 116.0);
            }

            // For red, L = 116 × 0.597 − 16 ≈ 53.2, a = 500 × (0.757 − 0.597) ≈ 80.1, and b = 200
            // × (0.597 − 0.261) ≈ 67.2.
            double _CIE_L = (116 * var_Y) - 16;
            double _CIE_a = 500 * (var_X - var_Y);
            double __cie_b = 200 * (var_Y - var_Z);

            // The casts truncate toward zero, turning red's 53.2, 80.1 and 67.2 into 53, 80 and
            // 67.
            Int16 corrected_CIE_L = (Int16)_CIE_L;
            Int16 corrected__CIE_a = (Int16)_CIE_a;
            Int16 corrected__cie_b = (Int16)__cie_b;

            // Only the Lab fields are written; whatever R, G and B the caller stored in colmetr
            // stay as they were.
            colmetr.l = corrected_CIE_L;
            colmetr.a = corrected__CIE_a;
            colmetr.b = corrected__cie_b;

        }

        /// <summary>
        /// Copies the w by h rectangle at (x, y) of bmpCurrentBlockSRC into a new bitmap of exactly
        /// that size, with its corner at (0, 0). Source and destination rectangles are the same
        /// size, so no scaling is involved. The caller owns the returned bitmap and must dispose
        /// it. w and h must both be positive, since new Bitmap rejects a zero size.
        /// </summary>
        public Bitmap GetCurrentBitmap(int x, int y, int w, int h)
        {

            Bitmap bm = new Bitmap(w, h);
            // The Graphics object is released before returning; the bitmap it draws into is not.
            Graphics g = Graphics.FromImage(bm);

            // Nearest-neighbour sampling with no smoothing or pixel offset, so the 1:1 copy does
            // not blend neighbouring pixels.
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
            // Source rectangle in pixels of bmpCurrentBlockSRC, destination rectangle covering the
            // whole new bitmap.
            g.DrawImage(bmpCurrentBlockSRC, new Rectangle(0, 0, w, h), new Rectangle(x, y, w, h), GraphicsUnit.Pixel);

            g.Dispose();

            return (bm);
        }
    }
}
