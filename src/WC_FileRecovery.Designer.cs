namespace WC_FileRecovery
{
    partial class WC_FileRecovery
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Label labelPath;
        private System.Windows.Forms.ToolStripMenuItem recoverAllFilesToolStripMenuItem;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox textSearchBox;
        private System.Windows.Forms.Button buttonFind;
        private System.Windows.Forms.Label labelFound;
        private System.Windows.Forms.ToolStripMenuItem recoverSelectedFilesToolStripMenuItem;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeaderCacheName;
        private System.Windows.Forms.ColumnHeader columnHeaderFileType;
        private System.Windows.Forms.ColumnHeader columnHeaderHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderBodyName;
        private System.Windows.Forms.ColumnHeader columnHeaderDateModified;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recoverAllIterationsToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader columnVersion;
        private System.Windows.Forms.ToolStripMenuItem createDevLogFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem restoreRecoveredFilesToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog restoreFileDialog;
        private System.Windows.Forms.ToolStripMenuItem exportResultsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userGuideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WC_FileRecovery));
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recoverSelectedFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recoverAllFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportResultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recoverAllIterationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createDevLogFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreRecoveredFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelPath = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelFound = new System.Windows.Forms.Label();
            this.textSearchBox = new System.Windows.Forms.TextBox();
            this.buttonFind = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeaderCacheName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFileType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderBodyName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDateModified = new System.Windows.Forms.ColumnHeader();
            this.columnVersion = new System.Windows.Forms.ColumnHeader();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.restoreFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.menuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // menuStrip1
            // 
            this.menuStrip1.AutoSize = false;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip1.Size = new System.Drawing.Size(984, 26);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.recoverSelectedFilesToolStripMenuItem,
            this.recoverAllFilesToolStripMenuItem,
            this.exportResultsToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 22);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // recoverSelectedFilesToolStripMenuItem
            // 
            this.recoverSelectedFilesToolStripMenuItem.Enabled = false;
            this.recoverSelectedFilesToolStripMenuItem.Name = "recoverSelectedFilesToolStripMenuItem";
            this.recoverSelectedFilesToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.recoverSelectedFilesToolStripMenuItem.Text = "Recover &Selected Files";
            this.recoverSelectedFilesToolStripMenuItem.Click += new System.EventHandler(this.recoverSelectedFilesToolStripMenuItem_Click);
            // 
            // recoverAllFilesToolStripMenuItem
            // 
            this.recoverAllFilesToolStripMenuItem.Enabled = false;
            this.recoverAllFilesToolStripMenuItem.Name = "recoverAllFilesToolStripMenuItem";
            this.recoverAllFilesToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.recoverAllFilesToolStripMenuItem.Text = "Recover &All Files";
            this.recoverAllFilesToolStripMenuItem.Click += new System.EventHandler(this.recoverFilesToolStripMenuItem_Click);
            // 
            // exportResultsToolStripMenuItem
            // 
            this.exportResultsToolStripMenuItem.Enabled = false;
            this.exportResultsToolStripMenuItem.Name = "exportResultsToolStripMenuItem";
            this.exportResultsToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.exportResultsToolStripMenuItem.Text = "&Export Results Table";
            this.exportResultsToolStripMenuItem.Click += new System.EventHandler(this.exportResultsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(186, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.recoverAllIterationsToolStripMenuItem,
            this.createDevLogFileToolStripMenuItem,
            this.restoreRecoveredFilesToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(61, 22);
            this.optionsToolStripMenuItem.Text = "&Options";
            // 
            // recoverAllIterationsToolStripMenuItem
            // 
            this.recoverAllIterationsToolStripMenuItem.Checked = true;
            this.recoverAllIterationsToolStripMenuItem.CheckOnClick = true;
            this.recoverAllIterationsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.recoverAllIterationsToolStripMenuItem.Enabled = false;
            this.recoverAllIterationsToolStripMenuItem.Name = "recoverAllIterationsToolStripMenuItem";
            this.recoverAllIterationsToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.recoverAllIterationsToolStripMenuItem.Text = "Recover All &Iterations";
            this.recoverAllIterationsToolStripMenuItem.CheckedChanged += new System.EventHandler(this.recoverAllIterationsToolStripMenuItem_CheckedChanged);
            // 
            // createDevLogFileToolStripMenuItem
            // 
            this.createDevLogFileToolStripMenuItem.CheckOnClick = true;
            this.createDevLogFileToolStripMenuItem.Name = "createDevLogFileToolStripMenuItem";
            this.createDevLogFileToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.createDevLogFileToolStripMenuItem.Text = "&Create Dev Log File";
            this.createDevLogFileToolStripMenuItem.Visible = false;
            // 
            // restoreRecoveredFilesToolStripMenuItem
            // 
            this.restoreRecoveredFilesToolStripMenuItem.Name = "restoreRecoveredFilesToolStripMenuItem";
            this.restoreRecoveredFilesToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.restoreRecoveredFilesToolStripMenuItem.Text = "&Restore Recovered Files";
            this.restoreRecoveredFilesToolStripMenuItem.Click += new System.EventHandler(this.restoreRecoveredFilesToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userGuideToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 22);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // userGuideToolStripMenuItem
            // 
            this.userGuideToolStripMenuItem.Name = "userGuideToolStripMenuItem";
            this.userGuideToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.userGuideToolStripMenuItem.Text = "&User Guide";
            this.userGuideToolStripMenuItem.Click += new System.EventHandler(this.userGuideToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // labelPath
            // 
            this.labelPath.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelPath.Location = new System.Drawing.Point(0, 26);
            this.labelPath.Name = "labelPath";
            this.labelPath.Size = new System.Drawing.Size(984, 20);
            this.labelPath.TabIndex = 2;
            this.labelPath.Text = "Source";
            this.labelPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "SortAscending.bmp");
            this.imageList1.Images.SetKeyName(1, "SortDescending.bmp");
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.labelFound);
            this.panel1.Controls.Add(this.textSearchBox);
            this.panel1.Controls.Add(this.buttonFind);
            this.panel1.Location = new System.Drawing.Point(643, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(341, 24);
            this.panel1.TabIndex = 10;
            // 
            // labelFound
            // 
            this.labelFound.AutoSize = true;
            this.labelFound.Location = new System.Drawing.Point(215, 6);
            this.labelFound.Name = "labelFound";
            this.labelFound.Size = new System.Drawing.Size(59, 13);
            this.labelFound.TabIndex = 13;
            this.labelFound.Text = "labelFound";
            this.labelFound.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textSearchBox
            // 
            this.textSearchBox.Location = new System.Drawing.Point(3, 2);
            this.textSearchBox.Name = "textSearchBox";
            this.textSearchBox.Size = new System.Drawing.Size(124, 20);
            this.textSearchBox.TabIndex = 11;
            this.textSearchBox.Enter += new System.EventHandler(this.textBox1_Enter);
            this.textSearchBox.Leave += new System.EventHandler(this.textBox1_Leave);
            // 
            // buttonFind
            // 
            this.buttonFind.Location = new System.Drawing.Point(133, 1);
            this.buttonFind.Name = "buttonFind";
            this.buttonFind.Size = new System.Drawing.Size(75, 23);
            this.buttonFind.TabIndex = 12;
            this.buttonFind.Text = "Find";
            this.buttonFind.UseVisualStyleBackColor = true;
            this.buttonFind.Click += new System.EventHandler(this.buttonFind_Click);
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCacheName,
            this.columnHeaderFileType,
            this.columnHeaderHeaderName,
            this.columnHeaderBodyName,
            this.columnHeaderDateModified,
            this.columnVersion});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 46);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(984, 515);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.TabIndex = 9;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            this.listView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView1_ItemSelectionChanged);
            // 
            // columnHeaderCacheName
            // 
            this.columnHeaderCacheName.Text = "Cache Name";
            this.columnHeaderCacheName.Width = 100;
            // 
            // columnHeaderFileType
            // 
            this.columnHeaderFileType.Text = "File Type";
            // 
            // columnHeaderHeaderName
            // 
            this.columnHeaderHeaderName.Text = "Alternate Name";
            this.columnHeaderHeaderName.Width = 150;
            // 
            // columnHeaderBodyName
            // 
            this.columnHeaderBodyName.Text = "Preferred Name";
            this.columnHeaderBodyName.Width = 150;
            // 
            // columnHeaderDateModified
            // 
            this.columnHeaderDateModified.Text = "Date Modified";
            this.columnHeaderDateModified.Width = 100;
            // 
            // columnVersion
            // 
            this.columnVersion.Text = "Version";
            this.columnVersion.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // restoreFileDialog
            // 
            this.restoreFileDialog.FileName = "restoreFileDialog";
            // 
            // WC_FileRecovery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelPath);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "WC_FileRecovery";
            this.Text = "Windchill File Recovery";
            this.Load += new System.EventHandler(this.WC_FileRecovery_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
