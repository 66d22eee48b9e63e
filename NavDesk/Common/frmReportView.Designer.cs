using System.Drawing;
using System.Windows.Forms;

namespace NavDesk.Common
{
    partial class frmReportView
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
            crViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            SuspendLayout();
            // 
            // crViewer
            // 
            crViewer.Dock = DockStyle.Fill;
            crViewer.Name = "crViewer";
            crViewer.TabIndex = 0;
            // 
            // frmReportView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1000, 650);
            Controls.Add(crViewer);
            Name = "frmReportView";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Report Viewer";
            WindowState = FormWindowState.Maximized;
            ResumeLayout(false);
        }

        #endregion
        public CrystalDecisions.Windows.Forms.CrystalReportViewer crViewer;
    }
}
