namespace AssemblerGUI
{
    partial class AssemblerGUI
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
            this.buttonOpen = new System.Windows.Forms.Button();
            this.textDisplay = new System.Windows.Forms.TextBox();
            this.labelVersion = new System.Windows.Forms.Label();
            this.buttonFirmware = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonAssemble = new System.Windows.Forms.Button();
            this.checkBoxMachineCode = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonOpen
            // 
            this.buttonOpen.Location = new System.Drawing.Point(16, 12);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(109, 23);
            this.buttonOpen.TabIndex = 0;
            this.buttonOpen.Text = "Open Source File ...";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // textDisplay
            // 
            this.textDisplay.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDisplay.Location = new System.Drawing.Point(16, 64);
            this.textDisplay.Multiline = true;
            this.textDisplay.Name = "textDisplay";
            this.textDisplay.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textDisplay.Size = new System.Drawing.Size(772, 469);
            this.textDisplay.TabIndex = 1;
            this.textDisplay.WordWrap = false;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(13, 536);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(35, 13);
            this.labelVersion.TabIndex = 6;
            this.labelVersion.Text = "label1";
            // 
            // buttonFirmware
            // 
            this.buttonFirmware.Location = new System.Drawing.Point(16, 35);
            this.buttonFirmware.Name = "buttonFirmware";
            this.buttonFirmware.Size = new System.Drawing.Size(111, 23);
            this.buttonFirmware.TabIndex = 7;
            this.buttonFirmware.Text = "Load firmware...";
            this.buttonFirmware.UseVisualStyleBackColor = true;
            this.buttonFirmware.Visible = false;
            this.buttonFirmware.Click += new System.EventHandler(this.buttonFirmware_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(212, 12);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 11;
            this.buttonSave.Text = "Save As ...";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonAssemble
            // 
            this.buttonAssemble.Location = new System.Drawing.Point(131, 12);
            this.buttonAssemble.Name = "buttonAssemble";
            this.buttonAssemble.Size = new System.Drawing.Size(75, 23);
            this.buttonAssemble.TabIndex = 20;
            this.buttonAssemble.Text = "Assemble";
            this.buttonAssemble.UseVisualStyleBackColor = true;
            this.buttonAssemble.Click += new System.EventHandler(this.buttonAssemble_Click);
            // 
            // checkBoxMachineCode
            // 
            this.checkBoxMachineCode.AutoSize = true;
            this.checkBoxMachineCode.Location = new System.Drawing.Point(133, 39);
            this.checkBoxMachineCode.Name = "checkBoxMachineCode";
            this.checkBoxMachineCode.Size = new System.Drawing.Size(95, 17);
            this.checkBoxMachineCode.TabIndex = 22;
            this.checkBoxMachineCode.Text = "Machine Code";
            this.checkBoxMachineCode.UseVisualStyleBackColor = true;
            this.checkBoxMachineCode.CheckedChanged += new System.EventHandler(this.buttonMachineCodeChange);
            // 
            // AssemblerGUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(806, 561);
            this.Controls.Add(this.checkBoxMachineCode);
            this.Controls.Add(this.buttonAssemble);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonFirmware);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.textDisplay);
            this.Controls.Add(this.buttonOpen);
            this.Name = "AssemblerGUI";
            this.Text = "Brararex Assembler GUI";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonOpen;
        private System.Windows.Forms.TextBox textDisplay;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Button buttonFirmware;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonAssemble;
        private System.Windows.Forms.CheckBox checkBoxMachineCode;
    }
}
