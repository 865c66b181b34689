namespace Brararex.FirmwareBuilder
{
    using System;
    using System.Windows.Forms;
    using Brararex.Hardware;

    /// <summary>
    /// Example: lists the default instruction set in the firmware list dialog.
    /// </summary>
    public class FirmwareList
    {
        [STAThread]
        static void Main()
        {
            Messages messages = new Messages();
            CPU cpu = new CPU(ref messages);
            string firmware = "firmware.frm";
            supportMethods.updateFileLocation(ref firmware, globalConstants.envName);
            cpu.LoadFirmware(firmware);

            formFirmware form = new formFirmware();
            form.addText(String.Join("\r\n", cpu.GetInstructionSetDetails()));
            // Close hides the dialog, which ends ShowDialog
            form.ShowDialog();
        }
    }
}
