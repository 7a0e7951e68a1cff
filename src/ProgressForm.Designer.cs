using System;
using System.Windows.Forms;

namespace Velnofen.DeleakerVSPackage
{
	public partial class ProgressForm : Form
	{
		public ProgressForm()
		{
			InitializeComponent();
		}

		private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(false == AllowClosing)
			{
				e.Cancel = true;
			}
		}

		private void buttonCancelEnumerating_Click(object sender, EventArgs e)
		{
			AllowClosing = true;
		}

		new public void Close()
		{
			AllowClosing = true;
			base.Close();
		}

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.labelInProgress = new System.Windows.Forms.Label();
            this.buttonCancelEnumerating = new System.Windows.Forms.Button();
            this.progressBarEnumerating = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // labelInProgress
            // 
            this.labelInProgress.AutoEllipsis = true;
            this.labelInProgress.BackColor = System.Drawing.SystemColors.Control;
            this.labelInProgress.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelInProgress.Location = new System.Drawing.Point(0, 0);
            this.labelInProgress.Margin = new System.Windows.Forms.Padding(0);
            this.labelInProgress.Name = "labelInProgress";
            this.labelInProgress.Size = new System.Drawing.Size(374, 40);
            this.labelInProgress.TabIndex = 2;
            this.labelInProgress.Text = "Please wait...";
            this.labelInProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonCancelEnumerating
            // 
            this.buttonCancelEnumerating.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonCancelEnumerating.Location = new System.Drawing.Point(150, 81);
            this.buttonCancelEnumerating.Name = "buttonCancelEnumerating";
            this.buttonCancelEnumerating.Size = new System.Drawing.Size(75, 23);
            this.buttonCancelEnumerating.TabIndex = 4;
            this.buttonCancelEnumerating.Text = "Cancel";
            this.buttonCancelEnumerating.UseVisualStyleBackColor = true;
            this.buttonCancelEnumerating.Click += new System.EventHandler(this.buttonCancelEnumerating_Click);
            // 
            // progressBarEnumerating
            // 
            this.progressBarEnumerating.Location = new System.Drawing.Point(7, 43);
            this.progressBarEnumerating.Name = "progressBarEnumerating";
            this.progressBarEnumerating.Size = new System.Drawing.Size(361, 23);
            this.progressBarEnumerating.TabIndex = 5;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(374, 118);
            this.ControlBox = false;
            this.Controls.Add(this.progressBarEnumerating);
            this.Controls.Add(this.labelInProgress);
            this.Controls.Add(this.buttonCancelEnumerating);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Please wait until allocated objects are collected...";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressForm_FormClosing);
            this.ResumeLayout(false);

        }
        #endregion

        public Label labelInProgress;
        public Button buttonCancelEnumerating;
        public ProgressBar progressBarEnumerating;
    }
}
