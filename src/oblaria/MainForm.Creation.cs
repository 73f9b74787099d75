/*
 * Builds a photo mosaic from the master image and supports the screens around it. The source is
 * cut into square blocks, and a difference threshold is derived for each level. Cells are updated
 * level by level and spread across up to eight index lists, and the method then blocks until
 * bool_Is777ThreadsFinishFlag turns true. Repeated picks among nearby cells are optionally
 * replaced, and the result is rebuilt as SCell2 objects for display. Around this sit Lab
 * colour-distance scoring of library images, setup of the two preview boards with a delayed redraw
 * timer, and HTTP GET helpers for the registration server.
 */
using classa;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace oblaria
{
	public partial class MainForm : System.Windows.Forms.Form
	{
	
		/// <summary>
		/// Runs the whole pipeline in one blocking call and reports progress only through the
		/// strStatusOfCraationOfMosaic and progressbarCreation_* fields. It sleeps in a polling
		/// loop and reaches the form through Invoke, so running it on the UI thread would freeze
		/// the window. booltartCreationOfMosaicFactoryRunning is cleared only at the very end.
		/// </summary>
		public void methodCreationOfMosaic(object objNewFileToAdd)
		{
			Instance.WriteLogFile1("1");
			// Pool size of candidate images is 8 × (2r+1)², where r is the checked radius; for r =
			// 2 that is 8 × 5 × 5 = 200. It is then capped below.
			intMaxZizeOfBestImages = 8 * (GetCheckedMaxRadius() * 2 + 1) * (GetCheckedMaxRadius() * 2 + 1);

			Instance.WriteLogFile1("2");
			strStatusOfCraationOfMosaic = GS("str_Step1");
			progressbarCreation_max = 1;
			progressbarCreation_current = 0;

			Instance.WriteLogFile1("3");
			Image imgSrcResized = ReCreateResizedSourceImage2();

			strStatusOfCraationOfMosaic = GS("str_Step2");
			progressbarCreation_max = 1;
			progressbarCreation_current = 0;

			Instance.WriteLogFile1("4");
			// LoadIndexFile has to run before the cap on the next line, because that cap reads
			// cellImages_2x2Box.Count. With 20 library images the 200 from above drops to 160.
			LoadIndexFile();
			Instance.WriteLogFile1("5");
			if (cellImages_2x2Box.Count * 8 < intMaxZizeOfBestImages)
			{
				intMaxZizeOfBestImages = cellImages_2x2Box.Count * 8;
			}
			
			Instance.WriteLogFile1("6");
			// Hard upper bound, applied after the library cap, so the pool never exceeds 500
			// entries.
			if (intMaxZizeOfBestImages > 500)
			{
				intMaxZizeOfBestImages = 500;
			}

			progressbarCreation_max = 1;
			progressbarCreation_current = 0;
			intGetMaxRadius = GetCheckedMaxRadius();
			int ix = 0;
			int iy = 0;
			// Bitmaps from the previous run are disposed before SourceBlocks is cleared; after the
			// Clear they can no longer be reached from this list.
			for (iy = 0; iy < SourceBlocks.Count; iy++)
			{
				SCell1 oldcell = (SCell1)SourceBlocks[iy];
				if (oldcell.bmpCurrentBlockSRC1 != null)
				{
					oldcell.bmpCurrentBlockSRC1.Dispose();
				}
			}
			queue.Clear();
			intGlobalSummOfCash = 0;
			SourceBlocks.Clear();

				progressbarCreation_max = imgSrcResized.Width;

				// Tiles column by column: x is the outer loop, so ix counts columns and rowIndex
				// counts rows within a column. With 32-pixel blocks, the block at pixel (64, 96)
				// gets ix 2 and rowIndex 3, giving relative coordinates (2 × intBeginMaxSize1024,
				// 3 × intBeginMaxSize1024).
				for (int x = 0; x < imgSrcResized.Width; x += size_of_block_1stLevel)
				{
					int rowIndex = 0;
					for (int y = 0; y < imgSrcResized.Height; y += size_of_block_1stLevel)
					{
						progressbarCreation_current = x;
						Bitmap blockBitmap = new Bitmap(size_of_block_1stLevel,size_of_block_1stLevel);
					

						Graphics blockGraphics = Graphics.FromImage(blockBitmap);		
						blockGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
						blockGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
						blockGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;
						blockGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
						// When the image size is not a multiple of the block size, the last row
						// and column read past the source. The uncovered part of blockBitmap keeps
						// the new bitmap's initial pixels.
						blockGraphics.DrawImage(imgSrcResized, new Rectangle(0, 0, size_of_block_1stLevel, size_of_block_1stLevel), new Rectangle(x, y, size_of_block_1stLevel, size_of_block_1stLevel), GraphicsUnit.Pixel);


						
						SCell1 block = new SCell1(blockBitmap, size_of_block_1stLevel, size_of_block_1stLevel);					
						block.intOtnositKoord_x = ix * intBeginMaxSize1024;
						block.intOtnositKoord_y = rowIndex * intBeginMaxSize1024;
						block.src_global_x = x;
						block.src_global_y = y;
						
						// Both arguments are the block size, so minimumwidth is simply
						// size_of_block_1stLevel. The maxlevel scan below compares against it.
						block.minimumwidth = Math.Min(size_of_block_1stLevel, size_of_block_1stLevel);

						

						// lastBlockId keeps growing across runs, so block ids stay unique.
						// dictSCell1.Add below throws on a repeated id.
						Instance.lastBlockId = Instance.lastBlockId + 1;
						block.id = Instance.lastBlockId;
						

						// blockBitmap is disposed right after this call, so anything CreateObjects
						// keeps from it must be a copy.
						block.CreateObjects(Instance.lastBlockId);
						blockBitmap.Dispose();
						blockGraphics.Dispose();
						rowIndex = rowIndex + 1;


					}
					
					ix = ix + 1;

				}


			progressbarCreation_current = 0;

			int itod;
			// GetMaxRaznost is called on every block before the level scan and threshold passes
			// read the blocks.
			for (itod = 0; itod < SourceBlocks.Count; itod++)
			{
				((SCell1)(SourceBlocks[itod])).GetMaxRaznost();
			}

			Instance.WriteLogFile1("7");
			int maxlevel = 1;
			// maxlevel starts at 1 and only rises for blocks whose src_w and src_h both reach
			// minimumwidth. Smaller blocks never raise the deepest level used below.
			for (itod = 0; itod < SourceBlocks.Count; itod++)
			{
				if (((SCell1)(SourceBlocks[itod])).src_h >= ((SCell1)(SourceBlocks[itod])).minimumwidth & ((SCell1)(SourceBlocks[itod])).src_w >= ((SCell1)(SourceBlocks[itod])).minimumwidth && ((SCell1)(SourceBlocks[itod])).level > maxlevel)
				{
					maxlevel = ((SCell1)(SourceBlocks[itod])).level;
				}
			}



			Instance.WriteLogFile1("a1");



			Instance.WriteLogFile1("a2");
			for (itod = 0; itod < SourceBlocks.Count; itod++)
			{
				// Divisor that turns relative coordinates into grid coordinates at the block's
				// level. For intBeginMaxSize1024 = 1024 (log2 = 10), level 2 gives 2^10 = 1024, so
				// intXOfLevel equals the column index ix. Level 3 gives 512, which doubles the
				// grid resolution.
				int matrix = (int)Math.Pow(2, ((int)Math.Log(Instance.intBeginMaxSize1024, 2)) + 2 - ((SCell1)SourceBlocks[itod]).level);
				((SCell1)SourceBlocks[itod]).intXOfLevel = ((SCell1)SourceBlocks[itod]).intOtnositKoord_x / matrix;
				((SCell1)SourceBlocks[itod]).intYOfLevel = ((SCell1)SourceBlocks[itod]).intOtnositKoord_y / matrix;
			}
			Instance.WriteLogFile1("a3");








			Instance.WriteLogFile1("q1");
			imgSrcResized.Dispose();
			// init coefficients for every level

			this.arrayofMaxRaznost = new double[maxlevel + 1];
			// Coefficients count up from the deepest level down to level 2. With maxlevel 4 this
			// gives [4] = 1, [3] = 2 and [2] = 3, so shallower levels divide their lists by larger
			// numbers.
			coefficients2 = new double[maxlevel + 1];



			double n = 1;
			Instance.WriteLogFile1("l1");
			for (itod =maxlevel; itod >1; itod--)
			{
				this.coefficients2[itod] = n;
				n++;
				

			}
			Instance.WriteLogFile1("l2");
			// Only level 2 gets the extra doubleCorrectionOfFirstLevel factor, and only when
			// intLevels is above 1.
			if (intLevels > 1)
			{
				this.coefficients2[2] = this.coefficients2[2] * doubleCorrectionOfFirstLevel;
			}

			Instance.WriteLogFile1("l3");
			ArrayList maxRaznostList = new ArrayList();
			Instance.WriteLogFile1("l4");
			// Collects the GetMaxRaznost value of each level-2 block whose currentraznost is not
			// negative, sorts them with MyComparer2, and takes one entry as that level's
			// threshold.
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{
				SCell1 cell = (SCell1)this.SourceBlocks[itod];

				if (cell.level == 2 && cell.currentraznost >= 0)
				{
					maxRaznostList.Add(new classFormaxraznost(cell.GetMaxRaznost()));
				}


			}
			Instance.WriteLogFile1("l5");
			IComparer myComparer = new MyComparer2();
			maxRaznostList.Sort(myComparer);

			Instance.WriteLogFile1("l6");
			// Position of the threshold in the sorted list. With 30 values and a coefficient of 3,
			// kx is 10 and the 10th entry (index 9) is used; any result of 1 or below falls back
			// to the first entry.
			int kx = (int)(maxRaznostList.Count / this.coefficients2[2]);
			if (kx <= 1)
			{
				kx = 1;
			}

			Instance.WriteLogFile1("l7");

			this.arrayofMaxRaznost[2] = ((classFormaxraznost)maxRaznostList[kx - 1]).maxRaznost;

			Instance.WriteLogFile1("l8");

			Instance.WriteLogFile1("l9");
		
			// Level-2 cells are updated only after arrayofMaxRaznost[2] has been set above.
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{
				SCell1 cell = (SCell1)this.SourceBlocks[itod];
				if (cell.level == 2 && cell.currentraznost >= 0)
				{
					cell.GetUpdatedBlockBitmap_forExperiments();
				}

			}


			// Deeper levels are handled in increasing order, each after the level above it has
			// been updated. Only cells whose bool_flagIsShow is set feed a level's threshold. When
			// no cell qualifies, arrayofMaxRaznost[level] keeps the 0 it got when the array was
			// created.
			for (int level = 3; level <= maxlevel; level++)
			{

				Instance.WriteLogFile1("levels1");
				ArrayList levelMaxRaznostList = new ArrayList();
				for (itod = 0; itod < this.SourceBlocks.Count; itod++)
				{
					SCell1 cell = (SCell1)this.SourceBlocks[itod];
					if (cell.level == level && cell.currentraznost >= 0 && cell.bool_flagIsShow)
					{
						levelMaxRaznostList.Add(new classFormaxraznost(cell.GetMaxRaznost()));
					}

				}

				Instance.WriteLogFile1("w1");
				IComparer myComparer2 = new MyComparer2();
				levelMaxRaznostList.Sort(myComparer2);

				int kx2 = (int)(levelMaxRaznostList.Count / this.coefficients2[level]);
				if (kx2 <= 1)
				{
					kx2 = 1;
				}
				if (levelMaxRaznostList.Count > 0)
				{
					this.arrayofMaxRaznost[level] = ((classFormaxraznost)levelMaxRaznostList[kx2 - 1]).maxRaznost;
				}
  Instance.WriteLogFile1("w2");
				for (itod = 0; itod < this.SourceBlocks.Count; itod++)
				{
					SCell1 cell = (SCell1)this.SourceBlocks[itod];
					if (cell.level == level && cell.currentraznost >= 0)
					{
						cell.GetUpdatedBlockBitmap_forExperiments();
					}
				}
			}

			Instance.WriteLogFile1("w3");
			this.progressbarCreation_max = this.SourceBlocks.Count;
			// Each level-2 cell then runs two further update steps, one after the other; progress
			// here counts through all of SourceBlocks.
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{
				this.progressbarCreation_current = itod;

				SCell1 cell = (SCell1)this.SourceBlocks[itod];
				if (cell.level == 2)
				{
					cell.GetUpdatedBlockBitmap3();
					cell.GetUpdatedBlockWithMosaic55();

				}
			}
			Instance.WriteLogFile1("w5");
			int selectedCount = 0;
			int cellsDone = 0;
			// selectedCount is the number of cells with both includeToList and isShow1 set. It
			// becomes the progress maximum for the worker stage and the duplicate stage.
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{
				SCell1 cell = (SCell1)this.SourceBlocks[itod];

				if (cell.includeToList && cell.isShow1)
				{
					selectedCount++;
				}
			}
			Instance.WriteLogFile1("w6");
			this.strStatusOfCraationOfMosaic = GS("str_Step3");

			// bool_isBegin1 is held false while ar1–ar8 are rebuilt and set true only after every
			// index has been placed.
			this.int_counterForProgressBar1 = 0;
			this.stackForNewAddedFiles2.Clear();
			this.bool_isBegin1 = false;
			ar1 = new ArrayList();
			ar2 = new ArrayList();
			ar3 = new ArrayList();
			ar4 = new ArrayList();
			ar5 = new ArrayList();
			ar6 = new ArrayList();
			ar7 = new ArrayList();
			ar8 = new ArrayList();




			int listNumber = 0;
			Instance.WriteLogFile1("s6");
			// Hands out SourceBlocks indices of the selected cells round-robin. With
			// intProcessorCount 4, selected cells go to ar1, ar2, ar3, ar4, ar1, and so on. Only
			// the lists ar1 to ar8 exist.
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{

				this.progressbarCreation_current = itod;
				SCell1 cell = (SCell1)this.SourceBlocks[itod];
				
				if (cell.includeToList & cell.isShow1)
				{
					listNumber++;
					if (listNumber == 1)
					{
						this.ar1.Add(itod);
					}
					if (listNumber == 2)
					{
						this.ar2.Add(itod);
					}
					if (listNumber == 3)
					{
						this.ar3.Add(itod);
					}

					if (listNumber == 4)
					{
						this.ar4.Add(itod);
					}
                    if (listNumber == 5)
                    {
                        this.ar5.Add(itod);
                    }

                    if (listNumber == 6)
                    {
                        this.ar6.Add(itod);
                    }
                    if (listNumber == 7)
                    {
                        this.ar7.Add(itod);
                    }
                    if (listNumber == 8)
                    {
                        this.ar8.Add(itod);
                    }



                    // listNumber goes back to 0 after reaching intProcessorCount, so the next
                    // selected cell lands in ar1 again.
                    if (this.intProcessorCount == listNumber)
					{
						listNumber = 0;

					}

				}



			}
		

			Instance.WriteLogFile1("s1");
			this.bool_isBegin1 = true;
			this.progressbarCreation_current = 0;
			this.progressbarCreation_max = selectedCount;
			// The flag is cleared here and this loop checks it once a second. It only ends when
			// the flag becomes true, which this method never sets itself.
			this.bool_Is777ThreadsFinishFlag = false;
			while (bool_Is777ThreadsFinishFlag == false)
			{
				System.Threading.Thread.Sleep(1000);

			}

            Instance.WriteLogFile1("s2");


			// Optional pass that avoids the same library image, compared by MD5, appearing twice
			// within a square neighbourhood of the same level.
			if (this.isDeleteDubles)
			{
				Instance.WriteLogFile1("s7");
				this.strStatusOfCraationOfMosaic = GS("str_Step4");
				Instance.WriteLogFile1("s8");
				this.progressbarCreation_max = selectedCount + 1;
				Instance.WriteLogFile1("z");
				this.progressbarCreation_current = 0;
				for (int level = 2; level <= maxlevel; level++)
				{
					Instance.WriteLogFile1("z1");
					ArrayList levelCells = new ArrayList();
					for (itod = 0; itod < this.SourceBlocks.Count; itod++)
					{
						SCell1 cell = (SCell1)this.SourceBlocks[itod];
						if (cell.includeToList & cell.isShow1 && cell.level == level)
						{
							// Resets the choice of every cell on this level first, so a cell not
							// yet processed has an empty newIdMD5 and cannot block a candidate.
							cell.newIdMD5 = "";
							cell.newCARCIId = -1;
							cell.newid = -1;
							levelCells.Add(cell);
						}
					}
					Instance.WriteLogFile1("z2");
					IComparer cellComparer = new MyComparerSCell();
					Instance.WriteLogFile1("z3");
					// Cells are handled in MyComparerSCell order, and each cell's choice is final.
					// Cells handled earlier therefore get their preferred images first.
					levelCells.Sort(cellComparer);
					Instance.WriteLogFile1("z4");
					Instance.WriteLogFile1(levelCells.Count.ToString());
					for (int cellIndex = 0; cellIndex < levelCells.Count; cellIndex++)
					{

						cellsDone++;
						this.progressbarCreation_current = cellsDone;
						Instance.WriteLogFile1("x_1");
						SCell1 cell = (SCell1)levelCells[cellIndex];
						Instance.WriteLogFile1("x_2");
						// The cell marks itself selected before testing candidates. Its own
						// newIdMD5 is still empty at that point, so it does not match its own
						// candidate.
						cell.isSelected = true;
						bool candidateAccepted = false;
						int step = 0;
						while (candidateAccepted == false)
						{
							Instance.WriteLogFile1("x_3");
							// step walks cell.array from the front, taking the next entry each
							// time a candidate is rejected.
							int idOfRnd = cell.array[step];
							Instance.WriteLogFile1("x_4");
							Instance.WriteLogFile1("x_5");
							candidateAccepted = true;
							int icell = 0;
							Instance.WriteLogFile1("x_6");
							for (icell = 0; icell < levelCells.Count; icell++)
							{
								Instance.WriteLogFile1("x_7");
								// Window half-width in level grid units. For intGetMaxRadius 2 it
								// is (int)(2 × 1.414…) + 1 = 3, so cells up to 3 columns and 3
								// rows away are checked.
								int iRadius = (int)(intGetMaxRadius * Math.Sqrt(2)) + 1;
								Instance.WriteLogFile1("x_8");
								SCell1 neighbour = (SCell1)levelCells[icell];
								Instance.WriteLogFile1("x_9");
								if (neighbour.intXOfLevel >= cell.intXOfLevel - iRadius && neighbour.intXOfLevel <= cell.intXOfLevel + iRadius && neighbour.intYOfLevel >= cell.intYOfLevel - iRadius && neighbour.intYOfLevel <= cell.intYOfLevel + iRadius)
								{
									Instance.WriteLogFile1("x_10");
									Instance.WriteLogFile1("x_11");
									// A candidate is rejected when any already selected cell
									// inside the window holds an image with the same MD5.
									if ((neighbour.isSelected == true) & neighbour.newIdMD5 == ((CellImage)this.cellImages_2x2Box[idOfRnd]).MD5)
									{
										Instance.WriteLogFile1("x_12");
										candidateAccepted = false;
									}
								}



							}
							Instance.WriteLogFile1("x_13");
							// On the last entry of cell.array the test result is overridden and a
							// random entry is taken instead. With 5 entries, steps 0 to 3 are
							// tested normally, and at step 4 any of the 5 may be chosen.
							if (step == cell.array.Length - 1)
							{

								Instance.WriteLogFile1("x_14");
								candidateAccepted = true;
								// A new Random seeded from the current ticks is created for each
								// fallback.
								Random random = new Random((int)System.DateTime.Now.Ticks);
								Instance.WriteLogFile1("x_15");
								int rnd = random.Next(0, cell.array.Length);
								Instance.WriteLogFile1("x_16");
								idOfRnd = cell.array[rnd];
								Instance.WriteLogFile1("x_17");
								cell.newid = idOfRnd;
								Instance.WriteLogFile1("x_18");
								candidateAccepted = true;
								cell.isSelected = true;
								cell.newIdMD5 = ((CellImage)this.cellImages_2x2Box[idOfRnd]).MD5;
								Instance.WriteLogFile1("x_19");
							}
							else
							{
								if (candidateAccepted == true)
								{
									Instance.WriteLogFile1("x_20");
									cell.newid = idOfRnd;
									Instance.WriteLogFile1("x_21");
									cell.isSelected = true;
									Instance.WriteLogFile1("x_22");
									cell.newIdMD5 = ((CellImage)this.cellImages_2x2Box[idOfRnd]).MD5;
									Instance.WriteLogFile1("x_23");

								}

								else
								{
									step++;
								}
							}

						}
					}
					Instance.WriteLogFile1("z5");
				}
			}


			ArrayList apparr = new ArrayList();
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{
				SCell1 cell = (SCell1)this.SourceBlocks[itod];
				if (cell.includeToList & cell.isShow1)
				{
					if (apparr.Contains(cell.newIdMD5) == false)
					{
						apparr.Add(cell.newIdMD5);
					}

				}
			}
			Instance.WriteLogFile1("z6");
			apparr.Clear();






			// The source block bitmaps are released here; the steps that follow only link and copy
			// cell data.
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{
				SCell1 cell = (SCell1)this.SourceBlocks[itod];


				if (cell.bmpCurrentBlockSRC1 != null)
				{
					cell.bmpCurrentBlockSRC1.Dispose();
				}

			}
			Instance.WriteLogFile1("z7");
			this.strStatusOfCraationOfMosaic = GS("str_Step_finish");

			// Each shown cell becomes the father of those of its four children c1–c4 that are
			// themselves shown.
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{
				SCell1 sFather = (SCell1)this.SourceBlocks[itod];
				if (sFather.includeToList & sFather.isShow1)
				{
					if (sFather.c1.includeToList & sFather.c1.isShow1)
					{
						sFather.c1.fatherid = sFather.id;
					}
					if (sFather.c2.includeToList & sFather.c2.isShow1)
					{
						sFather.c2.fatherid = sFather.id;
					}
					if (sFather.c3.includeToList & sFather.c3.isShow1)
					{
						sFather.c3.fatherid = sFather.id;
					}
					if (sFather.c4.includeToList & sFather.c4.isShow1)
					{
						sFather.c4.fatherid = sFather.id;
					}
				}
			}

			if (this.SCellDict2 != null && this.SCellDict2.Count > 0)
			{
				this.SCellDict2.Clear();
			}
			if (this.arrayFirstLevelSCell2 != null && this.arrayFirstLevelSCell2.Count > 0)
			{
				this.arrayFirstLevelSCell2.Clear();
			}

			// Holds every block, shown or not, keyed by id, so that GetAllSCellFromcurrent1 can
			// look up any block of a divided cell.
			Dictionary<int, SCell1> dictSCell1 = new Dictionary<int, SCell1>();
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{
				SCell1 sAll = (SCell1)this.SourceBlocks[itod];
				dictSCell1.Add(sAll.id, sAll);
			}

			// Shown cells go into SCellDict2. Level-2 cells that are not shown are wrapped as
			// divided blocks and go straight into arrayFirstLevelSCell2.
			for (itod = 0; itod < this.SourceBlocks.Count; itod++)
			{
				SCell1 sCur = (SCell1)this.SourceBlocks[itod];
				if (sCur.includeToList & sCur.isShow1)
				{
					SCell2 cellShown = new SCell2(sCur);
					this.SCellDict2.Add(cellShown.id, cellShown);
				}
				else
				{
					if (sCur.level == 2)
					{
						SCell2 cellDivided = new SCell2(sCur);
						cellDivided.bool_isthisdvided_block = true;
						cellDivided.GetAllSCellFromcurrent1(dictSCell1);
						this.arrayFirstLevelSCell2.Add(cellDivided);
					}
				}
			}
			dictSCell1.Clear();

			// Shown level-2 cells are added after the divided ones, so arrayFirstLevelSCell2 lists
			// divided blocks first, then shown ones in dictionary enumeration order.
			foreach (KeyValuePair<int, SCell2> pair in this.SCellDict2)
			{
				SCell2 cellOfDict = pair.Value;
				if (cellOfDict.level == 2)
				{
					this.arrayFirstLevelSCell2.Add(cellOfDict);
				}
			}

			// Invoke runs UpdateBSelectdZoomFont on the form's UI thread and waits for it to
			// finish.
			this.Invoke(new MethodInvoker(UpdateBSelectdZoomFont));
			// Reports stage "4" to the server. Type "4" adds no extra n parameter.
			SentandGetURLData("4");
			booltartCreationOfMosaicFactoryRunning = false;
			Instance.WriteLogFile1("zzzz");
		}

        /// <summary>
        /// Scores every library image against the nine Lab samples and returns the bitmap of the
        /// first entry after sorting with MyComparer. Each entry holds a ClonePik copy, and that
        /// copy's bitmap is what gets returned.
        /// </summary>
        public Image GetBestBlockForBoxColors_(
ColorMetric ac1, ColorMetric ac2, ColorMetric ac3,
ColorMetric ac4, ColorMetric ac5, ColorMetric ac6, ColorMetric ac7, ColorMetric ac8, ColorMetric ac9)
        {
            MasterImagePixel[] ranked = new MasterImagePixel[cellImages_2x2Box.Count];
            for (int i = 0; i < cellImages_2x2Box.Count; i++)
            {
                ranked[i] = new MasterImagePixel(((CellImage)cellImages_2x2Box[i]).fullname);

                ranked[i].dec_min = GetDecartovoLength3x3(ac1, ac2, ac3,
ac4, ac5, ac6, ac7, ac8, ac9,
(CellImage)cellImages_2x2Box[i]);

                ranked[i].id = ((CellImage)cellImages_2x2Box[i]).id;
                ranked[i].CurrentCellImage = ((CellImage)cellImages_2x2Box[i]).ClonePik();
            }

            IComparer myComparer = new MyComparer();
            Array.Sort(ranked, myComparer);

            return ranked[0].CurrentCellImage.GetBitmapWithTrans();

        }

        public int[] Get_ID_OfBestBlockForBoxColors(
 ColorMetric ac1, ColorMetric ac2, ColorMetric ac3,
 ColorMetric ac4, ColorMetric ac5, ColorMetric ac6, ColorMetric ac7, ColorMetric ac8, ColorMetric ac9)
        {
            // Number of ids returned is (2r+1)², capped at the library size. For r = 2 that is 25,
            // and with a 10-image library it drops to 10.
            int bestCount = (GetMaxRadius() * 2 + 1) * (GetMaxRadius() * 2 + 1);
            if (bestCount >= this.cellImages_2x2Box.Count)
            {
                bestCount = this.cellImages_2x2Box.Count;
            }
            int[] ids = new int[bestCount];
            Random ranForNewBlocks = new Random(
                (int)DateTime.Now.Ticks);

            MasterImagePixel[] ranked = new MasterImagePixel[cellImages_2x2Box.Count];

            for (int i = 0; i < cellImages_2x2Box.Count; i++)
            {
                ranked[i] = new MasterImagePixel(((CellImage)cellImages_2x2Box[i]).fullname);

                ranked[i].dec_min = GetDecartovoLength3x3(ac1, ac2, ac3,
ac4, ac5, ac6, ac7, ac8, ac9,
(CellImage)cellImages_2x2Box[i]);

                ranked[i].id = ((CellImage)cellImages_2x2Box[i]).id;
                ranked[i].CurrentCellImage = ((CellImage)cellImages_2x2Box[i]).ClonePik();
                ranked[i].libraryIndex = i;
            }

            IComparer myComparer = new MyComparer();
            Array.Sort(ranked, myComparer);
            for (int itod = 0; itod < ids.Length; itod++)
            {
                if (itod < cellImages_2x2Box.Count)
                {
                    // Stores the position i in cellImages_2x2Box, not the CellImage id, so callers
                    // can index the library directly.
                    ids[itod] = ranked[itod].libraryIndex;
                }
                else
                {
                    ids[itod] = ranForNewBlocks.Next(0, cellImages_2x2Box.Count - 1);
                }

            }
            return ids;
        }
        /// <summary>
        /// Squared distance between four sampled Lab colours and the four stored in p.
        /// int_modeisOnlyLights 1 compares lightness only, 0 compares full Lab, and any other value
        /// halves the a and b differences.
        /// </summary>
        public double GetDecartovoLength2x2_(ColorMetric
    ac1, ColorMetric ac2, ColorMetric ac3, ColorMetric ac4,
         CellImage p)
        {
            int L1, L2, L3, L4;
            if (this.int_modeisOnlyLights == 1)
            {
                L1 = ac1.l - p.L1;
                L2 = ac2.l - p.L2;
                L3 = ac3.l - p.L3;
                L4 = ac4.l - p.L4;

                return L1 * L1 + L2 * L2 + L3 * L3 + L4 * L4;
            }


            int A1, A2, A3, A4;
            int B1, B2, B3, B4;


            if (this.int_modeisOnlyLights == 0)
            {
                L1 = ac1.l - p.L1;
                L2 = ac2.l - p.L2;
                L3 = ac3.l - p.L3;
                L4 = ac4.l - p.L4;
                A1 = ac1.a - p.A1;
                A2 = ac2.a - p.A2;
                A3 = ac3.a - p.A3;
                A4 = ac4.a - p.A4;
                B1 = ac1.b - p.B1;
                B2 = ac2.b - p.B2;
                B3 = ac3.b - p.B3;
                B4 = ac4.b - p.B4;

                return L1 * L1 + L2 * L2 + L3 * L3 + L4 * L4 + A1 * A1 + A2 * A2 + A3 * A3 + A4 * A4 + B1 * B1 + B2 * B2 + B3 * B3 + B4 * B4;
            }


            // Integer halving before squaring cuts the weight of colour differences to about a
            // quarter. An a difference of 7 becomes 3, which contributes 9 instead of 49.
            int ikoe = 2;

            L1 = ac1.l - p.L1;
            L2 = ac2.l - p.L2;
            L3 = ac3.l - p.L3;
            L4 = ac4.l - p.L4;


            A1 = (ac1.a - p.A1) / ikoe;
            A2 = (ac2.a - p.A2) / ikoe;
            A3 = (ac3.a - p.A3) / ikoe;
            A4 = (ac4.a - p.A4) / ikoe;


            B1 = (ac1.b - p.B1) / ikoe;
            B2 = (ac2.b - p.B2) / ikoe;
            B3 = (ac3.b - p.B3) / ikoe;
            B4 = (ac4.b - p.B4) / ikoe;


            return L1 * L1 + L2 * L2 + L3 * L3 + L4 * L4 + A1 * A1 + A2 * A2 + A3 * A3 + A4 * A4 + B1 * B1 + B2 * B2 + B3 * B3 + B4 * B4;
        }


        /// <summary>
        /// Squared Euclidean distance over nine Lab triples. ac1…ac9 are paired position by
        /// position with p's fields 1…9, so callers must pass the samples in the same order as the
        /// CellImage stores them.
        /// </summary>
        public double GetDecartovoLength3x3(ColorMetric
    ac1, ColorMetric ac2, ColorMetric ac3, ColorMetric ac4,
    ColorMetric ac5, ColorMetric ac6, ColorMetric ac7, ColorMetric ac8,
    ColorMetric ac9, CellImage p)
        {
            int L1 = ac1.l - p.L1;
            int L2 = ac2.l - p.L2;
            int L3 = ac3.l - p.L3;
            int L4 = ac4.l - p.L4;
            int L5 = ac5.l - p.L5;
            int L6 = ac6.l - p.L6;
            int L7 = ac7.l - p.L7;
            int L8 = ac8.l - p.L8;
            int L9 = ac9.l - p.L9;


            int A1 = ac1.a - p.A1;
            int A2 = ac2.a - p.A2;
            int A3 = ac3.a - p.A3;
            int A4 = ac4.a - p.A4;
            int A5 = ac5.a - p.A5;
            int A6 = ac6.a - p.A6;
            int A7 = ac7.a - p.A7;
            int A8 = ac8.a - p.A8;
            int A9 = ac9.a - p.A9;


            int B1 = ac1.b - p.B1;
            int B2 = ac2.b - p.B2;
            int B3 = ac3.b - p.B3;
            int B4 = ac4.b - p.B4;
            int B5 = ac5.b - p.B5;
            int B6 = ac6.b - p.B6;
            int B7 = ac7.b - p.B7;
            int B8 = ac8.b - p.B8;
            int B9 = ac9.b - p.B9;


            return L1 * L1 + L2 * L2 + L3 * L3 + L4 * L4 + L5 * L5 + L6 * L6 + L7 * L7 + L8 * L8 + L9 * L9 + A1 * A1 + A2 * A2 + A3 * A3 + A4 * A4 + A5 * A5 + A6 * A6 + A7 * A7 + A8 * A8 + A9 * A9 + B1 * B1 + B2 * B2 + B3 * B3 + B4 * B4 + B5 * B5 + B6 * B6 + B7 * B7 + B8 * B8 + B9 * B9;
        }

		/// <summary>
		/// Prepares the first preview only when MainImage and Instance are set and the file named
		/// by strImageName exists. It clears the entered id, shows the image on drawingBoard1,
		/// starts timer1 and marks the master image as loaded with no mosaic yet.
		/// </summary>
		public void initImage()
		{
			if (!(this.MainImage == null) & !(Instance == null))
			{
				if (System.IO.File.Exists(strImageName))
				{
					this.boolIsEnableSaveButton_id_entered = false;

					textBox_cid.Text = "";
					// The view image is resized once to the board's size in best quality, and both
					// UpdateCurrentWorkedImage_ and the timer show this same image.
					this.imgWorkedImage_forMainView = Instance.GetResizedImage_EasyMethod((System.Drawing.Bitmap)this.MainImage, this.drawingBoard1.Width, this.drawingBoard1.Height, ENUM_SPEED_MODES.BESTQUALITYANDSLOW);

					UpdateCurrentWorkedImage_(ENUM_SPEED_MODES.FAST);

					this.boolFirstTime = false;
					timer1.Enabled = true;
					timer1.Start();

					is1MasterImageLoaded = true;
					is3MosaicCreated = false;

					ChackPrevNext();
				}
			}
		}
		/// <summary>
		/// Sets up the second preview on drawingBoard2 and starts timer___2. The flag2 branch runs
		/// even when MainImage is null; it recomputes proportions and settings and requests a
		/// redraw on the next qualifying tick.
		/// </summary>
		public void initImage2()
		{
			if (!(this.MainImage == null) & !(Instance == null))
			{

				this.imgWorkedImage_forMainView = Instance.GetResizedImage_EasyMethod((System.Drawing.Bitmap)this.MainImage, this.drawingBoard1.Width, this.drawingBoard1.Height, ENUM_SPEED_MODES.BESTQUALITYANDSLOW);
				this.UpdateCurrentWorkedImage2_(ENUM_SPEED_MODES.FAST);


				this.boolFirstTime = false;
				timer___2.Enabled = true;
				timer___2.Start();
				ChackPrevNext();

			}

			if (flag2)
			{
				GetProrortionsForMasterImage();

				GetValuesFromControlsAndRefreshLabels();

				this.parametersChanged_MustRedraw2 = true;
			}
		}

		public void UpdateCurrentWorkedImage2_(ENUM_SPEED_MODES quality)
		{
			this.drawingBoard2.TabId = 3;
			this.drawingBoard2.Image = this.imgWorkedImage_forMainView;
			this.drawingBoard2.fittoscreen();
			
		}
		public void UpdateCurrentWorkedImage_(ENUM_SPEED_MODES quality)
		{
			this.drawingBoard1.Image = this.imgWorkedImage_forMainView;
			this.drawingBoard1.fittoscreen();
			
		}
		/// <summary>
		/// Delays redraws of the second board. A redraw happens only when
		/// parametersChanged_MustRedraw2 is set and more than 300 has accumulated since the last
		/// reset.
		/// </summary>
		private void timer___2_Tick(object sender, System.EventArgs e)
		{
			// The counter is advanced by timer1.Interval. With an interval of 100, after a redraw
			// the counter reads 100, 200, 300, 400, so the 4th tick is the first one that can
			// redraw again.
			intCounterOfTicksAfterChanges2 = intCounterOfTicksAfterChanges2 + timer1.Interval;
			// The counter is capped so it cannot grow without limit. Dropping to 5000 keeps it
			// above the 300 threshold, so a pending change still redraws on the next tick.
			if (intCounterOfTicksAfterChanges2 > 10000)
			{
				intCounterOfTicksAfterChanges2 = 5000;
			}
			if (this.parametersChanged_MustRedraw2 == true && intCounterOfTicksAfterChanges2 > 300)
			{
				intCounterOfTicksAfterChanges2 = 0;
				boolIsGoodRenderImageShowed2 = false;
				this.parametersChanged_MustRedraw2 = false;
				this.UpdateCurrentWorkedImage2_(ENUM_SPEED_MODES.FAST);
			}

		}
		public void  MESSAGE_Internet_Connection_Problems()
        {
            UserMessages.Message("Please check your Internet connection or try again later.", "Warning");
        }
        public void MESSAGE_License_Key_Blocked()
        {
            UserMessages.Message("Your license key was blocked. Please write message to support@vendor.example with information about your license key.", "Warning");
        }
        public void MESSAGE_License_Key_Not_Correct()
        {
            UserMessages.Message("Your license key is not correct. Please write message to support@vendor.example with information about your license key you try to use.", "Warning");
        }
        /// <summary>
        /// Plain GET to the server's init_ip path; the response body is returned as the result.
        /// </summary>
        public string Init_IP()
        {
            return MainForm.GetURLData(strServerURL + "/core/init_ip.php");
        }
        /// <summary>
        /// Builds the registration query. Type "3" adds master-image and block settings, "11" adds
        /// the image count and "7" adds URL-encoded notes; every type carries the program name,
        /// license key, collage id and algorithmhash.
        /// </summary>
        public string SentandGetURLData(string type)
        {
            string str = "";
            if (type == "3")
            {
                str = str + "&n=MI" + master_image_size + "_BB" + intMasterImageSizeInCells.ToString() + "_L" + intLevels.ToString() + "_D" + intRadiusOfDuplicates.ToString() + "_MIH" + master_image_md5;
            }
            if (type == "11")
            {
                str = str + "&n=I" + number_of_images;
            }
            if (type == "7")
            {
                str = str + "&n=" + System.Web.HttpUtility.UrlEncode(notes);
            }
            
            string data = MainForm.GetURLData(strServerURL + "/core/get_registration_info.php?type=" + type + "&program=OBLARIA" + str + "&license_key=" + license_key + "&cid=" + collage_id.ToString() + "&ha=" + this.algorithmhash);
            return data;
        }
        /// <summary>
        /// Convenience overload that gives the full GetURLData overload its own null cookie
        /// container and a zero redirect counter, so nothing passes between calls through these two
        /// by-ref values.
        /// </summary>
        public static string GetURLData(string URL)
        {
            System.Net.CookieContainer cc = null;
            int countRedirects = 0;
            return MainForm.GetURLData(URL, ref cc, null, 0, "", "", true, ref countRedirects,30000, 60000);
        }
		


	}
}
