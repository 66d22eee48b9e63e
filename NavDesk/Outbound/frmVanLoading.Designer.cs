using System.Drawing;
using System.Windows.Forms;

namespace NavDesk.Outbound
{
    partial class frmVanLoading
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
            dgLoading = new DataGridView();
            Van_No_dg = new DataGridViewTextBoxColumn();
            Item_No_dg = new DataGridViewTextBoxColumn();
            Item_Dest_dg = new DataGridViewTextBoxColumn();
            Route_Dest_dg = new DataGridViewTextBoxColumn();
            Pcs_dg = new DataGridViewTextBoxColumn();
            Weight_dg = new DataGridViewTextBoxColumn();
            Bag_Seal_dg = new DataGridViewTextBoxColumn();
            Dispatch_Date_dg = new DataGridViewTextBoxColumn();
            btnDel = new DataGridViewButtonColumn();
            groupBox3 = new GroupBox();
            cmbGatepass = new ComboBox();
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            Van_No = new TextBox();
            Route_Name = new TextBox();
            Dest_Name = new TextBox();
            groupBox2 = new GroupBox();
            Total_Weight = new Label();
            label24 = new Label();
            Total_Pcs = new Label();
            label22 = new Label();
            Total_Shipments = new Label();
            label20 = new Label();
            label11 = new Label();
            label12 = new Label();
            label13 = new Label();
            label15 = new Label();
            Special_Instruction = new TextBox();
            Bag_Seal = new TextBox();
            Item_No = new TextBox();
            Weight = new TextBox();
            ((System.ComponentModel.ISupportInitialize)dgLoading).BeginInit();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // dgLoading
            // 
            dgLoading.AllowUserToAddRows = false;
            dgLoading.AllowUserToDeleteRows = false;
            dgLoading.AllowUserToResizeColumns = false;
            dgLoading.AllowUserToResizeRows = false;
            dgLoading.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgLoading.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgLoading.BackgroundColor = SystemColors.ControlLightLight;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(189, 144, 45);
            dataGridViewCellStyle1.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgLoading.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgLoading.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgLoading.Columns.AddRange(new DataGridViewColumn[] { Van_No_dg, Item_No_dg, Item_Dest_dg, Route_Dest_dg, Pcs_dg, Weight_dg, Bag_Seal_dg, Dispatch_Date_dg, btnDel });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgLoading.DefaultCellStyle = dataGridViewCellStyle2;
            dgLoading.EnableHeadersVisualStyles = false;
            dgLoading.Location = new Point(15, 304);
            dgLoading.Margin = new Padding(2, 4, 2, 4);
            dgLoading.Name = "dgLoading";
            dgLoading.ReadOnly = true;
            dgLoading.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgLoading.RowHeadersVisible = false;
            dgLoading.RowHeadersWidth = 51;
            dataGridViewCellStyle3.Font = new Font("Calibri", 11F);
            dataGridViewCellStyle3.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dgLoading.RowsDefaultCellStyle = dataGridViewCellStyle3;
            dgLoading.RowTemplate.Height = 28;
            dgLoading.Size = new Size(971, 380);
            dgLoading.TabIndex = 67;
            dgLoading.CellContentClick += dgLoading_CellContentClick;
            // 
            // Van_No_dg
            // 
            Van_No_dg.HeaderText = "Van No";
            Van_No_dg.Name = "Van_No_dg";
            Van_No_dg.ReadOnly = true;
            // 
            // Item_No_dg
            // 
            Item_No_dg.HeaderText = "Bag #";
            Item_No_dg.Name = "Item_No_dg";
            Item_No_dg.ReadOnly = true;
            Item_No_dg.Width = 120;
            // 
            // Item_Dest_dg
            // 
            Item_Dest_dg.HeaderText = "Bag Dest";
            Item_Dest_dg.Name = "Item_Dest_dg";
            Item_Dest_dg.ReadOnly = true;
            Item_Dest_dg.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // 
            // Route_Dest_dg
            // 
            Route_Dest_dg.HeaderText = "Route Dest";
            Route_Dest_dg.Name = "Route_Dest_dg";
            Route_Dest_dg.ReadOnly = true;
            Route_Dest_dg.Width = 150;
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
            Weight_dg.Width = 90;
            // 
            // Bag_Seal_dg
            // 
            Bag_Seal_dg.HeaderText = "Seal #";
            Bag_Seal_dg.Name = "Bag_Seal_dg";
            Bag_Seal_dg.ReadOnly = true;
            Bag_Seal_dg.Width = 110;
            // 
            // Dispatch_Date_dg
            // 
            Dispatch_Date_dg.HeaderText = "Date";
            Dispatch_Date_dg.Name = "Dispatch_Date_dg";
            Dispatch_Date_dg.ReadOnly = true;
            Dispatch_Date_dg.Width = 100;
            // 
            // btnDel
            // 
            btnDel.HeaderText = "Action";
            btnDel.Name = "btnDel";
            btnDel.ReadOnly = true;
            btnDel.Text = "Del";
            btnDel.ToolTipText = "Delete";
            btnDel.UseColumnTextForButtonValue = true;
            // 
            // groupBox3
            // 
            groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox3.Controls.Add(cmbGatepass);
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(label3);
            groupBox3.Controls.Add(label4);
            groupBox3.Controls.Add(Van_No);
            groupBox3.Controls.Add(Route_Name);
            groupBox3.Controls.Add(Dest_Name);
            groupBox3.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            groupBox3.Location = new Point(15, 13);
            groupBox3.Margin = new Padding(4);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(4);
            groupBox3.Size = new Size(971, 118);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "Van Loading";
            // 
            // cmbGatepass
            // 
            cmbGatepass.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbGatepass.FormattingEnabled = true;
            cmbGatepass.Location = new Point(134, 34);
            cmbGatepass.Name = "cmbGatepass";
            cmbGatepass.Size = new Size(298, 27);
            cmbGatepass.TabIndex = 1;
            cmbGatepass.SelectedIndexChanged += cmbGatepass_SelectedIndexChanged;
            cmbGatepass.KeyDown += txt_KeyDown;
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
            label2.Text = "Gatepass:";
            label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.None;
            label1.BackColor = SystemColors.ControlLight;
            label1.Font = new Font("Calibri", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 73);
            label1.Name = "label1";
            label1.Padding = new Padding(2);
            label1.Size = new Size(116, 27);
            label1.TabIndex = 100;
            label1.Text = "Route:";
            label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            label4.Anchor = AnchorStyles.None;
            label4.BackColor = SystemColors.ControlLight;
            label4.Font = new Font("Calibri", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label4.Location = new Point(571, 34);
            label4.Name = "label4";
            label4.Padding = new Padding(2);
            label4.Size = new Size(116, 27);
            label4.TabIndex = 100;
            label4.Text = "Van No:";
            label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            label3.Anchor = AnchorStyles.None;
            label3.BackColor = SystemColors.ControlLight;
            label3.Font = new Font("Calibri", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label3.Location = new Point(571, 71);
            label3.Name = "label3";
            label3.Padding = new Padding(2);
            label3.Size = new Size(116, 27);
            label3.TabIndex = 100;
            label3.Text = "Destination:";
            label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Van_No
            // 
            Van_No.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Van_No.Location = new Point(694, 34);
            Van_No.Margin = new Padding(4);
            Van_No.Name = "Van_No";
            Van_No.ReadOnly = true;
            Van_No.Size = new Size(262, 27);
            Van_No.TabStop = false;
            // 
            // Route_Name
            // 
            Route_Name.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Route_Name.Location = new Point(134, 73);
            Route_Name.Margin = new Padding(4);
            Route_Name.Name = "Route_Name";
            Route_Name.ReadOnly = true;
            Route_Name.Size = new Size(298, 27);
            Route_Name.TabStop = false;
            // 
            // Dest_Name
            // 
            Dest_Name.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Dest_Name.Location = new Point(694, 73);
            Dest_Name.Margin = new Padding(4);
            Dest_Name.Name = "Dest_Name";
            Dest_Name.ReadOnly = true;
            Dest_Name.Size = new Size(262, 27);
            Dest_Name.TabStop = false;
            // 
            // groupBox2
            // 
            groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox2.Controls.Add(Total_Weight);
            groupBox2.Controls.Add(label24);
            groupBox2.Controls.Add(Total_Pcs);
            groupBox2.Controls.Add(label22);
            groupBox2.Controls.Add(Total_Shipments);
            groupBox2.Controls.Add(label20);
            groupBox2.Location = new Point(15, 121);
            groupBox2.Margin = new Padding(4);
            groupBox2.Name = "groupBox2";
            groupBox2.Padding = new Padding(4);
            groupBox2.Size = new Size(971, 95);
            groupBox2.TabIndex = 64;
            groupBox2.TabStop = false;
            // 
            // Total_Weight
            // 
            Total_Weight.BorderStyle = BorderStyle.FixedSingle;
            Total_Weight.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Total_Weight.ForeColor = SystemColors.ControlText;
            Total_Weight.Location = new Point(257, 54);
            Total_Weight.Margin = new Padding(4, 0, 4, 0);
            Total_Weight.Name = "Total_Weight";
            Total_Weight.Size = new Size(120, 29);
            Total_Weight.TabIndex = 57;
            Total_Weight.Text = "0";
            Total_Weight.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label24
            // 
            label24.BackColor = Color.LightGray;
            label24.BorderStyle = BorderStyle.FixedSingle;
            label24.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label24.Location = new Point(257, 28);
            label24.Margin = new Padding(4, 0, 4, 0);
            label24.Name = "label24";
            label24.Size = new Size(120, 26);
            label24.TabIndex = 56;
            label24.Text = "Total Wgt (KGs)";
            label24.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Total_Pcs
            // 
            Total_Pcs.BorderStyle = BorderStyle.FixedSingle;
            Total_Pcs.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Total_Pcs.ForeColor = SystemColors.ControlText;
            Total_Pcs.Location = new Point(133, 54);
            Total_Pcs.Margin = new Padding(4, 0, 4, 0);
            Total_Pcs.Name = "Total_Pcs";
            Total_Pcs.Size = new Size(120, 29);
            Total_Pcs.TabIndex = 55;
            Total_Pcs.Text = "0";
            Total_Pcs.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label22
            // 
            label22.BackColor = Color.LightGray;
            label22.BorderStyle = BorderStyle.FixedSingle;
            label22.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label22.Location = new Point(133, 28);
            label22.Margin = new Padding(4, 0, 4, 0);
            label22.Name = "label22";
            label22.Size = new Size(120, 26);
            label22.TabIndex = 54;
            label22.Text = "Total Pcs";
            label22.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Total_Shipments
            // 
            Total_Shipments.BorderStyle = BorderStyle.FixedSingle;
            Total_Shipments.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Total_Shipments.ForeColor = SystemColors.ControlText;
            Total_Shipments.Location = new Point(8, 54);
            Total_Shipments.Margin = new Padding(4, 0, 4, 0);
            Total_Shipments.Name = "Total_Shipments";
            Total_Shipments.Size = new Size(120, 29);
            Total_Shipments.TabIndex = 53;
            Total_Shipments.Text = "0";
            Total_Shipments.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label20
            // 
            label20.BackColor = Color.LightGray;
            label20.BorderStyle = BorderStyle.FixedSingle;
            label20.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label20.Location = new Point(8, 28);
            label20.Margin = new Padding(4, 0, 4, 0);
            label20.Name = "label20";
            label20.Size = new Size(120, 26);
            label20.TabIndex = 52;
            label20.Text = "Total Bags";
            label20.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label11
            // 
            label11.BackColor = SystemColors.ActiveBorder;
            label11.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label11.Location = new Point(15, 231);
            label11.Name = "label11";
            label11.Size = new Size(340, 30);
            label11.Text = "Remarks";
            label11.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label12
            // 
            label12.BackColor = SystemColors.ActiveBorder;
            label12.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label12.Location = new Point(359, 231);
            label12.Name = "label12";
            label12.Size = new Size(200, 30);
            label12.Text = "Bag Seal #";
            label12.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label13
            // 
            label13.BackColor = SystemColors.ActiveBorder;
            label13.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label13.Location = new Point(563, 231);
            label13.Name = "label13";
            label13.Size = new Size(220, 30);
            label13.Text = "Bag #";
            label13.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label15
            // 
            label15.BackColor = SystemColors.ActiveBorder;
            label15.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label15.Location = new Point(787, 231);
            label15.Name = "label15";
            label15.Size = new Size(199, 30);
            label15.Text = "Bag Wgt (grams)";
            label15.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Special_Instruction
            // 
            Special_Instruction.BackColor = Color.White;
            Special_Instruction.BorderStyle = BorderStyle.FixedSingle;
            Special_Instruction.CharacterCasing = CharacterCasing.Upper;
            Special_Instruction.Font = new Font("Calibri", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Special_Instruction.Location = new Point(15, 261);
            Special_Instruction.MaxLength = 100;
            Special_Instruction.Name = "Special_Instruction";
            Special_Instruction.Size = new Size(340, 31);
            Special_Instruction.TabIndex = 3;
            Special_Instruction.TextAlign = HorizontalAlignment.Center;
            Special_Instruction.KeyDown += txt_KeyDown;
            // 
            // Bag_Seal
            // 
            Bag_Seal.BackColor = Color.White;
            Bag_Seal.BorderStyle = BorderStyle.FixedSingle;
            Bag_Seal.CharacterCasing = CharacterCasing.Upper;
            Bag_Seal.Font = new Font("Calibri", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Bag_Seal.Location = new Point(359, 261);
            Bag_Seal.MaxLength = 20;
            Bag_Seal.Name = "Bag_Seal";
            Bag_Seal.Size = new Size(200, 31);
            Bag_Seal.TabIndex = 4;
            Bag_Seal.TextAlign = HorizontalAlignment.Center;
            Bag_Seal.KeyDown += txt_KeyDown;
            // 
            // Item_No
            // 
            Item_No.BackColor = Color.White;
            Item_No.BorderStyle = BorderStyle.FixedSingle;
            Item_No.CharacterCasing = CharacterCasing.Upper;
            Item_No.Font = new Font("Calibri", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Item_No.Location = new Point(563, 261);
            Item_No.MaxLength = 11;
            Item_No.Name = "Item_No";
            Item_No.Size = new Size(220, 31);
            Item_No.TabIndex = 5;
            Item_No.TextAlign = HorizontalAlignment.Center;
            Item_No.KeyDown += txt_KeyDown;
            Item_No.Validating += Item_No_Validating;
            // 
            // Weight
            // 
            Weight.BackColor = Color.White;
            Weight.BorderStyle = BorderStyle.FixedSingle;
            Weight.CharacterCasing = CharacterCasing.Upper;
            Weight.Font = new Font("Calibri", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Weight.Location = new Point(787, 261);
            Weight.MaxLength = 8;
            Weight.Name = "Weight";
            Weight.Size = new Size(199, 31);
            Weight.TabIndex = 6;
            Weight.TextAlign = HorizontalAlignment.Center;
            Weight.KeyDown += Weight_KeyDown;
            Weight.Validating += Weight_Validating;
            // 
            // frmVanLoading
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(1000, 697);
            Controls.Add(label11);
            Controls.Add(Special_Instruction);
            Controls.Add(label12);
            Controls.Add(Bag_Seal);
            Controls.Add(label13);
            Controls.Add(Item_No);
            Controls.Add(label15);
            Controls.Add(Weight);
            Controls.Add(dgLoading);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "frmVanLoading";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Van Loading";
            Load += frmVanLoading_Load;
            ((System.ComponentModel.ISupportInitialize)dgLoading).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private DataGridView dgLoading;
        private DataGridViewTextBoxColumn Van_No_dg;
        private DataGridViewTextBoxColumn Item_No_dg;
        private DataGridViewTextBoxColumn Item_Dest_dg;
        private DataGridViewTextBoxColumn Route_Dest_dg;
        private DataGridViewTextBoxColumn Pcs_dg;
        private DataGridViewTextBoxColumn Weight_dg;
        private DataGridViewTextBoxColumn Bag_Seal_dg;
        private DataGridViewTextBoxColumn Dispatch_Date_dg;
        private DataGridViewButtonColumn btnDel;
        private GroupBox groupBox3;
        private ComboBox cmbGatepass;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private TextBox Van_No;
        private TextBox Route_Name;
        private TextBox Dest_Name;
        private GroupBox groupBox2;
        private Label Total_Weight;
        private Label label24;
        private Label Total_Pcs;
        private Label label22;
        private Label Total_Shipments;
        private Label label20;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label15;
        private TextBox Special_Instruction;
        private TextBox Bag_Seal;
        private TextBox Item_No;
        private TextBox Weight;
    }
}
