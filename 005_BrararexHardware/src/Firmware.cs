using System;
using System.Collections;
using System.IO;

namespace Brararex.Hardware
{
    #region Firmware

    public class Firmware
    {
        /// <summary>
        /// One opcode slot: the microinstruction lines exactly as read, the checked
        /// microinstructions, and the mnemonic and description text.
        /// </summary>
        private class opcode
        {
            private ArrayList rawmicroinstructions;
            private ArrayList microinstructions;
            private string mnemonic;
            private string description;

            public opcode()
            {
                rawmicroinstructions = new ArrayList();
                microinstructions = new ArrayList();
                this.Clear();
            }

            public string Description
            {
                get { return description; }
                set { description = value; }
            }

            public string Mnemonic
            {
                get { return mnemonic; }
                set { mnemonic = value; }
            }

            public ArrayList MicroInstructions
            {
                get { return microinstructions; }
            }

            public ArrayList RawMicroInstructions
            {
                get { return rawmicroinstructions; }
            }

            public void AddMicroInstruction(string s)
            {
                microinstructions.Add(s);
            }

            public void AddRawMicroInstruction(string s)
            {
                rawmicroinstructions.Add(s);
            }

            /// <summary>
            /// Empties both lists and resets mnemonic and description to "", so a cleared slot
            /// reads the same as one never loaded.
            /// </summary>
            public void Clear()
            {
                rawmicroinstructions.Clear();
                microinstructions.Clear();
                mnemonic = "";
                description = "";
            }
        }

        // Firmware members
        const ushort FETCH = 0x0100;
        const ushort INTERRUPT = 0x0101;
        const ushort LIMIT = 0x0102;

        /// <summary>
        /// Slots 0x00-0xff hold numbered opcodes, 0x100 and 0x101 hold the fetch and interrupt
        /// routines, so the table has LIMIT = 0x102 = 258 entries.
        /// </summary>
        opcode[] Opcodes = new opcode[LIMIT];
        string comment;

        public Firmware()
        {
            // Initialize opcode array
            for (int x = 0; x < LIMIT; x++)
                Opcodes[x] = new opcode();

            clearAllOpcodes();
        }

        /// <summary>
        /// Setting appends rather than replaces: while comment is null the value is stored as is,
        /// and after that each value goes on a new line. Use clearComment to start over.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set
            {
                if (comment == null)
                    comment = value;
                else
                    comment = comment + Environment.NewLine + value;
            }
        }

        public void clearComment()
        {
            comment = null;
        }

        /* Limit:
         * summary:  returns first address out of range of opcode table
         * input:    none
         * output:   ushort - first address out of range of opcode table
         */
        public ushort Limit
        {
            // This is one past the last valid slot, so every index check in this class is i <
            // Limit, and indexes 0x102 and above are ignored.
            get { return LIMIT; }
        }  // Limit

        /* setSingleMicroInstruction:
         * summary:  adds an already formated microinstruction to the attached opocde
         * input:    ushort - opcode index
         *           string - formatted string
         * output:   none
         */
        public void setSingleMicroInstruction(ushort i, string s)
        {
            // Indexes at or above Limit are dropped with no error.
            if (i < Limit)
                Opcodes[i].AddMicroInstruction(s);
        }  // setSingleMicroInstruction

        /* setSingleRawMicroInstruction:
         * summary:  adds an unformated microinstruction to the attached opocde
         * input:    ushort - opcode index
         *           string - unformatted string
         * output:   none
         */
        public void setSingleRawMicroInstruction(ushort i, string s)
        {
            if (i < Limit)
                Opcodes[i].AddRawMicroInstruction(s);
        }  // setSingleRawMicroInstruction

        /* getMicroInstructions:
         * summary:  returns the microintructions attached to the given opcode
         * input:    ushort - opcode index
         * output:   ArrayList - the given opcode's microintructions
         */
        public ArrayList getMicroInstructions(ushort i)
        {
            // An out-of-range index gets a new empty list. Adding to that list does not change any
            // opcode.
            if (i < Limit)
                return Opcodes[i].MicroInstructions;

            ArrayList a = new ArrayList();
            return a;
        }  // getMicroInstructions

        /* getRawMicroInstructions:
         * summary:  returns the raw (unformatted) microintructions attached to the given opcode
         * input:    ushort - opcode index
         * output:   ArrayList - the given opcode's raw (unformatted) microintructions
         */
        public ArrayList getRawMicroInstructions(ushort i)
        {
            // As above, an index out of range returns a new list, not part of the table.
            if (i < Limit)
                return Opcodes[i].RawMicroInstructions;

            ArrayList a = new ArrayList();
            return a;
        }  // getRawMicroInstructions
        
        /* validMicroInstruction:
         * summary:  formats given microinstruction and returns string to caller.  string
         *           will be an illegal microinstruction if fails parsing.
         * input:    string - unformatted microinstruction
         * output:   string - formatted microinstrction, illegal if fails parse
         */
        public string validMicroInstruction(string s)
        {
            string status = "";
            string ts = s.ToLower();

            // These fixed forms have no register operands, so an exact match of the whole lowered
            // string is enough. A single extra space makes the form fail here and fall through to
            // the general check.
            switch (ts)
            {
                // Branching - Don't need check for valid syntax
                case "if(psr(c)==1)":
                case "if(psr(c)==0)":
                case "if(psr(n)==1)":
                case "if(psr(n)==0)":
                case "if(psr(z)==1)":
                case "if(psr(z)==0)":
                case "if(psr(v)==1)":
                case "if(psr(v)==0)":
                                    // ALU
                case "alur=[alux]+[aluy]":
                case "alur=[alux]+[aluy]+[psr(c)]":
                case "alur=[alux]-[aluy]":
                case "alur=[alux]<<1":
                case "alur=[alux]>>1":
                case "alur=[alux]<<<1":
                case "alur=[alux]>>>1":
                case "alur=[alux]=>>1":
                case "alur=[alux]<<=1":
                case "alur=[alux]&[aluy]":
                case "alur=[alux]|[aluy]":
                case "alur=~[alux]":
                case "alur=[alux]+1":
                case "alur=[alux]-1":
                                    // nop - Don't need check for valid syntax
                case "nop":
                                    // halt - Don't need check for valid syntax
                case "halt":
                                    // Interrupts - Don't need check for valid syntax
                case "psr(i)=1":
                case "psr(i)=0":
                case "psr(e)=1":
                case "psr(e)=0":
                                    // Load Command Unit - Don't need check for valid syntax
                case "cu<-[ir(opcode)]":
                                    // Memory/Register - Don't need check for valid syntax
                case "m[mar]<-[mdr]":
                case "mdr<-[m[mar]]":
                    // The original string s is returned, not the lowered ts, so callers keep the
                    // case as written in the file.
                    status = s;
                    break;
                default:
                    // Verify if microinstruction is proper form
                    //    b <- [a]

                    string[] delimiterChars = { "<-" };    // delimiter for "<-"
                    string[] delimiterChars2 = { "[" };
                    string[] delimiterChars3 = { "]" };

                    string[] tstrings;
                    string[] tstrings2;

                    string leftside = "";
                    string rightside = "";

                    // A valid transfer splits into exactly two pieces around "<-". If "<-" is
                    // missing or appears more than once, leftside stays "" and the line is
                    // rejected below.
                    tstrings = ts.Split(delimiterChars, StringSplitOptions.None);
                    if (tstrings.Length == 2)
                    {
                        leftside = tstrings[0];
                        // The right side must hold exactly one "[" and one "]". Only the text
                        // between them is kept, and anything before "[" or after "]" is dropped.
                        // For example "pc<-x[mar]y" gives rightside "mar".
                        tstrings2 = tstrings[1].Split(delimiterChars2, StringSplitOptions.None);
                        if (tstrings2.Length == 2)
                        {
                            tstrings2 = tstrings2[1].Split(delimiterChars3, StringSplitOptions.None);
                            if (tstrings2.Length == 2)
                                rightside = tstrings2[0];
                        }
                    }

                    bool invalidleft = false;
                    bool invalidright = false;
                    // Both sides are checked against the same register set. An empty side from a
                    // failed split never matches, so it is always invalid.
                    switch (rightside)
                    {
                        case "d0":
                        case "d1":
                        case "d2":
                        case "d3":
                        case "d4":
                        case "d5":
                        case "d6":
                        case "d7":
                        case "mar":
                        case "mdr":
                        case "alux":
                        case "aluy":
                        case "alur":
                        case "usp":
                        case "ssp":
                        case "pc":
                        case "psr":
                        case "ir(cmd)":
                        case "inc":
                        case "ir(operand)":
                        case "ir(r0)":
                        case "ir(r1)":
                        case "jumpers(intbase)":
                        case "psr(intvec)":
                            invalidright = false;
                            break;
                        default:
                            invalidright = true;
                            break;
                    }

                    switch (leftside)
                    {
                        case "d0":
                        case "d1":
                        case "d2":
                        case "d3":
                        case "d4":
                        case "d5":
                        case "d6":
                        case "d7":
                        case "mar":
                        case "mdr":
                        case "alux":
                        case "aluy":
                        case "alur":
                        case "usp":
                        case "ssp":
                        case "pc":
                        case "psr":
                        case "ir(cmd)":
                        case "inc":
                        case "ir(r0)":
                        case "ir(r1)":
                        case "ir(operand)":
                        case "jumpers(intbase)":
                        case "psr(intvec)":
                            invalidleft = false;
                            break;
                        default:
                            invalidleft = true;
                            break;
                    }

                    if ((invalidleft == true) || (invalidright == true))
                        status = "illegal";
                    else if (rightside == leftside)
                        status = "illegal";
                    else
                        status = s;

                    break;
            }       // End switch

            return status;
        }  // validMicroInstruction

        /* clearAllOpcodes:
         * summary:  clears all opcodes via opcode.Clear() method
         * input:    none
         * output:   none
         */
        public void clearAllOpcodes()
        {
            for (ushort x = 0; x < Limit; x++)
                this.clearOpcode(x);

            // Set comment to null
            this.comment = null;
        }

        /* clearOpcode:
         * summary:  clears opcode at the given index via opcode.Clear() method
         * input:    ushort - opcode index
         * output:   none
         */
        public void clearOpcode(ushort i)
        {
            if (i < Limit)
                Opcodes[i].Clear();
        }

        /* getopcode:
         * summary:  returns the attached opcode at the index
         * input:    ushort - opcode index
         * output:   opcode class - attached opcode
         */
        private opcode getOpcode(ushort i)
        {
            // Indexes out of range give a new, unattached opcode, so writes to it are lost.
            if (i < Limit)
                return Opcodes[i];

            opcode o = new opcode();
            return o;
        }

        /* getMnemonic:
         * summary:  returns the mnemonic attached to the opcode located at the index
         * input:    ushort - opcode index
         * output:   string - attached opcode's mnemonic
         */
        public string getMnemonic(ushort i)
        {
            // Out-of-range indexes return "".
            string mnemonic = "";

            if (i < Limit)
                mnemonic = Opcodes[i].Mnemonic;

            return mnemonic;
        }  // getMnemonic

        /* setMnemonic:
         * summary:  sets the opcode at the given index with the given mnemonic
         * input:    ushort - opcode index
         *           string - new opcode mnemonic
         * output:   none
         */
        public void setMnemonic(ushort i, string s)
        {
            if (i < Limit)
                Opcodes[i].Mnemonic = s;
        }  // setMnemonic

        /* getDescription:
         * summary:  returns the description attached to the opcode located at the index
         * input:    ushort - opcode index
         * output:   string - attached opcode's description
         */
        public string getDescription(ushort i)
        {
            string description = "";

            if (i < Limit)
                description = Opcodes[i].Description;

            return description;
        }  // getDescription

        /* setDescription:
         * summary:  sets the opcode at the given index with the given description
         * input:    ushort - opcode index
         *           string - new opcode description
         * output:   none
         */
        public void setDescription(ushort i, string s)
        {
            if (i < Limit)
                Opcodes[i].Description = s;
        }  // setDescription

        /* readTokens:
         * summary:  reads string parameter, delimiting at spaces and quotes.  this utility function
         *           allow for tokenizing spaces in a quoted string.  currently quote is only used for 
         *           mnemonic and description.  function returns an ArrayList object of the 
         *           tokenized string elements.
         * input:    string - unparsed string
         * output:   ArrayList - ArrayList containing tokenized elements of string
         */
        private ArrayList readTokens(string s)
        {
            ArrayList a = new ArrayList();
            string b = "";
            // The starting value '0' only needs to differ from '\\', so that a quote at the start
            // of the line is not taken as escaped.
            char last = '0';
            char c;
            bool hold = false;
            bool skip = false;

            for (int x = 0; x < s.Length; x++)
            {
                c = s[x];

                // Non-token delimitation or comment indicator
                if (c == ' ' && !hold && !skip)
                {
                    // Runs of spaces produce no empty tokens, because an empty buffer is never
                    // added.
                    if (b != "")
                    {
                        a.Add(b);
                        b = "";
                    }
                }
                else if (c == ' ' && hold != false && !skip)
                {
                    b = b + c;      // delimit only if not quoted
                }
                else if (c == '*' && !hold && !skip)
                {
                    // Setting skip here stops all later splitting on this line, which keeps a
                    // trailing comment together as one token.
                    b = b + c;      // delimit only if not symetric delimiter
                    skip = true;
                }
                else if (c == '*' && hold != false && !skip)
                {
                    b = b + c;      // delimit only if not symetric delimiter
                }

                // Determine sequence of quotes in the comment parameter field.
                // Escape double-quotes will pass through and not trigger
                // loop logic.
                else if (c == '"')
                {
                    // The backslash itself was already added to the token, so an escaped quote
                    // keeps both characters, as in \".
                    if (last == '\\')
                    {
                        b = b + c;
                    }
                    else
                    {
                        if (hold == false)
                        {
                            hold = true;
                        }
                        else
                        {
                            hold = false;
                        }
                        // The quote characters stay in the token. LoadFirmware removes the first
                        // and last character later.
                        b = b + c;
                    }
                }
                else if (!skip)
                {
                    b = b + c;
                }
                else
                    b = b + c;

                last = c;
            }

            // Add last token
            if (b != "")
                a.Add(b);

            return a;
        }  // readTokens

        /* LoadFirmware:
         * summary:  
         * input:    string - firmware filename
         * output:   none
         */
        public void LoadFirmware(string filename)
        {
            string strFileContents = "";
            string error = "";
            string[] os = new string[0];		// Original lines of argument strings
            string[] newlineChar2 = {"\r\n", "\n"};
            ArrayList tl;

            string strMicroInstruction;

            // Until the first valid opcode line, cur_opcode stays 0, so mnemonics, descriptions
            // and microinstructions that come before it go into slot 0.
            ushort cur_opcode = 0;
            int linenum = 0;
            bool tempvalid = false;
            ushort outbound = 0;
            int x;
            string strToken;

            // Test existence of firmware file
            if (File.Exists(filename))
            {
                // Read entire firmware file into memory
                strFileContents = File.ReadAllText(filename);

                // Split file content by newline to array os
                os = strFileContents.Split(newlineChar2, StringSplitOptions.None);

                // Process each line of firmware
                for (x = 0; x < os.Length; x++)
                {
                    strToken = os[x];

                    tl = readTokens(strToken);

                    if (tl.Count > 0)
                    {
                        // Process either opcode instruction or microinstruction
                        if (tl[0].ToString().Equals("opcode", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (tl.Count > 1)
                            {
                                if (tl[1].ToString().Equals("fetch", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    tempvalid = true;
                                    cur_opcode = FETCH;
                                    // Clearing when the opcode line is read means a repeated
                                    // opcode in the file replaces the earlier definition instead
                                    // of adding to it.
                                    this.clearOpcode(cur_opcode);
                                }
                                else if (tl[1].ToString().Equals("interrupt", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    tempvalid = true;
                                    cur_opcode = INTERRUPT;
                                    this.clearOpcode(cur_opcode);
                                }
                                else if (supportMethods.isNumber(tl[1].ToString(), ref outbound) == 0)
                                {
                                    linenum = x + 1;
                                    error = "Invalid opcode at line " + linenum;
                                    Console.WriteLine(error);
                                }
                                else if (outbound > 0xff)
                                {
                                    linenum = x + 1;
                                    error = "Invalid opcode at line " + linenum;
                                    Console.WriteLine(error);
                                }
                                else
                                {
                                    tempvalid = true;
                                    cur_opcode = outbound;
                                    this.clearOpcode(cur_opcode);
                                }
                            }
                            else
                            {
                                linenum = x + 1;
                                error = "Missing opcode at line " + linenum;
                                Console.WriteLine(error);
                            }
                        }
                        else if (tl[0].ToString().Equals("mnemonic", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (tl.Count > 1)
                            {
                                // The token must be longer than two characters to hold anything
                                // inside its quotes. "\"\"" or a single word of one or two
                                // characters is ignored without an error. The first and last
                                // characters are removed whether or not they are quotes.
                                if (tl[1].ToString().Length > 2)
                                {
                                    // Strip off quotes
                                    tl[1] = tl[1].ToString().Substring(1, tl[1].ToString().Length - 2);
                                    this.setMnemonic(cur_opcode, tl[1].ToString());
                                }
                            }
                            else
                            {
                                linenum = x + 1;
                                error = "Missing mnemonic at line " + linenum;
                                Console.WriteLine(error);
                            }
                        }
                        else if (tl[0].ToString().Equals("description", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (tl.Count > 1)
                            {
                                if (tl[1].ToString().Length > 2)
                                {
                                    // Strip off quotes
                                    tl[1] = tl[1].ToString().Substring(1, tl[1].ToString().Length - 2);
                                    this.setDescription(cur_opcode, tl[1].ToString());
                                }
                            }
                            else
                            {
                                linenum = x + 1;
                                error = "Missing description at line " + linenum;
                                Console.WriteLine(error);
                            }
                        }
                        else if (tl[0].ToString().StartsWith("*-----"))
                        {
                            // to simplify mixed delimiters, do nothing when comment header recognized.
                            // other parts of program already accounted for this in readToken
                            ;
                        }
                        else if (tl[0].ToString().StartsWith("*"))
                        {
                            // tempvalid is set once by the first valid opcode line and never reset
                            // during the load.
                            if (!tempvalid)
                            {
                                Comment = tl[0].ToString();
                            }
                            else
                            {
                                this.setSingleRawMicroInstruction(cur_opcode, strToken);
                            }
                        }
                        else
                        {
                            // The whole line is kept as the raw entry, but only the first token is
                            // checked. With no spaces allowed inside a microinstruction, any
                            // trailing '*' comment is left out of the check.
                            this.setSingleRawMicroInstruction(cur_opcode, strToken);
                            strMicroInstruction = validMicroInstruction(tl[0].ToString());
                            // An "illegal" result is still stored, so the checked list keeps one
                            // entry for each microinstruction line, matching its position in the
                            // file.
                            this.setSingleMicroInstruction(cur_opcode, strMicroInstruction);

                            if (strMicroInstruction == "illegal")
                            {
                                linenum = x + 1;
                                error = "Invalid microinstruction at line " + linenum;
                                Console.WriteLine(error);
                            }
                        }
                    }
                }    // for (x = 0; x < os.Length; x++)
            }
            else
            {
                // String to store contents for firmware filename
                error = "File [" + filename + "] does not exist in local or environment directory";
                Console.WriteLine(error);
            }
        }  // LoadFirmware

        /* This method is added to support the original source file format */
        public void LoadFirmwareOldFormat(string filename)
        {
            string strFileContents = "";
            string error = "";
            string[] params_tokens = new string[0];
            string[] argvals;		// Original lines of argument strings
            string[] delimseperator = { "\r\n", "\n" };
            string[] seperator = { " " };
            string[] delimiter2 = { "!" };

            string strMicroInstruction;

            ushort outbound = 0;
            int linenum = 0;
            bool tempvalid = false;
            ushort cur_opcode = 0;
            int x;

            // Reset comment
            this.comment = null;

            // Test existence of firmware file
            if (File.Exists(filename))
            {
                // Read entire firmware file into memory
                strFileContents = File.ReadAllText(filename);

                // Split file content by newline to array argvals
                argvals = strFileContents.Split(delimseperator, StringSplitOptions.None);

                // Process each line of firmware
                for (x = 0; x < argvals.Length; x++)
                {
                    // This split only tells blank lines apart. A line of spaces alone gives no
                    // tokens and is skipped without an error.
                    params_tokens = argvals[x].Split(seperator, StringSplitOptions.RemoveEmptyEntries);
                    if (params_tokens.Length > 0)
                    {
                        // Non-blank lines of one or two characters are reported as invalid,
                        // because the shortest header, "#C!", needs three.
                        if (argvals[x].Length > 2)
                        {
                            string[] tstr;
                            tstr = argvals[x].Split(delimiter2, StringSplitOptions.None);
                            if (tstr.Length > 1)
                            {
                                // The header must match exactly, with no leading spaces and the
                                // same case.
                                if (tstr[0] == "#I")
                                {
                                    // Line is an opcode description
                                    if (tstr.Length >= 2)
                                    {
                                        if (tstr[1].Equals("fetch", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            tempvalid = true;
                                            cur_opcode = FETCH;
                                            this.clearOpcode(cur_opcode);
                                        }
                                        else if (tstr[1].Equals("interrupt", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            tempvalid = true;
                                            cur_opcode = INTERRUPT;
                                            this.clearOpcode(cur_opcode);
                                        }
                                        else if (supportMethods.isNumber(tstr[1], ref outbound) == 0)
                                        {
                                            linenum = x + 1;
                                            error = "Invalid opcode at line " + linenum;
                                            Console.WriteLine(error);
                                        }
                                        else if (outbound > 0xff)
                                        {
                                            linenum = x + 1;
                                            error = "Invalid opcode at line " + linenum;
                                            Console.WriteLine(error);
                                        }
                                        else
                                        {
                                            tempvalid = true;
                                            cur_opcode = outbound;
                                            this.clearOpcode(cur_opcode);
                                        }
                                    }
                                    // The mnemonic and description are applied to cur_opcode even
                                    // if the opcode field just failed to parse, so they land on
                                    // the previous slot.
                                    if (tstr.Length >= 3)
                                        this.setMnemonic(cur_opcode, tstr[2]);
                                    if (tstr.Length >= 4)
                                        this.setDescription(cur_opcode, tstr[3]);
                                }
                                else if (tstr[0] == "#C")
                                {
                                    // Line is a firmware comment
                                    if (tstr.Length >= 2)
                                        Comment = tstr[1];
                                }
                                else if (tstr[0] == "#F")
                                {
                                    // Line is a firmware instruction
                                    if (tempvalid)
                                    {
                                        if (tstr.Length >= 2)
                                        {
                                            params_tokens = tstr[1].Split(seperator, StringSplitOptions.RemoveEmptyEntries);
                                            if (params_tokens.Length > 0)
                                            {
                                                // The first character is checked after splitting on
                                                // spaces, so "  *note" also counts as a comment. The
                                                // field split on '!' keeps only text up to the next
                                                // '!', and anything after a further '!' is dropped.
                                                if (params_tokens[0].Substring(0, 1) == "*")
                                                {
                                                    // Authors comment
                                                    this.setSingleRawMicroInstruction(cur_opcode, tstr[1]);
                                                }
                                                else
                                                {
                                                    this.setSingleRawMicroInstruction(cur_opcode, tstr[1]);
                                                    // Valid Microinstruction
                                                    strMicroInstruction = validMicroInstruction(params_tokens[0]);
                                                    this.setSingleMicroInstruction(cur_opcode, strMicroInstruction);

                                                    if (strMicroInstruction == "illegal")
                                                    {
                                                        linenum = x + 1;
                                                        error = "Invalid microinstruction at line " + linenum;
                                                        Console.WriteLine(error);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Microinstruction field is blank
                                                this.setSingleRawMicroInstruction(cur_opcode, "");
                                            }
                                        }
                                        else
                                        {
                                            linenum = x + 1;
                                            error = "Invalid firmware at line " + linenum;
                                            Console.WriteLine(error);
                                        }
                                    }
                                    else
                                    {
                                        // opcode has not been set
                                        linenum = x + 1;
                                        error = "Using microcode before opcode defined at line " + linenum;
                                        Console.WriteLine(error);
                                    }
                                }
                                else
                                {
                                    // unknown beginning token
                                    linenum = x + 1;
                                    error = "Invalid firmware at line " + linenum;
                                    Console.WriteLine(error);
                                }
                            }
                            else
                            {
                                // tstring.Length <= 1
                                // no splitter
                                linenum = x + 1;
                                error = "Invalid firmware at line " + linenum;
                                Console.WriteLine(error);
                            }
                        }
                        // else line is between 3 and 1 characters
                        else
                        {
                            // Invalid string - too few characters and is not a microinstruction in this form.
                            linenum = x + 1;
                            error = "Invalid firmware at line " + linenum;
                            Console.WriteLine(error);
                        }
                    }
                    // else we have a blank line - do nothing
                }
            }
            else
            {
                // File does not exist
                error = filename + " - failed to open";
                Console.WriteLine(error);
            }
        }  // LoadFirmwareOldFormat
    }  // Firmware
    #endregion
}
