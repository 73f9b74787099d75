using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace oblaria
{
    /// <summary>
    /// Shows a picture fitted into the control, centred and keeping its proportions.
    /// </summary>
    public class MyDrawingBoard : Control
    {
        public Image Image;
        /// <summary>
        /// The wizard page the board sits on.
        /// </summary>
        public int TabId = 1;
        private Rectangle imageRectangle;

        public MyDrawingBoard()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Fits the picture to the control's present size and shows it again.
        /// </summary>
        public void fittoscreen()
        {
            imageRectangle = Rectangle.Empty;
            if (Image != null && Image.Width > 0 && Image.Height > 0 && Width > 0 && Height > 0)
            {
                double scale = System.Math.Min((double)Width / Image.Width, (double)Height / Image.Height);
                int w = (int)(Image.Width * scale);
                int h = (int)(Image.Height * scale);
                imageRectangle = new Rectangle((Width - w) / 2, (Height - h) / 2, w, h);
            }
            Invalidate();
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            fittoscreen();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            if (Image != null && !imageRectangle.IsEmpty)
            {
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                e.Graphics.DrawImage(Image, imageRectangle);
            }
        }
    }

    /// <summary>
    /// The frame that marks the selected cell in the output view: a shadow under a red and white
    /// outline.
    /// </summary>
    public class ThumbnailFrameLargeSahdow
    {
        public void DrawFrame(Graphics g, Rectangle cell)
        {
            using (Pen shadow = new Pen(Color.FromArgb(128, 0, 0, 0), 3f))
            using (Pen red = new Pen(Color.Red, 2f))
            using (Pen white = new Pen(Color.White, 1f))
            {
                g.DrawRectangle(shadow, cell.Left + 2, cell.Top + 2, cell.Width, cell.Height);
                g.DrawRectangle(white, cell.Left - 1, cell.Top - 1, cell.Width + 1, cell.Height + 1);
                g.DrawRectangle(red, cell.Left + 1, cell.Top + 1, cell.Width - 2, cell.Height - 2);
            }
        }
    }

    /// <summary>
    /// One zoomed output picture: the zoom divisor it was made for.
    /// </summary>
    public class OutputImage
    {
        public int delitel = 1;

        public void PutData(int delitel)
        {
            this.delitel = delitel;
        }
    }
}
