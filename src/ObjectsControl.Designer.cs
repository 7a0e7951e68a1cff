using System.Windows.Forms;

namespace Velnofen.DeleakerVSPackage
{
	public partial class ObjectsControl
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
            this.toolStrip = new Velnofen.DeleakerVSPackage.ToolStripEx();
            this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCopyAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonGoToSourceCode = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonShowFullStack = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOptions = new System.Windows.Forms.ToolStripButton();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.listViewObjects = new System.Windows.Forms.ListView();
            this.columnHeaderCaller = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPointer = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSourceFile = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCount = new System.Windows.Forms.ColumnHeader();
            this.listViewStack = new System.Windows.Forms.ListView();
            this.columnHeaderStackEntry = new System.Windows.Forms.ColumnHeader();
            this.toolStrip.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonRefresh,
            this.toolStripButtonCopy,
            this.toolStripButtonCopyAll,
            this.toolStripButtonGoToSourceCode,
            this.toolStripButtonShowFullStack,
            this.toolStripButtonOptions});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(500, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // toolStripButtonRefresh
            // 
            this.toolStripButtonRefresh.Image = global::Velnofen.DeleakerVSPackage.Resources.RefreshImage;
            this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
            this.toolStripButtonRefresh.Text = "Refresh";
            this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
            // 
            // toolStripButtonCopy
            // 
            this.toolStripButtonCopy.Image = global::Velnofen.DeleakerVSPackage.Resources.CopyImage;
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Text = "Copy";
            this.toolStripButtonCopy.Click += new System.EventHandler(this.toolStripButtonCopy_Click);
            // 
            // toolStripButtonCopyAll
            // 
            this.toolStripButtonCopyAll.Image = global::Velnofen.DeleakerVSPackage.Resources.CopyAllImage;
            this.toolStripButtonCopyAll.Name = "toolStripButtonCopyAll";
            this.toolStripButtonCopyAll.Text = "Copy All";
            this.toolStripButtonCopyAll.Click += new System.EventHandler(this.toolStripButtonCopyAll_Click);
            // 
            // toolStripButtonGoToSourceCode
            // 
            this.toolStripButtonGoToSourceCode.Image = global::Velnofen.DeleakerVSPackage.Resources.GoToSourceCodeImage;
            this.toolStripButtonGoToSourceCode.Name = "toolStripButtonGoToSourceCode";
            this.toolStripButtonGoToSourceCode.Text = "Go To Source Code";
            this.toolStripButtonGoToSourceCode.Click += new System.EventHandler(this.toolStripButtonGoToSourceCode_Click);
            // 
            // toolStripButtonShowFullStack
            // 
            this.toolStripButtonShowFullStack.CheckOnClick = true;
            this.toolStripButtonShowFullStack.Image = global::Velnofen.DeleakerVSPackage.Resources.ShowFullStackImage;
            this.toolStripButtonShowFullStack.Name = "toolStripButtonShowFullStack";
            this.toolStripButtonShowFullStack.Text = "Show Full Stack";
            this.toolStripButtonShowFullStack.Click += new System.EventHandler(this.toolStripButtonShowFullStack_Click);
            // 
            // toolStripButtonOptions
            // 
            this.toolStripButtonOptions.Image = global::Velnofen.DeleakerVSPackage.Resources.OptionsImage;
            this.toolStripButtonOptions.Name = "toolStripButtonOptions";
            this.toolStripButtonOptions.Text = "Options";
            this.toolStripButtonOptions.Click += new System.EventHandler(this.toolStripButtonOptions_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 25);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.listViewObjects);
            this.splitContainer.Panel2.Controls.Add(this.listViewStack);
            this.splitContainer.Size = new System.Drawing.Size(500, 355);
            this.splitContainer.SplitterDistance = 220;
            this.splitContainer.TabIndex = 1;
            // 
            // listViewObjects
            // 
            this.listViewObjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCaller,
            this.columnHeaderPointer,
            this.columnHeaderSourceFile,
            this.columnHeaderCount});
            this.listViewObjects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewObjects.FullRowSelect = true;
            this.listViewObjects.HideSelection = false;
            this.listViewObjects.Name = "listViewObjects";
            this.listViewObjects.TabIndex = 0;
            this.listViewObjects.UseCompatibleStateImageBehavior = false;
            this.listViewObjects.View = System.Windows.Forms.View.Details;
            this.listViewObjects.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewObjects_ColumnClick);
            this.listViewObjects.SelectedIndexChanged += new System.EventHandler(this.listViewObjects_SelectedIndexChanged);
            // 
            // columnHeaderCaller
            // 
            this.columnHeaderCaller.Text = "Caller";
            this.columnHeaderCaller.Width = 200;
            // 
            // columnHeaderPointer
            // 
            this.columnHeaderPointer.Text = "Pointer";
            this.columnHeaderPointer.Width = 120;
            // 
            // columnHeaderSourceFile
            // 
            this.columnHeaderSourceFile.Text = "Source File";
            this.columnHeaderSourceFile.Width = 300;
            // 
            // columnHeaderCount
            // 
            this.columnHeaderCount.Text = "Count";
            // 
            // listViewStack
            // 
            this.listViewStack.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderStackEntry});
            this.listViewStack.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewStack.FullRowSelect = true;
            this.listViewStack.HideSelection = false;
            this.listViewStack.MultiSelect = false;
            this.listViewStack.Name = "listViewStack";
            this.listViewStack.TabIndex = 0;
            this.listViewStack.UseCompatibleStateImageBehavior = false;
            this.listViewStack.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderStackEntry
            // 
            this.columnHeaderStackEntry.Text = "Stack";
            this.columnHeaderStackEntry.Width = 600;
            // 
            // ObjectsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStrip);
            this.Name = "ObjectsControl";
            this.Size = new System.Drawing.Size(500, 380);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private ToolStripEx toolStrip;
        private System.Windows.Forms.ToolStripButton toolStripButtonRefresh;
        private System.Windows.Forms.ToolStripButton toolStripButtonCopy;
        private System.Windows.Forms.ToolStripButton toolStripButtonCopyAll;
        private System.Windows.Forms.ToolStripButton toolStripButtonGoToSourceCode;
        private System.Windows.Forms.ToolStripButton toolStripButtonShowFullStack;
        private System.Windows.Forms.ToolStripButton toolStripButtonOptions;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.ListView listViewObjects;
        private System.Windows.Forms.ColumnHeader columnHeaderCaller;
        private System.Windows.Forms.ColumnHeader columnHeaderPointer;
        private System.Windows.Forms.ColumnHeader columnHeaderSourceFile;
        private System.Windows.Forms.ColumnHeader columnHeaderCount;
        private System.Windows.Forms.ListView listViewStack;
        private System.Windows.Forms.ColumnHeader columnHeaderStackEntry;
    }
}
