using System.Drawing;
using System.Windows.Forms;

namespace NavDesk.Inbound
{
    partial class frmUnLoading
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUnLoading));
            dgUnLoading = new DataGridView();
            Van_No_gp = new DataGridViewTextBoxColumn();
            Item_No_dg = new DataGridViewTextBoxColumn();
            Item_Type_dg = new DataGridViewTextBoxColumn();
            Item_Origin_dg = new DataGridViewTextBoxColumn();
            Item_Dest_dg = new DataGridViewTextBoxColumn();
            Pcs_dg = new DataGridViewTextBoxColumn();
            Weight_dg = new DataGridViewTextBoxColumn();
            Vol_Weight_dg = new DataGridViewTextBoxColumn();
            Recv_Status = new DataGridViewTextBoxColumn();
            btnDel = new DataGridViewButtonColumn();
            groupBox3 = new GroupBox();
            label1 = new Label();
            label4 = new Label();
            label3 = new Label();
            Trans_Id = new TextBox();
            Seal = new TextBox();
            Van_No = new TextBox();
            groupBox2 = new GroupBox();
            btnClear = new Button();
            btnPrint = new Button();
            Total_Weight = new Label();
            label24 = new Label();
            Total_Pcs = new Label();
            label22 = new Label();
            Total_Shipments = new Label();
            label20 = new Label();
            label15 = new Label();
            Weight = new TextBox();
            label14 = new Label();
            Pcs = new TextBox();
            label13 = new Label();
            Item_No = new TextBox();
            label12 = new Label();
            Bag_Seal = new TextBox();
            label11 = new Label();
            Special_Instruction = new TextBox();
            ((System.ComponentModel.ISupportInitialize)dgUnLoading).BeginInit();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // dgUnLoading
            // 
            dgUnLoading.AllowUserToAddRows = false;
            dgUnLoading.AllowUserToDeleteRows = false;
            dgUnLoading.AllowUserToResizeColumns = false;
            dgUnLoading.AllowUserToResizeRows = false;
            dgUnLoading.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgUnLoading.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgUnLoading.BackgroundColor = SystemColors.ControlLightLight;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(189, 144, 45);
            dataGridViewCellStyle1.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgUnLoading.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgUnLoading.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgUnLoading.Columns.AddRange(new DataGridViewColumn[] { Van_No_gp, Item_No_dg, Item_Type_dg, Item_Origin_dg, Item_Dest_dg, Pcs_dg, Weight_dg, Vol_Weight_dg, Recv_Status, btnDel });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgUnLoading.DefaultCellStyle = dataGridViewCellStyle2;
            dgUnLoading.EnableHeadersVisualStyles = false;
            dgUnLoading.Location = new Point(15, 304);
            dgUnLoading.Margin = new Padding(2, 4, 2, 4);
            dgUnLoading.Name = "dgUnLoading";
            dgUnLoading.ReadOnly = true;
            dgUnLoading.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgUnLoading.RowHeadersVisible = false;
            dgUnLoading.RowHeadersWidth = 51;
            dataGridViewCellStyle3.Font = new Font("Calibri", 11F);
            dataGridViewCellStyle3.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dgUnLoading.RowsDefaultCellStyle = dataGridViewCellStyle3;
            dgUnLoading.RowTemplate.Height = 28;
            dgUnLoading.Size = new Size(971, 380);
            dgUnLoading.TabIndex = 67;
            dgUnLoading.CellContentClick += dgUnLoading_CellContentClick;
            // 
            // Van_No_gp
            // 
            Van_No_gp.HeaderText = "Van No";
            Van_No_gp.Name = "Van_No_gp";
            Van_No_gp.ReadOnly = true;
            // 
            // Item_No_dg
            // 
            Item_No_dg.HeaderText = "Item #";
            Item_No_dg.MaxInputLength = 15;
            Item_No_dg.MinimumWidth = 6;
            Item_No_dg.Name = "Item_No_dg";
            Item_No_dg.ReadOnly = true;
            Item_No_dg.Width = 120;
            // 
            // Item_Type_dg
            // 
            Item_Type_dg.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Item_Type_dg.DataPropertyName = "Item_Type";
            Item_Type_dg.HeaderText = "Item Type";
            Item_Type_dg.MinimumWidth = 6;
            Item_Type_dg.Name = "Item_Type_dg";
            Item_Type_dg.ReadOnly = true;
            // 
            // Item_Origin_dg
            // 
            Item_Origin_dg.DataPropertyName = "Time";
            Item_Origin_dg.HeaderText = "Item Origin";
            Item_Origin_dg.MinimumWidth = 6;
            Item_Origin_dg.Name = "Item_Origin_dg";
            Item_Origin_dg.ReadOnly = true;
            Item_Origin_dg.Width = 150;
            // 
            // Item_Dest_dg
            // 
            Item_Dest_dg.DataPropertyName = "Status";
            Item_Dest_dg.HeaderText = "Item Dest";
            Item_Dest_dg.MinimumWidth = 6;
            Item_Dest_dg.Name = "Item_Dest_dg";
            Item_Dest_dg.ReadOnly = true;
            Item_Dest_dg.Visible = false;
            Item_Dest_dg.Width = 180;
            // 
            // Pcs_dg
            // 
            Pcs_dg.HeaderText = "Pcs";
            Pcs_dg.Name = "Pcs_dg";
            Pcs_dg.ReadOnly = true;
            Pcs_dg.Width = 90;
            // 
            // Weight_dg
            // 
            Weight_dg.HeaderText = "Weight";
            Weight_dg.Name = "Weight_dg";
            Weight_dg.ReadOnly = true;
            // 
            // Vol_Weight_dg
            // 
            Vol_Weight_dg.HeaderText = "Vol_Weight";
            Vol_Weight_dg.Name = "Vol_Weight_dg";
            Vol_Weight_dg.ReadOnly = true;
            Vol_Weight_dg.Visible = false;
            // 
            // Recv_Status
            // 
            Recv_Status.HeaderText = "Status";
            Recv_Status.Name = "Recv_Status";
            Recv_Status.ReadOnly = true;
            Recv_Status.Width = 130;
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
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(label4);
            groupBox3.Controls.Add(label3);
            groupBox3.Controls.Add(Trans_Id);
            groupBox3.Controls.Add(Seal);
            groupBox3.Controls.Add(Van_No);
            groupBox3.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            groupBox3.Location = new Point(15, 13);
            groupBox3.Margin = new Padding(4);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(4);
            groupBox3.Size = new Size(971, 118);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "Gatepass Unloading";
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
            label1.Text = "Seal #:";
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
            label3.Location = new Point(12, 34);
            label3.Name = "label3";
            label3.Padding = new Padding(2);
            label3.Size = new Size(116, 27);
            label3.TabIndex = 100;
            label3.Text = "Gatepass:";
            label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Trans_Id
            // 
            Trans_Id.CharacterCasing = CharacterCasing.Upper;
            Trans_Id.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Trans_Id.Location = new Point(134, 34);
            Trans_Id.Margin = new Padding(4);
            Trans_Id.MaxLength = 13;
            Trans_Id.Name = "Trans_Id";
            Trans_Id.Size = new Size(298, 27);
            Trans_Id.TabIndex = 0;
            Trans_Id.KeyDown += txt_KeyDown;
            Trans_Id.Validating += Trans_Id_Validating;
            // 
            // Seal
            // 
            Seal.CharacterCasing = CharacterCasing.Upper;
            Seal.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Seal.Location = new Point(134, 73);
            Seal.Margin = new Padding(4);
            Seal.MaxLength = 50;
            Seal.Name = "Seal";
            Seal.Size = new Size(298, 27);
            Seal.TabIndex = 2;
            Seal.KeyDown += txt_KeyDown;
            // 
            // Van_No
            // 
            Van_No.Anchor = AnchorStyles.Top;
            Van_No.CharacterCasing = CharacterCasing.Upper;
            Van_No.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Van_No.Location = new Point(694, 34);
            Van_No.Margin = new Padding(4);
            Van_No.MaxLength = 20;
            Van_No.Name = "Van_No";
            Van_No.Size = new Size(262, 27);
            Van_No.TabIndex = 1;
            Van_No.KeyDown += txt_KeyDown;
            // 
            // groupBox2
            // 
            groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox2.Controls.Add(btnClear);
            groupBox2.Controls.Add(btnPrint);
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
            // btnClear
            // 
            btnClear.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClear.BackColor = Color.Gainsboro;
            btnClear.FlatStyle = FlatStyle.Flat;
            btnClear.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnClear.Location = new Point(833, 54);
            btnClear.Margin = new Padding(4);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(124, 30);
            btnClear.TabIndex = 132;
            btnClear.Text = "&Clear";
            btnClear.UseVisualStyleBackColor = false;
            btnClear.Click += btnClear_Click;
            // 
            // btnPrint
            // 
            btnPrint.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnPrint.BackColor = Color.FromArgb(255, 193, 7);
            btnPrint.FlatStyle = FlatStyle.Flat;
            btnPrint.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnPrint.Location = new Point(706, 54);
            btnPrint.Margin = new Padding(4);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new Size(124, 30);
            btnPrint.TabIndex = 99;
            btnPrint.Text = "&Print";
            btnPrint.UseVisualStyleBackColor = false;
            btnPrint.Click += btnPrint_Click;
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
            label20.Text = "Total Ships";
            label20.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label15
            // 
            label15.BackColor = SystemColors.ActiveBorder;
            label15.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label15.Location = new Point(822, 231);
            label15.Name = "label15";
            label15.Size = new Size(164, 30);
            label15.TabIndex = 73;
            label15.Text = "Item Wgt";
            label15.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Weight
            // 
            Weight.BackColor = Color.White;
            Weight.BorderStyle = BorderStyle.FixedSingle;
            Weight.CharacterCasing = CharacterCasing.Upper;
            Weight.Font = new Font("Calibri", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Weight.Location = new Point(822, 261);
            Weight.MaxLength = 8;
            Weight.Name = "Weight";
            Weight.Size = new Size(164, 31);
            Weight.TabIndex = 7;
            Weight.TextAlign = HorizontalAlignment.Center;
            Weight.KeyDown += Weight_KeyDown;
            Weight.Validating += Weight_Validating;
            // 
            // label14
            // 
            label14.BackColor = SystemColors.ActiveBorder;
            label14.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label14.Location = new Point(668, 231);
            label14.Name = "label14";
            label14.Size = new Size(150, 30);
            label14.TabIndex = 74;
            label14.Text = "Item Pcs";
            label14.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Pcs
            // 
            Pcs.BackColor = Color.White;
            Pcs.BorderStyle = BorderStyle.FixedSingle;
            Pcs.CharacterCasing = CharacterCasing.Upper;
            Pcs.Font = new Font("Calibri", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Pcs.Location = new Point(668, 261);
            Pcs.MaxLength = 4;
            Pcs.Name = "Pcs";
            Pcs.Size = new Size(150, 31);
            Pcs.TabIndex = 6;
            Pcs.TextAlign = HorizontalAlignment.Center;
            Pcs.KeyDown += txt_KeyDown;
            Pcs.Validating += Pcs_Validating;
            // 
            // label13
            // 
            label13.BackColor = SystemColors.ActiveBorder;
            label13.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label13.Location = new Point(477, 231);
            label13.Name = "label13";
            label13.Size = new Size(187, 30);
            label13.TabIndex = 75;
            label13.Text = "Item #";
            label13.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Item_No
            // 
            Item_No.BackColor = Color.White;
            Item_No.BorderStyle = BorderStyle.FixedSingle;
            Item_No.CharacterCasing = CharacterCasing.Upper;
            Item_No.Font = new Font("Calibri", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Item_No.Location = new Point(477, 261);
            Item_No.MaxLength = 11;
            Item_No.Name = "Item_No";
            Item_No.Size = new Size(187, 31);
            Item_No.TabIndex = 5;
            Item_No.TextAlign = HorizontalAlignment.Center;
            Item_No.KeyDown += txt_KeyDown;
            Item_No.Validating += Item_No_Validating;
            // 
            // label12
            // 
            label12.BackColor = SystemColors.ActiveBorder;
            label12.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label12.Location = new Point(309, 231);
            label12.Name = "label12";
            label12.Size = new Size(165, 30);
            label12.TabIndex = 76;
            label12.Text = "Bag Seal #";
            label12.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Bag_Seal
            // 
            Bag_Seal.BackColor = Color.White;
            Bag_Seal.BorderStyle = BorderStyle.FixedSingle;
            Bag_Seal.CharacterCasing = CharacterCasing.Upper;
            Bag_Seal.Font = new Font("Calibri", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Bag_Seal.Location = new Point(309, 261);
            Bag_Seal.MaxLength = 20;
            Bag_Seal.Name = "Bag_Seal";
            Bag_Seal.Size = new Size(165, 31);
            Bag_Seal.TabIndex = 4;
            Bag_Seal.TextAlign = HorizontalAlignment.Center;
            Bag_Seal.KeyDown += txt_KeyDown;
            // 
            // label11
            // 
            label11.BackColor = SystemColors.ActiveBorder;
            label11.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label11.Location = new Point(15, 231);
            label11.Name = "label11";
            label11.Size = new Size(292, 30);
            label11.TabIndex = 77;
            label11.Text = "Remarks";
            label11.TextAlign = ContentAlignment.MiddleCenter;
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
            Special_Instruction.Size = new Size(292, 31);
            Special_Instruction.TabIndex = 3;
            Special_Instruction.KeyDown += txt_KeyDown;
            // 
            // frmUnLoading
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(1000, 697);
            Controls.Add(label15);
            Controls.Add(Weight);
            Controls.Add(label14);
            Controls.Add(Pcs);
            Controls.Add(label13);
            Controls.Add(Item_No);
            Controls.Add(label12);
            Controls.Add(Bag_Seal);
            Controls.Add(label11);
            Controls.Add(Special_Instruction);
            Controls.Add(dgUnLoading);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
           
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "frmUnLoading";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Van Un-Loading";
            Load += frmUnLoading_Load;
            ((System.ComponentModel.ISupportInitialize)dgUnLoading).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private DataGridView dgUnLoading;
        private GroupBox groupBox3;
        private TextBox Seal;
        private TextBox Van_No;
        private GroupBox groupBox2;
        private Button btnClear;
        private Button btnPrint;
        private Label Total_Weight;
        private Label label24;
        private Label Total_Pcs;
        private Label label22;
        private Label Total_Shipments;
        private Label label20;
        private Label label15;
        private TextBox Weight;
        private Label label14;
        private TextBox Pcs;
        private Label label13;
        private TextBox Item_No;
        private Label label12;
        private TextBox Bag_Seal;
        private Label label11;
        private TextBox Special_Instruction;
        private TextBox Trans_Id;
        private Label label3;
        private Label label4;
        private Label label1;
        private DataGridViewTextBoxColumn Van_No_gp;
        private DataGridViewTextBoxColumn Item_No_dg;
        private DataGridViewTextBoxColumn Item_Type_dg;
        private DataGridViewTextBoxColumn Item_Origin_dg;
        private DataGridViewTextBoxColumn Item_Dest_dg;
        private DataGridViewTextBoxColumn Pcs_dg;
        private DataGridViewTextBoxColumn Weight_dg;
        private DataGridViewTextBoxColumn Vol_Weight_dg;
        private DataGridViewTextBoxColumn Recv_Status;
        private DataGridViewButtonColumn btnDel;
    }
}
