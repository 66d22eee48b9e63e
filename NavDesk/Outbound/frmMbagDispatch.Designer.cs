using System.Drawing;
using System.Windows.Forms;

namespace NavDesk.Outbound
{
    partial class frmMbagDispatch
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMbagDispatch));
            dgDispatch = new DataGridView();
            Item_No_dg = new DataGridViewTextBoxColumn();
            Item_Origin_dg = new DataGridViewTextBoxColumn();
            Item_Dest_dg = new DataGridViewTextBoxColumn();
            Pcs_dg = new DataGridViewTextBoxColumn();
            Weight_dg = new DataGridViewTextBoxColumn();
            Status_dg = new DataGridViewTextBoxColumn();
            btnDel = new DataGridViewButtonColumn();
            groupBox3 = new GroupBox();
            cmbDest = new ComboBox();
            label1 = new Label();
            label4 = new Label();
            label2 = new Label();
            Bag_No = new TextBox();
            Short_Dest = new TextBox();
            Seal = new TextBox();
            groupBox2 = new GroupBox();
            btnClear = new Button();
            Total_Weight = new Label();
            label24 = new Label();
            Total_Pcs = new Label();
            label22 = new Label();
            Total_Shipments = new Label();
            label20 = new Label();
            label13 = new Label();
            Item_No = new TextBox();
            ((System.ComponentModel.ISupportInitialize)dgDispatch).BeginInit();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // dgDispatch
            // 
            dgDispatch.AllowUserToAddRows = false;
            dgDispatch.AllowUserToDeleteRows = false;
            dgDispatch.AllowUserToResizeColumns = false;
            dgDispatch.AllowUserToResizeRows = false;
            dgDispatch.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgDispatch.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgDispatch.BackgroundColor = SystemColors.ControlLightLight;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(189, 144, 45);
            dataGridViewCellStyle1.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgDispatch.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgDispatch.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgDispatch.Columns.AddRange(new DataGridViewColumn[] { Item_No_dg, Item_Origin_dg, Item_Dest_dg, Pcs_dg, Weight_dg, Status_dg, btnDel });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgDispatch.DefaultCellStyle = dataGridViewCellStyle2;
            dgDispatch.EnableHeadersVisualStyles = false;
            dgDispatch.Location = new Point(15, 304);
            dgDispatch.Margin = new Padding(2, 4, 2, 4);
            dgDispatch.Name = "dgDispatch";
            dgDispatch.ReadOnly = true;
            dgDispatch.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgDispatch.RowHeadersVisible = false;
            dgDispatch.RowHeadersWidth = 51;
            dataGridViewCellStyle3.Font = new Font("Calibri", 11F);
            dataGridViewCellStyle3.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dgDispatch.RowsDefaultCellStyle = dataGridViewCellStyle3;
            dgDispatch.RowTemplate.Height = 28;
            dgDispatch.Size = new Size(971, 380);
            dgDispatch.TabIndex = 67;
            dgDispatch.CellContentClick += dgDispatch_CellContentClick;
            // 
            // Item_No_dg
            // 
            Item_No_dg.HeaderText = "P Bag #";
            Item_No_dg.MaxInputLength = 15;
            Item_No_dg.MinimumWidth = 6;
            Item_No_dg.Name = "Item_No_dg";
            Item_No_dg.ReadOnly = true;
            Item_No_dg.Width = 150;
            // 
            // Item_Origin_dg
            // 
            Item_Origin_dg.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Item_Origin_dg.HeaderText = "Bag Origin";
            Item_Origin_dg.MinimumWidth = 6;
            Item_Origin_dg.Name = "Item_Origin_dg";
            Item_Origin_dg.ReadOnly = true;
            // 
            // Item_Dest_dg
            // 
            Item_Dest_dg.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Item_Dest_dg.HeaderText = "Bag Dest";
            Item_Dest_dg.MinimumWidth = 6;
            Item_Dest_dg.Name = "Item_Dest_dg";
            Item_Dest_dg.ReadOnly = true;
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
            // Status_dg
            // 
            Status_dg.HeaderText = "Status";
            Status_dg.Name = "Status_dg";
            Status_dg.ReadOnly = true;
            Status_dg.Width = 90;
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
            groupBox3.Controls.Add(cmbDest);
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(label4);
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(Bag_No);
            groupBox3.Controls.Add(Short_Dest);
            groupBox3.Controls.Add(Seal);
            groupBox3.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            groupBox3.Location = new Point(15, 13);
            groupBox3.Margin = new Padding(4);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(4);
            groupBox3.Size = new Size(971, 118);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "M Bag Manifest";
            // 
            // cmbDest
            // 
            cmbDest.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbDest.FormattingEnabled = true;
            cmbDest.Location = new Point(771, 34);
            cmbDest.Name = "cmbDest";
            cmbDest.Size = new Size(185, 27);
            cmbDest.TabIndex = 2;
            cmbDest.SelectedIndexChanged += cmbDest_SelectedIndexChanged;
            cmbDest.KeyDown += txt_KeyDown;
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
            label4.Text = "Destination:";
            label4.TextAlign = ContentAlignment.MiddleRight;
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
            label2.Text = "M Bag #:";
            label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Bag_No
            // 
            Bag_No.CharacterCasing = CharacterCasing.Upper;
            Bag_No.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Bag_No.Location = new Point(134, 34);
            Bag_No.Margin = new Padding(4);
            Bag_No.MaxLength = 11;
            Bag_No.Name = "Bag_No";
            Bag_No.Size = new Size(298, 27);
            Bag_No.TabIndex = 0;
            Bag_No.KeyDown += txt_KeyDown;
            Bag_No.Validating += Bag_No_Validating;
            Bag_No.Validated += Bag_No_Validated;
            // 
            // Short_Dest
            // 
            Short_Dest.CharacterCasing = CharacterCasing.Upper;
            Short_Dest.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Short_Dest.Location = new Point(694, 34);
            Short_Dest.Margin = new Padding(4);
            Short_Dest.MaxLength = 3;
            Short_Dest.Name = "Short_Dest";
            Short_Dest.Size = new Size(75, 27);
            Short_Dest.TabIndex = 1;
            Short_Dest.KeyDown += txt_KeyDown;
            Short_Dest.Validating += Short_Dest_Validating;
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
            Seal.TabIndex = 3;
            Seal.KeyDown += txt_KeyDown;
            // 
            // groupBox2
            // 
            groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox2.Controls.Add(btnClear);
            groupBox2.Controls.Add(Total_Weight);
            groupBox2.Controls.Add(label24);
            groupBox2.Controls.Add(Total_Pcs);
            groupBox2.Controls.Add(label22);
            groupBox2.Controls.Add(Total_Shipments);
            groupBox2.Controls.Add(label20);
            groupBox2.Location = new Point(15, 131);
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
            // label13
            // 
            label13.BackColor = SystemColors.ActiveBorder;
            label13.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label13.Location = new Point(477, 231);
            label13.Name = "label13";
            label13.Size = new Size(187, 30);
            label13.TabIndex = 75;
            label13.Text = "P Bag #";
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
            Item_No.KeyDown += Item_No_KeyDown;
            Item_No.Validating += Item_No_Validating;
            // 
            // frmMbagDispatch
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(1000, 697);
            Controls.Add(label13);
            Controls.Add(Item_No);
            Controls.Add(dgDispatch);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "frmMbagDispatch";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "M Bag Manifest";
            Load += frmMbagDispatch_Load;
            ((System.ComponentModel.ISupportInitialize)dgDispatch).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private DataGridView dgDispatch;
        private GroupBox groupBox3;
        private TextBox Seal;
        private GroupBox groupBox2;
        private Button btnClear;
        private Label Total_Weight;
        private Label label24;
        private Label Total_Pcs;
        private Label label22;
        private Label Total_Shipments;
        private Label label20;
        private Label label13;
        private TextBox Item_No;
        private TextBox Bag_No;
        private Label label2;
        private Label label4;
        private Label label1;
        private ComboBox cmbDest;
        private TextBox Short_Dest;
        private DataGridViewTextBoxColumn Item_No_dg;
        private DataGridViewTextBoxColumn Item_Origin_dg;
        private DataGridViewTextBoxColumn Item_Dest_dg;
        private DataGridViewTextBoxColumn Pcs_dg;
        private DataGridViewTextBoxColumn Weight_dg;
        private DataGridViewTextBoxColumn Status_dg;
        private DataGridViewButtonColumn btnDel;
    }
}
