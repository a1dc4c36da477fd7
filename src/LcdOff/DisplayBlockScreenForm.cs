/*
 * Shows a borderless, black, topmost form that covers the whole primary screen. It closes itself
 * once the cursor leaves the position passed to its constructor. A 300 ms timer compares the
 * current cursor point with that stored point, and a 10 s timer calls Activate to bring the form
 * forward again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace LcdOff
{
    public class DisplayBlockScreenForm : System.Windows.Forms.Form
    {
        Program.POINT oldPoint = new Program.POINT();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timerPosChangeCheck;
        private System.Windows.Forms.Timer timerSetTopMost;

        public DisplayBlockScreenForm(int x, int y)
        {
            InitializeComponent();
            oldPoint.X = x;
            oldPoint.Y = y;
        }

        private void DisplayBlockScreenForm_Load(object sender, EventArgs e)
        {
            formSettingMaxScreenSize();
        }

        private void formSettingMaxScreenSize()
        {
            this.Location = new System.Drawing.Point(0, 0);
            // The screen bounds replace the designer's 638 by 455 client size when the form loads.
            this.Height = Screen.PrimaryScreen.Bounds.Height;
            this.Width = Screen.PrimaryScreen.Bounds.Width;
        }

        private void checkScreenOnLoop()
        {
            Program.POINT p = new Program.POINT();
            Program.GetCursorPos(out p);
            // Both coordinates must match exactly, so a one-pixel move closes the form.
            if (p.X == oldPoint.X && p.Y == oldPoint.Y)
                return;
            this.Close();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerPosChangeCheck = new System.Windows.Forms.Timer(this.components);
            this.timerSetTopMost = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerPosChangeCheck
            // 
            this.timerPosChangeCheck.Enabled = true;
            this.timerPosChangeCheck.Interval = 300;
            this.timerPosChangeCheck.Tick += new System.EventHandler(this.timerPosChangeCheck_Tick);
            // 
            // timerSetTopMost
            // 
            this.timerSetTopMost.Enabled = true;
            this.timerSetTopMost.Interval = 10000;
            this.timerSetTopMost.Tick += new System.EventHandler(this.timerSetTopMost_Tick);
            // 
            // DisplayBlockScreenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.ControlBox = false;
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DisplayBlockScreenForm";
            this.Text = "DisplayBlockScreenForm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.DisplayBlockScreenForm_Load);
            this.ResumeLayout(false);

        }

        private void timerPosChangeCheck_Tick(object sender, EventArgs e)
        {
            checkScreenOnLoop();
        }

        private void timerSetTopMost_Tick(object sender, EventArgs e)
        {
            this.Activate();
        }
    }
}
