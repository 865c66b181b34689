/*
 * Feeds the Brararex console one command per line through Programs.Console, in a fresh folder, and
 * checks its text output. Registers, memory dumps, file loading, help and the jcc and jasm
 * commands are checked directly. The instruction set is checked by assembling small programs with
 * BrararexAssembler and saving their machine code into the same folder. The console then loads and
 * runs each program, and its registers and flags are read back.
 */
using System;
using System.IO;
using Brararex.Hardware;
using Xunit;

namespace Brararex.Tests
{
    public class ConsoleTests
    {
        readonly string dir = Programs.NewFolder();

        [Fact]
        public void AluRegisterIsSetAndShownInHexAndBinary()
        {
            // $1234 in 16-bit binary is 0001 0010 0011 0100.
            string output = Programs.Console(".alu $1234\n.alu", dir);

            Assert.Contains("Brararex Console V0.1 (11-Aug-2009)", output);
            Assert.Contains("ALUr=1234 (0001001000110100)", output);
        }

        [Fact]
        public void DataFieldsShowThePsrInBinary()
        {
            // $8003 sets the top bit and the two lowest bits.
            string output = Programs.Console(".psr $8003\ndf", dir);

            Assert.Contains("PSR=1000000000000011", output);
        }

        [Fact]
        public void LoadReportsBadLinesAndTheNewPcAndLoadsTheRest()
        {
            Programs.WriteFile(dir, "bad.mc", "ORG $0200\nLPC $0200\n1234\nxyz\n5678\nORG\n");
            File.WriteAllText(Path.Combine(dir, "crlf.mc"), "ORG $0300\r\n4321\r\n");

            string output = Programs.Console("load bad.mc\nmd $200 2\nload crlf.mc\nmd $300 1", dir);

            Assert.Contains("PC=0200", output);
            Assert.Contains("Invalid data value at line 4", output);
            Assert.Contains("Invalid data value at line 6", output);
            Assert.Contains("0200 : 1234 5678", output);
            // a file with CR LF line ends loads too
            Assert.Contains("0300 : 4321", output);
        }

        [Fact]
        public void LoadOfAMissingFileSaysSo()
        {
            Assert.Contains("File [none.mc] does not exist in local or environment directory",
                Programs.Console("load none.mc", dir));
        }

        [Fact]
        public void MemoryDumpOffARowBoundaryStartsWithItsAddress()
        {
            // bf fills $100 to $10f with aaaa. md $103 5 fits on one row, since rows break at
            // multiples of eight, while $106 gives a row of two, then 0108. With no length, ten
            // words are shown: seven from 0101 to 0107 and three from 0108.
            string output = Programs.Console("bf $100 $10f $aaaa\nmd $103 5\nmd $106 4\nmd $101", dir);

            Assert.Contains("0103 : aaaa aaaa aaaa aaaa aaaa \n", output);
            // a row still breaks at a multiple of eight
            Assert.Contains("0106 : aaaa aaaa \n0108 : aaaa aaaa \n", output);
            // with no length, ten words
            Assert.Contains("0101 : aaaa aaaa aaaa aaaa aaaa aaaa aaaa \n0108 : aaaa aaaa aaaa \n", output);
        }

        // ---- the instruction set ----------------------------------------------------------------

        /// <summary>Assembles source as the assembler window does and saves the machine code.</summary>
        string Assemble(string source, string name)
        {
            // Fails the test on any assembly error, then saves the code and returns its name
            // relative to the folder for the console's load command.
            string src = Programs.WriteFile(dir, name + ".src", source);
            BrararexAssembler assembler = new BrararexAssembler();
            assembler.loadFirmware(Programs.Data + "firmware.frm");
            assembler.loadAssemblyCode(src);
            assembler.setOutputToMachineCode(true);
            assembler.assemble();
            Assert.Equal(0, assembler.Errors);
            assembler.performSave(Path.Combine(dir, name + ".mc"));
            return name + ".mc";
        }

        [Fact]
        public void AProgramUsingBasicIoPrintsBothStringsAndHalts()
        {
            // Both strings are printed by putstring, which USE brings in from basicio.lib, after
            // USP is set for the subroutine calls.
            string mc = Assemble(
                "        ORG  $0100\n" +
                "        LPC  $0100\n" +
                "        MOVE #$00DF,USP\n" +
                "        MOVE #first,D0\n" +
                "        JSR  putstring\n" +
                "        MOVE #second,D0\n" +
                "        JSR  putstring\n" +
                "        HALT\n" +
                "first   DC.B 'Hello, ',0\n" +
                "second  DC.B 'odd world',0\n" +
                "        USE  basicio.lib\n", "hello");

            string output = Programs.Console("load " + mc + "\nrun", dir);

            Assert.Contains("Hello, odd world", output);
            Assert.Contains("Processor halted at : 010c", output);
        }

        [Fact]
        public void TheDefaultFirmwareIsListedWithItsMicrocodeAndComment()
        {
            // view lists opcodes with mnemonics, vmic $07 shows the description and microcode of
            // JMP, and comment prints the firmware's header text.
            string output = Programs.Console("view\nvmic $07\nvmic2 $09\ncomment", dir);

            Assert.Contains("00 HALT", output);
            Assert.Contains("07 JMP addr", output);
            Assert.Contains("38 BVC dis", output);
            Assert.Contains("Mnemonic \"JMP addr\"\nDescription \"PC <- addr\"\npc<-[ir(operand)]\n", output);
            Assert.Contains("mdr<-[psr]            * MDR keeps PSR while USP moves", output);
            Assert.Contains("[* Brararex instruction set, V0.1\n", output);
            Assert.DoesNotContain("Invalid microinstruction", output);
        }

        [Fact]
        public void BranchesLandOnTheirLabels()
        {
            // BRA skips the D7 move. The loop runs INC and DEC three times, with BNE taken twice,
            // leaving D0 at 0 and D1 at 3. BEQ done sees Z from the last DEC and skips D6. CMP
            // #0,D1 clears Z, so BEQ wrong falls through and D5 becomes 1.
            string mc = Assemble(
                "        ORG  $0100\n" +
                "        LPC  $0100\n" +
                "        MOVE #3,D0\n" +
                "        BRA  fwd\n" +
                "        MOVE #$0BAD,D7         * jumped over\n" +
                "fwd     INC  D1\n" +
                "        DEC  D0\n" +
                "        BNE  fwd               * backward, taken twice\n" +
                "        BEQ  done              * taken\n" +
                "        MOVE #$0BAD,D6\n" +
                "done    CMP  #0,D1\n" +
                "        BEQ  wrong             * not taken\n" +
                "        MOVE #1,D5\n" +
                "wrong   HALT\n", "branch");

            string output = Programs.Console("load " + mc + "\nrun\n.d0\n.d1\n.d5\n.d6\n.d7", dir);

            Assert.Contains("D0=0000", output);
            Assert.Contains("D1=0003", output);
            Assert.Contains("D5=0001", output);
            Assert.Contains("D6=0000", output);
            Assert.Contains("D7=0000", output);
        }

        [Fact]
        public void JsrAndRtsReturnToTheCallerAndKeepTheFlags()
        {
            // FFFF minus 1 is FFFE, which gives N=1 and Z=0. The reads after HALT show those flags
            // survive JSR and RTS, and USP is back at 00DF once RTS pops what JSR pushed.
            string mc = Assemble(
                "        ORG  $0100\n" +
                "        LPC  $0100\n" +
                "        MOVE #$00DF,USP\n" +
                "        MOVE #$FFFF,D0\n" +
                "        CMP  #1,D0             * N = 1, C = 1 (no borrow), Z = 0\n" +
                "        JSR  sub\n" +
                "        MOVE #7,D3\n" +
                "        HALT\n" +
                "sub     MOVE #5,D2\n" +
                "        RTS\n", "call");

            string output = Programs.Console("load " + mc + "\nrun\n.d2\n.d3\n.usp\n.n\n.z\n.c", dir);

            Assert.Contains("D2=0005", output);
            Assert.Contains("D3=0007", output);
            Assert.Contains("USP=00df", output);
            Assert.Contains("N=1", output);
            Assert.Contains("Z=0", output);
            Assert.Contains("C=1", output);
        }

        [Fact]
        public void AddSetsOverflowAndCarry()
        {
            // 7FFF+1 = 8000 crosses the signed limit, so V=1 and N=1, with no carry out, so C=0.
            // FFFF+1 wraps to 0000, so C=1 and Z=1; V=0 because -1+1 = 0 is in range.
            string signed = Assemble("        ORG $0100\n        LPC $0100\n" +
                "        MOVE #$7FFF,D0\n        ADD #1,D0\n        HALT\n", "signed");
            string unsigned = Assemble("        ORG $0100\n        LPC $0100\n" +
                "        MOVE #$FFFF,D1\n        MOVE #1,D2\n        ADD D2,D1\n        HALT\n", "unsigned");

            string output = Programs.Console("load " + signed + "\nrun\n.d0\n.v\n.n\n.c\n" +
                "load " + unsigned + "\nrun\n.d1\n.v\n.z\n.c", dir);

            // Splitting at "D1=" leaves the first run in parts[0], and parts[1] starts with D1's
            // value.
            string[] parts = output.Split(new string[] { "D1=" }, StringSplitOptions.None);
            Assert.Contains("D0=8000", parts[0]);
            Assert.Contains("V=1", parts[0]);
            Assert.Contains("N=1", parts[0]);
            Assert.Contains("C=0", parts[0]);
            Assert.StartsWith("0000", parts[1]);
            Assert.Contains("V=0", parts[1]);
            Assert.Contains("Z=1", parts[1]);
            Assert.Contains("C=1", parts[1]);
        }

        [Fact]
        public void AnNmiGoesThroughTheInterruptCycleToTheResetJump()
        {
            // All checks use Contains, so they show each value appears somewhere in the output,
            // not which trace printed it.
            string output = Programs.Console("vec 7\n.i 1\ntrace\nmd $fffe 2\ntrace", dir);

            // the ROM's JMP ran, then the interrupt pushed PSR and PC and jumped through $0037
            Assert.Contains("PC=0000", output);
            Assert.Contains("SSP=fffe", output);
            Assert.Contains("fffe : 0100 0700", output);
            Assert.Contains("PC=0100", output);
        }

        // ---- help -------------------------------------------------------------------------------

        [Fact]
        public void HelpShowsItsTopics()
        {
            // A bare help lists the commands, and an unknown topic gets a fixed reply.
            string output = Programs.Console("help\nhelp md\nhelp l\nabout\nhelp nosuchtopic", dir);

            Assert.Contains("Brararex Console commands", output);
            Assert.Contains("toggle io|graphics|clock|rom", output);
            Assert.Contains("md addr [len] [dis|nodis] [file=name]\n  Shows len words", output);
            Assert.Contains("load file\n  Loads a machine code file", output);
            Assert.Contains("Brararex Console: the command line", output);
            Assert.Contains("No help on that subject", output);
        }

        // ---- jcc and jasm -----------------------------------------------------------------------

        [Fact]
        public void CompiledAndAssembledProgramRunsAndInitialisesItsVariables()
        {
            // jcc writes the assembly source and jasm its machine code. md $117 2 then reads total
            // (42 is $002A) and on (true is 1), each on its own row, since $0118 is a multiple of
            // eight.
            Programs.WriteFile(dir, "vars.cmm", "int total = 42;\nbool on = true;\n{\n}\n");

            string output = Programs.Console("jcc vars.cmm vars.src\njasm vars.src vars.mc\n" +
                "load vars.mc\nrun\nmd $117 2", dir);

            Assert.Contains("Compiled with no errors", output);
            Assert.Contains("Assembly completed with 0 errors", output);
            Assert.Contains("Processor halted at", output);
            // total and on follow the two error message strings
            Assert.Contains("0117 : 002a \n0118 : 0001", output);
        }

        [Fact]
        public void JccAndJasmRefuseMissingFilesAndWrongArguments()
        {
            Programs.WriteFile(dir, "bad.cmm", "int x = ;\n{ }\n");

            // Of the five commands, only "jcc a.cmm" and "jasm a.src" lack an argument, so
            // splitting at the message yields three parts. Neither out.src nor out.mc may exist
            // after the failed runs.
            string[] run = Programs.Run("console.exe", "",
                "jcc none.cmm out.src\njcc bad.cmm out.src\njcc a.cmm\njasm none.src out.mc\njasm a.src\nquit\n", dir);

            Assert.Contains("Source file does not exist", run[0]);
            Assert.Contains("-- line 1 col 9: uint expected", run[1]);
            Assert.Contains("Compilation failed with 1 error", run[0]);
            Assert.False(File.Exists(Path.Combine(dir, "out.src")));
            Assert.Contains("File [none.src] not found in local or environment locations", run[1]);
            Assert.False(File.Exists(Path.Combine(dir, "out.mc")));
            Assert.Equal(2, run[0].Split(new string[] { "Incorrect number of parameters" }, StringSplitOptions.None).Length - 1);
        }
    }
}
