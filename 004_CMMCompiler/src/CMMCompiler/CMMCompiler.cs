/*
 * Command-line entry point that compiles one source file and prints the generated assembly. The
 * first argument is either a help switch, after synonym conversion, or the source file name. Any
 * further arguments are split at "=" and reported as unknown. When the named file exists, a
 * Scanner is built over it and handed to a Parser, whose Parse call fills parser.errors and
 * parser.gen. Assembly goes to standard output only when there are no errors, while status
 * messages go to standard error, so redirecting output captures just the assembly.
 */
using System;
using System.IO;

namespace CMMCompiler {

	class CMMCompiler {
	
	/*
		The job of the compiler is to get the tokens from the scanner, check they occur in the legal control flow path, as
		defined by the formal grammar, and, in combination with the scanner, to produce asm output.
	*/
	
		public const string Name = "Brararex C-- Cross Compiler";
		
		static void Main(string[] args) {
		
			// Separator for name=value arguments, so for "x=1" the value of splitValue[0] is "x".
			string[] splitParam = {"="};
			string[] splitValue;
					
			// these are the params
			string fileName = "";
			string errorOut = "";
		
			// parse each parameter into the fields and values
			if (args.Length > 0) {
				// Convert synonyms to their default parameter names
				args[0] = convertSynonyms(args[0]);
				// Synonym conversion runs first, so "/h", "/?" and the other short forms all reach
				// the "/help" case; that case leaves fileName empty, so Main returns after the
				// help text.
				switch (args[0]) {
					case "/help": 
						showHelp();
						break;
					default:
						fileName = args[0];
						break;
				}
			} else {
				showHelp();
			}
				
			// Parse the second and subsequent params
			if (args.Length > 1) {
				// The switch below has only a default case, so every argument after the first is
				// reported on standard error and otherwise ignored; it does not stop compilation.
				for (int i=1; i < args.Length; i++) {
					splitValue = args[i].Split(splitParam, StringSplitOptions.None);

					// convert synonyms while we're at it
					splitValue[0] = convertSynonyms(splitValue[0]);
				
					switch (splitValue[0]) {
						default:
							errorOut = "Unknown parameter [" + args[i] + "]";
							Console.Error.WriteLine(errorOut);
							break;
					}
				}
			}
			
			
			
			// An empty name means help was shown, either on request or because no arguments were
			// given, so there is nothing to compile.
			if (fileName == "") {
				return;
			} else {
				if (File.Exists(fileName)) {
					// core process
					Scanner scanner = new Scanner(fileName);
					Parser parser = new Parser(scanner);
					parser.Parse();
					// On failure only the count is reported here, because the individual messages
					// have already gone to standard error through Errors.
					if (parser.errors.count == 0)
					{
							Console.Error.WriteLine("Compiled with no errors");
							string output = parser.gen.getOutput();
							Console.WriteLine(output);
					} else if (parser.errors.count == 1) {
						Console.Error.WriteLine("Compilation failed with 1 error");
					} else {
						Console.Error.WriteLine("Compilation failed with " + parser.errors.count + " errors");
					}
					
				} else {
					errorOut = "Source file does not exist";
					Console.Error.WriteLine(errorOut);
				}
			}			
		}
		
		// show help
		private static void showHelp() {
			Console.WriteLine();
			Console.WriteLine(" NAME");
			Console.WriteLine();
			Console.WriteLine("   Brararex C-- Cross Compiler");
			Console.WriteLine();
			Console.WriteLine(" DESCRIPTION");
			Console.WriteLine("   This C-- compiler writes output that can be assembled");
			Console.WriteLine("   by 'sasm' and then executed by a Brararex processor based system.");
			Console.WriteLine();
			Console.WriteLine(" NOTE. THIS IS ALPHA SOFTWARE.");
			Console.WriteLine("       THIS PROGRAM DOES NOT FULLY COMPILE ALL SOURCE CODE YET");
			Console.WriteLine();
			Console.WriteLine(" USAGE");
			Console.WriteLine();
			Console.WriteLine("   scmm [ (srcfile | /h*elp | /? ) ]");
			Console.WriteLine();
			Console.WriteLine("        srcfile : the C-- file to be compiled");
			Console.WriteLine("        /help   : list this help information");
			Console.WriteLine();
			Console.WriteLine("   For example, if you had a file called a.cmm to");
			Console.WriteLine("   compile it you would type:");
			Console.WriteLine();
			Console.WriteLine("       scmm a.cmm");
			Console.WriteLine();
			Console.WriteLine("   To capture the output to a separate file use:");
			Console.WriteLine();
			Console.WriteLine("       scmm a.cmm > a.src");
			Console.WriteLine();
			Console.WriteLine();
			Console.WriteLine("   Running under Mono you simply replace 'scmm' in the");
			Console.WriteLine("   examples above with 'mono scmm.exe'");
			Console.WriteLine();
			Console.WriteLine("   It is assumed that the firmware file loads successfully.");
			Console.WriteLine("   This is free software and comes with no warranty.");
			Console.WriteLine();
			Console.WriteLine(" COPYRIGHT");
			Console.WriteLine();
			Console.WriteLine("   Copyright (c) 2009, Alex Example");
			Console.WriteLine();
			Console.WriteLine(" VERSION");
			Console.WriteLine();
			Console.WriteLine("   V0.1 (11-Aug-2009)");
			Console.WriteLine();
		}
		
	
		/// <summary>
		/// Maps abbreviations to full names: "l" through "load" become "load", and "/h", "/he",
		/// "/hel" and "/?" become "/help"; any other string is returned unchanged.
		/// </summary>
		private static string convertSynonyms(string cmd) {
			string toRet = cmd;
			switch (cmd) {
				case "l":
				case "lo":
				case "loa":
				case "load":
					toRet = "load";
					break;
				case "/help":
				case "/he":
				case "/hel":
				case "/h":
				case "/?":
					toRet = "/help";
					break;

				default:
					break;
			}	
			return toRet;
		}
		
	} // class
} // namespace
