using System;
using System.Windows.Forms;
using Brararex.Hardware;

namespace AssemblerGUI
{
    /// <summary>
    ///This is the base assembler GUI class
    /// </summary>
    public partial class AssemblerGUI : Form
    {
        //instatiate the assembler.
        BrararexAssembler assembler;

        /// <summary>
        /// Constructor 
        /// </summary>
        public AssemblerGUI()
        {
            // Controls such as labelVersion only exist after this call, so it must stay first.
            InitializeComponent();
            // The assembler must exist before the firmware load below.
            assembler = new BrararexAssembler();

            //do some simple screen setup.
            labelVersion.Text = "Copyright (c) 2009, Jane Doe V0.1 (11-Aug-2009)";

            //set firmware location.
            string firmware = "firmware.frm";
            // The path is passed by ref, so this call may replace it before it is loaded.
            supportMethods.updateFileLocation(ref firmware, globalConstants.envName);
            // Firmware is loaded at start-up because the firmware button is hidden, so this is the
            // only load a user gets by default.
            assembler.loadFirmware(firmware);
        }

        //load firmware file.
        private void buttonFirmware_Click(object sender, EventArgs e)
        {

            //bring up a file open dialog.
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = "Firmware Files (*.frm)|*.frm|All Files (*.*)|*.*";
            open.Title = "Open Firmware File ...";
            if (open.ShowDialog() == DialogResult.OK)
            {
                //load a firmware file.
                assembler.loadFirmware(open.FileName);
            }
        }

        //load an assembler source file.
        private void buttonOpen_Click(object sender, EventArgs e)
        {
            //bring up a file open dialog.
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = "Assembler Source Files (*.src)|*.src|All Files (*.*)|*.*";
            open.Title = "Open Assembler Source File ...";
            if (open.ShowDialog() == DialogResult.OK) 
            {
                //clear the displayed text and load the new file.
                textDisplay.Text = "";
                assembler.loadAssemblyCode(open.FileName);
            }
        }

        //perform initial tokenisation.
        private void buttonTokenise_Click(object sender, EventArgs e)
        {
            assembler.initialTokenisation();
        }

        //code the tokens.
        private void buttonParse_Click(object sender, EventArgs e)
        {
            assembler.initialCoding();
        }

        //show tokenset.
        private void buttonShowTokens_Click(object sender, EventArgs e)
        {
            textDisplay.Text = assembler.getTokenSet();
        }

        //show machine code.
        private void buttonIntermediate_Click(object sender, EventArgs e)
        {
            textDisplay.Text = assembler.getIntermediateMachineCode();
        }

        //show PRETTY printable code.
        private void buttonPrettyPrint_Click(object sender, EventArgs e)
        {
            textDisplay.Text = assembler.prettyPrint();
        }

        //save a file.
        private void buttonSave_Click(object sender, EventArgs e)
        {
            //bring up a save dialog.
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "Assembler File|*.asm";
            save.Title = "Save an Assembler File ...";

            //save the file
            save.ShowDialog();

            // The dialog result is not checked; a cancelled dialog leaves FileName empty, and this
            // test is what skips the save.
            if (save.FileName != "")
            {
                //save entire info.
                assembler.performSave(save.FileName);
            }
        }

        //attempt to resolve DSW references
        private void buttonDSW_Click(object sender, EventArgs e)
        {
            assembler.processDSWReferences();
        }

        //process pseudo code.
        private void buttonSymbols_Click(object sender, EventArgs e)
        {
            // These three passes run in this fixed order on every click.
            assembler.processSetSymbolReferences();
            assembler.processSymbolReferences();
            assembler.processDisplacementSymbolReferences();
        }

        //show loaded code along with symbol table.
        private void buttonViewCode_Click(object sender, EventArgs e)
        {
            // The listing comes first, then a blank line, then the symbol table, all in one
            // display.
            textDisplay.Text = assembler.getIntermediateMachineCode();
            textDisplay.Text = textDisplay.Text + Environment.NewLine;
            textDisplay.Text = textDisplay.Text + assembler.getSymbolTable();
        }

        //peform an assembler action.
        private void buttonAssemble_Click(object sender, EventArgs e)
        {
            // The whole display is replaced by the result of this call.
            textDisplay.Text = assembler.assemble();
        }

        //attempt to show the machine code, if we can.
        private void buttonMachineCode_Click(object sender, EventArgs e)
        {
            textDisplay.Text = assembler.prettyPrintMachineCode();
        }

        //change from display of pretty printable to machine code.
        private void buttonMachineCodeChange(object sender, EventArgs e)
        {
            // Only the flag is changed here; the displayed text is not rebuilt until another
            // action writes to the display.
            if (checkBoxMachineCode.Checked)
            {
                assembler.setOutputToMachineCode(true);
            }
            else
            {
                assembler.setOutputToMachineCode(false);
            }
        }


    }
}
