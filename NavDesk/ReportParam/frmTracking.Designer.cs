using System.Drawing;
using System.Windows.Forms;

namespace NavDesk.ReportParam
{
    partial class frmTracking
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTracking));
            dgTracking = new DataGridView();
            Activity_dg = new DataGridViewTextBoxColumn();
            Status_dg = new DataGridViewTextBoxColumn();
            Branch_dg = new DataGridViewTextBoxColumn();
            Bag_No_dg = new DataGridViewTextBoxColumn();
            Origin_dg = new DataGridViewTextBoxColumn();
            Item_Dest_dg = new DataGridViewTextBoxColumn();
            Bag_Dest_dg = new DataGridViewTextBoxColumn();
            Pcs_dg = new DataGridViewTextBoxColumn();
            Weight_dg = new DataGridViewTextBoxColumn();
            Trans_Id_dg = new DataGridViewTextBoxColumn();
            Van_No_dg = new DataGridViewTextBoxColumn();
            Courier_dg = new DataGridViewTextBoxColumn();
            User_dg = new DataGridViewTextBoxColumn();
            Remarks_dg = new DataGridViewTextBoxColumn();
            groupBox3 = new GroupBox();
            btnSearch = new Button();
            label2 = new Label();
            Cn_Number = new TextBox();
            ((System.ComponentModel.ISupportInitialize)dgTracking).BeginInit();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // dgTracking
            // 
            dgTracking.AllowUserToAddRows = false;
            dgTracking.AllowUserToDeleteRows = false;
            dgTracking.AllowUserToResizeRows = false;
            dgTracking.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgTracking.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgTracking.BackgroundColor = SystemColors.ControlLightLight;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(189, 144, 45);
            dataGridViewCellStyle1.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgTracking.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgTracking.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgTracking.Columns.AddRange(new DataGridViewColumn[] { Activity_dg, Status_dg, Branch_dg, Bag_No_dg, Origin_dg, Item_Dest_dg, Bag_Dest_dg, Pcs_dg, Weight_dg, Trans_Id_dg, Van_No_dg, Courier_dg, User_dg, Remarks_dg });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgTracking.DefaultCellStyle = dataGridViewCellStyle2;
            dgTracking.EnableHeadersVisualStyles = false;
            dgTracking.Location = new Point(15, 107);
            dgTracking.Margin = new Padding(2, 4, 2, 4);
            dgTracking.Name = "dgTracking";
            dgTracking.ReadOnly = true;
            dgTracking.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgTracking.RowHeadersVisible = false;
            dgTracking.RowHeadersWidth = 51;
            dataGridViewCellStyle3.Font = new Font("Calibri", 11F);
            dataGridViewCellStyle3.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dgTracking.RowsDefaultCellStyle = dataGridViewCellStyle3;
            dgTracking.RowTemplate.Height = 28;
            dgTracking.Size = new Size(971, 577);
            dgTracking.TabIndex = 67;
            // 
            // Activity_dg
            // 
            Activity_dg.HeaderText = "Date / Time";
            Activity_dg.Name = "Activity_dg";
            Activity_dg.ReadOnly = true;
            Activity_dg.Width = 175;
            // 
            // Status_dg
            // 
            Status_dg.HeaderText = "Status";
            Status_dg.Name = "Status_dg";
            Status_dg.ReadOnly = true;
            Status_dg.Width = 70;
            // 
            // Branch_dg
            // 
            Branch_dg.HeaderText = "Branch";
            Branch_dg.Name = "Branch_dg";
            Branch_dg.ReadOnly = true;
            Branch_dg.Width = 130;
            // 
            // Bag_No_dg
            // 
            Bag_No_dg.HeaderText = "Bag #";
            Bag_No_dg.Name = "Bag_No_dg";
            Bag_No_dg.ReadOnly = true;
            Bag_No_dg.Width = 120;
            // 
            // Origin_dg
            // 
            Origin_dg.HeaderText = "Origin";
            Origin_dg.Name = "Origin_dg";
            Origin_dg.ReadOnly = true;
            Origin_dg.Width = 120;
            // 
            // Item_Dest_dg
            // 
            Item_Dest_dg.HeaderText = "Item Dest";
            Item_Dest_dg.Name = "Item_Dest_dg";
            Item_Dest_dg.ReadOnly = true;
            Item_Dest_dg.Width = 120;
            // 
            // Bag_Dest_dg
            // 
            Bag_Dest_dg.HeaderText = "Bag Dest";
            Bag_Dest_dg.Name = "Bag_Dest_dg";
            Bag_Dest_dg.ReadOnly = true;
            Bag_Dest_dg.Width = 120;
            // 
            // Pcs_dg
            // 
            Pcs_dg.HeaderText = "Pcs";
            Pcs_dg.Name = "Pcs_dg";
            Pcs_dg.ReadOnly = true;
            Pcs_dg.Width = 60;
            // 
            // Weight_dg
            // 
            Weight_dg.HeaderText = "Weight";
            Weight_dg.Name = "Weight_dg";
            Weight_dg.ReadOnly = true;
            Weight_dg.Width = 80;
            // 
            // Trans_Id_dg
            // 
            Trans_Id_dg.HeaderText = "Gatepass";
            Trans_Id_dg.Name = "Trans_Id_dg";
            Trans_Id_dg.ReadOnly = true;
            Trans_Id_dg.Width = 130;
            // 
            // Van_No_dg
            // 
            Van_No_dg.HeaderText = "Van No";
            Van_No_dg.Name = "Van_No_dg";
            Van_No_dg.ReadOnly = true;
            Van_No_dg.Width = 90;
            // 
            // Courier_dg
            // 
            Courier_dg.HeaderText = "Courier";
            Courier_dg.Name = "Courier_dg";
            Courier_dg.ReadOnly = true;
            Courier_dg.Width = 120;
            // 
            // User_dg
            // 
            User_dg.HeaderText = "User";
            User_dg.Name = "User_dg";
            User_dg.ReadOnly = true;
            User_dg.Width = 100;
            // 
            // Remarks_dg
            // 
            Remarks_dg.HeaderText = "Remarks";
            Remarks_dg.Name = "Remarks_dg";
            Remarks_dg.ReadOnly = true;
            Remarks_dg.Width = 150;
            // 
            // groupBox3
            // 
            groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox3.Controls.Add(btnSearch);
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(Cn_Number);
            groupBox3.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            groupBox3.Location = new Point(15, 13);
            groupBox3.Margin = new Padding(4);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(4);
            groupBox3.Size = new Size(971, 80);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "Tracking";
            // 
            // btnSearch
            // 
            btnSearch.BackColor = Color.FromArgb(255, 193, 7);
            btnSearch.FlatStyle = FlatStyle.Flat;
            btnSearch.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnSearch.Location = new Point(440, 32);
            btnSearch.Margin = new Padding(4);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new Size(124, 30);
            btnSearch.TabIndex = 1;
            btnSearch.Text = "&Search";
            btnSearch.UseVisualStyleBackColor = false;
            btnSearch.Click += btnSearch_Click;
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.None;
            label2.BackColor = SystemColors.ControlLight;
            label2.Font = new Font("Calibri", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label2.Location = new Point(12, 34);
            label2.Name = "label2";
            label2.Padding = new Padding(2);
            label2.Size = new Size(116, 27);
            label2.TabIndex = 100;
            label2.Text = "CN #:";
            label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Cn_Number
            // 
            Cn_Number.CharacterCasing = CharacterCasing.Upper;
            Cn_Number.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Cn_Number.Location = new Point(134, 34);
            Cn_Number.Margin = new Padding(4);
            Cn_Number.MaxLength = 11;
            Cn_Number.Name = "Cn_Number";
            Cn_Number.Size = new Size(298, 27);
            Cn_Number.TabIndex = 0;
            Cn_Number.KeyDown += Cn_Number_KeyDown;
            // 
            // frmTracking
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(1000, 697);
            Controls.Add(dgTracking);
            Controls.Add(groupBox3);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "frmTracking";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Tracking";
            ((System.ComponentModel.ISupportInitialize)dgTracking).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        private DataGridView dgTracking;
        private DataGridViewTextBoxColumn Activity_dg;
        private DataGridViewTextBoxColumn Status_dg;
        private DataGridViewTextBoxColumn Branch_dg;
        private DataGridViewTextBoxColumn Bag_No_dg;
        private DataGridViewTextBoxColumn Origin_dg;
        private DataGridViewTextBoxColumn Item_Dest_dg;
        private DataGridViewTextBoxColumn Bag_Dest_dg;
        private DataGridViewTextBoxColumn Pcs_dg;
        private DataGridViewTextBoxColumn Weight_dg;
        private DataGridViewTextBoxColumn Trans_Id_dg;
        private DataGridViewTextBoxColumn Van_No_dg;
        private DataGridViewTextBoxColumn Courier_dg;
        private DataGridViewTextBoxColumn User_dg;
        private DataGridViewTextBoxColumn Remarks_dg;
        private GroupBox groupBox3;
        private Button btnSearch;
        private Label label2;
        private TextBox Cn_Number;
    }
}
