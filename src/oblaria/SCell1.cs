/*
 * Splits an image block into quadrants, level by level, and gives each block an average color: RGB
 * plus a truncated CIE Lab, taken over the pixels that survive optional near-white and near-black
 * cuts. It also scores how far the four quadrant averages stray from the block average.
 * CreateObjects drives the build: it averages the block, cuts the four child bitmaps, averages
 * them together with a 3x3 grid and disposes the block's own bitmap. It then recurses until the
 * level passes MainForm.Instance.intLevels and appends included blocks to
 * MainForm.Instance.SourceBlocks, children first. GetUpdatedBlockBitmap3 then decides, against
 * per-level thresholds in arrayofMaxRaznost, which blocks stay whole and which are split, and
 * GetUpdatedBlockWithMosaic55 turns those decisions into isShow1 marks on the blocks to draw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
namespace oblaria
{
	/// <summary>
	/// One node of the quadrant tree: c1 to c4 are its top-left, top-right, bottom-left and
	/// bottom-right quadrants, and the node holds its pixels in bmpCurrentBlockSRC1 only until
	/// CreateObjects has averaged them.
	/// </summary>
	public class SCell1
		{
			public int selected;
			public bool IsHasCratedTheImage;

		public bool isSelected;
		public int[] array;		
		/// <summary>
		/// Set by GetUpdatedBlockWithMosaic55: true on the blocks that are drawn whole, false on
		/// blocks passed through because they are split.
		/// </summary>
		public bool isShow1;
		public bool IsItWhiteArea;
		public bool IsItBlackArea;
		/// <summary>
		/// A color counts as near-black when each of R, G and B is at most intMinBlack, and as
		/// near-white when each is at least intMaxWhite; the same test applies to single pixels and
		/// to averages.
		/// </summary>
		public int intMinBlack = 5;
		public int intMaxWhite = 250;
		/// <summary>
		/// Offset of the block in a fixed frame of MainForm.Instance.intBeginMaxSize1024 units,
		/// halved at every level whatever the real pixel size; the parent sets it when it cuts its
		/// children.
		/// </summary>
		public int intOtnositKoord_x;
		public int intOtnositKoord_y;
		public int intXOfLevel;
		public int intYOfLevel;
		public int newid=-1;		// used in cell_recontruct
		public int newCARCIId=-1;		// used in cell_recontruct
		public string newIdMD5 = "";		// used in cell_recontruct
		/// <summary>
		/// Assigned in CreateObjects from the shared counter before recursing, so a parent always
		/// gets a smaller id than any of its descendants.
		/// </summary>
		public int id;				// need for processing in general datablock
		public bool show;
		/// <summary>
		/// Set by CreateObjects when it recurses into c1..c4; GetMaxRaznost descends only through
		/// blocks where it is true.
		/// </summary>
		public bool isItHasChilds = false;
		/// <summary>
		/// Cleared in CreateObjects for white or black areas when those are not to be included; an
		/// excluded block stays out of SourceBlocks, counts as kept whole in GetUpdatedBlockBitmap3
		/// and is skipped by GetUpdatedBlockWithMosaic55.
		/// </summary>
		public bool includeToList = true;
		
		/// <summary>
		/// Stays -1 until CreateObjects stores the id of the parent that called it.
		/// </summary>
		public int fatherid = -1;
		private int FatherLevel;
		private double raznost_all;
		/// <summary>
		/// GetRaznost result taken in CreateObjects once both the block and quadrant averages
		/// exist; GetMaxRaznost takes the maximum of it over a subtree.
		/// </summary>
		public double currentraznost;
		/// <summary>
		/// Position in the pixels of the image the tree was cut from: a child's value is its
		/// parent's value plus the child's src_x or src_y offset inside the parent.
		/// </summary>
		public int src_global_x;
		public int src_global_y;
		public int src_x;
		public int src_y;
		public int src_w;
		public int src_h;
		/// <summary>
		/// Smallest of the four quadrant sides, written identically to all four children; a 7x5
		/// parent gives halves 3 and 4 wide and 2 and 3 high, so the value is 2.
		/// </summary>
		public int minimumwidth;	
		public SCell1 c1,c2,c3,c4;
		/// <summary>
		/// Owned by this block and disposed inside CreateObjects, so every method that reads pixels
		/// (GetAverageColor, the child-average methods, GetCurrentBitmap) has to run before that.
		/// </summary>
		public Bitmap bmpCurrentBlockSRC1;
		public ColorMetric AverageColor = new ColorMetric(0, 0, 0, 0, 0, 0);

		/// <summary>
		/// Set by GetUpdatedBlockBitmap3: true means the block is replaced by its four children,
		/// false means it is kept whole or lies directly under a block kept whole.
		/// </summary>
		public bool bool_flagIsShow = true;
		int countKeptWhole = 0;
		int countSplit = 0;
		
		/// <summary>
		/// Averages of the four quadrants, in the order c1..c4; GetRaznost compares their RGB with
		/// AverageColor.
		/// </summary>
		public ColorMetric AverageColor_child1 = new ColorMetric(0, 0, 0, 0, 0, 0);
		public ColorMetric AverageColor_child2 = new ColorMetric(0, 0, 0, 0, 0, 0);
		public ColorMetric AverageColor_child3 = new ColorMetric(0, 0, 0, 0, 0, 0);
		public ColorMetric AverageColor_child4 = new ColorMetric(0, 0, 0, 0, 0, 0);
		/// <summary>
		/// Averages of the 3x3 grid, numbered row by row from the top-left; only
		/// GetAverageColorsForChild_3x3 fills them.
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
		/// Starts at 1 and is incremented once in CreateObjects, which copies it to the children
		/// before they increment their own, so after the build a block at depth d holds d+2.
		/// </summary>
		public int level = 1;
		/// <summary>
		/// Result of the latest GetMaxRaznost call on this block, overwritten each time.
		/// </summary>
		public double MaxRaznost;

		/// <summary>
		/// Takes ownership of currentBlock. The difference test runs before any average has been
		/// computed, so it reads only the initial ColorMetric values; CreateChilds has an empty
		/// body, and CreateObjects sets isItHasChilds again in both of its branches.
		/// </summary>
		public SCell1(System.Drawing.Bitmap currentBlock, int x, int y)
		{
			bmpCurrentBlockSRC1 = currentBlock;
			src_x = x;
			src_y = y;
			src_w = currentBlock.Width;
			src_h = currentBlock.Height;
			if(this.GetRaznost()>100) {isItHasChilds=true;CreateChilds();}
			else {isItHasChilds=false;}
		}

		/// <summary>
		/// Builds this block's subtree, and the order of steps matters. GetAverageColor reads the
		/// block's bitmap, then GetAverageColorsForChild_3x3 creates c1..c4 from it, fills the
		/// quadrant averages and disposes the bitmap, and only after that can GetRaznost compare
		/// the two. With intLevels = 3 the root reaches level 2 and recurses, its children reach 3
		/// and recurse, and the grandchildren reach 4 and stop.
		/// </summary>
		public void CreateObjects(int fatherid_)
		{
			this.fatherid = fatherid_;
			// The shared counter is bumped before recursion, so ids follow the order in which
			// blocks enter CreateObjects.
			MainForm.Instance.lastBlockId++;this.id = MainForm.Instance.lastBlockId;
			AverageColor = GetAverageColor();
			GetAverageColorsForChild_3x3();
			this.bmpCurrentBlockSRC1.Dispose();
			this.currentraznost = this.GetRaznost();
			this.level++;
			// Past the deepest level the four children have still been cut and their quadrant
			// averages stored on this block, but they never get CreateObjects, ids or list
			// entries; only their bitmaps are released.
			if(this.level>MainForm.Instance.intLevels) {
				this.c1.bmpCurrentBlockSRC1.Dispose();
				this.c2.bmpCurrentBlockSRC1.Dispose();
				this.c3.bmpCurrentBlockSRC1.Dispose();
				this.c4.bmpCurrentBlockSRC1.Dispose();
				this.bmpCurrentBlockSRC1.Dispose();

				this.isItHasChilds=false;
			}
			else 
			{
				this.isItHasChilds=true;
				// Children inherit the already incremented level and increment it again in their
				// own call, so each generation sits exactly one level below its parent.
				c1.level=level;
				c2.level=level;
				c3.level=level;
				c4.level=level;

				c1.CreateObjects(this.id);
				c2.CreateObjects(this.id);
				c3.CreateObjects(this.id);
				c4.CreateObjects(this.id);
			}

			// The exclusion checks run after the recursion, so SourceBlocks receives blocks in
			// depth-first post-order: the subtrees of c1, c2, c3 and c4, then the parent. A child
			// can be included even when its parent is excluded.
			if(((!MainForm.Instance.isWaitAreasInclude) &(this.IsItWhiteArea))) {this.includeToList=false;}
			if(((!MainForm.Instance.isBlackAreasInclude) &(this.IsItBlackArea))) {this.includeToList=false;}
			if(includeToList==true) { MainForm.Instance.SourceBlocks.Add(this);}
		}

		/// <summary>
		/// Same test as GetUpdatedBlockBitmap3 for this block alone, without descending.
		/// countKeptWhole and countSplit count the two outcomes on this instance only.
		/// </summary>
		public void GetUpdatedBlockBitmap_forExperiments()
		{
			
			double maxraz = MainForm.Instance.arrayofMaxRaznost[this.level];
			
			if(((GetMaxRaznost()<=maxraz) | (level>MainForm.Instance.intLevels)) | (this.includeToList==false))
			{
				countKeptWhole++;
				this.c1.bool_flagIsShow = false;
				this.c2.bool_flagIsShow = false;
				this.c3.bool_flagIsShow = false;
				this.c4.bool_flagIsShow = false;
				this.bool_flagIsShow = false;
			}
			else 
			{
				countSplit++;
				this.bool_flagIsShow = true;
			}
		}


		/// <summary>
		/// Top-down split decision. A block is kept whole when no block in its subtree has a
		/// difference above arrayofMaxRaznost[level], when it is past the deepest level, or when it
		/// is excluded; otherwise it is marked split and each child is decided the same way against
		/// the threshold of its own level. Example: a root threshold of 30 and a subtree maximum of
		/// 50 split the root, and a child whose subtree maximum is 20 under its threshold of 30 is
		/// kept whole.
		/// </summary>
		public void GetUpdatedBlockBitmap3()
			{
				
				// Children reached through the split branch can have level intLevels+1, and the
				// array is indexed before the level test, so arrayofMaxRaznost needs an entry at
				// index intLevels+1.
				double maxraz = MainForm.Instance.arrayofMaxRaznost[this.level];
				
				// The non-short-circuit | evaluates GetMaxRaznost, and so walks the whole subtree,
				// even when the level or inclusion test alone already decides the outcome.
				if(((GetMaxRaznost()<=maxraz) | (level>MainForm.Instance.intLevels)) | (this.includeToList==false))
				{
					// Clearing the children's flags marks them as not split; the recursion stops
					// here, so deeper descendants keep whatever flags they held before.
					this.c1.bool_flagIsShow = false;
					this.c2.bool_flagIsShow = false;
					this.c3.bool_flagIsShow = false;
					this.c4.bool_flagIsShow = false;
					
					this.bool_flagIsShow = false;
				}
				else 
				{
					
					this.bool_flagIsShow = true;
					
					this.c1.GetUpdatedBlockBitmap3();
					this.c2.GetUpdatedBlockBitmap3();
					this.c3.GetUpdatedBlockBitmap3();
					this.c4.GetUpdatedBlockBitmap3();
				}
			}

		/// <summary>
		/// Follows the split flags downward: a split block gets isShow1 false and its four children
		/// are examined, and the first block on each path that is not split gets isShow1 true. An
		/// excluded block is not descended into, so its isShow1 and that of its whole subtree keep
		/// their previous values.
		/// </summary>
		public void GetUpdatedBlockWithMosaic55()
		{
			if(this.includeToList==true)
			{
				
			if(this.bool_flagIsShow==true)
			{
				this.isShow1 = false;
				this.c1.GetUpdatedBlockWithMosaic55();
				this.c2.GetUpdatedBlockWithMosaic55();
				this.c3.GetUpdatedBlockWithMosaic55();
				this.c4.GetUpdatedBlockWithMosaic55();

			}
			else {this.isShow1 = true;}

			}
			
		}

		

		/// <summary>
		/// Largest currentraznost in the subtree, descending only through blocks whose
		/// isItHasChilds is set, so the deepest built blocks contribute their own value but not
		/// their cut children's. Each visited block also stores its result in its own MaxRaznost
		/// field.
		/// </summary>
		public double GetMaxRaznost()
		{
			MaxRaznost = this.currentraznost;
			if(this.isItHasChilds==true) 
			{
				if(c1.GetMaxRaznost()>MaxRaznost) {MaxRaznost = c1.GetMaxRaznost();}
				if(c2.GetMaxRaznost()>MaxRaznost) {MaxRaznost = c2.GetMaxRaznost();}
				if(c3.GetMaxRaznost()>MaxRaznost) {MaxRaznost = c3.GetMaxRaznost();}
				if(c4.GetMaxRaznost()>MaxRaznost) {MaxRaznost = c4.GetMaxRaznost();}
			}
			return MaxRaznost;
		}

		public void CreateChilds()
		{

		}


		/// <summary>
		/// Euclidean distance in RGB between the block average and the four quadrant averages taken
		/// together: the square root of the squared channel differences summed over all four
		/// quadrants, with Lab unused. Example: a block at (100,100,100) with three quadrants equal
		/// to it and one at (130,140,100) gives sqrt(30*30 + 40*40) = 50.
		/// </summary>
		public double GetRaznost()
		{
			double raznost = -1.0;
			raznost = System.Math.Sqrt((double)((AverageColor.R - AverageColor_child1.R) * (AverageColor.R - AverageColor_child1.R) + (AverageColor.G - AverageColor_child1.G) * (AverageColor.G - AverageColor_child1.G)+ (AverageColor.B - AverageColor_child1.B) * (AverageColor.B - AverageColor_child1.B) +
				(AverageColor.R - AverageColor_child2.R) * (AverageColor.R - AverageColor_child2.R) + (AverageColor.G - AverageColor_child2.G) * (AverageColor.G - AverageColor_child2.G) + (AverageColor.B - AverageColor_child2.B) * (AverageColor.B - AverageColor_child2.B) + 
				(AverageColor.R - AverageColor_child3.R) * (AverageColor.R - AverageColor_child3.R) + (AverageColor.G - AverageColor_child3.G) * (AverageColor.G - AverageColor_child3.G) + (AverageColor.B - AverageColor_child3.B) * (AverageColor.B - AverageColor_child3.B) +
				(AverageColor.R - AverageColor_child4.R) * (AverageColor.R - AverageColor_child4.R) + (AverageColor.G - AverageColor_child4.G) * (AverageColor.G - AverageColor_child4.G) + (AverageColor.B - AverageColor_child4.B) * (AverageColor.B - AverageColor_child4.B) 
				));

			return raznost;
		}

		/// <summary>
		/// Averages this block's bitmap, stores RGB and truncated Lab in AverageColor and returns
		/// that same field. Pixels with every channel at least intMaxWhite are left out when
		/// isCutWhites is set, and those with every channel at most intMinBlack when isCutBlacks is
		/// set.
		/// </summary>
		public ColorMetric GetAverageColor()
		{
			ColorMetric colorm = new ColorMetric (0,0,0,0,0,0);
			Bitmap sourceBitmap = this.bmpCurrentBlockSRC1;
		
/*AVERAGE COLOR CALCULATION - алгоритм вычисления средней яркости 
 * ==************************************************************/


		double average_color_R=0.0;
		double average_color_G=0.0;
		double average_color_B=0.0;

		int w = sourceBitmap.Width;
		int h = sourceBitmap.Height;

		average_color_R=0.0;
		average_color_G=0.0;
		average_color_B=0.0;
		int w1 = sourceBitmap.Width;int h1 = sourceBitmap.Height;
		bool boolFlowOrNot = false;
		int numOfPixels = 0;
		double all_color_R=0.0, all_color_G=0.0, all_color_B=0.0;

		int int_average_color_r;
		int int_average_color_g;
		int int_average_color_b;

		// Pixels are read column by column with GetPixel; all_color_* collects every pixel for the
		// fallback below, and average_color_* collects only those that survive the cuts.
		for(int i = 0;i<w;i++)
		{
			for(int j=0;j<h;j++)
			{
				boolFlowOrNot = true;
				Color cl = (sourceBitmap.GetPixel(i,j)); 
				all_color_R+=cl.R; all_color_G+=cl.G; all_color_B+=cl.B;
				if(MainForm.Instance.isCutWhites==true)
				{
					if((cl.R>=intMaxWhite)&(cl.G>=intMaxWhite)&(cl.B>=intMaxWhite))
					{
						boolFlowOrNot = false;
					}
				}
				if(MainForm.Instance.isCutBlacks==true)
				{
					if((cl.R<=intMinBlack)&(cl.G<=intMinBlack)&(cl.B<=intMinBlack))
					{
						boolFlowOrNot = false;
					}
				}
				if(boolFlowOrNot==true)
				{
					average_color_R+=cl.R;
					average_color_G+=cl.G;
					average_color_B+=cl.B;
					numOfPixels++;
				}

			}	
		}
				
		// The average is over the pixels that passed the cuts; when every pixel was cut, it is over
		// all of them. The cast truncates: a red sum of 767 over 3 pixels gives 255.
		if(numOfPixels==0) {average_color_R=all_color_R; average_color_G=all_color_G; average_color_B=all_color_B; numOfPixels=Math.Max(1,w*h);}
		int_average_color_r = (int)(average_color_R/numOfPixels);
		int_average_color_g = (int)(average_color_G/numOfPixels);
		int_average_color_b = (int)(average_color_B/numOfPixels);
				

		this.AverageColor.R = int_average_color_r;
		this.AverageColor.G = int_average_color_g;
		this.AverageColor.B = int_average_color_b;	
	
		// convert to LAB !
		double R_ = int_average_color_r;
		double G_ = int_average_color_g;
		double B_ = int_average_color_b;
				//RGB to XYZ conversion
				double third = 1.0 / 3.0;

				// sRGB to linear: values above 0.04045 go through the 2.4 power curve and the rest
				// are divided by 12.92; the results are scaled to 0..100 and mixed into XYZ with
				// the D65 matrix.
				double R = R_ / 255.0;      //R, G and B input range = 0 .. 255
				double G = G_ / 255.0;
				double B = B_ / 255.0;

				if (R > 0.04045)
					R = Math.Pow((R + 0.055) / 1.055, 2.4);
				else
					R = R / 12.92;
				if (G > 0.04045)
					G = Math.Pow((G + 0.055) / 1.055, 2.4);
				else
					G = G / 12.92;
				if (B > 0.04045)
					B = Math.Pow((B + 0.055) / 1.055, 2.4);
				else
					B = B / 12.92;

				R = R * 100.0;
				G = G * 100.0;
				B = B * 100.0;

				//Observer. = 2°, Illuminant = D65
				double X = R * 0.4124 + G * 0.3576 + B * 0.1805;
				double Y = R * 0.2126 + G * 0.7152 + B * 0.0722;
				double Z = R * 0.0193 + G * 0.1192 + B * 0.9505;

				//XYZ to CIE-Lab conversion
				double var_Y, var_Z, var_X;

				//Reference-X, Y and Z refer to specific illuminants and observers.
				double X_ = 95.047;    // ref_X =  95.047     Observer= 2°, Illuminant= D65
				double Y_ = 100.000;  // ref_Y = 100.000
				double Z_ = 108.883;  // ref_Z = 108.883

				// Dividing by the D65 white point makes white (255,255,255) give var_X, var_Y and
				// var_Z of about 1, hence L = 100 and a, b near 0; black gives 16/116 for each,
				// hence L = 0 and a = b = 0.
				var_X = X / X_;
				var_Y = Y / Y_;
				var_Z = Z / Z_;

				if (var_X > 0.008856)
					var_X = Math.Pow(var_X, third);
				else
					var_X = (7.787 * var_X) + (16.0 / 116.0);
				if (var_Y > 0.008856)
					var_Y = Math.Pow(var_Y, third);
				else
					var_Y = (7.787 * var_Y) + (16.0 / 116.0);
				if (var_Z > 0.008856)
					var_Z = Math.Pow(var_Z, third);
				else
					var_Z = (7.787 * var_Z) + (16.0 / 116.0);

				double CIEL = (116.0 * var_Y - 16);
				double CIEa = (500.0 * (var_X - var_Y));
				double CIEb = (200.0 * (var_Y - var_Z));

			// The casts truncate toward zero, so an a of -3.7 is stored as -3.
			short _L = (short)(CIEL);
			short _a = (short)(CIEa);
			short _b = (short)(CIEb);

			AverageColor.l = _L;
			AverageColor.a = _a;
			AverageColor.b = _b;
			
			// The area flags are judged on the truncated average and are only ever set to true in
			// this class, never cleared.
			if((R_>=intMaxWhite) & (G_>=intMaxWhite) & (B_>=intMaxWhite)) {IsItWhiteArea = true;}
			if((R_<=intMinBlack) & (G_<=intMinBlack) & (B_<=intMinBlack)) {IsItBlackArea = true;}

			return this.AverageColor;
		}

		/// <summary>
		/// Quadrant-only counterpart of GetAverageColorsForChild_3x3. It creates and cuts c1..c4
		/// the same way and fills AverageColor_child1..4 with RGB and Lab, along with the
		/// children's area flags, but leaves the 3x3 averages untouched. It ends by disposing this
		/// block's bitmap, so it has to come after GetAverageColor.
		/// </summary>
		public void GetAverageColorsForChild_()
		{
			Bitmap bitmap = bmpCurrentBlockSRC1;

/* 5AVERAGE COLOROR CALCULATION - алгоритм вычисления средней яркости 
 * ==================================================================*/

			int aver1r = 0;int aver1g = 0;int aver1b = 0;
			int aver2r = 0;int aver2g = 0;int aver2b = 0;
			int aver3r = 0;int aver3g = 0;int aver3b = 0;
			int aver4r = 0;int aver4g = 0;int aver4b = 0;

			double average_color_R1=0.0;
			double average_color_G1=0.0;
			double average_color_B1=0.0;
			double average_color_R2=0.0;
			double average_color_G2=0.0;
			double average_color_B2=0.0;
			double average_color_R3=0.0;
			double average_color_G3=0.0;
			double average_color_B3=0.0;
			double average_color_R4=0.0;
			double average_color_G4=0.0;
			double average_color_B4=0.0;

			// Odd sizes give the extra row or column to the right or bottom half: a width of 7
			// splits into 3 and 4.
			int intHalfWidth = (int)(bitmap.Width/2);
			int intHalfHeight = (int)(bitmap.Height/2);
			int intHalfWidth_line2 = (int)(bitmap.Width-intHalfWidth);
			int intHalfHeight_line2 = (int)(bitmap.Height - intHalfHeight);
			// The 1x1 bitmaps only satisfy the constructor; the cut quadrants replace them below.
			this.c1 = new

				SCell1(new Bitmap(1,1),0,0);
			this.c2=new SCell1(new Bitmap(1,1),0,0);
			this.c3=new SCell1(new Bitmap(1,1),0,0);
			this.c4=new SCell1(new Bitmap(1,1),0,0);
			
			this.c1.src_x=0;
			this.c1.src_y=0;
			this.c1.src_w = intHalfWidth;
			this.c1.src_h = intHalfHeight;
			
			this.c2.src_x=intHalfWidth;
			this.c2.src_y=0;
			this.c2.src_w = intHalfWidth_line2;
			this.c2.src_h = intHalfHeight;
			
			this.c3.src_x=0;
			this.c3.src_y=intHalfHeight;
			this.c3.src_w = intHalfWidth;
			this.c3.src_h = intHalfHeight_line2;
			
			this.c4.src_x=intHalfWidth;
			this.c4.src_y=intHalfHeight;
			this.c4.src_w = intHalfWidth_line2;
			this.c4.src_h = intHalfHeight_line2;
			
			int mintemp = Math.Min(Math.Min(intHalfWidth,intHalfHeight),
				Math.Min(intHalfWidth_line2,intHalfHeight_line2));

			this.c1.minimumwidth = mintemp;
			this.c2.minimumwidth = mintemp;
			this.c3.minimumwidth = mintemp;
			this.c4.minimumwidth = mintemp;

			c1.src_global_x = c1.src_x+src_global_x;
			c1.src_global_y = c1.src_y+src_global_y;
			c2.src_global_x = c2.src_x+src_global_x;
			c2.src_global_y = c2.src_y+src_global_y;
			c3.src_global_x = c3.src_x+src_global_x;
			c3.src_global_y = c3.src_y+src_global_y;
			c4.src_global_x = c4.src_x+src_global_x;
			c4.src_global_y = c4.src_y+src_global_y;

			c1.bmpCurrentBlockSRC1 = this.GetCurrentBitmap(c1.src_x,c1.src_y,c1.src_w,c1.src_h);	
			c2.bmpCurrentBlockSRC1 = this.GetCurrentBitmap(c2.src_x,c2.src_y,c2.src_w,c2.src_h);	
			c3.bmpCurrentBlockSRC1 = this.GetCurrentBitmap(c3.src_x,c3.src_y,c3.src_w,c3.src_h);	
			c4.bmpCurrentBlockSRC1 = this.GetCurrentBitmap(c4.src_x,c4.src_y,c4.src_w,c4.src_h);
			
			// Offsets in the fixed frame follow the same scheme as in
			// GetAverageColorsForChild_3x3.
			int levelDivisor = (int)(Math.Pow(2,this.level));
			this.c1.intOtnositKoord_x = this.intOtnositKoord_x;
			this.c1.intOtnositKoord_y = this.intOtnositKoord_y;
			this.c2.intOtnositKoord_x = this.intOtnositKoord_x+MainForm.Instance.intBeginMaxSize1024/levelDivisor;
			this.c2.intOtnositKoord_y = this.intOtnositKoord_y;
			this.c3.intOtnositKoord_x = this.intOtnositKoord_x;
			this.c3.intOtnositKoord_y = this.intOtnositKoord_y+MainForm.Instance.intBeginMaxSize1024/levelDivisor;
			this.c4.intOtnositKoord_x = this.intOtnositKoord_x+MainForm.Instance.intBeginMaxSize1024/levelDivisor;
			this.c4.intOtnositKoord_y = this.intOtnositKoord_y+MainForm.Instance.intBeginMaxSize1024/levelDivisor;
			
						
			average_color_R1=0.0;
			average_color_G1=0.0;
			average_color_B1=0.0;
			average_color_R2=0.0;
			average_color_G2=0.0;
			average_color_B2=0.0;
			average_color_R3=0.0;
			average_color_G3=0.0;
			average_color_B3=0.0;
			average_color_R4=0.0;
			average_color_G4=0.0;
			average_color_B4=0.0;

			int w = bitmap.Width;
			int h = bitmap.Height;
			bool boolFlowOrNot = false;
			int numOfPixels1 = 0;
			int numOfPixels2 = 0;
			int numOfPixels3 = 0;
			int numOfPixels4 = 0;
						
			// Four loops cover the quadrants in the order c1..c4, using the same cut rules as
			// GetAverageColor.
			for(int i = 0;i<intHalfWidth;i++)
			{
				for(int j=0;j<intHalfHeight;j++)
				{
				boolFlowOrNot = true;
					Color cl = bitmap.GetPixel(i,j);
				
					if(MainForm.Instance.isCutWhites==true)
					{
						if((cl.R>=intMaxWhite)&(cl.G>=intMaxWhite)&(cl.B>=intMaxWhite))
						{
							boolFlowOrNot = false;
						}
					}
					if(MainForm.Instance.isCutBlacks==true)
					{
						if((cl.R<=intMinBlack)&(cl.G<=intMinBlack)&(cl.B<=intMinBlack))
						{
							boolFlowOrNot = false;
						}
					}
					if(boolFlowOrNot==true)
					{
						average_color_R1+=cl.R;
						average_color_G1+=cl.G;
						average_color_B1+=cl.B;
						numOfPixels1++;
					}
					
				}

			}
				
			for(int i = intHalfWidth;i<w;i++)
			{
				for(int j=0;j<intHalfHeight;j++)
				{
					boolFlowOrNot = true;
					Color cl = bitmap.GetPixel(i,j);

					if(MainForm.Instance.isCutWhites==true)
					{
						if((cl.R>=intMaxWhite)&(cl.G>=intMaxWhite)&(cl.B>=intMaxWhite))
						{
							boolFlowOrNot = false;
						}
					}
					if(MainForm.Instance.isCutBlacks==true)
					{
						if((cl.R<=intMinBlack)&(cl.G<=intMinBlack)&(cl.B<=intMinBlack))
						{
							boolFlowOrNot = false;
						}
					}
					if(boolFlowOrNot==true)
					{
						average_color_R2+=cl.R;
						average_color_G2+=cl.G;
						average_color_B2+=cl.B;
						numOfPixels2++;
					}
				}
			}

			for(int i = 0;i<intHalfWidth;i++)
			{
				for(int j=intHalfHeight;j<h;j++)
				{
				boolFlowOrNot = true;
					Color cl = bitmap.GetPixel(i,j);
						
					if(MainForm.Instance.isCutWhites==true)
					{
						if((cl.R>=intMaxWhite)&(cl.G>=intMaxWhite)&(cl.B>=intMaxWhite))
						{
							boolFlowOrNot = false;
						}
					}
					if(MainForm.Instance.isCutBlacks==true)
					{
						if((cl.R<=intMinBlack)&(cl.G<=intMinBlack)&(cl.B<=intMinBlack))
						{
							boolFlowOrNot = false;
						}
					}
					if(boolFlowOrNot==true)
					{
						average_color_R3+=cl.R;
						average_color_G3+=cl.G;
						average_color_B3+=cl.B;
						numOfPixels3++;
					}
				}
			}

			for(int i = intHalfWidth;i<w;i++)
			{
				for(int j=intHalfHeight;j<h;j++)
				{
				boolFlowOrNot = true;
					Color cl = bitmap.GetPixel(i,j);

					if(MainForm.Instance.isCutWhites==true)
					{
						if((cl.R>=intMaxWhite)&(cl.G>=intMaxWhite)&(cl.B>=intMaxWhite))
						{
							boolFlowOrNot = false;
						}
					}
					if(MainForm.Instance.isCutBlacks==true)
					{
						if((cl.R<=intMinBlack)&(cl.G<=intMinBlack)&(cl.B<=intMinBlack))
						{
							boolFlowOrNot = false;
						}
					}
					if(boolFlowOrNot==true)
					{
						average_color_R4+=cl.R;
						average_color_G4+=cl.G;
						average_color_B4+=cl.B;
						numOfPixels4++;
					}
				}
			}
			

			aver1r = (int)(average_color_R1/numOfPixels1);
			aver1g = (int)(average_color_G1/numOfPixels1);
			aver1b = (int)(average_color_B1/numOfPixels1);

			aver2r = (int)(average_color_R2/numOfPixels2);
			aver2g = (int)(average_color_G2/numOfPixels2);
			aver2b = (int)(average_color_B2/numOfPixels2);
			
			aver3r = (int)(average_color_R3/numOfPixels3);
			aver3g = (int)(average_color_G3/numOfPixels3);
			aver3b = (int)(average_color_B3/numOfPixels3);

			aver4r = (int)(average_color_R4/numOfPixels4);
			aver4g = (int)(average_color_G4/numOfPixels4);
			aver4b = (int)(average_color_B4/numOfPixels4);

			AverageColor_child1.R = aver1r;
			AverageColor_child1.G = aver1g;
			AverageColor_child1.B = aver1b;

			AverageColor_child2.R = aver2r;
			AverageColor_child2.G = aver2g;
			AverageColor_child2.B = aver2b;

			AverageColor_child3.R = aver3r;
			AverageColor_child3.G = aver3g;
			AverageColor_child3.B = aver3b;

			AverageColor_child4.R = aver4r;
			AverageColor_child4.G = aver4g;
			AverageColor_child4.B = aver4b;

			double aer, aeg, aeb, bbr, bbg, bbb, ccr, ccg, ccb, ddr, ddg, ddb;
			
			aer = aver1r; aeg = aver1g; aeb = aver1b;
			bbr = aver2r; bbg = aver2g; bbb = aver2b; 
			ccr = aver3r; ccg = aver3g; ccb = aver3b;
			ddr = aver4r; ddg = aver4g; ddb = aver4b;

			// Children's area flags are set from the parent's quadrant averages before each child
			// has averaged itself.
			if((aer>=intMaxWhite)&(aeg>=intMaxWhite)&(aeb>=intMaxWhite)) {this.c1.IsItWhiteArea=true;}
			if((bbr>=intMaxWhite)&(bbg>=intMaxWhite)&(bbb>=intMaxWhite)) {this.c2.IsItWhiteArea=true;}
			if((ccr>=intMaxWhite)&(ccg>=intMaxWhite)&(ccb>=intMaxWhite)) {this.c3.IsItWhiteArea=true;}
			if((ddr>=intMaxWhite)&(ddg>=intMaxWhite)&(ddb>=intMaxWhite)) {this.c4.IsItWhiteArea=true;}

			if((aer<=intMinBlack)&(aeg<=intMinBlack)&(aeb<=intMinBlack)) {this.c1.IsItBlackArea=true;}
			if((bbr<=intMinBlack)&(bbg<=intMinBlack)&(bbb<=intMinBlack)) {this.c2.IsItBlackArea=true;}
			if((ccr<=intMinBlack)&(ccg<=intMinBlack)&(ccb<=intMinBlack)) {this.c3.IsItBlackArea=true;}
			if((ddr<=intMinBlack)&(ddg<=intMinBlack)&(ddb<=intMinBlack)) {this.c4.IsItBlackArea=true;}

		// Lab is computed from the truncated integer averages, not from the raw sums.
		this.RGBtoLABinColorMetric(aver1r,aver1g,aver1b,ref this.AverageColor_child1);
		this.RGBtoLABinColorMetric(aver2r,aver2g,aver2b,ref this.AverageColor_child2);
		this.RGBtoLABinColorMetric(aver3r,aver3g,aver3b,ref this.AverageColor_child3);
		this.RGBtoLABinColorMetric(aver4r,aver4g,aver4b,ref this.AverageColor_child4);

			bmpCurrentBlockSRC1.Dispose();

			if(bitmap!=null) {bitmap.Dispose();}
		}

		/// <summary>
		/// Cuts and averages in one pass over the block. It creates the four quadrant children with
		/// their bitmaps, offsets and minimum width, then averages the four halves into
		/// AverageColor_child1..4 and the nine thirds into AverageColor_child3x3_1..9, both in RGB
		/// and Lab. It then sets the children's white and black flags and finally disposes this
		/// block's bitmap.
		/// </summary>
		public void GetAverageColorsForChild_3x3()
		{
			Bitmap bitmap = bmpCurrentBlockSRC1;

			// Thirds put the remainder in the last row or column: a width of 7 gives 2, 2 and 3,
			// and a width of 2 gives 0, 0 and 2.
			int intThirdWidth = (int)(bitmap.Width/3);
			int intThirdWidth_line2 = intThirdWidth;
			int intThirdWidth_line3 = bitmap.Width - intThirdWidth_line2 - intThirdWidth;
			int intThirdHeight = (int)(bitmap.Height/3);
			int intThirdHeight_line2 = intThirdHeight;
			int intThirdHeight_line3 = bitmap.Height - intThirdHeight_line2 - intThirdHeight;

			// Halves split as in GetAverageColorsForChild_, with the extra pixel on the right or
			// bottom.
			int intHalfWidth = (int)(bitmap.Width/2);
			int intHalfHeight = (int)(bitmap.Height/2);
			int intHalfWidth_line2 = (int)(bitmap.Width-intHalfWidth);
			int intHalfHeight_line2 = (int)(bitmap.Height - intHalfHeight);

			this.c1=new SCell1(new Bitmap(1,1),0,0);
			this.c2=new SCell1(new Bitmap(1,1),0,0);
			this.c3=new SCell1(new Bitmap(1,1),0,0);
			this.c4=new SCell1(new Bitmap(1,1),0,0);

			this.c1.src_x=0;
			this.c1.src_y=0;
			this.c1.src_w = intHalfWidth;
			this.c1.src_h = intHalfHeight;

			this.c2.src_x=intHalfWidth;
			this.c2.src_y=0;
			this.c2.src_w = intHalfWidth_line2;
			this.c2.src_h = intHalfHeight;

			this.c3.src_x=0;
			this.c3.src_y=intHalfHeight;
			this.c3.src_w = intHalfWidth;
			this.c3.src_h = intHalfHeight_line2;

			this.c4.src_x=intHalfWidth;
			this.c4.src_y=intHalfHeight;
			this.c4.src_w = intHalfWidth_line2;
			this.c4.src_h = intHalfHeight_line2;

			int mintemp = Math.Min(Math.Min(intHalfWidth,intHalfHeight),
				Math.Min(intHalfWidth_line2,intHalfHeight_line2));

			this.c1.minimumwidth = mintemp;
			this.c2.minimumwidth = mintemp;
			this.c3.minimumwidth = mintemp;
			this.c4.minimumwidth = mintemp;

			// Global positions accumulate down the tree: a child at local offset 3 under a parent
			// at global 12 sits at 15.
			c1.src_global_x = c1.src_x+src_global_x;
			c1.src_global_y = c1.src_y+src_global_y;
			c2.src_global_x = c2.src_x+src_global_x;
			c2.src_global_y = c2.src_y+src_global_y;
			c3.src_global_x = c3.src_x+src_global_x;
			c3.src_global_y = c3.src_y+src_global_y;
			c4.src_global_x = c4.src_x+src_global_x;
			c4.src_global_y = c4.src_y+src_global_y;

			// Child bitmaps have to be cut here, before this block's bitmap is disposed at the end
			// of the method. A side of 1 pixel makes a half 0 wide, which Bitmap does not accept,
			// so blocks need to be at least 2×2.
			// The 1x1 placeholders the children were made with are released first.
			c1.bmpCurrentBlockSRC1.Dispose();
			c2.bmpCurrentBlockSRC1.Dispose();
			c3.bmpCurrentBlockSRC1.Dispose();
			c4.bmpCurrentBlockSRC1.Dispose();
			c1.bmpCurrentBlockSRC1 = this.GetCurrentBitmap(c1.src_x,c1.src_y,c1.src_w,c1.src_h);
			c2.bmpCurrentBlockSRC1 = this.GetCurrentBitmap(c2.src_x,c2.src_y,c2.src_w,c2.src_h);
			c3.bmpCurrentBlockSRC1 = this.GetCurrentBitmap(c3.src_x,c3.src_y,c3.src_w,c3.src_h);
			c4.bmpCurrentBlockSRC1 = this.GetCurrentBitmap(c4.src_x,c4.src_y,c4.src_w,c4.src_h);

			// levelDivisor is 2^level taken before CreateObjects increments level: with
			// intBeginMaxSize1024 = 1024, the root (level 1) offsets its right and lower children
			// by 512, and those children, still at level 2 when they split, offset theirs by 256.
			int levelDivisor = (int)(Math.Pow(2,this.level));
			this.c1.intOtnositKoord_x = this.intOtnositKoord_x;
			this.c1.intOtnositKoord_y = this.intOtnositKoord_y;
			this.c2.intOtnositKoord_x = this.intOtnositKoord_x+MainForm.Instance.intBeginMaxSize1024/levelDivisor;
			this.c2.intOtnositKoord_y = this.intOtnositKoord_y;
			this.c3.intOtnositKoord_x = this.intOtnositKoord_x;
			this.c3.intOtnositKoord_y = this.intOtnositKoord_y+MainForm.Instance.intBeginMaxSize1024/levelDivisor;
			this.c4.intOtnositKoord_x = this.intOtnositKoord_x+MainForm.Instance.intBeginMaxSize1024/levelDivisor;
			this.c4.intOtnositKoord_y = this.intOtnositKoord_y+MainForm.Instance.intBeginMaxSize1024/levelDivisor;

			// regions 0..3 are the four halves, regions 4..12 are the 3x3 grid, row by row
			int[] halfStart_x = {0, intHalfWidth};
			int[] halfSize_x = {intHalfWidth, intHalfWidth_line2};
			int[] halfStart_y = {0, intHalfHeight};
			int[] halfSize_y = {intHalfHeight, intHalfHeight_line2};
			int[] thirdStart_x = {0, intThirdWidth, intThirdWidth+intThirdWidth_line2};
			int[] thirdSize_x = {intThirdWidth, intThirdWidth_line2, intThirdWidth_line3};
			int[] thirdStart_y = {0, intThirdHeight, intThirdHeight+intThirdHeight_line2};
			int[] thirdSize_y = {intThirdHeight, intThirdHeight_line2, intThirdHeight_line3};

			int[] regionX = new int[13];
			int[] regionY = new int[13];
			int[] regionW = new int[13];
			int[] regionH = new int[13];

			// Quadrant k = row*2+col, so 0 is c1 (top-left), 1 is c2 (top-right), 2 is c3
			// (bottom-left) and 3 is c4 (bottom-right).
			for(int row=0;row<2;row++)
			{
				for(int col=0;col<2;col++)
				{
					int k = row*2+col;
					regionX[k] = halfStart_x[col];
					regionW[k] = halfSize_x[col];
					regionY[k] = halfStart_y[row];
					regionH[k] = halfSize_y[row];
				}
			}
			// Grid region 4+row*3+col ends up in AverageColor_child3x3_(1+row*3+col); the centre
			// cell, for example, is region 8 and goes to child3x3_5.
			for(int row=0;row<3;row++)
			{
				for(int col=0;col<3;col++)
				{
					int k = 4+row*3+col;
					regionX[k] = thirdStart_x[col];
					regionW[k] = thirdSize_x[col];
					regionY[k] = thirdStart_y[row];
					regionH[k] = thirdSize_y[row];
				}
			}

			double[,] summColor = new double[13,3];
			double[,] summAllColor = new double[13,3];
			int[] numOfPixels = new int[13];
			bool boolFlowOrNot = false;

			// Each pixel is read once for its quadrant and once for its grid cell; summAllColor
			// keeps the uncut sums for the fallback below.
			for(int k=0;k<13;k++)
			{
				for(int i = regionX[k];i<regionX[k]+regionW[k];i++)
				{
					for(int j = regionY[k];j<regionY[k]+regionH[k];j++)
					{
						boolFlowOrNot = true;
						Color cl = bitmap.GetPixel(i,j);
						summAllColor[k,0]+=cl.R; summAllColor[k,1]+=cl.G; summAllColor[k,2]+=cl.B;

						if(MainForm.Instance.isCutWhites==true)
						{
							if((cl.R>=intMaxWhite)&(cl.G>=intMaxWhite)&(cl.B>=intMaxWhite))
							{
								boolFlowOrNot = false;
							}
						}
						if(MainForm.Instance.isCutBlacks==true)
						{
							if((cl.R<=intMinBlack)&(cl.G<=intMinBlack)&(cl.B<=intMinBlack))
							{
								boolFlowOrNot = false;
							}
						}
						if(boolFlowOrNot==true)
						{
							summColor[k,0]+=cl.R;
							summColor[k,1]+=cl.G;
							summColor[k,2]+=cl.B;
							numOfPixels[k]++;
						}
					}
				}
			}

			int[,] aver = new int[13,3];
			for(int k=0;k<13;k++)
			{
				// A region whose pixels were all cut is averaged over all of them, and one with no
				// pixels at all counts as 0.
				if(numOfPixels[k]==0) {summColor[k,0]=summAllColor[k,0]; summColor[k,1]=summAllColor[k,1]; summColor[k,2]=summAllColor[k,2]; numOfPixels[k]=Math.Max(1,regionW[k]*regionH[k]);}
				aver[k,0] = (int)(summColor[k,0]/numOfPixels[k]);
				aver[k,1] = (int)(summColor[k,1]/numOfPixels[k]);
				aver[k,2] = (int)(summColor[k,2]/numOfPixels[k]);
			}

			// RGB is stored first because RGBtoLABinColorMetric writes only l, a and b.
			AverageColor_child1.R = aver[0,0];
			AverageColor_child1.G = aver[0,1];
			AverageColor_child1.B = aver[0,2];

			AverageColor_child2.R = aver[1,0];
			AverageColor_child2.G = aver[1,1];
			AverageColor_child2.B = aver[1,2];

			AverageColor_child3.R = aver[2,0];
			AverageColor_child3.G = aver[2,1];
			AverageColor_child3.B = aver[2,2];

			AverageColor_child4.R = aver[3,0];
			AverageColor_child4.G = aver[3,1];
			AverageColor_child4.B = aver[3,2];

			AverageColor_child3x3_1.R = aver[4,0];
			AverageColor_child3x3_1.G = aver[4,1];
			AverageColor_child3x3_1.B = aver[4,2];

			AverageColor_child3x3_2.R = aver[5,0];
			AverageColor_child3x3_2.G = aver[5,1];
			AverageColor_child3x3_2.B = aver[5,2];

			AverageColor_child3x3_3.R = aver[6,0];
			AverageColor_child3x3_3.G = aver[6,1];
			AverageColor_child3x3_3.B = aver[6,2];

			AverageColor_child3x3_4.R = aver[7,0];
			AverageColor_child3x3_4.G = aver[7,1];
			AverageColor_child3x3_4.B = aver[7,2];

			AverageColor_child3x3_5.R = aver[8,0];
			AverageColor_child3x3_5.G = aver[8,1];
			AverageColor_child3x3_5.B = aver[8,2];

			AverageColor_child3x3_6.R = aver[9,0];
			AverageColor_child3x3_6.G = aver[9,1];
			AverageColor_child3x3_6.B = aver[9,2];

			AverageColor_child3x3_7.R = aver[10,0];
			AverageColor_child3x3_7.G = aver[10,1];
			AverageColor_child3x3_7.B = aver[10,2];

			AverageColor_child3x3_8.R = aver[11,0];
			AverageColor_child3x3_8.G = aver[11,1];
			AverageColor_child3x3_8.B = aver[11,2];

			AverageColor_child3x3_9.R = aver[12,0];
			AverageColor_child3x3_9.G = aver[12,1];
			AverageColor_child3x3_9.B = aver[12,2];

			this.RGBtoLABinColorMetric(aver[4,0],aver[4,1],aver[4,2],ref this.AverageColor_child3x3_1);
			this.RGBtoLABinColorMetric(aver[5,0],aver[5,1],aver[5,2],ref this.AverageColor_child3x3_2);
			this.RGBtoLABinColorMetric(aver[6,0],aver[6,1],aver[6,2],ref this.AverageColor_child3x3_3);
			this.RGBtoLABinColorMetric(aver[7,0],aver[7,1],aver[7,2],ref this.AverageColor_child3x3_4);
			this.RGBtoLABinColorMetric(aver[8,0],aver[8,1],aver[8,2],ref this.AverageColor_child3x3_5);
			this.RGBtoLABinColorMetric(aver[9,0],aver[9,1],aver[9,2],ref this.AverageColor_child3x3_6);
			this.RGBtoLABinColorMetric(aver[10,0],aver[10,1],aver[10,2],ref this.AverageColor_child3x3_7);
			this.RGBtoLABinColorMetric(aver[11,0],aver[11,1],aver[11,2],ref this.AverageColor_child3x3_8);
			this.RGBtoLABinColorMetric(aver[12,0],aver[12,1],aver[12,2],ref this.AverageColor_child3x3_9);

			// Children's flags use the same thresholds as GetAverageColor, applied to the quadrant
			// averages.
			if((aver[0,0]>=intMaxWhite)&(aver[0,1]>=intMaxWhite)&(aver[0,2]>=intMaxWhite)) {this.c1.IsItWhiteArea=true;}
			if((aver[1,0]>=intMaxWhite)&(aver[1,1]>=intMaxWhite)&(aver[1,2]>=intMaxWhite)) {this.c2.IsItWhiteArea=true;}
			if((aver[2,0]>=intMaxWhite)&(aver[2,1]>=intMaxWhite)&(aver[2,2]>=intMaxWhite)) {this.c3.IsItWhiteArea=true;}
			if((aver[3,0]>=intMaxWhite)&(aver[3,1]>=intMaxWhite)&(aver[3,2]>=intMaxWhite)) {this.c4.IsItWhiteArea=true;}

			if((aver[0,0]<=intMinBlack)&(aver[0,1]<=intMinBlack)&(aver[0,2]<=intMinBlack)) {this.c1.IsItBlackArea=true;}
			if((aver[1,0]<=intMinBlack)&(aver[1,1]<=intMinBlack)&(aver[1,2]<=intMinBlack)) {this.c2.IsItBlackArea=true;}
			if((aver[2,0]<=intMinBlack)&(aver[2,1]<=intMinBlack)&(aver[2,2]<=intMinBlack)) {this.c3.IsItBlackArea=true;}
			if((aver[3,0]<=intMinBlack)&(aver[3,1]<=intMinBlack)&(aver[3,2]<=intMinBlack)) {this.c4.IsItBlackArea=true;}

			this.RGBtoLABinColorMetric(aver[0,0],aver[0,1],aver[0,2],ref this.AverageColor_child1);
			this.RGBtoLABinColorMetric(aver[1,0],aver[1,1],aver[1,2],ref this.AverageColor_child2);
			this.RGBtoLABinColorMetric(aver[2,0],aver[2,1],aver[2,2],ref this.AverageColor_child3);
			this.RGBtoLABinColorMetric(aver[3,0],aver[3,1],aver[3,2],ref this.AverageColor_child4);

			bmpCurrentBlockSRC1.Dispose();

			if(bitmap!=null) {bitmap.Dispose();}
		}

		/// <summary>
		/// Runs the same sRGB to XYZ (D65) to CIE Lab conversion as GetAverageColor on one integer
		/// RGB triple in 0..255. It writes only the truncated l, a and b of colmetr, so its R, G
		/// and B stay as the caller set them.
		/// </summary>
		public void RGBtoLABinColorMetric(int R, int G, int B, ref ColorMetric colmetr)
		{
			double aer = R;double aeg = G; double aeb = B;

				double third = 1.0 / 3.0;
				double X, Y,Z;
				double R__ = aer / 255.0;      //R, G and B input range = 0 .. 255
				double G__ = aeg / 255.0;
				double B__ = aeb / 255.0;

				if (R__ > 0.04045)
					R__ = Math.Pow((R__ + 0.055) / 1.055, 2.4);
				else
					R__ = R__ / 12.92;
				if (G__ > 0.04045)
					G__ = Math.Pow((G__ + 0.055) / 1.055, 2.4);
				else
					G__ = G__ / 12.92;
				if (B__ > 0.04045)
					B__ = Math.Pow((B__ + 0.055) / 1.055, 2.4);
				else
					B__ = B__ / 12.92;

				R__ = R__ * 100.0;
				G__ = G__ * 100.0;
				B__ = B__ * 100.0;

				//Observer. = 2°, Illuminant = D65
				X = R__ * 0.4124 + G__ * 0.3576 + B__ * 0.1805;
				Y = R__ * 0.2126 + G__ * 0.7152 + B__ * 0.0722;
				Z = R__ * 0.0193 + G__ * 0.1192 + B__ * 0.9505;

				//XYZ to CIE-Lab conversion
				//Reference-X, Y and Z refer to specific illuminants and observers.
				double X_ = 95.047;    // ref_X =  95.047     Observer= 2°, Illuminant= D65
				double Y_ = 100.000;  // ref_Y = 100.000
				double Z_ = 108.883;  // ref_Z = 108.883

				double var_X = (double)(X / X_);
				double var_Y = (double)(Y / Y_);
				double var_Z = (double)(Z / Z_);

				if (var_X > 0.008856)
					var_X = Math.Pow(var_X, third);
				else
					var_X = (7.787 * var_X) + (16.0 / 116.0);
				if (var_Y > 0.008856)
					var_Y = Math.Pow(var_Y, third);
				else
					var_Y = (7.787 * var_Y) + (16.0 / 116.0);
				if (var_Z > 0.008856)
					var_Z = Math.Pow(var_Z, third);
				else
					var_Z = (7.787 * var_Z) + (16.0 / 116.0);

				double CIEL = (116.0 * var_Y - 16);
				double CIEa = (500.0 * (var_X - var_Y));
				double CIEb = (200.0 * (var_Y - var_Z));
				short _L = (short)(CIEL);
				short _a = (short)(CIEa);
				short _b = (short)(CIEb);

			colmetr.l = _L;
			colmetr.a = _a;
			colmetr.b = _b;
		}



		/// <summary>
		/// Copies the w by h rectangle at (x, y) of this block's bitmap into a new bitmap that the
		/// caller owns. Source and destination rectangles have the same size, with
		/// nearest-neighbour interpolation, no smoothing and no pixel offset, so pixels are copied
		/// one to one rather than resampled. It has to run before bmpCurrentBlockSRC1 is disposed,
		/// and w and h must be positive for the Bitmap constructor.
		/// </summary>
		public Bitmap GetCurrentBitmap(int x, int y, int w, int h)
		{
			Bitmap returncb = new Bitmap(w,h);
			Graphics instGr = Graphics.FromImage(returncb);
			instGr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			instGr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			instGr.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
			instGr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
			instGr.DrawImage(this.bmpCurrentBlockSRC1,new Rectangle(0,0,w,h),new Rectangle(x,y,w,h),GraphicsUnit.Pixel);
			instGr.Dispose();
			return returncb;
		}
	}
}
