/*
 * A small modal entry dialog. Enter or button1 closes it with OK, Escape with Cancel and button2
 * with Abort, because setting DialogResult on a form shown by ShowDialog closes it. The text box
 * takes focus whenever the form's visibility changes.
 */
using System;
using System.Windows.Forms;

namespace SynoNix
{
    public partial class EntryDialogWin : Form
    {        
        // CONSTRUKTOR ----------------------------------------------------------
        public EntryDialogWin()
        {            
            InitializeComponent();            
            // AutoScroll adds scroll bars when the controls do not fit the client area.
            this.AutoScroll          = true;            
        }        

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) 
            {
            this.DialogResult = DialogResult.OK;            
            }

            if (e.KeyCode == Keys.Escape) 
            {                        
            this.DialogResult = DialogResult.Cancel;
            }
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void button2_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Abort;
        }

        private void WindowAsMenu_VisibleChanged(object sender, EventArgs e)
        {
            textBox1.Focus();
        }
        
    }
}
