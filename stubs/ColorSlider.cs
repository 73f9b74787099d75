// Stand-in for the MB.Controls.ColorSlider control library, which cannot be had here: a plain
// horizontal slider with the members the program uses (Value, Minimum, Maximum, ValueChanged).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MB.Controls
{
    public class ColorSlider : Control
    {
        private int minimum = 0;
        private int maximum = 100;
        private int value = 50;

        public event EventHandler ValueChanged;

        public ColorSlider()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            Size = new Size(200, 30);
        }

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; if (maximum < minimum) maximum = minimum; Value = this.value; }
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; if (minimum > maximum) minimum = maximum; Value = this.value; }
        }

        /// <summary>
        /// Values outside Minimum..Maximum are brought inside; a change raises ValueChanged.
        /// </summary>
        public int Value
        {
            get { return value; }
            set
            {
                int v = Math.Max(minimum, Math.Min(maximum, value));
                if (v == this.value) return;
                this.value = v;
                Invalidate();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private int ThumbX()
        {
            int range = Math.Max(1, maximum - minimum);
            return 6 + (int)((long)(Width - 12) * (value - minimum) / range);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int y = Height / 2;
            using (Pen track = new Pen(Enabled ? Color.Gray : Color.LightGray, 3))
                e.Graphics.DrawLine(track, 6, y, Width - 6, y);
            using (Brush thumb = new SolidBrush(Enabled ? Color.SteelBlue : Color.Silver))
                e.Graphics.FillRectangle(thumb, ThumbX() - 4, y - 8, 8, 16);
        }

        /// <summary>
        /// Only a click or a left-button drag moves the thumb in this stub. The library's slider
        /// also answers the mouse wheel and the arrow keys.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); Focus(); SetFromMouse(e.X); }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left) SetFromMouse(e.X);
        }

        private void SetFromMouse(int x)
        {
            if (Width <= 12) return;
            Value = minimum + (int)Math.Round((double)(x - 6) * (maximum - minimum) / (Width - 12));
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }
    }
}
