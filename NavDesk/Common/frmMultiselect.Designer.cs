namespace NavDesk.Common
{
    partial class frmMultiselect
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
            this.grpMultiSelect = new System.Windows.Forms.GroupBox();
            this.chkOther = new System.Windows.Forms.CheckBox();
            this.chkSpoil = new System.Windows.Forms.CheckBox();
            this.chkBad = new System.Windows.Forms.CheckBox();
            this.chkWet = new System.Windows.Forms.CheckBox();
            this.chkLeakage = new System.Windows.Forms.CheckBox();
            this.chkOpened = new System.Windows.Forms.CheckBox();
            this.chkTorn = new System.Windows.Forms.CheckBox();
            this.chkShortWgt = new System.Windows.Forms.CheckBox();
            this.chkDamaged = new System.Windows.Forms.CheckBox();
            this.chkShortPcs = new System.Windows.Forms.CheckBox();
            this.chkBH = new System.Windows.Forms.CheckBox();
            this.chkCnic = new System.Windows.Forms.CheckBox();
            this.btnCancelSpecialInstruction = new System.Windows.Forms.Button();
            this.btnSpecialInstruction = new System.Windows.Forms.Button();
            this.grpMultiSelect.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpMultiSelect
            // 
            this.grpMultiSelect.Controls.Add(this.chkOther);
            this.grpMultiSelect.Controls.Add(this.chkSpoil);
            this.grpMultiSelect.Controls.Add(this.chkBad);
            this.grpMultiSelect.Controls.Add(this.chkWet);
            this.grpMultiSelect.Controls.Add(this.chkLeakage);
            this.grpMultiSelect.Controls.Add(this.chkOpened);
            this.grpMultiSelect.Controls.Add(this.chkTorn);
            this.grpMultiSelect.Controls.Add(this.chkShortWgt);
            this.grpMultiSelect.Controls.Add(this.chkDamaged);
            this.grpMultiSelect.Controls.Add(this.chkShortPcs);
            this.grpMultiSelect.Controls.Add(this.chkBH);
            this.grpMultiSelect.Controls.Add(this.chkCnic);
            this.grpMultiSelect.Controls.Add(this.btnCancelSpecialInstruction);
            this.grpMultiSelect.Controls.Add(this.btnSpecialInstruction);
            this.grpMultiSelect.Location = new System.Drawing.Point(13, 13);
            this.grpMultiSelect.Name = "grpMultiSelect";
            this.grpMultiSelect.Size = new System.Drawing.Size(465, 312);
            this.grpMultiSelect.TabIndex = 0;
            this.grpMultiSelect.TabStop = false;
            this.grpMultiSelect.Text = "Multi Selection";
            // 
            // chkOther
            // 
            this.chkOther.AutoSize = true;
            this.chkOther.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkOther.Location = new System.Drawing.Point(42, 180);
            this.chkOther.Name = "chkOther";
            this.chkOther.Size = new System.Drawing.Size(74, 23);
            this.chkOther.TabIndex = 5;
            this.chkOther.Text = "OTHER";
            this.chkOther.UseVisualStyleBackColor = true;
            // 
            // chkSpoil
            // 
            this.chkSpoil.AutoSize = true;
            this.chkSpoil.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSpoil.Location = new System.Drawing.Point(261, 180);
            this.chkSpoil.Name = "chkSpoil";
            this.chkSpoil.Size = new System.Drawing.Size(149, 23);
            this.chkSpoil.TabIndex = 11;
            this.chkSpoil.Text = "SPOIL CONDITION";
            this.chkSpoil.UseVisualStyleBackColor = true;
            // 
            // chkBad
            // 
            this.chkBad.AutoSize = true;
            this.chkBad.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkBad.Location = new System.Drawing.Point(261, 151);
            this.chkBad.Name = "chkBad";
            this.chkBad.Size = new System.Drawing.Size(139, 23);
            this.chkBad.TabIndex = 10;
            this.chkBad.Text = "BAD CONDITION";
            this.chkBad.UseVisualStyleBackColor = true;
            // 
            // chkWet
            // 
            this.chkWet.AutoSize = true;
            this.chkWet.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkWet.Location = new System.Drawing.Point(261, 122);
            this.chkWet.Name = "chkWet";
            this.chkWet.Size = new System.Drawing.Size(141, 23);
            this.chkWet.TabIndex = 9;
            this.chkWet.Text = "WET CONDITION";
            this.chkWet.UseVisualStyleBackColor = true;
            // 
            // chkLeakage
            // 
            this.chkLeakage.AutoSize = true;
            this.chkLeakage.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkLeakage.Location = new System.Drawing.Point(42, 151);
            this.chkLeakage.Name = "chkLeakage";
            this.chkLeakage.Size = new System.Drawing.Size(90, 23);
            this.chkLeakage.TabIndex = 4;
            this.chkLeakage.Text = "LEAKAGE";
            this.chkLeakage.UseVisualStyleBackColor = true;
            // 
            // chkOpened
            // 
            this.chkOpened.AutoSize = true;
            this.chkOpened.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkOpened.Location = new System.Drawing.Point(261, 93);
            this.chkOpened.Name = "chkOpened";
            this.chkOpened.Size = new System.Drawing.Size(85, 23);
            this.chkOpened.TabIndex = 8;
            this.chkOpened.Text = "OPENED";
            this.chkOpened.UseVisualStyleBackColor = true;
            // 
            // chkTorn
            // 
            this.chkTorn.AutoSize = true;
            this.chkTorn.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkTorn.Location = new System.Drawing.Point(42, 122);
            this.chkTorn.Name = "chkTorn";
            this.chkTorn.Size = new System.Drawing.Size(67, 23);
            this.chkTorn.TabIndex = 3;
            this.chkTorn.Text = "TORN";
            this.chkTorn.UseVisualStyleBackColor = true;
            // 
            // chkShortWgt
            // 
            this.chkShortWgt.AutoSize = true;
            this.chkShortWgt.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkShortWgt.Location = new System.Drawing.Point(261, 64);
            this.chkShortWgt.Name = "chkShortWgt";
            this.chkShortWgt.Size = new System.Drawing.Size(111, 23);
            this.chkShortWgt.TabIndex = 7;
            this.chkShortWgt.Text = "SHORT WGT";
            this.chkShortWgt.UseVisualStyleBackColor = true;
            // 
            // chkDamaged
            // 
            this.chkDamaged.AutoSize = true;
            this.chkDamaged.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkDamaged.Location = new System.Drawing.Point(42, 93);
            this.chkDamaged.Name = "chkDamaged";
            this.chkDamaged.Size = new System.Drawing.Size(100, 23);
            this.chkDamaged.TabIndex = 2;
            this.chkDamaged.Text = "DAMAGED";
            this.chkDamaged.UseVisualStyleBackColor = true;
            // 
            // chkShortPcs
            // 
            this.chkShortPcs.AutoSize = true;
            this.chkShortPcs.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkShortPcs.Location = new System.Drawing.Point(261, 35);
            this.chkShortPcs.Name = "chkShortPcs";
            this.chkShortPcs.Size = new System.Drawing.Size(103, 23);
            this.chkShortPcs.TabIndex = 6;
            this.chkShortPcs.Text = "SHORT PCS";
            this.chkShortPcs.UseVisualStyleBackColor = true;
            // 
            // chkBH
            // 
            this.chkBH.AutoSize = true;
            this.chkBH.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkBH.Location = new System.Drawing.Point(42, 64);
            this.chkBH.Name = "chkBH";
            this.chkBH.Size = new System.Drawing.Size(47, 23);
            this.chkBH.TabIndex = 1;
            this.chkBH.Text = "BH";
            this.chkBH.UseVisualStyleBackColor = true;
            // 
            // chkCnic
            // 
            this.chkCnic.AutoSize = true;
            this.chkCnic.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCnic.Location = new System.Drawing.Point(42, 35);
            this.chkCnic.Name = "chkCnic";
            this.chkCnic.Size = new System.Drawing.Size(59, 23);
            this.chkCnic.TabIndex = 0;
            this.chkCnic.Text = "CNIC";
            this.chkCnic.UseVisualStyleBackColor = true;
            // 
            // btnCancelSpecialInstruction
            // 
            this.btnCancelSpecialInstruction.BackColor = System.Drawing.Color.Gainsboro;
            this.btnCancelSpecialInstruction.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            this.btnCancelSpecialInstruction.Location = new System.Drawing.Point(196, 246);
            this.btnCancelSpecialInstruction.Name = "btnCancelSpecialInstruction";
            this.btnCancelSpecialInstruction.Size = new System.Drawing.Size(100, 36);
            this.btnCancelSpecialInstruction.TabIndex = 100;
            this.btnCancelSpecialInstruction.Text = "Cancel";
            this.btnCancelSpecialInstruction.UseVisualStyleBackColor = false;
            this.btnCancelSpecialInstruction.Click += new System.EventHandler(this.btnCancelSpecialInstruction_Click);
            // 
            // btnSpecialInstruction
            // 
            this.btnSpecialInstruction.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(193)))), ((int)(((byte)(7)))));
            this.btnSpecialInstruction.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSpecialInstruction.Location = new System.Drawing.Point(302, 246);
            this.btnSpecialInstruction.Name = "btnSpecialInstruction";
            this.btnSpecialInstruction.Size = new System.Drawing.Size(100, 36);
            this.btnSpecialInstruction.TabIndex = 12;
            this.btnSpecialInstruction.Text = "Save";
            this.btnSpecialInstruction.UseVisualStyleBackColor = false;
            this.btnSpecialInstruction.Click += new System.EventHandler(this.btnSpecialInstruction_Click);
            // 
            // frmMultiselect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(490, 340);
            this.Controls.Add(this.grpMultiSelect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmMultiselect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmMultiselect";
            this.Load += new System.EventHandler(this.frmMultiselect_Load);
            this.grpMultiSelect.ResumeLayout(false);
            this.grpMultiSelect.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpMultiSelect;
        private System.Windows.Forms.CheckBox chkOther;
        private System.Windows.Forms.CheckBox chkSpoil;
        private System.Windows.Forms.CheckBox chkBad;
        private System.Windows.Forms.CheckBox chkWet;
        private System.Windows.Forms.CheckBox chkLeakage;
        private System.Windows.Forms.CheckBox chkOpened;
        private System.Windows.Forms.CheckBox chkTorn;
        private System.Windows.Forms.CheckBox chkShortWgt;
        private System.Windows.Forms.CheckBox chkDamaged;
        private System.Windows.Forms.CheckBox chkShortPcs;
        private System.Windows.Forms.CheckBox chkBH;
        private System.Windows.Forms.CheckBox chkCnic;
        private System.Windows.Forms.Button btnCancelSpecialInstruction;
        private System.Windows.Forms.Button btnSpecialInstruction;
    }
}
