using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Velnofen.DeleakerVSPackage
{
    /// <summary>
    /// Modal Yes/No prompt shown before a debug run; Yes and No map to DialogResult.Yes and
    /// DialogResult.No, and the checkbox is public so the package can read it after ShowDialog
    /// returns.
    /// </summary>
    internal class AskForMonitoringDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Starts checked, so a plain Yes also stops the question from being asked on later runs.
        /// </summary>
        public System.Windows.Forms.CheckBox checkBoxAlwaysMonitorLeaks;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed when called from Dispose; a finalizer call
            // leaves them to their own finalizers.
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
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxAlwaysMonitorLeaks = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Button buttonOK;
            System.Windows.Forms.Button buttonCancel;
            buttonOK = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = System.Windows.Forms.DialogResult.Yes;
            buttonOK.Location = new System.Drawing.Point(72, 102);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 23);
            buttonOK.TabIndex = 2;
            buttonOK.Text = "Yes";
            buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.No;
            buttonCancel.Location = new System.Drawing.Point(164, 102);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "No";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(300, 61);
            this.label1.TabIndex = 0;
            this.label1.Text = "You are about to debug the application.\r\n\r\nWould you like to allow Deleaker to m" +
                "onitor allocations and deallocations of objects to collect leaks?";
            // 
            // checkBoxAlwaysMonitorLeaks
            // 
            this.checkBoxAlwaysMonitorLeaks.AutoSize = true;
            this.checkBoxAlwaysMonitorLeaks.Checked = true;
            this.checkBoxAlwaysMonitorLeaks.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAlwaysMonitorLeaks.Location = new System.Drawing.Point(15, 73);
            this.checkBoxAlwaysMonitorLeaks.Name = "checkBoxAlwaysMonitorLeaks";
            this.checkBoxAlwaysMonitorLeaks.Size = new System.Drawing.Size(124, 17);
            this.checkBoxAlwaysMonitorLeaks.TabIndex = 1;
            this.checkBoxAlwaysMonitorLeaks.Text = "Always monitor leaks";
            this.checkBoxAlwaysMonitorLeaks.UseVisualStyleBackColor = true;
            // 
            // AskForMonitoringDialog
            // 
            this.AcceptButton = buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = buttonCancel;
            this.ClientSize = new System.Drawing.Size(311, 140);
            this.ControlBox = false;
            this.Controls.Add(buttonCancel);
            this.Controls.Add(buttonOK);
            this.Controls.Add(this.checkBoxAlwaysMonitorLeaks);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AskForMonitoringDialog";
            this.Padding = new System.Windows.Forms.Padding(9);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Deleaker";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// The form has no close box, and Enter and Escape map to Yes and No, so the dialog always
        /// returns one of those two results.
        /// </summary>
        public AskForMonitoringDialog()
        {
            InitializeComponent();
        }
        #region Assembly Attribute Accessors

        /// <summary>
        /// Falls back to the assembly file name when the title attribute is missing or empty;
        /// CodeBase is a URI, but GetFileNameWithoutExtension still returns just the name.
        /// </summary>
        public string AssemblyTitle
        {
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0)
                {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was the empty string, return the assembly file name
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Reflects the assembly version, not the file version, formatted as four dot-separated
        /// numbers.
        /// </summary>
        public string AssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Returns an empty string when no description attribute exists, never null.
        /// </summary>
        public string AssemblyDescription
        {
            get
            {
                // Get all Description attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Description attribute, return its value
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        /// <summary>
        /// Returns an empty string when no product attribute exists; otherwise only the first
        /// attribute is used.
        /// </summary>
        public string AssemblyProduct
        {
            get
            {
                // Get all Product attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                // Get all Copyright attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Copyright attribute, return its value
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        /// <summary>
        /// Returns an empty string when no company attribute exists; otherwise only the first
        /// attribute is used.
        /// </summary>
        public string AssemblyCompany
        {
            get
            {
                // Get all Company attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // If there aren't any Company attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion
    }
}
