namespace oblaria
{
    partial class MainForm
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.menuItemLoadSourceImage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemViewSimilarServerJpegImages = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemViewSimilarUserJpegIamges = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemViewAllOriginals = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemLoadFolderWithPhotos = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemWallpaper = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemOpenCustomImagesFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.menuItemClearQueueOfNewPhotosMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.menuItemRefreshList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.menu_timer_Tick = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCacheSize = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            this.timer___2 = new System.Windows.Forms.Timer(this.components);
            this.timer3_progressbar = new System.Windows.Forms.Timer(this.components);
            this.timer4_step4 = new System.Windows.Forms.Timer(this.components);
            this.timer1.Interval = 100;
            this.timer2.Interval = 100;
            this.timer3.Interval = 100;
            this.timer___2.Interval = 100;
            this.timer3_progressbar.Interval = 200;
            this.timer4_step4.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            this.timer3.Tick += new System.EventHandler(this.timer3_Tick);
            this.timer___2.Tick += new System.EventHandler(this.timer___2_Tick);
            this.timer3_progressbar.Tick += new System.EventHandler(this.timer3_progressbar_Tick);
            this.timer4_step4.Tick += new System.EventHandler(this.timer4_step4_Tick);
            // 
            // menuStripMain: File, View, Options, Help
            // 
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.menuItemClose = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.addFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_options = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.languageЯзыкToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.viewTheTutorialVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.evlalinHomePagewwwevlalincomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemClose.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripMenuItem11, this.addFolderToolStripMenuItem, this.toolStripSeparator4, this.menuItemExit });
            this.toolStripMenuItem_options.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripMenuItem1, this.languageЯзыкToolStripMenuItem });
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.MenuItemHelp, this.viewTheTutorialVideoToolStripMenuItem, this.toolStripSeparator1,
                this.toolStripMenuItem5, this.toolStripMenuItem10, this.toolStripMenuItem2, this.toolStripMenuItem8, this.evlalinHomePagewwwevlalincomToolStripMenuItem, this.toolStripSeparator13, this.MenuItemAbout });
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.menuItemClose, this.viewToolStripMenuItem, this.toolStripMenuItem_options, this.helpToolStripMenuItem });
            this.toolStripMenuItem11.Click += new System.EventHandler(this.toolStripMenuItem11_Click);
            this.addFolderToolStripMenuItem.Click += new System.EventHandler(this.addFolderToolStripMenuItem_Click);
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            this.helpToolStripMenuItem.DropDownOpening += new System.EventHandler(this.helpToolStripMenuItem_DropDownOpening);
            this.MenuItemHelp.Click += new System.EventHandler(this.MenuItemHelp_Click);
            this.viewTheTutorialVideoToolStripMenuItem.Click += new System.EventHandler(this.viewTheTutorialVideoToolStripMenuItem_Click);
            this.toolStripMenuItem5.Click += new System.EventHandler(this.toolStripMenuItem5_Click);
            this.toolStripMenuItem10.Click += new System.EventHandler(this.toolStripMenuItem10_Click);
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            this.toolStripMenuItem8.Click += new System.EventHandler(this.toolStripMenuItem8_Click);
            this.evlalinHomePagewwwevlalincomToolStripMenuItem.Click += new System.EventHandler(this.evlalinHomePagewwwevlalincomToolStripMenuItem_Click);
            this.MenuItemAbout.Click += new System.EventHandler(this.MenuItemAbout_Click);
            // 
            // statusStrip
            // 
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_NumberOfImages = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_NumberOfImages.Spring = true;
            this.toolStripStatusLabel_NumberOfImages.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripStatusLabel_NumberOfImages.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripStatusLabel_NumberOfImages, this.toolStripStatusLabel3, this.toolStripStatusLabel1 });
            this.toolStripStatusLabel1.Click += new System.EventHandler(this.toolStripStatusLabel1_Click);
            // 
            // tabControl1 with the five wizard pages; the Prev and Next buttons of each page carry
            // the Tag that buttonPrevNext_Click switches on.
            // 
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            // The pages get their size before their controls, whose anchors keep the distances to the page's edges.
            this.tabControl1.Size = new System.Drawing.Size(1000, 674);
            foreach (System.Windows.Forms.TabPage page in new System.Windows.Forms.TabPage[] { this.tabPage1, this.tabPage2, this.tabPage3, this.tabPage4, this.tabPage5 })
            {
                page.Size = new System.Drawing.Size(992, 648);
            }
            this.tabControl1.TabPages.AddRange(new System.Windows.Forms.TabPage[] { this.tabPage1, this.tabPage2, this.tabPage3, this.tabPage4, this.tabPage5 });
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.button14 = PrevNextButton(this.tabPage1, "PREV1", 2);
            this.button13 = PrevNextButton(this.tabPage1, "NEXT1", 1);
            this.button16 = PrevNextButton(this.tabPage2, "PREV2", 2);
            this.button15 = PrevNextButton(this.tabPage2, "NEXT2", 1);
            this.button19 = PrevNextButton(this.tabPage3, "PREV3", 2);
            this.button18 = PrevNextButton(this.tabPage3, "NEXT3", 1);
            this.button20 = PrevNextButton(this.tabPage4, "PREV4", 2);
            this.button17 = PrevNextButton(this.tabPage4, "NEXT4", 1);
            this.button21 = PrevNextButton(this.tabPage5, "PREV5", 2);
            this.button11 = PrevNextButton(this.tabPage5, "NEXT5", 1);
            this.button21.Click += new System.EventHandler(this.button21_Click);
            // 
            // tabPage1: the master image
            // 
            this.label3 = DialogLayout.Place(this.tabPage1, new System.Windows.Forms.Label(), 10, 10, 700, 20, null);
            DialogLayout.Place(this.tabPage1, this.label1, 10, 36, 700, 20, null);
            DialogLayout.Place(this.tabPage1, this.button1, 720, 32, 120, 26, null);
            this.groupBox1 = DialogLayout.Place(this.tabPage1, new System.Windows.Forms.GroupBox(), 10, 65, 960, 520, null);
            this.groupBox1.Anchor = AnchorAll;
            this.drawingBoard1 = DialogLayout.Place(this.groupBox1, new MyDrawingBoard(), 0, 0, 0, 0, null);
            this.drawingBoard1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.linkLabel6 = DialogLayout.Place(this.tabPage1, new System.Windows.Forms.LinkLabel(), 10, 595, 500, 20, null);
            this.linkLabel6.Anchor = AnchorBottomLeft;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.linkLabel6.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel6_LinkClicked);
            // 
            // tabPage2: the folders of cell photos and their import
            // 
            this.groupBox2 = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.GroupBox(), 10, 10, 600, 450, null);
            this.groupBox2.Anchor = AnchorAll;
            this.checkedListBox1 = DialogLayout.Place(this.groupBox2, new System.Windows.Forms.CheckedListBox(), 10, 20, 580, 380, null);
            this.checkedListBox1.Anchor = AnchorAll;
            this.checkedListBox1.CheckOnClick = true;
            this.button3 = DialogLayout.Place(this.groupBox2, new System.Windows.Forms.Button(), 10, 410, 110, 28, null);
            this.button2 = DialogLayout.Place(this.groupBox2, new System.Windows.Forms.Button(), 130, 410, 110, 28, null);
            this.button12 = DialogLayout.Place(this.groupBox2, new System.Windows.Forms.Button(), 250, 410, 110, 28, null);
            this.button3.Anchor = this.button2.Anchor = this.button12.Anchor = AnchorBottomLeft;
            this.label_numberOfOriginals = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.Label(), 620, 15, 350, 20, null);
            this.label18 = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.Label(), 620, 40, 350, 40, null);
            this.linkLabel3 = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.LinkLabel(), 620, 85, 350, 40, null);
            this.checkBox2 = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.CheckBox(), 620, 130, 200, 26, null);
            this.checkBox2.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.checkBox2.Visible = false;
            this.checkBox1 = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.CheckBox(), 620, 162, 300, 22, null);
            this.checkBox1.Checked = true;
            this.label4 = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.Label(), 620, 190, 350, 20, null);
            this.label_FileName = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.Label(), 620, 212, 350, 40, null);
            this.progressBar1 = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.ProgressBar(), 620, 255, 350, 18, null);
            this.pictureBox1 = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.PictureBox(), 620, 280, 200, 150, null);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.linkLabel2 = DialogLayout.Place(this.tabPage2, new System.Windows.Forms.LinkLabel(), 620, 440, 350, 20, null);
            this.button3.Click += new System.EventHandler(this.button3_Click);
            this.button2.Click += new System.EventHandler(this.button2_Click);
            this.button12.Click += new System.EventHandler(this.button12_Click);
            this.checkedListBox1.Click += new System.EventHandler(this.checkedListBox1_Click);
            this.checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox1_ItemCheck_1);
            this.checkedListBox1.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            this.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_LinkClicked);
            // 
            // tabPage3: the size in cells and the creation
            // 
            this.label9 = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.Label(), 10, 14, 220, 20, null);
            this.numericUpDown1 = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.NumericUpDown(), 230, 10, 90, 22, null);
            this.numericUpDown1.Minimum = 10;
            this.numericUpDown1.Maximum = 20000;
            this.numericUpDown1.Increment = 100;
            this.label10 = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.Label(), 330, 14, 300, 20, null);
            this.button9 = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.Button(), 640, 8, 180, 28, null);
            this.button8 = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.Button(), 830, 8, 140, 28, null);
            this.groupBox3 = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.GroupBox(), 10, 45, 960, 500, null);
            this.groupBox3.Anchor = AnchorAll;
            this.drawingBoard2 = DialogLayout.Place(this.groupBox3, new MyDrawingBoard(), 0, 0, 0, 0, null);
            this.drawingBoard2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelNumberOfSourceImages = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.Label(), 10, 552, 400, 20, null);
            this.label23 = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.Label(), 420, 552, 100, 20, null);
            this.label_creationOfMosaicStatus = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.Label(), 10, 574, 600, 20, null);
            this.progressBar_CreationOfMosaic = DialogLayout.Place(this.tabPage3, new System.Windows.Forms.ProgressBar(), 10, 596, 600, 18, null);
            this.labelNumberOfSourceImages.Anchor = this.label23.Anchor = this.label_creationOfMosaicStatus.Anchor = this.progressBar_CreationOfMosaic.Anchor = AnchorBottomLeft;
            this.label_creationOfMosaicStatus.Visible = false;
            this.progressBar_CreationOfMosaic.Visible = false;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            this.button9.Click += new System.EventHandler(this.button9_Click);
            this.button8.Click += new System.EventHandler(this.button8_Click);
            // 
            // tabPage4: the output view and its zoom, the navigator, the candidates of the selected
            // cell and the colour overlay
            // 
            this.label22 = DialogLayout.Place(this.tabPage4, new System.Windows.Forms.Label(), 10, 12, 50, 20, null);
            this.OutputViewZoomMin = ZoomButton("Min", "MIN", 60);
            this.button4 = ZoomButton("2", "ZOOM2", 110);
            this.button5 = ZoomButton("3", "ZOOM3", 160);
            this.button6 = ZoomButton("4", "ZOOM4", 210);
            this.button7 = ZoomButton("5", "ZOOM5", 260);
            this.OutputViewZoomMax = ZoomButton("Max", "MAX", 310);
            this.OutputViewZoomIn = ZoomButton("+", "ZOOMIN", 370);
            this.OutputViewZoomOut = ZoomButton("-", "ZOOMOUT", 420);
            this.panel1 = DialogLayout.Place(this.tabPage4, new System.Windows.Forms.Panel(), 10, 40, 620, 530, null);
            this.panel1.Anchor = AnchorAll;
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.BackColor = System.Drawing.Color.White;
            this.label_createCashesStatus = DialogLayout.Place(this.tabPage4, new System.Windows.Forms.Label(), 10, 575, 300, 20, null);
            this.progressBar2 = DialogLayout.Place(this.tabPage4, new System.Windows.Forms.ProgressBar(), 320, 576, 310, 16, null);
            this.label_createCashesStatus.Anchor = this.progressBar2.Anchor = AnchorBottomLeft;
            this.label_createCashesStatus.Visible = false;
            this.progressBar2.Visible = false;
            this.lZoomInfo = RightColumn(new System.Windows.Forms.Label(), 0, 10, 330, 20);
            this.SrcViewZoomIn = RightColumn(new System.Windows.Forms.Button(), 0, 32, 30, 25);
            this.SrcViewZoomOut = RightColumn(new System.Windows.Forms.Button(), 35, 32, 30, 25);
            this.bmaxZoom = RightColumn(new System.Windows.Forms.Button(), 70, 32, 50, 25);
            this.chackBoxShowBoxes = RightColumn(new System.Windows.Forms.CheckBox(), 130, 34, 180, 22);
            this.SrcViewZoomIn.Text = "+";
            this.SrcViewZoomOut.Text = "-";
            this.bmaxZoom.Text = "Max";
            this.panel2 = RightColumn(new System.Windows.Forms.Panel(), 0, 62, 330, 200);
            this.label5 = RightColumn(new System.Windows.Forms.Label(), 0, 268, 330, 20);
            this.panel3 = RightColumn(new System.Windows.Forms.Panel(), 0, 290, 330, 170);
            this.panel2.AutoScroll = this.panel3.AutoScroll = true;
            this.panel2.BorderStyle = this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.groupBox_OverlayType = RightColumn(new System.Windows.Forms.GroupBox(), 0, 465, 330, 110);
            this.radioButton_none = DialogLayout.Place(this.groupBox_OverlayType, new System.Windows.Forms.RadioButton(), 10, 20, 100, 22, null);
            this.radioButton_classic = DialogLayout.Place(this.groupBox_OverlayType, new System.Windows.Forms.RadioButton(), 110, 20, 100, 22, null);
            this.radioButton_advanced = DialogLayout.Place(this.groupBox_OverlayType, new System.Windows.Forms.RadioButton(), 210, 20, 115, 22, null);
            this.colorSlider1 = DialogLayout.Place(this.groupBox_OverlayType, new MB.Controls.ColorSlider(), 10, 48, 240, 28, null);
            this.colorSlider1.Minimum = 0;
            this.colorSlider1.Maximum = 255;
            this.label_overlayPercent = DialogLayout.Place(this.groupBox_OverlayType, new System.Windows.Forms.Label(), 255, 54, 65, 20, null);
            this.button_applyOverlay = DialogLayout.Place(this.groupBox_OverlayType, new System.Windows.Forms.Button(), 230, 78, 90, 26, null);
            this.OutputViewZoomMin.Click += new System.EventHandler(this.OutputViewZoom_Click);
            this.button4.Click += new System.EventHandler(this.OutputViewZoom_Click);
            this.button5.Click += new System.EventHandler(this.OutputViewZoom_Click);
            this.button6.Click += new System.EventHandler(this.OutputViewZoom_Click);
            this.button7.Click += new System.EventHandler(this.OutputViewZoom_Click);
            this.OutputViewZoomMax.Click += new System.EventHandler(this.OutputViewZoom_Click);
            this.OutputViewZoomIn.Click += new System.EventHandler(this.OutputViewZoom_Click);
            this.OutputViewZoomOut.Click += new System.EventHandler(this.OutputViewZoom_Click);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            this.panel1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.panel1_Scroll);
            this.SrcViewZoomIn.Click += new System.EventHandler(this.SrcViewZoomIn_Click);
            this.SrcViewZoomOut.Click += new System.EventHandler(this.SrcViewZoomOut_Click);
            this.bmaxZoom.Click += new System.EventHandler(this.bmaxZoom_Click);
            this.chackBoxShowBoxes.Click += new System.EventHandler(this.chackBoxShowBoxes_Click);
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            this.panel2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel2_MouseDown);
            this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
            this.panel3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseDown);
            this.radioButton_none.CheckedChanged += new System.EventHandler(this.radioButton_overlay_CheckedChanged);
            this.radioButton_classic.CheckedChanged += new System.EventHandler(this.radioButton_overlay_CheckedChanged);
            this.radioButton_advanced.CheckedChanged += new System.EventHandler(this.radioButton_overlay_CheckedChanged);
            this.colorSlider1.ValueChanged += new System.EventHandler(this.colorSlider1_ValueChanged);
            this.button_applyOverlay.Click += new System.EventHandler(this.button_applyOverlay_Click);
            // 
            // tabPage5: the size of the saved mosaic and Save as
            // 
            this.label26 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 14, 400, 20, null);
            this.label21 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 44, 100, 20, null);
            this.colorSlider_sizeofphotomosaic = DialogLayout.Place(this.tabPage5, new MB.Controls.ColorSlider(), 110, 38, 400, 30, null);
            this.colorSlider_sizeofphotomosaic.Minimum = 2;
            this.colorSlider_sizeofphotomosaic.Maximum = 450;
            this.colorSlider_sizeofphotomosaic.Value = 20;
            this.label20 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 515, 44, 100, 20, null);
            this.labelSizeInPixels = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 76, 600, 20, null);
            this.checkBox_boolAddWatermarkCheckboxView = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.CheckBox(), 10, 102, 400, 22, "Add the copyright mark");
            this.bSave = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Button(), 10, 132, 150, 30, null);
            this.progressBar_SavingProcess = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.ProgressBar(), 170, 138, 400, 18, null);
            this.progressBar_SavingProcess.Visible = false;
            this.label17 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 175, 900, 20, null);
            this.linkLabel1 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.LinkLabel(), 10, 198, 600, 20, null);
            this.label_cid = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 226, 100, 20, "ID:");
            this.textBox_cid = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.TextBox(), 110, 223, 200, 22, null);
            this.label12 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 260, 900, 22, null);
            this.label14 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 285, 900, 22, null);
            this.label15 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 310, 900, 22, null);
            this.label16 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 335, 900, 22, null);
            this.label11 = DialogLayout.Place(this.tabPage5, new System.Windows.Forms.Label(), 10, 360, 900, 22, null);
            this.colorSlider_sizeofphotomosaic.ValueChanged += new System.EventHandler(this.colorSlider_Zoom_ValueChanged);
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1000, 720);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStripMain);
            this.MainMenuStrip = this.menuStripMain;
            this.Name = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
        }

        private const System.Windows.Forms.AnchorStyles AnchorAll = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        private const System.Windows.Forms.AnchorStyles AnchorBottomLeft = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;

        /// <summary>
        /// A Prev (position 2) or Next (position 1) button at the bottom right of the page.
        /// </summary>
        private System.Windows.Forms.Button PrevNextButton(System.Windows.Forms.TabPage page, string tag, int position)
        {
            System.Windows.Forms.Button button = DialogLayout.Place(page, new System.Windows.Forms.Button(), 980 - position * 110, 590, 100, 28, null);
            button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            button.Tag = tag;
            button.Click += new System.EventHandler(this.buttonPrevNext_Click);
            return button;
        }

        /// <summary>
        /// An output zoom button on tab 4; its Tag is what OutputViewZoom_Click switches on.
        /// </summary>
        private System.Windows.Forms.Button ZoomButton(string text, string tag, int x)
        {
            System.Windows.Forms.Button button = DialogLayout.Place(this.tabPage4, new System.Windows.Forms.Button(), x, 8, 45, 26, text);
            button.Tag = tag;
            return button;
        }

        /// <summary>
        /// A control of the right-hand column of tab 4, which keeps to the right edge.
        /// </summary>
        private T RightColumn<T>(T control, int x, int y, int width, int height) where T : System.Windows.Forms.Control
        {
            DialogLayout.Place(this.tabPage4, control, 640 + x, y, width, height, null);
            control.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            return control;
        }

        #endregion

        private System.Windows.Forms.ToolStripMenuItem menuItemLoadSourceImage;
        private System.Windows.Forms.ToolStripMenuItem menuItemLoadFolderWithPhotos;
        private System.Windows.Forms.ToolStripMenuItem menuItemOpenCustomImagesFolder;
        private System.IO.FileSystemWatcher fileSystemWatcher1;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.ToolStripMenuItem menuItemClearQueueOfNewPhotosMenu;
        private System.Windows.Forms.ToolStripMenuItem menuItemWallpaper;
        private System.Windows.Forms.ToolStripMenuItem menuItemViewSimilarServerJpegImages;
        private System.Windows.Forms.ToolStripMenuItem menuItemViewSimilarUserJpegIamges;
        private System.Windows.Forms.ToolStripMenuItem menuItemRefreshList;
        private System.Windows.Forms.ToolStripMenuItem menuItemCacheSize;
        private System.Windows.Forms.ToolStripMenuItem menu_timer_Tick;
        private System.Windows.Forms.ToolStripMenuItem menuItemViewAllOriginals;
    }
}
