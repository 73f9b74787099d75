/*
 * Turns source image files into fixed-size cached JPEG tiles keyed by an MD5 string, and adds each
 * tile and its variants to the local database. It also saves the form's settings to an INI file
 * when the form closes, shows progress on a timer, and handles cell selection in the navigator
 * panels. AddFilesToCashedDirectory decodes, crops or pads, resizes and writes the tile through
 * SavePik. AddClonesToDbCARCI then reads the file at the cached path that
 * AddFilesToCashedDirectory checks for. Background work and the UI share only flags and counters:
 * workers set them, timer3_progressbar_Tick polls them and calls an ImportIsCompleted* method when
 * a stage ends. The mouse handlers set the selected flags on the cells in arrayFirstLevelSCell2
 * and SCellDict2, and panel2_Paint reads those flags back to draw the outlines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace oblaria;

public partial class MainForm : Form
{
    /// <summary>
    /// Loads the cached "_b" tile, wraps it in a CARCIElement marked as vertical, and expands it
    /// into every variant through AddToArrayListAllVariants. The result goes to the database in one
    /// InsertNewCARCIToDB call.
    /// </summary>
    public void AddClonesToDbCARCI(QueueElement tempQE, string strCurMD5)
    {
        ArrayList arrayList = new ArrayList();
        bool loadFailed = false;
        // If the cached file is missing, loadFailed stays false and an empty list is still passed
        // to InsertNewCARCIToDB.
        if (File.Exists(GetFullNameOfCashedFile_old(strCurMD5, "_b", "qqq", "qqq")))
        {
            try
            {
                Bitmap bitmap = new Bitmap(GetFullNameOfCashedFile_old(strCurMD5, "_b", "qqq", "qqq"));
                CARCIElement cARCIElement = new CARCIElement(bitmap, tempQE, strCurMD5)
                {
                    OrientationOrig = ENUM_ORIENTATION.Vertical
                };
                // AddToArrayListAllVariants returns the list to use, so its result replaces
                // arrayList instead of being ignored.
                arrayList = AddToArrayListAllVariants(arrayList, cARCIElement);
            }
            catch
            {
                // Any exception while decoding the tile or building variants blocks the insert
                // completely. No partly built list reaches the database.
                loadFailed = true;
            }
        }
        if (!loadFailed)
        {
            Instance.dm_local.InsertNewCARCIToDB(arrayList);
        }
    }
        
    /// <summary>
    /// Returns true only when the source file exists, decodes to a non-null image whose shorter
    /// side is at least intMinSize, and leaves a cached "_b" file of 10 bytes or more. Every other
    /// path returns false, and the decoded image is disposed on every path after the null check.
    /// </summary>
    public bool AddFilesToCashedDirectory(QueueElement tempQE, string strCurMD5)
    {
        if (File.Exists(tempQE.FullName))
        {
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(tempQE.FullName);
            string extension = Path.GetExtension(tempQE.FullName);
            string directoryName = Path.GetDirectoryName(tempQE.FullName);
            Image imageFromFileName;
            bool startsWithProgramName = false;
            // The "0000000" padding guarantees at least seven characters, so Substring(0, 7)
            // cannot throw on short file names.
            string paddedName = fileNameWithoutExtension + "0000000";
            // The match is case-sensitive. Example: "oblaria_42" becomes "oblaria_420000000" and
            // matches, while "obl" becomes "obl0000000" and does not.
            if (paddedName.Substring(0, 7) == "oblaria")
            {
                startsWithProgramName = true;
            }

            // PNG files, and JPG files whose names start with the program name, are tried with
            // Bitmap first and fall back to GetImageFromFileName2 if that throws. All other
            // extensions go straight to GetImageFromFileName2.
            if (extension.ToLower() == ".png")
            {
                try
                {
                    imageFromFileName = new Bitmap(tempQE.FullName);
                }
                catch
                {
                    imageFromFileName = GetImageFromFileName2(tempQE.FullName, extension);
                }
            }
            else if (extension.ToLower() == ".jpg" & startsWithProgramName)
            {
                try
                {
                    imageFromFileName = new Bitmap(tempQE.FullName);
                }
                catch
                {
                    imageFromFileName = GetImageFromFileName2(tempQE.FullName, extension);
                }
            }
            else
            {
                imageFromFileName = GetImageFromFileName2(tempQE.FullName, extension);
            }

            // A null result from GetImageFromFileName2 ends the add here, before any width or
            // height is read.
            if (imageFromFileName == null)
            {
                return false;
            }
            // Example: with intMinSize 100, a 120x80 image has a shorter side of 80, so it is
            // disposed and rejected.
            if (Math.Min(imageFromFileName.Width, imageFromFileName.Height) < intMinSize)
            {
                if (imageFromFileName != null)
                {
                    imageFromFileName.Dispose();
                }
                return false;
            }
            // The preview is scaled to pictureBox1's size, and that scaled copy is handed to the
            // picture box.
            if (bool_ShowPreviewThumbnail)
            {
                Image resizedImage_EasyMethod = GetResizedImage_EasyMethod(imageFromFileName, pictureBox1.Width, pictureBox1.Height, ENUM_SPEED_MODES.BESTQUALITYANDSLOW);
                SetPictureBoxText(pictureBox1, resizedImage_EasyMethod);
            }
            // A JPG that is already exactly s2 wide and s3 high is copied byte for byte,
            // overwriting any earlier copy. A failed copy is swallowed here, but the file check
            // after this block then returns false.
            if (imageFromFileName.Width == s2 & imageFromFileName.Height == s3 & extension.ToLower() == ".jpg")
            {
                try
                {
                    File.Copy(tempQE.FullName, GetFullNameOfCashedFile_old(strCurMD5, "_b", "qqq", "qqq"), true);
                }
                catch
                {
                }
            }
            else
            {
                // Every other image is redrawn. C1rop mode cuts out a centred region, the other
                // mode pads the image onto a square canvas, and both results are resized through
                // GetResizedImageFromEnotherImage.
                int pt_left = 0;
                int pt_bottom = 0;
                int pt_right = 0;
                int pt_top = 0;
                int sourceWidth = imageFromFileName.Width;
                int sourceHeight = imageFromFileName.Height;
                double tileHeight = s2;
                double tileWidth = s3;
                // The crop always has height/width equal to s2/s3 (tileHeightToWidth). An image
                // whose height/width is below that is too wide and loses equal strips left and
                // right; otherwise it loses equal strips top and bottom. Example with s2 = s3: an
                // 800x600 image gives both ratios 1, left = 400 - 300 = 100 and right = 700, so the
                // centred 600x600 region is kept.
                double tileHeightToWidth = tileHeight / tileWidth;
                double tileWidthToHeight = tileWidth / tileHeight;
                Bitmap bitmap;
                if (exportmode_global == ENUM_EXPORTMODES.C1rop)
                {
                    if ((double)sourceHeight / sourceWidth < tileHeightToWidth)
                    {
                        pt_top = 0;
                        pt_bottom = sourceHeight;
                        // sourceWidth / 2 is integer division before the double is added, so odd
                        // widths lose half a pixel. The cast to int truncates.
                        pt_left = (int)(sourceWidth / 2 - sourceHeight * tileWidthToHeight / 2.0);
                        pt_right = (int)(sourceWidth / 2 + sourceHeight * tileWidthToHeight / 2.0);
                    }
                    else
                    {
                        pt_left = 0;
                        pt_right = sourceWidth;
                        // Example with s2 = s3: a 600x800 image has ratio 1.33, which is not below
                        // 1. That gives top = 400 - 300 = 100 and bottom = 700, so the centred
                        // 600x600 region is kept.
                        pt_top = (int)(sourceHeight / 2 - sourceWidth * tileHeightToWidth / 2.0);
                        pt_bottom = (int)(sourceHeight / 2 + sourceWidth * tileHeightToWidth / 2.0);
                    }
                    Rectangle rectangle = new Rectangle(pt_left, pt_top, pt_right - pt_left, pt_bottom - pt_top);
                    // The crop canvas is filled with the intBackColor_R/G/B colour first.
                    // Transparent pixels in the source then show that colour rather than the
                    // bitmap's empty default.
                    bitmap = new Bitmap(rectangle.Width, rectangle.Height);
                    Graphics graphics = Graphics.FromImage(bitmap);
                    Rectangle rectangle2 = new Rectangle(0, 0, rectangle.Width, rectangle.Height);
                    if (imageFromFileName != null)
                    {
                        using (SolidBrush backBrush = new SolidBrush(Color.FromArgb(intBackColor_R, intBackColor_G, intBackColor_B))) graphics.FillRectangle(backBrush, 0, 0, bitmap.Width, bitmap.Height);
                        graphics.DrawImage(imageFromFileName, rectangle2, rectangle, units);
                    }
                    // The resized image replaces bitmap. The Graphics object is disposed only
                    // after this call, but it still belongs to the pre-resize canvas.
                    bitmap = (Bitmap)GetResizedImageFromEnotherImage(bitmap, s3, s2, 6);
                    graphics.Dispose();
                }
                else
                {
                    // Padding mode draws the whole image unscaled onto a square whose side is the
                    // longer dimension, filled with backColor. Example: an 800x600 image gets side
                    // 800, pt_y = 100 and pt_y2 = 700, which leaves 100-pixel bands above and
                    // below.
                    int side = Math.Max(sourceWidth, sourceHeight);
                    int pt_y;
                    int pt_y2;
                    int pt_x;
                    int pt_x2;
                    if ((double)sourceHeight / sourceWidth < tileHeightToWidth)
                    {
                        pt_y = (int)((side - sourceHeight) / 2.0);
                        pt_y2 = pt_y + sourceHeight;
                        pt_x = 0;
                        pt_x2 = side;
                    }
                    else
                    {
                        // For a tall image the horizontal offset centres it. Example: 600x800
                        // gives pt_x = 100 and pt_x2 = 700, over the full height.
                        pt_x = (int)((side - sourceWidth) / 2.0);
                        pt_x2 = pt_x + sourceWidth;
                        pt_y = 0;
                        pt_y2 = sourceHeight;
                    }
                    // The source rectangle is always the whole image, so padding mode never drops
                    // pixels before the final resize.
                    Rectangle pt_resized = new Rectangle(0, 0, sourceWidth, sourceHeight);
                    bitmap = new Bitmap(side, side);
                    Graphics graphics = Graphics.FromImage(bitmap);
                    using (SolidBrush backBrush = new SolidBrush(backColor)) graphics.FillRectangle(backBrush, 0, 0, side, side);
                    Rectangle rectangle2 = new Rectangle(pt_x, pt_y, pt_x2 - pt_x, pt_y2 - pt_y);
                    if (imageFromFileName != null)
                    {
                        graphics.DrawImage(imageFromFileName, rectangle2, pt_resized, units);
                    }
                    bitmap = (Bitmap)GetResizedImageFromEnotherImage(bitmap, s3, s2, 6);
                    graphics.Dispose();
                }
                // The black percentage is computed only in parser mode. Outside it the subfolder
                // argument passed to SavePik is "0".
                int img_percent_of_black = 0;
                if (IsItParserMode)
                {
                    img_percent_of_black = GetPercentOfBlack(bitmap);
                }
                // SavePik gets the percentage as its subfolder and the source file's base name as
                // its name. The success check below looks at the "_b"/"qqq" path instead.
                SavePik(bitmap, strCurMD5, "_b", img_percent_of_black.ToString(), fileNameWithoutExtension);
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
            if (File.Exists(GetFullNameOfCashedFile_old(strCurMD5, "_b", "qqq", "qqq")))
            {
                FileInfo fileInfo = new FileInfo(GetFullNameOfCashedFile_old(strCurMD5, "_b", "qqq", "qqq"));
                // A cached file under 10 bytes is treated as a failed write and the add reports
                // false.
                if (fileInfo.Length < 10)
                {
                    if (imageFromFileName != null)
                    {
                        imageFromFileName.Dispose();
                    }
                    return false;
                }
            }
            else
            {
                if (imageFromFileName != null)
                {
                    imageFromFileName.Dispose();
                }
                return false;
            }
            if (imageFromFileName != null)
            {
                imageFromFileName.Dispose();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes img as a JPEG at long_Save_CashQuality to the cached path built from these arguments.
    /// It does nothing when img is null or the target already exists, so an existing tile is never
    /// overwritten. All errors are swallowed, and callers see failure only as a missing or tiny
    /// file.
    /// </summary>
    public void SavePik(Image img, string strMD5, string postfix, string subfolder, string name)
    {
        if (img != null)
        {
            EncoderParameters encoderParameters = new EncoderParameters(1);
            string fileName = GetFullNameOfCashedFile_old(strMD5, postfix, subfolder, name);
            try
            {
                if (!File.Exists(fileName))
                {
                    ImageCodecInfo encoder = GetEncoder(ImageFormat.Jpeg);
                    encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)Instance.long_Save_CashQuality);
                    // A clone is saved and disposed here, so the caller's img stays open and owned
                    // by the caller.
                    Image image = (Image)img.Clone();
                    try
                    {
                        // The image is saved under a "_temp" name and then moved. The final file
                        // name appears only after the encoder has written the whole file, so an
                        // interrupted save never leaves a partial file under the real name.
                        image.Save(fileName + "_temp", encoder, encoderParameters);
                        File.Move(fileName + "_temp", fileName);
                    }
                    catch
                    {
                    }
                    image.Dispose();
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Writes every persisted option to iniFileWorker_Options as strings, with booleans formatted
    /// through BoolToString, in sections grouped by purpose.
    /// </summary>
    public void SaveIniParams()
    {
        string value = GeometryToString(this);
        iniFileWorker_Options.IniWriteValue("Options", "strWindowGeometry", value);
        iniFileWorker_Options.IniWriteValue("Options", "intTypeOfColorization", $"{intTypeOfColorization}");
        iniFileWorker_Options.IniWriteValue("Options", "intLevelOfColorization", $"{intLevelOfColorization}");
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "bool_CIvariants_Originals", BoolToString(bool_CIvariants_Originals));
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "bool_CIvariants_Mirror", BoolToString(bool_CIvariants_Mirror));
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "bool_CIvariants_R90", BoolToString(bool_CIvariants_R90));
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "bool_CIvariants_L90", BoolToString(bool_CIvariants_L90));
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "bool_CIvariants_R180", BoolToString(bool_CIvariants_R180));
        iniFileWorker_Options.IniWriteValue("NumberOfRun", "AutoUpdateWeek", $"{intAutoUpdateWeek}");
        iniFileWorker_Options.IniWriteValue("LastOpenedFolderWithSourceImages", "Value", global_strLastOpenedFolderWithSourceImages);
        iniFileWorker_Options.IniWriteValue("LastOpenedSourceImage", "Value", global_strLastOpenedSourceImage);
        iniFileWorker_Options.IniWriteValue("LastOpenedImagesFolder", "Value", global_LastOpenedImagesFolder);
        iniFileWorker_Options.IniWriteValue("LastOpenedFolder", "Value", global_strLastSelectedFolder);
        iniFileWorker_Options.IniWriteValue("LastOpenedFolderOther", "Value", global_strLastSelectedFolderOther);
        iniFileWorker_Options.IniWriteValue("LastSelectedFolderForExport", "Value", global_strLastSelectedFolderForExport);
        // The stored run count is one more than the current one, so every call to SaveIniParams
        // advances it by one.
        iniFileWorker_Options.IniWriteValue("NumberOfRun", "Value", $"{intnumberofRuns + 1}");
        iniFileWorker_Options.IniWriteValue("BaseOfImages", "IsBaseFolderSelectedByDefault", BoolToString(IsBaseFolderSelectedByDefault));
        iniFileWorker_Options.IniWriteValue("BaseOfImages", "IsAddSubfolders", BoolToString(IsAddSubfolders));
        iniFileWorker_Options.IniWriteValue("BaseOfImages", "IsBaseFolderSelectedByDefault", BoolToString(IsBaseFolderSelectedByDefault));
        iniFileWorker_Options.IniWriteValue("BaseOfImages", "strBaseFolderOther", strBaseFolderOther);
        iniFileWorker_Options.IniWriteValue("BaseOfImages", "long_Save_CashQuality", long_Save_CashQuality.ToString());
        iniFileWorker_Options.IniWriteValue("BaseOfImages", "intOutputJPEGQuality", intOutputJPEGQuality.ToString());
        iniFileWorker_Options.IniWriteValue("Others", "intMasterImageSizeInCells", intMasterImageSizeInCells.ToString());
        iniFileWorker_Options.IniWriteValue("Others", "intLevels", intLevels.ToString());
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "boolHighQualityPreview", BoolToString(boolHighQualityPreview));
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "isDeleteDubles", BoolToString(isDeleteDubles));
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "boolShowGridInSourcePreview", BoolToString(boolShowGridInSourcePreview));
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "intBackColor_R", intBackColor_R.ToString());
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "intBackColor_G", intBackColor_G.ToString());
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "intBackColor_B", intBackColor_B.ToString());
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "intTypeOfAreasIncluded", intTypeOfAreasIncluded.ToString());
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "Radius", intRadiusOfDuplicates.ToString());
        // The double is stored as integer thousandths, truncated. Example: 0.1234 becomes 1234 /
        // 10 = 123.4, written as "123".
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "doubleCorrectionOfFirstLevel", ((int)(doubleCorrectionOfFirstLevel * 1000.0)).ToString());
        // The export mode enum is written as its integer value.
        iniFileWorker_Options.IniWriteValue("AdditionalOptions", "intTypeOfImport", ((int)exportmode_global).ToString());
    }

    /// <summary>
    /// Empties the queue of pending files, then blocks the calling thread and polls every 10 ms. It
    /// returns only once the queue is still empty and all eight worker running flags are false.
    /// </summary>
    public void ClearingOfStack()
    {
        // Clearing first leaves workers nothing new to pick up. The Count test inside the loop
        // also catches items pushed after the clear while workers were still running.
        stackForNewAddedFiles.Clear();
        bool stopped = false;
        while (!stopped)
        {
            Thread.Sleep(10);
            if (stackForNewAddedFiles.Count == 0 && !boolNewAddedFilesFactoryRunning_1 & !boolNewAddedFilesFactoryRunning_2 & !boolNewAddedFilesFactoryRunning_3 & !boolNewAddedFilesFactoryRunning_5 & !boolNewAddedFilesFactoryRunning_6 & !boolNewAddedFilesFactoryRunning_7 & !boolNewAddedFilesFactoryRunning_8 & !boolNewAddedFilesFactoryRunning_4)
            {
                stopped = true;
            }
        }
    }

    /// <summary>
    /// The order matters: pending work is drained before the settings are written, and dm_local is
    /// closed only after all eight worker flags have dropped.
    /// </summary>
    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        SentandGetURLData("5");
        ClearingOfStack();
        SaveIniParams();
        dm_local.close();
    }
    /// <summary>
    /// Polls flags and counters set by background work and mirrors them into the controls, in four
    /// independent sections: import, mosaic creation, stage 3 and saving. Each section has a
    /// bool_firstStart* latch that is set when its work is first seen, to show the controls once.
    /// The controls are then refreshed every tick, and the latch is reset by the matching
    /// ImportIsCompleted* method when the work flag drops.
    /// </summary>
    private void timer3_progressbar_Tick(object sender, EventArgs e)
    {
        // flag_run_Update is cleared on the first tick that finds stage 3 not running.
        if (!booltartCreationOfMosaicFactoryRunning3 && flag_run_Update)
        {
            flag_run_Update = false;
        }
        if (!bool_firstStart && Instance.int_forstatus_N_stackForNewAddedFiles != 0)
        {
            linkLabel2.AutoSize = true;
            linkLabel2.Visible = true;
            bool_firstStart = true;
            label4.Visible = true;
            label_FileName.Visible = true;
            progressBar1.Visible = true;
            checkBox1.Visible = true;
            pictureBox1.Visible = true;
            toolStripStatusLabel_NumberOfImages.Text = "";
        }
        if (bool_firstStart)
        {
            // Progress is the total minus what is still queued. Example: a total of 50 with 12
            // left shows "38 of 50" and sets the bar to 38.
            int done = Instance.intCountOfStackForForNewAddedFiles - Instance.stackForNewAddedFiles.Count;
            label4.Text = Instance.GS("dlg_waiter_Readingfile") + " " + done + " " + Instance.GS("other_of") + " " + Instance.intCountOfStackForForNewAddedFiles;
            progressBar1.Maximum = Instance.intCountOfStackForForNewAddedFiles;
            progressBar1.Value = done;
            label_FileName.Text = Instance.GS("dlg_waiter_from") + " " + Instance.strForWaiterCurrentFileNameToAdd;
            toolStripStatusLabel_NumberOfImages.Text = GS("str_AddingOfFile") + " " + strForWaiterCurrentFileNameToAdd + " " + GS("str_ToTheProgremDatabase") + " (" + done + "/" + intCountOfStackForForNewAddedFiles + ")";
            // Completion is judged by int_forstatus_N_stackForNewAddedFiles returning to zero, not
            // by the stack count used for the progress figures.
            if (Instance.int_forstatus_N_stackForNewAddedFiles == 0)
            {
                ImportIsCompleted();
            }
        }
        if (!bool_firstStart2 && Instance.booltartCreationOfMosaicFactoryRunning)
        {
            toolStripStatusLabel_NumberOfImages.Text = "";
            button1.Refresh();
            bool_firstStart2 = true;
            progressBar_CreationOfMosaic.Value = 0;
            progressBar_CreationOfMosaic.Visible = true;
            label_creationOfMosaicStatus.Visible = true;
            label_creationOfMosaicStatus.Text = strStatusOfCraationOfMosaic;
        }
        if (bool_firstStart2)
        {
            // Maximum is set before Value on every tick, so a grown total never leaves Value above
            // Maximum.
            progressBar_CreationOfMosaic.Maximum = progressbarCreation_max;
            progressBar_CreationOfMosaic.Value = progressbarCreation_current;
            label_creationOfMosaicStatus.Text = strStatusOfCraationOfMosaic + " (" + progressbarCreation_current + "/" + progressbarCreation_max + ")";
            toolStripStatusLabel_NumberOfImages.Text = strStatusOfCraationOfMosaic + " (" + progressbarCreation_current + "/" + progressbarCreation_max + ")";
            if (!Instance.booltartCreationOfMosaicFactoryRunning)
            {
                ImportIsCompleted2();
            }
        }
        if (!bool_firstStart3 && Instance.booltartCreationOfMosaicFactoryRunning3)
        {
            label_createCashesStatus.Visible = true;
            progressBar2.Visible = true;
            bool_firstStart3 = true;
            progressBar2.Value = 0;
            progressBar2.Visible = true;
            label_createCashesStatus.Text = strStatusOfCraationOfMosaic3;
        }
        if (bool_firstStart3)
        {
            progressBar2.Maximum = progressbarCreation_max3;
            progressBar2.Value = progressbarCreation_current3;
            label_createCashesStatus.Text = strStatusOfCraationOfMosaic3 + " (" + progressbarCreation_current3 + "/" + progressbarCreation_max3 + ")";
            toolStripStatusLabel_NumberOfImages.Text = strStatusOfCraationOfMosaic3 + " (" + progressbarCreation_current3 + "/" + progressbarCreation_max3 + ")";
            if (!Instance.booltartCreationOfMosaicFactoryRunning3)
            {
                ImportIsCompleted3();
            }
        }
        if (!bool_firstStart_sp && Instance.boolStartSavingOfMosaicFactoryRunning)
        {
            bool_firstStart_sp = true;
            progressBar_SavingProcess.Value = 0;
        }
        if (bool_firstStart_sp)
        {
            progressBar_SavingProcess.Maximum = progressbarSaving_max;
            // ProgressBar throws when Value exceeds Maximum. Once the counter reaches the maximum,
            // it is clamped and the bar keeps its last value.
            if (progressbarSaving_current >= progressBar_SavingProcess.Maximum)
            {
                progressbarSaving_current = progressBar_SavingProcess.Maximum;
            }
            else
            {
                progressBar_SavingProcess.Value = progressbarSaving_current;
            }
            if (!Instance.boolStartSavingOfMosaicFactoryRunning)
            {
                ImportIsCompleted_sp();
            }
        }
    }
        
    /// <summary>
    /// Resets the saving latch and bar, then sets save enabling by three rules. The always-enable
    /// option wins. Otherwise, with id_enable set, both registration and an entered id are
    /// required. Otherwise registration alone decides.
    /// </summary>
    public void ImportIsCompleted_sp()
    {
        bool_firstStart_sp = false;
        progressBar_SavingProcess.Value = 0;
        if (bool_IsSaveButtonAnableAllTheTime)
        {
            SetSaveElemetsEnable(true);
        }
        else if (id_enable)
        {
            bSave.Enabled = Instance.boolIsProgramRegistered && boolIsEnableSaveButton_id_entered;
        }
        else
        {
            bSave.Enabled = Instance.boolIsProgramRegistered;
        }
        Instance.WriteLogFile1("ImportIsCompleted_sp");
    }

    /// <summary>
    /// Resets the stage 3 latch and status text and clears booltartCreationOfMosaicFactoryRunning3.
    /// Clearing that flag lets the panel mouse handlers and box drawing respond again.
    /// </summary>
    public void ImportIsCompleted3()
    {
        Instance.WriteLogFile1("ImportIsCompleted31");
        bool_firstStart3 = false;
        label_createCashesStatus.Visible = false;
        strStatusOfCraationOfMosaic3 = "";
        label_creationOfMosaicStatus.Text = strStatusOfCraationOfMosaic3;
        booltartCreationOfMosaicFactoryRunning3 = false;
        Instance.WriteLogFile1("ImportIsCompleted3");
    }

    /// <summary>
    /// Runs when mosaic creation stops. It re-enables the creation controls, hides its progress
    /// display and marks the mosaic as created. It then switches to tab page 4 and sets the zoom
    /// index and divisor before ChackPrevNext reads them. Finally it repaints both navigator
    /// panels.
    /// </summary>
    public void ImportIsCompleted2()
    {
        Instance.WriteLogFile1("ImportIsCompleted2");
        button8.Enabled = true;
        numericUpDown1.Enabled = true;
        button9.Enabled = true;
        bool_firstStart2 = false;
        progressBar_CreationOfMosaic.Visible = false;
        label_creationOfMosaicStatus.Visible = false;
        is3MosaicCreated = true;
        strStatusOfCraationOfMosaic = "";
        label_creationOfMosaicStatus.Text = strStatusOfCraationOfMosaic;
        Instance.WriteLogFile1("ImportIsCompleted21");
        intSelectedTabPage = 4;
        ChackTabPages();
        indexOfOutputZoomedImage = 3;
        delitelOfOutputZoomedImage = 10;
        intLastLevelSizeForView = 8;
        Instance.WriteLogFile1("ImportIsCompleted22");
        indexOfOutputZoomedImage = 3;
        delitelOfOutputZoomedImage = 10;
        ChackPrevNext();
        Instance.WriteLogFile1("ImportIsCompleted23");
        Instance.WriteLogFile1("ImportIsCompleted24");
        panel2.Refresh();
        panel3.Refresh();
        Instance.WriteLogFile1("ImportIsCompleted2");
    }

    /// <summary>
    /// Hides the import progress controls and resets bool_firstStart, so the next non-zero queue
    /// count shows them again.
    /// </summary>
    public void ImportIsCompleted()
    {
        toolStripStatusLabel_NumberOfImages.Text = "";
        linkLabel2.AutoSize = false;
        linkLabel2.Visible = false;
        bool_firstStart = false;
        label4.Visible = false;
        label_FileName.Visible = false;
        progressBar1.Visible = false;
        checkBox1.Visible = false;
        pictureBox1.Visible = false;
    }
    /// <summary>
    /// Returns true only for a zero pointer and false for any other value.
    /// </summary>
    private bool DrawImageCallback(IntPtr callBackData)
    {
        if (callBackData == IntPtr.Zero)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Hit-tests a left click against the first-level cells, and their children for divided blocks,
    /// at panel1's scale. It leaves exactly the clicked cell marked selected and records its id in
    /// numberOfSelectedImage1. Clicks are ignored while stage 3 is running.
    /// </summary>
    private void panel1_MouseDown(object sender, MouseEventArgs e)
    {
        if (!booltartCreationOfMosaicFactoryRunning3)
        {
            // AutoScrollPosition is negative when scrolled, so subtracting it turns the click into
            // content coordinates. Example: scrolled 200 px down, a click at e.Y 50 becomes y 250.
            int x = e.X - panel1.AutoScrollPosition.X;
            int y = e.Y - panel1.AutoScrollPosition.Y;
            if (e.Button == MouseButtons.Left)
            {
                // numberOfSelectedImage1 stays -1 and iSelectedImage stays 0 when no cell contains
                // the click.
                numberOfSelectedImage1 = -1;
                iSelectedImage = 0;
                for (int i = 0; i < arrayFirstLevelSCell2.Count; i++)
                {
                    SCell2 sCell = (SCell2)arrayFirstLevelSCell2[i];
                    // Cells at a lower level are larger. Example: intLastLevelSizeForView 8,
                    // intLevels 3 and level 1 give 8 * 2^3 = 64 px, so a cell at (2,1) spans x 128
                    // to 192 and y 64 to 128.
                    int cellSide = intLastLevelSizeForView * (int)Math.Pow(2.0, intLevels - sCell.level + 1);
                    int cellX = sCell.intXOfLevel * cellSide;
                    int cellY = sCell.intYOfLevel * cellSide;
                    // The bounds are strict, so a click exactly on a cell border selects nothing.
                    if (x > cellX & x < cellX + cellSide & y > cellY & y < cellY + cellSide)
                    {
                        if (sCell.bool_isthisdvided_block)
                        {
                            ArrayList allSCell2Fromcurrent = sCell.GetAllSCell2Fromcurrent(SCellDict2);
                            for (int j = 0; j < sCell.array_dividedidsof_blocks.Count; j++)
                            {
                                SCell2 obj = SCellDict2[(int)sCell.array_dividedidsof_blocks[j]];
                                int childSide = intLastLevelSizeForView * (int)Math.Pow(2.0, intLevels - obj.level + 1);
                                int childX = obj.intXOfLevel * childSide;
                                int childY = obj.intYOfLevel * childSide;
                                if (x > childX & x < childX + childSide & y > childY & y < childY + childSide)
                                {
                                    obj.selected = 1;
                                    iSelectedImage = 1;
                                    numberOfSelectedImage1 = obj.id;
                                    // Selecting a child also records its first-level parent's id
                                    // in id_of_selected_block_of_first_level.
                                    id_of_selected_block_of_first_level = sCell.id;
                                }
                                else
                                {
                                    obj.selected = 0;
                                }
                            }
                            allSCell2Fromcurrent.Clear();
                            // The parent's flag set here is cleared again below, because divided
                            // blocks themselves are never left selected.
                            sCell.selected = 1;
                        }
                        if (!sCell.bool_isthisdvided_block)
                        {
                            sCell.selected = 1;
                            iSelectedImage = 1;
                            numberOfSelectedImage1 = sCell.id;
                        }
                        else
                        {
                            sCell.selected = 0;
                        }
                    }
                    else
                    {
                        // Cells that do not contain the click have their own flags and their
                        // children's flags cleared. This drops an earlier selection elsewhere.
                        ArrayList allSCell2Fromcurrent2 = sCell.GetAllSCell2Fromcurrent(SCellDict2);
                        for (int k = 0; k < sCell.array_dividedidsof_blocks.Count; k++)
                        {
                            SCell2 obj2 = SCellDict2[(int)sCell.array_dividedidsof_blocks[k]];
                            obj2.selected = 0;
                        }
                        allSCell2Fromcurrent2.Clear();
                        sCell.selected = 0;
                    }
                }
                // panel3 is repainted only when something was selected. panel2 and panel1 are
                // redrawn on every left click, so cleared outlines disappear too.
                if (iSelectedImage != 0)
                {
                    panel3.Refresh();
                }
                panel2.Refresh();
                RedrawPanel1();
            }
        }
    }
        
    /// <summary>
    /// Sizes panel2's scroll area to the navigator image and draws imgForPreview_Navigator
    /// stretched over it at the scroll offset. When the box option is on, it outlines every visible
    /// cell or child in gray. The selected one gets a red and white frame drawn last, so the gray
    /// outlines cannot cover it.
    /// </summary>
    private void panel2_Paint(object sender, PaintEventArgs e)
    {
        Rectangle rectangle = default(Rectangle);
        bool hasSelection = false;
        int width = panel2.Width;
        int height = panel2.Height;
        // unitSize is the pixel size of one size_ax/size_by unit. Example: SourceZoomFactor 2 and
        // intLevels 3 give 8 px, so size_ax 100 gives an 800 px wide scroll area.
        int unitSize = SourceZoomFactor * (int)Math.Pow(2.0, intLevels - 1);
        Size sizeOfManColage = new Size(size_ax * unitSize, size_by * unitSize);
        panel2.AutoScrollMargin = sizeOfManColage;
        panel2.AutoScrollMinSize = sizeOfManColage;
        using (SolidBrush whiteBrush = new SolidBrush(Color.FromArgb(255, 255, 255)))
        e.Graphics.FillRectangle(
            whiteBrush, 0, 0, size_ax * unitSize, size_by * unitSize);
        e.Graphics.DrawImage(imgForPreview_Navigator, 
            panel2.AutoScrollPosition.X, panel2.AutoScrollPosition.Y, 
                size_ax * unitSize, size_by * unitSize);
        if (chackBoxShowBoxes.Checked)
        {
            for (int i = 0; i < arrayFirstLevelSCell2.Count; i++)
            {
                SCell2 sCell = (SCell2)arrayFirstLevelSCell2[i];
                if (!booltartCreationOfMosaicFactoryRunning3)
                {
                    // Cell sides use the same level formula as the mouse handlers, but at the
                    // SourceZoomFactor scale. Example: SourceZoomFactor 2, intLevels 3 and level 1
                    // give 16 px, which is two of the 8 px units used for the scroll size.
                    int cellSide = SourceZoomFactor * (int)Math.Pow(2.0, intLevels - sCell.level + 1);
                    int cellX = sCell.intXOfLevel * cellSide;
                    int cellY = sCell.intYOfLevel * cellSide;
                    // The visible range is widened by one cell side on the left and top, so a cell
                    // that is only partly scrolled in is still drawn. Example: scrolled 100 px
                    // right with 16 px cells, cellX from 84 to 100 + width passes.
                    if (cellX >= -panel2.AutoScrollPosition.X - cellSide & cellX <= -panel2.AutoScrollPosition.X + width 
                            & cellY >= -panel2.AutoScrollPosition.Y - cellSide & cellY <= -panel2.AutoScrollPosition.Y + height)
                    {
                        if (sCell.bool_isthisdvided_block)
                        {
                            ArrayList allSCell2Fromcurrent = sCell.GetAllSCell2Fromcurrent(SCellDict2);
                            for (int j = 0; j < sCell.array_dividedidsof_blocks.Count; j++)
                            {
                                SCell2 obj = SCellDict2[(int)sCell.array_dividedidsof_blocks[j]];
                                int childSide = SourceZoomFactor * (int)Math.Pow(2.0, intLevels - obj.level + 1);
                                int childX = obj.intXOfLevel * childSide;
                                int childY = obj.intYOfLevel * childSide;
                                if (obj.selected == 1)
                                {
                                    hasSelection = true;
                                    // The frame is one pixel larger on each side than the cell. If
                                    // several cells are flagged, the last one in the loop wins.
                                    rectangle = new Rectangle(
                                        childX + panel2.AutoScrollPosition.X - 1, 
                                        childY + panel2.AutoScrollPosition.Y - 1, 
                                        childSide + 2, 
                                        childSide + 2);
                                }
                                else
                                {
                                    using (Pen grayPen = new Pen(Color.Gray, 1f))
                                    e.Graphics.DrawRectangle(
                                        grayPen, 
                                        childX + panel2.AutoScrollPosition.X, 
                                        childY + panel2.AutoScrollPosition.Y, 
                                        childSide, childSide);
                                }
                            }
                            allSCell2Fromcurrent.Clear();
                        }
                        else if (sCell.selected == 1)
                        {
                            hasSelection = true;
                            rectangle = new Rectangle(
                                cellX + panel2.AutoScrollPosition.X - 1, 
                                cellY + panel2.AutoScrollPosition.Y - 1, 
                                cellSide + 2, cellSide + 2);
                        }
                        else
                        {
                            using (Pen grayPen = new Pen(Color.Gray, 1f))
                            e.Graphics.DrawRectangle(grayPen, 
                                cellX + panel2.AutoScrollPosition.X, 
                                cellY + panel2.AutoScrollPosition.Y, 
                                cellSide, cellSide);
                        }
                    }
                }
            }
        }
        // The red outline traces the cell's own bounds and the white outline sits one pixel
        // outside, so the frame shows on both light and dark parts of the image.
        if (hasSelection)
        {
            using (Pen redPen = new Pen(Color.Red, 1f))
            e.Graphics.DrawRectangle(
                redPen, 
                rectangle.Left + 1, rectangle.Top + 1, rectangle.Width - 2, rectangle.Height - 2);
            using (Pen whitePen = new Pen(Color.White, 1f))
            e.Graphics.DrawRectangle(
                whitePen, 
                rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
        }
    }		
    /// <summary>
    /// Selects the clicked cell at panel2's SourceZoomFactor scale. Unlike panel1_MouseDown, it
    /// tests the children of a divided block without first checking that the click is inside the
    /// parent, and it never changes the parent's own flag. It repaints only when something was
    /// selected, so a click on empty space clears the flags without a redraw.
    /// </summary>
    private void panel2_MouseDown(object sender, MouseEventArgs e)
    {
        if (!booltartCreationOfMosaicFactoryRunning3)
        {
            // Converts the click to content coordinates the same way panel1_MouseDown does, by
            // removing the negative scroll offset.
            int x = e.X - panel2.AutoScrollPosition.X;
            int y = e.Y - panel2.AutoScrollPosition.Y;
            if (e.Button == MouseButtons.Left)
            {
                numberOfSelectedImage1 = -1;
                iSelectedImage = 0;
                for (int i = 0; i < arrayFirstLevelSCell2.Count; i++)
                {
                    SCell2 sCell = (SCell2)arrayFirstLevelSCell2[i];
                    int cellSide = SourceZoomFactor * (int)Math.Pow(2.0, intLevels - sCell.level + 1);
                    int cellX = sCell.intXOfLevel * cellSide;
                    int cellY = sCell.intYOfLevel * cellSide;
                    if (sCell.bool_isthisdvided_block)
                    {
                        ArrayList allSCell2Fromcurrent = sCell.GetAllSCell2Fromcurrent(SCellDict2);
                        for (int j = 0; j < sCell.array_dividedidsof_blocks.Count; j++)
                        {
                            SCell2 obj = SCellDict2[(int)sCell.array_dividedidsof_blocks[j]];
                            int childSide = SourceZoomFactor * (int)Math.Pow(2.0, intLevels - obj.level + 1);
                            int childX = obj.intXOfLevel * childSide;
                            int childY = obj.intYOfLevel * childSide;
                            // A child containing the click becomes selected and records both its
                            // own id and its parent's id. Every other child of the block is
                            // cleared.
                            if (x > childX & x < childX + childSide & y > childY & y < childY + childSide)
                            {
                                obj.selected = 1;
                                iSelectedImage = 1;
                                numberOfSelectedImage1 = obj.id;
                                id_of_selected_block_of_first_level = sCell.id;
                            }
                            else
                            {
                                obj.selected = 0;
                            }
                        }
                        allSCell2Fromcurrent.Clear();
                    }
                    else if (x > cellX & x < cellX + cellSide & y > cellY & y < cellY + cellSide)
                    {
                        sCell.selected = 1;
                        iSelectedImage = 1;
                        numberOfSelectedImage1 = sCell.id;
                    }
                    else
                    {
                        sCell.selected = 0;
                    }
                }
                if (iSelectedImage != 0)
                {
                    panel3.Refresh();
                    panel2.Refresh();
                    RedrawPanel1();
                }
            }
        }
    }
}
