using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using Brararex.Hardware;

namespace BrararexConsole
{
    // This is the commandline console for the Brararex Justified Machine Code computer system.
    // This program emulates that entire system.
    public class TextConsole
    {
		private const string systemName = "Brararex Console";
		private const string programName = "console";
		private static string HCOfile = "console.tlp";   // This is the help file
        private static string instructionSet = "firmware.frm";  // Default instruction file to load and use
        private static ulong Cycles = 0;
		private static Brararex.Hardware.Messages messageList = new Brararex.Hardware.Messages();

		// Create these instances of the hardware for the text console.  
        // The graphics console might be quite different.
		private static Brararex.Hardware.Memory Memory = new Brararex.Hardware.Memory();
        private static Brararex.Hardware.CPU CPU = new Brararex.Hardware.CPU(ref messageList);
		
		// This is the main entry routine for this program.  It sets up the initial hardware
        // conditions and asks for commandline params.  Following this, the console pauses
        // for input from the user.
        public static void Main(string[] args)
        {
            string cmd = "";
            string[] cmdArgs = new string[0];
            string[] newArgs = new string[0];

            char[] delimiters = new char[] { ' ', '\t' };
            char[] kvpDelims = new char[] { '=' };

            // Here we declare some variables that help with the param processing.
            bool go = false;
            bool quit = false;
            bool nodefault = false;
            string msg = "";

			// NOTIFY THE GRAPHICS CARD THAT IT'S NOT INSTALLED
            Memory.graphicsChip.Installed = false;

            // Reset the system completely to case 0
            // Settings:
            // Registers to 0
            // Firmware loaded into memory
            // Devices enabled or disabled
            // Programs display NMI "Ready for input"
			HardReset();
			// Wipe runs after HardReset, so the microcode store starts empty until the default or
			// a given firmware is loaded below.
			CPU.Wipe();		// Clears the microcode store
            showMessages();
            cmdVer();

            // First of all we must let the commandline parameters that might 
            // change the behaviour of this system.
            for (int p = 0; p < args.Length; p++)
            {
                // This first pass rewrites args in place, so the second pass sees full names like
                // "/help"; but it also rewrites "/load=x" only when the whole argument is a
                // synonym, which is why the second pass converts cmdArgs[0] again.
                args[p] = convertSynonyms(args[p]);

                // Help() calls Environment.Exit, so "/help" ends the program before any firmware
                // is loaded, whatever order it appears in.
                switch (args[p])
                {
                    case "/help":
                        Help();
                        break;

                    case "/nodefault":
                        nodefault = true;
                        break;

                }
            }

			// Firmware loading waits until the first pass has seen every option, so "/nodefault"
			// takes effect even when it follows "/frm" or "/load".
			if(nodefault)
			{
				// the default firmware is to removed from the machine
				Console.WriteLine("Default instruction set not loaded");
			}
			else
			{
            	// Now, change the default firmware file to a fully qualified path
            	Brararex.Hardware.supportMethods.updateFileLocation(ref instructionSet, globalConstants.envName);
				
				// Firmware load will not update the PC
				CPU.LoadFirmware(instructionSet);
				showMessages();
			}
			
			// Now process all the rest of the command line params
            for (int p = 0; p < args.Length; p++)
            {
                // Each parameter could be: /option=value
                // For simple options with no value (like /go, or /quit)
                // ... the number of elements in the cmdArgs array will be 1 only.
                cmdArgs = args[p].Split(kvpDelims, StringSplitOptions.RemoveEmptyEntries);
                // Splitting on '=' with empty entries removed means "/pc=" yields one element, so
                // the value-missing branches below catch it rather than an index error.
                cmdArgs[0] = convertSynonyms(cmdArgs[0]);

                // Options are matched case-sensitively here because command-line arguments are
                // never lowercased, unlike console input; "/GO" falls through to the
                // unknown-parameter message.
                switch (cmdArgs[0])
                {
                    case "/help":
						// help has been done already... and has aborted if this option
						// was specified.
                        break;

                    case "/nodefault":
                        // the default instruction set is to removed from the machine ALREADY
                        break;

                    case "/pc":
                        // USE: /pc=value1

                        if (cmdArgs.Length > 1)
                        {
                            cmdRegister(CPURegister.PC, cmdArgs);
                            Console.WriteLine("PC=" + CPU.GetRegister(CPURegister.PC, Base.hex));
                            showMessages();
                        }
                        else
                        {
                            Console.WriteLine("PC update argument missing");
                        }

                        break;


                    case "/load":
                        // USE: /load=location

                        if (cmdArgs.Length > 1)
                        {
                            Brararex.Hardware.supportMethods.updateFileLocation(ref cmdArgs[1], globalConstants.envName);
                            LoadProgram(cmdArgs[1],ref CPU);
                        }
                        break;

                    case "/frm":
                        // USE: /frm=location
						// Firmware load will not update the PC
                        if (cmdArgs.Length > 1)
                        {
                        	Brararex.Hardware.supportMethods.updateFileLocation(ref cmdArgs[1], globalConstants.envName);
							CPU.LoadFirmware(cmdArgs[1]);
							showMessages();
                        }
                        break;

                    case "/go":
                        go = true;
                        break;

                    case "/quit":
                        quit = true;
                        break;

                     
                    default:
                        msg = "Unknown parameter [" + args[p] + "]";
                        Console.WriteLine(msg);
                        break;
                }
            }


            if (go)
            {
            	// if go, then quit has no meaning unless you are specifying load, pc and quit
            	// ... something like a batch processing.
                Console.WriteLine("Go requested...");
                if (quit)
                {
                    Console.WriteLine("Quit after halt requested...");
                }

                cmdRun();
            }

            // Without "/go" a "/quit" is ignored, and the prompt follows.
            quit = quit && go;
            if (quit)
            {
                // quit does not get executed if GO isnt specified on the commandline
                Environment.Exit(0);
            }

            Console.WriteLine();
            Console.Write(">");

            // The loop ends through the "quit" command, or at the end of the input.
            while (!quit)
            {
                cmd = Console.ReadLine();
                if (cmd == null)
                {
                    break;
                }
                // cmdArgs keeps the original letter case, so "code" can pass a case-sensitive
                // micro-instruction while newArgs is lowercased for matching commands.
                cmdArgs = cmd.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                // Commands that take a file name get it from cmdArgs, so it keeps its case.
                cmd = cmd.ToLower();
                newArgs = cmd.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                if (newArgs.Length > 0)
                {
                    // RemoveEmptyEntries already ensures non-empty tokens; this check only guards
                    // the switch.
                    if (newArgs[0].Length > 0)
                    {
                        // Parse the given commands

                        // convert the general, short forms to the full command names
                        newArgs[0] = convertSynonyms(newArgs[0]);

                        // now execute the command
                        switch (newArgs[0])
                        {
                            case "help":
                                cmdHelp(newArgs);
                                break;

                            case "comment":
                                // Displays comment
                                Console.WriteLine("[" + CPU.firmware.Comment + "]");
                                break;


                            case "version":
                                // Show the version of this console program
                                cmdVer();
                                break;


                            case "df":
                                // Display and refresh the data fields
                                cmdDF(newArgs);
                                break;


                            case "jasm":
                                // Compile a JASM program into machine code
                                cmdJasm(cmdArgs);
                                break;

                            case "jcc":
                                // Compile a JCC file into JASM
                                cmdJCC(cmdArgs);
                                break;

                            case "md":
                                // Display a section of main memory
                                cmdMD(cmdArgs);
                                break;

                            case ".d0":
                                // Change the value of the D0 register
                                cmdRegister(CPURegister.D0, newArgs);
                                break;

                            case ".d1":
                                // Change the value of the D1 register
                                cmdRegister(CPURegister.D1, newArgs);
                                break;

                            case ".d2":
                                // Change the value of the D2 register
                                cmdRegister(CPURegister.D2, newArgs);
                                break;

                            case ".d3":
                                // Change the value of the D3 register
                                cmdRegister(CPURegister.D3, newArgs);
                                break;

                            case ".d4":
                                // Change the value of the D4 register
                                cmdRegister(CPURegister.D4, newArgs);
                                break;

                            case ".d5":
                                // Change the value of the D5 register
                                cmdRegister(CPURegister.D5, newArgs);
                                break;

                            case ".d6":
                                // Change the value of the D6 register
                                cmdRegister(CPURegister.D6, newArgs);
                                break;

                            case ".d7":
                                // Change the value of the D7 register
                                cmdRegister(CPURegister.D7, newArgs);
                                break;

                            case ".mdr":
                                // Change the value of the MDR register
                                cmdRegister(CPURegister.MDR, newArgs);
                                break;

                            case ".mar":
                                // Change the value of the MAR register
                                cmdRegister(CPURegister.MAR, newArgs);
                                break;

                            case ".inc":
                                // Change the value of the INC register
                                cmdRegister(CPURegister.INC, newArgs);
                                break;

                            case ".pc":
                                // Change the value of the PC register
                                cmdRegister(CPURegister.PC, newArgs);
                                break;

                            case ".alux":
                                // Change the value of the ALUx register
                                cmdRegister(CPURegister.ALUx, newArgs);
                                break;

                            case ".aluy":
                                // Change the value of the ALUy register
                                cmdRegister(CPURegister.ALUy, newArgs);
                                break;

                            case ".alu":
                                // Change the value of the ALU register
                                cmdRegister(CPURegister.ALUr, newArgs);
                                break;

                            case ".usp":
                                // Change the value of the USP register
                                cmdRegister(CPURegister.USP, newArgs);
                                break;

                            case ".ssp":
                                // Change the value of the SSP register
                                cmdRegister(CPURegister.SSP, newArgs);
                                break;

                            case ".cu":
                                // Change the value of the CU register
                                cmdRegister(CPURegister.CU, newArgs);
                                break;

                            case ".ircmd":
                                // Change the value of the IRcmd register
                                cmdRegister(CPURegister.IRcmd, newArgs);
                                break;

                            case ".iroperand":
                                // Change the value of the IRoperand register
                                cmdRegister(CPURegister.IRoperand, newArgs);
                                break;

                            case ".psr":
                                // Change the value of the PSR register
                                cmdRegister(CPURegister.PSR, newArgs);
                                break;

                            case "reset":
                                // Reset the system, or some part of it
                                cmdReset();
                                break;

                            case ".n":
                                // Change the N flag
                                cmdFlag(PSRflag.N, newArgs);
                                break;

                            case ".v":
                                // Change the V flag
                                cmdFlag(PSRflag.V, newArgs);
                                break;

                            case ".z":
                                // Change the Z flag
                                cmdFlag(PSRflag.Z, newArgs);
                                break;

                            case ".c":
                                // Change the C flag
                                cmdFlag(PSRflag.C, newArgs);
                                break;

                            case ".i":
                                // Change the I flag
                                cmdFlag(PSRflag.I, newArgs);
                                break;

                            case ".e":
                                // Change the E flag
                                cmdFlag(PSRflag.E, newArgs);
                                break;

                            case "frm":
                                // Load the microcode
                                cmdMCO(cmdArgs);
                                break;

                            case "frm2":
                                // Load the microcode (only one instruction)
                                cmdMCO2(cmdArgs);
                                break;

                            case "load":
                                // Load a machine code program
                                cmdLoad(cmdArgs);
                                break;

                            case "run":
                                // Run to a halt state
                                cmdRun();
                                break;

                            case "trace":
                                // Perform a single, fetch-execute cycle
                                cmdTrace();
                                break;

                            case "vmic":
                                // Show the micro-instrs associated with this opcode
                                cmdVmic(newArgs);
                                break;

                            case "vmic2":
                                // Show the micro-instrs associated with the full opcode
                                cmdVmicRaw(newArgs);
                                break;

                            case "bm":
                                // Block Move (Block Move a -> b inclusive length c)
                                cmdBM(newArgs);
                                break;

                            case "bf":
                                // Block Fill (Fill block M..N with fixed value)
                                cmdBF(newArgs);
                                break;

                            case "cd":
                                // Change directory
                                cmdCD(cmdArgs);
                                break;

                            case "ls":
                                // List files and folders in the current working directory
                                cmdLS();
                                break;

                            case "envls":
                                // List files and folders in the Brararex Environment directory
                                cmdEnvLS();
                                break;

                            case "view":
                                // Display or save the instruction set
                                cmdView(cmdArgs);
                                break;

                            case "about":
                                // help on a specific topic
                                cmdAbout(newArgs);
                                break;

                            case "code":
                                // execute a single micro-instruction, or comment
                                cmdCode(newArgs, cmdArgs);
                                break;

                            case "fetch":
                                // fetch cycle
                                cmdFetch();
                                break;

                            case "execute":
                                // execute cycle
                                cmdExecute();
                                break;

                            case "jumpers":
                                // jumper settings - obsolete
                                cmdObsolete();
                                break;

                            case "memupdate":
                                // memory update - obsolete
                                cmdObsolete();
                                break;

                            case "periph":
                                // peripherals - obsolete
                                cmdObsolete();
                                break;

                            case "ioboard":
                                // i/o board - obsolete
                                cmdObsolete();
                                break;

                            case "vec":
                                cmdVec(newArgs);
                                break;

                            case "quit":
                                // Definitely quit the console application
                                quit = true;
                                break;

                            case "clrmm":
                                // Wipe clean the memory, by setting all values to 0000h
                                cmdClrmm();
                                break;

                            case "power":
                                // Emulate a switching off, switching on hard reset
                                HardReset();
                                Console.WriteLine(Environment.NewLine + "System hard reset");
                                break;

                            case "devices":
                                // Show the current list of devices and their base addresses
                                cmdDevices();
                                break;

                            case "toggle":
                                // toggle a devices on or off
                                cmdToggle(newArgs);

                                break;

                            case "base":
                                // change base addresses of a devices
                                cmdBase(newArgs);

                                break;

                            case "intbase":
                                cmdIntBase(newArgs);

                                break;

                            case "cls":
                                // clear the display
                                Console.Clear();
                                break;


                            default:
                                msg = "Unknown command \"" + newArgs[0] + "\"";
                                Console.WriteLine(msg);
                                break;
                        }   // end-swtich
                    }   //end-if
                }   //end-if

                // prompt for another command
                Console.WriteLine();
                Console.Write(">");
            }   // end-while

        }   // end-main


		/// <summary>
		/// Displays information an on a selected topic by changing params into the 
		/// expected form as if help had been called directly.
		/// </summary>
		/// <param name='arguments'>
		/// Arguments.
		/// </param>
        private static void cmdAbout(string[] arguments)
        {
            int p;

            // A bare "about" becomes {"about","about"}, showing the "about" topic; "about x"
            // stays {"about","x"} and shows topic x.
            int newLen = Math.Max(arguments.Length, 2);
            string[] newArgs = new string[newLen];

            for (p = 0; p < arguments.Length; p++)
            {
                newArgs[p] = arguments[p];
            }

            // After the loop p equals arguments.Length, the free slot of a bare "about".
            if (p < newLen)
            {
                newArgs[p] = "about";
            }

            // call the help command with about... as if help called directly
            cmdHelp(newArgs);

        }   // end-method
        private static void cmdFetch()
        {
            // Run the fetch subcycle
            CPU.RunFetchCycle(ref Memory);
            showMessages();

            // Display the datafields changes
            cmdDF();
        }

        private static void cmdExecute()
        {
            // Run the execute subcycle
            CPU.RunExecuteCycle(ref Memory);
            showMessages();

            // Display the datafields changes
            cmdDF();
        }

        private static void cmdObsolete()
        {
            Console.WriteLine("This command is obsolete");
        }

        // =======================================================
        private static void cmdCD()
        {
            // display current directory
            string currentDir = "";

            currentDir = System.IO.Directory.GetCurrentDirectory();
            Console.WriteLine("Current working directory: " + currentDir);

        }   // end-method

        // =======================================================
        private static void cmdClrmm()
        {
            // Wipe all micro-ops in the on-board memory store
            CPU.Wipe();
			showMessages();
            Console.WriteLine("Micromemory contents erased");
        }   // end-method

        // =======================================================
        private static void cmdDevices()
        {
            // Ideally, the card should be able to report its base address, size and state.
            int from = 0;
            int to = 0;
            int len = 0;

            Console.WriteLine();
            Console.WriteLine("Device addresses          start| end  | len  | status");
            Console.WriteLine("------------------------------------------------------------");

            // I/O chip
            Console.Write("I/O chip (io)             ");
			from = Memory.ioChip.BaseAddress;
			len = Memory.ioChip.Size;
			// End is inclusive: base 0xFF00 with size 0x10 gives 0xFF0F; the ushort casts below
			// wrap an end past 0xFFFF.
			to = from + len - 1;
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)from, Base.hex));
            Console.Write(" | ");
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)to, Base.hex));
            Console.Write(" | ");
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)len, Base.hex));
            Console.Write(" | ");
			if(Memory.ioChip.Installed)
			{
            	Console.WriteLine("installed");
			}
			else
			{
            	Console.WriteLine("not installed");
			}

            // Clock chip
            Console.Write("Clock chip (clock)        ");
			from = Memory.clockChip.BaseAddress;
			len = Memory.clockChip.Size;
			to = from + len - 1;
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)from, Base.hex));
            Console.Write(" | ");
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)to, Base.hex));
            Console.Write(" | ");
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)len, Base.hex));
            Console.Write(" | ");
			if(Memory.clockChip.Installed)
			{
            	Console.WriteLine("installed");
			}
			else
			{
            	Console.WriteLine("not installed");
			}
			
			// ROM chip
            Console.Write("ROM chip (rom)            ");
			from = Memory.romChip.BaseAddress;
			len = Memory.romChip.Size;
			to = from + len - 1;
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)from, Base.hex));
            Console.Write(" | ");
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)to, Base.hex));
            Console.Write(" | ");
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)len, Base.hex));
            Console.Write(" | ");
			if(Memory.romChip.Installed)
			{
            	Console.WriteLine("installed");
			}
			else
			{
            	Console.WriteLine("not installed");
			}
			
			// Graphics chip
            Console.Write("Graphics chip (graphics)  ");
			from = Memory.graphicsChip.BaseAddress;
			len = Memory.graphicsChip.Size;
			to = from + len - 1;
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)from, Base.hex));
            Console.Write(" | ");
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)to, Base.hex));
            Console.Write(" | ");
            Console.Write(Brararex.Hardware.supportMethods.FormatUshort((ushort)len, Base.hex));
            Console.Write(" | ");
			if(Memory.graphicsChip.Installed)
			{
            	Console.WriteLine("installed");
			}
			else
			{
            	Console.WriteLine("not installed");
			}		
        }   // end-method

        // =======================================================
        private static void cmdToggle(string[] arguments)
        {
            // The device name is already lowercased by the main loop, so "IO" and "io" both match.
            if (arguments.Length == 2)
            {
                Brararex.Hardware.Chip card;
                switch (arguments[1])
                {
                    case "io":
                        card = Memory.ioChip;
                        break;

                    case "graphics":
                        card = Memory.graphicsChip;
                        break;

                    case "clock":
                        card = Memory.clockChip;
                        break;

                    case "rom":
                        card = Memory.romChip;
                        break;

                    default:
                        Console.WriteLine("Unknown device.  Should be io, graphics, clock or rom");
                        return;
                }

                if (card.Installed)
                {
                    card.Installed = false;
                    Console.WriteLine("Device removed");
                }
                else
                {
                    card.Installed = true;
                    Console.WriteLine("Device installed");
                }
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
            }



        }   // end-method

        // =======================================================
        private static void cmdBase(string[] arguments)
        {
            Brararex.Hardware.Chip card;
            ushort baseAddress = 0;

            // Two arguments show the base, three set it; the two ifs below cover every remaining
            // count.
            if ((arguments.Length < 2) || (arguments.Length > 3))
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }

            switch (arguments[1])
            {
                case "io":
                    card = Memory.ioChip;
                    break;

				case "graphics":
                    card = Memory.graphicsChip;
                    break;

                case "clock":
                    card = Memory.clockChip;
                    break;

                case "rom":
                    card = Memory.romChip;
                    break;

                default:
                    Console.WriteLine("Unknown device.  Should be io, graphics, clock or rom");
                    return;
                    
            }

            // just display the base address of the device

            if (arguments.Length == 2)
            {
                Console.WriteLine("Base=" + Brararex.Hardware.supportMethods.FormatUshort(card.BaseAddress, Base.hex));
                return;
            }

            // update the base address of the device

            if (arguments.Length == 3)
            {
                if (Brararex.Hardware.supportMethods.isNumber(arguments[2], ref baseAddress) == 0)
                {
                    Console.WriteLine("Number format invalid");
                    return;
                }

                card.BaseAddress = baseAddress;
                Console.WriteLine("Base=" + Brararex.Hardware.supportMethods.FormatUshort(card.BaseAddress, Base.hex));
                
                // Sum is done in int so a card past the top is detected; e.g. base 0xFFF8 with
                // size 0x10 gives 0x10007.
                int finish = card.BaseAddress + card.Size - 1;

                if (finish > 65535)
                {
                    Console.WriteLine("Card installed off edge of memory, some locations inaccessible");
                }
                return;

            } // end-if

        }   // end-method

        // =======================================================
        private static void cmdIntBase(string[] arguments)
        {
            ushort intBase = 0;

            if (arguments.Length == 1)
            {
                Console.WriteLine("Interrupt Base=" + Brararex.Hardware.supportMethods.FormatUshort(CPU.InterruptBase, Base.hex));
                return;
            }
            // update the base address of the device

            if (arguments.Length == 2)
            {
                if (Brararex.Hardware.supportMethods.isNumber(arguments[1], ref intBase) == 0)
                {
                    Console.WriteLine("Number format invalid");
                    return;
                }

                CPU.InterruptBase = intBase;

                Console.WriteLine("Interrupt Base=" + Brararex.Hardware.supportMethods.FormatUshort(CPU.InterruptBase, Base.hex));

                // The interrupt area spans eight words, InterruptBase through InterruptBase+7;
                // SetNMI writes the last of them.
                int finish = CPU.InterruptBase + 7;

                if (finish > 65535)
                {
                    Console.WriteLine("Interrupt base installed off edge of memory, some locations inaccessible");
                    return;
                }
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }

        }   // end-method


        // ============================================
        private static void cmdCode(string[] arguments, string[] rawarguments)
        {
            // can be a simple code, or an extended code
            if (arguments.Length == 2)
            {
                // 1 micro-op code
                CPU.RunSingleMicroInstruction(rawarguments[1],ref Memory);
				showMessages();
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
            }

        }   // end-method

        // =============================================
        private static void cmdVec(string[] arguments)
        {
            ushort vecValue = 0;

            if (arguments.Length == 1)
            {
                // just display the vector
                Console.Write("Vec=" + CPU.Vector);
                Console.WriteLine();
                return;
            }
            else if (arguments.Length == 2)
            {
                // validate the number, and update the vector
                if (Brararex.Hardware.supportMethods.isNumber(arguments[1], ref vecValue) == 0)
                {
                    Console.WriteLine("Number format invalid");
                    return;
                }
                else
                {
                    // notice that there is no protection here from having a hardware
                    // case with 3 zero bits at the LSB of the vector!  This could be considered
                    // a hardware fault.
                    CPU.Vector = vecValue;
                }
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }

        }   // end-method

        // ==============================================
        private static void cmdFlag(PSRflag flag, string[] arguments)
        {
            ushort flagValue = 0;

            if (arguments.Length == 1)
            {
                // just display the flag
                Console.WriteLine(flag + "=" + CPU.GetFlag(flag));
                Console.WriteLine();
                return;
            }
            else if (arguments.Length == 2)
            {
                // validate the number, and update the flag
                if (Brararex.Hardware.supportMethods.isNumber(arguments[1], ref flagValue) == 0)
                {
                    Console.WriteLine("Number format invalid");
                    return;
                }
                else
                {
                    // flagValue is passed unchecked; what values other than 0 and 1 do is up to
                    // SetFlag.
                    CPU.SetFlag(flag, flagValue);
                }
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }

        }   // end-method

        // =============================================
        private static void cmdVmic(string[] arguments)
        {
            string[] output = new string[0];
            ushort opcode = 0;

            if (arguments.Length == 2)
            {
                // validate the number
                if (Brararex.Hardware.supportMethods.isNumber(arguments[1], ref opcode) == 0)
                {
                    Console.WriteLine("Number format invalid");
                    return;
                }
                else
                {
                    output = CPU.OpcodeDetails(opcode);
                    foreach (string line in output)
                    {
                        Console.WriteLine(line);
                    }
                }
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }

        }   // end-method

        // =============================================
        private static void cmdVmicRaw(string[] arguments)
        {
            string[] output = new string[0];
            ushort opcode = 0;

            if (arguments.Length == 2)
            {
                // validate the number
                if (Brararex.Hardware.supportMethods.isNumber(arguments[1], ref opcode) == 0)
                {
                    Console.WriteLine("Number format invalid");
                    return;
                }
                else
                {
                    output = CPU.OpcodeRawDetails(opcode);
                    foreach (string line in output)
                    {
                        Console.WriteLine(line);
                    }
                }
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }

        }   // end-method

        // =============================================
        private static void cmdVer()
        {
            // Displays the version of this program
            Console.WriteLine();
            Console.WriteLine("Brararex Console V0.1 (11-Aug-2009)");
            Console.WriteLine("Copyright (c) 2009, Alan T. Sample");
            Console.WriteLine();
        }

        // ===============================================
        private static void cmdView(string[] arguments)
        {
            // For editability, allow the microcode to be written to a file

            bool updateTable = false;
            string[] filearg = new string[1] { "file=" };
            string[] leftPart = new string[0];
            string[] display = new string[0];
            string filename = "";

            if (arguments.Length == 1)
            {
                // simply list the table for display
                filename = "";
            }
            else if (arguments.Length == 2)
            {
                // list the microcode params to a text file
                filename = arguments[1];
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }


            // Splitting "file=out.txt" on "file=" gives {"", "out.txt"}; a value without "file="
            // gives one element and is rejected as malformed.
            leftPart = filename.Split(filearg, StringSplitOptions.None);

            if (filename != "")
            {
                if (leftPart.Length < 2)
                {
                    Console.WriteLine("Filename parameter malformed");
                    return;
                }

                filename = leftPart[1];
                if (filename == "")
                {
                    Console.WriteLine("Missing filename parameter");
                    return;
                }
                updateTable = true;
            }


            if (updateTable)
            {
                StreamWriter fileStream;

                try
                {
                    // Only IOException is caught; other exceptions from CreateText, such as for an
                    // invalid path or denied access, are not handled here.
                    fileStream = File.CreateText(filename);
                }
                catch (IOException)
                {
                    Console.WriteLine("File creation failed for some reason, malformed filename?");
                    return;
                }

                // the file is open, so update it with the microcoded machine contents
                display = CPU.GetInstructionSetDetails();
                for (int p = 0; p < display.Length; p++)
                {
                    fileStream.WriteLine(display[p]);
                }

                // Close is reached only if every WriteLine succeeds; an exception in between
                // leaves the file open.
                fileStream.Close();
            }
            else
            {
                // dont update the table, just display it
                foreach (string line in CPU.GetInstructionSetDetails())
                {
                    Console.WriteLine(line);
                }
            }


        }  // end-method

        // =================================
        private static void cmdReset()
        {
            // only in system level ... used to interrupt I/O wait loops
            CPU.HardReset();
			showMessages();
            Memory.SoftReset();
        }
        // ================================
        private static void cmdTrace()
        {
            // Run a fetch and execute cycle only
            CPU.RunFetchExecuteCycle(ref Memory);
			showMessages();
            // Display the current state of the datafields
            cmdDF();
        }

        // ===============================
        private static void cmdLoad(string[] arguments)
        {
            if (arguments.Length == 2)
            {
                Brararex.Hardware.supportMethods.updateFileLocation(ref arguments[1], globalConstants.envName);
                LoadProgram(arguments[1], ref CPU);
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
            }

        }   // end-method

        // ===============================
        private static void cmdMCO(string[] arguments)
        {
            if (arguments.Length == 2)
            {
            	// Allow emvars... to be used to specify this location
                Brararex.Hardware.supportMethods.updateFileLocation(ref arguments[1], globalConstants.envName);
                CPU.LoadFirmware(arguments[1]);
				showMessages();
				
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
            }

        }   // end-method

        // ===============================
        private static void cmdMCO2(string[] arguments)
        {
            if (arguments.Length == 2)
            {
                Brararex.Hardware.supportMethods.updateFileLocation(ref arguments[1], globalConstants.envName);
                CPU.LoadFirmware2(arguments[1]);
				showMessages();
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
            }

        }   // end-method

        // ===============================
        private static void cmdHelp(string[] arguments)
        {
            string fileContents = "";
            string[] allLines = new string[0];
            string[] lineParts = new string[0];

            string[] sep = new string[2] { "\r\n", "\n" };
            string[] sep2 = new string[1] { " " };

            bool display = false;
            bool found = false;
            string err = "";
            string topic = "";


            // HCO is a semi-literate language?  The Help file can be edited to display
            // what you want to see, because the code dont interpret the content of the file.

            Brararex.Hardware.supportMethods.updateFileLocation(ref HCOfile, globalConstants.envName);

            if (arguments.Length == 1)
            {
                // Default topic
                topic = "brararex";      //we want to display the general help topic
            }
            else if (arguments.Length == 2)
            {
                arguments[1] = convertSynonyms(arguments[1]);
                topic = arguments[1];
            }
            else
            {
                Console.WriteLine("Too many params to help");
                return;
            }


            // Make sure the help file does exist
            if (System.IO.File.Exists(HCOfile))
            {
                // Add an identifier to the selected topic to get the exact topic.
                topic = "^" + topic;

                // read the entire hco file in one go!
                fileContents = System.IO.File.ReadAllText(HCOfile);
				                            

                // split the entire contents into lines
                allLines = fileContents.Split(sep, StringSplitOptions.None);

                // no need to do all the comparisons...
                for (int p = 0; p < allLines.Length; p++)
                {

                    // Lines are split on single spaces only; a line holding only tabs still gives
                    // a token and is printed or skipped by its first token.
                    lineParts = allLines[p].Split(sep2, StringSplitOptions.RemoveEmptyEntries);

                    if (lineParts.Length > 0)
                    {

                        if (lineParts[0].Equals("*", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // this turns off the display for the current section
                            display = false;
                        }
                        else if (lineParts[0].Equals(topic, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // this turns on the display (and resets fully)
                            display = true;
                            found = true;
                        }
                        else if (lineParts[0].Substring(0, 1) != "^")
                        {
                            // If None of the above then line MIGHT be for the current section, 
                            // ... or not displayed at all because the current section has been shut off
                            if (display)
                            {
                                Console.WriteLine(allLines[p]);
                            }
                        }

                    }
                    else
                    {
						// Because sections are terminated by an empty line, if the display flag is true, 
						// then WE need to be here to make one blank line.
                        if (display)
                        {
                            Console.WriteLine();
                        }
                    }
                }

                if (!found)
                {
                    // new display for case when no display is found for the given topic
                    Console.WriteLine("No help on that subject");
                    Console.WriteLine();

                }

            }
            else
            {
                err = "Unable to open the help file [" + HCOfile + "]";
                Console.WriteLine(err);
            }


        }   // end-method



        // =============================
        private static void cmdRun()
        {
            ConsoleKeyInfo k = new ConsoleKeyInfo();
            bool skipMessage = false;
            string outputStream = "";

            // start the machine
            CPU.Start();
			showMessages();

            while (CPU.IsRunning)
            {
                CPU.RunFetchExecuteCycle(ref Memory);

                // Ideally, console should not force output to be written to screen
                // ... this should be in the memory object, and be invisible to the user.

                if (Console.KeyAvailable)
                {
                    // Read a key in, but not into the console as such, into the eeprom
                    k = Console.ReadKey(true);

                    if (k.Key == ConsoleKey.F2)
                    {
                        // F2 shuts down and starts up the system all over again
                        skipMessage = true;
                        // HardReset also rewrites the NMI word, and skipMessage keeps the halt
                        // summary from printing for this reset.
                        HardReset();
                    }
                    else if (k.Key == ConsoleKey.Escape)
                    {
                        // Escape key tickles the NMI/Interrupt system, resetting the bit for it
                        // ... this time, it is defaulted to provide BASIC with a READY as if
                        // ... BASIC started on the arrival of the LCO file, when F2 pressed.
                        CPU.SoftReset();
                    }
                    else if (k.Key == ConsoleKey.F1)
                    {
                        CPU.SetFlag(PSRflag.I, 1);
                        CPU.Vector = 7;
                    }
					else if(Memory.ioChip.Installed)
					{
                        // Write the lower byte of the key code value into the next 
                        // memory area, so that the low level software/firmware/hardware
                        // can read it when it needs to.
                        Memory.Write(Memory.ioChip.BaseAddress, (ushort)(k.KeyChar & 0x7F));
                    }
                }
				
                // show the device characters that have been placed in the buffers
				if(Memory.ioChip.Installed)
				{
                	// Output is drained only while the I/O chip is installed; after removal
                	// anything left stays buffered.
                	outputStream = Memory.OutputBuffer();
                	if (outputStream != "")
                	{
                    	Console.Write(outputStream);
                	}
				}

            }
            showMessages();

            if (!skipMessage)
            {
                Console.Write(Environment.NewLine + "Processor halted at : " + CPU.GetRegister(CPURegister.PC, Base.hex));
                // The count is shown and then cleared, so each run reports only its own cycles.
                Cycles = CPU.MachineCycles;
                Console.WriteLine(" (Machine cycles = " + Cycles + ")");
                CPU.MachineCycles = 0;
            }
        }   // end-method

        // =========================
        private static void cmdDF()
        {
            // VIRTUAL EMULATION

            string[] strings = new string[1] { "df" };

            // Passing a one-element array takes the display branch, which needs exactly one
            // argument.
            cmdDF(strings);

            return;
        }

        // =========================
        private static void old_cmdDF(string[] arguments)
        {
            if (arguments.Length == 1)
            {
                Console.Write(" D0=" + CPU.GetRegister(CPURegister.D0, Base.hex) + " ");
                Console.Write(" D1=" + CPU.GetRegister(CPURegister.D1, Base.hex) + " ");
                Console.Write(" D2=" + CPU.GetRegister(CPURegister.D2, Base.hex) + " ");
                Console.Write("  D3=" + CPU.GetRegister(CPURegister.D3, Base.hex) + " ");
                Console.Write("  D4=" + CPU.GetRegister(CPURegister.D4, Base.hex) + " ");
                Console.Write(" D5=" + CPU.GetRegister(CPURegister.D5, Base.hex) + " ");
                Console.Write(" D6=" + CPU.GetRegister(CPURegister.D6, Base.hex) + " ");
                Console.Write(" D7=" + CPU.GetRegister(CPURegister.D7, Base.hex) + " ");
                Console.WriteLine();

                Console.Write(" PC=" + CPU.GetRegister(CPURegister.PC, Base.hex) + " ");
                Console.Write("MAR=" + CPU.GetRegister(CPURegister.MAR, Base.hex) + " ");
                Console.Write("MDR=" + CPU.GetRegister(CPURegister.MDR, Base.hex) + " ");
                Console.Write("ALUx=" + CPU.GetRegister(CPURegister.ALUx, Base.hex) + " ");
                Console.Write("ALUy=" + CPU.GetRegister(CPURegister.ALUy, Base.hex) + " ");
                Console.Write("ALU=" + CPU.GetRegister(CPURegister.ALUr, Base.hex) + " ");
                Console.Write("USP=" + CPU.GetRegister(CPURegister.USP, Base.hex) + " ");
                Console.Write("SSP=" + CPU.GetRegister(CPURegister.SSP, Base.hex) + " ");
                Console.WriteLine();

                Console.Write(" IR=" + CPU.GetRegister(CPURegister.IRcmd, Base.hex) + " ");
                Console.Write(" CU=" + CPU.GetRegister(CPURegister.CU, Base.hex) + " ");
                Console.Write("      ");
                Console.Write("S-IE-vvv----VNZC");
                Console.WriteLine();

                Console.Write("INC=" + CPU.GetRegister(CPURegister.INC, Base.hex) + " ");
                Console.Write("         ");
                Console.Write("PSR=" + CPU.GetRegister(CPURegister.PSR, Base.binary));
                Console.WriteLine();

                // Show the mnemonic of the current instruction
                ushort currentLoc = Memory.Read(CPU.GetRegister(CPURegister.PC));
                currentLoc /= 256;
                Console.WriteLine(" ---> " + CPU.firmware.getMnemonic(currentLoc));
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
            }

        }   // end-method

        // Improved display to allow alignment for reading.
        private static void cmdDF(string[] arguments)
        {
            if (arguments.Length == 1)
            {
                Console.Write("PC=" + CPU.GetRegister(CPURegister.PC, Base.hex) + "  ");
                Console.Write("MAR=" + CPU.GetRegister(CPURegister.MAR, Base.hex) + "  ");
                Console.Write("USP=" + CPU.GetRegister(CPURegister.USP, Base.hex) + "  ");
                Console.Write("D0=" + CPU.GetRegister(CPURegister.D0, Base.hex) + "  ");
                Console.Write("D1=" + CPU.GetRegister(CPURegister.D1, Base.hex) + "  ");
                Console.Write("D2=" + CPU.GetRegister(CPURegister.D2, Base.hex) + "  ");
                Console.Write("D3=" + CPU.GetRegister(CPURegister.D3, Base.hex) + "  ");
                Console.WriteLine();

                Console.Write("         ");
                Console.Write("MDR=" + CPU.GetRegister(CPURegister.MDR, Base.hex) + "  ");
                Console.Write("SSP=" + CPU.GetRegister(CPURegister.SSP, Base.hex) + "  ");
                Console.Write("D4=" + CPU.GetRegister(CPURegister.D4, Base.hex) + "  ");
                Console.Write("D5=" + CPU.GetRegister(CPURegister.D5, Base.hex) + "  ");
                Console.Write("D6=" + CPU.GetRegister(CPURegister.D6, Base.hex) + "  ");
                Console.Write("D7=" + CPU.GetRegister(CPURegister.D7, Base.hex) + "  ");
                Console.WriteLine();
                Console.WriteLine();

                // IRcmd and IRoperand are printed side by side to read as one instruction word.
                Console.Write("IR=" + CPU.GetRegister(CPURegister.IRcmd, Base.hex)
                        + CPU.GetRegister(CPURegister.IRoperand, Base.hex));
                Console.Write("      ");
                Console.Write(" ALUx=" + CPU.GetRegister(CPURegister.ALUx, Base.hex));
                Console.Write("                    ");
                Console.Write("--IE-vvv----VNZC");
                Console.WriteLine();

                Console.Write("                  ");
                Console.Write("ALUy=" + CPU.GetRegister(CPURegister.ALUy, Base.hex) + " ");
                Console.Write("ALU=" + CPU.GetRegister(CPURegister.ALUr, Base.hex));
                Console.Write("       ");
                Console.Write("PSR=" + CPU.GetRegister(CPURegister.PSR, Base.binary));
                Console.WriteLine();

                // Now, get the current instruction and display the mnemonic breakdown to the user.
                ushort currentLoc = Memory.Read(CPU.GetRegister(CPURegister.PC));
                currentLoc /= 256;
                Console.WriteLine();
                Console.WriteLine("Next instruction -> " + CPU.firmware.getMnemonic(currentLoc));
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
            }

        }   // end-method

        // ===========================
        private static void old_cmdMD(string[] arguments)
        {
            ushort from = 0;
            ushort to = 0;
            bool disassemble = false;
            bool saveToFile = false;
            string[] filearg = new string[1] { "file=" };
            ArrayList content;
            StreamWriter fileStream;

            string[] leftPart = new string[0];

            string f;
            string t;
            string dis;
            string fil;

            if (arguments.Length == 3)
            {
                f = arguments[1];
                t = arguments[2];
                dis = "nodis";
                fil = "";
            }
            else if (arguments.Length == 4)
            {
                f = arguments[1];
                t = arguments[2];
                dis = arguments[3];
                fil = "";
            }
            else if (arguments.Length == 5)
            {
                f = arguments[1];
                t = arguments[2];
                dis = arguments[3];
                fil = arguments[4];
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }


            if (Brararex.Hardware.supportMethods.isNumber(f, ref from) == 0)
            {
                Console.WriteLine("Invalid start address");
                return;
            }

            if (Brararex.Hardware.supportMethods.isNumber(t, ref to) == 0)
            {
                Console.WriteLine("Invalid stop address");
                return;
            }

            if (dis == "dis")
            {
                disassemble = true;
            }
            else if (dis == "nodis")
            {
                disassemble = false;
            }
            else
            {
                Console.WriteLine("Display status not given or invalid");
                return;
            }

            leftPart = fil.Split(filearg, StringSplitOptions.None);

            if (fil != "")
            {
                if (leftPart.Length < 2)
                {
                    Console.WriteLine("Filename parameter malformed");
                    return;
                }

                fil = leftPart[1];
                if (fil == "")
                {
                    Console.WriteLine("Missing filename parameter");
                    return;
                }
                saveToFile = true;
            }


            if (saveToFile)
            {
                try
                {
                    fileStream = File.CreateText(fil);
                }
                catch (IOException)
                {
                    Console.WriteLine("File creation failed for some reason, malformed filename?");
                    return;
                }

                // the file is open, so update it with the microcoded machine contents
                content = MD(from, to, disassemble, ref CPU);
                foreach (string line in content)
                {
                    fileStream.WriteLine(line);
                }
                fileStream.Close();
            }
            else
            {
                content = MD(from, to, disassemble, ref CPU);
                foreach (string line in content)
                {
                    Console.WriteLine(line);
                }
            }


        }   // end-method

        // =========================
        private static void cmdMD(string[] arguments)
        {
            ushort addr = 0;
            ushort length = 0;
            bool disassemble = false;
            bool saveToFile = false;
            string[] filearg = new string[1] { "file=" };
            ArrayList content;
            StreamWriter fileStream;
            // With only an address, ten words are shown; the count is kept as a string so the same
            // parser handles it.
            int defaultLength = 10;

            string[] leftPart = new string[0];

            string a;
            string l;
            string dis;
            string fil;

            if (arguments.Length == 2)
            {
                a = arguments[1];
                l = "^" + defaultLength;
                dis = "nodis";
                fil = "";
            }
            else if (arguments.Length == 3)
            {
                a = arguments[1];
                l = arguments[2];
                dis = "nodis";
                fil = "";
            }
            else if (arguments.Length == 4)
            {
                a = arguments[1];
                l = arguments[2];
                dis = arguments[3].ToLower();
                fil = "";
            }
            else if (arguments.Length == 5)
            {
                a = arguments[1];
                l = arguments[2];
                dis = arguments[3].ToLower();
                fil = arguments[4];
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }


            if (Brararex.Hardware.supportMethods.isNumber(a, ref addr) == 0)
            {
                Console.WriteLine("Invalid start address");
                return;
            }

            if (Brararex.Hardware.supportMethods.isNumber(l, ref length) == 0)
            {
                Console.WriteLine("Invalid length");
                return;
            }

            if (dis == "dis")
            {
                disassemble = true;
            }
            else if (dis == "nodis")
            {
                disassemble = false;
            }
            else
            {
                Console.WriteLine("Display status not given or invalid");
                return;
            }

            // Same "file=" split as in cmdView: "file=dump.txt" gives {"", "dump.txt"}.
            leftPart = fil.Split(filearg, StringSplitOptions.None);

            if (fil != "")
            {
                if (leftPart.Length < 2)
                {
                    Console.WriteLine("Filename parameter malformed");
                    return;
                }

                fil = leftPart[1];
                if (fil == "")
                {
                    Console.WriteLine("Missing filename parameter");
                    return;
                }
                saveToFile = true;
            }


            if (saveToFile)
            {
                try
                {
                    fileStream = File.CreateText(fil);
                }
                catch (IOException)
                {
                    Console.WriteLine("File creation failed for some reason, malformed filename?");
                    return;
                }

                // the file is open, so update it with the microcoded machine contents
                content = MDlength(addr, length, disassemble, ref CPU);
                foreach (string line in content)
                {
                    fileStream.WriteLine(line);
                }
                fileStream.Close();
            }
            else
            {
                content = MDlength(addr, length, disassemble, ref CPU);
                foreach (string line in content)
                {
                    Console.WriteLine(line);
                }
            }


        }   // end-method

        // ==================================
        private static void cmdJasm(string[] arguments)
        {
            // Assemble <source> with the instruction set into machine code in <output>
            if (arguments.Length == 3)
            {
                Brararex.Hardware.supportMethods.updateFileLocation(ref arguments[1], globalConstants.envName);
                BrararexAssembler assembler = new BrararexAssembler();
                assembler.loadFirmware(instructionSet);
                // A missing source is reported by the assembler itself
                assembler.loadAssemblyCode(arguments[1]);
                if (File.Exists(arguments[1]))
                {
                    assembler.setOutputToMachineCode(true);
                    assembler.assemble();
                    assembler.performSave(arguments[2]);
                    Console.WriteLine("Assembly completed with " + assembler.Errors + " errors");
                }
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
            }
        }   // end-method

        // =====================================
        private static void cmdJCC(string[] arguments)
        {
            // Compile the C-- <source> into the assembler listing in <output>
            if (arguments.Length == 3)
            {
                Brararex.Hardware.supportMethods.updateFileLocation(ref arguments[1], globalConstants.envName);
                if (File.Exists(arguments[1]))
                {
                    Parser parser = new Parser(new Scanner(arguments[1]));
                    // The errors are shown as they are found
                    parser.Parse();
                    if (parser.errors.count == 0)
                    {
                        File.WriteAllText(arguments[2], parser.gen.getOutput() + Environment.NewLine);
                        Console.WriteLine("Compiled with no errors");
                    }
                    else if (parser.errors.count == 1)
                    {
                        Console.WriteLine("Compilation failed with 1 error");
                    }
                    else
                    {
                        Console.WriteLine("Compilation failed with " + parser.errors.count + " errors");
                    }
                }
                else
                {
                    Console.WriteLine("Source file does not exist");
                }
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
            }
        }   // end-method

        // =======================================
        private static void cmdRegister(CPURegister register, string[] arguments)
        {
            // can be a simple register, or an extended register
            ushort regValue = 0;

            if (arguments.Length == 1)
            {
                // just display the register
                Console.WriteLine(register + "=" + CPU.GetRegister(register, Base.hex) + " (" + CPU.GetRegister(register, Base.binary) + ")");
                return;
            }
            else if (arguments.Length == 2)
            {
                // validate the number, and update the named register

                if (Brararex.Hardware.supportMethods.isNumber(arguments[1], ref regValue) == 0)
                {
                    Console.WriteLine("Number format invalid");
                    return;
                }
                else
                {
                    // The value is passed to SetRegister unchanged; any width limits for a
                    // register are up to the CPU.
                    CPU.SetRegister(register, regValue);
					showMessages();
                    return;
                }
            }
            else
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }

        }   // end-method

        // =====================================
        private static void cmdBF(string[] arguments)
        {
            // Block Fill (of a given memory location range with a num)
            ushort startLoc = 0;
            ushort stopLoc = 0;
            ushort data = 0;

            if (arguments.Length != 4)
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }

            if (Brararex.Hardware.supportMethods.isNumber(arguments[1], ref startLoc) == 0)
            {
                Console.WriteLine("Invalid start address");
                return;
            }

            if (Brararex.Hardware.supportMethods.isNumber(arguments[2], ref stopLoc) == 0)
            {
                Console.WriteLine("Invalid stop address");
                return;
            }

            if (Brararex.Hardware.supportMethods.isNumber(arguments[3], ref data) == 0)
            {
                Console.WriteLine("Invalid data word for value");
                return;
            }

            // Both ends are inclusive; when start is above stop BF writes nothing.
            BF(startLoc, stopLoc, data);
        }   // end-method

        // ======================================
        private static void cmdBM(string[] arguments)
        {
            // Block Move from <addr1> to <addr2> length <addr3>
            ushort startLoc = 0;
            ushort stopLoc = 0;
            ushort targetLoc = 0;

            if (arguments.Length != 4)
            {
                Console.WriteLine("Incorrect number of parameters on command line");
                return;
            }

            if (Brararex.Hardware.supportMethods.isNumber(arguments[1], ref startLoc) == 0)
            {
                Console.WriteLine("Invalid start address");
                return;
            }

            if (Brararex.Hardware.supportMethods.isNumber(arguments[2], ref stopLoc) == 0)
            {
                Console.WriteLine("Invalid stop address");
                return;
            }

            if (Brararex.Hardware.supportMethods.isNumber(arguments[3], ref targetLoc) == 0)
            {
                Console.WriteLine("Invalid target address");
                return;
            }

            // The third value is the destination address, not a length; the copy covers start
            // through stop inclusive.
            BM(startLoc, stopLoc, targetLoc);
        }   // end-method
        // ====================================
        private static void cmdCD(string[] arguments)
        {
            string currentDir = "";

            if (arguments.Length == 1)
            {
                // We want to display the current directory
                currentDir = System.IO.Directory.GetCurrentDirectory();
                Console.WriteLine(currentDir);
            }
            else if (arguments.Length == 2)
            {
                // We want to change the current directory
                try
                {
                    // Only IOException is caught; other exceptions from SetCurrentDirectory, such
                    // as for an empty or denied path, are not handled here.
                    System.IO.Directory.SetCurrentDirectory(arguments[1]);
                }
                catch (IOException)
                {
                    Console.WriteLine("Could not set directory to this");
                }
            }
            else
            {
                Console.WriteLine("Wrong number of params");
            }

        }   // end-method

        // ===================================
        private static void cmdLS()
        {
            // list directory contents
            string currentDir = "";
            string[] files;
            string[] subdirs;
            string file = "";
            string dir = "";

            currentDir = System.IO.Directory.GetCurrentDirectory();

            files = System.IO.Directory.GetFiles(currentDir);
            subdirs = System.IO.Directory.GetDirectories(currentDir);

            Console.WriteLine();
            Console.WriteLine(" Directory of " + currentDir);
            Console.WriteLine();
            foreach (string d in subdirs)
            {
                dir = System.IO.Path.GetFileName(d);
                Console.WriteLine("<DIR>  " + dir);
            }

            foreach (string f in files)
            {
                file = System.IO.Path.GetFileName(f);
                Console.WriteLine("       " + file);
            }

        }    // end-method

        // ===================================
        private static void cmdEnvLS()
        {
            // list directory contents
            string currentDir = "";
            string[] files;
            string[] subdirs;
            string file = "";
            string dir = "";

            currentDir = System.Environment.GetEnvironmentVariable(globalConstants.envName);

            // A null from GetEnvironmentVariable means the variable is unset, kept apart from a
            // value that names no directory.
            if (currentDir != null)
            {
                if (System.IO.Directory.Exists(currentDir))
                {

                    files = System.IO.Directory.GetFiles(currentDir);
                    subdirs = System.IO.Directory.GetDirectories(currentDir);

                    Console.WriteLine();
                    Console.WriteLine(" Environment directory of " + currentDir);
                    Console.WriteLine();
                    foreach (string d in subdirs)
                    {
                        dir = System.IO.Path.GetFileName(d);
                        Console.WriteLine("<DIR>  " + dir);
                    }

                    foreach (string f in files)
                    {
                        file = System.IO.Path.GetFileName(f);
                        Console.WriteLine("       " + file);
                    }
                }
                else
                {
                    Console.WriteLine("BRARAREX environment variable is not set to a valid location");
                }
            }
            else
            {
                Console.WriteLine("BRARAREX environment variable is not set");
            }
        }    // end-method



        // ======================================
        private static string convertSynonyms(string cmd)
        {
            string output;

            // convert the reduced form, selection into a valid command
            switch (cmd)
            {
                case "?":
                case "he":
                case "hel":
                case "help":
                    output = "help";
                    break;

                case "ver":
                case "vers":
                case "versi":
                case "versio":
                case "version":
                    output = "version";
                    break;

                case "res":
                case "rese":
                case "reset":
                    output = "reset";
                    break;

                case "f":
                case "fr":
                    // "f" and "fr" map to "frm", but "frm2" has no short form, so it must be typed
                    // in full.
                    output = "frm";
                    break;

                case "l":
                case "lo":
                case "loa":
                case "load":
                    output = "load";
                    break;

                case "go":
                case "run":
                    output = "run";
                    break;

                case "t":
                case "tr":
                case "tra":
                case "trac":
                case "trace":
                    output = "trace";
                    break;

                case "ab":
                case "abo":
                case "abou":
                case "about":
                    output = "about";
                    break;

                case "fe":
                case "fet":
                case "fetc":
                case "fetch":
                    output = "fetch";
                    break;

                case "dir":
                    output = "ls";
                    break;

                case "envdir":
                    output = "envls";
                    break;

                case "exec":
                case "execu":
                case "execut":
                case "execute":
                    output = "execute";
                    break;

                case "ju":
                case "jum":
                case "jump":
                case "jumpe":
                case "jumper":
                case "jumpers":
                    output = "jumpers";
                    break;

                case "mem":
                case "memu":
                case "memup":
                case "memupd":
                case "memupda":
                case "memupdat":
                case "memupdate":
                    output = "memupdate";
                    break;

                case "per":
                case "peri":
                case "perip":
                case "periph":
                    output = "periph";
                    break;

                // "io" becomes "ioboard" only as a command word; "toggle io" and "base io" pass
                // the device name straight through, so it is not converted.
                case "io":
                case "iob":
                case "iobo":
                case "ioboa":
                case "ioboar":
                case "ioboard":
                    output = "ioboard";
                    break;

                // "ex" means quit, while "exec" and longer mean execute; "exe" matches neither and
                // is an unknown command.
                case "ex":
                case "exi":
                case "exit":
                case "q":
                case "qu":
                case "qui":
                case "quit":
                    output = "quit";
                    break;

                case "/?":
                case "/h":
                case "/he":
                case "/hel":
                case "/help":
                    output = "/help";
                    break;

                case "/g":
                case "/go":
                    output = "/go";
                    break;

                case "/q":
                case "/qu":
                case "/qui":
                case "/quit":
                    output = "/quit";
                    break;

                case "/l":
                case "/lo":
                case "/loa":
                case "/load":
                    output = "/load";
                    break;

                case "/f":
                case "/fr":
                    output = "/frm";
                    break;

                case "/n":
                case "/no":
                case "/nod":
                case "/node":
                case "/nodef":
                case "/nodefa":
                case "/nodefau":
                case "/nodefaul":
                case "/nodefault":
                    output = "/nodefault";
                    break;

                case "clear":
                case "clr":
                    output = "cls";
                    break;

                default:
                    output = cmd;
                    break;
            }   // end-switch

            return output;

        }   // end-method

        // ========================================
        private static void HardReset()
        {
            // Results in a stable state
            CPU.HardReset();
			showMessages();
            Memory.HardReset();

            // try the interrupt
            SetNMI(ref CPU);

        }   // end-method

        // ============================
        private static void Help()
        {
            // support a from the commandline help mechanism
            Console.WriteLine();
            Console.WriteLine("  console [/h*elp]");
            Console.WriteLine("   or");
            Console.WriteLine("  console [/l*oad={machinecodefile}] [/f*rm={firmwarefile}]");
            Console.WriteLine("        [/g*o] [/q*uit] [/pc={addr}] ] [/n*odefault]");
            Console.WriteLine();
            Console.WriteLine("  After entering console, type 'HELP' for more information.");
            Console.WriteLine();

            // stop running and return to the calling command line;
            Environment.Exit(0);
        }   // end-method

        // ========================================
        private static void LoadProgram(string filename, ref Brararex.Hardware.CPU cpu)
        {
            string fileContents = "";
            string[] allLines = new string[0];
            string[] lineParts = new string[0];
            string msg;

            string[] sep = new string[2] { "\r\n", "\n" };
            string[] sep2 = new string[1] { " " };

            ushort offset = 0;
            ushort addr = 0;
            int lineNo = 0;

            // To load a machine code file, its format must be known, and
            // directives to change the memory locations (ORG) must be accepted
            // ie.  ORG FA00

            // Also, the ability to load PC is also important, given a version of the
            // LCO file that identifies the starting location

            // And, finally parameter support for commandline:
            // Console.exe /load=OS01  /
            // Console.exe /pc=#FA00

            // LCO file format:

            // * Comment - might mean includes # too ... or not
            // # Comment


            if (System.IO.File.Exists(filename))
            {
                // read the entire hco file in one go!
                fileContents = System.IO.File.ReadAllText(filename);

                // split the entire contents into lines
                allLines = fileContents.Split(sep, StringSplitOptions.None);

                // read each line, tokenize it, and interpret it

                for (int p = 0; p < allLines.Length; p++)
                {
                    msg = "";

                    // If the line has 0 params, ignore it
                    lineParts = allLines[p].Split(sep2, StringSplitOptions.RemoveEmptyEntries);

                    if (lineParts.Length > 0)
                    {
                        // if the line has content, then interpret the line ... 


                        if (lineParts[0].Equals("org", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (lineParts.Length > 1)
                            {
                                if (Brararex.Hardware.supportMethods.isNumber(lineParts[1], ref offset) == 0)
                                {
                                    // Errors are shown, and loading carries on with the next line.
                                    lineNo = p + 1;
                                    msg = "Invalid data value at line " + lineNo;
                                }
                                else
                                {
                                    // valid number
                                    addr = offset;
                                }
                            }
                            else
                            {
                                lineNo = p + 1;
                                msg = "Invalid data value at line " + lineNo;
                            }
                        }
                        else if (lineParts[0].Equals("lpc", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (lineParts.Length > 1)
                            {
                                if (Brararex.Hardware.supportMethods.isNumber(lineParts[1], ref offset) == 0)
                                {
                                    lineNo = p + 1;
                                    msg = "Invalid data value at line " + lineNo;
                                }
                                else
                                {
                                    // valid number
                                    cpu.SetRegister(CPURegister.PC, offset);
                                    msg = "PC=" + cpu.GetRegister(CPURegister.PC, Base.hex);
                                }
                            }
                            else
                            {
                                lineNo = p + 1;
                                msg = "Invalid data value at line " + lineNo;
                            }
                        }
                        else if (lineParts[0].Equals("32bit", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // quit this routine, because
                            // 32 bit needs the LCO file
                            return;
                        }
                        else
                        {
                            // Reduced the probability of a comma separated list being detected as a valid 16-bit number
                            if ((lineParts[0].Substring(0, 1) != "#") && (lineParts[0].Substring(0, 1) != "*"))
                            {
                                // Ignore everything following comments

                                if (Brararex.Hardware.supportMethods.isNumber(lineParts[0], ref offset) == 0)
                                {
                                    lineNo = p + 1;
                                    msg = "Invalid data value at line " + lineNo;
                                }
                                else
                                {
                                    // valid number
                                    Memory.Write(addr, offset);
                                    // addr is a ushort, so writing past 0xFFFF wraps to 0x0000.
                                    addr++;
                                }   // end-if
                            }   // end-if

                        }   // end-if

                    }   // eniif

                    // Each line's error, or the new PC, is shown once the line is read.
                    if (msg != "")
                    {
                        Console.WriteLine(msg);
                    }

                }   // end-for
                // Missing files end in the else branch; an existing file returns here without any
                // summary.
                return;
            }   // end-if

            else
            {
                showMessages();
                msg = "File [" + filename + "] does not exist in local or environment directory";
                Console.WriteLine(msg);
            }


        }   // end-method Load

        // ==============================================
        // Block Move with length
        private static void BM(ushort start, ushort stop, ushort target)
        {
            // An empty or reversed range moves nothing.
            if (start > stop)
            {
                return;
            }

            // You could corrupt memory in weird and wonderful ways
            // Best to catch it
            if ((target >= start) && (target <= stop))
            {
                return;
            }

            //move the block to the target location, with the length specified.
            for (int p = start; p <= stop; p++)
            {
                Memory.Write(target, Memory.Read((ushort)p));
                // target is a ushort, so a block copied near the top wraps to low memory; e.g.
                // target 0xFFFE with three words writes 0xFFFE, 0xFFFF, 0x0000.
                target++;
            }
        }

        // ===============================================
        private static void BF(ushort start, ushort stop, ushort value)
        {
            // Block Fill
            if (start <= stop)
            {
                // p is an int so stop = 0xFFFF ends the loop instead of wrapping the counter.
                for (int p = start; p <= stop; p++)
                {
                    Memory.Write((ushort)p, value);
                }
            }
        }   // end-method

        // ============================================
        private static ArrayList MDlength(ushort start, ushort length, bool dis, ref Brararex.Hardware.CPU CPU)
        {
            const int nl = 8;

            // This function returns the collection of strings so that the console
            // can either display it or store it in some files.
            string line = "";
            ushort t = 0;
            int p = 0;
            int finish = 0;
            ushort stop = 0;

            // Sum in int, e.g. start 0xFFF0 with length 0x20 gives 0x1000F, clamped to 0xFFFF.
            finish = start + length - 1;

            if (finish > 65535)
            {
                stop = 65535;
            }
            else
            {
                stop = (ushort)finish;
            }

            ArrayList memList = new ArrayList();

            // A zero length gives finish = start - 1, so nothing is listed, even from start 0.
            if (start <= finish)
            {
                if (dis)
                {
                    // The display will allow a reasonable display
                    memList.Add("org " + Brararex.Hardware.supportMethods.FormatUshort(start, Base.hex));

                    for (p = start; p <= stop; p++)
                    {
                        line = Brararex.Hardware.supportMethods.FormatUshort(Memory.Read((ushort)p), Base.hex);
                        line = line + "  #  " + Brararex.Hardware.supportMethods.FormatUshort((ushort)p, Base.hex);

                        // Words at even addresses get a mnemonic from their high byte; the odd
                        // word after one is taken as its operand.
                        if ((p % 2) == 0)
                        {
                            // show an alternate mnemonic for every second part
                            line = line + "  " + CPU.firmware.getMnemonic((ushort)(Memory.Read((ushort)p) / 256));
                        }

                        memList.Add(line);

                    }// end-for
                }
                else
                {
                    // There is no disassembly given
                    // ... or when comments are included its a smaller return string to display.

                    t = start;

                    for (p = start; p <= stop; p++)
                    {
                        // start a new line
                        if (((p % nl) == 0) || (p == start))
                        {
                            // The first row starts at start, even off a multiple of eight.
                            line = Brararex.Hardware.supportMethods.FormatUshort(t, Base.hex) + " : ";
                        }

                        line = line + Brararex.Hardware.supportMethods.FormatUshort(Memory.Read((ushort)p), Base.hex) + " ";

                        if ((p + 1) % nl == 0)
                        {
                            // show the line, and then move to next line
                            memList.Add(line);
                        }

                        t++;
                    }    // end-for

                    // Flushes a last part row; when the range ends on a multiple of eight it was
                    // already added.
                    if (p % nl != 0)
                    {
                        memList.Add(line);
                    }

                }   // end-if

            }   // end-if

            return memList;

        } // end-method

        // ============================================
        private static ArrayList MD(ushort start, ushort stop, bool dis, ref Brararex.Hardware.CPU CPU)
        {
            // This function returns the collection of strings so that the console
            // can either display it or store it in some files.
            string line = "";
            ushort t = 0;
            int p = 0;

            ArrayList memList = new ArrayList();

            if (start <= stop)
            {
                memList.Add("org " + Brararex.Hardware.supportMethods.FormatUshort(start, Base.hex));

                if (dis)
                {
                    // The display will allow a reasonable display
                    for (p = start; p <= stop; p++)
                    {
                        line = Brararex.Hardware.supportMethods.FormatUshort(Memory.Read((ushort)p), Base.hex);
                        line = line + "  #  " + Brararex.Hardware.supportMethods.FormatUshort((ushort)p, Base.hex);

                        if ((p % 2) == 0)
                        {
                            // show an alternate mnemonic for every second part
                            line = line + "  " + CPU.firmware.getMnemonic((ushort)(Memory.Read((ushort)p) / 256));
                        }

                        memList.Add(line);

                    }// end-for
                }
                else
                {
                    // There is no disassembly given
                    // ... or when comments are included its a smaller return string to display.

                    t = start;

                    // Like MDlength, rows break on absolute address multiples of eight.
                    for (p = start; p <= stop; p++)
                    {
                        // start a new line
                        if ((p % 8) == 0)
                        {
                            line = Brararex.Hardware.supportMethods.FormatUshort(t, Base.hex) + " : ";
                        }

                        line = line + Brararex.Hardware.supportMethods.FormatUshort(Memory.Read((ushort)p), Base.hex) + " ";

                        if ((p + 1) % 8 == 0)
                        {
                            // show the line, and then move to next line
                            memList.Add(line);
                        }

                        t++;
                    }    // end-for

                    if (p % 8 != 0)
                    {
                        memList.Add(line);
                    }
                }   // end-if

            }   // end-if

            return memList;
        } // end-method

        // =================================================

        private static void SetNMI(ref Brararex.Hardware.CPU CPU)
        {
            // NMI word sits at InterruptBase+7; the ushort cast wraps when the base is above
            // 0xFFF8.
            Memory.Write((ushort)(CPU.InterruptBase + 7), 0);   // NMI

        }   // end-method

		// Allow messages to be displayed independent of the progress of the hardware
		// This allows the message system to be loosely decoupled from the hardware.
		private static void showMessages()
		{
			// if items exist in the queue, then display the results
			if(messageList.Count > 0)
			{
				// Retrieve is called once to drain the queue, so each message is printed one time.
				ArrayList messages = messageList.Retrieve();
					
				for(int p=0; p<messages.Count; p++)
				{
					Console.WriteLine((string)messages[p]);
				}
			}   // end-if
		}   // end-method

    }   // end-class
}   // end-namespace
