/*
 * Loads the default firmware into a CPU and hands its instruction set details, joined with CR LF,
 * to formFirmware.addText. Two more lines are then added, to check that each line becomes one item
 * of the dialog's only ListBox and that a later call appends rather than replaces.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Brararex.FirmwareBuilder;
using Brararex.Hardware;
using Xunit;

namespace Brararex.Tests
{
    public class FirmwareListTests
    {
        [Fact]
        public void AddTextListsEachLineOnceAndAppends()
        {
            Messages messages = new Messages();
            CPU cpu = new CPU(ref messages);
            cpu.LoadFirmware(Programs.Data + "firmware.frm");
            string[] details = cpu.GetInstructionSetDetails();

            using (formFirmware form = new formFirmware())
            {
                ListBox list = form.Controls.OfType<ListBox>().Single();
                form.addText(String.Join("\r\n", details));
                form.addText("one\r\ntwo");

                Assert.Equal(details.Concat(new string[] { "one", "two" }), list.Items.Cast<string>());
                Assert.Equal("07 JMP addr            PC <- addr", list.Items[8]);
            }
        }
    }
}
