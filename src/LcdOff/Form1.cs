/*
 * The form that Main runs first. It closes itself once it has loaded, so that Application.Run
 * returns and ThreadLoop starts.
 */
using System;
using System.Windows.Forms;

namespace LcdOff
{
    public class Form1 : System.Windows.Forms.Form
    {
        public Form1()
        {
            this.Load += new System.EventHandler(this.Form1_Load);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
