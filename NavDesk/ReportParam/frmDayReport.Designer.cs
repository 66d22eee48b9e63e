using System.Drawing;
using System.Windows.Forms;

namespace NavDesk.ReportParam
{
    partial class frmDayReport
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
            groupBox3 = new GroupBox();
            label1 = new Label();
            label2 = new Label();
            Report_Date = new DateTimePicker();
            cmbReport = new ComboBox();
            btnPrint = new Button();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(Report_Date);
            groupBox3.Controls.Add(cmbReport);
            groupBox3.Controls.Add(btnPrint);
            groupBox3.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            groupBox3.Location = new Point(15, 13);
            groupBox3.Margin = new Padding(4);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(4);
            groupBox3.Size = new Size(470, 118);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "Day Reports";
            // 
            // label1
            // 
            label1.BackColor = SystemColors.ControlLight;
            label1.Font = new Font("Calibri", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 34);
            label1.Name = "label1";
            label1.Padding = new Padding(2);
            label1.Size = new Size(116, 27);
            label1.TabIndex = 100;
            label1.Text = "Date:";
            label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            label2.BackColor = SystemColors.ControlLight;
            label2.Font = new Font("Calibri", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.Location = new Point(12, 73);
            label2.Name = "label2";
            label2.Padding = new Padding(2);
            label2.Size = new Size(116, 27);
            label2.TabIndex = 100;
            label2.Text = "Report:";
            label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Report_Date
            // 
            Report_Date.CustomFormat = "dd-MM-yyyy";
            Report_Date.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Report_Date.Format = DateTimePickerFormat.Custom;
            Report_Date.Location = new Point(134, 34);
            Report_Date.Name = "Report_Date";
            Report_Date.Size = new Size(180, 27);
            Report_Date.TabIndex = 1;
            Report_Date.KeyDown += txt_KeyDown;
            // 
            // cmbReport
            // 
            cmbReport.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbReport.FormattingEnabled = true;
            cmbReport.Items.AddRange(new object[] { "DISPATCH", "ARRIVAL", "GATEPASS" });
            cmbReport.Location = new Point(134, 73);
            cmbReport.Name = "cmbReport";
            cmbReport.Size = new Size(180, 27);
            cmbReport.TabIndex = 2;
            cmbReport.KeyDown += txt_KeyDown;
            // 
            // btnPrint
            // 
            btnPrint.BackColor = Color.FromArgb(255, 193, 7);
            btnPrint.FlatStyle = FlatStyle.Flat;
            btnPrint.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnPrint.Location = new Point(330, 71);
            btnPrint.Margin = new Padding(4);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new Size(124, 30);
            btnPrint.TabIndex = 3;
            btnPrint.Text = "&Print";
            btnPrint.UseVisualStyleBackColor = false;
            btnPrint.Click += btnPrint_Click;
            // 
            // frmDayReport
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(500, 146);
            Controls.Add(groupBox3);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "frmDayReport";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Day Reports";
            Load += frmDayReport_Load;
            groupBox3.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
        private GroupBox groupBox3;
        private Label label1;
        private Label label2;
        private DateTimePicker Report_Date;
        private ComboBox cmbReport;
        private Button btnPrint;
    }
}
