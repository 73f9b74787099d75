/*
 * SCell2 holds a snapshot of one cell in a four-way tree of image blocks, copied from an SCell1:
 * its source rectangle, parent and four child ids, level, difference value and pixel array. Cells
 * refer to each other only by id, so the walks look up each id in a dictionary and descend
 * depth-first through the four children. One walk returns the SCell2 subtree. Another walks SCell1
 * cells and stores the ids of the cells that are both included and shown in
 * array_dividedidsof_blocks. GetCurrentBitmap crops a region out of bmpCurrentBlockSRC, which must
 * be assigned before it is called.
 */
namespace oblaria
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	
	public class SCell2
	{
	    public int intMinBlack =  5;
	    public int intMaxWhite =  250;
	    public int selected;
	    public int newid = -1;
	    public int newCARCIId = -1;
	    public string newIdMD5 = "";
	    public bool includeToList = true;
	    public  int fatherid = -1;
	    public bool IsHasCratedTheImage;
	    public Bitmap bmp ;
	    public bool isSelected;
	    public int[] array ;
	    public bool bool_flagIsShow = true;
	    public ArrayList arraylist_childSCell2 = new ArrayList();
	    public bool isShow1 ;
	    public int level = 1;
	    public bool IsItWhiteArea;
	    public bool IsItBlackArea;
	    public int intOtnositKoord_x;
	    public int intOtnositKoord_y;
	    public int intXOfLevel;
	    public int intYOfLevel;
	    public int id; public bool show;  public bool isItHasChilds;  public int src_global_x, src_global_y;
	    public int src_x,src_y, src_w, src_h;
	    
	    public int minimumwidth;
	    public double currentraznost =-1;
	    public int idChild1,idChild2,idChild3,idChild4;
	    private int FatherLevel;
	    private double raznost_all;
	    public Bitmap bmpCurrentBlockSRC; public Bitmap bmpBlockWithMosaic;
	    public ArrayList array_dividedidsof_blocks = new ArrayList();
	    public bool bool_isthisdvided_block;
	    
	    /// <summary>
	    /// Reads the child ids through scell.c1 to c4, so all four children must be non-null. The
	    /// array field is assigned by reference, so this cell and scell share the same int array.
	    /// </summary>
	    public SCell2(SCell1 scell) {
	        this.src_x = scell.src_x; this.src_y = scell.src_y;  this.src_w = scell.src_w;  this.src_h = scell.src_h;
	        this.idChild1 = scell.c1.id; this.idChild2 = scell.c2.id; this.idChild3 = scell.c3.id; this.idChild4 = scell.c4.id;
	        this.fatherid = scell.fatherid;
	        this.id = scell.id; 
	        this.currentraznost = scell.currentraznost;
	        
	        
	        
	        this.intOtnositKoord_x = scell.intOtnositKoord_x;
	        this.intOtnositKoord_y = scell.intOtnositKoord_y;
	        this.intXOfLevel = scell.intXOfLevel;
	        this.intYOfLevel = scell.intYOfLevel;
	        this.level = scell.level;
	        this.minimumwidth = scell.minimumwidth;
	        this.newid = scell.newid;
	        this.src_global_x = scell.src_global_x;
	        this.src_global_y = scell.src_global_y;
	        this.array = scell.array;
	        
	    }
	    public SCell2() {
	    }
	    
	    /// <summary>
	    /// Returns this cell and all its descendants in pre-order. If this.id is zero or less, or
	    /// is not a key in dict, the list is empty.
	    /// </summary>
	    public ArrayList GetAllSCell2Fromcurrent (Dictionary<int, SCell2> dict) {
	    	ArrayList ar = new ArrayList();
	    	ar = GetAllSCellFromCurrent(dict,this.id, ar);
	    	return ar;
	    }
	    /// <summary>
	    /// A child id of zero or less, or one missing from dict, ends that branch. For example,
	    /// cell 3 with child ids 7, 8, 0 and 0 yields 3, then 7 and its subtree, then 8 and its
	    /// subtree.
	    /// </summary>
	    private ArrayList GetAllSCellFromCurrent (Dictionary<int, SCell2> dict, int currentid, ArrayList arraylist) {
	    	if (currentid > 0 && dict.ContainsKey(currentid)) {
                SCell2 cs = dict[currentid];
                arraylist.Add(cs);
	    		arraylist = GetAllSCellFromCurrent(dict, cs.idChild1, arraylist);
		    	arraylist = GetAllSCellFromCurrent(dict, cs.idChild2, arraylist);
		    	arraylist = GetAllSCellFromCurrent(dict, cs.idChild3, arraylist);
		    	arraylist = GetAllSCellFromCurrent(dict, cs.idChild4, arraylist);   
	    	}
	    	return arraylist;
	    }
	    
	    /// <summary>
	    /// Keeps only cells with both includeToList and isShow1 true, and stores their int ids in
	    /// walk order.
	    /// </summary>
	    public void GetAllSCellFromcurrent1(Dictionary<int, SCell1> dict) {
	        ArrayList ar = new ArrayList();
	        ar = GetAllSCellFromCurrent1(dict,this.id,ar);
	        ArrayList an = new ArrayList();
	        for (int i = 0; i < ar.Count; i++) {
	        	SCell1 cs1 = (SCell1)ar[i];
	        	if (cs1.includeToList && cs1.isShow1) {
	        		an.Add(cs1.id);
	        	}
	        }
	        ar.Clear();
	        // Clearing the old list empties it for any other code that still holds that same list
	        // object, before the field is pointed at the new one.
	        array_dividedidsof_blocks.Clear();
	        array_dividedidsof_blocks = an;
	    }
	    /// <summary>
	    /// Follows c1 to c4 rather than stored ids, so every cell reached must have four non-null
	    /// children.
	    /// </summary>
	    private ArrayList GetAllSCellFromCurrent1 (Dictionary<int, SCell1> dict, int currentid, ArrayList arraylist) {
		    if (currentid > 0 && dict.ContainsKey(currentid)) {
                SCell1 cs1 = dict[currentid];
                arraylist.Add(cs1);
	    		arraylist = GetAllSCellFromCurrent1(dict, cs1.c1.id, arraylist);
		    	arraylist = GetAllSCellFromCurrent1(dict, cs1.c2.id, arraylist);
		    	arraylist = GetAllSCellFromCurrent1(dict, cs1.c3.id, arraylist);
		    	arraylist = GetAllSCellFromCurrent1(dict, cs1.c4.id, arraylist);   
	    	}
	    	return arraylist;
		}
	    
	    public double MaxRaznost;
	    private int countKeptWhole; private int countSplit;
	    
	    /// <summary>
	    /// The caller owns and must dispose of the returned bitmap.
	    /// </summary>
	    public Bitmap GetCurrentBitmap(int x, int y, int w, int h) {
	        Bitmap bm = new Bitmap(w,h);
	        Graphics g = Graphics.FromImage(bm);
	        g.InterpolationMode = InterpolationMode.NearestNeighbor;
	        g.SmoothingMode = SmoothingMode.None;
	        g.PixelOffsetMode = PixelOffsetMode.None;
	        g.CompositingQuality = CompositingQuality.HighSpeed;
	        // Source and destination rectangles are the same size, so pixels are copied 1:1 with
	        // no scaling. Nearest-neighbour mode with no pixel offset keeps neighbouring pixels
	        // from being blended.
	        g.DrawImage(bmpCurrentBlockSRC, new Rectangle(0, 0, w, h),  new Rectangle(x, y, w, h), GraphicsUnit.Pixel);
	        g.Dispose();
	        return bm;
	    }
	}
}
