/*
 * Draws and hit-tests a scrollable grid of cell images in panel3, steps the output and source zoom
 * levels, rebuilds resized source and navigator bitmaps, and starts background threads that build
 * cached images or save the output. panel3_Paint and panel3_MouseDown work out the same column
 * count and tile size from panel3's width, so a click lands on the tile drawn under it; a hit
 * stores that tile's id in newid and repaints. The output zoom buttons keep
 * indexOfOutputZoomedImage, delitelOfOutputZoomedImage and intLastLevelSizeForView in step, and
 * clearZooms runs only when the view size changes. Saving clones MainImage into MainImage2 and
 * hands off to methodSavingOfMosaic on a lowest-priority background thread, guarded by
 * boolStartSavingOfMosaicFactoryRunning.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using evlalin;
namespace oblaria 
{
	public partial class MainForm : Form
	{

#region usedlineF
private void panel3_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
{
	// The grid is drawn only when the selected number has an entry in SCellDict2 and that entry is
	// marked selected; otherwise panel3 paints nothing.
	if (this.numberOfSelectedImage1 >= 0 && this.SCellDict2.ContainsKey(this.numberOfSelectedImage1))
	{
		SCell2 element = this.SCellDict2[this.numberOfSelectedImage1];
		if (element.selected == 1) 
		{
			Rectangle highlightedImageRectangle = default(Rectangle);
			// The vertical scroll bar's width and a 6 px margin are taken off so the grid fits
			// beside the bar.
			int width = this.panel3.Width - PlatformInvokeUSER32.GetSystemMetrics(PlatformInvokeUSER32.SM_CXVSCROLL) - 6;

// Column count: the usable width divided by a preview plus its 3 px gap, at least 1. With panel3
// 300 px wide and a 17 px scroll bar, width is 277; with int_sizeOfPreviews 50 that gives 277 / 53
// = 5 columns.
int g_size = (int)(width / (double)(this.int_sizeOfPreviews + 3));
if (g_size < 1) 
{
	g_size = 1;
}

// Tiles are stretched to fill the row: (277 - 5 * 3) / 5 = 52 px each in the example above.
int itemSize = (width - (g_size * 3)) / g_size;
// The scroll area is the columns' width plus margin by ceil(count / columns) rows of tile plus
// gap. With 12 images and 5 columns that is 3 rows of 55 px.
Size asMinSize = new Size(g_size * itemSize + 6, ((element.array.Length + g_size - 1) / g_size) * (3 + itemSize));
this.panel3.AutoScrollMargin = (asMinSize);
this.panel3.AutoScrollMinSize = (asMinSize);
for (int index1 = 0; index1 < ((element.array.Length / g_size) + g_size); index1++) 
{
	for (int index2 = 0; index2 < g_size; index2 += 1) 
	{
		int index3 = (index1 * g_size) + index2;
		// The loop runs over more positions than there are images; this check skips those past the
		// end of the array.
		if (element.array.Length > index3) 
		{
			// AutoScrollPosition is zero or negative, so adding it shifts the tiles up and left as
			// the user scrolls.
			int x = 3 + this.panel3.AutoScrollPosition.X + (index2 * (itemSize + 3));//WithOffsetOfScroll
			int y = 3 + this.panel3.AutoScrollPosition.Y + (index1 * (itemSize + 3));
			
			// Only rows that overlap the visible band, from the scroll offset to the offset plus
			// panel height, fetch and draw a bitmap, so long lists do not load every image on each
			// paint.
			if (((index1 + 1) * (itemSize + 3)) >= (-this.panel3.AutoScrollPosition.Y) &
		    	(3 + index1 * (itemSize + 3)) <= ((-this.panel3.AutoScrollPosition.Y)+this.panel3.Height))
			{
				// Each visible tile gets a fresh bitmap from its CellImage, which is disposed
				// right after drawing.
				Bitmap bitmap = ((CellImage) this.cellImages_2x2Box[element.array[index3]]).GetBitmapWithTrans();
				if (bitmap != null) 
				{
					e.Graphics.DrawImage(bitmap, x, y, itemSize, itemSize);
					bitmap.Dispose();
				}

				// The tile whose id matches newid is remembered so it can be framed after all
				// tiles are drawn.
				if (element.newid == element.array[index3]) 
				{
					highlightedImageRectangle = new Rectangle(x - 2, y - 2, itemSize + 3, itemSize + 2);
				}
			}
		}
	}
}

// The frame is drawn after the loop so no later tile covers it: a 3 px red rectangle around the
// tile and a white one 3 px further out.
using (Pen redPen = new Pen(Color.Red, 3f)) e.Graphics.DrawRectangle(redPen, highlightedImageRectangle.Left, highlightedImageRectangle.Top, highlightedImageRectangle.Width, highlightedImageRectangle.Height);
using (Pen whitePen = new Pen(Color.White, 3f)) e.Graphics.DrawRectangle(whitePen, highlightedImageRectangle.Left - 3, highlightedImageRectangle.Top - 3, highlightedImageRectangle.Width + 6, highlightedImageRectangle.Height + 6);

		}
	}
}

private void panel3_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
{
	if (this.numberOfSelectedImage1 >= 0 && this.SCellDict2.ContainsKey(this.numberOfSelectedImage1))
	{
		SCell2 element = this.SCellDict2[this.numberOfSelectedImage1];
		if (element.selected == 1) 
		{
			int width = this.panel3.Width - PlatformInvokeUSER32.GetSystemMetrics(PlatformInvokeUSER32.SM_CXVSCROLL) - 6;
			// The click is moved into content coordinates by removing the scroll offset, to match
			// the grid positions used when painting.
			int x = e.X - this.panel3.AutoScrollPosition.X;
			int y = e.Y - this.panel3.AutoScrollPosition.Y;
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// Same column and tile-size formulas as panel3_Paint; if either changes, both must
				// change or clicks will select the wrong tile.
				int g_size = (int)(width / (double)(this.int_sizeOfPreviews + 3));
if (g_size < 1) 
{
	g_size = 1;
}
int itemSize = (width - (g_size * 3)) / g_size;
	for (int index1 = 0; index1 < ((element.array.Length / g_size) + g_size); index1++) 
	{
		for (int index2 = 0; index2 < g_size; index2 += 1) 
		{
			
			
			// The comparisons are strict, so a click on a tile's edge or on the 3 px gaps between
			// tiles selects nothing.
			if(((y > (index1 * (itemSize + 3)) + 3) &
    (y < ((index1 * (itemSize + 3)) + 3) + itemSize)) &
   ((x > 3 + (itemSize + 3) * index2) &
    (x < (3 + (itemSize + 3) * index2) + itemSize)))
			{
			int index3 = (index1 * g_size) + index2;
			if (element.array.Length > index3) 
				{
					// The chosen tile's id becomes newid, which panel3_Paint uses to place the red
					// frame.
					element.newid = element.array[index3];


// When a first-level block is selected, its cached PNGs at the six sizes are deleted so they are
// rebuilt with the new tile; failed deletes are ignored. The selection is then cleared to -1.
if (this.id_of_selected_block_of_first_level >= 0)
	{

for(int ii=0; ii < this.arrayFirstLevelSCell2.Count; ii++)
{
	SCell2 firstLevelCell = (SCell2) this.arrayFirstLevelSCell2[ii];
if (firstLevelCell.id == this.id_of_selected_block_of_first_level )
{
	string str1 = GetCurrentApplicationDataFolder_TEMP() + "\\128_devided_" + firstLevelCell.id.ToString() + ".png";
	string str2 = GetCurrentApplicationDataFolder_TEMP() + "\\64_devided_" + firstLevelCell.id.ToString() + ".png";
	string str3 = GetCurrentApplicationDataFolder_TEMP() + "\\32_devided_" + firstLevelCell.id.ToString() + ".png";
	string str4 = GetCurrentApplicationDataFolder_TEMP() + "\\16_devided_" + firstLevelCell.id.ToString() + ".png";
	string str5 = GetCurrentApplicationDataFolder_TEMP() + "\\8_devided_" + firstLevelCell.id.ToString() + ".png";
	string str6 = GetCurrentApplicationDataFolder_TEMP() + "\\4_devided_" + firstLevelCell.id.ToString() + ".png";
									if (File.Exists(str1)) 
									{
										try
										{
											File.Delete(str1);
										}
										catch
										{
										}
									}
									if (File.Exists(str2)) 
									{
										try
										{
											File.Delete(str2);
										}
										catch
										{
										}
									}
									if (File.Exists(str3)) 
									{
										try
										{
											File.Delete(str3);
										}
										catch
										{
										}
									}
									if (File.Exists(str4)) 
									{
										try
										{
											File.Delete(str4);
										}
										catch
										{
										}
									}
									if (File.Exists(str5)) 
									{
										try
										{
											File.Delete(str5);
										}
										catch
										{
										}
									}
									if (File.Exists(str6)) 
									{
										try
										{
											File.Delete(str6);
										}
										catch
										{
										}
									}
									this.id_of_selected_block_of_first_level = -1;

}
}
}
// After the first hit all three views are repainted and the method returns, so at most one tile is
// chosen per click.
this.panel3.Refresh();
					this.panel2.Refresh();

this.RedrawPanel1();

					return;
				}
			}
			}
		}
	}
			}
		}
	}


private void CreateOneZoomedImage(int delitel, int i)
{
	// PutData is only called while the output zoom index is 4 or lower; at levels 5 and 6 the call
	// does nothing.
	if (this.indexOfOutputZoomedImage <= 4 )
	{
		this.OutputImages[i].PutData(delitel);
	}
}
#endregion

#region used not in use selected
public System.Drawing.Image ReCreateResizedSourceImage2()
{
	int sizeOfPreview_instance = 0;
	int sizeOfPreview_instance2 = 0;
	
// A first-level block is 2^(intLevels-1) minimal blocks wide. With intLevels 3 and
// intSizeOfMinimalBlockOfSource 10 that is 40 px, so img2 is size_ax * 40 by size_by * 40.
size_of_block_1stLevel = ((int) System.Math.Pow(2.0, (double) (Instance.intLevels - 1))) * this.intSizeOfMinimalBlockOfSource;	
sizeOfPreview_instance = ((int) System.Math.Pow(2.0, (double) (Instance.intLevels - 1))) * this.intSizeOfMinimalBlockOfSource * Instance.size_ax;
sizeOfPreview_instance2 = ((int) System.Math.Pow(2.0, (double) (Instance.intLevels - 1))) * this.intSizeOfMinimalBlockOfSource * Instance.size_by;
	
	
	
	Image img2 = new Bitmap(sizeOfPreview_instance, sizeOfPreview_instance2);
	
	// The navigator bitmap uses the same grid shape but scales each unit by
	// intSizeOfBoxOfPreviewImageInPixels.
	imgForPreview_Navigator = new Bitmap(Instance.size_ax * this.intSizeOfBoxOfPreviewImageInPixels * ((int) System.Math.Pow(2.0, (double) (Instance.intLevels - 1)) ), (Instance.size_by * this.intSizeOfBoxOfPreviewImageInPixels) * ((int) System.Math.Pow(2.0, (double) (Instance.intLevels - 1))));
	
	
	
	
	Graphics gr = Graphics.FromImage(img2);
	
	gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
	gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
	gr.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
	gr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality; 
	
	
	
			
		// The source crop is the largest centred region of MainImage with the grid's aspect ratio.
		// For a 1000 x 600 image and a 4 x 3 grid, the factors are 250 and 200; 200 is used,
		// giving an 800 x 600 crop shifted 100 px right.
		double width_factor = ((double)MainImage.Width)/(Instance.size_ax);
		double height_factor = ((double)MainImage.Height)/(Instance.size_by);
		double factor = Math.Min(width_factor,height_factor);
		int width_shift = (MainImage.Width - (int)(factor* Instance.size_ax))/2;
		int height_shift = (MainImage.Height - (int)(factor*Instance.size_by))/2;

		Rectangle srcRect = new Rectangle(width_shift,height_shift,(int)(factor*Instance.size_ax),(int)(factor*Instance.size_by));
		
		
		// The crop is kept in srcRect_Of_BaseBlock_OfOriginal so other code can map back to the
		// original image.
		srcRect_Of_BaseBlock_OfOriginal = srcRect;
		Rectangle r2 = new Rectangle(0,0,img2.Width,img2.Height);
		
		
		
		
		if (img2 != null) 
		{
			// The crop is stretched to fill the whole of img2 with high-quality bicubic sampling;
			// units gives the measurement unit of srcRect.
			gr.DrawImage(MainImage, r2, srcRect, units);
			
		}
		gr.Dispose();
		
		
		
		
		
		
		
Graphics gr2 = Graphics.FromImage(imgForPreview_Navigator);
	
	gr2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
	gr2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
	gr2.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
	gr2.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality; 
	
	r2 = new Rectangle(0,0,imgForPreview_Navigator.Width,imgForPreview_Navigator.Height);
	if (imgForPreview_Navigator != null) 
	{
	// The same crop is drawn into the navigator bitmap, which stays in its field; img2 is returned
	// to the caller.
	gr2.DrawImage(MainImage, r2, srcRect, units);
	
		}
		gr2.Dispose();
	
	
		

	return img2;
}
private void CreateZoomedImages_2_old()
{
	Instance.WriteLogFile1("CreateZoomedImages_2");
	// Nothing happens while booltartCreationOfMosaicFactoryRunning is set.
	if(!booltartCreationOfMosaicFactoryRunning)
	{
			if (booltartCreationOfMosaicFactoryRunning3) 
				{
					// Asks the running job to stop and waits in 10 ms steps until the flag is
					// cleared again by other code; if it is never cleared, this loop does not end.
					bool_stoptheThread1 = true;					
					while (bool_stoptheThread1) 
						{
							Thread.Sleep(10);
						}
				}
			
		
		Size asMinSize = new Size();
		// panel1's scroll area is size_ax by size_by units of intLastLevelSizeForView *
		// 2^(intLevels-1) px; 16 px with 3 levels makes 64 px per unit.
		int util1 = intLastLevelSizeForView * ((int) Math.Pow(2.0, (double) (intLevels - 1)));
		asMinSize = new Size(size_ax * util1, size_by * util1);
		this.panel1.AutoScrollMargin = (asMinSize);
		this.panel1.AutoScrollMinSize = (asMinSize);

	Instance.WriteLogFile1("CreateZoomedImages_21");
					  // An earlier cache thread is told to stop through _shouldStop and joined
					  // before a new one is started.
					  if (thread_createCash != null && thread_createCash.IsAlive)
				            {
				               _shouldStop = true;
				                booltartCreationOfMosaicFactoryRunning3 = false;
				                Instance.WriteLogFile1("CreateZoomedImages_222");
				                thread_createCash.Join();
				                
				
				            }		
	
	// A new cache build starts only when no build and no save is running, and its flag is set
	// before the thread exists.
	if(!booltartCreationOfMosaicFactoryRunning3 & !boolStartSavingOfMosaicFactoryRunning)
	{
	
	booltartCreationOfMosaicFactoryRunning3 = true;
	
	Rectangle rect = new Rectangle(0,0,MainImage.Width, MainImage.Height);
	System.Threading.Monitor.Enter(cashlocker);
	// The old MainImage2 is disposed under cashlocker and swapped for a 1 x 1 placeholder before
	// the fresh clone is made.
	if(MainImage2 != null)
	lock (MainImage2)
	{
		MainImage2.Dispose();
		Instance.CollectAllResources();
		MainImage2 = new Bitmap(1,1);
	}
	System.Threading.Monitor.Exit(cashlocker);
	 Instance.WriteLogFile1("CreateZoomedImages_24");
	CollectAllResources();
	 Instance.WriteLogFile1("CreateZoomedImages_25");
	System.Threading.Monitor.Enter(cashlocker);
	lock (MainImage2)
		MainImage2 = (Image) ((Bitmap) MainImage).Clone();
	 System.Threading.Monitor.Exit(cashlocker);
	 // The cache thread is a background thread at lowest priority, so it does not keep the process
	 // alive at exit; _shouldStop is reset just before it starts.
	 thread_createCash = new System.Threading.Thread(new ParameterizedThreadStart(method_CreationOfMosaicCashedImages_2_old));
     thread_createCash.IsBackground = true;
     thread_createCash.Priority = System.Threading.ThreadPriority.Lowest;
     _shouldStop = false;
	Instance.WriteLogFile1("CreateZoomedImages_26");
	thread_createCash.Start(0);
	}
	}
}
public void WriteLogFile1(string str1)
{

	// Logging happens only when isWriteLog is set. Monitor on cash serializes writers, and finally
	// releases the lock even if the write throws; the exception still reaches the caller.
	if (isWriteLog) 
	{
		System.Threading.Monitor.Enter(cash);
		try
		{
			// Each call opens the log in append mode with UTF-8 and writes one line.
			using (StreamWriter outfile = new StreamWriter(GetCurrentApplicationDataFolder_MyPictures1() + @"\evlalin_log.txt", true , Encoding.UTF8)) 
			{
				outfile.WriteLine(str1);
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(cash);
		}
	}
}
#endregion

private void OutputViewZoom_Click(object sender, EventArgs e)
{
	// The old size is saved so clearZooms runs only if the chosen level changes the view size.
	this.intLastLevelSizeForView_old = this.intLastLevelSizeForView;
	string strTag = ((Button) sender).Tag.ToString();
	if (strTag == "ZOOMIN") 
	{
		// ZOOMIN stops at index 6 and ZOOMOUT at index 1. Index 1 to 6 map to divisors 50, 20, 10,
		// 5, 2, 1.
		if(this.indexOfOutputZoomedImage <= 5 )
		{
			indexOfOutputZoomedImage++;

			if (this.indexOfOutputZoomedImage == 6 )
			{
				this.delitelOfOutputZoomedImage = 1;
			}
			if (this.indexOfOutputZoomedImage == 5 )
			{
				this.delitelOfOutputZoomedImage = 2;
			}
			if (this.indexOfOutputZoomedImage == 4 )
			{
				this.delitelOfOutputZoomedImage = 5;
			}
			if (this.indexOfOutputZoomedImage == 3 )
			{
				this.delitelOfOutputZoomedImage = 10;
			}
			if (this.indexOfOutputZoomedImage == 2 )
			{
				this.delitelOfOutputZoomedImage = 20;
			}
			if (this.indexOfOutputZoomedImage == 1 )
			{
				this.delitelOfOutputZoomedImage = 50;
			}
		}
	}
	else if (strTag == "ZOOMOUT") 
	{
		if(this.indexOfOutputZoomedImage > 1)
		{
			indexOfOutputZoomedImage--;
			if (this.indexOfOutputZoomedImage == 6 )
{
	this.delitelOfOutputZoomedImage = 1;
}

			if (this.indexOfOutputZoomedImage == 5 )
{
	this.delitelOfOutputZoomedImage = 2;
}

			if (this.indexOfOutputZoomedImage == 4 )
{
	this.delitelOfOutputZoomedImage = 5;
}

			if (this.indexOfOutputZoomedImage == 3 )
{
	this.delitelOfOutputZoomedImage = 10;
}

			if (this.indexOfOutputZoomedImage == 2 )
{
	this.delitelOfOutputZoomedImage = 20;
}

			if (this.indexOfOutputZoomedImage == 1 )
{
	this.delitelOfOutputZoomedImage = 50;
}
		}
	}
	else if (strTag == "MIN") 
	{
		if(this.indexOfOutputZoomedImage != 1)
		{
			this.indexOfOutputZoomedImage = 1;
			this.delitelOfOutputZoomedImage = 50;
		}
	}
	else if (strTag == "MAX") 
	{
		if(this.indexOfOutputZoomedImage != 6)
		{
			this.indexOfOutputZoomedImage = 6;
			this.delitelOfOutputZoomedImage = 1;
		}
	}
	else if (strTag == "ZOOM2") 
	{
		if(this.indexOfOutputZoomedImage != 2)
		{
			this.indexOfOutputZoomedImage = 2;
			this.delitelOfOutputZoomedImage = 20;
		}
	}
	else if (strTag == "ZOOM3") 
	{
		if(this.indexOfOutputZoomedImage != 3)
		{
			this.indexOfOutputZoomedImage = 3;
			this.delitelOfOutputZoomedImage = 10;
		}
	}
	else if (strTag == "ZOOM4") 
	{
		if(this.indexOfOutputZoomedImage != 4)
		{
			this.indexOfOutputZoomedImage = 4;
			this.delitelOfOutputZoomedImage = 5;
		}
	}
	else if (strTag == "ZOOM5") 
	{
		if(this.indexOfOutputZoomedImage != 5)
		{
			this.indexOfOutputZoomedImage = 5;
			this.delitelOfOutputZoomedImage = 2;
		}
	}



// The same index sets the view size, doubling per level: 2, 4, 8, 16, 32, 64 for index 1 to 6.
if (this.indexOfOutputZoomedImage == 6 )
	{
		this.intLastLevelSizeForView = 64;
	}
if (this.indexOfOutputZoomedImage == 5 )
	{
		this.intLastLevelSizeForView = 32;
}
if (this.indexOfOutputZoomedImage == 4 )
	{
		this.intLastLevelSizeForView = 16;
}
if (this.indexOfOutputZoomedImage == 3 )
	{
		this.intLastLevelSizeForView = 8;
}
if (this.indexOfOutputZoomedImage == 2 )
	{
		this.intLastLevelSizeForView = 4;
}
if (this.indexOfOutputZoomedImage == 1 )
	{
		this.intLastLevelSizeForView = 2;
}


		if(this.intLastLevelSizeForView_old != this.intLastLevelSizeForView)
			clearZooms();
}






#region used not in use selected
public void UpdateBSelectdZoomFont()
{
	// All six buttons are reset to Standard first, so only the one for the current index, Min,
	// button4 to button7, or Max for 1 to 6, is shown Flat.
	this.OutputViewZoomMin.FlatStyle = FlatStyle.Standard;
	this.button4.FlatStyle = FlatStyle.Standard;
	this.button5.FlatStyle = FlatStyle.Standard;
	this.button6.FlatStyle = FlatStyle.Standard;
	this.button7.FlatStyle = FlatStyle.Standard;
	this.OutputViewZoomMax.FlatStyle = FlatStyle.Standard;
	if (indexOfOutputZoomedImage == 1 )
	{
		this.OutputViewZoomMin.FlatStyle = FlatStyle.Flat;

	}
	if (indexOfOutputZoomedImage == 2 )
	{
		this.button4.FlatStyle = FlatStyle.Flat;

	}
	if (indexOfOutputZoomedImage == 3 )
	{
		this.button5.FlatStyle = FlatStyle.Flat;

	}
	if (indexOfOutputZoomedImage == 4 )
	{
		this.button6.FlatStyle = FlatStyle.Flat;

	}
	if (indexOfOutputZoomedImage == 5 )
	{
		this.button7.FlatStyle = FlatStyle.Flat;

	}
	if (indexOfOutputZoomedImage == 6 )
	{
		this.OutputViewZoomMax.FlatStyle = FlatStyle.Flat;

	}
}
public void clearZooms()
{
	// Sets bool_clearbackground before repainting panel1, after the button styles are updated.
	bool_clearbackground = true;
	
	UpdateBSelectdZoomFont();
	
	RedrawPanel1();
}
private void SrcViewZoomOut_Click(object sender, System.EventArgs e)
{
	// The index and SourceZoomFactor change together: zooming out halves the factor and only runs
	// while it is 2 or more.
	if(SourceZoomFactor >= 2 )
	{
		indexOfSourceZoomedImage--;
		SourceZoomFactor /= 2;
		lZoomInfo.Refresh();
		this.panel2.Refresh();
	}
}



private void SrcViewZoomIn_Click(object sender, System.EventArgs e)
{
	// Zooming in doubles the factor and only runs while it is 8 or less.
	if(SourceZoomFactor <= 8 )
	{
		indexOfSourceZoomedImage++;
		SourceZoomFactor *= 2;
		lZoomInfo.Refresh();
		this.panel2.Refresh();
	}
}


private void bmaxZoom_Click(object sender, System.EventArgs e)
{
	indexOfSourceZoomedImage = 3;
	SourceZoomFactor = 8;
	lZoomInfo.Refresh();
	this.panel2.Refresh();
}

private void InterpolationEnabled_Click(object sender, System.EventArgs e)
{
	this.panel2.Refresh();
}

private void chackBoxShowBoxes_Click(object sender, System.EventArgs e)
{
	this.panel2.Refresh();
}

public void updateinfo()
{
	// The count is set to 11000 on every call, so button8 is enabled only when that reaches max150
	// and no creation run is active.
	intCellImagesCnumber = 11000;
	
	if (intCellImagesCnumber >= max150) 
	{
		if (booltartCreationOfMosaicFactoryRunning) 
		{
			this.button8.Enabled = false;
			return;
		}
		this.button8.Enabled = true;
		return;
	}
	this.button8.Enabled = false;
}



private void button2_Click(object sender, System.EventArgs e)
{
	DialogResult result = MessageBox.Show(GS("str_AreyoushureremoveselectedFolder"), GS("str_CellImagesFolderdeletionconfirmation"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
	
	// Both the Yes answer and a selected folder are needed; the selected item is cast to
	// FolderNode.
	if ((result == DialogResult.Yes) & (checkedListBox1.SelectedItems.Count >= 1)) 
	{

		FolderNode folderNode1 = (FolderNode) this.checkedListBox1.Items[this.checkedListBox1.SelectedIndex];
	Instance.dm_local.DeleteFolder_FirstStep(folderNode1.IdFolders);
	// Queued files from the deleted folder are removed from stackForNewAddedFiles; the rest keep
	// their order.
	if (this.stackForNewAddedFiles.Count > 0) 
	{
		object[] array = this.stackForNewAddedFiles.ToArray();
		this.stackForNewAddedFiles.Clear();
		
		// ToArray lists the top first, so the kept entries are pushed back from the bottom up.
		for (int index = array.Length - 1; index >= 0; index--) 
		{
			QueueElement element = (QueueElement) array[index];
					if (element.IdFolders != folderNode1.IdFolders) 
					{
						this.stackForNewAddedFiles.Push(element);
					}
		}
	}
	this.strForWaiterCurrentFileNameToAdd = "";
	
	this.progressBar2.Value = 0;

	
	
	// DeleteFolder runs after the queue is cleaned and the progress display reset, and the folder
	// list is then reloaded.
	Instance.dm_local.DeleteFolder(folderNode1.IdFolders);
	this.FillListOfFolders();
	}
}



private void checkedListBox1_SelectedIndexChanged(object sender, System.EventArgs e)
{
	if (checkedListBox1.SelectedItems.Count >= 1) 
	{
		int num1 = this.stackForNewAddedFiles.Count;
		
	}
}



private void button12_Click(object sender, System.EventArgs e)
{
	FillListOfFolders();
}
#endregion

public Bitmap GetBitmapMaxQ(ref int q_intLastLevelSizeForView)
{
		// Tries to allocate the full output bitmap at the requested tile size and lowers the size
		// by 1 px after each failed allocation until one succeeds. q_intLastLevelSizeForView is
		// only written when a failure occurred.
		int unitSize = q_intLastLevelSizeForView * ((int) Math.Pow(2.0, (double) (intLevels - 1)));
int tileSize = q_intLastLevelSizeForView;
		bool allocated = false;
		Bitmap bitmap = new Bitmap(1, 1);
		bool allocationFailed = false;
		while (!allocated) 
		{
			
			 try 
			        {
// The full size is size_ax by size_by units of tileSize * 2^(intLevels-1) px. With tileSize 16
// and intLevels 3, a unit is 64 px.
unitSize = tileSize * ((int) Math.Pow(2.0, (double) (intLevels - 1)));
					// Without failures this first bitmap is returned. With size_ax 10, size_by 8
					// and a 64 px unit it is 640 x 512.
					bitmap = new Bitmap(size_ax * unitSize, size_by * unitSize);


		            // After a failure, a margin is taken below the first size that worked:
		            // tileSize - tileSize / 5, at least 2. With tileSize 20 that gives 16. The
		            // tileSize / 4 bitmap is replaced at once.
		            if (allocationFailed) 
		            {
				int smallerTileSize = tileSize - ((int) (tileSize / 4f));
				if (smallerTileSize < 2) 
				{
					smallerTileSize = 2;
				}
				if (bitmap != null) 
				{
					bitmap.Dispose();
				}
				unitSize = smallerTileSize * ((int) Math.Pow(2.0, (double) (intLevels - 1)));
				bitmap = new Bitmap(size_ax * unitSize, size_by * unitSize);
				    smallerTileSize = tileSize - ((int) (tileSize / 5f));
				    if (smallerTileSize < 2) 
				    {
					smallerTileSize = 2;
				    }
				    if (bitmap != null) 
				    {
					bitmap.Dispose();
				    }
				    unitSize = smallerTileSize * ((int) Math.Pow(2.0, (double) (intLevels - 1)));
				    bitmap = new Bitmap(size_ax * unitSize, size_by * unitSize);
				    q_intLastLevelSizeForView = smallerTileSize;
			   }
					allocated = true;    
			        }
			        catch 
			        {
		            // Any exception from new Bitmap, such as running out of memory, is treated as
		            // too large.
		            allocationFailed = true;
		            tileSize--;
			        }
		}

return bitmap;
}
private void bSave_Click(object sender, System.EventArgs e)
{
	
Instance.WriteLogFile1("c_1");
	// The watermark choice is read from the checkbox before the dialog opens.
	boolWatermarkCheckboxChecked = checkBox_boolAddWatermarkCheckboxView.Checked;
	Instance.WriteLogFile1("c_2");
	CollectAllResources();
	Instance.WriteLogFile1("c_3");
	saveFileDialog1 = new SaveFileDialog();
	
	string directoryfile = "";
	Instance.WriteLogFile1("c_4");
	try
	{
		directoryfile = Path.GetDirectoryName(Instance.strImageName);
	}
	catch
	{
		Instance.WriteLogFile1("c__error1");
	}
	// If GetDirectoryName throws, directoryfile stays empty and the last export folder is kept.
	if(directoryfile.Length>0)
	{
		global_strLastSelectedFolderForExport = directoryfile;
	}
	Instance.WriteLogFile1("c_5");
	if(Directory.Exists(global_strLastSelectedFolderForExport))
	{
		try
		{
			saveFileDialog1.InitialDirectory = global_strLastSelectedFolderForExport;
		}
		catch
		{
		}
	}
	
	
	saveFileDialog1.Filter = "JPEG " + GS("str_File") + "(*.jpg)|*.jpg|Bitmap " + GS("str_File") + "(*.bmp)|*.bmp|TIF " + GS("str_File") + "(*.tif)|*.tif|PNG " + GS("str_File") + "(*.png)|*.png";
	saveFileDialog1.Title = GS("str_SavetheFile");
	saveFileDialog1.FileName =  Path.GetFileNameWithoutExtension(strImageName) + "_created_using_Evlalin_Photo_Collage_Maker";
	
	Instance.WriteLogFile1("c_6");
	if (saveFileDialog1.ShowDialog() == DialogResult.OK)
	{
		string filenametosave = saveFileDialog1.FileName;
		

		if (saveFileDialog1.FileName != "")
		{
		
		
		
		// An existing file is never overwritten; the user gets a message instead.
		if(!File.Exists(filenametosave))
		{
			Instance.WriteLogFile1("c_6_a");
			try
			{
				global_strLastSelectedFolderForExport = Path.GetDirectoryName(saveFileDialog1.FileName);
			}
			catch(Exception)
			{
				Instance.WriteLogFile1("c_7");
			}
			
			FileNmaeToSavePhotomosaic = filenametosave;

			
			
			
			
			
			
			this.SetSaveElemetsEnable(false);
			Instance.WriteLogFile1("c_8");
			// The running flag lets only one save thread start; the controls stay disabled until
			// SetSaveElemetsEnable(true) is called.
			if(!boolStartSavingOfMosaicFactoryRunning)
			{
				
				boolStartSavingOfMosaicFactoryRunning = true;
				Instance.WriteLogFile1("c_8");
			
			
				ChackPrevNext();
				button21.Enabled = false;
				
				Instance.WriteLogFile1("c_9");
				Rectangle rect = new Rectangle(0,0,MainImage.Width, MainImage.Height);
				lock (MainImage2)
				MainImage2 = ((Bitmap) MainImage).Clone(rect, PixelFormat.Format32bppPArgb);
				Instance.WriteLogFile1("c_10");
		
				// The saving thread is a background thread at lowest priority and receives 0 as
				// its argument.
				thread_SavePhotomosaic = new System.Threading.Thread(new ParameterizedThreadStart(methodSavingOfMosaic));
				thread_SavePhotomosaic.IsBackground = true;
				thread_SavePhotomosaic.Priority = System.Threading.ThreadPriority.Lowest;
				thread_SavePhotomosaic.Start(0);
				Instance.WriteLogFile1("c_11");
			}
			
			
		}
		else
		{
			System.Windows.Forms.MessageBox.Show(GS("str_Thisfilealreadyexists"));
		}
		}


	}
}

public void SetSaveElemetsEnable(bool enabled)
{
	
	// When id_enable is set, the save button also needs boolIsEnableSaveButton_id_entered; the
	// progress bar is shown exactly while the controls are disabled.
	if (this.id_enable) 
	{
		bSave.Enabled = (enabled && boolIsEnableSaveButton_id_entered);
	}
	else 
	{
		bSave.Enabled = enabled;
	}

	button21.Enabled = enabled;
	colorSlider_sizeofphotomosaic.Enabled = enabled;
	progressBar_SavingProcess.Visible = !enabled;
}


	}
}
