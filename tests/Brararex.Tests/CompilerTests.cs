/*
 * Runs the C-- compiler in two ways. One is scmm.exe through Programs.Run, checking the printed
 * listing, error lines and command-line handling. The other is Compile, which feeds a file
 * straight to Scanner and Parser. The output shows string declarations becoming DC.B lines, other
 * declarations reserving a word that main initialises, and each assignment becoming an ASSIGN line
 * of its expression tokens; cin, cout and the if and while conditions add nothing.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Brararex.Tests
{
    public class CompilerTests
    {
        readonly string dir = Programs.NewFolder();

        const string Program =
            "// every declaration form\n" +
            "const bool yes = true;\n" +
            "const string greet = \"Hello world\";\n" +
            "const int ten = 10;\n" +
            "bool flag;\n" +
            "bool on = true;\n" +
            "string empty;\n" +
            "int count;\n" +
            "int total = 42;\n" +
            "{\n" +
            "  total = (count + 3) * ten;\n" +
            "  cin >> count;\n" +
            "  cout << total;\n" +
            "  if (count < ten) { count = count + 1; } else count = 0;\n" +
            "  while (!flag) flag = true;\n" +
            "}\n";

        [Fact]
        public void ScmmPrintsTheListingOfAProgram()
        {
            Programs.WriteFile(dir, "a.cmm", Program);

            string[] run = Programs.Run("scmm.exe", "a.cmm", "", dir);

            // run[0] carries the listing and run[1] the status and error lines.
            Assert.Equal("Compiled with no errors\n", run[1]);
            string listing = run[0];
            Assert.StartsWith("* Brararex C-- Cross Compiler\n", listing);
            Assert.Contains("\tORG  $0100\n\tLPC  $0100\n\tMOVE #$DF,USP\n\tJMP  main\n", listing);
            // Strings become DC.B with single quotes and a 0 terminator, and every other
            // declaration reserves one word.
            Assert.Contains("yes\t DS.W 1\ngreet\t DC.B  'Hello world',0\nten\t DS.W 1\nflag\t DS.W 1\n" +
                "on\t DS.W 1\nempty\t DC.B  '',0\ncount\t DS.W 1\ntotal\t DS.W 1\nmain\n", listing);
            // initialisations in declaration order; the constant 10 is decimal
            Assert.Contains("\tMOVE #^1,D0\n\tMOVE D0,yes\n\tMOVE #^10,D0\n\tMOVE D0,ten\n" +
                "\tMOVE #^0,D0\n\tMOVE D0,flag\n\tMOVE #^1,D0\n\tMOVE D0,on\n" +
                "\tMOVE #^0,D0\n\tMOVE D0,count\n\tMOVE #^42,D0\n\tMOVE D0,total\n", listing);
            // Each assignment gives one ASSIGN line, in source order, with nothing printed for the
            // statements around it.
            Assert.Contains("ASSIGN [total][( count + 3 ) * ten]\nASSIGN [count][count + 1]\n" +
                "ASSIGN [count][0]\nASSIGN [flag][true]\n\tHALT\n", listing);
            Assert.Contains("\tUSE  basicio.lib\n", listing);
        }

        [Fact]
        public void ScmmReportsEverySyntaxErrorAndPrintsNoListing()
        {
            Programs.WriteFile(dir, "bad.cmm", "int x = ;\nbool b;\n{\n  x = 1\n}\n");

            string[] run = Programs.Run("scmm.exe", "bad.cmm", "", dir);

            // A failed compile prints no listing at all.
            Assert.Equal("", run[0]);
            Assert.Equal("-- line 1 col 9: uint expected\n-- line 5 col 1: \";\" expected\n" +
                "Compilation failed with 2 errors\n", run[1]);
        }

        [Fact]
        public void ScmmCommandLine()
        {
            Programs.WriteFile(dir, "a.cmm", "{ }\n");

            Assert.Contains("scmm [ (srcfile | /h*elp | /? ) ]", Programs.Run("scmm.exe", "", "", dir)[0]);
            Assert.Contains("scmm [ (srcfile | /h*elp | /? ) ]", Programs.Run("scmm.exe", "/h", "", dir)[0]);
            Assert.Equal("Source file does not exist\n", Programs.Run("scmm.exe", "none.cmm", "", dir)[1]);
            // An unknown parameter is reported, and compilation still goes ahead.
            Assert.Equal("Unknown parameter [x=1]\nCompiled with no errors\n",
                Programs.Run("scmm.exe", "a.cmm x=1", "", dir)[1]);
        }

        /// <summary>Parses source as scmm does; returns the listing and the error lines.</summary>
        string[] Compile(string source, byte[] prefix = null)
        {
            // Writes the optional prefix bytes ahead of the UTF-8 text, so a test can put the
            // UTF-8 mark first.
            string path = Path.Combine(dir, "t.cmm");
            byte[] text = Encoding.UTF8.GetBytes(source);
            using (FileStream f = File.Create(path))
            {
                if (prefix != null)
                    f.Write(prefix, 0, prefix.Length);
                f.Write(text, 0, text.Length);
            }
            Parser parser = new Parser(new Scanner(path));
            StringWriter errors = new StringWriter();
            // Redirected so error lines come back in the result instead of being printed.
            parser.errors.errorStream = errors;
            parser.Parse();
            return new string[] { parser.gen.getOutput(), errors.ToString().Replace("\r\n", "\n") };
        }

        [Fact]
        public void ScannerSkipsCommentsAndKeepsStringsWhole()
        {
            string[] result = Compile(
                "string a = \"x // y /* z\"; // a \"comment\" */\n" +
                "/* spans\n lines \"quoted\" ** */ string b = \"cafe\";\n" +
                "int c = 7;{}");

            Assert.Equal("", result[1]);
            Assert.Contains("a\t DC.B  'x // y /* z',0\nb\t DC.B  'cafe',0\nc\t DS.W 1\n", result[0]);

            // with the UTF-8 mark, the two bytes of the accent are one character
            result = Compile("string b = \"caf\u00e9\";{}", new byte[] { 0xEF, 0xBB, 0xBF });
            Assert.Contains("b\t DC.B  'caf\u00e9',0\n", result[0]);

            // a string may not run past its line
            result = Compile("string s = \"open\n\";{}");
            // The scanner stops the string at the line end and returns it as an unknown symbol.
            // Expect(3) therefore fails at the token's start, the opening quote at col 12.
            Assert.Contains("-- line 1 col 12: stringlit expected", result[1]);
        }

        [Fact]
        public void NestedIfElseAndWhileAreChecked()
        {
            string[] result = Compile(
                "int x; bool a; bool b;\n" +
                "{ if (a) if (b) x = 1; else x = 2; while (x < 3) { while (b) { x = x + 1; } } }");

            Assert.Equal("", result[1]);
            // The else belongs to if (b), and both nested whiles parse without error.
            Assert.Contains("ASSIGN [x][1]\nASSIGN [x][2]\nASSIGN [x][x + 1]\n", result[0]);

            result = Compile("int x;\n{ if x) x = 1; else { } }");
            // Only one error is reported: the missing '(' consumes nothing, Expression then reads
            // x, and the rest parses normally.
            Assert.Equal("-- line 2 col 6: \"(\" expected\n", result[1]);
        }

        [Fact]
        public void ExpressionsTakeEveryOperator()
        {
            // The scanner makes a lone '&' an unknown symbol, and Expression stops before it.
            // Expect(4) reports at col 9, and the Expects that fail after it in Block and Parse
            // find errDist still 0, so they stay silent.
            string[] result = Compile(
                "int x;\n{ x = -a * b / c % d && e + f - g || !h < (i);\n" +
                "  x = a <= b; x = a == b; x = a >= b; x = a > b; x = +a != \"s\";\n" +
                "  x = a & b; }");

            // Unary minus, plus and '!' come out as separate tokens, and a string literal is
            // accepted as a Factor.
            Assert.Contains("ASSIGN [x][- a * b / c % d && e + f - g || ! h < ( i )]\n" +
                "ASSIGN [x][a <= b]\nASSIGN [x][a == b]\nASSIGN [x][a >= b]\nASSIGN [x][a > b]\n" +
                "ASSIGN [x][+ a != \"s\"]\n", result[0]);
            // a lone & is no operator
            Assert.Equal("-- line 4 col 9: \";\" expected\n", result[1]);
        }
    }
}
