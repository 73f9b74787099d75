namespace oblaria
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        }

        #endregion

        public System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem menuItemLoadSourceImage;
        private System.Windows.Forms.ToolStripMenuItem menuItemLoadFolderWithPhotos;
        private System.Windows.Forms.ToolStripMenuItem menuItemOpenCustomImagesFolder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.IO.FileSystemWatcher fileSystemWatcher1;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.ToolStripMenuItem menuItemClearQueueOfNewPhotosMenu;
        private System.Windows.Forms.ToolStripMenuItem menuItemWallpaper;
        public System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStripMenuItem menuItemViewSimilarServerJpegImages;
        private System.Windows.Forms.ToolStripMenuItem menuItemViewSimilarUserJpegIamges;
        private System.Windows.Forms.ToolStripMenuItem menuItemRefreshList;
        private System.Windows.Forms.ToolStripMenuItem menuItemCacheSize;
        private System.Windows.Forms.ToolStripMenuItem menu_timer_Tick;
        private System.Windows.Forms.ToolStripMenuItem menuItemViewAllOriginals;
    }
}
