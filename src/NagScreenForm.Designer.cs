using System.Windows.Forms;

namespace Velnofen.DeleakerVSPackage
{
	public partial class NagScreenForm : Form
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Velnofen.DeleakerVSPackage.NagScreenForm));
            this.label1 = new System.Windows.Forms.Label();
            this.buttonBuy = new System.Windows.Forms.Button();
            this.buttonContinue = new System.Windows.Forms.Button();
            this.buttonEnterLicense = new System.Windows.Forms.Button();
            this.timerContinueButton = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(372, 188);
            this.label1.TabIndex = 0;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // buttonBuy
            // 
            this.buttonBuy.Location = new System.Drawing.Point(8, 212);
            this.buttonBuy.Name = "buttonBuy";
            this.buttonBuy.Size = new System.Drawing.Size(111, 35);
            this.buttonBuy.TabIndex = 1;
            this.buttonBuy.Text = "Get License";
            this.buttonBuy.UseVisualStyleBackColor = true;
            this.buttonBuy.Click += new System.EventHandler(this.buttonBuy_Click);
            // 
            // buttonContinue
            // 
            this.buttonContinue.Enabled = false;
            this.buttonContinue.Location = new System.Drawing.Point(145, 212);
            this.buttonContinue.Name = "buttonContinue";
            this.buttonContinue.Size = new System.Drawing.Size(111, 35);
            this.buttonContinue.TabIndex = 2;
            this.buttonContinue.Text = "Continue";
            this.buttonContinue.UseVisualStyleBackColor = true;
            this.buttonContinue.Click += new System.EventHandler(this.buttonContinue_Click);
            // 
            // buttonEnterLicense
            // 
            this.buttonEnterLicense.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonEnterLicense.Location = new System.Drawing.Point(282, 212);
            this.buttonEnterLicense.Name = "buttonEnterLicense";
            this.buttonEnterLicense.Size = new System.Drawing.Size(111, 35);
            this.buttonEnterLicense.TabIndex = 3;
            this.buttonEnterLicense.Text = "I have a license";
            this.buttonEnterLicense.UseVisualStyleBackColor = true;
            this.buttonEnterLicense.Click += new System.EventHandler(this.buttonEnterLicense_Click);
            // 
            // timerContinueButton
            // 
            this.timerContinueButton.Interval = 1000;
            this.timerContinueButton.Tick += new System.EventHandler(this.timerUpdateContinueButtonCaption_Tick);
            // 
            // NagScreenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(401, 259);
            this.ControlBox = false;
            this.Controls.Add(this.buttonEnterLicense);
            this.Controls.Add(this.buttonContinue);
            this.Controls.Add(this.buttonBuy);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NagScreenForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "This is a trial version of Deleaker";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NagScreenForm_FormClosing);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonBuy;
        private System.Windows.Forms.Button buttonContinue;
        private System.Windows.Forms.Button buttonEnterLicense;
        private System.Windows.Forms.Timer timerContinueButton;
    }
}
