using System.Drawing;
using System.Windows.Forms;

namespace NavDesk.Outbound
{
    partial class frmGatepass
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGatepass));
            dgGatepass = new DataGridView();
            Trans_Id_dg = new DataGridViewTextBoxColumn();
            Van_No_dg = new DataGridViewTextBoxColumn();
            Route_Name_dg = new DataGridViewTextBoxColumn();
            Dest_Name_dg = new DataGridViewTextBoxColumn();
            Driver_Name_dg = new DataGridViewTextBoxColumn();
            Seal_No_dg = new DataGridViewTextBoxColumn();
            Open_Date_dg = new DataGridViewTextBoxColumn();
            Local_dg = new DataGridViewTextBoxColumn();
            btnCloseGp = new DataGridViewButtonColumn();
            groupBox3 = new GroupBox();
            cmbRoute = new ComboBox();
            cmbVan = new ComboBox();
            label1 = new Label();
            label4 = new Label();
            label3 = new Label();
            label2 = new Label();
            Driver_Name = new TextBox();
            Seal_No = new TextBox();
            groupBox2 = new GroupBox();
            btnClear = new Button();
            btnSave = new Button();
            Trans_Id = new Label();
            label22 = new Label();
            Total_Gatepass = new Label();
            label20 = new Label();
            ((System.ComponentModel.ISupportInitialize)dgGatepass).BeginInit();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // dgGatepass
            // 
            dgGatepass.AllowUserToAddRows = false;
            dgGatepass.AllowUserToDeleteRows = false;
            dgGatepass.AllowUserToResizeColumns = false;
            dgGatepass.AllowUserToResizeRows = false;
            dgGatepass.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgGatepass.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgGatepass.BackgroundColor = SystemColors.ControlLightLight;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(189, 144, 45);
            dataGridViewCellStyle1.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgGatepass.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgGatepass.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgGatepass.Columns.AddRange(new DataGridViewColumn[] { Trans_Id_dg, Van_No_dg, Route_Name_dg, Dest_Name_dg, Driver_Name_dg, Seal_No_dg, Open_Date_dg, Local_dg, btnCloseGp });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgGatepass.DefaultCellStyle = dataGridViewCellStyle2;
            dgGatepass.EnableHeadersVisualStyles = false;
            dgGatepass.Location = new Point(15, 224);
            dgGatepass.Margin = new Padding(2, 4, 2, 4);
            dgGatepass.Name = "dgGatepass";
            dgGatepass.ReadOnly = true;
            dgGatepass.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgGatepass.RowHeadersVisible = false;
            dgGatepass.RowHeadersWidth = 51;
            dataGridViewCellStyle3.Font = new Font("Calibri", 11F);
            dataGridViewCellStyle3.Padding = new Padding(0, 2, 0, 2);
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dgGatepass.RowsDefaultCellStyle = dataGridViewCellStyle3;
            dgGatepass.RowTemplate.Height = 28;
            dgGatepass.Size = new Size(971, 460);
            dgGatepass.TabIndex = 67;
            dgGatepass.CellContentClick += dgGatepass_CellContentClick;
            // 
            // Trans_Id_dg
            // 
            Trans_Id_dg.HeaderText = "Gatepass ID";
            Trans_Id_dg.Name = "Trans_Id_dg";
            Trans_Id_dg.ReadOnly = true;
            Trans_Id_dg.Width = 140;
            // 
            // Van_No_dg
            // 
            Van_No_dg.HeaderText = "Van No";
            Van_No_dg.Name = "Van_No_dg";
            Van_No_dg.ReadOnly = true;
            // 
            // Route_Name_dg
            // 
            Route_Name_dg.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Route_Name_dg.HeaderText = "Route";
            Route_Name_dg.MinimumWidth = 6;
            Route_Name_dg.Name = "Route_Name_dg";
            Route_Name_dg.ReadOnly = true;
            // 
            // Dest_Name_dg
            // 
            Dest_Name_dg.HeaderText = "Destination";
            Dest_Name_dg.Name = "Dest_Name_dg";
            Dest_Name_dg.ReadOnly = true;
            Dest_Name_dg.Width = 130;
            // 
            // Driver_Name_dg
            // 
            Driver_Name_dg.HeaderText = "Driver";
            Driver_Name_dg.Name = "Driver_Name_dg";
            Driver_Name_dg.ReadOnly = true;
            Driver_Name_dg.Width = 120;
            // 
            // Seal_No_dg
            // 
            Seal_No_dg.HeaderText = "Seal #";
            Seal_No_dg.Name = "Seal_No_dg";
            Seal_No_dg.ReadOnly = true;
            // 
            // Open_Date_dg
            // 
            Open_Date_dg.HeaderText = "Open Date";
            Open_Date_dg.Name = "Open_Date_dg";
            Open_Date_dg.ReadOnly = true;
            Open_Date_dg.Width = 150;
            // 
            // Local_dg
            // 
            Local_dg.HeaderText = "Local";
            Local_dg.Name = "Local_dg";
            Local_dg.ReadOnly = true;
            Local_dg.Visible = false;
            // 
            // btnCloseGp
            // 
            btnCloseGp.HeaderText = "Action";
            btnCloseGp.Name = "btnCloseGp";
            btnCloseGp.ReadOnly = true;
            btnCloseGp.Text = "Close";
            btnCloseGp.ToolTipText = "Close gatepass";
            btnCloseGp.UseColumnTextForButtonValue = true;
            btnCloseGp.Width = 80;
            // 
            // groupBox3
            // 
            groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox3.Controls.Add(cmbRoute);
            groupBox3.Controls.Add(cmbVan);
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(label4);
            groupBox3.Controls.Add(label3);
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(Driver_Name);
            groupBox3.Controls.Add(Seal_No);
            groupBox3.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            groupBox3.Location = new Point(15, 13);
            groupBox3.Margin = new Padding(4);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(4);
            groupBox3.Size = new Size(971, 118);
            groupBox3.TabIndex = 0;
            groupBox3.TabStop = false;
            groupBox3.Text = "New Gatepass";
            // 
            // cmbRoute
            // 
            cmbRoute.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbRoute.FormattingEnabled = true;
            cmbRoute.Location = new Point(134, 34);
            cmbRoute.Name = "cmbRoute";
            cmbRoute.Size = new Size(298, 27);
            cmbRoute.TabIndex = 1;
            cmbRoute.KeyDown += txt_KeyDown;
            // 
            // cmbVan
            // 
            cmbVan.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbVan.FormattingEnabled = true;
            cmbVan.Location = new Point(694, 34);
            cmbVan.Name = "cmbVan";
            cmbVan.Size = new Size(262, 27);
            cmbVan.TabIndex = 2;
            cmbVan.KeyDown += txt_KeyDown;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.None;
            label1.BackColor = SystemColors.ControlLight;
            label1.Font = new Font("Calibri", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(571, 73);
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
            label3.Location = new Point(12, 73);
            label3.Name = "label3";
            label3.Padding = new Padding(2);
            label3.Size = new Size(116, 27);
            label3.TabIndex = 100;
            label3.Text = "Driver:";
            label3.TextAlign = ContentAlignment.MiddleRight;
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
            label2.Text = "Route:";
            label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Driver_Name
            // 
            Driver_Name.CharacterCasing = CharacterCasing.Upper;
            Driver_Name.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Driver_Name.Location = new Point(134, 73);
            Driver_Name.Margin = new Padding(4);
            Driver_Name.MaxLength = 100;
            Driver_Name.Name = "Driver_Name";
            Driver_Name.Size = new Size(298, 27);
            Driver_Name.TabIndex = 3;
            Driver_Name.KeyDown += txt_KeyDown;
            // 
            // Seal_No
            // 
            Seal_No.CharacterCasing = CharacterCasing.Upper;
            Seal_No.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Seal_No.Location = new Point(694, 73);
            Seal_No.Margin = new Padding(4);
            Seal_No.MaxLength = 50;
            Seal_No.Name = "Seal_No";
            Seal_No.Size = new Size(262, 27);
            Seal_No.TabIndex = 4;
            Seal_No.KeyDown += Seal_No_KeyDown;
            // 
            // groupBox2
            // 
            groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox2.Controls.Add(btnClear);
            groupBox2.Controls.Add(btnSave);
            groupBox2.Controls.Add(Trans_Id);
            groupBox2.Controls.Add(label22);
            groupBox2.Controls.Add(Total_Gatepass);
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
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSave.BackColor = Color.FromArgb(255, 193, 7);
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnSave.Location = new Point(706, 54);
            btnSave.Margin = new Padding(4);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(124, 30);
            btnSave.TabIndex = 5;
            btnSave.Text = "&Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += btnSave_Click;
            // 
            // Trans_Id
            // 
            Trans_Id.BorderStyle = BorderStyle.FixedSingle;
            Trans_Id.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Trans_Id.ForeColor = SystemColors.ControlText;
            Trans_Id.Location = new Point(133, 54);
            Trans_Id.Margin = new Padding(4, 0, 4, 0);
            Trans_Id.Name = "Trans_Id";
            Trans_Id.Size = new Size(180, 29);
            Trans_Id.TabIndex = 55;
            Trans_Id.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label22
            // 
            label22.BackColor = Color.LightGray;
            label22.BorderStyle = BorderStyle.FixedSingle;
            label22.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label22.Location = new Point(133, 28);
            label22.Margin = new Padding(4, 0, 4, 0);
            label22.Name = "label22";
            label22.Size = new Size(180, 26);
            label22.TabIndex = 54;
            label22.Text = "New Gatepass ID";
            label22.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Total_Gatepass
            // 
            Total_Gatepass.BorderStyle = BorderStyle.FixedSingle;
            Total_Gatepass.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Total_Gatepass.ForeColor = SystemColors.ControlText;
            Total_Gatepass.Location = new Point(8, 54);
            Total_Gatepass.Margin = new Padding(4, 0, 4, 0);
            Total_Gatepass.Name = "Total_Gatepass";
            Total_Gatepass.Size = new Size(120, 29);
            Total_Gatepass.TabIndex = 53;
            Total_Gatepass.Text = "0";
            Total_Gatepass.TextAlign = ContentAlignment.MiddleCenter;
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
            label20.Text = "Open GPs";
            label20.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // frmGatepass
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(1000, 697);
            Controls.Add(dgGatepass);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "frmGatepass";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Gatepass";
            Load += frmGatepass_Load;
            ((System.ComponentModel.ISupportInitialize)dgGatepass).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private DataGridView dgGatepass;
        private GroupBox groupBox3;
        private ComboBox cmbRoute;
        private ComboBox cmbVan;
        private TextBox Driver_Name;
        private TextBox Seal_No;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private GroupBox groupBox2;
        private Button btnClear;
        private Button btnSave;
        private Label Trans_Id;
        private Label label22;
        private Label Total_Gatepass;
        private Label label20;
        private DataGridViewTextBoxColumn Trans_Id_dg;
        private DataGridViewTextBoxColumn Van_No_dg;
        private DataGridViewTextBoxColumn Route_Name_dg;
        private DataGridViewTextBoxColumn Dest_Name_dg;
        private DataGridViewTextBoxColumn Driver_Name_dg;
        private DataGridViewTextBoxColumn Seal_No_dg;
        private DataGridViewTextBoxColumn Open_Date_dg;
        private DataGridViewTextBoxColumn Local_dg;
        private DataGridViewButtonColumn btnCloseGp;
    }
}
