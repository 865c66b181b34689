/*
 * Shows appended text one line per list item in a fixed tool window with selection disabled;
 * callers append through addText, and Close only hides the window.
 */
namespace Brararex.FirmwareBuilder
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    public class formFirmware : Form
    {
        private System.Windows.Forms.Button buttonFirmwareClose;
        private System.Windows.Forms.ListBox listFirmware;

        protected override void Dispose(bool disposing)
        {
            this.Hide();
        }

        private void InitializeComponent()
        {
            this.buttonFirmwareClose = new System.Windows.Forms.Button();
            this.listFirmware = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // buttonFirmwareClose
            // 
            this.buttonFirmwareClose.Location = new System.Drawing.Point(200, 599);
            this.buttonFirmwareClose.Name = "buttonFirmwareClose";
            this.buttonFirmwareClose.Size = new System.Drawing.Size(75, 23);
            this.buttonFirmwareClose.TabIndex = 0;
            this.buttonFirmwareClose.Text = "Close";
            this.buttonFirmwareClose.UseVisualStyleBackColor = true;
            this.buttonFirmwareClose.Click += new System.EventHandler(this.buttonFirmwareClose_Click);
            // 
            // listFirmware
            // 
            this.listFirmware.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listFirmware.FormattingEnabled = true;
            this.listFirmware.ItemHeight = 16;
            this.listFirmware.Location = new System.Drawing.Point(13, 13);
            this.listFirmware.Name = "listFirmware";
            this.listFirmware.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.listFirmware.Size = new System.Drawing.Size(262, 580);
            this.listFirmware.TabIndex = 1;
            // 
            // formFirmware
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(287, 633);
            this.Controls.Add(this.listFirmware);
            this.Controls.Add(this.buttonFirmwareClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "formFirmware";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = " Firmware List";
            this.ResumeLayout(false);
        }

        public formFirmware()
        {
            InitializeComponent();
        }

        private void buttonFirmwareClose_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        public void addText(string s)
        {
            string[] lines = new string[] { };                
            // Splits only on CRLF and keeps empty entries, so "a\r\nb\r\n" adds "a", "b" and an
            // empty item, while a lone \n stays inside its item.
            lines = s.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            for (int i = 0; i < lines.Length; i++)
            {
                listFirmware.Items.Add(lines[i]);
            }
        }
    }
}
