/*
 * Loads the master picture and imports folders of cell photos into the local database through a
 * queue. A chosen folder is stored as a folder node and its files go into the database queue.
 * RunQueueFactory copies the queued rows not already in work onto stackForNewAddedFiles, and
 * timer2_Tick, on the UI thread, pops elements and hands each one to one of up to eight background
 * worker slots. Each worker hashes its file, caches it and inserts it with its clones unless the
 * MD5 is already known, then deletes the queue row. The workers share the stack,
 * QueueElementsInWork, their running flags and bool_Is4ThreadsFinishFlag, which the last one to
 * finish sets so the timer can refresh the folder list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Web;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using classa;

namespace oblaria
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        #region methodes for parser application

        /// <summary>
        /// Does nothing for a missing file. Any failure while hashing, loading or resizing leaves
        /// the label and caption as they were and is passed on to the caller, which reports it and
        /// puts back the name of the picture still loaded.
        /// </summary>
        public void OpeningSourceFile(string filename)
        {
            //this "if" operator must be here to prevent me from some disasters if I
            //enter noexistent filename from keyboard or by mouse.
            if (File.Exists(filename) == true)
            {
                // strImageName already holds the new name when any later step in the try fails.
                strImageName = filename; //Here I hold string name of the image                
                try
                {
                    //create new instance of Image from strImageName:
                    FileInfo btF1 = new FileInfo(filename);
                    // Integer division truncates, so a 1,536,500-byte file gives 1500 and a file
                    // under 1024 bytes gives 0.
                    Instance.master_image_size = (btF1.Length / 1024).ToString();//in KB.
                    // Both master_image fields are written before the picture is decoded, so a
                    // file that hashes but cannot be loaded still changes them.
                    Instance.master_image_md5 = GetMD5FromFileName(filename);
                    // Image.FromFile keeps the file open until the image is disposed, which
                    // happens a few lines below once the pixels are copied.
                    MainImage = Image.FromFile(strImageName);

                    // i will complicate this image at once after opening the file:
                    Bitmap newbmpMain = new Bitmap(MainImage.Width, MainImage.Height);
                    // Drawing onto a bitmap of the same size that is first filled with the
                    // background colour turns transparent pixels into that colour, so the later
                    // steps work on an opaque picture.
                    Graphics gSourceMain = Graphics.FromImage(newbmpMain);
                    using (SolidBrush backBrush = new SolidBrush(Color.FromArgb(intBackColor_R, intBackColor_G, intBackColor_B))) gSourceMain.FillRectangle(backBrush, 0, 0, newbmpMain.Width, newbmpMain.Height);
                    gSourceMain.DrawImage(MainImage, 0, 0, MainImage.Width, MainImage.Height);
                    // Disposing the decoded image releases the file that Image.FromFile holds,
                    // while newbmpMain keeps its own copy of the pixels.
                    MainImage.Dispose();
                    gSourceMain.Dispose();
                    MainImage = newbmpMain; 

                    //resizing to 1024x1024
                    if (Math.Max(MainImage.Width, MainImage.Height) > 1024)
                    {
                        // Only a picture whose longer side exceeds 1024 pixels is passed on here.
                        // For example, 3000x2000 goes through and 1024x768 does not.
                        MainImage = Instance.GetResizedImage_EasyMethod((Bitmap)MainImage, 1024, 1024, ENUM_SPEED_MODES.BESTQUALITYANDSLOW);
                    }
                    // The label shows the full path, aligned to the left.
                    label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    label1.Text = strImageName;
                    SetCaptionOfMainWindow(strImageName);
                }
                catch
                {
                    // A bare throw keeps the original stack trace for the caller's message.
                    throw;
                }
            }
        }

        /// <summary>
        /// Empties the temporary folder by deleting it with all its contents and creating it again.
        /// When the folder does not exist, nothing is created, and any error is swallowed.
        /// </summary>
        public void ClearTEMPFolder()
        {
            try
            {
                if (Directory.Exists(GetCurrentApplicationDataFolder_TEMP()) == true)
                {
                    Directory.Delete(GetCurrentApplicationDataFolder_TEMP(), true);
                    Directory.CreateDirectory(GetCurrentApplicationDataFolder_TEMP());
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Rebuilds cellImages_2x2Box from every CARCI row in the local database. Only rows whose
        /// cached "_b" file exists and is larger than 10 bytes are kept.
        /// progressbarCreation_current stops at Count - 1, one below progressbarCreation_max.
        /// </summary>
        private void LoadIndexFile()
        {
            ArrayList myArrayList = Instance.dm_local.SelectAllCARCIToArrayList();   
            cellImages_2x2Box = new ArrayList();
            progressbarCreation_max = myArrayList.Count;
            for (int i1 = 0; i1 < myArrayList.Count; i1++)
            {
                progressbarCreation_current = i1;
                CARCIElement btCARCIElement = ((CARCIElement)myArrayList[i1]);

                // ParseLabData(0) runs on each element before any of its L, A and B values are
                // read below.
                btCARCIElement.ParseLabData(0);

                // The name depends only on the MD5 and the fixed arguments, so every row with the
                // same MD5 is checked against the same cached file.
                String btStrNameOfCashedFile = GetFullNameOfCashedFile_old(btCARCIElement.MD5, "_b", "qqq", "qqq");
                if (File.Exists(btStrNameOfCashedFile) == true)
                {
                    FileInfo fi1 = new FileInfo(btStrNameOfCashedFile);
                    // A cached file of 10 bytes or less counts as unusable, and its row is
                    // skipped.
                    if (fi1.Length > 10)
                    {
                        // Every cell gets the same column and row, taken from Instance.s2 and
                        // Instance.s3.
                        // IdCARCI is passed both as the second and as the thirty-second argument.
                        cellImages_2x2Box.Add(new CellImage(
                            btStrNameOfCashedFile,
                            btCARCIElement.IdCARCI,
                            Instance.s2,
                            Instance.s3,
                            btCARCIElement.L1,
                            btCARCIElement.L2,
                            btCARCIElement.L3,
                            btCARCIElement.L4,
                            btCARCIElement.L5,
                            btCARCIElement.L6,
                            btCARCIElement.L7,
                            btCARCIElement.L8,
                            btCARCIElement.L9,
                            btCARCIElement.A1,
                            btCARCIElement.A2,
                            btCARCIElement.A3,
                            btCARCIElement.A4,
                            btCARCIElement.A5,
                            btCARCIElement.A6,
                            btCARCIElement.A7,
                            btCARCIElement.A8,
                            btCARCIElement.A9,
                            btCARCIElement.B1,
                            btCARCIElement.B2,
                            btCARCIElement.B3,
                            btCARCIElement.B4,
                            btCARCIElement.B5,
                            btCARCIElement.B6,
                            btCARCIElement.B7,
                            btCARCIElement.B8,
                            btCARCIElement.B9,
                            btCARCIElement.IdCARCI,
                            btCARCIElement.IdFolders,
                            btCARCIElement.MD5,
                            btCARCIElement.OrientationCurrent,
                            btCARCIElement.OrientationOrig,
                            btCARCIElement.Mirror,
                            btCARCIElement.L90,
                            btCARCIElement.R90,
                            btCARCIElement.R180));
                        }                        
                    }
                }                                              
        }

        /// <summary>
        /// The clicked item's Tag holds the value written to the ini file. OK saves it and closes
        /// the main form, Abort saves it and keeps the form open, and any other result, such as
        /// Cancel, saves nothing.
        /// </summary>
        private void menuItemSelectLanguage_Click(object sender, EventArgs e)
        {
            // The sender must be a ToolStripDropDownItem with a non-null Tag, or this line throws.
            String str = (sender as ToolStripDropDownItem).Tag.ToString();
            ChangeLanguageCloseNotify widnow1 = new ChangeLanguageCloseNotify();

            DialogResult btDialogResult = widnow1.ShowDialog();

            if (btDialogResult == DialogResult.OK)
            {
                iniFileWorker_InitParams.IniWriteValue("Language", "Name", str);
                Close();
            }
            else if (DialogResult.Abort == btDialogResult)
            { 
                iniFileWorker_InitParams.IniWriteValue("Language", "Name", str);                
            }
        }
        #endregion

        #region methodes for Work with original image("PARENT"=MASTER) Filepath
        private void button1_Click(object sender, System.EventArgs e)
        {
            LoadMasterImage();
        }

        /// <summary>
        /// A new dialog is created on every call, so the filter and settings are applied again each
        /// time. The remembered folder is used only if it still exists. A picture that cannot be
        /// read is reported below, and the names of the picture still loaded are put back.
        /// </summary>
        public void LoadMasterImage()
        {
            openFileDialog1 = new OpenFileDialog();
            if (Directory.Exists(global_strLastOpenedFolderWithSourceImages) == true)
            {
                try
                {
                    openFileDialog1.InitialDirectory = global_strLastOpenedFolderWithSourceImages;
                }
                catch { }
            }
            
            // Filter entries come in description|pattern pairs. The first pair offers all five
            // extensions together, then there is one pair per format, with GS supplying the text
            // for "str_Imagefiles" and "str_File".
            openFileDialog1.Filter = GS("str_Imagefiles") + " (*.BMP, *.JPG, *.GIF, *.TIF, *.PNG)| *.bmp;*.jpg;*.gif; *.tif; *.png;|" +
                "Bitmap " + GS("str_File") + "(*.bmp)|*.bmp" +
                "|GIF " + GS("str_File") + "(*.gif)|*.gif" +
                "|JPEG " + GS("str_File") + "(*.jpg)|*.jpg" +
                "|TIF " + GS("str_File") + "(*.tif)|*.tif" +
                "|PNG " + GS("str_File") + "(*.png)|*.png";
            openFileDialog1.ShowHelp = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Only these two names are saved for the catch. The remembered folder set below
                // keeps its new value after a failure.
                string previousImageName = strImageName, previousSourceImage = global_strLastOpenedSourceImage;
                try
                {
                    strImageName = openFileDialog1.FileName;               
                    //now save in global_strLastOpenedSourceImage and global_strLastOpenedFolderWithSourceImages
                    global_strLastOpenedSourceImage = openFileDialog1.FileName;                    
                    global_strLastOpenedFolderWithSourceImages = System.IO.Path.GetDirectoryName(openFileDialog1.FileName);
                    
                    // OpeningSourceFile runs first so that initImage and initImage2 work on the
                    // new picture, and a throw from it skips both.
                    OpeningSourceFile(strImageName);                                        
                    initImage();
                    initImage2();
                }
                catch(Exception exp)
                {
                    strImageName = previousImageName;
                    global_strLastOpenedSourceImage = previousSourceImage;
                    MessageBox.Show("Error: Could not read file from disk. Original error: " + exp.Message);
                }
            }                        
        }

        /// <summary>
        /// Loads without a dialog and sets bool_firstImage_was_loaded, which the dialog version
        /// does not. OpeningSourceFile ignores a missing file, but initImage and initImage2 still
        /// run with the previously loaded image. A file that cannot be read is reported as in the
        /// dialog version.
        /// </summary>
        public void LoadMasterImage(String filename)
        {
            string previousImageName = strImageName, previousSourceImage = global_strLastOpenedSourceImage;
            try
            {
                strImageName = filename;
                global_strLastOpenedSourceImage = filename;
                // GetDirectoryName of "C:\Pics\a.jpg" gives "C:\Pics", which the dialog version
                // opens in later if it still exists.
                global_strLastOpenedFolderWithSourceImages = System.IO.Path.GetDirectoryName(filename);
                // The flag is set before loading and the catch does not clear it, so it stays true
                // after a failed load.
                this.bool_firstImage_was_loaded = true;
                OpeningSourceFile(strImageName);
                initImage();
                initImage2();
            }
            catch (Exception exp)
            {
                strImageName = previousImageName;
                global_strLastOpenedSourceImage = previousSourceImage;
                MessageBox.Show("Error: Could not read file from disk. Original error: " + exp.Message);
            }        
        }
        #endregion        
        
        #region methodes for Folders Copying button3

        private void button3_Click(object sender, System.EventArgs e)
        {            
            AddFolderWithCellImagesToIndex();
        }

        /// <summary>
        /// Lets the user pick a folder, records it as a folder node in the local database, queues
        /// its supported files and reloads the folder list. The last opened folder is preselected
        /// when it still exists, and Cancel in the dialog ends the method with nothing changed.
        /// </summary>
        public void AddFolderWithCellImagesToIndex()
        {
            String btfolderselectedpath = "";
            if (Directory.Exists(global_LastOpenedImagesFolder) == true)
            {
                try
                {
                    folderBrowserDialog1.SelectedPath = global_LastOpenedImagesFolder;
                }
                catch
                { }
            }                  

            DialogResult btResultDialog = folderBrowserDialog1.ShowDialog();
            if (btResultDialog == System.Windows.Forms.DialogResult.OK)
            {
                btfolderselectedpath = folderBrowserDialog1.SelectedPath;
                // Only an existing folder updates both remembered-folder fields and is imported
                // below.
                if (Directory.Exists(btfolderselectedpath) == true)
                {
                    try
                    {
                        this.global_strLastSelectedFolder = btfolderselectedpath;
                        this.global_LastOpenedImagesFolder = btfolderselectedpath;                        
                    }
                    catch (Exception exp) 
                    {
                        MessageBox.Show("Error: Could not read file from disk. Original error2: " + exp.Message);
                    }
                }
                //now I have select folder and file
                if (Directory.Exists(btfolderselectedpath) == true)
                {
                    //at first add new folder with entry folder in DB:                                                                
                    FolderNode btFolder = new FolderNode(btfolderselectedpath, new DirectoryInfo(btfolderselectedpath).Name, FolderNodeTypes.FOLDERNODE);
                    Int32 btidFolders = 0;
                    btidFolders = WM_SETREDRAW;
                    btFolder.IdUpperFolders = btidFolders;
                    // backColor is built from the same three intBackColor components that
                    // OpeningSourceFile fills behind the master picture.
                    this.backColor = System.Drawing.Color.FromArgb(intBackColor_R, intBackColor_G, intBackColor_B);
                    // btFolder is passed by ref, so the database call can change it before
                    // AddFolderWithImagesToDatabase reads its IdFolders.
                    DbQueryResult btDbQueryResult = Instance.dm_local.AddNewGroupFolderNode(ref btFolder, btidFolders);

                    this.AddFolderWithImagesToDatabase(btFolder, btfolderselectedpath);
                    // The list is reloaded from the database so the new folder node appears with
                    // the others.
                    this.FillListOfFolders();
                }
                else
                {
                    // Reached when the path returned by the dialog does not exist.
                    UserMessages.Message("The file is exist", "Wrong input parameter 2");                    
                }
            }          
        }
        #endregion

        #region methodes for filling LIST OF FOLDERS        
        /// <summary>
        /// Replaces the list items with the root folder nodes from the database, each ticked
        /// according to its stored chacked value. It then calls ShowNumberOfSelectedOriginals and
        /// ChackPrevNext. Nothing changes when Instance, dm_local or the returned list is null.
        /// </summary>
        public void FillListOfFolders()
        {
            if (Instance != null)// Make sure Instance is good
            {
                if (Instance.dm_local != null)// Make sure dm is good too
                {
                    // Folders is a field, so other code sees the list that was just loaded.
                    Folders = Instance.dm_local.ReadRootFolderNodes();    
	                if (Folders != null)
                    {
                        // Clearing first keeps repeated calls from listing a folder twice.
                        this.checkedListBox1.Items.Clear();                        
                        for (int i = 0; i < Folders.Count; i++)
                        {
                            FolderNode btfolder = ((FolderNode)Folders[i]);
                            this.checkedListBox1.Items.Add(btfolder, btfolder.chacked);
                        }
                        // Mono paints each added item before it records the tick, so the list is
                        // painted again once all ticks are in.
                        this.checkedListBox1.Invalidate();
                        ShowNumberOfSelectedOriginals();
                        this.ChackPrevNext();
                    }
                }
            }
        }

        /// <summary>
        /// Wired to the list's Click event. Ticks are handled in checkedListBox1_ItemCheck_1.
        /// </summary>
        private void checkedListBox1_Click(object sender, EventArgs e)
        {                        
        }
        
        #endregion

        #region methodes for Queue of the new files
        /// <summary>
        /// Loads every row of the database queue into the stack, replacing what it held, including
        /// rows from earlier folders that are still queued, but not the rows that a worker is
        /// still processing. No threads are started here; timer2_Tick pops the elements and
        /// starts the workers.
        /// </summary>
        public void RunQueueFactory()
        {
            // Reads every queued row. Rows whose IdQueue is in QueueElementsInWork are removed
            // next, so a file already handed to a worker is not started twice.
            QueueElementsArrayList = Instance.dm_local.GetQueueElementsArrayList();
            // Walking from the end keeps RemoveAt from shifting rows still to be checked. For
            // example, removing index 3 of 5 leaves indices 0 to 2 in place for the next steps.
            for (int i = QueueElementsArrayList.Count - 1; i >= 0; i--)
            {
                if (QueueElementsInWork.ContainsKey(((QueueElement)QueueElementsArrayList[i]).IdQueue))
                {
                    QueueElementsArrayList.RemoveAt(i);
                }
            }
            // The stack receives the same element objects, so clearing the list below leaves the
            // stack filled.
            PutArrayListWithNewFilesToStackFactory(QueueElementsArrayList);
            if (QueueElementsArrayList.Count > 0)
            {
                // Set to 1 whenever at least one file is pending. Each worker overwrites it with
                // the stack's remaining count when it finishes.
                int_forstatus_N_stackForNewAddedFiles = 1;
                this.ChackPrevNext();
            }
            QueueElementsArrayList.Clear();
        }

        //ADD FOLDER WITH IMAGES TO DATABASE - First call!
        public void AddFolderWithImagesToDatabase(FolderNode fn, string folderName)
        {
            ArrayList btFilesArrayList = new ArrayList();
            // Collects the files with any of allSuportedExtensions, including those in subfolders
            // when IsAddSubfolders is true.
            btFilesArrayList = GetAllFilesFromFolder(folderName, allSuportedExtensions, IsAddSubfolders);
            if(btFilesArrayList.Count>0)
            {
            number_of_images = btFilesArrayList.Count.ToString();
            // number_of_images holds the file count only while SentandGetURLData("11") runs and is
            // emptied right after. An empty folder skips the call.
            SentandGetURLData("11");
            number_of_images = "";
            }
            // Queue rows are tied to fn.IdFolders, so fn must already carry the id stored in the
            // database. An empty file list is passed on as well.
            Instance.dm_local.InsertIdFoldersAndFilesToQueue(btFilesArrayList, fn.IdFolders);
            // RunQueueFactory only fills the stack, and timer2_Tick starts the work on a later
            // tick.
            this.RunQueueFactory();            
            btFilesArrayList.Clear();
        }

        #endregion

        #region method for show number of selected photos

        /// <summary>
        /// Sums NumberOfImages over the ticked folders. For example, ticked folders of 120 and 40
        /// photos and an unticked one of 500 give 160. The sum goes to the label and the status
        /// bar, and is2IsBaseMoreThen150Photos and label18's visibility follow it before updateinfo
        /// runs.
        /// </summary>
        public void ShowNumberOfSelectedOriginals()
        {
            intnumberOfSelectedOriginals = 0;
            for (int i2=0;i2<checkedListBox1.Items.Count;i2++)
            {
                FolderNode btfolder = ((FolderNode)checkedListBox1.Items[i2]);    
                if (btfolder.chacked == true)
                {
                    intnumberOfSelectedOriginals += btfolder.NumberOfImages;
                }
            }
            label_numberOfOriginals.Text = this.GS("str_Numberofselectedcellimageoriginals") + ": " + intnumberOfSelectedOriginals.ToString(); 
            toolStripStatusLabel3.Text = this.GS("str_Numberofselectedcellimageoriginals") + ": " + intnumberOfSelectedOriginals.ToString(); 
            this.is2IsBaseMoreThen150Photos = false;
            // Because the test is >=, a sum equal to max150 already sets the flag and hides
            // label18.
            if (intnumberOfSelectedOriginals >= max150) 
            {
                this.is2IsBaseMoreThen150Photos = true;
                label18.Visible = false;
            }
            else 
            {
                label18.Visible = true;
            }
            linkLabel3.Text = this.GS("str_Note_AboutDownloadingArchiveswithPhotos");
            this.updateinfo();
        }

        /// <summary>
        /// Builds a parenthesised id list from the ticked folders. With folders 3 and 5 ticked it
        /// returns "(-7, 3, 5, -8)", and with none ticked it returns "(-7, -8)", so the list is
        /// never empty.
        /// </summary>
        public String GetIdsOfSelectedFolders()
        {
            String btIdsOfSelectedFolders = "(-7";//Don't delete this! becaus this too fake id!(Remove_photos_queue=="-7")
            for (int i2 = 0; i2 < checkedListBox1.Items.Count; i2++)
            {
                FolderNode btfolder = ((FolderNode)checkedListBox1.Items[i2]);
                if (btfolder.chacked == true)
                {
                    btIdsOfSelectedFolders = btIdsOfSelectedFolders + ", " + btfolder.IdFolders.ToString();
                }
            }
            btIdsOfSelectedFolders += ", -8)";//Don't delete this! becaus this too fake id!(Database_clear_put="-8")
            return btIdsOfSelectedFolders;
        }

        /// <summary>
        /// ItemCheck fires before the list changes the tick, so the new state comes from
        /// e.NewValue. Updating btfolder.chacked first lets ShowNumberOfSelectedOriginals, which
        /// reads chacked rather than the list, count the new state. Indeterminate counts as
        /// unticked, and the change is stored in the database at once.
        /// </summary>
        private void checkedListBox1_ItemCheck_1(object sender, ItemCheckEventArgs e)
        {
            FolderNode btfolder = ((FolderNode)checkedListBox1.Items[e.Index]);
            btfolder.chacked = false;
            if (e.NewValue == CheckState.Checked) 
            {
                btfolder.chacked = true;
            }
            Instance.dm_local.UpdateFolderNodes_Chacked(btfolder);
            this.ShowNumberOfSelectedOriginals();
            this.ChackPrevNext();
        }

        /// <summary>
        /// Empties the stack before pushing, so earlier contents are dropped. Elements are pushed
        /// from index 0 up, so rows A, B, C are handed out as C, B, A.
        /// intCountOfStackForForNewAddedFiles records the total at the start.
        /// </summary>
        public void PutArrayListWithNewFilesToStackFactory(ArrayList arraylistwithnewFiles)
        {
            this.stackForNewAddedFiles.Clear();
            for (int i2 = 0; i2 < arraylistwithnewFiles.Count; i2++)
            {
                this.stackForNewAddedFiles.Push(((QueueElement)arraylistwithnewFiles[i2]));
            }
            this.intCountOfStackForForNewAddedFiles = this.stackForNewAddedFiles.Count;
        }

        /// <summary>
        /// Takes the top element for a worker and records it as in work until the worker ends.
        /// </summary>
        public QueueElement PopQueueElementForWorker()
        {
            // Stack.Pop throws on an empty stack, so every caller checks Count > 0 first. The
            // indexer stores the element under IdQueue and replaces any entry with the same key
            // instead of throwing.
            QueueElement element = (QueueElement)this.stackForNewAddedFiles.Pop();
            QueueElementsInWork[element.IdQueue] = element;
            return element;
        }
        #endregion


        // MAKE A PICTURES ADDING FROM STACK OF THE FILES IN DATABASE.
        #region Timer changing and adding methode

        private void timer2_Tick(object sender, EventArgs e)
        {
            //LOADING OR CLEARING PROGRESS_BAR FOR ADDING NEW PICTURES
            if (checkBox2.Visible == true)
            {
                // checkBox2 is visible only while files are waiting. Ticking it stops new workers
                // from starting, but workers already running carry on.
                if (this.stackForNewAddedFiles.Count == 0)
                {
                    checkBox2.Visible = false;
                }
            }
            else
            {
                if (this.stackForNewAddedFiles.Count > 0)
                {
                    checkBox2.Visible = true;
                }
            }
            //ADD NEW PICTURES FROM STACK TO THE DATABASE
            if (this.checkBox2.Checked == false)
            {
                // Slot 1 starts when a file is waiting, no slide show is running and its previous
                // worker has finished. In parser mode it is the only slot used.
                if (this.stackForNewAddedFiles.Count > 0
                    && (Instance.boolIsSlideShowMode == false)
                    && (this.boolNewAddedFilesFactoryRunning_1 == false)
                    )
                {
                    int_forstatus_N_stackForNewAddedFiles = 1;
                    this.boolNewAddedFilesFactoryRunning_1 = true;
                    // Each worker thread handles exactly one element and then clears its running
                    // flag, so a slot takes its next file on a later tick. The designer sets the
                    // timer to tick every 100 ms.
                    this.thread_1 = new Thread(new ParameterizedThreadStart(methodNewAddedFilesFactory_1));
                    // Background threads do not keep the process alive after the main form closes.
                    this.thread_1.IsBackground = true;
                    this.thread_1.Priority = ThreadPriority.Normal;
                    // The element is popped here, on the UI thread, and passed as the thread's
                    // argument.
                    this.thread_1.Start(PopQueueElementForWorker());
                }
                // Extra slots depend on intProcessorCount: 2 or 3 processors give slots 1 and 2, 4
                // or 5 give slots 1 to 4, and 6 or more give all eight. For example, 4 processors
                // allow up to four files to be processed at once.
                if (IsItParserMode == false)
                {
                    if (intProcessorCount >= 2)
                    {
                        // Each slot checks Count again because the slots above may have just
                        // emptied the stack.
                        if (this.stackForNewAddedFiles.Count > 0
                            && (Instance.boolIsSlideShowMode == false)
                            && (this.boolNewAddedFilesFactoryRunning_2 == false))
                        {
                            int_forstatus_N_stackForNewAddedFiles = 1;
                            this.boolNewAddedFilesFactoryRunning_2 = true;
                            this.thread_2 = new Thread(new ParameterizedThreadStart(methodNewAddedFilesFactory_2));
                            this.thread_2.IsBackground = true;
                            this.thread_2.Priority = ThreadPriority.Normal;
                            this.thread_2.Start(PopQueueElementForWorker());
                        }
                    }
                    if (intProcessorCount >= 4)
                    {
                        if (this.stackForNewAddedFiles.Count > 0
                            && (Instance.boolIsSlideShowMode == false)
                            && (this.boolNewAddedFilesFactoryRunning_3 == false)
                            )
                        {
                            int_forstatus_N_stackForNewAddedFiles = 1;
                            this.boolNewAddedFilesFactoryRunning_3 = true;
                            this.thread_3 = new Thread(new ParameterizedThreadStart(methodNewAddedFilesFactory_3));
                            this.thread_3.IsBackground = true;
                            this.thread_3.Priority = ThreadPriority.Normal;
                            this.thread_3.Start(PopQueueElementForWorker());
                        }
                        // Slot 4 uses the same processor threshold as slot 3.
                        if (this.stackForNewAddedFiles.Count > 0
                            && (Instance.boolIsSlideShowMode == false)
                            && (this.boolNewAddedFilesFactoryRunning_4 == false)
                            )
                        {
                            int_forstatus_N_stackForNewAddedFiles = 1;
                            this.boolNewAddedFilesFactoryRunning_4 = true;
                            this.thread_4 = new Thread(new ParameterizedThreadStart(methodNewAddedFilesFactory_4));
                            this.thread_4.IsBackground = true;
                            this.thread_4.Priority = ThreadPriority.Normal;
                            this.thread_4.Start(PopQueueElementForWorker());
                        }
                    }
                    // Slots 5 to 8 start only with six or more processors.
                    if (intProcessorCount >= 6)
                    {
                        if (this.stackForNewAddedFiles.Count > 0
                            && (Instance.boolIsSlideShowMode == false)
                            && (this.boolNewAddedFilesFactoryRunning_5 == false)
                            )
                        {
                            int_forstatus_N_stackForNewAddedFiles = 1;
                            this.boolNewAddedFilesFactoryRunning_5 = true;
                            this.thread_5 = new Thread(new ParameterizedThreadStart(methodNewAddedFilesFactory_5));
                            this.thread_5.IsBackground = true;
                            this.thread_5.Priority = ThreadPriority.Normal;
                            this.thread_5.Start(PopQueueElementForWorker());
                        }
                        if (this.stackForNewAddedFiles.Count > 0
                            && (Instance.boolIsSlideShowMode == false)
                            && (this.boolNewAddedFilesFactoryRunning_6 == false)
                            )
                        {
                            int_forstatus_N_stackForNewAddedFiles = 1;
                            this.boolNewAddedFilesFactoryRunning_6 = true;
                            this.thread_6 = new Thread(new ParameterizedThreadStart(methodNewAddedFilesFactory_6));
                            this.thread_6.IsBackground = true;
                            this.thread_6.Priority = ThreadPriority.Normal;
                            this.thread_6.Start(PopQueueElementForWorker());
                        }
                        if (this.stackForNewAddedFiles.Count > 0
                            && (Instance.boolIsSlideShowMode == false)
                            && (this.boolNewAddedFilesFactoryRunning_7 == false)
                            )
                        {
                            int_forstatus_N_stackForNewAddedFiles = 1;
                            this.boolNewAddedFilesFactoryRunning_7 = true;
                            this.thread_7 = new Thread(new ParameterizedThreadStart(methodNewAddedFilesFactory_7));
                            this.thread_7.IsBackground = true;
                            this.thread_7.Priority = ThreadPriority.Normal;
                            this.thread_7.Start(PopQueueElementForWorker());
                        }
                        // With all eight slots busy, up to eight elements are in
                        // QueueElementsInWork at the same time.
                        if (this.stackForNewAddedFiles.Count > 0
                            && (Instance.boolIsSlideShowMode == false)
                            && (this.boolNewAddedFilesFactoryRunning_8 == false)
                            )
                        {
                            int_forstatus_N_stackForNewAddedFiles = 1;
                            this.boolNewAddedFilesFactoryRunning_8 = true;
                            this.thread_8 = new Thread(new ParameterizedThreadStart(methodNewAddedFilesFactory_8));
                            this.thread_8.IsBackground = true;
                            this.thread_8.Priority = ThreadPriority.Normal;
                            this.thread_8.Start(PopQueueElementForWorker());
                        }
                    }
                }
            }

            //STOP AND CLEAR [+REPAINT]
            //if there is nothing in the stack of new files to add and all threads finished yet working!
            
            if (bool_Is4ThreadsFinishFlag == true)
            {
                // The last worker to finish sets this flag on its own thread, and it is cleared
                // here. The folder list and buttons are then refreshed on the UI thread, which
                // owns the controls.
                bool_Is4ThreadsFinishFlag = false;

                //make all updates in UI-controls
                this.ChackPrevNext();
                this.FillListOfFolders();
                this.ChackPrevNext();
            }
        }

        /// <summary>
        /// Returns true only when the Originals table has a row with this MD5 and its cached "_b"
        /// file exists with at least 10 bytes. A row without a usable cache file gives false, so
        /// that file is imported again.
        /// </summary>
        public bool isThisMD5InOriginalsExistInDB(String strMD5)
        {
            bool btReturnValue = false;
            Int32 btcounter = Instance.dm_local.ReadCountOfRows("Originals", "MD5", DbType.String, strMD5);
            if (btcounter > 0)
            {
                btReturnValue = true;
            }
            //and now check if this cached image exists

            if (File.Exists(this.GetFullNameOfCashedFile_old(strMD5, "_b", "qqq", "qqq")))
            {
                FileInfo fi1 = new FileInfo(this.GetFullNameOfCashedFile_old(strMD5, "_b", "qqq", "qqq"));
                if (fi1.Length < 10)
                {
                    btReturnValue = false;
                }
            }
            else
            {
                btReturnValue = false;
            }            
            return btReturnValue;
        }
        
        /// <summary>
        /// Worker for slot 1, which imports one queued file and then releases its slot. A missing
        /// file is only deleted from the queue. Otherwise the file is hashed: an MD5 that is
        /// already present with a usable cache is skipped, and a new one is cached and then, unless
        /// AddFilesToCashedDirectory returns false or parser mode is on, inserted into Originals
        /// with its clones.
        /// </summary>
        public void methodNewAddedFilesFactory_1(Object objNewFileToAdd)
        {
            QueueElement btNewFileToAdd = (QueueElement)objNewFileToAdd;
            // All slots share this field, so it holds the name from whichever worker wrote last.
            strForWaiterCurrentFileNameToAdd = btNewFileToAdd.FullName; 

            if (File.Exists(btNewFileToAdd.FullName) == true)
            {
                String btimageMD5 = Instance.GetMD5FromFileName(btNewFileToAdd.FullName);
                // With an empty hash the queue row is not deleted. Because the element is dropped
                // from QueueElementsInWork below, the next RunQueueFactory loads it again.
                if (btimageMD5 != "")
                {
                    //1.we need to be shure that there is no MD5 original in DB
                    //2.we need to be shure that there is no 3 cashed thumbnail files ( direct and clone and clone mirror)
                    //AND in other case DELETE IT ANYWAY FROM QUEUE of new files FACTORY !
                    if (isThisMD5InOriginalsExistInDB(btimageMD5) == false)
                    {
                        //Now I can add to Originals table (cashing image into the HDD at once)
                        bool btImageIsAbstract = !AddFilesToCashedDirectory(btNewFileToAdd, btimageMD5);
                        // In parser mode, slot 1 still writes the cached files but adds no
                        // database rows. The other slots do not check this flag, and timer2_Tick
                        // starts only slot 1 in that mode.
                        if (IsItParserMode == false)
                        {
                            // The row and its clones are added only when AddFilesToCashedDirectory
                            // returned true.
                            if (btImageIsAbstract == false)
                            {
                                Instance.dm_local.InsertNewFileToOriginals(
                                        btNewFileToAdd,
                                        btimageMD5,
                                        btImageIsAbstract);
                                //and now create some clones:
                                AddClonesToDbCARCI(btNewFileToAdd, btimageMD5);
                            }
                        }
                    }
                    // The row is deleted whether the file was new or already known, so duplicates
                    // also leave the queue.
                    Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
                }
            }
            else
            {
                Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
            }
            // The in-work entry is removed before the running flag is cleared, so once timer2_Tick
            // sees the slot free, the element is no longer held back from RunQueueFactory.
            QueueElementsInWork.Remove(btNewFileToAdd.IdQueue);
            this.boolNewAddedFilesFactoryRunning_1 = false;
            this.int_forstatus_N_stackForNewAddedFiles = stackForNewAddedFiles.Count;
            // Only a worker that finds the stack empty and all eight running flags clear sets the
            // flag that timer2_Tick waits for.
            if (stackForNewAddedFiles.Count == 0
                        && this.boolNewAddedFilesFactoryRunning_1 == false
                        && this.boolNewAddedFilesFactoryRunning_2 == false
                        && this.boolNewAddedFilesFactoryRunning_3 == false
                        && this.boolNewAddedFilesFactoryRunning_5 == false
                        && this.boolNewAddedFilesFactoryRunning_6 == false
                        && this.boolNewAddedFilesFactoryRunning_7 == false
                        && this.boolNewAddedFilesFactoryRunning_8 == false
                        && this.boolNewAddedFilesFactoryRunning_4 == false)
            {
                bool_Is4ThreadsFinishFlag = true;
            }
        }
        /// <summary>
        /// Worker for slot 2. It takes the same steps as slot 1 but has no parser-mode check, and
        /// it clears boolNewAddedFilesFactoryRunning_2 at the end.
        /// </summary>
        public void methodNewAddedFilesFactory_2(Object objNewFileToAdd)
        {
            QueueElement btNewFileToAdd = (QueueElement)objNewFileToAdd;
            strForWaiterCurrentFileNameToAdd = btNewFileToAdd.FullName; 

            if (File.Exists(btNewFileToAdd.FullName) == true)
            {
                String btimageMD5 = Instance.GetMD5FromFileName(btNewFileToAdd.FullName);
                if (btimageMD5 != "")
                {
                    //1.we need to be shure that there is no MD5 original in DB
                    //2.we need to be shure that there is no 3 cashed thumbnail files ( direct and clone and clone mirror)
                    //AND in other case DELETE IT ANYWAY FROM QUEUE of new files FACTORY !
                    if (isThisMD5InOriginalsExistInDB(btimageMD5) == false)
                    {
                        //Now I can add to Originals table (cashing image into the HDD at once)
                        bool btImageIsAbstract = !AddFilesToCashedDirectory(btNewFileToAdd, btimageMD5);
                        // A file for which AddFilesToCashedDirectory returned false gets no
                        // Originals row and no clones, but its queue row is still deleted below.
                        if (btImageIsAbstract == false)
                        {
                            Instance.dm_local.InsertNewFileToOriginals(
                                btNewFileToAdd,
                                btimageMD5,
                                btImageIsAbstract);

                            //and now create some clones:
                            AddClonesToDbCARCI(btNewFileToAdd, btimageMD5);
                        }
                    }
                    Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
                }
            }
            else
            {
                Instance.dm_local.DeleteFromQueue(btNewFileToAdd);                
            }
            QueueElementsInWork.Remove(btNewFileToAdd.IdQueue);
            this.boolNewAddedFilesFactoryRunning_2 = false;
            this.int_forstatus_N_stackForNewAddedFiles = stackForNewAddedFiles.Count;
            // The same end-of-import test as in every slot, covering all eight flags whatever the
            // processor count.
            if (stackForNewAddedFiles.Count == 0
                        && this.boolNewAddedFilesFactoryRunning_1 == false
                        && this.boolNewAddedFilesFactoryRunning_2 == false
                        && this.boolNewAddedFilesFactoryRunning_3 == false
                        && this.boolNewAddedFilesFactoryRunning_5 == false
                        && this.boolNewAddedFilesFactoryRunning_6 == false
                        && this.boolNewAddedFilesFactoryRunning_7 == false
                        && this.boolNewAddedFilesFactoryRunning_8 == false
                        && this.boolNewAddedFilesFactoryRunning_4 == false)
            {
                bool_Is4ThreadsFinishFlag = true;
            }
        }
        /// <summary>
        /// Worker for slot 3, started only with four or more processors. It takes the same steps as
        /// slot 2 and clears boolNewAddedFilesFactoryRunning_3.
        /// </summary>
        public void methodNewAddedFilesFactory_3(Object objNewFileToAdd)
        {
            QueueElement btNewFileToAdd = (QueueElement)objNewFileToAdd;
            strForWaiterCurrentFileNameToAdd = btNewFileToAdd.FullName; 

            if (File.Exists(btNewFileToAdd.FullName) == true)
            {
                String btimageMD5 = Instance.GetMD5FromFileName(btNewFileToAdd.FullName);
                if (btimageMD5 != "")
                {
                    //1.we need to be shure that there is no MD5 original in DB
                    //2.we need to be shure that there is no 3 cashed thumbnail files ( direct and clone and clone mirror)
                    //AND in other case DELETE IT ANYWAY FROM QUEUE of new files FACTORY !
                    if (isThisMD5InOriginalsExistInDB(btimageMD5) == false)
                    {
                        //Now I can add to Originals table (cashing image into the HDD at once)
                        bool btImageIsAbstract = !AddFilesToCashedDirectory(btNewFileToAdd, btimageMD5);
                        if (btImageIsAbstract == false)
                        {
                            Instance.dm_local.InsertNewFileToOriginals(
                                btNewFileToAdd,
                                btimageMD5,
                                btImageIsAbstract);

                            //and now create some clones:
                            AddClonesToDbCARCI(btNewFileToAdd, btimageMD5);
                        }
                    }
                    // Reached for a new file and for a known one alike, once the hash was not
                    // empty.
                    Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
                }
            }
            else
            {
                Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
            }
            QueueElementsInWork.Remove(btNewFileToAdd.IdQueue);
            this.boolNewAddedFilesFactoryRunning_3 = false;            
            this.int_forstatus_N_stackForNewAddedFiles = stackForNewAddedFiles.Count;
            if (stackForNewAddedFiles.Count == 0
                        && this.boolNewAddedFilesFactoryRunning_1 == false
                        && this.boolNewAddedFilesFactoryRunning_2 == false
                        && this.boolNewAddedFilesFactoryRunning_3 == false
                        && this.boolNewAddedFilesFactoryRunning_5 == false
                        && this.boolNewAddedFilesFactoryRunning_6 == false
                        && this.boolNewAddedFilesFactoryRunning_7 == false
                        && this.boolNewAddedFilesFactoryRunning_8 == false
                        && this.boolNewAddedFilesFactoryRunning_4 == false)
            {
                bool_Is4ThreadsFinishFlag = true;
            }
        }
        /// <summary>
        /// Worker for slot 4, which has the same threshold and steps as slot 3 and clears
        /// boolNewAddedFilesFactoryRunning_4.
        /// </summary>
        public void methodNewAddedFilesFactory_4(Object objNewFileToAdd)
        {
            QueueElement btNewFileToAdd = (QueueElement)objNewFileToAdd;
            strForWaiterCurrentFileNameToAdd = btNewFileToAdd.FullName; 

            if (File.Exists(btNewFileToAdd.FullName) == true)
            {
                String btimageMD5 = Instance.GetMD5FromFileName(btNewFileToAdd.FullName);
                if (btimageMD5 != "")
                {
                    //1.we need to be shure that there is no MD5 original in DB
                    //2.we need to be shure that there is no 3 cashed thumbnail files ( direct and clone and clone mirror)
                    //AND in other case DELETE IT ANYWAY FROM QUEUE of new files FACTORY !
                    if (isThisMD5InOriginalsExistInDB(btimageMD5) == false)
                    {
                        //Now I can add to Originals table (cashing image into the HDD at once)
                        bool btImageIsAbstract = !AddFilesToCashedDirectory(btNewFileToAdd, btimageMD5);
                        if (btImageIsAbstract == false)
                        {
                            Instance.dm_local.InsertNewFileToOriginals(
                                btNewFileToAdd,
                                btimageMD5,
                                btImageIsAbstract);

                            //and now create some clones:
                            AddClonesToDbCARCI(btNewFileToAdd, btimageMD5);
                        }
                    }
                    Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
                }
            }
            else
            {
                Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
            }
            // Removing the entry lets a later RunQueueFactory reload the row if it is still in the
            // database queue.
            QueueElementsInWork.Remove(btNewFileToAdd.IdQueue);
            this.boolNewAddedFilesFactoryRunning_4 = false;
            this.int_forstatus_N_stackForNewAddedFiles = stackForNewAddedFiles.Count;
            if (stackForNewAddedFiles.Count == 0
                        && this.boolNewAddedFilesFactoryRunning_1 == false
                        && this.boolNewAddedFilesFactoryRunning_2 == false
                        && this.boolNewAddedFilesFactoryRunning_3 == false
                        && this.boolNewAddedFilesFactoryRunning_5 == false
                        && this.boolNewAddedFilesFactoryRunning_6 == false
                        && this.boolNewAddedFilesFactoryRunning_7 == false
                        && this.boolNewAddedFilesFactoryRunning_8 == false
                        && this.boolNewAddedFilesFactoryRunning_4 == false)
            {
                bool_Is4ThreadsFinishFlag = true;
            }
        }
        /// <summary>
        /// Worker for slot 5, started only with six or more processors. It takes the same steps as
        /// slot 2 and clears boolNewAddedFilesFactoryRunning_5.
        /// </summary>
        public void methodNewAddedFilesFactory_5(Object objNewFileToAdd)
        {
            QueueElement btNewFileToAdd = (QueueElement)objNewFileToAdd;
            strForWaiterCurrentFileNameToAdd = btNewFileToAdd.FullName; 

            if (File.Exists(btNewFileToAdd.FullName) == true)
            {
                String btimageMD5 = Instance.GetMD5FromFileName(btNewFileToAdd.FullName);
                if (btimageMD5 != "")
                {
                    //1.we need to be shure that there is no MD5 original in DB
                    //2.we need to be shure that there is no 3 cashed thumbnail files ( direct and clone and clone mirror)
                    //AND in other case DELETE IT ANYWAY FROM QUEUE of new files FACTORY !
                    if (isThisMD5InOriginalsExistInDB(btimageMD5) == false)
                    {
                        //Now I can add to Originals table (cashing image into the HDD at once)
                        bool btImageIsAbstract = !AddFilesToCashedDirectory(btNewFileToAdd, btimageMD5);
                        if (btImageIsAbstract == false)
                        {
                            Instance.dm_local.InsertNewFileToOriginals(
                                btNewFileToAdd,
                                btimageMD5,
                                btImageIsAbstract);

                            //and now create some clones
                            AddClonesToDbCARCI(btNewFileToAdd, btimageMD5);
                        }
                    }
                    Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
                }
            }
            else
            {
                Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
            }
            QueueElementsInWork.Remove(btNewFileToAdd.IdQueue);
            this.boolNewAddedFilesFactoryRunning_5 = false;
            // The stack's remaining count becomes the status value, which is 0 once the last
            // element has been popped.
            this.int_forstatus_N_stackForNewAddedFiles = stackForNewAddedFiles.Count;
            if (stackForNewAddedFiles.Count == 0
                        && this.boolNewAddedFilesFactoryRunning_1 == false
                        && this.boolNewAddedFilesFactoryRunning_2 == false
                        && this.boolNewAddedFilesFactoryRunning_3 == false
                        && this.boolNewAddedFilesFactoryRunning_5 == false
                        && this.boolNewAddedFilesFactoryRunning_6 == false
                        && this.boolNewAddedFilesFactoryRunning_7 == false
                        && this.boolNewAddedFilesFactoryRunning_8 == false
                        && this.boolNewAddedFilesFactoryRunning_4 == false)
            {
                bool_Is4ThreadsFinishFlag = true;
            }
        }
        /// <summary>
        /// Worker for slot 6, the same as slot 5 but with boolNewAddedFilesFactoryRunning_6.
        /// </summary>
        public void methodNewAddedFilesFactory_6(Object objNewFileToAdd)
        {
            QueueElement btNewFileToAdd = (QueueElement)objNewFileToAdd;
            strForWaiterCurrentFileNameToAdd = btNewFileToAdd.FullName; 

            if (File.Exists(btNewFileToAdd.FullName) == true)
            {
                String btimageMD5 = Instance.GetMD5FromFileName(btNewFileToAdd.FullName);
                if (btimageMD5 != "")
                {
                    //1.we need to be shure that there is no MD5 original in DB
                    //2.we need to be shure that there is no 3 cashed thumbnail files ( direct and clone and clone mirror)
                    //AND in other case DELETE IT ANYWAY FROM QUEUE of new files FACTORY !
                    if (isThisMD5InOriginalsExistInDB(btimageMD5) == false)
                    {
                        //Now I can add to Originals table (cashing image into the HDD at once)
                        bool btImageIsAbstract = !AddFilesToCashedDirectory(btNewFileToAdd, btimageMD5);
                        if (btImageIsAbstract == false)
                        {
                            Instance.dm_local.InsertNewFileToOriginals(
                                btNewFileToAdd,
                                btimageMD5,
                                btImageIsAbstract);

                            //and now create some clones:
                            AddClonesToDbCARCI(btNewFileToAdd, btimageMD5);
                        }
                    }
                    Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
                }
            }
            else
            {
                Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
            }
            QueueElementsInWork.Remove(btNewFileToAdd.IdQueue);
            this.boolNewAddedFilesFactoryRunning_6 = false;
            this.int_forstatus_N_stackForNewAddedFiles = stackForNewAddedFiles.Count;
            if (stackForNewAddedFiles.Count == 0
                        && this.boolNewAddedFilesFactoryRunning_1 == false
                        && this.boolNewAddedFilesFactoryRunning_2 == false
                        && this.boolNewAddedFilesFactoryRunning_3 == false
                        && this.boolNewAddedFilesFactoryRunning_5 == false
                        && this.boolNewAddedFilesFactoryRunning_6 == false
                        && this.boolNewAddedFilesFactoryRunning_7 == false
                        && this.boolNewAddedFilesFactoryRunning_8 == false
                        && this.boolNewAddedFilesFactoryRunning_4 == false)
            {
                bool_Is4ThreadsFinishFlag = true;
            }
        }
        /// <summary>
        /// Worker for slot 7, the same as slot 5 but with boolNewAddedFilesFactoryRunning_7.
        /// </summary>
        public void methodNewAddedFilesFactory_7(Object objNewFileToAdd)
        {
            QueueElement btNewFileToAdd = (QueueElement)objNewFileToAdd;
            strForWaiterCurrentFileNameToAdd = btNewFileToAdd.FullName; 

            if (File.Exists(btNewFileToAdd.FullName) == true)
            {
                String btimageMD5 = Instance.GetMD5FromFileName(btNewFileToAdd.FullName);
                if (btimageMD5 != "")
                {
                    //1.we need to be shure that there is no MD5 original in DB
                    //2.we need to be shure that there is no 3 cashed thumbnail files ( direct and clone and clone mirror)
                    //AND in other case DELETE IT ANYWAY FROM QUEUE of new files FACTORY !
                    if (isThisMD5InOriginalsExistInDB(btimageMD5) == false)
                    {
                        //Now I can add to Originals table (cashing image into the HDD at once)
                        bool btImageIsAbstract = !AddFilesToCashedDirectory(btNewFileToAdd, btimageMD5);
                        if (btImageIsAbstract == false)
                        {
                            Instance.dm_local.InsertNewFileToOriginals(
                                btNewFileToAdd,
                                btimageMD5,
                                btImageIsAbstract);

                            //and now create some clones:
                            AddClonesToDbCARCI(btNewFileToAdd, btimageMD5);
                        }
                    }
                    Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
                }
            }
            else
            {
                Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
            }
            QueueElementsInWork.Remove(btNewFileToAdd.IdQueue);
            this.boolNewAddedFilesFactoryRunning_7 = false;
            this.int_forstatus_N_stackForNewAddedFiles = stackForNewAddedFiles.Count;
            if (stackForNewAddedFiles.Count == 0
                        && this.boolNewAddedFilesFactoryRunning_1 == false
                        && this.boolNewAddedFilesFactoryRunning_2 == false
                        && this.boolNewAddedFilesFactoryRunning_3 == false
                        && this.boolNewAddedFilesFactoryRunning_5 == false
                        && this.boolNewAddedFilesFactoryRunning_6 == false
                        && this.boolNewAddedFilesFactoryRunning_7 == false
                        && this.boolNewAddedFilesFactoryRunning_8 == false
                        && this.boolNewAddedFilesFactoryRunning_4 == false)
            {
                bool_Is4ThreadsFinishFlag = true;
            }
        }
        /// <summary>
        /// Worker for slot 8, the same as slot 5 but with boolNewAddedFilesFactoryRunning_8.
        /// </summary>
        public void methodNewAddedFilesFactory_8(Object objNewFileToAdd)
        {
            QueueElement btNewFileToAdd = (QueueElement)objNewFileToAdd;
            strForWaiterCurrentFileNameToAdd = btNewFileToAdd.FullName; 

            if (File.Exists(btNewFileToAdd.FullName) == true)
            {
                String btimageMD5 = Instance.GetMD5FromFileName(btNewFileToAdd.FullName);
                if (btimageMD5 != "")
                {
                    //1.we need to be shure that there is no MD5 original in DB
                    //2.we need to be shure that there is no 3 cashed thumbnail files ( direct and clone and clone mirror)
                    //AND in other case DELETE IT ANYWAY FROM QUEUE of new files FACTORY !
                    if (isThisMD5InOriginalsExistInDB(btimageMD5) == false)
                    {
                        //Now I can add to Originals table (cashing image into the HDD at once)
                        bool btImageIsAbstract = !AddFilesToCashedDirectory(btNewFileToAdd, btimageMD5);
                        if (btImageIsAbstract == false)
                        {
                            Instance.dm_local.InsertNewFileToOriginals(
                                btNewFileToAdd,
                                btimageMD5,
                                btImageIsAbstract);

                            //and now create some clones:
                            AddClonesToDbCARCI(btNewFileToAdd, btimageMD5);
                        }
                    }
                    Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
                }
            }
            else
            {
                Instance.dm_local.DeleteFromQueue(btNewFileToAdd);
            }
            QueueElementsInWork.Remove(btNewFileToAdd.IdQueue);
            // The slot's flag is cleared only after the database work and the in-work removal, so
            // timer2_Tick cannot start a second thread in this slot while this one still runs.
            this.boolNewAddedFilesFactoryRunning_8 = false;
            this.int_forstatus_N_stackForNewAddedFiles = stackForNewAddedFiles.Count;
            if (stackForNewAddedFiles.Count == 0
                        && this.boolNewAddedFilesFactoryRunning_1 == false
                        && this.boolNewAddedFilesFactoryRunning_2 == false
                        && this.boolNewAddedFilesFactoryRunning_3 == false
                        && this.boolNewAddedFilesFactoryRunning_5 == false
                        && this.boolNewAddedFilesFactoryRunning_6 == false
                        && this.boolNewAddedFilesFactoryRunning_7 == false
                        && this.boolNewAddedFilesFactoryRunning_8 == false
                        && this.boolNewAddedFilesFactoryRunning_4 == false)
            {
               bool_Is4ThreadsFinishFlag = true;                    
            }
        }   

        /// <summary>
        /// Appends eight clones of carci_ to the given list and returns that same list, in this
        /// order: unchanged, Left, Right, Rotate180, Mirrorr, Mirrorr then Right, Mirrorr then
        /// Left, and Mirrorr then Rotate180. Each variant starts from its own clone, so no
        /// transform carries into the next, and an empty list comes back with 8 elements.
        /// </summary>
        public ArrayList AddToArrayListAllVariants(ArrayList arrayOfNewCarci, CARCIElement carci_)
        {
            // The first clone is added without any transform.
            CARCIElement CarciCloned = carci_.CloneCARCIElement();
            arrayOfNewCarci.Add(CarciCloned);

            CarciCloned = carci_.CloneCARCIElement();
            CarciCloned.Left();
            arrayOfNewCarci.Add(CarciCloned);

            CarciCloned = carci_.CloneCARCIElement();
            CarciCloned.Reset();
            CarciCloned.Right();
            arrayOfNewCarci.Add(CarciCloned);

            CarciCloned = carci_.CloneCARCIElement();
            CarciCloned.Reset();
            CarciCloned.Rotate180();
            arrayOfNewCarci.Add(CarciCloned);

            CarciCloned = carci_.CloneCARCIElement();
            CarciCloned.Reset();
            // The last four variants all begin with Mirrorr, so each orientation appears once
            // plain and once mirrored.
            CarciCloned.Mirrorr();
            arrayOfNewCarci.Add(CarciCloned);

            CarciCloned = carci_.CloneCARCIElement();
            CarciCloned.Reset();
            CarciCloned.Mirrorr();
            CarciCloned.Right();
            arrayOfNewCarci.Add(CarciCloned);

            CarciCloned = carci_.CloneCARCIElement();
            CarciCloned.Reset();
            CarciCloned.Mirrorr();
            CarciCloned.Left();
            arrayOfNewCarci.Add(CarciCloned);

            CarciCloned = carci_.CloneCARCIElement();
            CarciCloned.Reset();
            CarciCloned.Mirrorr();
            CarciCloned.Rotate180();
            arrayOfNewCarci.Add(CarciCloned);
            // The caller's list is changed in place, and the returned value is that same object.
            return arrayOfNewCarci;
        }
        #endregion
    }
}
