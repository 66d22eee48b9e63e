namespace NavDesk
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.MenuAdmin = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.materialRecToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bMRToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.outBoundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pBagManifestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pBagDirectManifestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mBagManifestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gatepassToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inBoundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vanUnloadingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nGPUnloadigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mbagDemenifestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pbagDemenifestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trackingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dayReportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bagReportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gatepassSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gatepassManifestReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsStatuslbl = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.tsStatuslblServer = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripSplitButton2 = new System.Windows.Forms.ToolStripSplitButton();
            this.tsStatuslblStation = new System.Windows.Forms.ToolStripStatusLabel();
            this.bg_UpdateAlert = new System.ComponentModel.BackgroundWorker();
            this.timer_UpdateAlert = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuAdmin,
            this.materialRecToolStripMenuItem,
            this.outBoundToolStripMenuItem,
            this.inBoundToolStripMenuItem,
            this.reportsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(800, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // MenuAdmin
            // 
            this.MenuAdmin.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuExit});
            this.MenuAdmin.Name = "MenuAdmin";
            this.MenuAdmin.Size = new System.Drawing.Size(55, 20);
            this.MenuAdmin.Text = "&Admin";
            // 
            // MenuExit
            // 
            this.MenuExit.Name = "MenuExit";
            this.MenuExit.Size = new System.Drawing.Size(93, 22);
            this.MenuExit.Text = "E&xit";
            this.MenuExit.Click += new System.EventHandler(this.MenuExit_Click);
            // 
            // materialRecToolStripMenuItem
            // 
            this.materialRecToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bMRToolStripMenuItem});
            this.materialRecToolStripMenuItem.Name = "materialRecToolStripMenuItem";
            this.materialRecToolStripMenuItem.Size = new System.Drawing.Size(105, 20);
            this.materialRecToolStripMenuItem.Text = "Material &Receive";
            // 
            // bMRToolStripMenuItem
            // 
            this.bMRToolStripMenuItem.Name = "bMRToolStripMenuItem";
            this.bMRToolStripMenuItem.Size = new System.Drawing.Size(99, 22);
            this.bMRToolStripMenuItem.Text = "&BMR";
            this.bMRToolStripMenuItem.Click += new System.EventHandler(this.bMRToolStripMenuItem_Click);
            // 
            // outBoundToolStripMenuItem
            // 
            this.outBoundToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pBagManifestToolStripMenuItem,
            this.pBagDirectManifestToolStripMenuItem,
            this.mBagManifestToolStripMenuItem,
            this.gatepassToolStripMenuItem,
            this.loadingToolStripMenuItem});
            this.outBoundToolStripMenuItem.Name = "outBoundToolStripMenuItem";
            this.outBoundToolStripMenuItem.Size = new System.Drawing.Size(74, 20);
            this.outBoundToolStripMenuItem.Text = "OutBound";
            // 
            // pBagManifestToolStripMenuItem
            // 
            this.pBagManifestToolStripMenuItem.Name = "pBagManifestToolStripMenuItem";
            this.pBagManifestToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.pBagManifestToolStripMenuItem.Text = "P Bag Manifest";
            this.pBagManifestToolStripMenuItem.Click += new System.EventHandler(this.pBagManifestToolStripMenuItem_Click);
            // 
            // pBagDirectManifestToolStripMenuItem
            // 
            this.pBagDirectManifestToolStripMenuItem.Name = "pBagDirectManifestToolStripMenuItem";
            this.pBagDirectManifestToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.pBagDirectManifestToolStripMenuItem.Text = "PBag Direct Manifest";
            this.pBagDirectManifestToolStripMenuItem.Click += new System.EventHandler(this.pBagDirectManifestToolStripMenuItem_Click);
            // 
            // mBagManifestToolStripMenuItem
            // 
            this.mBagManifestToolStripMenuItem.Name = "mBagManifestToolStripMenuItem";
            this.mBagManifestToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.mBagManifestToolStripMenuItem.Text = "M Bag Manifest";
            this.mBagManifestToolStripMenuItem.Click += new System.EventHandler(this.mBagManifestToolStripMenuItem_Click);
            // 
            // gatepassToolStripMenuItem
            // 
            this.gatepassToolStripMenuItem.Name = "gatepassToolStripMenuItem";
            this.gatepassToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.gatepassToolStripMenuItem.Text = "Gatepass";
            this.gatepassToolStripMenuItem.Click += new System.EventHandler(this.gatepassToolStripMenuItem_Click);
            // 
            // loadingToolStripMenuItem
            // 
            this.loadingToolStripMenuItem.Name = "loadingToolStripMenuItem";
            this.loadingToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.loadingToolStripMenuItem.Text = "Loading";
            this.loadingToolStripMenuItem.Click += new System.EventHandler(this.loadingToolStripMenuItem_Click);
            // 
            // inBoundToolStripMenuItem
            // 
            this.inBoundToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.vanUnloadingToolStripMenuItem,
            this.nGPUnloadigToolStripMenuItem,
            this.mbagDemenifestToolStripMenuItem,
            this.pbagDemenifestToolStripMenuItem});
            this.inBoundToolStripMenuItem.Name = "inBoundToolStripMenuItem";
            this.inBoundToolStripMenuItem.Size = new System.Drawing.Size(64, 20);
            this.inBoundToolStripMenuItem.Text = "InBound";
            // 
            // vanUnloadingToolStripMenuItem
            // 
            this.vanUnloadingToolStripMenuItem.Name = "vanUnloadingToolStripMenuItem";
            this.vanUnloadingToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.vanUnloadingToolStripMenuItem.Text = "Van Unloading";
            this.vanUnloadingToolStripMenuItem.Click += new System.EventHandler(this.vanUnloadingToolStripMenuItem_Click);
            // 
            // nGPUnloadigToolStripMenuItem
            // 
            this.nGPUnloadigToolStripMenuItem.Name = "nGPUnloadigToolStripMenuItem";
            this.nGPUnloadigToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.nGPUnloadigToolStripMenuItem.Text = "NGP Unloadig";
            this.nGPUnloadigToolStripMenuItem.Click += new System.EventHandler(this.nGPUnloadigToolStripMenuItem_Click);
            // 
            // mbagDemenifestToolStripMenuItem
            // 
            this.mbagDemenifestToolStripMenuItem.Name = "mbagDemenifestToolStripMenuItem";
            this.mbagDemenifestToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.mbagDemenifestToolStripMenuItem.Text = "Mbag Demenifest";
            this.mbagDemenifestToolStripMenuItem.Click += new System.EventHandler(this.mbagDemenifestToolStripMenuItem_Click);
            // 
            // pbagDemenifestToolStripMenuItem
            // 
            this.pbagDemenifestToolStripMenuItem.Name = "pbagDemenifestToolStripMenuItem";
            this.pbagDemenifestToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.pbagDemenifestToolStripMenuItem.Text = "Pbag Demenifest";
            this.pbagDemenifestToolStripMenuItem.Click += new System.EventHandler(this.pbagDemenifestToolStripMenuItem_Click);
            // 
            // reportsToolStripMenuItem
            // 
            this.reportsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.trackingToolStripMenuItem,
            this.dayReportsToolStripMenuItem,
            this.bagReportsToolStripMenuItem,
            this.gatepassSummaryToolStripMenuItem,
            this.gatepassManifestReportToolStripMenuItem,
            this.testToolStripMenuItem});
            this.reportsToolStripMenuItem.Name = "reportsToolStripMenuItem";
            this.reportsToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.reportsToolStripMenuItem.Text = "Reports";
            // 
            // trackingToolStripMenuItem
            // 
            this.trackingToolStripMenuItem.Name = "trackingToolStripMenuItem";
            this.trackingToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.trackingToolStripMenuItem.Text = "Tracking";
            this.trackingToolStripMenuItem.Click += new System.EventHandler(this.trackingToolStripMenuItem_Click);
            // 
            // dayReportsToolStripMenuItem
            // 
            this.dayReportsToolStripMenuItem.Name = "dayReportsToolStripMenuItem";
            this.dayReportsToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.dayReportsToolStripMenuItem.Text = "Day Reports";
            this.dayReportsToolStripMenuItem.Click += new System.EventHandler(this.dayReportsToolStripMenuItem_Click);
            // 
            // bagReportsToolStripMenuItem
            // 
            this.bagReportsToolStripMenuItem.Name = "bagReportsToolStripMenuItem";
            this.bagReportsToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.bagReportsToolStripMenuItem.Text = "Bag Reports";
            this.bagReportsToolStripMenuItem.Click += new System.EventHandler(this.bagReportsToolStripMenuItem_Click);
            // 
            // gatepassSummaryToolStripMenuItem
            // 
            this.gatepassSummaryToolStripMenuItem.Name = "gatepassSummaryToolStripMenuItem";
            this.gatepassSummaryToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.gatepassSummaryToolStripMenuItem.Text = "Gatepass Summary";
            this.gatepassSummaryToolStripMenuItem.Click += new System.EventHandler(this.gatepassSummaryToolStripMenuItem_Click);
            // 
            // gatepassManifestReportToolStripMenuItem
            // 
            this.gatepassManifestReportToolStripMenuItem.Name = "gatepassManifestReportToolStripMenuItem";
            this.gatepassManifestReportToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.gatepassManifestReportToolStripMenuItem.Text = "Gatepass Manifest Report";
            this.gatepassManifestReportToolStripMenuItem.Click += new System.EventHandler(this.gatepassManifestReportToolStripMenuItem_Click);
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.testToolStripMenuItem.Text = "Test";
            this.testToolStripMenuItem.Click += new System.EventHandler(this.testToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatuslbl,
            this.toolStripSplitButton1,
            this.tsStatuslblServer,
            this.toolStripSplitButton2,
            this.tsStatuslblStation});
            this.statusStrip1.Location = new System.Drawing.Point(0, 426);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(800, 24);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.statusStrip1_ItemClicked);
            // 
            // tsStatuslbl
            // 
            this.tsStatuslbl.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsStatuslbl.Name = "tsStatuslbl";
            this.tsStatuslbl.Size = new System.Drawing.Size(87, 19);
            this.tsStatuslbl.Text = "User Name:";
            // 
            // toolStripSplitButton1
            // 
            this.toolStripSplitButton1.Enabled = false;
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.Size = new System.Drawing.Size(16, 22);
            // 
            // tsStatuslblServer
            // 
            this.tsStatuslblServer.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsStatuslblServer.Name = "tsStatuslblServer";
            this.tsStatuslblServer.Size = new System.Drawing.Size(101, 19);
            this.tsStatuslblServer.Text = "Server Name:";
            // 
            // toolStripSplitButton2
            // 
            this.toolStripSplitButton2.Enabled = false;
            this.toolStripSplitButton2.Name = "toolStripSplitButton2";
            this.toolStripSplitButton2.Size = new System.Drawing.Size(16, 22);
            // 
            // tsStatuslblStation
            // 
            this.tsStatuslblStation.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.tsStatuslblStation.Name = "tsStatuslblStation";
            this.tsStatuslblStation.Size = new System.Drawing.Size(62, 19);
            this.tsStatuslblStation.Text = "Station:";
            // 
            // bg_UpdateAlert
            // 
            this.bg_UpdateAlert.WorkerReportsProgress = true;
            this.bg_UpdateAlert.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bg_UpdateAlert_DoWork);
            this.bg_UpdateAlert.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bg_UpdateAlert_ProgressChanged);
            // 
            // timer_UpdateAlert
            // 
            this.timer_UpdateAlert.Interval = 10000;
            this.timer_UpdateAlert.Tick += new System.EventHandler(this.timer_UpdateAlert_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightGray;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmMain";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuAdmin;
        private System.Windows.Forms.ToolStripMenuItem MenuExit;
        private System.Windows.Forms.ToolStripMenuItem materialRecToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bMRToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem outBoundToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pBagManifestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mBagManifestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gatepassToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem inBoundToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem vanUnloadingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nGPUnloadigToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mbagDemenifestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pbagDemenifestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reportsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem trackingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pBagDirectManifestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dayReportsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bagReportsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gatepassManifestReportToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsStatuslbl;
        private System.Windows.Forms.ToolStripStatusLabel tsStatuslblServer;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton1;
        private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton2;
        private System.Windows.Forms.ToolStripStatusLabel tsStatuslblStation;
        private System.Windows.Forms.ToolStripMenuItem gatepassSummaryToolStripMenuItem;
        private System.ComponentModel.BackgroundWorker bg_UpdateAlert;
        private System.Windows.Forms.Timer timer_UpdateAlert;
    }
}
