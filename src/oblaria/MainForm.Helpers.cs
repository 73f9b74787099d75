using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using evlalin;

namespace oblaria;

public partial class MainForm : Form
{
    /// <summary>
    /// The base address of the vendor's server that the registration check, the reports and the
    /// update check go to. Options.ini [Options] ServerURL replaces it.
    /// </summary>
    public static string strServerURL = "https://www.vendor.example";

    /// <summary>
    /// The vendor's web pages that the Help menu and the links open.
    /// </summary>
    public string strWebSiteURL = "http://www.evlalin.example";

    // The master picture's part under the cell being saved, sized to the cell.
    private Bitmap bmpGradientDistorted2;
    private Graphics grGradientDistorted2;

    private object cashlocker = new object();
    private object cash = new object();

    #region texts, files and pictures

    public string GS(string key)
    {
        return ML != null ? ML.GS(key) : key;
    }

    /// <summary>
    /// The files of the folder whose extension is one of extensions (in any case), with
    /// those of its sub-folders when includeSubfolders is set.
    /// </summary>
    public ArrayList GetAllFilesFromFolder(string folder, string[] extensions, bool includeSubfolders)
    {
        ArrayList files = new ArrayList();
        try
        {
            List<string> wanted = new List<string>();
            foreach (string extension in extensions) wanted.Add(extension.ToUpperInvariant());
            string[] found = Directory.GetFiles(folder, "*", includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            Array.Sort(found, StringComparer.Ordinal);
            foreach (string file in found)
            {
                if (wanted.Contains(Path.GetExtension(file).ToUpperInvariant()))
                {
                    files.Add(new FileData(file));
                }
            }
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
        return files;
    }

    /// <summary>
    /// The MD5 of the file's bytes in lower-case hex, or "" when the file cannot be read.
    /// </summary>
    public string GetMD5FromFileName(string fileName)
    {
        try
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(fileName))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
        }
        catch (Exception)
        {
            return "";
        }
    }

    /// <summary>
    /// A new picture that fits into width x height keeping its proportions (at least 1 x 1).
    /// </summary>
    public Image GetResizedImage_EasyMethod(Image source, int width, int height, ENUM_SPEED_MODES mode)
    {
        double scale = Math.Min((double)Math.Max(1, width) / source.Width, (double)Math.Max(1, height) / source.Height);
        int w = Math.Max(1, (int)Math.Round(source.Width * scale));
        int h = Math.Max(1, (int)Math.Round(source.Height * scale));
        return GetResizedImageFromEnotherImage(source, w, h, mode == ENUM_SPEED_MODES.FAST ? 0 : 6);
    }

    /// <summary>
    /// A new picture of exactly width x height. typeOfResample 0 is the fast resampling, any other
    /// value the high-quality one.
    /// </summary>
    public Image GetResizedImageFromEnotherImage(Image source, int width, int height, int typeOfResample)
    {
        Bitmap result = new Bitmap(width, height);
        using (Graphics g = Graphics.FromImage(result))
        using (ImageAttributes attributes = new ImageAttributes())
        {
            attributes.SetWrapMode(WrapMode.TileFlipXY);
            g.InterpolationMode = typeOfResample == 0 ? InterpolationMode.Bilinear : InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            g.DrawImage(source, new Rectangle(0, 0, width, height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
        }
        return result;
    }

    /// <summary>
    /// Decodes the picture file with GDI+; null when it is no picture GDI+ can read.
    /// </summary>
    public Image GetImageFromFileName2(string fileName, string extension)
    {
        try
        {
            using (Image image = Image.FromFile(fileName))
            {
                return new Bitmap(image);
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    public ImageCodecInfo GetEncoder(ImageFormat format)
    {
        foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
        {
            if (codec.FormatID == format.Guid) return codec;
        }
        return null;
    }

    /// <summary>
    /// Share of the pixels, 0 to 100, whose channels are all at most 5.
    /// </summary>
    public int GetPercentOfBlack(Bitmap bitmap)
    {
        long black = 0;
        for (int x = 0; x < bitmap.Width; x++)
            for (int y = 0; y < bitmap.Height; y++)
            {
                Color c = bitmap.GetPixel(x, y);
                if (c.R <= 5 && c.G <= 5 && c.B <= 5) black++;
            }
        return (int)(black * 100 / Math.Max(1, (long)bitmap.Width * bitmap.Height));
    }

    /// <summary>
    /// The language's picture of the given name: "UnregisteredVersion" or "evlalin_com".
    /// </summary>
    public Image GetImageByLanguageAndName(string name)
    {
        return name == "UnregisteredVersion" ? Resource.UnregisteredVersion : Resource.evlalin_com;
    }

    /// <summary>
    /// The cell's photo as a blocksize x blocksize picture for the saved mosaic. The key and hash
    /// change nothing here.
    /// </summary>
    public Image GetAdaptationHbitmapOfImage_EM(Bitmap cellImage, int blocksize, int maxRaznost, string name, int rr1, int rr2, int rr3, string license_key, string special_hash)
    {
        return GetResizedImageFromEnotherImage(cellImage, blocksize, blocksize, 6);
    }

    public void CollectAllResources()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
    }

    #endregion

    #region registration, server and web pages

    public int IsRegisteredFunction_2(string key, string hash)
    {
        return IsRegisteredFunction(key, hash);
    }

    public int GetRegistrationInformationFunction_(ref string key, ref string name)
    {
        return GetRegistrationInformationFunction(ref key, ref name);
    }

    /// <summary>
    /// 28 random characters of the base64 alphabet that tell this installation apart.
    /// </summary>
    public string GetUniqueBase64hash()
    {
        byte[] bytes = new byte[21];
        using (RandomNumberGenerator random = RandomNumberGenerator.Create()) random.GetBytes(bytes);
        return Convert.ToBase64String(bytes);
    }

    public string GetPurchaseURLString()
    {
        return specialpurchasestring;
    }

    /// <summary>
    /// A GET of the address: the answer's text, or "" when the request fails in any way.
    /// </summary>
    public static string GetURLData(string URL, ref CookieContainer cookies, string referer, int method, string login, string password,
        bool allowAutoRedirect, ref int countRedirects, int timeout, int readWriteTimeout)
    {
        try
        {
            if (cookies == null) cookies = new CookieContainer();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
            request.Method = "GET";
            request.CookieContainer = cookies;
            request.Referer = referer;
            request.AllowAutoRedirect = allowAutoRedirect;
            request.Timeout = timeout;
            request.ReadWriteTimeout = readWriteTimeout;
            if (login.Length > 0) request.Credentials = new NetworkCredential(login, password);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                if (response.ResponseUri != request.RequestUri) countRedirects++;
                return reader.ReadToEnd();
            }
        }
        catch (Exception)
        {
            return "";
        }
    }

    /// <summary>
    /// The update description of the newest version, from the vendor's server; "" when it cannot
    /// be had.
    /// </summary>
    public string GetUpdateXML()
    {
        return GetURLData(strServerURL + "/core/get_update_info.php?program=OBLARIA&version=" + AssemblyVersion);
    }

    /// <summary>
    /// Turns a version such as "1.1.4" into a number that orders versions: up to four parts of
    /// below 1000 each; a part that is no number counts as 0.
    /// </summary>
    public static long GetBuildIdFromString(string version)
    {
        long id = 0;
        string[] parts = (version ?? "").Split('.');
        for (int i = 0; i < 4; i++)
        {
            int part = 0;
            if (i < parts.Length) int.TryParse(parts[i].Trim(), out part);
            id = id * 1000 + part;
        }
        return id;
    }

    public void ShowUpdateDialog()
    {
        if (MessageBox.Show("A newer version of " + AssemblyProduct + " is available. Open its download page?", GS("Dlg_Update2"),
            MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
        {
            OpenWebPage(strWebSiteURL + "/download.php");
        }
    }

    private void toolStripMenuItem8_Click(object sender, EventArgs e)
    {
        UpdateHistoryInformation update = new UpdateHistoryInformation(GetUpdateXML());
        if (GetBuildIdFromString(update.strVersionForAutomaticUpdate) > GetBuildIdFromString(AssemblyVersion))
        {
            ShowUpdateDialog();
        }
    }

    /// <summary>
    /// Opens the page in the system's browser; where none can be started nothing happens.
    /// </summary>
    public void OpenWebPage(string url)
    {
        try
        {
            Process.Start(url);
        }
        catch (Exception)
        {
        }
    }

    private void MenuItemHelp_Click(object sender, EventArgs e) { OpenWebPage(strWebSiteURL + "/help.php"); }
    private void viewTheTutorialVideoToolStripMenuItem_Click(object sender, EventArgs e) { OpenWebPage(strWebSiteURL + "/tutorial_video.php"); }
    private void toolStripMenuItem5_Click(object sender, EventArgs e) { OpenWebPage(GetPurchaseURLString()); }
    private void evlalinHomePagewwwevlalincomToolStripMenuItem_Click(object sender, EventArgs e) { OpenWebPage(strWebSiteURL); }
    private void toolStripMenuItem2_Click(object sender, EventArgs e) { OpenWebPage(strWebSiteURL + "/photo_bases.php"); }
    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) { OpenWebPage(GetPurchaseURLString()); }
    private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) { OpenWebPage(strWebSiteURL + "/gallery.php"); }
    private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) { OpenWebPage(strWebSiteURL + "/photo_bases.php"); }
    private void linkLabel6_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) { OpenWebPage(strWebSiteURL + "/how_to_choose_master_image.php"); }

    #endregion

    #region window geometry and system metrics

    /// <summary>
    /// "state,x,y,width,height" of the window's normal bounds.
    /// </summary>
    public string GeometryToString(Form form)
    {
        Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
        return string.Format("{0},{1},{2},{3},{4}", form.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : form.WindowState,
            bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }

    /// <summary>
    /// Restores what GeometryToString wrote; text it cannot read changes nothing.
    /// </summary>
    public void GeometryFromString(string geometry, Form form)
    {
        string[] parts = geometry.Split(',');
        int x, y, w, h;
        FormWindowState state;
        if (parts.Length == 5 && Enum.TryParse(parts[0], out state) && int.TryParse(parts[1], out x) && int.TryParse(parts[2], out y)
            && int.TryParse(parts[3], out w) && int.TryParse(parts[4], out h) && w > 0 && h > 0)
        {
            form.StartPosition = FormStartPosition.Manual;
            form.WindowState = FormWindowState.Normal;
            form.Bounds = new Rectangle(x, y, w, h);
            form.WindowState = state;
        }
    }

    public void getmetriks()
    {
        b_tablet_mode = PlatformInvokeUSER32.GetSystemMetrics((int)DeviceMode.SM_TABLETPC) != 0;
    }

    #endregion

    #region thread-safe updates of controls

    /// <summary>
    /// Runs the action on the window's thread: at once when called there, otherwise queued.
    /// </summary>
    private void RunOnWindowThread(Action action)
    {
        if (InvokeRequired && IsHandleCreated)
            BeginInvoke(action);
        else
            action();
    }

    private void RefreshSafe(Control control)
    {
        if (control != null) RunOnWindowThread(control.Refresh);
    }

    public void SetRichTextBoxText(RichTextBox pb) { RefreshSafe(pb); }
    public void SetToolStripStatusLabelText(ToolStripStatusLabel pb) { RefreshSafe(pb.Owner); }
    public void SetToolStripStatusLabelText2(ToolStripStatusLabel pb) { RefreshSafe(pb.Owner); }
    public void SetToolStripStatusLabelWithBarText(ToolStripStatusLabel pb) { RefreshSafe(pb.Owner); }
    public void SetToolStripStatusLabelImageText(ToolStripStatusLabel pb) { RefreshSafe(pb.Owner); }
    public void UpdateStatusStrip_Safe(StatusStrip ss) { RefreshSafe(ss); }
    public void SetLabelText(Label lb) { RefreshSafe(lb); }
    public void SetLabelWithBarText(Label lb) { RefreshSafe(lb); }
    public void SetToolStripEnable(ToolStrip pb) { RefreshSafe(pb); }
    public void SetFormText(Form tw) { RefreshSafe(tw); }
    public void SetFormWindowText(Form tw) { RefreshSafe(tw); }
    public void SetPictureBoxText(PictureBox pb) { RefreshSafe(pb); }

    public void SetFormText(Form tw, string text)
    {
        RunOnWindowThread(() => tw.Text = text);
    }

    /// <summary>
    /// Shows the picture in the box; the picture it showed before is released.
    /// </summary>
    public void SetPictureBoxText(PictureBox pb, Image image)
    {
        RunOnWindowThread(() =>
        {
            Image old = pb.Image;
            pb.Image = image;
            if (old != null) old.Dispose();
        });
    }

    #endregion

    #region master image size in cells and creation settings

    /// <summary>
    /// Cells across (size_ax) and down (size_by) so that their product is near
    /// intMasterImageSizeInCells and their ratio is the master picture's.
    /// </summary>
    public void GetProrortionsForMasterImage()
    {
        double ratio = (double)MainImage.Width / MainImage.Height;
        size_ax = Math.Max(1, (int)Math.Round(Math.Sqrt(intMasterImageSizeInCells * ratio)));
        size_by = Math.Max(1, (int)Math.Round(Math.Sqrt(intMasterImageSizeInCells / ratio)));
    }

    public void GetValuesFromControlsAndRefreshLabels()
    {
        intMasterImageSizeInCells = (int)numericUpDown1.Value;
        label10.Text = GS("ep_CellImages") + " (" + size_ax + " x " + size_by + ")";
        UpdateLabelWithSize();
    }

    private void numericUpDown1_ValueChanged(object sender, EventArgs e)
    {
        intMasterImageSizeInCells = (int)numericUpDown1.Value;
        if (flag2)
        {
            GetProrortionsForMasterImage();
            GetValuesFromControlsAndRefreshLabels();
            this.parametersChanged_MustRedraw2 = true;
        }
    }

    private void button9_Click(object sender, EventArgs e)
    {
        AdditionalSettings dlg = new AdditionalSettings();
        if (dlg.ShowDialog() == DialogResult.OK)
        {
            initAreas();
            SaveIniParams();
        }
    }

    public string GetMegapixelSizeByVIO(int width, int height)
    {
        return ((double)width * height / 1000000.0).ToString("0.0") + " MP";
    }

    #endregion

    #region matching stage of the creation (the "777" workers)

    /// <summary>
    /// Once methodCreationOfMosaic has dealt the shown blocks into ar1..ar8 and set bool_isBegin1,
    /// starts one worker per list; when all eight are done it sets bool_Is777ThreadsFinishFlag.
    /// </summary>
    private void timer4_step4_Tick(object sender, EventArgs e)
    {
        if (bool_isBegin1)
        {
            bool_isBegin1 = false;
            boolFRunning_1 = boolFRunning_2 = boolFRunning_3 = boolFRunning_4 = true;
            boolFRunning_5 = boolFRunning_6 = boolFRunning_7 = boolFRunning_8 = true;
            thr_1 = StartBestBlocksWorker(ar1, () => boolFRunning_1 = false);
            thr_2 = StartBestBlocksWorker(ar2, () => boolFRunning_2 = false);
            thr_3 = StartBestBlocksWorker(ar3, () => boolFRunning_3 = false);
            thr_4 = StartBestBlocksWorker(ar4, () => boolFRunning_4 = false);
            thr_5 = StartBestBlocksWorker(ar5, () => boolFRunning_5 = false);
            thr_6 = StartBestBlocksWorker(ar6, () => boolFRunning_6 = false);
            thr_7 = StartBestBlocksWorker(ar7, () => boolFRunning_7 = false);
            thr_8 = StartBestBlocksWorker(ar8, () => boolFRunning_8 = false);
        }
        else if (thr_1 != null && !bool_Is777ThreadsFinishFlag && !boolFRunning_1 && !boolFRunning_2 && !boolFRunning_3 && !boolFRunning_4
            && !boolFRunning_5 && !boolFRunning_6 && !boolFRunning_7 && !boolFRunning_8)
        {
            thr_1 = null;
            bool_Is777ThreadsFinishFlag = true;
        }
    }

    private Thread StartBestBlocksWorker(ArrayList blocks, Action finished)
    {
        Thread worker = new Thread(() =>
        {
            try { FindBestBlocks(blocks); }
            finally { finished(); }
        });
        worker.IsBackground = true;
        worker.Priority = ThreadPriority.Lowest;
        worker.Start();
        return worker;
    }

    /// <summary>
    /// Gives each block of the list (indexes into SourceBlocks) its ranked candidates and, as its
    /// photo, the best of them.
    /// </summary>
    public void FindBestBlocks(ArrayList blocks)
    {
        foreach (int index in blocks)
        {
            SCell1 block = (SCell1)SourceBlocks[index];
            block.array = Get_ID_OfBestBlockForBoxColors(block.AverageColor_child3x3_1, block.AverageColor_child3x3_2, block.AverageColor_child3x3_3,
                block.AverageColor_child3x3_4, block.AverageColor_child3x3_5, block.AverageColor_child3x3_6,
                block.AverageColor_child3x3_7, block.AverageColor_child3x3_8, block.AverageColor_child3x3_9);
            if (block.array.Length > 0)
            {
                CellImage best = (CellImage)cellImages_2x2Box[block.array[0]];
                block.newid = block.array[0];
                block.newIdMD5 = best.MD5;
                block.newCARCIId = best.IdCARCI;
            }
            progressbarCreation_current = Interlocked.Increment(ref int_counterForProgressBar1);
        }
    }

    #endregion

    #region output view (tab 4)

    /// <summary>
    /// Draws the mosaic into panel1 at the zoom intLastLevelSizeForView: every first-level block
    /// in view, each from its picture in TEMP (&lt;side&gt;_devided_&lt;id&gt;.png, made when missing), then
    /// the frame of the selected cell. The panel scrolls over the whole mosaic.
    /// </summary>
    public void RedrawPanel1()
    {
        if (!canredraw || cellImages_2x2Box == null || arrayFirstLevelSCell2.Count == 0 || !is3MosaicCreated) return;
        canredraw = false;
        try
        {
            int side = intLastLevelSizeForView * (int)Math.Pow(2, intLevels - 1);
            Size whole = new Size(size_ax * side, size_by * side);
            if (panel1.AutoScrollMinSize != whole) panel1.AutoScrollMinSize = whole;
            Point scroll = panel1.AutoScrollPosition;
            Rectangle view = new Rectangle(-scroll.X, -scroll.Y, panel1.ClientSize.Width, panel1.ClientSize.Height);
            string temp = GetCurrentApplicationDataFolder_TEMP();
            Directory.CreateDirectory(temp);
            Dictionary<string, Bitmap> photos = new Dictionary<string, Bitmap>();
            using (Graphics g = panel1.CreateGraphics())
            {
                if (bool_clearbackground)
                {
                    g.Clear(panel1.BackColor);
                    bool_clearbackground = false;
                }
                foreach (SCell2 first in arrayFirstLevelSCell2)
                {
                    Rectangle place = new Rectangle(first.intXOfLevel * side, first.intYOfLevel * side, side, side);
                    if (!place.IntersectsWith(view)) continue;
                    string file = (temp + "\\" + side + "_devided_" + first.id + ".png").Replace('\\', Path.DirectorySeparatorChar);
                    Bitmap picture = null;
                    // The block of the selected cell is drawn anew: its photo may just have changed.
                    bool selectedInside = first.selected == 1 || first.array_dividedidsof_blocks.Cast<int>().Any(id => SCellDict2.ContainsKey(id) && SCellDict2[id].selected == 1);
                    if (!selectedInside && File.Exists(file))
                    {
                        try { using (Bitmap saved = new Bitmap(file)) picture = new Bitmap(saved); }
                        catch (Exception) { picture = null; }
                    }
                    if (picture == null)
                    {
                        picture = DrawFirstLevelBlock(first, side, photos);
                        picture.Save(file, ImageFormat.Png);
                    }
                    g.DrawImage(picture, place.X + scroll.X, place.Y + scroll.Y, side, side);
                    picture.Dispose();
                }
                foreach (SCell2 cell in SCellDict2.Values)
                {
                    if (cell.selected != 1) continue;
                    int cellSide = intLastLevelSizeForView * (int)Math.Pow(2, intLevels - cell.level + 1);
                    largeframe.DrawFrame(g, new Rectangle(cell.intXOfLevel * cellSide + scroll.X, cell.intYOfLevel * cellSide + scroll.Y, cellSide, cellSide));
                }
            }
            foreach (Bitmap photo in photos.Values) photo.Dispose();
        }
        finally
        {
            canredraw = true;
        }
    }

    /// <summary>
    /// One first-level block of the mosaic: each of its shown cells as its photo, tinted with the
    /// chosen overlay. photos keeps the photos already scaled during this redraw.
    /// </summary>
    private Bitmap DrawFirstLevelBlock(SCell2 first, int side, Dictionary<string, Bitmap> photos)
    {
        Bitmap block = new Bitmap(side, side);
        ArrayList ids = first.bool_isthisdvided_block ? first.array_dividedidsof_blocks : new ArrayList { first.id };
        using (Graphics g = Graphics.FromImage(block))
        {
            g.Clear(panel1.BackColor);
            foreach (int id in ids)
            {
                SCell2 cell;
                if (!SCellDict2.TryGetValue(id, out cell) || cell.newid < 0) continue;
                int cellSide = intLastLevelSizeForView * (int)Math.Pow(2, intLevels - cell.level + 1);
                int x = cell.intXOfLevel * cellSide - first.intXOfLevel * side;
                int y = cell.intYOfLevel * cellSide - first.intYOfLevel * side;
                string key = cell.newid + "_" + cellSide;
                Bitmap photo;
                if (!photos.TryGetValue(key, out photo))
                {
                    using (Bitmap tile = ((CellImage)cellImages_2x2Box[cell.newid]).GetBitmapWithTrans())
                    {
                        photo = tile == null ? new Bitmap(cellSide, cellSide) : (Bitmap)GetResizedImageFromEnotherImage(tile, cellSide, cellSide, 6);
                    }
                    photos[key] = photo;
                }
                g.DrawImage(photo, x, y, cellSide, cellSide);
                if (intTypeOfColorization != 0)
                {
                    using (Bitmap master = GetMasterImagePartOfCell(cell, cellSide))
                    using (Bitmap tinted = GetCurrentCellImageWithColorization(photo, master))
                    {
                        g.DrawImage(tinted, x, y, cellSide, cellSide);
                    }
                }
            }
        }
        return block;
    }

    /// <summary>
    /// The part of the master picture under the cell, as the save does it, scaled to side x side.
    /// </summary>
    private Bitmap GetMasterImagePartOfCell(SCell2 cell, int side)
    {
        float power = (float)Math.Pow(2, cell.level - 2);
        float width = srcRect_Of_BaseBlock_OfOriginal.Width / (float)size_ax / power;
        float height = srcRect_Of_BaseBlock_OfOriginal.Height / (float)size_by / power;
        Rectangle source = new Rectangle(srcRect_Of_BaseBlock_OfOriginal.Left + (int)(cell.intXOfLevel * width),
            srcRect_Of_BaseBlock_OfOriginal.Top + (int)(cell.intYOfLevel * height), (int)width, (int)height);
        Bitmap part = new Bitmap(side, side);
        using (Graphics g = Graphics.FromImage(part))
        {
            g.DrawImage(MainImage, new Rectangle(0, 0, side, side), source, units);
        }
        return part;
    }

    private void panel1_Paint(object sender, PaintEventArgs e)
    {
        RedrawPanel1();
    }

    #endregion

    #region colour overlay (tab 4)

    /// <summary>
    /// Shows the overlay level as a percentage; the level slider counts only with an overlay
    /// chosen, and Apply only after a change.
    /// </summary>
    public void UpdateOverlayTypeLabels()
    {
        if (!bool_flag_IsToUpdateLabelsColorOverlay) return;
        this.label_overlayPercent.Text = ((int)((intLevelOfColorization / 255.0) * 100.0)).ToString() + "%";
        this.colorSlider1.Enabled = intTypeOfColorization != 0;
        this.button_applyOverlay.Enabled = boolIsOverlayParametersChanged;
    }

    private void radioButton_overlay_CheckedChanged(object sender, EventArgs e)
    {
        if (!bool_flag_IsToUpdateLabelsColorOverlay || !((RadioButton)sender).Checked) return;
        intTypeOfColorization = sender == radioButton_classic ? 1 : (sender == radioButton_advanced ? 2 : 0);
        boolIsOverlayParametersChanged = true;
        UpdateOverlayTypeLabels();
    }

    private void colorSlider1_ValueChanged(object sender, EventArgs e)
    {
        if (!bool_flag_IsToUpdateLabelsColorOverlay) return;
        intLevelOfColorization = colorSlider1.Value;
        boolIsOverlayParametersChanged = true;
        UpdateOverlayTypeLabels();
    }

    /// <summary>
    /// Redraws the output view with the chosen overlay; the block pictures made before go.
    /// </summary>
    private void button_applyOverlay_Click(object sender, EventArgs e)
    {
        boolIsOverlayParametersChanged = false;
        ClearTEMPFolder();
        bool_clearbackground = true;
        RedrawPanel1();
        UpdateOverlayTypeLabels();
    }

    #endregion
}
