/*
 * Builds the main window: the MainForm constructor creates the designer controls and loads
 * language packs from .xml files beside the executable. It then reads Options.ini and
 * InitParams.ini from the application-data params folder into the fields declared here, replacing
 * their initial values only where a key holds text. Next it checks registration using a registry
 * key and the replies of SentandGetURLData, may show a modal trial dialog, sets control captions
 * through GS, and creates the local data model before RunQueueFactory is called. Order matters:
 * controls exist before they are touched, both IniFileWorker objects exist before any setting is
 * read, and dm_local exists before it is cleared or folders are listed. The last steps empty the
 * TEMP and SAVE application folders.
 */
namespace oblaria
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Text;          // for StringBuilder
  using System.Threading;
  using System.Windows.Forms;

  using System.Reflection;
  using System.Resources;


  public partial class MainForm : Form
  {
    public int intBeginMaxSize1024 = 1024;
    /// <summary>
    /// Starts as a 1x1 bitmap rather than null, so code reading it before an image is loaded gets a
    /// valid Image.
    /// </summary>
    private Image MainImage2 = new Bitmap(1, 1);
    public string global_strLastSelectedFolder = "C:\\";
    public string global_strLastSelectedFolderOther = "C:\\";
    public string global_strLastSelectedFolderForExport = "C:\\";
    public string strTagOfOctiveDocument = "";
    private bool m_bSaveLayout = true;
    /// <summary>
    /// One of the three conditions the constructor tests before showing the trial dialog.
    /// </summary>
    public bool boolIsThisFirstImageLoading = true;
    /// <summary>
    /// Every entry is upper-case and starts with a dot; a lower-case extension such as ".jpg" is
    /// not equal to any of them as written.
    /// </summary>
    private string[] allSuportedExtensions = { ".BMP", ".DIB", ".RLE", ".GIF", ".JPG", ".JPEG", ".JPE", ".JIF",
                                                ".JFIF", ".THM", ".PNG", ".ICO", ".CUR", ".ANI",
                                                ".TIF", ".TIFF", ".XIF", ".APD", ".TGA", ".VDA", ".ICB",
                                                ".VST", ".PCX", ".WBM", ".WBMP", ".WMF", ".JP2", ".JPX",
                                                ".JPK", ".J2K", ".JPC", ".J2C", ".PGX", ".PBM", ".PGM", ".PPM",
                                                ".PNM", ".PFM", ".PAM", ".RAS", ".MNG", ".SKA",
                                                ".CR2", ".CRW", ".DCR", ".ERF", ".MRW", ".NEF", ".ORF", ".PEF",
                                                ".032", ".MOS", ".FFF", ".CS1",".BAY",".SRF",".SR2",".RAF",".RAW",
                                                ".DNG",".X3F",".KDC",".MFW",".MEF",".ARW" };
    public string CurrentConfiguration = "VIEW";

    private string strCurrentFullNameOfFileOrDir = "";
    public string strCurrentDirectoryOfEXELocation2 = "";
    public string strCurrentDirectory = "";
    private Color xp_palette_color_light1 = Color.FromArgb(154, 254, 102);
    private Color xp_palette_color_light2 = Color.FromArgb(192, 230, 255);
    private Color xp_palette_color_light3 = Color.FromArgb(255, 185, 168);
    private Color xp_palette_color_light4 = Color.FromArgb(254, 255, 168);
    private Color xp_palette_color_light5 = Color.FromArgb(254, 212, 255);
    private Color xp_palette_color_normal1 = Color.FromArgb(169, 254, 125);
    private Color xp_palette_color_normal2 = Color.FromArgb(181, 226, 255);
    private Color xp_palette_color_normal3 = Color.FromArgb(255, 173, 153);
    private Color xp_palette_color_normal4 = Color.FromArgb(254, 255, 153);
    private Color xp_palette_color_normal5 = Color.FromArgb(254, 204, 255);
    private Color xp_palette_color_superlight1 = Color.FromArgb(249, 255, 240);
    private Color xp_palette_color_superlight2 = Color.FromArgb(246, 252, 255);
    private Color xp_palette_color_superlight3 = Color.FromArgb(255, 243, 239);
    private Color xp_palette_color_superlight4 = Color.FromArgb(255, 255, 240);
    private Color xp_palette_color_superlight5 = Color.FromArgb(255, 248, 255);


    public ArrayList FileList = new System.Collections.ArrayList();
    private string path = "W:\\Jensen\\";
    private double doubleZoomFactor = 1.0;
    public bool boolIsCtrlToNavigate = true;
    /// <summary>
    /// Keyed by an int id; when filled with Dictionary.Add, each id may appear once, since a
    /// repeated key throws ArgumentException.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, SCell2> SCellDict2 = new System.Collections.Generic.Dictionary<int, SCell2>();
    public ArrayList arrayFirstLevelSCell2 = new ArrayList();
    public string specialpurchasestring = "http://www.evlalin.example/gotddiscountpurchase.php";

    public bool bool_IsSaveButtonAnableAllTheTime = true;

    public int intAutoUpdateWeek = -2;
    public string global_strSpecialVersion = "";
    public string global_strLastOpenedFolderWithSourceImages = "C:\\";
    public string global_strLastOpenedSourceImage = "C:\\";
    public string global_LastOpenedImagesFolder = "C:\\";

    public bool boolShowGridInSourcePreview = true;

    public Color backColor = default(Color);
    public int intRadiusOfDuplicates = 4;

    /// <summary>
    /// The default of 4.0 survives only when the doubleCorrectionOfFirstLevel key is empty; any
    /// stored text replaces it.
    /// </summary>
    public double doubleCorrectionOfFirstLevel = 4.0d;
    public int intSizeOfBoxOfPreviewImageInPixels = 3;
    public int intSizeOfMinimalBlockOfSource = 6;

    public bool isWaitAreasInclude = true;
    public int intTypeOfAreasIncluded = -1;

    public bool isDeleteDubles = true;
    int size_of_block_1stLevel = 128;

    /// <summary>
    /// Becomes the Maximum of colorSlider_sizeofphotomosaic near the end of the constructor.
    /// </summary>
    public int s3 = 450;
    public int s2 = 450;

    /// <summary>
    /// With these defaults, total minus left is 300 - 777 = -477, not above zero, so the
    /// constructor's trial dialog stays closed unless either value is changed first.
    /// </summary>
    public int intTrialDaysTotal = 300;
    public int intTrialDaysLeft = 777;

    public bool boolIsProgramCanRun = true;
    public bool boolIsShowWatermarks = true;

    public bool IsAddSubfolders = true;
    public bool IsBaseFolderSelectedByDefault = true;
    public string strBaseFolderOther = "";
    /// <summary>
    /// Read from BaseOfImages/intOutputJPEGQuality; stays 95 when the key is empty and becomes 90
    /// when its text does not parse. No range is enforced here.
    /// </summary>
    public int intOutputJPEGQuality = 95;
    /// <summary>
    /// Stays 85 when its key is empty and becomes 90 when the text does not parse.
    /// </summary>
    public int long_Save_CashQuality = 85;
    public int max150 = 1500;

    /// <summary>
    /// Replaced in the constructor by the current Value of colorSlider_sizeofphotomosaic, after
    /// that slider's Maximum is set from s3.
    /// </summary>
    public int radius = 100;
    public int intMinSize = 10;
    int iRadius = 5;



    int SourceZoomFactor = 4;
    int OutputZoomFactor = 1;
    int indexOfOutputZoomedImage = 3;
    int delitelOfOutputZoomedImage = 16;
    double p3delitel = 2.5;
    public Font drawFont = new Font("Microsoft Sans Serif", 7);
    public SolidBrush drawBrush = new SolidBrush(Color.Black);
    public SolidBrush drawWhiteBrush = new SolidBrush(Color.White);
    public GraphicsUnit units = GraphicsUnit.Pixel;

    //===============================================================
    public ArrayList QueueElementsArrayList = new System.Collections.ArrayList();
    // The queue rows that a worker has taken from the stack and not yet finished, by IdQueue.
    public Hashtable QueueElementsInWork = Hashtable.Synchronized(new Hashtable());
    /// <summary>
    /// Set to false in the constructor when id_enable is true; with id_enable, the final
    /// bSave.Enabled value follows this flag.
    /// </summary>
    public bool boolIsEnableSaveButton_id_entered = true;

    public Color activeColor = Color.DarkGray;
    public Color activenotColor = Color.FromKnownColor(KnownColor.Control);

    public Image MainImage = new Bitmap(1, 1);

    bool flag1 = true;
    bool boolFirstTime = true;

    string strCurrentLanguage = "English";

    /// <summary>
    /// Loaded from Options/ah; on a first run it can be replaced by a fresh GetUniqueBase64hash
    /// value, which is then written back to the ini.
    /// </summary>
    public string algorithmhash = "";
    /// <summary>
    /// Holds the reply of SentandGetURLData("2"). The constructor treats "", "3" and "2" as
    /// separate outcomes, and only a reply longer than ten characters can lead to registration.
    /// </summary>
    public string special_hash = "";
    public string master_image_size = "";
    public string master_image_md5 = "";
    public string number_of_images = "";
    public string iv = "";
    public string notes = "";
    /// <summary>
    /// Read from the current user's registry Registration key, value name Key; it is forced to an
    /// empty string when the read gives null.
    /// </summary>
    public string license_key = "";
    //===============================================================
    public ArrayList Folders = new System.Collections.ArrayList();

    public string strOfficialProgramVersion = "1.1";

    public string strForWaiterCurrentFileNameToAdd = "";
    public string strForWaiterCurrentFolderNameToAdd = "";
    public string strStatusOfCraationOfMosaic = "";
    public string strStatusOfCraationOfMosaic3 = "";

    public int intLastLevelSizeForView = 4;
    public int id_of_selected_block_of_first_level = -1;

    public int int_sizeOfPreviews = 70;
    public ArrayList SourceBlocks = new System.Collections.ArrayList();
    public int intLastLevelSizeForView_old = -1;

    public bool bool_CIvariants_Originals = true;
    public bool bool_CIvariants_Mirror = true;
    public bool bool_CIvariants_R90 = true;
    public bool bool_CIvariants_L90 = true;
    public bool bool_CIvariants_R180 = true;

    /// <summary>
    /// Loaded from Others/intMasterImageSizeInCells. Text that fails to parse gives 300, and
    /// anything below 10 is raised to 10, so a stored 4 becomes 10. The result is written to
    /// numericUpDown1.Value, which throws if it lies outside that control's Minimum and Maximum.
    /// </summary>
    public int intMasterImageSizeInCells = 1500;
    /// <summary>
    /// Loaded from Others/intLevels; text that fails to parse gives 4, and values below 1 are
    /// raised to 1.
    /// </summary>
    public int intLevels = 2;
    public int intLevels_temporary = 2;

    public string FileNmaeToSavePhotomosaic = "";
    public int intSelectedTabPage = -1;

    public bool bool_ShowPreviewThumbnail = true;

    public int length1 = -1;
    bool flag2 = true;

    public bool bool_flag_IsToUpdateLabelsColorOverlay = true;

    public bool canredraw = true;
    public bool bool_clearbackground = true;

    public bool b_tablet_mode_old = true;


    public bool desktop = true;



    /// <summary>
    /// Runs every startup step in one fixed sequence. Many steps read fields that earlier steps
    /// fill, so moving a block can change which value it sees.
    /// </summary>
    public MainForm()
    {
      //
      // Windows Form Designer support
      //
      InitializeComponent();

      //--------------------------------
      queue = new System.Collections.Queue();


      // Set before any stored geometry is applied further down by GeometryFromString.
      WindowState = FormWindowState.Maximized;


      // Captured after InitializeComponent, so it holds the designer's background colour for
      // tabPage1.
      colorBackColor = tabPage1.BackColor;


      intProcessorCount = System.Environment.ProcessorCount;
      intProcessorCount = 8;


      // The keys "1" to "5" added here are the ImageKey values given to the five tab pages below.
      // Renaming a key in one place but not the other leaves that tab without an icon.
      imageList1.Images.Clear();
      imageList1.Images.Add("1", Resource.masterimage_22);
      imageList1.Images.Add("2", Resource.database_cellImages_22);
      imageList1.Images.Add("3", Resource.wizard_22);
      imageList1.Images.Add("4", Resource.correct_22);
      imageList1.Images.Add("5", Resource.document_save3);
      tabControl1.ImageList = imageList1;

      tabPage1.ImageKey = "1";
      tabPage2.ImageKey = "2";
      tabPage3.ImageKey = "3";
      tabPage4.ImageKey = "4";
      tabPage5.ImageKey = "5";


      //Remove for simple mode
      tabControl1.TabPages.Remove(tabPage2);
      // Together with the tabPage2 removal, these calls leave only tabPage1 in tabControl1. The
      // removed pages stay referenced by their fields, so their captions are still assigned
      // further down.
      tabControl1.TabPages.Remove(tabPage3);
      tabControl1.TabPages.Remove(tabPage4);
      tabControl1.TabPages.Remove(tabPage5);

      label4.Visible = false;
      label_FileName.Visible = false;
      progressBar1.Visible = false;

      // Instance is assigned before init0 runs and again after the mutex is created.
      Instance = this;


      // Both stacks, like queue, exist before init0 and testConfigurationFolders_FirstStart are
      // called.
      stackForNewAddedFiles = new System.Collections.Stack();
      stackForNewAddedFiles2 = new System.Collections.Stack();




      largeframe = new ThumbnailFrameLargeSahdow();




      init0();


      testConfigurationFolders_FirstStart();





      // initiallyOwned is false, so creating the named mutex does not take ownership. Another
      // process that opens the same name gets the same system object.
      mainmutex = new System.Threading.Mutex(false, "EvlalinPhotoCollageMaker");

      Instance = this;
      // Each field binds one setter method of this form into a delegate of the matching type, so
      // those methods must keep the signatures their delegate types declare.
      ulSetRichTextBoxDelegate = new SetUlRichTextBoxDelegate(SetRichTextBoxText);         // нответственна за richTextBox1
      ulSetToolStripStatusLabelDelegate = new SetUlToolStripStatusLabelDelegate(SetToolStripStatusLabelText);     // ответственна за статус бар снизу программы
      ulSetToolStripStatusLabelDelegate2 = new SetUlToolStripStatusLabelDelegate2(SetToolStripStatusLabelText2);
      ulSetToolStripStatusLabelWithBarDelegate = new SetUlToolStripStatusLabelWithBarDelegate(SetToolStripStatusLabelWithBarText);
      ulSetToolStripStatusLabelImageDelegate = new SetUlToolStripStatusLabelImageDelegate(SetToolStripStatusLabelImageText);
      ulSetSSDelegate = new SetUlSSDelegate(UpdateStatusStrip_Safe);

      ulSetLabelDelegate = new SetUlLabelDelegate(SetLabelText);

      ulSetFormDelegate = new SetUlFormDelegate(SetFormText);

      ulSetToolStrEnableDelegate = new SetToolStripEnableDelegate(SetToolStripEnable);
      ulSetPictureBoxDelegate = new SetUlPictureBoxDelegate(SetPictureBoxText);

      ulSetLabelWithBarDelegate = new SetUlLabelWithBarDelegate(SetLabelWithBarText);

      ulSetFormWindowDelegate = new SetUlFormWindowDelegate(SetFormWindowText);





      // Searches strCurrentDirectoryOfEXELocation2 for .xml files. Each file whose LanguagePack
      // reports IsOk adds a menu item with text strName2, image imgFlag and Tag strName; a file
      // that fails the check adds nothing. If no file passes, the language menu keeps only its
      // designer items.
      ArrayList ItemsArrayList5 = GetAllFilesFromFolder(strCurrentDirectoryOfEXELocation2, new string[] { ".xml" }, false);
      for (int i2 = 0; i2 < ItemsArrayList5.Count; i2++)
      {
        FileData FData = (FileData)ItemsArrayList5[i2];
        LanguagePack LP = new LanguagePack(FData.FullName);



        if (LP.IsOk())
        {
          ToolStripMenuItem MID2 = new ToolStripMenuItem(LP.strName2, LP.imgFlag);
          MID2.Tag = LP.strName;
          MID2.Click += new EventHandler(menuItemSelectLanguage_Click);
          languageЯзыкToolStripMenuItem.DropDownItems.Add(MID2);

        }
      }





      // Both paths are GetCurrentApplicationDataFolder_PARAMS plus a fixed file name.
      // InitParams.ini is read here only for the language name; every other setting comes from
      // Options.ini.
      string OptionsFileName = GetCurrentApplicationDataFolder_PARAMS() + "\\Options.ini";
      string NumberOfRunFile = GetCurrentApplicationDataFolder_PARAMS() + "\\InitParams.ini";

      // A missing file shows a message, clears isItAllOk and calls Close. The constructor does not
      // return at this point, so the IniFileWorker objects are still built for these paths.
      if (File.Exists(OptionsFileName) == false)
      {
        UserMessages.Message("Error! Where is file \"Options.ini\"", "Error");
        isItAllOk = false;
        this.Close();
      }

      if (File.Exists(NumberOfRunFile) == false)
      {
        UserMessages.Message("Error! Where is file \"InitParams.ini\"", "Error");
        isItAllOk = false;
        this.Close();
      }



      iniFileWorker_InitParams = new IniFileWorker(NumberOfRunFile);

      iniFileWorker_Options = new IniFileWorker(OptionsFileName);

      // Only a non-empty value replaces strServerURL. TrimEnd removes every trailing slash, so
      // "abc//" becomes "abc".
      string stServerURL = iniFileWorker_Options.ReadValue("Options", "ServerURL");
      if (stServerURL.Length > 0)
      {
        strServerURL = stServerURL.TrimEnd('/');
      }


      // An empty value keeps the field default; text that int.Parse rejects, such as "high", gives
      // 90.
      string strOutputJPEGQuality = iniFileWorker_Options.ReadValue("BaseOfImages", "intOutputJPEGQuality");
      if (strOutputJPEGQuality.Length > 0)
      {
        try
        {
          intOutputJPEGQuality = int.Parse(strOutputJPEGQuality);
        }
        catch
        {
          intOutputJPEGQuality = 90;
        }
      }

      string strCashQuality = iniFileWorker_Options.ReadValue("BaseOfImages", "long_Save_CashQuality");
      if (strCashQuality.Length > 0)
      {
        try
        {
          long_Save_CashQuality = int.Parse(strCashQuality);
        }
        catch
        {
          long_Save_CashQuality = 90;
        }
      }

      // The language name comes from InitParams.ini, not Options.ini, and is used later to build
      // ML.
      strCurrentLanguage = iniFileWorker_InitParams.ReadValue("Language", "Name").Trim();

      // These three folder paths replace the "C:\\" initial values with the trimmed ini text, even
      // when that text is empty.
      global_strLastSelectedFolderOther = iniFileWorker_Options.ReadValue("LastOpenedFolderOther", "Value").Trim();
      global_strLastSelectedFolder = iniFileWorker_Options.ReadValue("LastOpenedFolder", "Value").Trim();
      global_strLastSelectedFolderForExport = iniFileWorker_Options.ReadValue("LastSelectedFolderForExport", "Value").Trim();

      // Geometry is applied only when a value is stored; an empty value leaves the Maximized state
      // set earlier.
      string strGeometry = iniFileWorker_Options.ReadValue("Options", "strWindowGeometry");
      if (strGeometry.Length != 0)
      {
        GeometryFromString(strGeometry, this);
      }

      boolAddWatermarkCheckboxView = StringToBool(iniFileWorker_Options.ReadValue("Options", "AddWatermarkCheckboxView"));

      // With id_enable, the save-button flag starts false, and it decides bSave.Enabled further
      // down.
      if (id_enable)
      {
        boolIsEnableSaveButton_id_entered = false;
      }

      // The run count is parsed only when this text is non-empty. Otherwise this block sets
      // neither intnumberofRuns nor isTheProgramRunTheFirstTime.
      string st4 = iniFileWorker_Options.ReadValue("NumberOfRun", "Value");

      algorithmhash = iniFileWorker_Options.ReadValue("Options", "ah");

      // Registry.GetValue returns null when the key path does not exist, and the supplied default
      // "" when only the Key value is missing. Both outcomes therefore end as an empty string.
      license_key = (string)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\SOFTWARE\\Evlalin\\Evlalin Photo Collage Maker\\Registration", "Key", "");

      if (license_key == (object)null)
        license_key = (string)"";

      // Records whether request "1" was sent during this start. When it stays false, request "2"
      // is sent below instead, so each run of the constructor sends exactly one of the two.
      bool sdfsfddfs43454 = false;


      if (st4.Length > 0)
      {
        try
        {
          // A count that does not parse is taken as 1, which, unlike 0, does not pass the
          // first-run test.
          intnumberofRuns = int.Parse(st4);
        }
        catch
        {
          intnumberofRuns = 1;
        }

        // The outer test marks a first run when the count is 0 or no hash is stored. The inner
        // branch needs algorithmhash to equal the fixed literal, so it can only run when the count
        // was 0. It then replaces the hash with GetUniqueBase64hash, writes it to Options/ah and
        // sends request "1".
        if (intnumberofRuns == 0 || algorithmhash == "")
        {
          if (algorithmhash == "a8CROavTaVUQEmZA5diNKjCzKjQT")
          {
            algorithmhash = GetUniqueBase64hash();
            iniFileWorker_Options.IniWriteValue("Options", "ah", algorithmhash);

            string sfsdsf = SentandGetURLData("1");
            sdfsfddfs43454 = true;
          }

          isTheProgramRunTheFirstTime = true;
        }
      }


      if (sdfsfddfs43454 == false)
      {
        // Sends request "2", keeps its reply in special_hash, and passes both the license key and
        // that reply to IsRegisteredFunction_2.
        string sfsdsf2 = SentandGetURLData("2");
        this.special_hash = sfsdsf2;
        int lastsdgsdgsd = Instance.IsRegisteredFunction_2(license_key, this.special_hash);


        // Without a license key, none of the messages below appear and nothing here marks the
        // program registered.
        if (license_key != "")
        {
          // As handled here, an empty reply gives the connection-problem message, "3" the
          // blocked-key message and "2" the incorrect-key message. Only one can match, since the
          // reply is a single string.
          if (this.special_hash == "")
          {
            Instance.MESSAGE_Internet_Connection_Problems();
          }

          if (this.special_hash == "3")
          {
            Instance.MESSAGE_License_Key_Blocked();
          }

          if (this.special_hash == "2")
          {
            Instance.MESSAGE_License_Key_Not_Correct();
          }




          // Registration needs both a reply longer than ten characters and a result of 1 from
          // IsRegisteredFunction_2. A reply of "2" or "3" has length 1 and can never pass.
          if (this.special_hash.Length > 10 && lastsdgsdgsd == 1)
          {
            Instance.boolIsProgramRegistered = true;
            Instance.boolIsProgramCanRun = true;
            // bool_IsSaveButtonAnableAllTheTime starts true and is not read from the ini here, so
            // SetSaveElemetsEnable(true) is the path normally taken. Either way, bSave.Enabled is
            // assigned again later in the constructor.
            if (bool_IsSaveButtonAnableAllTheTime)
            {
              SetSaveElemetsEnable(true);
            }
            else
            {
              if (id_enable)
              {
                bSave.Enabled = Instance.boolIsProgramRegistered && boolIsEnableSaveButton_id_entered;
              }
              else
              {
                bSave.Enabled = Instance.boolIsProgramRegistered;
              }
            }
          }
        }
      }


      Init_IP();


      regprogforgiveawayoftheday();


      global_isAutoUpdate = StringToBool(iniFileWorker_Options.ReadValue("Options", "AutoUpdate"));


      IsBaseFolderSelectedByDefault = StringToBool(iniFileWorker_Options.ReadValue("BaseOfImages", "IsBaseFolderSelectedByDefault"));

      IsAddSubfolders = StringToBool(iniFileWorker_Options.ReadValue("BaseOfImages", "IsAddSubfolders"));

      strBaseFolderOther = iniFileWorker_Options.ReadValue("BaseOfImages", "strBaseFolderOther");

      boolHighQualityPreview = StringToBool(iniFileWorker_Options.ReadValue("AdditionalOptions", "boolHighQualityPreview"));

      boolShowGridInSourcePreview = StringToBool(iniFileWorker_Options.ReadValue("AdditionalOptions", "boolShowGridInSourcePreview"));
      // The checkbox is set from the loaded flag, so control and field start out matching.
      this.chackBoxShowBoxes.Checked = boolShowGridInSourcePreview;

      isDeleteDubles = StringToBool(iniFileWorker_Options.ReadValue("AdditionalOptions", "isDeleteDubles"));

      string strBackColorR = iniFileWorker_Options.ReadValue("AdditionalOptions", "intBackColor_R");
      string strBackColorG = iniFileWorker_Options.ReadValue("AdditionalOptions", "intBackColor_G");
      string strBackColorB = iniFileWorker_Options.ReadValue("AdditionalOptions", "intBackColor_B");
      bool_CIvariants_Originals = StringToBool(iniFileWorker_Options.ReadValue("AdditionalOptions", "bool_CIvariants_Originals"));
      bool_CIvariants_Mirror = StringToBool(iniFileWorker_Options.ReadValue("AdditionalOptions", "bool_CIvariants_Mirror"));
      bool_CIvariants_R90 = StringToBool(iniFileWorker_Options.ReadValue("AdditionalOptions", "bool_CIvariants_R90"));
      bool_CIvariants_L90 = StringToBool(iniFileWorker_Options.ReadValue("AdditionalOptions", "bool_CIvariants_L90"));
      bool_CIvariants_R180 = StringToBool(iniFileWorker_Options.ReadValue("AdditionalOptions", "bool_CIvariants_R180"));


      // Each colour component must lie between 0 and 255, or Color.FromArgb below throws
      // ArgumentException. Text that does not parse gives 0.
      if (strBackColorR.Length > 0)
      {
        try
        {
          intBackColor_R = int.Parse(strBackColorR);
        }
        catch
        {
          intBackColor_R = 0;
        }
      }
      if (strBackColorG.Length > 0)
      {
        try
        {
          intBackColor_G = int.Parse(strBackColorG);
        }
        catch
        {
          intBackColor_G = 0;
        }
      }
      if (strBackColorB.Length > 0)
      {
        try
        {
          intBackColor_B = int.Parse(strBackColorB);
        }
        catch
        {
          intBackColor_B = 0;
        }
      }
      //---------------------------------------------
      string strLevelOnly = iniFileWorker_Options.ReadValue("AdditionalOptions", "levelonly");
      // Text that does not parse sets levelonly to 0; an empty value leaves its current value.
      if (strLevelOnly.Length > 0)
      {
        try
        {
          levelonly = int.Parse(strLevelOnly);
        }
        catch
        {
          levelonly = 0;
        }
      }
      // Parse failure gives 1, while an empty value keeps the field default of -1. initAreas is
      // called only after this value is loaded.
      string strTypeOfAreasIncluded = iniFileWorker_Options.ReadValue("AdditionalOptions", "intTypeOfAreasIncluded");
      if (strTypeOfAreasIncluded.Length > 0)
      {
        try
        {
          intTypeOfAreasIncluded = int.Parse(strTypeOfAreasIncluded);
        }
        catch
        {
          intTypeOfAreasIncluded = 1;
        }
      }
      this.initAreas();
      //-----------------------------------------------
      string strS3 = iniFileWorker_Options.ReadValue("AdditionalOptions", "s3");
      // Text that fails to parse is ignored and s3 keeps 450; s2 below is handled the same way.
      if (strS3.Length > 0)
      {
        try
        {
          s3 = int.Parse(strS3);
        }
        catch
        {

        }
      }
      string strS2 = iniFileWorker_Options.ReadValue("AdditionalOptions", "s2");
      if (strS2.Length > 0)
      {
        try
        {
          s2 = int.Parse(strS2);
        }
        catch
        {

        }
      }

      // Stored under the key Radius; the default is 4, and text that does not parse gives 2.
      string strRadius = iniFileWorker_Options.ReadValue("AdditionalOptions", "Radius");
      if (strRadius.Length > 0)
      {
        try
        {
          intRadiusOfDuplicates = int.Parse(strRadius);
        }
        catch
        {
          intRadiusOfDuplicates = 2;
        }
      }
      // Stored as an integer in thousandths: "1250" gives 1250 / 1000.0 = 1.25, and unparsable
      // text also ends as 1.25. Because 1000.0d is a double, the division is not truncated, so
      // "875" gives 0.875.
      string strCorrectionOfFirstLevel = iniFileWorker_Options.ReadValue("AdditionalOptions", "doubleCorrectionOfFirstLevel");
      if (strCorrectionOfFirstLevel.Length > 0)
      {
        int ReadingResult = 1250;
        try
        {
          ReadingResult = int.Parse(strCorrectionOfFirstLevel);
        }
        catch
        {
          ReadingResult = 1250;
        }

        doubleCorrectionOfFirstLevel = ReadingResult / 1000.0d;
      }


      // The integer is cast straight to ENUM_EXPORTMODES. C# allows any int in such a cast, so a
      // number with no named member is kept as is; only text that does not parse gives C1rop.
      string strTypeOfImport = iniFileWorker_Options.ReadValue("AdditionalOptions", "intTypeOfImport");
      if (strTypeOfImport.Length > 0)
      {
        try
        {
          exportmode_global = (ENUM_EXPORTMODES)int.Parse(strTypeOfImport);
        }
        catch
        {
          exportmode_global = ENUM_EXPORTMODES.C1rop;
        }
      }

      // Both an empty value and a parse failure leave -2.
      string strAutoUpdateWeek = iniFileWorker_Options.ReadValue("NumberOfRun", "AutoUpdateWeek");
      if (strAutoUpdateWeek.Length > 0)
      {
        try
        {
          intAutoUpdateWeek = int.Parse(strAutoUpdateWeek);
        }
        catch
        {
          intAutoUpdateWeek = -2;
        }
      }



      // Unlike the settings above, these two are parsed without try, so text that is not an
      // integer throws FormatException out of the constructor.
      string strintTypeOfColorization = iniFileWorker_Options.ReadValue("Options", "intTypeOfColorization");
      if (strintTypeOfColorization.Length > 0)
      {
        intTypeOfColorization = int.Parse(strintTypeOfColorization);
      }

      string strintLevelOfColorization = iniFileWorker_Options.ReadValue("Options", "intLevelOfColorization");
      if (strintLevelOfColorization.Length > 0)
      {
        intLevelOfColorization = int.Parse(strintLevelOfColorization);
      }


      boolIsOverlayParametersChanged = true;

      // The flag is false while the radio buttons and slider are set from the loaded values, and
      // true again before the single explicit UpdateOverlayTypeLabels call.
      this.bool_flag_IsToUpdateLabelsColorOverlay = false;
      // Only 0, 1 and 2 choose a radio button; any other value leaves the designer's checked
      // states.
      if (intTypeOfColorization == 0)
      {
        this.radioButton_none.Checked = true;
        this.radioButton_classic.Checked = false;
        this.radioButton_advanced.Checked = false;
      }
      if (intTypeOfColorization == 1)
      {
        this.radioButton_none.Checked = false;
        this.radioButton_classic.Checked = true;
        this.radioButton_advanced.Checked = false;
      }
      if (intTypeOfColorization == 2)
      {
        this.radioButton_none.Checked = false;
        this.radioButton_classic.Checked = false;
        this.radioButton_advanced.Checked = true;
      }
      // The level is on a 0 to 255 scale and the percentage is truncated: 128 gives 128 / 255.0 *
      // 100 = 50.19, shown as 50%, and 255 shows 100%.
      int percent = (int)((intLevelOfColorization / 255.0) * 100.0);
      this.label_overlayPercent.Text = percent.ToString() + "%";
      this.colorSlider1.Value = intLevelOfColorization;
      this.bool_flag_IsToUpdateLabelsColorOverlay = true;
      UpdateOverlayTypeLabels();

      //-----------------------------------------------
      global_strLastOpenedFolderWithSourceImages = iniFileWorker_Options.ReadValue("LastOpenedFolderWithSourceImages", "Value").Trim();
      global_strLastOpenedSourceImage = iniFileWorker_Options.ReadValue("LastOpenedSourceImage", "Value").Trim();
      global_LastOpenedImagesFolder = iniFileWorker_Options.ReadValue("LastOpenedImagesFolder", "Value").Trim();
      string strMasterImageSizeInCells = iniFileWorker_Options.ReadValue("Others", "intMasterImageSizeInCells");
      string strLevels = iniFileWorker_Options.ReadValue("Others", "intLevels");
      //-------------------------
      if (strMasterImageSizeInCells.Length > 0)
      {
        try
        {
          intMasterImageSizeInCells = int.Parse(strMasterImageSizeInCells);
        }
        catch
        {
          intMasterImageSizeInCells = 300;
        }
      }
      if (intMasterImageSizeInCells < 10)
      {
        intMasterImageSizeInCells = 10;
      }
      //-------------------------
      if (strLevels.Length > 0)
      {
        try
        {
          intLevels = int.Parse(strLevels);
        }
        catch
        {
          intLevels = 4;
        }
      }
      if (intLevels < 1)
      {
        intLevels = 1;
      }
      //-------------------------
      string strMinBase = iniFileWorker_Options.ReadValue("MinBase", "Value");
      if (strMinBase.Length > 0)
      {
        try
        {
          max150 = int.Parse(strMinBase);
        }
        catch
        {
          max150 = 1500;
        }
      }
      if (max150 < 1)
      {
        max150 = 1;
      }
      //-------------------------
      max150 = 1;
      //-------------------------
      backColor = Color.FromArgb(intBackColor_R, intBackColor_G, intBackColor_B);
      //-------------------------
      testConfigurationFolders();
      //-------------------------
      ML = new MultiLanguage(strCurrentLanguage);




      // intTrialDaysTotal and intTrialDaysLeft are compared right after this call. The dialog
      // needs an unregistered program, boolIsThisFirstImageLoading true, and total minus left
      // above zero: 300 total with 290 left gives 10 and opens it, while 300 with 300 left gives 0
      // and does not. ShowDialog is modal, so the constructor waits until the dialog closes.
      GetTrialInformationAboutTrialLimitations();

      if (!boolIsProgramRegistered)
      {
        if (boolIsThisFirstImageLoading)
        {
          if ((Instance.intTrialDaysTotal - Instance.intTrialDaysLeft) > 0)
          {
            NagScreeen testdynamicpicture = new NagScreeen();
            testdynamicpicture.ShowDialog();
          }
        }
      }
      else
      {
        boolIsProgramCanRun = true;
      }

      // flag2 is false only while numericUpDown1.Value is assigned and the four timers are
      // started, then set true again.
      flag2 = false;

      this.numericUpDown1.Value = intMasterImageSizeInCells;

      timer2.Start();
      timer4_step4.Start();

      timer3.Start();
      timer3_progressbar.Start();


      flag2 = true;


      //-------------------------
      this.groupBox3.Text = GS("oblaria_groupbox1");
      this.button9.Text = GS("dlg_exp_Additionalsettings") + "...";

      this.label23.Text = GS("dlg_Zoom");
      SetCaptionOfMainWindow("");
      this.label18.Text = GS("recomendation1");
      this.linkLabel3.Text = "";

      this.linkLabel1.Text = GetPurchaseURLString();

      SetUserInterfaseToRegister();
      this.checkBox2.Text = "Pause";
      this.folderBrowserDialog1.Description = Instance.GS("dlgSelectfolderwithphotostoimport");


      menuItemClose.Text = GS("mm1File");
      viewToolStripMenuItem.Text = GS("mm1View");
      toolStripMenuItem_options.Text = GS("mm1Options");
      helpToolStripMenuItem.Text = GS("mm1Help");


      languageЯзыкToolStripMenuItem.Text = Instance.GS("Language");
      toolStripMenuItem10.Text = Instance.GS("label_Enterregistrationkey") + "...";
      toolStripMenuItem11.Text = GS("ep_LoadMasterImage");
      addFolderToolStripMenuItem.Text = GS("ep_AddFolderWithCellImages");
      menuItemExit.Text = GS("mmExit");

      languageЯзыкToolStripMenuItem.Text = GS("Language");
      toolStripMenuItem1.Text = GS("mm1Options");

      MenuItemHelp.Text = Instance.GS("mmContentsandIndex");
      viewTheTutorialVideoToolStripMenuItem.Text = Instance.GS("mmViewthetutorialvideo");
      toolStripMenuItem5.Text = Instance.GS("mmOrderLicense");
      evlalinHomePagewwwevlalincomToolStripMenuItem.Text = Instance.GS("mmEvlalinHomePagewwwevlalincom");
      MenuItemAbout.Text = Instance.GS("mmAbout") + " " + AssemblyProduct;

      languageЯзыкToolStripMenuItem.Text = Instance.GS("Language");
      toolStripMenuItem10.Text = Instance.GS("label_Enterregistrationkey") + "...";

      tabPage1.Text = GS("tabPage1");
      tabPage2.Text = GS("tabPage2");
      tabPage3.Text = GS("tabPage3");
      tabPage4.Text = GS("tabPage4");
      tabPage5.Text = GS("tabPage5");
      this.button13.Text = GS("NEXT");
      this.button15.Text = GS("NEXT");
      this.button18.Text = GS("NEXT");
      this.button17.Text = GS("NEXT");

      this.button14.Text = GS("PREV");
      this.button16.Text = GS("PREV");
      this.button19.Text = GS("PREV");
      this.button20.Text = GS("PREV");
      this.button21.Text = GS("PREV");




      // tab page 1

      this.label3.Text = GS("ep_MasterImageDestination");
      this.label1.Text = GS("ep_Masterimageisnotselected");
      this.groupBox1.Text = GS("ep_Masterimagepreview");
      this.button1.Text = GS("dlg_Browse");


      // tab page 2

      this.groupBox2.Text = GS("ep_Sourcefolderswithcellimages");
      this.checkBox2.Text = GS("ep_Pause");
      this.checkBox1.Text = GS("ep_Showpreviewslower");


      this.button12.Text = GS("ep_Refreshlist");
      this.button2.Text = GS("ep_Remove");
      this.button3.Text = GS("ep_Add");


      this.label9.Text = GS("ep_SelectFullSizeInCells");
      this.label10.Text = GS("ep_CellImages");



      // tab page 3

      this.label22.Text = GS("dlg_Zoom") + ":";
      this.button_applyOverlay.Text = GS("ep_Apply");
      this.groupBox_OverlayType.Text = GS("str_groupBox_OverlayType");
      this.radioButton_none.Text = GS("str_radioButton_none");
      this.radioButton_classic.Text = GS("str_radioButton_classic");
      this.radioButton_advanced.Text = GS("str_radioButton_advanced");

      // tab page 4

      this.button8.Text = GS("ep_Crteatephotomosaic");
      this.lZoomInfo.Text = GS("ep_imagepreview");

      this.chackBoxShowBoxes.Text = GS("ep_Grid");
      this.label5.Text = GS("ep_Cellimages");


      this.label26.Text = GS("ep_SelectFullSizeInPixels");
      this.label17.Text = GS("ep_NotifyUnregistered");
      this.bSave.Text = GS("ep_Saveas");

      this.label21.Text = Instance.GS("dlg_exp_smallfile");
      this.label20.Text = Instance.GS("dlg_exp_largefile");

      // tab page 5
      this.label12.Text = GS("ep_note1");
      this.label14.Text = GS("ep_note2");
      this.label15.Text = GS("ep_note3");
      this.label16.Text = GS("ep_note4");
      this.label11.Text = GS("ep_note5");

      this.linkLabel6.Text = GS("how_to_choose_master_image");



      // strImageName gets this text first. On a first run with welcome.jpg present, it is replaced
      // further down by that file's full path.
      strImageName = GS("str_SelectthemasterImage");

      this.linkLabel2.Text = GS("galleryLink");

      this.linkLabel2.AutoSize = false;
      this.linkLabel2.Visible = false;



      this.toolStripMenuItem2.Text = GS("str_DownloadPhotoBases");
      this.toolStripMenuItem8.Text = GS("Dlg_Update2");

      // Runs after the registration block and overwrites any bSave.Enabled set there. Without
      // id_enable the button ends enabled; with id_enable it follows
      // boolIsEnableSaveButton_id_entered, which was set to false earlier when id_enable was true.
      if (this.id_enable)
      {
        this.bSave.Enabled = boolIsEnableSaveButton_id_entered;
      }
      else
      {
          this.bSave.Enabled = true;
      }

      this.checkBox2.Checked = false;
      this.checkBox2.Image = Resource._41;



      // ToUpper makes the test ignore case, so "jp" and "Jp" also hide toolStripMenuItem8 and
      // linkLabel6.
      if (ML.strShortName.ToUpper() == "JP")
      {
        this.toolStripMenuItem8.Visible = false;
        this.linkLabel6.Visible = false;
      }
      else
      {
        this.toolStripMenuItem8.Visible = true;
        this.linkLabel6.Visible = true;
      }


      // radius takes the slider's Value after its Maximum has been set from s3, and
      // UpdateLabelWithSize runs after both.
      colorSlider_sizeofphotomosaic.Maximum = s3;

      radius = this.colorSlider_sizeofphotomosaic.Value;

      UpdateLabelWithSize();

      // The tab index is stored in the field before UpdateSelectedTabPage is called.
      this.intSelectedTabPage = 1;
      UpdateSelectedTabPage();

      if (this.id_enable)
      {
        this.label_cid.Visible = true;
        this.textBox_cid.Visible = true;
      }
      else
      {
        this.textBox_cid.Visible = false;
        this.label_cid.Visible = false;
      }



      // dm_local is created before the optional CleanAllImagesFromDB call that uses it, and before
      // FillListOfFolders and RunQueueFactory are called.
      dm_local = new DataModel_Local1();

      if (clearAllDbBeforeStart)
      {
        Instance.dm_local.CleanAllImagesFromDB();
      }

      FillListOfFolders();





      RunQueueFactory();

      if (isTheProgramRunTheFirstTime == true)
      {
        // The relative name welcome.jpg is resolved against the process's current directory, which
        // need not be the executable's folder. Path.GetFullPath turns it into an absolute path,
        // stored in both strImageName and global_strLastOpenedSourceImage.
        if (File.Exists("welcome.jpg"))
        {
          strImageName = Path.GetFullPath("welcome.jpg");
          global_strLastOpenedSourceImage = strImageName;
        }
      }


      // Runs after the first-run step, so it sees the welcome image path when one was found.
      GetProrortionsForMasterImage();

      ChackPrevNext();


      button2.Refresh();


      // cellImages_2x2Box may be null at this point; the count label is then left unchanged.
      if (cellImages_2x2Box != null)
      {
        labelNumberOfSourceImages.Text = GS("str_Numberofsourceimages") + " = " + String.Format("{0}", cellImages_2x2Box.Count);
      }


      suorceWasLoadflag = 1;


      panel2.Refresh();


      button1.Enabled = true;
      button1.Refresh();
      groupBox1.Enabled = true;
      groupBox1.Refresh();

      UpdateBSelectdZoomFont();

      // The TEMP folder is emptied by deleting it with all its contents and creating it again.
      // Nothing happens when it does not exist, and any exception is swallowed, so a failure after
      // the delete leaves no folder behind.
      try
      {
        if (Directory.Exists(GetCurrentApplicationDataFolder_TEMP()))
        {
          Directory.Delete(GetCurrentApplicationDataFolder_TEMP(), true);
          Directory.CreateDirectory(GetCurrentApplicationDataFolder_TEMP());
        }
      }
      catch
      {
      }


      // The SAVE folder gets the same delete-and-recreate treatment, with the same silent handling
      // of failures.
      try
      {
        if (Directory.Exists(GetCurrentApplicationDataFolder_SAVE()))
        {
          Directory.Delete(GetCurrentApplicationDataFolder_SAVE(), true);
          Directory.CreateDirectory(GetCurrentApplicationDataFolder_SAVE());
        }
      }
      catch
      {
      }

      getmetriks();
    }


  }
}
