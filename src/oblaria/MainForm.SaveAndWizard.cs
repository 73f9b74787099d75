/*
 * Renders the finished mosaic to a full-resolution bitmap and writes it to disk, and keeps the
 * five-step wizard tabs consistent with the program's state. methodSavingOfMosaic walks every cell
 * in SCellDict2 and draws each selected cell's adapted image at a position set by the cell's level
 * and grid coordinates. It optionally tints each tile from the matching region of MainImage2,
 * overlays marks, and encodes the result in the format picked in saveFileDialog1. ChackTabPages,
 * ChackPrevNext and UpdateSelectedTabPage share intSelectedTabPage, lastSelectedTab and flagTP to
 * decide which tab pages exist, which buttons are enabled and which tab is shown. A timer drives
 * the delayed first image load, a weekly update check and the busy animation, and the remaining
 * members are small helpers for options, settings strings and assembly metadata.
 */
using System;
using System.IO;  // Мы используем классы файлового ввода-вывода
using System.Collections;
using System.Collections.Generic;
using System.Drawing;  // Нам нужны эти классы для работы с изображениями в .NET
using System.Drawing.Imaging;  // Нам нужны эти классы для работы с изображениями в .NET
using System.Windows.Forms;  // Нам нужны эти классы, чтобы работать с формами
using System.Threading;
using System.IO.Compression;


using classa;
using Evlalin_Photo_Collage_Maker_Lib1;
using System.Text;
using System.Globalization;

namespace oblaria
{
    // Класс MainForm является основным классом
    public partial class MainForm : System.Windows.Forms.Form
    {
        #region methodSavingOfMosaic
        /// <summary>
        /// Does nothing but release MainImage2 and clear boolStartSavingOfMosaicFactoryRunning when
        /// FileNmaeToSavePhotomosaic is empty. The object parameter is not read. Those two clean-up
        /// steps at the end run on every path, including a cancelled confirmation, so ChackPrevNext
        /// can re-enable the save buttons afterwards.
        /// </summary>
        public void methodSavingOfMosaic(object objNewFileToAdd)
        {
            Instance.WriteLogFile1("d_1");
            int num_of_image_on_save = 0;
            if (this.FileNmaeToSavePhotomosaic != "")
            {
                Instance.WriteLogFile1("d_2");
                progressbarSaving_current = 0;
                // Progress runs from 0 up to the total cell count, because the counter below
                // advances for every visited cell, including cells that the level filter skips.
                progressbarSaving_max = SCellDict2.Count;
                Instance.WriteLogFile1("d_3");
                radius = colorSlider_sizeofphotomosaic.Value;
                Instance.WriteLogFile1("d_4");
                int size_block1 = radius;
                CollectAllResources();
                // GetBitmapMaxQ may lower size_block1 through the ref argument when the requested
                // size cannot be allocated; the comparison with radius below detects that.
                Bitmap bitmap = GetBitmapMaxQ(ref size_block1);
                Instance.WriteLogFile1("d_5");
                // Each level above the first doubles the pixel edge of a top-level block. For
                // example, radius 4 and intLevels 3 give radius_full 16, so a 40x30 grid asks for
                // 640x480 pixels.
                int size_block = size_block1 * (int)Math.Pow(2, intLevels - 1);
                Instance.WriteLogFile1("d_6");
                int radius_full = radius * (int)Math.Pow(2, (intLevels - 1));
                bool bool_cont = true;


                // If the block edge had to shrink, the dialog shows both the requested and the
                // reachable pixel size, and Cancel skips drawing and saving entirely.
                if (size_block1 != radius)
                {
                    DialogResult dr = MessageBox.Show(
                            GS("str_ItIsNotImpossibleToSave") + " " + (size_ax * radius_full).ToString() + "x" + (size_by * radius_full).ToString() + GS("dlg_exp_pixels") + " " + GS("str_YouCanSaveAtthisSize") + ":" + (size_ax * size_block).ToString() + "x" + (size_by * size_block).ToString() + GS("dlg_exp_pixels") + " (" + GS("str_Recommend") + ") " + GS("str_Saveconfirmation1"),
                        GS("str_Saveconfirmation1"),
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question);
                    if (dr == DialogResult.OK)
                    {
                        bool_cont = true;
                    }
                    else
                    {
                        bool_cont = false;
                    }
                }

                Instance.WriteLogFile1("d_7");
                if (bool_cont)
                {
                    int cur_x = 0;
                    int cur_y = 0;
                    int cur_blocksize = 0;
                    int cur_j1 = 0;
                    Graphics grDPHOTOMOSIC = Graphics.FromImage(bitmap);
                    // Later checks override earlier ones. The background starts white, turns black
                    // when black areas are excluded, and a non-zero levelonly wins over both with
                    // its own fill colour.
                    Color color_wait1 = Color.FromArgb(255, 255, 255);
                    if (!isWaitAreasInclude)
                    {
                        color_wait1 = Color.FromArgb(255, 255, 255);
                    }
                    if (!isBlackAreasInclude)
                    {
                        color_wait1 = Color.FromArgb(0, 0, 0);
                    }
                    if (levelonly != 0)
                    {
                        color_wait1 = Color.FromArgb(0, 255, 220);
                    }
                    using (SolidBrush brush_wait1 = new SolidBrush(color_wait1)) grDPHOTOMOSIC.FillRectangle(brush_wait1, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    // Nearest-neighbour, no smoothing and no pixel offset keep tile edges sharp
                    // and adjacent tiles butted exactly against each other.
                    grDPHOTOMOSIC.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    grDPHOTOMOSIC.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    grDPHOTOMOSIC.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                    grDPHOTOMOSIC.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

                    Instance.WriteLogFile1("d_8");
                    // While another creation pass is running, nothing is drawn or saved and the
                    // graphics object is only disposed (else branch).
                    if (!booltartCreationOfMosaicFactoryRunning3)
                    {
                        int numbertowrite = 0;
                        Instance.WriteLogFile1("d_9");
                        foreach (SCell2 curSCell2 in SCellDict2.Values)
                        {
                            numbertowrite++;
                            SCell2 cur_SCell2 = curSCell2;
                            progressbarSaving_current = numbertowrite;
                            // Tile edge halves with each deeper level. With size_block1 4 and
                            // intLevels 3, level 2 gives 4*2^2 = 16, level 3 gives 8 and level 4
                            // gives 4, so level 2 cells fill a whole top-level block. Position is
                            // grid index times this edge.
                            cur_j1 = size_block1 * (int)Math.Pow(2, (intLevels - cur_SCell2.level + 1));
                            cur_blocksize = cur_j1;
                            cur_x = cur_SCell2.intXOfLevel * cur_j1;
                            cur_y = cur_SCell2.intYOfLevel * cur_j1;

                            Instance.WriteLogFile1("e_1");
                            bool bool_isthislayerselected = true;
                            // With levelonly set to n, only cells whose level equals n+1 are
                            // drawn; the rest keep the background fill.
                            if (Instance.levelonly != 0)
                            {
                                bool_isthislayerselected = false;
                                if (cur_SCell2.level == Instance.levelonly + 1)
                                {
                                    bool_isthislayerselected = true;
                                }
                            }


                            if (bool_isthislayerselected)
                            {
                                num_of_image_on_save++;
                                string num_of_image_on_save_string = "0";
                                num_of_image_on_save_string += num_of_image_on_save.ToString();


                                Instance.WriteLogFile1("e_2");
                                // Looks up the source picture for this cell through its newid key
                                // in cellImages_2x2Box.
                                Bitmap cur_image_forDPM = ((CellImage)(cellImages_2x2Box[cur_SCell2.newid])).GetBitmapWithTrans();

                                // The three weighted channel values of the top-left pixel are
                                // stored in form fields and passed on to
                                // GetAdaptationHbitmapOfImage_EM below.
                                rr1 = ((Color)cur_image_forDPM.GetPixel(0, 0)).R * 2;
                                rr2 = ((Color)cur_image_forDPM.GetPixel(0, 0)).G * 3;
                                rr3 = ((Color)cur_image_forDPM.GetPixel(0, 0)).B * 4;


                                Instance.WriteLogFile1("e_3");
                                Graphics grdpm;
                                try
                                {

                                    // Graphics.FromImage throws for bitmaps with an indexed pixel
                                    // format; the catch then opens drawing on a new bitmap that
                                    // holds a copy of the picture.
                                    grdpm = Graphics.FromImage(cur_image_forDPM);
                                }
                                catch
                                {
                                    Bitmap tempbmp33333 = new Bitmap(cur_image_forDPM.Width, cur_image_forDPM.Height);
                                    grdpm = Graphics.FromImage(tempbmp33333);
                                    grdpm.DrawImage(cur_image_forDPM, 0, 0);
                                }

                                // For an unregistered copy a logo resource is drawn at the tile's
                                // top-left corner before the tile is adapted.
                                if (!Instance.boolIsProgramRegistered)
                                {
                                    grdpm.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                                    grdpm.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                                    grdpm.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                                    grdpm.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

                                    grdpm.DrawImage(Resource.UnregisteredVersion_logo, 0, 0, Resource.UnregisteredVersion_logo.Width, Resource.UnregisteredVersion_logo.Height);

                                    grdpm.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                    grdpm.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                                    grdpm.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                                    grdpm.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                                }

                                grdpm.Dispose();

                                Instance.WriteLogFile1("e_4");
                                string final_hash = Instance.license_key;
                                string final_hash2 = Instance.special_hash;
                                Instance.WriteLogFile1("e_5");
                                // Builds the tile at cur_blocksize pixels from the cell's picture,
                                // its MaxRaznost value, the picture's full name, the three channel
                                // values and the two key strings.
                                Bitmap newimage = (Bitmap)GetAdaptationHbitmapOfImage_EM(cur_image_forDPM, cur_blocksize, (int)cur_SCell2.MaxRaznost, ((CellImage)(cellImages_2x2Box[cur_SCell2.newid])).fullname, rr1, rr2, rr3, final_hash, final_hash2);
                                Instance.WriteLogFile1("e_6");
                                if (cur_image_forDPM != null)
                                {
                                    grDPHOTOMOSIC.DrawImage(newimage, cur_x, cur_y);
                                }
                                Instance.WriteLogFile1("e_7");
                                // Colourisation draws the matching region of the master image over
                                // the tile. Per-level source size is the base block's source size
                                // over the grid count, halved for each level past 2. For example,
                                // a source width of 800 with size_ax 40 gives 20 source pixels at
                                // level 2 and 10 at level 3.
                                if (intTypeOfColorization != 0)
                                {
                                    float pixels_on_screen_width = (float)srcRect_Of_BaseBlock_OfOriginal.Width / size_ax;
                                    float pixels_on_screen_height = (float)srcRect_Of_BaseBlock_OfOriginal.Height / size_by;

                                    float power_of_2_x = (float)Math.Pow(2, cur_SCell2.level - 2);

                                    pixels_on_screen_width = pixels_on_screen_width / power_of_2_x;
                                    pixels_on_screen_height = pixels_on_screen_height / power_of_2_x;
                                    Instance.WriteLogFile1("e_8");
                                    int addcurrentx = (int)(cur_SCell2.intXOfLevel * pixels_on_screen_width);
                                    int addcurrenty = (int)(cur_SCell2.intYOfLevel * pixels_on_screen_height);

                                    // The source offset is the cell's grid index times the
                                    // per-level source size, measured from the top-left of the
                                    // base block rectangle.
                                    Rectangle srcRect_Of_CurrentBlock = new Rectangle(srcRect_Of_BaseBlock_OfOriginal.Left + addcurrentx, srcRect_Of_BaseBlock_OfOriginal.Top + addcurrenty, (int)pixels_on_screen_width, (int)pixels_on_screen_height); // Прямоугольник - источник
                                    Rectangle desRect_Of_CurrentBlock = new Rectangle(0, 0, newimage.Width, newimage.Height);
                                    Instance.WriteLogFile1("e_9");
                                    bmpGradientDistorted2 = new Bitmap(desRect_Of_CurrentBlock.Width, desRect_Of_CurrentBlock.Height);
                                    grGradientDistorted2 = Graphics.FromImage(bmpGradientDistorted2);
                                    // MainImage2 is shared with other code. It is locked while
                                    // read here and again while disposed at the end of this
                                    // method.
                                    lock (MainImage2)
                                    {
                                        grGradientDistorted2.DrawImage(MainImage2, desRect_Of_CurrentBlock, srcRect_Of_CurrentBlock, units);
                                    }
                                    // GetCurrentCellImageWithColorization combines the tile with
                                    // the stretched master region, and the result is drawn over
                                    // the tile already placed at the same position.
                                    using (Bitmap tinted = GetCurrentCellImageWithColorization(newimage, bmpGradientDistorted2)) grDPHOTOMOSIC.DrawImage(tinted, cur_x, cur_y, newimage.Width, newimage.Height);
                                    bmpGradientDistorted2.Dispose();
                                    grGradientDistorted2.Dispose();

                                    Instance.WriteLogFile1("e_10");
                                }

                                newimage.Dispose();

                                cur_image_forDPM.Dispose();
                            }
                        }

                        Instance.WriteLogFile1("d_1");
                        int addsize_unreg = GetImageByLanguageAndName("UnregisteredVersion").Width;
                        // div_unreg scales the mark to one fifth of the mosaic width.
                        float div_unreg = addsize_unreg / ((float)bitmap.Width / 5f);

                        Instance.WriteLogFile1("d_2");
                        if (!Instance.boolIsProgramRegistered)
                        {
                            // Both loop steps reduce to 1.5 times that scaled width, so a
                            // 2000-pixel-wide mosaic gets 400-pixel marks every 600 pixels across
                            // and down. The second image is placed 50 pixels below the first.
                            for (int i = 10; i < bitmap.Width; i += (int)(addsize_unreg / div_unreg * 1.5f))
                                for (int j = 10; j < bitmap.Height; j += (int)(addsize_unreg / div_unreg * 1.5f))
                                {
                                    grDPHOTOMOSIC.DrawImage(GetImageByLanguageAndName("evlalin_com"), i + 50, j + 50, GetImageByLanguageAndName("evlalin_com").Width / div_unreg, GetImageByLanguageAndName("evlalin_com").Height / div_unreg);
                                    Instance.WriteLogFile1("d_3");
                                    grDPHOTOMOSIC.DrawImage(GetImageByLanguageAndName("UnregisteredVersion"), i + 50, j + 50 + 50 + GetImageByLanguageAndName("evlalin_com").Height / div_unreg, GetImageByLanguageAndName("UnregisteredVersion").Width / div_unreg * 1f, GetImageByLanguageAndName("UnregisteredVersion").Height / div_unreg * 1f);
                                    Instance.WriteLogFile1("d_4");
                                }
                        }
                        if (boolWatermarkCheckboxChecked)
                        {
                            Instance.WriteLogFile1("d_5");
                            // The watermark image is scaled to 40% of the mosaic width with its
                            // aspect kept and placed in the bottom-left corner. The margin is one
                            // fifteenth of that width; for example, a 2500-pixel mosaic gets a
                            // 1000-pixel mark with a margin of 66.
                            int addsize = (int)(bitmap.Width / 2.5f);
                            float div1234 = (float)addsize / (float)ResourceAdditional.copyrights_left.Width;

                            int dy = (int)(ResourceAdditional.copyrights_left.Height * div1234);
                            
                            grDPHOTOMOSIC.DrawImage(ResourceAdditional.copyrights_left,
                                 addsize / 15,
                                 bitmap.Height - dy - addsize / 15,
                                 addsize, dy);
                        }
                        // Drawing must be finished before the bitmap is encoded, so the graphics
                        // object is disposed first.
                        grDPHOTOMOSIC.Dispose();


                        Instance.WriteLogFile1("d_6");
                        // Sets only the DPI stored in the file; the pixel size stays the same.
                        bitmap.SetResolution(300, 300);
                        // OpenFile opens the file already chosen in saveFileDialog1, so the dialog
                        // must have run before this method.
                        using (Stream myStream = saveFileDialog1.OpenFile())
                        {
                            ImageCodecInfo jpgEncoder = GetEncoder(ImageFormat.Jpeg);

                            // FilterIndex is 1-based and must follow the filter order: JPEG, BMP,
                            // TIFF, PNG. Any other index leaves the opened stream without image
                            // data.
                            switch (saveFileDialog1.FilterIndex)
                            {
                                case 1:
                                    System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
                                    EncoderParameters myEncoderParameters = new EncoderParameters(1);
                                    // Quality comes from the options dialog through
                                    // intOutputJPEGQuality.
                                    EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, (long)intOutputJPEGQuality);
                                    myEncoderParameters.Param[0] = myEncoderParameter;
                                    bitmap.Save(myStream, jpgEncoder, myEncoderParameters);
                                    break;
                                case 2:
                                    bitmap.Save(myStream, System.Drawing.Imaging.ImageFormat.Bmp);
                                    break;
                                case 3:
                                    bitmap.Save(myStream, System.Drawing.Imaging.ImageFormat.Tiff);
                                    break;
                                case 4:
                                    bitmap.Save(myStream, System.Drawing.Imaging.ImageFormat.Png);
                                    break;
                            }
                        }
                        Instance.WriteLogFile1("d_8");
                        SentandGetURLData("6");
                        MessageBox.Show(
                         GS("str_PhotoMosaicSavedToFileOk") + " " + saveFileDialog1.FileName,
                         GS("str_PhotoMosaicSavedOk"),
                      MessageBoxButtons.OK,
                         MessageBoxIcon.Information);
                    }
                    else
                    {
                        grDPHOTOMOSIC.Dispose();
                    }
                }

                bitmap.Dispose();
            }

            lock (MainImage2)
            {
                if (MainImage2 != null) { MainImage2.Dispose(); }
            }

            boolStartSavingOfMosaicFactoryRunning = false;
        }
        #endregion

        /// <summary>
        /// Each button's Tag names a wizard step. NEXT5 stays on step 5, and PREV1 and PREV2 both
        /// go to step 1. ChackTabPages may then override the choice if the target step is not
        /// available yet.
        /// </summary>
        private void buttonPrevNext_Click(object sender, EventArgs e)
        {

            string tag = ((Button)sender).Tag.ToString(); // если хранить строки
            switch (tag)
            {
                case "NEXT1": this.intSelectedTabPage = 2;
                    break;
                case "NEXT2": this.intSelectedTabPage = 3;
                    break;
                case "NEXT3": this.intSelectedTabPage = 4;
                    break;
                case "NEXT4": this.intSelectedTabPage = 5;
                    break;
                case "NEXT5": this.intSelectedTabPage = 5;
                    break;
                case "PREV1": this.intSelectedTabPage = 1;
                    break;
                case "PREV2": this.intSelectedTabPage = 1;
                    break;
                case "PREV3": this.intSelectedTabPage = 2;
                    break;
                case "PREV4": this.intSelectedTabPage = 3;
                    break;
                case "PREV5": this.intSelectedTabPage = 4;
                    break;
            }
            this.ChackTabPages();
        }

        private void tableLayoutPanel9_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button21_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Shows the output size that saving would request, using the same formula as the save
        /// path. For example, slider 4 with intLevels 3 gives 16 pixels per grid cell, so a 40x30
        /// grid shows 640*480. The label stays unchanged while a creation pass runs or before any
        /// first-level cells exist.
        /// </summary>
        public void UpdateLabelWithSize()
        {
            Instance.WriteLogFile1("UpdateLabelWithSize");
             if (!booltartCreationOfMosaicFactoryRunning3 && arrayFirstLevelSCell2.Count > 0)
            {
                radius = colorSlider_sizeofphotomosaic.Value;
                int sizeblank = radius * (int)Math.Pow(2, ((double)(intLevels - 1)));

                    radius = colorSlider_sizeofphotomosaic.Value;

                    long final_image_size_x = size_ax * sizeblank;
                    long final_image_size_y = size_by * sizeblank;

                    labelSizeInPixels.Text = final_image_size_x.ToString() + "*" + final_image_size_y.ToString() + GS("dlg_exp_pixels") + "(" + GetMegapixelSizeByVIO((int)final_image_size_x,(int)final_image_size_y) + ")";
                }
            
        Instance.WriteLogFile1("UpdateLabelWithSize2");
        }

        private void colorSlider_Zoom_ValueChanged(object sender, EventArgs e)
        {
            UpdateLabelWithSize();
        }

        /// <summary>
        /// Redirects the requested step when its prerequisite is missing. Later rules win: no
        /// master image falls back to step 1, and a missing photo base or mosaic returns to
        /// lastSelectedTab. A running creation forces step 3, and a running save forces step 5 and
        /// overrides even that. A tabtoset of -1 keeps the request.
        /// </summary>
        public void ChackTabPages()
        {
            int tabtoset = -1;
            if (!this.is1MasterImageLoaded)
            {
                if (this.intSelectedTabPage > 1)
                {
                    tabtoset = 1;
                }
            }
            if (!this.is2IsBaseMoreThen150Photos)
            {
                if (this.intSelectedTabPage > 2)
                {
                    tabtoset = this.lastSelectedTab;
                }
            }
            if (!this.is3MosaicCreated)
            {
                if (this.intSelectedTabPage > 3)
                {
                    tabtoset = this.lastSelectedTab;
                }
            }
            if (this.booltartCreationOfMosaicFactoryRunning == true)
            {
                tabtoset = 3;
            }
            if (this.boolStartSavingOfMosaicFactoryRunning == true)
            {
                tabtoset = 5;
            }
            if (tabtoset > 0)
            {
                this.intSelectedTabPage = tabtoset;
            }

            ChackPrevNext();
            this.UpdateSelectedTabPage();
        }
        /// <summary>
        /// UpdateSelectedTabPage raises this event itself when it sets SelectedTab. It sets flagTP
        /// while doing so, so the event does not call ChackTabPages again and recurse.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (flagTP == false)
            {
                if (tabControl1.SelectedTab == tabPage1)
                {
                    this.intSelectedTabPage = 1;
                }
                if (tabControl1.SelectedTab == tabPage2)
                {
                    this.intSelectedTabPage = 2;
                }
                if (tabControl1.SelectedTab == tabPage3)
                {
                    this.intSelectedTabPage = 3;
                }
                if (tabControl1.SelectedTab == tabPage4)
                {
                    this.intSelectedTabPage = 4;
                }
                if (tabControl1.SelectedTab == tabPage5)
                {
                    this.intSelectedTabPage = 5;
                }
                this.ChackTabPages();
            }
            UpdateLabelWithSize();
        }
        /// <summary>
        /// Adds or removes tab pages and enables buttons from the current state. Step 2 needs the
        /// master image. Step 3 needs the photo-base flag and an empty new-file stack, unless
        /// checkBox2 is checked. Steps 4 and 5 also need a created mosaic. TabPages.Add appends at
        /// the end, so the order of re-added pages follows the order of these checks.
        /// </summary>
        private void ChackPrevNext()
        {
            if (!this.is1MasterImageLoaded)
            {
                this.button13.Enabled = false;
                if (this.tabControl1.TabPages.Contains(tabPage2))
                {
                    this.tabControl1.TabPages.Remove(tabPage2);
                }
            }
            else
            {
                this.button13.Enabled = true;
                if (!this.tabControl1.TabPages.Contains(tabPage2))
                {
                    this.tabControl1.TabPages.Add(tabPage2);
                }
            }
            //2012-03-08 Сложное условие на состояние кнопки.
            if (!this.is2IsBaseMoreThen150Photos || int_forstatus_N_stackForNewAddedFiles != 0)
            {
                this.button15.Enabled = false;
                if (!(this.checkBox2.Checked == true && this.is2IsBaseMoreThen150Photos == true))
                {
                    if (this.tabControl1.TabPages.Contains(tabPage3))
                    {
                        this.tabControl1.TabPages.Remove(tabPage3);
                    }
                    if (this.tabControl1.TabPages.Contains(tabPage4))
                    {
                        this.tabControl1.TabPages.Remove(tabPage4);
                    }
                    if (this.tabControl1.TabPages.Contains(tabPage5))
                    {
                        this.tabControl1.TabPages.Remove(tabPage5);
                    }
                }
            }
            else
            {
                if (this.is1MasterImageLoaded && int_forstatus_N_stackForNewAddedFiles == 0)
                {
                    this.button15.Enabled = true;
                    if (!this.tabControl1.TabPages.Contains(tabPage3))
                    {
                        this.tabControl1.TabPages.Add(tabPage3);
                    }
                }
            }
            if (this.checkBox2.Checked == true && int_forstatus_N_stackForNewAddedFiles != 0 && this.is2IsBaseMoreThen150Photos == true && this.is1MasterImageLoaded == true && int_forstatus_N_stackForNewAddedFiles != 0)
            {
                this.button15.Enabled = true;
                if (!this.tabControl1.TabPages.Contains(tabPage3))
                {
                    this.tabControl1.TabPages.Add(tabPage3);
                }
            }
            // Only button19 and button21 are re-enabled in the else branches. button18's final
            // state is set by the mosaic check further down.
            if (booltartCreationOfMosaicFactoryRunning==true)
            {
                button19.Enabled = false;
                button18.Enabled = false;
            }
            else
            {
                button19.Enabled = true;
            }

            if (boolStartSavingOfMosaicFactoryRunning == true)
            {
                button21.Enabled = false;
                button11.Enabled = false;
            }
            else
            {
                button21.Enabled = true;
            }
            if (!this.is2IsBaseMoreThen150Photos || !this.is3MosaicCreated || (this.checkBox2.Checked == false && int_forstatus_N_stackForNewAddedFiles != 0))
            {
                this.button18.Enabled = false;
                if (this.tabControl1.TabPages.Contains(tabPage4))
                {
                    this.tabControl1.TabPages.Remove(tabPage4);
                }
                if (this.tabControl1.TabPages.Contains(tabPage5))
                {
                    this.tabControl1.TabPages.Remove(tabPage5);
                }

            }
            else
            {
                this.button18.Enabled = true;
                if (!this.tabControl1.TabPages.Contains(tabPage4))
                {
                    this.tabControl1.TabPages.Add(tabPage4);
                }
                if (!this.tabControl1.TabPages.Contains(tabPage5))
                {
                    this.tabControl1.TabPages.Add(tabPage5);
                }
            }
        }
        /// <summary>
        /// Values outside 1 to 5 fall back to the first tab. lastSelectedTab records the step
        /// actually applied, and ChackTabPages uses it as the fallback target.
        /// </summary>
        private void UpdateSelectedTabPage()
        {
            flagTP = true;
            switch (this.intSelectedTabPage)
            {
                case 1: this.tabControl1.SelectedTab = tabPage1;
                    break;
                case 2: this.tabControl1.SelectedTab = tabPage2;
                    break;
                case 3: this.tabControl1.SelectedTab = tabPage3;
                    break;
                case 4: this.tabControl1.SelectedTab = tabPage4;
                    break;
                case 5: this.tabControl1.SelectedTab = tabPage5;
                    break;
                default: this.tabControl1.SelectedTab = tabPage1;
                    break;
            }
            flagTP = false;
            lastSelectedTab = this.intSelectedTabPage;
        }

        private void InterpolationEnabled_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            this.bool_ShowPreviewThumbnail = this.checkBox1.Checked;
            if (bool_ShowPreviewThumbnail == true)
            {
                pictureBox1.Visible = true;
            }
            else
            {
                pictureBox1.Visible = false;
            }
        }

        private void toolStripStatusLabel1_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Uses the current culture's calendar with weeks starting Monday, where week 1 is the
        /// first week holding at least four days of the new year.
        /// </summary>
        public static int GetWeekNumber(DateTime dtPassed)
        {
            CultureInfo ciCurr = CultureInfo.CurrentCulture;
            int weekNum = ciCurr.Calendar.GetWeekOfYear(dtPassed, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            return weekNum;
        }
        private void timer3_Tick(object sender, EventArgs e)
        {
            // Resetting to 500 after 1000 means the counter equals 5 on a single tick after
            // start-up. The last opened master image is therefore reloaded at most once, and only
            // if no image was loaded by then.
            tickforopenfile++;
            if (tickforopenfile > 1000) { tickforopenfile = 500; }
            if (tickforopenfile == 5 && global_strLastOpenedSourceImage != null && global_strLastOpenedSourceImage.Length > 0 && !bool_firstImage_was_loaded)
            {
                this.LoadMasterImage(global_strLastOpenedSourceImage);
            }

            if (boolIsProgramCanRun == false)
            {
                if (Instance != null)
                {
                    Instance.Close();
                }
            }

            if (ML.strShortName.ToUpper() != "JP")
            {
                // The update check runs once per session and is skipped for the JP language, when
                // auto-update is off and on the first run. It also waits until the stored week
                // number differs from the current week, which is written to the ini file before
                // the check is made.
                if (bool_isUpdateUatoChecked == false)  // Проверка только раз
                {
                    bool_isUpdateUatoChecked = true;
                    if (global_isAutoUpdate == true)
                    {
                        if (isTheProgramRunTheFirstTime == false)
                        {
                            int currentweek = GetWeekNumber(DateTime.Now);

                            if (currentweek != this.intAutoUpdateWeek)
                            {
                                this.intAutoUpdateWeek = currentweek;
                                iniFileWorker_Options.IniWriteValue("NumberOfRun", "AutoUpdateWeek", String.Format("{0}", this.intAutoUpdateWeek));

                                UpdateHistoryInformation updateInformation = new UpdateHistoryInformation("", "", "", "", "", "");
                                string updateXml = Instance.GetUpdateXML();

                                // With no XML, the program's own version is used as the available
                                // version, so the build comparison below cannot be greater and no
                                // dialog appears.
                                if (updateXml.Length > 0)
                                {
                                    updateInformation = new UpdateHistoryInformation(updateXml);
                                }
                                else
                                {
                                    updateInformation.strVersionForAutomaticUpdate = Instance.AssemblyVersion;
                                    updateInformation.strRealVersionNow = "-";
                                }
                                if (GetBuildIdFromString(updateInformation.strVersionForAutomaticUpdate) > GetBuildIdFromString(Instance.AssemblyVersion))
                                {
                                    this.ShowUpdateDialog();
                                }
                            }
                        }
                    }
                }
            }

            // The busy animation advances only when checkBox2 is unchecked or a creation or save
            // is running. It cycles through frames 1 to 8 on each tick while new files are pending
            // or either factory is busy.
            if (checkBox2.Checked == false || boolStartSavingOfMosaicFactoryRunning == true || booltartCreationOfMosaicFactoryRunning == true || booltartCreationOfMosaicFactoryRunning3 == true)
            {
                isShowWaiting = false;
                if (this.int_forstatus_N_stackForNewAddedFiles != 0 || this.booltartCreationOfMosaicFactoryRunning == true || booltartCreationOfMosaicFactoryRunning3 == true || boolStartSavingOfMosaicFactoryRunning == true)
                {
                    isShowWaiting = true;
                }
                if (isShowWaiting == true)
                {
                    this.waitingcounter++;
                    if (waitingcounter > 8)
                    {
                        waitingcounter = 1;
                    }
                    this.toolStripStatusLabel_NumberOfImages.Image = Instance.GetCurrentWaitingImage(waitingcounter);
                    this.toolStripStatusLabel_NumberOfImages.Invalidate();

                }
            }
        }
        /// <summary>
        /// Any counter outside 1 to 8 gets the last frame.
        /// </summary>
        public System.Drawing.Image GetCurrentWaitingImage(int counter)
        {
            switch (counter)
            {
                case 1: return Evlalin_Photo_Collage_Maker_Lib1.Resource.waitinganimation1;
                case 2: return Evlalin_Photo_Collage_Maker_Lib1.Resource.waitinganimation2;
                case 3: return Evlalin_Photo_Collage_Maker_Lib1.Resource.waitinganimation3;
                case 4: return Evlalin_Photo_Collage_Maker_Lib1.Resource.waitinganimation4;
                case 5: return Evlalin_Photo_Collage_Maker_Lib1.Resource.waitinganimation5;
                case 6: return Evlalin_Photo_Collage_Maker_Lib1.Resource.waitinganimation6;
                case 7: return Evlalin_Photo_Collage_Maker_Lib1.Resource.waitinganimation7;
                case 8: return Evlalin_Photo_Collage_Maker_Lib1.Resource.waitinganimation8;
            }
            return Resource.waitinganimation8;
        }

        /// <summary>
        /// Checking the box switches the label and icon and refills the folder list; either way the
        /// tabs and buttons are recomputed.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox2.Checked == true)
            {
                checkBox2.Text = GS("ep_Continue");
                checkBox2.Image = Evlalin_Photo_Collage_Maker_Lib1.Resource._31;
                FillListOfFolders();
            }
            else
            {
                checkBox2.Text = GS("ep_Pause");
                checkBox2.Image = Evlalin_Photo_Collage_Maker_Lib1.Resource._41;
            }
            ChackPrevNext();
        }
        /// <summary>
        /// The base-folder settings are copied before the dialog opens so a change can be detected
        /// afterwards. Any change counts when the default-folder choice flips, and a change of path
        /// counts only when the custom folder is in use.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            bool tempIsBaseFolderSelectedByDefault = IsBaseFolderSelectedByDefault;
            string tempstrBaseFolderOther = strBaseFolderOther;


            Options dlg = new Options();
            dlg.ShowDialog();
            if (System.Windows.Forms.DialogResult.OK == dlg.DialogResult)
            {
                Instance.intBackColor_R = dlg.panel_cropColor.BackColor.R;
                Instance.intBackColor_G = dlg.panel_cropColor.BackColor.G;
                Instance.intBackColor_B = dlg.panel_cropColor.BackColor.B;
                exportmode_global = dlg.exportmode;
                this.long_Save_CashQuality = dlg.colorSlider1.Value;
                intOutputJPEGQuality = dlg.colorSlider2.Value;
                this.IsBaseFolderSelectedByDefault = dlg.radioButton1.Checked;
                this.IsAddSubfolders = dlg.apmw_opt_IncludeSubFolders.Checked;
                Instance.boolHighQualityPreview = dlg.apmw_opt_ChackBoxQuality.Checked;
                this.strBaseFolderOther = dlg.label_SelectedFolder.Text;
                backColor = Color.FromArgb(intBackColor_R, intBackColor_G, intBackColor_B);
                SaveIniParams();
                bool isBaseFolderChanged = false;
                if (tempIsBaseFolderSelectedByDefault != IsBaseFolderSelectedByDefault)
                {
                    isBaseFolderChanged = true;
                }
                if (!IsBaseFolderSelectedByDefault && tempstrBaseFolderOther != strBaseFolderOther)
                {
                    isBaseFolderChanged = true;
                }
                if (isBaseFolderChanged)
                {
                    // Blocks the UI thread until the cleared queue is empty and all eight add-file
                    // workers have stopped. The reset below starts only after that.
                    ClearingOfStack();
                    testConfigurationFolders();
                    // A fresh data model and an empty stack discard the previous index. The wizard
                    // returns to step 1 with steps 2 to 5 removed, and FillListOfFolders and
                    // RunQueueFactory then start indexing the new folder.
                    this.dm_local = new DataModel_Local1();

                    this.intSelectedTabPage = 1;
                    this.UpdateSelectedTabPage();

                    this.tabControl1.TabPages.Remove(tabPage2);
                    this.tabControl1.TabPages.Remove(tabPage3);
                    this.tabControl1.TabPages.Remove(tabPage4);
                    this.tabControl1.TabPages.Remove(tabPage5);

                    this.stackForNewAddedFiles = new Stack();
                    this.FillListOfFolders();
                    this.RunQueueFactory();
                    this.GetProrortionsForMasterImage();
                    ChackPrevNext();
                }
                SaveIniParams();
            }
        }
        /// <summary>
        /// Writes settings as "1" or "0"; StringToBool reads that form back.
        /// </summary>
        public String BoolToString(bool in_bool)
        {
            if (in_bool == true)
            {
                return "1";
            }
            else
            {
                return "0";
            }

        }
        /// <summary>
        /// Empty text gives false and text that is not a number gives true. Only the number 1 gives
        /// true among numbers, so "2" and "0" give false. A null argument throws on Length.
        /// </summary>
        public bool StringToBool(String in_str)
        {
            bool out_bool = false;
            if (in_str.Length > 0)
            {
                int parsint;
                try
                {
                    parsint = Int32.Parse(in_str);
                }
                catch
                {
                    parsint = 1;
                }
                if (parsint == 1)
                {
                    out_bool = true;
                }
                else
                {
                    out_bool = false;
                }
            }
            return out_bool;
        }
        private void MenuItemAbout_Click(object sender, EventArgs e)
        {
            AboutBox dlg1 = new AboutBox();
            dlg1.ShowDialog();
        }

        public string AssemblyTitle
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    System.Reflection.AssemblyTitleAttribute titleAttribute = (System.Reflection.AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                // Falls back to the assembly file name without extension when the title attribute
                // is missing or empty.
                return System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get
            {
                string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                return version.Substring(0, version.LastIndexOf('.'));
            }
        }

        public string AssemblyDescription
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((System.Reflection.AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((System.Reflection.AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((System.Reflection.AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((System.Reflection.AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }

        private void helpToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // The registration menu item is enabled only while the program is unregistered.
            if (this.boolIsProgramRegistered == true)
            {
                this.toolStripMenuItem10.Enabled = false;
            }
            else
            {
                this.toolStripMenuItem10.Enabled = true;
            }
        }

        private void toolStripMenuItem10_Click(object sender, EventArgs e)
        {
            EnterRegistrationKey dlg1 = new EnterRegistrationKey();
            dlg1.ShowDialog();
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        private void toolStripMenuItem11_Click(object sender, EventArgs e)
        {
            this.LoadMasterImage();
        }

        private void addFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.AddFolderWithCellImagesToIndex();
        }

        private void panel1_Scroll(object sender, ScrollEventArgs e)
        {

        }
        /// <summary>
        /// Level 2 elements have size_of_block_1stLevel as their edge, and each further level
        /// halves it. With 32, level 4 gives 8 and level 1 gives 64.
        /// </summary>
        public double Get_size_of_element(int currentlevel)
        {
            double power = (double)(currentlevel - 2);
            return ((double)(size_of_block_1stLevel)) / (Math.Pow(2, power));
        }
        /// <summary>
        /// Squares the edge to give an element's area; an edge of 8 gives 64.
        /// </summary>
        public double Get_Qsize_of_element(int currentlevel)
        {
            double currentsize = Get_size_of_element(currentlevel);
            return currentsize * currentsize;
        }
    }
}
