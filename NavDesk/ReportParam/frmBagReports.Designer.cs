using System.Drawing;
using System.Windows.Forms;

namespace NavDesk.ReportParam
{
    partial class frmBagReports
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
            Bag_No = new TextBox();
            btnPrint = new Button();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(Bag_No);
            groupBox3.Controls.Add(btnPrint);
            groupBox3.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            groupBox3.Location = new Point(15, 13);
            groupBox3.Margin = new Padding(4);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(4);
            groupBox3.Size = new Size(470, 80);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "P / M Bag Manifest";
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
            label1.Text = "Bag #:";
            label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Bag_No
            // 
            Bag_No.CharacterCasing = CharacterCasing.Upper;
            Bag_No.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Bag_No.Location = new Point(134, 34);
            Bag_No.Margin = new Padding(4);
            Bag_No.MaxLength = 11;
            Bag_No.Name = "Bag_No";
            Bag_No.Size = new Size(180, 27);
            Bag_No.TabIndex = 1;
            Bag_No.KeyDown += txt_KeyDown;
            Bag_No.Validating += Bag_No_Validating;
            // 
            // btnPrint
            // 
            btnPrint.BackColor = Color.FromArgb(255, 193, 7);
            btnPrint.FlatStyle = FlatStyle.Flat;
            btnPrint.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnPrint.Location = new Point(330, 32);
            btnPrint.Margin = new Padding(4);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new Size(124, 30);
            btnPrint.TabIndex = 2;
            btnPrint.Text = "&Print";
            btnPrint.UseVisualStyleBackColor = false;
            btnPrint.Click += btnPrint_Click;
            // 
            // frmBagReports
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(500, 108);
            Controls.Add(groupBox3);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "frmBagReports";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Bag Reports";
            Load += frmBagReports_Load;
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        private GroupBox groupBox3;
        private Label label1;
        private TextBox Bag_No;
        private Button btnPrint;
    }
}
