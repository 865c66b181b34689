/*
 * Drives BrararexAssembler the way the assembler window does: it loads the firmware, loads a
 * source file written into a fresh folder, then assembles. The result is a listing, or machine
 * code after setOutputToMachineCode(true). The checks cover listing layout, machine-code text,
 * saving, directive and string encoding, and how errors are marked and counted.
 */
using System;
using System.IO;
using Brararex.Hardware;
using Xunit;

namespace Brararex.Tests
{
    public class AssemblerTests
    {
        /// <summary>
        /// Each test instance gets its own folder, so the fixed file names used here cannot collide
        /// between tests.
        /// </summary>
        readonly string dir = Programs.NewFolder();

        /// <summary>Assembles a source file as the assembler window does.</summary>
        BrararexAssembler Load(string source)
        {
            BrararexAssembler assembler = new BrararexAssembler();
            assembler.loadFirmware(Programs.Data + "firmware.frm");
            assembler.loadAssemblyCode(Programs.WriteFile(dir, "a.src", source));
            return assembler;
        }

        [Fact]
        public void ListingMachineCodeAndSave()
        {
            BrararexAssembler assembler = Load(
                "        ORG  $0100\n" +
                "        LPC  $0100\n" +
                "loop    MOVE #$0041,D1\n" +
                "        BRA  loop\n");

            string listing = assembler.assemble().Replace("\r\n", "\n");
            // A listing line is the word in hex, then "# address # source". A two-word instruction
            // puts its second word on its own line with empty source, as 0041 at 0101.
            Assert.Contains("0210      # 0100 # loop    MOVE #$0041,D1\n0041      # 0101 # \n", listing);
            // FFFC is -4 in 16 bits. That equals loop ($0100) minus $0104, the address after the
            // two-word BRA at $0102.
            Assert.Contains("3000      # 0102 #         BRA  loop\nFFFC      # 0103 # \n", listing);
            // The symbol table row pads the label with 36 dots before its address.
            Assert.Contains("#  loop " + new string('.', 36) + " 0100\n", listing);
            Assert.Contains("# Assembly completed successfully\n", listing);

            assembler.setOutputToMachineCode(true);
            string code = assembler.assemble();
            // Machine-code output keeps ORG and LPC as text lines, then gives one word per line.
            Assert.Equal("ORG $0100\nLPC $0100\n0210\n0041\n3000\nFFFC\n", code.Replace("\r\n", "\n"));

            string saved = Path.Combine(dir, "a.asm");
            // The saved file must equal the text of the last assemble call, the machine code.
            assembler.performSave(saved);
            Assert.Equal(code, File.ReadAllText(saved));

            // a source with CR LF line ends gives the same code
            string source = Path.Combine(dir, "a.src");
            // The same assembler object is reloaded from the rewritten file, so the output must
            // not depend on CR LF line ends.
            File.WriteAllText(source, File.ReadAllText(source).Replace("\n", "\r\n"));
            assembler.loadAssemblyCode(source);
            Assert.Equal(code, assembler.assemble());
        }

        [Fact]
        public void DirectivesLabelsAndUse()
        {
            string lib = Programs.WriteFile(dir, "lib.src", "        NOP\n");
            BrararexAssembler assembler = Load(
                "size    EQU  3\n" +
                "        ORG  $0200\n" +
                "        LPC  $0204\n" +
                "        DC.B 'AB',1             * it's two letters\n" +
                "        DC.B 'a\\tb\\n',0\n" +
                "        DC.B 'it\\'s'\n" +
                "        DC.B 'a\\\\n',0           * an escaped backslash, then n\n" +
                "        DC.B 'a\\\\',0            * ends in a backslash\n" +
                "table   DC.W 5,#table,#size\n" +
                "buf     DS.W #size\n" +
                "        DS.W 2\n" +
                "start\n" +
                "        JMP  start\n" +
                "        USE  " + lib + "\n");
            assembler.setOutputToMachineCode(true);

            // DC.B packs two bytes a word and pads an odd count with 00, so 'AB',1 gives 4142 0100
            // and 'a\\',0 gives 615C 0000. The five DC.B lines fill $0200 to $020A, so table is
            // $020B and #table emits 020B. DS.W #size reserves three zero words and DS.W 2 two
            // more, which leaves start at $0213; JMP start carries 0213 after its 0700.
            Assert.Equal("ORG $0200\nLPC $0204\n4142\n0100\n6109\n620A\n0000\n6974\n2773\n615C\n6E00\n615C\n0000\n" +
                "0005\n020B\n0003\n0000\n0000\n0000\n0000\n0000\n0700\n0213\n0100\n0000\n",
                assembler.assemble().Replace("\r\n", "\n"));
            Assert.Equal(0, assembler.Errors);
        }

        [Fact]
        public void ErrorsAreMarkedAndCounted()
        {
            // Each of the six lines after the first holds one fault, in listing order: a second
            // EQU for dup, an unknown mnemonic, a G in hex data, a space after the comma, an
            // undefined label, and a euro sign that is not one byte.
            BrararexAssembler assembler = Load(
                "dup     EQU  1\n" +
                "dup     EQU  2\n" +
                "        FOO  D0\n" +
                "        DC.W $12G4\n" +
                "        MOVE #1, D0\n" +
                "        JMP  nowhere\n" +
                "        DC.B 'a\u20ACb'\n");

            string listing = assembler.assemble();

            Assert.Contains("# Error : Duplicate symbol in EQU", listing);
            Assert.Contains("# Error : unknown instruction", listing);
            Assert.Contains("# Error : data is not a 16-bit number", listing);
            Assert.Contains("# Error : wrong number of tokens on line", listing);
            Assert.Contains("# Error : Invalid string reference nowhere", listing);
            Assert.Contains("# Error : DC.B value not a valid byte", listing);
            Assert.Contains("# Assembly completed with 6 errors", listing);
            Assert.Equal(6, assembler.Errors);
        }
    }
}
