/*
 * Holds the controls and the shared state of the main window of a program that builds a photo
 * mosaic from a set of source image cells, plus part of the building logic. button8_Click releases
 * cached block bitmaps of the selected cells, resets selection and result state, and starts
 * methodCreationOfMosaic on a low-priority background thread, guarded by a running flag. Worker
 * methods and the form exchange data through public fields such as progress counters, stop flags
 * and running flags, and through the static Instance. GetCurrentCellImageWithColorization blends
 * an overlay into a cell according to the colorization settings on Instance. GetMaxRadius derives
 * a duplicate-radius cap from the number of selected originals, and GetCheckedMaxRadius clamps the
 * configured radius to that cap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Collections;
using System.Xml.Serialization;

namespace oblaria
{
    public partial class MainForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ToolStripMenuItem menuItemClose;
        private System.Windows.Forms.ToolStripMenuItem addFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem menuItemExit;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem languageЯзыкToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_options;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem viewTheTutorialVideoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem evlalinHomePagewwwevlalincomToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem MenuItemAbout;
        /// <summary>
        /// Result tabs are taken out of this control when a new creation starts: button8_Click
        /// removes tabPage4 and tabPage5 if they are present.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_NumberOfImages;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label_SelectedFolder;
        private System.Windows.Forms.Button button_browseToFolder;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.CheckBox checkBox_isPutToSubfolder;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.GroupBox groupBox1;
        private MyDrawingBoard drawingBoard1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Timer timer2;
        public System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label_FileName;
		private System.Windows.Forms.Timer timer3_progressbar;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        public System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button bmaxZoom;
        private System.Windows.Forms.Label lZoomInfo;
        private System.Windows.Forms.Button SrcViewZoomIn;
        private System.Windows.Forms.Button SrcViewZoomOut;
        private System.Windows.Forms.CheckBox chackBoxShowBoxes;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button OutputViewZoomMax;
        private System.Windows.Forms.Button OutputViewZoomIn;
        private System.Windows.Forms.Button OutputViewZoomOut;
        private System.Windows.Forms.Button OutputViewZoomMin;
        /// <summary>
        /// Clicking this button runs button8_Click. That handler disables this button,
        /// numericUpDown1 and button9 before starting the creation thread, so the user cannot start
        /// a second run from the UI while one is being launched.
        /// </summary>
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.Label labelSizeOfSourceBMP;
        private System.Windows.Forms.Label labelNumberOfSourceImages;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel13;
		/// <summary>
		/// Public so that code outside this form can reach the bar directly; progress values from
		/// the worker threads go through the integer counter fields below.
		/// </summary>
		public System.Windows.Forms.ProgressBar progressBar_CreationOfMosaic;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Label label_numberOfOriginals;
        private System.Windows.Forms.Button button12;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel14;
        private System.Windows.Forms.Button button13;
        private System.Windows.Forms.Button button14;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel15;
        private System.Windows.Forms.Button button15;
        private System.Windows.Forms.Button button16;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel16;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel18;
        private System.Windows.Forms.Button button18;
        private System.Windows.Forms.Button button19;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel17;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label_creationOfMosaicStatus;
        private System.Windows.Forms.Label label_createCashesStatus;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel21;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel23;
        private System.Windows.Forms.Button button11;
        private System.Windows.Forms.Button button21;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel24;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel29;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label26;
		/// <summary>
		/// Each time creation starts, button8_Click sets this slider's Maximum to the value of s3.
		/// </summary>
		public MB.Controls.ColorSlider colorSlider_sizeofphotomosaic;
        private System.Windows.Forms.Label labelSizeInPixels;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.SplitContainer splitContainer_right_controls;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel22;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel25;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel26;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.Timer timer3;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.LinkLabel linkLabel3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.Button button9;
        private MyDrawingBoard drawingBoard2;
        private System.Windows.Forms.Timer timer___2;
        private System.Windows.Forms.GroupBox groupBox3;
        public System.Windows.Forms.ProgressBar progressBar_SavingProcess;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel27;
        private System.Windows.Forms.Timer timer4_step4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel36;
        private System.Windows.Forms.GroupBox groupBox_OverlayType;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel12;
        private System.Windows.Forms.RadioButton radioButton_none;
        private System.Windows.Forms.RadioButton radioButton_classic;
        private System.Windows.Forms.RadioButton radioButton_advanced;
        private MB.Controls.ColorSlider colorSlider1;
        private System.Windows.Forms.Button button_applyOverlay;
        private System.Windows.Forms.Label label_overlayPercent;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel20;
        private System.Windows.Forms.Button button17;
        private System.Windows.Forms.Button button20;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel19;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel5;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel6;
        private System.Windows.Forms.CheckBox checkBox_boolAddWatermarkCheckboxView;
        public System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.LinkLabel linkLabel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel28;
        private System.Windows.Forms.TextBox textBox_cid;
        private System.Windows.Forms.Label label_cid;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel30;

		#region Variables
        public bool specialversion=false;
        public bool id_enable = false;

        public bool boolAddWatermarkCheckboxView = false;

        public bool isForRegNow = false;
        public bool bool_isUpdateUatoChecked = false;
        public bool global_isAutoUpdate = false;
        public int levelonly = 1;
        public bool isWriteLog;
        public bool IsItParserMode;
        public bool boolHighQualityPreview;

        /// <summary>
        /// Created fresh in button8_Click for every run as a background thread at lowest priority,
        /// so it does not keep the process alive once the window closes.
        /// </summary>
        private System.Threading.Thread thread_mainCreation;
        public int intMaxZizeOfBestImages = 4000000;
        public bool boolStartCreationOfMosaic = false;
        /// <summary>
        /// Guard flag for thread_mainCreation. button8_Click sets it to true before it starts the
        /// thread and starts no thread while it is already true.
        /// </summary>
        public bool booltartCreationOfMosaicFactoryRunning = false;
        public int intGetMaxRadius;
        public int int_modeisOnlyLights = 2;
        private IniFileWorker iniFileWorker_InitParams;
        private IniFileWorker iniFileWorker_Options;
        public bool isTheProgramRunTheFirstTime;
        public System.Threading.Thread loading_thread;
        private bool isItAllOk;
        public DataModel_Local1 dm_local;
        public ENUM_PROGRAM_MODES currentProgramMode;
        public bool boolIsMustShowLoadingPicture = true;
        public bool boolIsThreadRuning = false;
        public bool boolIsPreparePreviewThreadRuning = false;       
        private int intIndexOfFileOfCurrentDirectory = 0;
        private bool isInsOn = false;
        private double temp_currentZoomFactor = 1.0;
        /// <summary>
        /// Non-generic ArrayList: items are stored as object and must be cast by whoever reads
        /// them.
        /// </summary>
        public System.Collections.ArrayList AllFilesOfCurrentDirArray;
        private  int iNumberOfFiles;
        /// <summary>
        /// File extensions as an untyped ArrayList; readers cast each entry.
        /// </summary>
        public System.Collections.ArrayList Extensions;
        private bool Recursive = true;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Строковые массивы
        /// </summary>
        public System.Collections.ArrayList ZoomValueStrings;
        /// <summary>
        /// Zoom values kept alongside ZoomValueStrings as untyped lists. Code that pairs them by
        /// index relies on both lists having the same order.
        /// </summary>
        public System.Collections.ArrayList ZoomValuesArray ;
        /// <summary>
        /// Starts in Fit mode until something changes it.
        /// </summary>
        private ENUM_ZOOM_MODES CurrentZoomType = ENUM_ZOOM_MODES.Fit;
        public bool boolIsCtrlToZoom;
        public System.Collections.ArrayList ShutterSpeedStrings;
        #endregion Variables

        // api function для останова перерисовки
        const int WM_SETREDRAW = 11;

        public int intBackColor_R;
        public int intBackColor_G;
        public int intBackColor_B;
        /// <summary>
        /// Settings flags read by the cell-building code. They are public so that worker threads
        /// can read them through Instance.
        /// </summary>
        public bool isRotatedImagesAreDuplacate;
        public bool isBlackAreasInclude;  
        public bool isCutBlacks;
        public bool isCutWhites;
        private int intnumberofRuns;
		private bool clearAllDbBeforeStart;
        /// <summary>
        /// Progress markers for the steps of the workflow. button8_Click resets is3MosaicCreated to
        /// false before each new creation.
        /// </summary>
        public bool is1MasterImageLoaded;
        public bool is2IsBaseMoreThen150Photos;
        public bool is3MosaicCreated;

        public System.Collections.ArrayList cellImages_2x2Box;

        #region FieldsForShowingPreparedPhotomosaic

        // массив, содержащий выходные изображения
        private OutputImage[] OutputImages;

        // матрица, содержащая информацию о клетке - содержит ли она в себе изображение или свобода. Размер матрицы = N*M 
        private int[,] str;

        #endregion FieldsForShowingPreparedPhotomosaic

        // флаг = 0 - тренероговка запущена первый раз, флаг = 4 - показ изображения восстановлен возвратом, флаг = 1 - в фрейме показывается выходное изображение фотомозаики, необходимо при отрисовки выделения счетчика
        private int flag;
        private int suorceWasLoadflag;
        // номер, помощник индекса эл-та массива матрицы str = 1...(N*M) т.е. для правильной отрисовки показа неиспользованных изображений
        private int indexOfSourceZoomedImage;
        // номер выбранного изображения
        private int iSelectedImage;
        // координата выбранного изображения по x
        private int selectedImageX;
        // координата выбранного изображения по y
        private int selectedImageY;
        // номер выбранного изображения относительно массива источников для показа выбранного для замены изображения
        private int numberOfSelectedImage1;
        // колличество исходных картинок для построения предворительной фотомозаики
        private int numberOfFiles;
        public bool boolIsProgramRegistered;
        private static System.Threading.Mutex mainmutex; 

        public string strImageName;

	    // фрейм для отрисовки выделения "мышью" ячейки для показа
        private ThumbnailFrameLargeSahdow largeframe;
		
        private bool lowThreadIsBisy;
        // проведены ли какие-либо изменения в параметрах - необходимо для перерисовки
        private bool parametersChanged_MustRedraw; 
        public bool parametersChanged_MustRedraw2;

        private bool boolIsGoodRenderImageShowed;
        private bool boolIsGoodRenderImageShowed2;

        public int intVIOId;
        private Image imgWorkedImage_forMainView;        

        private int intCounterOfTicksAfterChanges = 0;
        private int intCounterOfTicksAfterChanges2 = 0;

        public MultiLanguage ML;
        /// <summary>
        /// Static handle to the form. GetCurrentCellImageWithColorization, GetCheckedMaxRadius and
        /// the worker methods read settings through Instance rather than through this. If more than
        /// one MainForm existed, they would follow whichever form was assigned here.
        /// </summary>
        public static MainForm Instance;


        public bool _Dragging = false;
        public int _DragSource;
        public System.Drawing.Color colorBackColor;


        /// <summary>
        /// Input to GetMaxRadius: the square root of this count sets the duplicate-radius cap.
        /// </summary>
        private int intnumberOfSelectedOriginals;

        // очередь файлов на обработку для добавления на SourceBlocks
        public System.Collections.Stack stackForNewAddedFiles;
        public int int_forstatus_N_stackForNewAddedFiles;
        public int intCountOfStackForForNewAddedFiles;
        public bool boolIsSlideShowMode = false;
        private bool boolNewAddedFilesFactoryRunning_1 = false;
        private bool boolNewAddedFilesFactoryRunning_2 = false;
        private bool boolNewAddedFilesFactoryRunning_3 = false;
        private bool boolNewAddedFilesFactoryRunning_4 = false;
        private bool boolNewAddedFilesFactoryRunning_5 = false;
        private bool boolNewAddedFilesFactoryRunning_6 = false;
        private bool boolNewAddedFilesFactoryRunning_7 = false;
        private bool boolNewAddedFilesFactoryRunning_8 = false;
        /// <summary>
        /// Eight thread slots with matching boolNewAddedFilesFactoryRunning_1..8 flags above. The
        /// flags are plain bools with no lock, so each slot's flag and thread are paired by number
        /// only.
        /// </summary>
        private System.Threading.Thread thread_1;
        private System.Threading.Thread thread_2;
        private System.Threading.Thread thread_3;
        private System.Threading.Thread thread_4;
        private System.Threading.Thread thread_5;
        private System.Threading.Thread thread_6;
        private System.Threading.Thread thread_7;
        private System.Threading.Thread thread_8;

        /// <summary>
        /// Processor count kept next to the eight thread slots.
        /// </summary>
        private int intProcessorCount;
        public bool bool_Is4ThreadsFinishFlag = false;
        
        /// <summary>
        /// Progress counters written by worker threads without locks.
        /// method_CreationOfMosaicCashedImages_2_old sets progressbarCreation_max3 and
        /// progressbarCreation_current3.
        /// </summary>
        public int progressbarCreation_max;
        public int progressbarCreation_current;

        public int progressbarCreation_max3;
        public int progressbarCreation_current3 ;

        /// <summary>
        /// Counters for the saving progress, kept separate from the creation counters so the two
        /// bars can move independently.
        /// </summary>
        public int progressbarSaving_current;
        public int progressbarSaving_max;



        private bool bool_firstStart = true;
        private bool bool_firstStart2 = false;
        private bool bool_firstStart3 = true;
        private bool bool_firstStart_sp = true;
        /// <summary>
        /// Untyped queue; items are objects and need a cast when taken out.
        /// </summary>
        public System.Collections.Queue queue; 
        public int intGlobalSummOfCash =0;
        public int lastBlockId ;
        public int counter0_false;
        public int counter0_true;
        public int counter2_show;
        public int counter2_notshow;
        public double[] arrayofMaxRaznost;
        public double[] coefficients2;

        public MasterImagePixel[] goodImages;
        public System.Drawing.Image imgForPreview_Navigator;
        public System.Drawing.Rectangle srcRect_Of_BaseBlock_OfOriginal;
        
        public bool boolStartCreationOfMosaic3 = false;
        /// <summary>
        /// Running flag for the cached-image pass. method_CreationOfMosaicCashedImages_2_old clears
        /// it as its last state change apart from flag_run_Update.
        /// </summary>
        public bool booltartCreationOfMosaicFactoryRunning3 = false;
        private System.Threading.Thread thread_createCash;
        
        // признак конца работы потока
        public bool bool_stoptheThread1 = false;
        // количество ячеек в фотомозаике (для записи в файл с параметрами)
        public int intCellImagesCnumber;
        // Размер МастерИмейдж
        public int intResizedMasterImageProportions_w;
        public int intResizedMasterImageProportions_h;

        
        // в трекбаров был включен водяной знак
        public bool boolWatermarkCheckboxChecked;


        public int rr1;
        public int rr2;
        public int rr3;

        /// <summary>
        /// Set back to true when method_CreationOfMosaicCashedImages_2_old finishes.
        /// </summary>
        public bool flag_run_Update = true;

        private System.Threading.Thread thread_SavePhotomosaic;
        public bool boolStartSavingOfMosaicFactoryRunning = false;

        public bool flagTP = false;
        /// <summary>
        /// Second stop flag checked by the cached-image loop. Unlike bool_stoptheThread1, that
        /// method does not reset it.
        /// </summary>
        public bool _shouldStop = false;

        public int lastSelectedTab = 0;
        
        public int tickforopenfile = 0;

        public bool bool_firstImage_was_loaded = false;


        private System.Threading.Thread checkupdates;
        private int waitingcounter;
        private bool isShowWaiting = false;

        public ENUM_EXPORTMODES exportmode_global = ENUM_EXPORTMODES.fullresolution;

        
        public int size_ax;

        public int size_by;

        public bool isPrioritet_size_ax = false;

        public int int_counterForProgressBar1 = 0;

        private bool boolFRunning_1 = false;
        private bool boolFRunning_2 = false;
        private bool boolFRunning_3 = false;
        private bool boolFRunning_4 = false;
        private bool boolFRunning_5 = false;
        private bool boolFRunning_6 = false;
        private bool boolFRunning_7 = false;
        private bool boolFRunning_8 = false;


        // очередь файлов на обработку для добавления на SourceBlocks
        public System.Collections.Stack stackForNewAddedFiles2;

        #region Потоки 777
        private System.Threading.Thread thr_1;
        private System.Threading.Thread thr_2;
        private System.Threading.Thread thr_3;
        private System.Threading.Thread thr_4;
        private System.Threading.Thread thr_5;
        private System.Threading.Thread thr_6;
        private System.Threading.Thread thr_7;
        private System.Threading.Thread thr_8;
        public int int_forstatus_N_stackForNewAddedFiles2;
        public bool bool_Is777ThreadsFinishFlag;
        public bool bool_isBegin1 = false;

        public System.Collections.ArrayList ar1;
        public System.Collections.ArrayList ar2;
        public System.Collections.ArrayList ar3;
        public System.Collections.ArrayList ar4;
        public System.Collections.ArrayList ar5;
        public System.Collections.ArrayList ar6;
        public System.Collections.ArrayList ar7;
        public System.Collections.ArrayList ar8;

        /// <summary>
        /// Selects the blend in GetCurrentCellImageWithColorization: 1 and 2 are handled there, and
        /// any other value leaves the background unchanged.
        /// </summary>
        public int intTypeOfColorization;
        /// <summary>
        /// Passed as int_TransparentLevel to the transparency filter for both type 1 and type 2.
        /// </summary>
        public int intLevelOfColorization;

        public bool boolIsOverlayParametersChanged = false;
        #endregion Потоки 777

        #region Обработка закрытия. Для обработки закрытия
        private System.Threading.Thread thread_Draw;
        public bool bool_istthread_Drawworking = false;
        #endregion Обработка закрытия. Для обработки закрытия

        public int counter_of_clearmemory = 0;

        public bool b_tablet_mode;
        public long collage_id;

        /// <summary>
        /// Native exports of CxImageFrame.dll, bound on first call; if the DLL or an entry point
        /// cannot be found, that call throws DllNotFoundException or EntryPointNotFoundException.
        /// CharSet.Auto marshals strings as Unicode on NT-based Windows.
        /// </summary>
        [DllImport("CxImageFrame.dll", EntryPoint = "IsRegisteredFunction", CharSet = CharSet.Auto)]
        public extern static int IsRegisteredFunction(string m_Key, string m_Hash);

        [DllImport("CxImageFrame.dll", EntryPoint = "IsValidKeyFunction", CharSet = CharSet.Auto)]
        public extern static int IsValidKeyFunction(string Key, string Hash);

        [DllImport("CxImageFrame.dll", EntryPoint = "GetRegistrationInformationFunction", CharSet = CharSet.Auto)]
        public extern static int GetRegistrationInformationFunction(ref String m_Key, ref String m_Name);

        [DllImport("CxImageFrame.dll", EntryPoint = "GetTrialDaysFunction", CharSet = CharSet.Auto)]
        public extern static int GetTrialDaysFunction(ref int Total, ref int Left);

        [DllImport("CxImageFrame.dll", EntryPoint = "GetRegistrationCode", CharSet = CharSet.Auto)]
        public extern static int GetRegistrationCode();

        [DllImport("CxImageFrame.dll", EntryPoint = "GetUnsharpMaskImageFromEnother", CharSet = CharSet.Unicode)]
        public extern static IntPtr GetUnsharpMaskImageFromEnother(IntPtr hBmpSource, float radius, float amount, int threshold);


        [DllImport("CxImageFrame.dll", EntryPoint = "GetSaturateImageFromEnother", CharSet = CharSet.Unicode)]
        public extern static IntPtr GetSaturateImageFromEnother(IntPtr hBmpSource, int saturate, int type);


        [DllImport("CxImageFrame.dll", EntryPoint = "GetCroppedHbitmapFromEnotherImage", CharSet = CharSet.Unicode)]
        public extern static IntPtr GetCroppedHbitmapFromEnotherImage(IntPtr hdc, IntPtr inbmp, int left, int top, int right, int bottom);


        [DllImport("CxImageFrame.dll", EntryPoint = "GetHbitmapOfFile2", CharSet = CharSet.Unicode)]
        public extern static IntPtr GetHbitmapOfFile2(IntPtr hdc, String filename, ENUM_CXIMAGE_FORMATS format);


        [DllImport("CxImageFrame.dll", EntryPoint = "GetResizedHbitmapOfImage")]
        public extern static IntPtr GetResizedHbitmapOfImage(IntPtr hdc, IntPtr inbmp, int newWidth, int newHeight, int typeOfResample);


        [DllImport("CxImageFrame.dll", EntryPoint = "GetAdaptationHbitmapOfImage", CharSet = CharSet.Unicode)]
        public extern static IntPtr GetAdaptationHbitmapOfImage(IntPtr hdc, IntPtr hBitmap, int koeff, int rotation, string Name1, int rr1, int rr2, int rr3, string license_key, string special_hash);


        [DllImport("CxImageFrame.dll", EntryPoint = "GetAdaptationHbitmapOfImage2", CharSet = CharSet.Unicode)]
        public extern static IntPtr GetAdaptationHbitmapOfImage2(IntPtr hdc, IntPtr hBitmap, int koeff, int rotation, string Name1, int rr1, int rr2, int rr3, string license_key, string special_hash);

        [DllImport("msvcr70.dll", EntryPoint = "_fpreset", CallingConvention = CallingConvention.Cdecl)]
        public extern static int _fpreset();

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public extern static int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics", ExactSpelling = true, CharSet = CharSet.Auto)]
        public extern static int GetSystemMetrics(DeviceMode deviceMode);

                
	    #region delegates that update controls
		// репорт с прогрессбаром
        public delegate void SetUlRichTextBoxDelegate1(RichTextBox pb, int pv);
        private SetUlRichTextBoxDelegate1 ulSetRichTextBoxDelegate1;

        public delegate void SetToolStripEnableDelegate(ToolStrip pb);
        private SetToolStripEnableDelegate ulSetToolStrEnableDelegate;

        public delegate void SetUlFormDelegate(Form tw);
        private SetUlFormDelegate ulSetFormDelegate;

        public delegate void SetUlLabelDelegate(System.Windows.Forms.Label lb);
        private SetUlLabelDelegate ulSetLabelDelegate;
        
       
        public delegate void SetUlFormWindowDelegate(System.Windows.Forms.Form pb);
        private SetUlFormWindowDelegate ulSetFormWindowDelegate;

        public delegate void SetUlPictureBoxDelegate(PictureBox pb);
        private SetUlPictureBoxDelegate ulSetPictureBoxDelegate;


        public delegate void SetUlRichTextBoxDelegate(RichTextBox pb);
        private SetUlRichTextBoxDelegate ulSetRichTextBoxDelegate;

        public delegate void SetUlToolStripStatusLabelDelegate(ToolStripStatusLabel pb);
        private SetUlToolStripStatusLabelDelegate ulSetToolStripStatusLabelDelegate;
        public delegate void SetUlToolStripStatusLabelDelegate2(ToolStripStatusLabel pb);
        private SetUlToolStripStatusLabelDelegate2 ulSetToolStripStatusLabelDelegate2;
        public delegate void SetUlToolStripStatusLabelImageDelegate(ToolStripStatusLabel pb);
        private SetUlToolStripStatusLabelImageDelegate ulSetToolStripStatusLabelImageDelegate;

        public delegate void SetUlToolStripStatusLabelWithBarDelegate(ToolStripStatusLabel pb);
        private SetUlToolStripStatusLabelWithBarDelegate ulSetToolStripStatusLabelWithBarDelegate;
        public delegate void SetUlLabelWithBarDelegate(System.Windows.Forms.Label lb);
        private SetUlLabelWithBarDelegate ulSetLabelWithBarDelegate;

        public delegate void SetUlSSDelegate(StatusStrip ss);
        private SetUlSSDelegate ulSetSSDelegate;
        #endregion delegates that update controls

                        
		// Операции на форме - 1
		#region MainForm_Load
					


		private static System.UnhandledExceptionEventHandler q;

		#endregion MainForm_Load

        #region Button8() - Запуск пакетирования Создать коллаж!! btn8_CreateBestMosaic_Click

        /// <summary>
        /// Prepares state for a new mosaic run and starts the creation thread. The order matters:
        /// settings are saved and the temp folder cleared first, then cached cell bitmaps are
        /// released, then the UI is locked and old results are removed, and the worker is started
        /// last.
        /// </summary>
        private void button8_Click(object sender, System.EventArgs e)
		{
            SaveIniParams();
            ClearTEMPFolder();

            // Called with the fixed argument "3" before any cell state is touched.
            SentandGetURLData("3");
            
            #region Услови переразметки запуск промежуточных функций о начале запуска построения фотомозаики

            // SourceBlocks is read by index and each item is cast to SCell1. An item of another
            // type throws InvalidCastException here, and the handler stops before any button is
            // disabled or any thread is started.
            for (int i = 0; i < SourceBlocks.Count; i++)
            {
                SCell1 scell = (SCell1)SourceBlocks[i];

                // Only cells that are both included and shown are reset. For example, a cell with
                // includeToList true but isShow1 false keeps its bitmap and its
                // IsHasCratedTheImage value.
                if ((scell.includeToList == true) && (scell.isShow1 == true))
                {
                    if (scell.bmpCurrentBlockSRC1 != null)
                    {
                        // Releases the GDI+ memory held by the cell's current block bitmap before
                        // the new run builds cells again.
                        scell.bmpCurrentBlockSRC1.Dispose();
                    }
                    // Cleared even when bmpCurrentBlockSRC1 was null, so every qualifying cell
                    // ends up with IsHasCratedTheImage false.
                    scell.IsHasCratedTheImage = false;
                }
      
            }

            CollectAllResources();
           
            #endregion Услови переразметки запуск промежуточных функций о начале запуска построения фотомозаики

            colorSlider_sizeofphotomosaic.Maximum = s3;
            
            button8.Enabled = false;
            numericUpDown1.Enabled = false;
            button9.Enabled = false;
       
            flag = 0;
            // Clears the selected-replacement index so that no selection from the previous mosaic
            // carries over.
            numberOfSelectedImage1 = 0;
            
            
            // Contains is checked first, so a second click with the tabs already removed does
            // nothing here.
            if (tabControl1.TabPages.Contains(tabPage4)) { tabControl1.TabPages.Remove(tabPage4); }
            if (tabControl1.TabPages.Contains(tabPage5)) { tabControl1.TabPages.Remove(tabPage5); }
            
            is3MosaicCreated = false;



            GetProrortionsForMasterImage();

            
            
            ShowNumberOfSelectedOriginals();

            #region Запусе треда программы этой фигни. метода methodCreationOfMosaic()

            // When the flag is already true, the preparation above still runs and the controls
            // stay disabled, but no second thread is started.
            if (booltartCreationOfMosaicFactoryRunning == false)
            {
                booltartCreationOfMosaicFactoryRunning = true;

                ChackPrevNext();

                button8.Enabled = false;
                numericUpDown1.Enabled = false;
                button9.Enabled = false;

                thread_mainCreation = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(methodCreationOfMosaic));
                thread_mainCreation.IsBackground = true; // делаем самоуничтожающемся при закрытии окна
                thread_mainCreation.Priority = System.Threading.ThreadPriority.Lowest;
                // The boxed 0 becomes the obj argument of methodCreationOfMosaic.
                thread_mainCreation.Start(0);
            } 
            #endregion Запусе треда программы этой фигни. метода methodCreationOfMosaic()
        }

        #endregion Button8() - Запуск пакетирования Создать коллаж!! btn8_CreateBestMosaic_Click

        #region method copy of methodCreationOfMosaicCashedImages(object obj)

        /// <summary>
        /// Walks SourceBlocks only to advance the creation progress counter, then, under
        /// cashlocker, replaces MainImage2 with a 1×1 bitmap and clears the run flags. The work is
        /// done on whichever thread calls it.
        /// </summary>
        public void method_CreationOfMosaicCashedImages_2_old(object obj)
        {
            // The maximum is the block count, but the loop below stores i, which ends at Count−1.
            // With 5 blocks the counter goes 0..4, so this loop alone never shows a full bar.
            progressbarCreation_max3 = SourceBlocks.Count;


             Instance.WriteLogFile1("method_CreationOfMosaicCashedImages"+ SourceBlocks.Count.ToString());


            #region Фоновый поток

            // Both stop flags are checked before every step, so setting either one ends the loop
            // at the next iteration; the cleanup below still runs.
            for (int i = 0; ((i < SourceBlocks.Count) && (_shouldStop == false)&& (bool_stoptheThread1 == false) ); i++)
			{
                progressbarCreation_current3 = i;
            }
            #endregion Фоновый поток

            Instance.WriteLogFile1("zoom_end0");

            #region Удаление ненужных ресурсов

                // Holding cashlocker keeps the dispose-and-replace of MainImage2 from interleaving
                // with other code that takes the same lock.
                System.Threading.Monitor.Enter(cashlocker);
                #region Очистка памяти


                if (MainImage2 != null)
                {
                    // The lock is taken on the bitmap object that MainImage2 refers to on entry.
                    // Once the field is reassigned inside, code that locks MainImage2 afterwards
                    // locks the new 1×1 bitmap, not the old one.
                    lock (MainImage2) 
                    {
                        MainImage2.Dispose();
                        
                        Instance.CollectAllResources();

                        // A 1×1 bitmap rather than null keeps MainImage2 non-null for code that
                        // reads it after this cleanup.
                        MainImage2 = new Bitmap(1, 1);
                    }

                }
                #endregion Очистка памяти
                Instance.WriteLogFile1("zoom_end1");
                System.Threading.Monitor.Exit(cashlocker);
                
            #endregion Удаление ненужных ресурсов

            Instance.WriteLogFile1("zoom_end1");

            // Resetting the stop request here lets the next run start without being stopped at
            // once.
            bool_stoptheThread1 = false;
            booltartCreationOfMosaicFactoryRunning3 = false;

            flag_run_Update = true;

        }

        #endregion copy of methodCreationOfMosaicCashedImages(object obj)

        #region Поток генерации изоклеток. Построение ячеек с наложением



        /// <summary>
        /// Blends an overlay onto a cell background. Type and level are read from the static
        /// Instance, not from the form this is called on. Type 1 applies transparency to the
        /// overlay alone. Type 2 soft-lights background and overlay, then applies transparency. Any
        /// other type returns bmp_BackgroundBitmap itself.
        /// </summary>
        public Bitmap GetCurrentCellImageWithColorization(Bitmap bmp_BackgroundBitmap, Bitmap overlayOrig)
        {
            #region Наложения и способы наложения

                #region Перекладка непрозрачного изображения за размытым
            // The type 1 result is built from overlayOrig only; the background does not enter the
            // returned image.
            if (Instance.intTypeOfColorization == 1)
            {
                
                    // A new filter object is created on each call, so concurrent calls from
                    // several threads do not share filter state here.
                    EasyDigitalPhotoEditor.EffectFactories.TransparentFilterFactory_last2 tr1 = new EasyDigitalPhotoEditor.EffectFactories.TransparentFilterFactory_last2();

                    tr1.int_TransparentLevel = Instance.intLevelOfColorization;


                    return (Bitmap)tr1.CreateImageAfterTransparentFilter1(overlayOrig);
                
            }
                #endregion Перекладка непрозрачного изображения за размытым
            
            	#region Softlight комбинация Softlight и Transparent
            // Only reached when the type is not 1, because the type 1 branch returns.
            if (Instance.intTypeOfColorization == 2)
            {
                

                EasyDigitalPhotoEditor.EffectFactories.TransparentFilterFactory_last2 tr2 = new EasyDigitalPhotoEditor.EffectFactories.TransparentFilterFactory_last2();

                tr2.int_TransparentLevel = Instance.intLevelOfColorization;

                oblaria.EffectFactories.SoftLightFactory sl1 = new oblaria.EffectFactories.SoftLightFactory();



                // The intermediate soft-light bitmap is disposed as soon as the transparency
                // filter returns, so the returned image must not depend on that intermediate
                // staying alive.
                using (Bitmap softLight = (Bitmap)sl1.CreateImageAfterSoftLightFilter1(bmp_BackgroundBitmap, overlayOrig)) return (Bitmap)tr2.CreateImageAfterTransparentFilter1(softLight);
                
            }
            #endregion Softlight комбинация Softlight и Transparent
            #endregion Наложения и способы наложения


            // Returns the caller's own background instance. A caller that disposes both its input
            // and the result would dispose the same bitmap twice in this case.
            return bmp_BackgroundBitmap;
                                                            
        }

        #endregion Поток генерации изоклеток

        #region Метод построения коллажа methodCreationOfMosaic34()

        public void methodCreationOfMosaic34_old(object obj)
        {
        }

        #endregion Метод построения коллажа methodCreationOfMosaic34()

        #region GetCheckedMaxRadius(); 
        /// <summary>
        /// Clamps the configured duplicate radius to the cap from GetMaxRadius, reading both from
        /// Instance. For example, radius 10 with a cap of 7 gives 7, and radius 4 gives 4.
        /// GetMaxRadius may be called twice, and both calls give the same value unless the count
        /// changes in between.
        /// </summary>
        public int GetCheckedMaxRadius()
        {
            if (Instance.intRadiusOfDuplicates > Instance.GetMaxRadius())
            {
                return Instance.GetMaxRadius();
            }
            else
            {
                return Instance.intRadiusOfDuplicates;
            }
        }
        #endregion GetCheckedMaxRadius(); 



        #region GetMaxRadius()

        /// <summary>
        /// Derives the cap as (int)((√n + 2) / 2) + 1 from n = intnumberOfSelectedOriginals, then
        /// clamps it to 1..300. For n = 100: √100 = 10, 12 / 2 = 6, plus 1 gives 7. For n = 0 or 1
        /// the result is 2.
        /// </summary>
        public int GetMaxRadius()
        {
            int countofbases = 0;
            if (bool_CIvariants_Originals == true)
            {
                countofbases++;
            }

            if (bool_CIvariants_R90 == true)
            {
                countofbases++;
            }

            if (bool_CIvariants_L90 == true)
            {
                countofbases++;
            }

            if (bool_CIvariants_R180 == true)
            {
                countofbases++;
            }

            if (bool_CIvariants_Mirror == true)
            {
                countofbases = countofbases * 2;
            }

            // The value 30 is kept only if the expression in the try block throws; otherwise it is
            // overwritten.
            int intmaxr = 30;

            try
            {
                // The int cast truncates toward zero. For n = 50: √50 ≈ 7.07, 9.07 / 2 ≈ 4.54
                // truncates to 4, plus 1 gives 5.
                intmaxr = (int)((Math.Sqrt((double)intnumberOfSelectedOriginals) + 2.0) / 2.0) + 1;
            }
            catch { }

            if (intmaxr <= 1) intmaxr = 1;

            // The upper clamp takes effect once √n reaches 596, that is from about 355,216
            // selected originals upward.
            if (intmaxr >= 300) intmaxr = 300;

            return intmaxr;
        }	
        #endregion GetMaxRadius()
	}
}
