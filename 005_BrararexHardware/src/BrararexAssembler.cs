/*
 * Assembles source text into 16-bit words for a processor whose opcodes come from a loaded
 * firmware mnemonic table. It then renders either an annotated listing or a bare list of words.
 * loadFirmware and loadAssemblyCode come first; the second splices USE files into the source.
 * assemble() then tokenises each line into label, instruction, data and source text, and turns
 * each line into a colon-separated tag string of 'kind|value' items. Later passes rewrite those
 * strings to expand DS.W space, assign label addresses and resolve absolute and relative symbols.
 * intermediateMachineCode and SymbolTable carry state between passes, so the passes must keep the
 * order assemble() gives them.
 */
using System;
using System.IO;
using System.Collections;

namespace Brararex.Hardware
{
	/// <summary>
	/// Holds one assembly run's state; assemble() rebuilds the token rows, tag rows, symbol table
	/// and error count from srcFile, so an instance can assemble again after new source is loaded.
	/// </summary>
	public class BrararexAssembler
	{
		/// <summary>
		/// Source lines as strings, with USE lines already replaced by the included files' lines.
		/// </summary>
		private ArrayList srcFile;
		/// <summary>
		/// One row per source line: four items [label, instruction, data, source line], or five
		/// items whose last is the source line when the line had the wrong number of tokens.
		/// </summary>
		private ArrayList tokenSet;
		/// <summary>
		/// Maps case-sensitive symbol names to boxed ushort values: EQU constants during
		/// initialCoding, then label addresses added by processSetSymbolReferences.
		/// </summary>
		private Hashtable SymbolTable;
		/// <summary>
		/// One two-item row per source line: a tag string of ':'-separated 'kind|value' items,
		/// empty when the line emits nothing, and the source line text that the listing prints
		/// beside it.
		/// </summary>
		private ArrayList intermediateMachineCode;
		private Firmware firmware;
		/// <summary>
		/// Output of the last assemble() call, which performSave writes out.
		/// </summary>
		private string finalMachineCode;
		
		public string Name;
		public string InstructionSet;
		public string assemblyfile;
		/// <summary>
		/// Error items counted by the last render; prettyPrint sets it only when the count is
		/// nonzero, while prettyPrintMachineCode adds to it.
		/// </summary>
		public int Errors;

		/// <summary>
		/// When true, assemble() renders with prettyPrintMachineCode instead of the full listing.
		/// </summary>
		private bool outputTypeMachineCode;

		public BrararexAssembler ()
		{
			this.srcFile = new ArrayList();
			this.tokenSet = new ArrayList();
			this.SymbolTable = new Hashtable();
			this.intermediateMachineCode = new ArrayList();
			this.firmware = new Firmware();
			this.Name = "Brararex Assembler";
			this.outputTypeMachineCode = false;
			this.Errors = 0;
			
		}
		
		public void setOutputToMachineCode(bool b)
		{
			this.outputTypeMachineCode = b;
		}
		
		public void loadFirmware(string filename)
		{
			// The firmware supplies the mnemonic pattern for each of the 256 opcode slots searched
			// by processInstruction; the filename is kept only for the listing header.
			this.firmware.LoadFirmware(filename);
			this.InstructionSet = filename;
		}
		
		public void loadAssemblyCode(string filename)
		{
			this.srcFile.Clear();
			this.srcFile = LoadAssemblerSourceFile(filename);
			assemblyfile = filename;
			
			// evaluate a set in USE statements
			int loop = 0;
			// Each round replaces every USE line with its file's lines, so nested includes need
			// more rounds. The loop stops once no USE line with a following token remains, or
			// after 100 rounds, which ends a chain of files that keep including each other.
			while (this.foundValidUSE(this.srcFile))
			{
				this.srcFile = includeUSE(this.srcFile);
				
				loop++;
				if (loop == 100)
				{
					return;
				}
			}
		}
		
		/// <summary>
		/// Debug view of tokenSet: each row's items in brackets, one row per output line; it is
		/// only meaningful after initialTokenisation.
		/// </summary>
		public string getTokenSet()
		{
			string result = "";
			ArrayList values;
			for (int i = 0; i < this.tokenSet.Count; i++)
			{
				values = (ArrayList) this.tokenSet[i];
				for (int j = 0; j < values.Count; j++)
				{
					result = result + "[" + values[j] + "]";
				}
				result = result + Environment.NewLine;
			}
			return result;
		}
		
		/// <summary>
		/// Lists each non-empty tag string in brackets, so lines that emit nothing (blank, comment,
		/// EQU) are skipped.
		/// </summary>
		public string getIntermediateMachineCode()
		{
			ArrayList values;
			string result = "";
			for (int i = 0; i < this.intermediateMachineCode.Count; i++)
			{
				values = (ArrayList) this.intermediateMachineCode[i];
				if (values.Count > 0)
				{
					if (!values[0].Equals(""))
					{
						result = result + "[" + values[0] + "]";
						result = result + Environment.NewLine;
					}
				}
			}
			return result;
		}
		
		public string getSymbolTable()
		{
			// Build a sorted list of the symbol table
			string result = "Symbols" + Environment.NewLine + "-------" + Environment.NewLine;
			ArrayList sortedlist = new ArrayList();
			foreach (DictionaryEntry de in this.SymbolTable)
			{
				sortedlist.Add(de.Key);
			}
			sortedlist.Sort();
			
			// Names are padded with spaces to a 10-character column; a longer name gets no
			// padding, so its value is not aligned.
			int maxlen = 10;
			foreach (string s in sortedlist)
			{
				// The unboxing cast holds because both processEQU and processSetSymbolReferences
				// store ushort values.
				ushort val = (ushort) this.SymbolTable[s];
				string stringvalue = supportMethods.FormatUshort(val, Base.hex).ToUpper();
				result = result + "#  " + s + " ";
				for (int count = 0; count < maxlen - s.Length; count++)
				{
					result = result + " ";
				}
				result = result + " " + stringvalue;
				result = result + Environment.NewLine;
			}
			return result;
		}
		
		public void initialTokenisation()
		{
			this.tokenSet.Clear();
			// getLineTokens splits each raw line, then normaliseLineTokens fixes each row to the
			// 4- or 5-item shape that initialCoding expects.
			this.tokenSet = writeInitialTokenSet(this.srcFile);
			this.tokenSet = writeFinalTokenSet(this.tokenSet);
		}
		
		public void initialCoding()
		{
			// Clearing the symbol table here means only EQU constants exist until
			// processSetSymbolReferences adds label addresses.
			this.intermediateMachineCode.Clear();
			this.SymbolTable.Clear();
			
			ArrayList values;
			string label = "";
			string instruction = "";
			// Dispatches each token row by its instruction, case-insensitively, to a directive
			// handler or to processInstruction; every handler returns a [tag string, source line]
			// row.
			for (int i = 0; i < this.tokenSet.Count; i++)
			{
				values = (ArrayList) this.tokenSet[i];
				// Four items is a well-formed row and five marks a token-count error; rows of any
				// other size add nothing.
				if (values.Count == 4)
				{
					label = values[0].ToString();
					instruction = values[1].ToString();
					
					// deal with blank lines
					if (instruction == "" && label == "")
					{
						values = processBlank((ArrayList) this.tokenSet[i]);
						this.intermediateMachineCode.Add(values);
					}
					
					// deal with a label on it's own (Save symbols until later)
					else if (instruction == "" && label != "")
					{
						if (!label.Equals(""))
						{
							values = processSymbol((ArrayList) this.tokenSet[i]);
							this.intermediateMachineCode.Add(values);
						}
					}
					
					// deal with EQU
					else if (string.Equals(instruction, "equ", StringComparison.CurrentCultureIgnoreCase))
					{
						values = processEQU((ArrayList) this.tokenSet[i]);
						this.intermediateMachineCode.Add(values);
					}
					
					// deal with DC.B
					else if (string.Equals(instruction, "dc.b", StringComparison.CurrentCultureIgnoreCase))
					{
						values = processDCB((ArrayList) this.tokenSet[i]);
						this.intermediateMachineCode.Add(values);
					}
					
					// deal with DS.W
					else if (string.Equals(instruction, "ds.w", StringComparison.CurrentCultureIgnoreCase))
					{
						values = processDSW((ArrayList) this.tokenSet[i]);
						this.intermediateMachineCode.Add(values);
					}
					
					// deal with DC.W
					else if (string.Equals(instruction, "dc.w", StringComparison.CurrentCultureIgnoreCase))
					{
						values = processDCW((ArrayList) this.tokenSet[i]);
						this.intermediateMachineCode.Add(values);
					}
					
					// deal with ORG
					else if (string.Equals(instruction, "org", StringComparison.CurrentCultureIgnoreCase))
					{
						values = processORG((ArrayList) this.tokenSet[i]);
						this.intermediateMachineCode.Add(values);
					}
					
					// deal with LPC
					else if (string.Equals(instruction, "lpc", StringComparison.CurrentCultureIgnoreCase))
					{
						values = processLPC((ArrayList) this.tokenSet[i]);
						this.intermediateMachineCode.Add(values);
					}
					else
					{
						values = processInstruction((ArrayList) this.tokenSet[i]);
						this.intermediateMachineCode.Add(values);
					}
				}
				else if (values.Count == 5)
				{
					values = processError((ArrayList) this.tokenSet[i]);
					this.intermediateMachineCode.Add(values);
				}
			}
		}
		
		/// <summary>
		/// Builds the listing: a header, then each line's words with their addresses and source
		/// text, then the sorted symbol table and an error summary. pc starts at 0, jumps to each
		/// ORG value and advances by one per actual word, following the same address rule as
		/// processSetSymbolReferences.
		/// </summary>
		public string prettyPrint()
		{
			string line = "";
			ArrayList line_items;
			char[] delimiterChar1 = {':'};
			char[] delimiterChar2 = {'|'};
			string[] splits;
			string[] temp;
			ushort value = 0;
			int error_count = 0;
			ushort pc = 0;

			line = line + "#-------------------------------------------------------------------------------" + Environment.NewLine;
			line = line + "# Copyright (c) 2009, Alex Q. Sample" + Environment.NewLine;
			line = line + "# V0.1 (11-Aug-2009)" + Environment.NewLine;
			line = line + "#" + Environment.NewLine;
			line = line + "# Assembler input : " + this.assemblyfile + Environment.NewLine;
			line = line + "# Instruction set : " + this.InstructionSet + Environment.NewLine;
			line = line + "#" + Environment.NewLine;
			line = line + "#-------------------------------------------------------------------------------" + Environment.NewLine;
			line = line + "#" + Environment.NewLine;
			line = line + "# Assembler Listing" + Environment.NewLine;
			line = line + "#" + Environment.NewLine;
			line = line + "#-------------------------------------------------------------------------------" + Environment.NewLine;
			
			for (int i = 0; i < this.intermediateMachineCode.Count; i++)
			{
				line_items = (ArrayList) this.intermediateMachineCode[i];
				// Lines that emit nothing still show the current address, so blank and comment
				// lines keep their place in the listing.
				if (line_items[0].ToString().Equals(""))
				{
					line = line + "          # " + supportMethods.FormatUshort(pc, Base.hex).ToUpper() + " # " + line_items[1].ToString() + Environment.NewLine;
				}
				else
				{
					splits = line_items[0].ToString().Split(delimiterChar1);
					value = 0;
					string tag = "";
					for (int j = 0; j < splits.Length; j++)
					{
						tag = "";
						temp = splits[j].Split(delimiterChar2);
						switch (temp[0])
						{
							// LPC does not move pc; it is printed with its value and the current
							// address.
							case "lpc":
								supportMethods.isNumber(temp[1], ref value);
								line = line + "LPC $" + supportMethods.FormatUshort(value, Base.hex).ToUpper();
								line = line + " # " + supportMethods.FormatUshort(pc, Base.hex).ToUpper() + " # ";
								break;
							case "org":
								supportMethods.isNumber(temp[1], ref value);
								line = line + "ORG $" + supportMethods.FormatUshort(value, Base.hex).ToUpper();
								pc = value;
								line = line + " # " + supportMethods.FormatUshort(pc, Base.hex).ToUpper() + " # ";
								break;
							// The printed address is the word's own address, and pc advances only
							// after it.
							case "actual":
								supportMethods.isNumber(temp[1], ref value);
								line = line + supportMethods.FormatUshort(value, Base.hex).ToUpper() + "     ";
								line = line + " # " + supportMethods.FormatUshort(pc, Base.hex).ToUpper() + " # ";
								pc++;
								break;
							case "error":
								error_count++;
								line = line + "         ";
								line = line + " # " + supportMethods.FormatUshort(pc, Base.hex).ToUpper() + " # ";
								if (tag.Equals(""))
								{
									tag = tag + "# Error : " + temp[1];
								}
								else
								{
									tag = tag + Environment.NewLine + "# Error : " + temp[1];
								}
								break;
							// Any kind not handled above is shown with a marker rather than
							// dropped.
							default:
								line = line + "         ";
								line = line + " # " + supportMethods.FormatUshort(pc, Base.hex).ToUpper() + " # ";
								line = line + "[Unprocessed tag : " + temp[0] + "] ";
								break;
						}

						// The source text follows only the first item, so a multi-word line reads
						// as its first word with the source line and its other words as bare rows
						// beneath.
						if (j == 0)
						{
							line = line + line_items[1].ToString() + Environment.NewLine;
						}
						else
						{
							line = line + Environment.NewLine;
						}
						
						if (!tag.Equals(""))
						{
							line = line + tag + Environment.NewLine + "#" + Environment.NewLine;
							tag = "";
						}
					}
				}
			}
			line = line + "#-------------------------------------------------------------------------------" + Environment.NewLine;
			line = line + "#" + Environment.NewLine;
			line = line + "# Symbol table" + Environment.NewLine;
			line = line + "#" + Environment.NewLine;
			line = line + "#-------------------------------------------------------------------------------" + Environment.NewLine;
			
			// Build a sorted list of the symbol table
			ArrayList sortedlist = new ArrayList();
			foreach (DictionaryEntry de in this.SymbolTable)
			{
				sortedlist.Add(de.Key);
			}
			sortedlist.Sort();
			
			// Dot leaders pad each name to 40 characters before its hex value.
			int maxlen = 40;
			foreach (string s in sortedlist)
			{
				ushort val = (ushort) this.SymbolTable[s];
				string stringvalue = supportMethods.FormatUshort(val, Base.hex).ToUpper();
				line = line + "#  " + s + " ";
				for (int count2 = 0; count2 < maxlen - s.Length; count2++)
				{
					line = line + ".";
				}
				line = line + " " + stringvalue;
				line = line + Environment.NewLine;
			}

			// error/completion comments		
			if (error_count > 0)
			{
				// Errors is set only when errors were found; assemble() has already reset it to 0.
				this.Errors = error_count;
				line = line + "#" + Environment.NewLine;
				line = line + "#" + Environment.NewLine;
				line = line + "# Assembly completed with ";
				if (error_count == 1)
				{
					line = line + "1 error" + Environment.NewLine + "#" + Environment.NewLine;
				}
				else
				{
					line = line + error_count + " errors" + Environment.NewLine + "#" + Environment.NewLine;
				}
			}
			else
			{
				line = line + "#" + Environment.NewLine;
				line = line + "#" + Environment.NewLine;
				line = line + "# Assembly completed successfully" + Environment.NewLine;
				line = line + "#" + Environment.NewLine;
			}
			
			return line;
		}
		
		/// <summary>
		/// Writes only the code words plus ORG and LPC lines, one per line. Errors are counted into
		/// Errors, which is added to here; assemble() resets it first.
		/// </summary>
		public string prettyPrintMachineCode()
		{
			string line = "";
			ArrayList line_items;
			char[] delimiterChar1 = {':'};
			char[] delimiterChar2 = {'|'};
			string[] splits;
			string[] temp;
			ushort value = 0;

			for (int i = 0; i < this.intermediateMachineCode.Count; i++)
			{
				line_items = (ArrayList) this.intermediateMachineCode[i];
				// In this form, lines with an empty tag produce no output at all.
				if (!line_items[0].ToString().Equals(""))
				{
					splits = line_items[0].ToString().Split(delimiterChar1);
					foreach (string s in splits)
					{
						temp = s.Split(delimiterChar2);
						switch (temp[0])
						{
							case "lpc":
								supportMethods.isNumber(temp[1], ref value);
								line = line + "LPC $" + supportMethods.FormatUshort(value, Base.hex).ToUpper();
								line = line + Environment.NewLine;
								break;
							case "org":
								supportMethods.isNumber(temp[1], ref value);
								line = line + "ORG $" + supportMethods.FormatUshort(value, Base.hex).ToUpper();
								line = line + Environment.NewLine;
								break;
							case "actual":
								supportMethods.isNumber(temp[1], ref value);
								line = line + supportMethods.FormatUshort(value, Base.hex).ToUpper();
								line = line + Environment.NewLine;
								break;
							// Error items add only to the count and write no output line.
							case "error":
								this.Errors++;
								break;
						}
					}
				}
			}
			
			return line;
		}
		
		
		/// <summary>
		/// Replaces each 'dsw|' item with that many 'actual|$0000' words, so later address counting
		/// sees the reserved space. A '#NAME' count is looked up in SymbolTable, which at this
		/// point holds only EQU constants because label addresses are assigned in the next pass.
		/// </summary>
		public void processDSWReferences()
		{
			ArrayList values, values2;
			char[] delimiterChar = {':'};
			string[] splits = new string[0];
			string newline = "";
			string index = "";
			bool flag = false;
			string symbol = "";
			ushort displacement = 0;

			values2 = new ArrayList();
			for (int i = 0; i < this.intermediateMachineCode.Count; i++)
			{
				values = (ArrayList) this.intermediateMachineCode[i];
				splits = values[0].ToString().Split(delimiterChar, StringSplitOptions.RemoveEmptyEntries);
				index = values[1].ToString();
				newline = "";
				flag = false;
				for (int j = 0; j < splits.Length; j++)
				{
					// Example: 'BUF DS.W 3' arrives as 'setsymbol|BUF:dsw|3' and leaves as
					// 'setsymbol|BUF' followed by three 'actual|$0000' items; a count of 0 emits
					// no words.
					if (splits[j].StartsWith("dsw|"))
					{
						flag = true;
						string s = splits[j];
						symbol = s.Substring(4, s.Length - 4);
						
						// if not a number...
						if (supportMethods.isNumber(symbol, ref displacement) != 1)
						{
							// if it starts with a "#", then it's a symbol reference...
							if (symbol.StartsWith("#"))
							{
								string val = symbol.Substring(1, symbol.Length - 1);
								try
								{
									// For a missing name the Hashtable indexer returns null, and
									// unboxing null throws; the catch turns that into an error
									// item.
									displacement = (ushort) this.SymbolTable[val];
									for (int k=0; k<displacement; k++)
									{
										newline = addString(newline, "actual|$0000");
									}
								}
								catch (Exception)
								{
									newline = addString(newline, "error|DS.W invalid data");
								}
							}
							else
							{
								newline = addString(newline, "error|DS.W invalid data");
							}
						}
						else
						{
							for (int k=0; k<displacement; k++)
							{
								newline = addString(newline, "actual|$0000");
							}
						}
					}
					else
					{
						newline = addString(newline, splits[j]);
					}
				}
				// Only lines that held a dsw item are replaced; the other rows keep their original
				// tag string.
				if (flag)
				{
					values2 = new ArrayList();
					values2.Add(newline);
					values2.Add(index);
					this.intermediateMachineCode[i] = values2;
				}
			}
		}
		
		/// <summary>
		/// Replaces each 'symbol|NAME' item with the name's value as an actual word, or with an
		/// error item if the name is unknown. It runs after processSetSymbolReferences, so both EQU
		/// constants and label addresses resolve.
		/// </summary>
		public void processSymbolReferences()
		{
			ArrayList values, values2;
			char[] delimiterChar = {':'};
			string[] splits = new string[0];
			string newline = "";
			string index = "";
			bool flag = false;
			string symbol = "";
			ushort displacement = 0;

			values2 = new ArrayList();
			for (int i = 0; i < this.intermediateMachineCode.Count; i++)
			{
				values = (ArrayList) this.intermediateMachineCode[i];
				splits = values[0].ToString().Split(delimiterChar, StringSplitOptions.RemoveEmptyEntries);
				index = values[1].ToString();
				newline = "";
				flag = false;
				for (int j = 0; j < splits.Length; j++)
				{
					if (splits[j].StartsWith("symbol|"))
					{
						flag = true;
						string s = splits[j];
						symbol = s.Substring(7, s.Length - 7);
						try
						{
							displacement = (ushort) this.SymbolTable[symbol];
							newline = addString(newline, "actual|$" + supportMethods.FormatUshort(displacement, Base.hex));
						}
						catch (Exception)
						{
							newline = addString(newline, "error|Invalid string reference " + symbol);
						}
					}
					else
					{
						newline = addString(newline, splits[j]);
					}
				}
				if (flag)
				{
					values2 = new ArrayList();
					values2.Add(newline);
					values2.Add(index);
					this.intermediateMachineCode[i] = values2;
				}
			}
		}
		
		/// <summary>
		/// Resolves 'dis_symbol|NAME' items into 16-bit offsets measured from the word after the
		/// displacement word. offsetAddress is declared outside the line loop, so it counts words
		/// across the whole program. Each actual and dis_symbol item adds one and an org item
		/// resets it; plain symbol items have already become actual words in the previous pass.
		/// </summary>
		public void processDisplacementSymbolReferences()
		{
			ArrayList values, values2;
			char[] delimiterChar = {':'};
			string[] splits = new string[0];
			string newline = "";
			string index = "";
			bool flag = false;
			string symbol = "";
			ushort displacement = 0;
			int offsetAddress = 0;

			values2 = new ArrayList();
			for (int i = 0; i < this.intermediateMachineCode.Count; i++)
			{
				values = (ArrayList) this.intermediateMachineCode[i];
				splits = values[0].ToString().Split(delimiterChar, StringSplitOptions.RemoveEmptyEntries);
				index = values[1].ToString();
				newline = "";
				flag = false;
				for (int j = 0; j < splits.Length; j++)
				{
					if (splits[j].StartsWith("dis_symbol|"))
					{
						// The counter is bumped first: after ORG $0100, an opcode word at $0100
						// and this word at $0101 leave offsetAddress at $0102, just past this
						// word.
						offsetAddress+=1;
						flag = true;
						string s = splits[j];
						symbol = s.Substring(11, s.Length - 11);
						try
						{
							ushort symbolOffset = (ushort) this.SymbolTable[symbol];
							// A forward target is the plain distance: $0105 from $0102 gives
							// $0003. A backward or equal target is the two's complement of the
							// distance: $0100 from $0102 gives distance 2, inverted and
							// incremented to $FFFE, and an equal target wraps to 0.
							if (symbolOffset > offsetAddress)
							{
								displacement = (ushort) (symbolOffset - offsetAddress);
							}
							else
							{
								displacement = (ushort) (offsetAddress - symbolOffset);
								displacement = (ushort) ~displacement;
								displacement++;
							}
							newline = addString(newline, "actual|$" + supportMethods.FormatUshort(displacement, Base.hex));
						}
						catch (Exception)
						{
							newline = addString(newline, "error|Invalid string reference " + symbol);
						}
					}
					else if (splits[j].StartsWith("actual|"))
					{
						offsetAddress+=1;
						newline = addString(newline, splits[j]);
					}
					else if (splits[j].StartsWith("org|"))
					{
						string stringValue = splits[j].Substring(4, splits[j].Length - 4);
						ushort newOrigin = 0;
						// A valid ORG moves the counter, a bad one leaves it unchanged, and the
						// org item is copied to the output either way.
						if (supportMethods.isNumber(stringValue, ref newOrigin) == 1)
						{
							offsetAddress = newOrigin;
						}
						else
						{
							newline = addString(newline, "error|Incorrect ORG data");
						}
						newline = addString(newline, splits[j]);
					}
					else
					{
						newline = addString(newline, splits[j]);
					}
				}
				if (flag)
				{
					values2 = new ArrayList();
					values2.Add(newline);
					values2.Add(index);
					this.intermediateMachineCode[i] = values2;
				}
			}
		}
		
		/// <summary>
		/// Gives each label the address of the word that follows it by walking every tag string in
		/// order with a running address. An org item sets the address; actual, symbol and
		/// dis_symbol items each take one word; frm, lpc and error items take none. This pass must
		/// follow processDSWReferences, so reserved space is counted, and precede the two reference
		/// passes, which read these addresses.
		/// </summary>
		public void processSetSymbolReferences()
		{
			ArrayList values;
			char[] delimiterChar1 = {':'};
			char[] delimiterChar2 = {'|'};
			string[] splits;
			ushort address = 0;
			bool flag;
			ArrayList values2;
			
			for (int i = 0; i < this.intermediateMachineCode.Count; i++)
			{
				values = (ArrayList) this.intermediateMachineCode[i];
				flag = false;
				if (values.Count > 0)
				{
					if (!values[0].ToString().Equals(""))
					{
						splits = values[0].ToString().Split(delimiterChar1);
						for (int j = 0; j < splits.Length; j++)
						{
							string[] temp = splits[j].Split(delimiterChar2);
							switch (temp[0])
							{
								case "frm":
									break;
								case "lpc":
									break;
								case "error":
									break;
								case "org":
									supportMethods.isNumber(temp[1], ref address);
									break;
								case "actual":
									address++;
									break;
								case "symbol":
									address++;
									break;
								case "dis_symbol":
									address++;
									break;
								case "setsymbol":
									// Remove before Add lets a later definition, including a label
									// named like an EQU constant, replace the earlier value
									// instead of throwing.
									this.SymbolTable.Remove(temp[1]);
									this.SymbolTable.Add(temp[1], address);
									
									// blank out the setsymbol token
									flag = true;
									break;
								default:
									break;
							}
						}
						// The setsymbol items are then stripped, so later passes and the renderers
						// see only word-producing and directive kinds.
						if (flag)
						{
							values2 = new ArrayList();
							string newstring = removeSetSymbolTokens(splits);
							values2.Add(newstring);
							values2.Add(values[1]);
							this.intermediateMachineCode[i] = values2;
							flag = false;
						}
					}
				}
			}
		}
				
		/// <summary>
		/// A null filename does nothing, and an IOException on create abandons the save with a message.
		/// </summary>
		public void performSave(string filename)
		{
			StreamWriter sw;
			
			if (filename != null)
			{
				try
				{
					sw = File.CreateText(filename);
				}
				catch (IOException)
				{
					Console.Error.WriteLine("File [" + filename + "] could not be written");
					return;
				}
				
				sw.Write(this.finalMachineCode);
				sw.Close();
			}
		}
		
		public string assemble()
		{
			// The passes must run in this order because each one consumes the item kinds produced
			// by the one before: dsw expansion, then label addresses, then absolute symbols, then
			// relative displacements. Errors is reset first, so a reused instance reports only
			// this run.
			this.Errors = 0;
			this.initialTokenisation();
			this.initialCoding();
			this.processDSWReferences();
			this.processSetSymbolReferences();
			this.processSymbolReferences();
			this.processDisplacementSymbolReferences();
			
			if (this.outputTypeMachineCode)
			{
				this.finalMachineCode = this.prettyPrintMachineCode();
			}
			else
			{
				this.finalMachineCode = this.prettyPrint();
			}
			
			return this.finalMachineCode;

		}
		
		// non interface methods -------------------------------------
		private ArrayList LoadAssemblerSourceFile(string filename)
		{
			// The text is split on CRLF or LF, so a file ending in a newline yields a trailing
			// empty line, which assembles as a blank line. A missing file is reported on standard
			// error and yields an empty list.
			ArrayList result = new ArrayList();
			string fulltext = "";
			string[] lines = new string[0];
			string[] lineDelim = {"\r\n", "\n"};

			if (File.Exists(filename))
			{
				fulltext = File.ReadAllText(filename);
				
				lines = fulltext.Split(lineDelim, StringSplitOptions.None);
				
				for (int i=0; i<lines.Length; i++)
				{
					result.Add(lines[i]);
				}
	        }
	        else
			{
				Console.Error.WriteLine("File [" + filename + "] not found in local or environment locations");
	        }
			return result;
		}
		
		/// <summary>
		/// Splits the text after DC.B on spaces outside single quotes, so a quoted string may hold
		/// spaces; an unquoted '*' starts a comment and drops the rest. Quotes stay in the token
		/// for tokeniseDCB, and a quote after a backslash does not toggle the in-string state.
		/// Example: "'a b',10 * note" yields the single token "'a b',10".
		/// </summary>
		private ArrayList getDCBTokens(string a)
		{
			ArrayList result = new ArrayList();
			string s = "";
			char previousChar = '0';
			char ch;
			bool inString = false;
			bool comment = false;
			
			for (int i=0; i<a.Length; i++)
			{
				ch = a[i];
				if (ch == ' ' && inString == false)
				{
					if (s != "")
					{
						result.Add(s);
						s = "";
					}
				}
				else if (ch == ' ' && inString != false)
				{
					s = s + ch;
				}
				else if (ch == '*' && inString == false)
				{
					comment = true;
				}
				else if (ch == '*' && inString != false)
				{
					s = s + ch;
				}
				else if (ch == '\'' && comment == false)
				{
					if (previousChar == '\\')
					{
						s = s + ch;
					}
					else
					{
						if (inString == false)
						{
							inString = true;
						}
						else
						{
							inString = false;
						}
						s = s + ch;
					}
				}
				else
				{
					if (comment == false)
					{
						s = s + ch;
					}
				}
				// An escape ends at its second character, so that one starts no new escape.
				previousChar = (previousChar == '\\') ? '0' : ch;
			}
			if (s != "")
			{
				result.Add(s);
			}
			return result;
		}
		/// <summary>
		/// Returns a marker and then the line's words. The marker is 'L' if the first word starts
		/// in column one (a label) and '-' otherwise. Words follow up to the first one starting
		/// with '*', and the untouched source line comes last. A line with no words, or whose first
		/// word starts with '*', returns just the source line.
		/// </summary>
		private ArrayList getLineTokens(string line)
		{
			ArrayList result = new ArrayList();
			bool commentFlag = false;
			
			char[] delimiterChar = {' '};
			string[] values;
			string _line;
			string upperLine;
			
			_line = line.Replace('\t', ' ');
			upperLine = _line.ToUpper();
			
			values = _line.Split(delimiterChar, StringSplitOptions.RemoveEmptyEntries);

			if (values.Length > 0)
			{
				if (!values[0].StartsWith("*"))
				{
					int i=0;
					// Tabs were replaced only in _line, so a line starting with a tab fails this
					// test and counts as unlabelled.
					if (line.StartsWith(values[0]))
					{
						// line begins with a label
						result.Add("L");
						// i is the position the instruction will occupy in result: after the
						// marker and label, or after the marker alone.
						i = 2;
					}
					else
					{
						// line begins with NO label
						result.Add("-");
						i = 1;
					}
					
					
					
					commentFlag = false;
					// Example: 'LOOP MOVE D0,D1 * copy' gives [L, LOOP, MOVE, D0,D1, source line].
					// Writing 'D0, D1' with a space adds a word and pushes the row past the size
					// normaliseLineTokens accepts.
					for (int j=0; j<values.Length; j++)
					{
						if (values[j].StartsWith("*"))
						{
							commentFlag = true;
						}
						if (!commentFlag)
						{
							result.Add(values[j]);
						}
					}

					// check for DC.B right hand side
					if (result.Count > i)
					{
						// DC.B data may hold spaces inside quotes, so the space-split words after
						// it are discarded. The right-hand side is re-split by getDCBTokens from
						// the text after the first 'DC.B' in the line, which is found
						// case-insensitively through upperLine.
						if (result[i].ToString().ToUpper().Equals("DC.B"))
						{
							result.RemoveRange(i + 1, result.Count - (i + 1));
							
							// get Right Hand Side string 
							int dcbPos = upperLine.IndexOf("DC.B");
							string rhs = _line.Substring(dcbPos + 4);
							ArrayList dcbSet = this.getDCBTokens(rhs);

							for (int j=0; j<dcbSet.Count; j++)
							{
								result.Add(dcbSet[j]);
							}
							
						}
						
					}	
				}
			}

			// The source line always ends the row, and later stages read the last item as the
			// line's text.
			result.Add(line);
						
			return result;
		}
		
		// Return [0] optional label
		// Return [1] instruction
		// Return [2] optional data (string, or number(s))
		// Return [3] optional comment
		//
		// Removes all other tokenising tokens
		//
		private ArrayList normaliseLineTokens(ArrayList a)
		{
			ArrayList result = new ArrayList();
			ArrayList normal;
			string label = "";
			string instruction = "";
			string data = "";

			normal = a;
			
			
			// A labelled row may have 3 to 5 items (label alone, then instruction, then data), and
			// an unlabelled row 3 or 4. Any other shape yields four blanks plus the source line,
			// which initialCoding reports as a token-count error. A one-item row from a blank or
			// comment line becomes three blanks plus the source line and is treated as blank.
			if (normal.Count > 2)
			{
				// if this is a label
				if (normal[0].ToString() == "L")
				{
					// should be 3 to 5 tokens
					if (normal.Count == 3 || normal.Count == 4 || normal.Count == 5)
					{
						label = normal[1].ToString();
						if (normal.Count > 3)
						{
							instruction = normal[2].ToString();
						}
						if (normal.Count > 4)
						{
							data = normal[3].ToString();
						}
						result.Add(label);
						result.Add(instruction);
						result.Add(data);
						result.Add(normal[normal.Count - 1]);
					}
					else
					{
						result.Add("");
						result.Add("");
						result.Add("");
						result.Add("");
						result.Add(normal[normal.Count - 1]);
					}
				}
				else if (normal[0].ToString() == "-")
				{
					if (normal.Count == 3 || normal.Count == 4)
					{
						instruction = normal[1].ToString();
						if (normal.Count > 3)
						{
							data = normal[2].ToString();
						}
						result.Add(label);
						result.Add(instruction);
						result.Add(data);
						result.Add(normal[normal.Count - 1]);
					}
					else
					{
						result.Add("");
						result.Add("");
						result.Add("");
						result.Add("");
						result.Add(normal[normal.Count - 1]);
					}
				}
				else
				{
					result.Add("");
					result.Add("");
					result.Add("");
					result.Add("");
					result.Add(normal[normal.Count - 1]);
				}
			}
			else if (normal.Count > 0)
			{
				result.Add("");
				result.Add("");
				result.Add("");
				result.Add(normal[normal.Count - 1]);
			}
			return result;
		}
		
		private ArrayList writeInitialTokenSet(ArrayList a)
		{
			ArrayList result, line;
			result = new ArrayList();
			
			// First stage of tokenisation: one getLineTokens row per source line, in source order.
			for (int i=0; i<a.Count; i++)
			{
				line = getLineTokens(a[i].ToString());
				result.Add(line);
			}

			return result;
		}

		private ArrayList writeFinalTokenSet(ArrayList a)
		{
			ArrayList result, line;
			result = new ArrayList();
			
			// Second stage: reshapes each raw token row so every row has the fixed layout
			// initialCoding indexes into.
			for (int i=0; i<a.Count; i++)
			{
				line = normaliseLineTokens((ArrayList) a[i]);
				result.Add(line);
			}

			return result;
		}
		
		/// <summary>
		/// Copies lines to a new list, replacing each USE line with the lines of the named file
		/// after the name is passed through updateFileLocation with globalConstants.envName. A file
		/// that cannot be read contributes no lines, so its USE line simply disappears.
		/// </summary>
		private ArrayList includeUSE(ArrayList a)
		{
			ArrayList dest = new ArrayList();
			ArrayList tokenList = new ArrayList();
			ArrayList lineTokens;
			string secondToken = "";
			string filename = "";
			bool found = false;
			
			for (int i=0; i<a.Count; i++)
			{
				tokenList = this.getLineTokens(a[i].ToString());
				if (tokenList.Count > 1)
				{
					// Index 1 is the first word because index 0 holds the L/- marker, so USE is
					// recognised with or without indentation but not after a label.
					secondToken = tokenList[1].ToString();
					secondToken = secondToken.ToUpper();
					if (secondToken == "USE")
					{
						if (tokenList.Count > 2)
						{
							filename = tokenList[2].ToString();
							found = true;
						}
					}
				}
				if (found)
				{
					supportMethods.updateFileLocation(ref filename, globalConstants.envName);
					lineTokens = LoadAssemblerSourceFile(filename);
					if (lineTokens.Count > 0)
						{
						for (int j=0; j<lineTokens.Count; j++)
						{
							dest.Add(lineTokens[j]);
						}
					}
				}
				else
				{
					dest.Add(a[i]);
				}
				// Reset for every line so that only USE lines are replaced.
				found = false;
			}			

			return dest;
		}
		
		/// <summary>
		/// Applies the same USE test as includeUSE, so loadAssemblyCode stops once no line would be
		/// replaced.
		/// </summary>
		private bool foundValidUSE(ArrayList a)
		{
			bool result = false;
			
			ArrayList tokenList = new ArrayList();
			string secondToken = "";
	
			for (int i=0; i<a.Count; i++)
			{
				tokenList = this.getLineTokens(a[i].ToString());
				if (tokenList.Count > 1)
				{
					secondToken = tokenList[1].ToString();
					secondToken = secondToken.ToUpper();
					if (secondToken == "USE")
					{
						if (tokenList.Count > 2)
						{
							result = true;
						}
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Defines a constant immediately during initialCoding, so it is visible to
		/// processDSWReferences; the line itself emits no words. A label and a number are required,
		/// and a second EQU with the same name makes Hashtable.Add throw, which is reported as a
		/// duplicate.
		/// </summary>
		private ArrayList processEQU(ArrayList a)
		{
			// calculate a symbol to value entry
			ArrayList result = new ArrayList();
			string label = a[0].ToString();
			string data = a[2].ToString();
			string comment = a[3].ToString();
			
			if (label.Equals(""))
			{
				result.Add("error|missing label for EQU");
				result.Add(comment);
				return result;
			}
			if (data.Equals(""))
			{
				result.Add("error|missing data for EQU");
				result.Add(comment);
				return result;
			}
			
			ushort val = 0;
			if (supportMethods.isNumber(data, ref val) == 1)
			{
				try
				{
					SymbolTable.Add(label, val);
					result.Add("");
					result.Add(comment);
				}
				catch (Exception)
				{
					result.Add("error|Duplicate symbol in EQU");
					result.Add(comment);
				}
			}
			else
			{
				result.Add("error|EQU value must be a 16-bit number");
				result.Add(comment);
			}
			return result;
		}
		
		/// <summary>
		/// Blank and comment lines emit nothing but keep their source text for the listing.
		/// </summary>
		private ArrayList processBlank(ArrayList a)
		{
			ArrayList result = new ArrayList();
			string comment = a[3].ToString();
			
			result.Add("");
			result.Add(comment);
			return result;
		}
		
		/// <summary>
		/// The label alone becomes a setsymbol item; processSetSymbolReferences later binds it to
		/// the next word's address.
		/// </summary>
		private ArrayList processSymbol(ArrayList a)
		{
			// calculate a symbol to value entry
			ArrayList result = new ArrayList();
			string label = a[0].ToString();
			string comment = a[3].ToString();
			
			result.Add("setsymbol|" + label);
			result.Add(comment);
			return result;
		}
		
		/// <summary>
		/// Packs bytes from quoted strings and numbers into 16-bit words, two bytes per word, with
		/// the first byte in the leading digits. Each byte adds two hex characters to sra, and an
		/// odd byte count gets a '00' pad so the string splits evenly into four-character words.
		/// </summary>
		private ArrayList processDCB(ArrayList a)
		{
			ArrayList result = new ArrayList();
			string label = a[0].ToString();
			string data = a[2].ToString();
			string comment = a[3].ToString();
			char ch;
			int count=0;
			string s="";
			ushort value = 0;
			string sra="";
			byte b = 0;
			string tag = "";
			
			if (!label.Equals(""))
			{
				tag = "setsymbol|" + label;
			}
			ArrayList tokenSet = new ArrayList();
			
			tokenSet = tokeniseDCB(data);
			count = 0;
			for (int j=0; j<tokenSet.Count; j++)
			{
				s = (string) tokenSet[j];
				if (s.StartsWith("str|"))
				{
					s = s.Substring(4, s.Length - 4);
					char prevch='-';
					for (int i = 0; i < s.Length; i++)
					{
						ch = s[i];
						// The recognised escapes are \t, \n, \r, \\ and \'; each one produces a
						// single byte.
						if (prevch == '\\')
						{
							if(ch == 't')
							{
								b = Convert.ToByte('\t');
							}
							else if(ch == 'n')
							{
								b = Convert.ToByte('\n');
							}
							else if(ch == 'r')
							{
								b = Convert.ToByte('\r');
							}
							else if(ch == '\\')
							{
								b = Convert.ToByte('\\');
							}
							else if(ch == '\'')
							{
								b = Convert.ToByte('\'');
							}
							value = b;
							count++;
							sra = sra + supportMethods.FormatUshort(value, Base.hex, 2);
						}
						else if (ch > 255)
						{
							tag = addString(tag, "error|DC.B value not a valid byte");
						}
						else if (ch != '\\')
						{
							b = Convert.ToByte(ch);
							value = b;
							count++;
							sra = sra + supportMethods.FormatUshort(value, Base.hex, 2);
						}
						// An escape ends at its second character, so that one starts no new escape.
						prevch = (prevch == '\\') ? '-' : ch;
					}
				}
				else
				{
					// A numeric entry must parse and be below 256 to count as a byte.
					s = s.Substring(4, s.Length - 4);
					if (supportMethods.isNumber(s, ref value) == 1)
					{
						if (value < 256)
						{
							count++;
							sra = sra + supportMethods.FormatUshort(value, Base.hex, 2);
						}
						else
						{
							tag = addString(tag, "error|DC.B value not a valid byte");
						}
					}
					else
					{
						tag = addString(tag, "error|DC.B value not a valid byte");
					}
				}
			}
			if (count % 2 != 0)
			{
				sra = sra + "00";
			}
			// cc counts characters from 1, so a separator goes after every fourth character except
			// the last group. 'H','i',13,10 give eight hex characters and two actual words; three
			// bytes give six characters plus the '00' pad, again two words.
			int cc = 1;
			string t = "actual|$";
			for (int j=0; j<sra.Length; j++)
			{
				t = t + sra[j];
				if (cc % 4 == 0 && j != 0 && j < sra.Length - 4)
				{
					t = t + ":" + "actual|$";
				}
				cc++;
			}
			// A DC.B with no valid bytes adds no words, leaving just the label and any errors.
			if (sra != "")
			{
				tag = addString(tag, t);
			}
			
			result.Add(tag);
			result.Add(comment);
			return result;
		}
		
		/// <summary>
		/// Splits DC.B data at commas outside quotes into 'str|' items (quotes removed, escapes
		/// still raw) and 'num|' items. Example: 'Hi',13,10 gives str|Hi, num|13 and num|10, while
		/// an empty '' adds nothing.
		/// </summary>
		private ArrayList tokeniseDCB(string s)
		{
			ArrayList line = new ArrayList();
			char ch;
			char prevch='-';
			bool strSet = false;
			string ss = "";
			
			for (int i = 0; i < s.Length; i++)
			{
				ch = s[i];
				ss = ss + ch;
				if (ch == '\'' && prevch != '\\')
				{
					if (strSet)
					{
						strSet = false;
						if (ss.Length > 2)
						{
							// Strips the opening and closing quote from the collected text.
							ss = ss.Substring(1, ss.Length - 2);
							line.Add("str|" + ss);
						}
						ss = "";
					}
					else
					{
						strSet = true;
					}
				}
				else if (ch == ',' && !strSet && ss != "")
				{
					// A comma right after a closing quote leaves ss as just ',', which becomes
					// empty here and is skipped.
					ss = ss.Replace(",", "");
					if (ss != "")
					{
						line.Add("num|" + ss);
					}
					ss = "";
				}
				
				// An escape ends at its second character, so that one starts no new escape.
				prevch = (prevch == '\\') ? '-' : ch;
			}
			if (ss != "")
			{
				ss = ss.Replace(",", "");
				if (ss != "")
				{
					line.Add("num|" + ss);
				}
				ss = "";
			}
			return line;
		}
		
		/// <summary>
		/// Keeps the number's source text in an lpc item, which takes no address and is printed as
		/// an LPC line by both renderers; a label on this line is not read.
		/// </summary>
		private ArrayList processLPC(ArrayList a)
		{
			ArrayList result = new ArrayList();
			string data = a[2].ToString();
			string comment = a[3].ToString();
			string temp;
			ushort value = 0;
			
			if (supportMethods.isNumber(data, ref value) == 1)
			{
				temp = "lpc|" + data;
				result.Add(temp);
				result.Add(comment);
			}
			else
			{
				result.Add("error|data is not a 16-bit number");
				result.Add(comment);
			}
			return result;
		}
		
		
		/// <summary>
		/// A '#NAME' count is accepted without checking here and is resolved by
		/// processDSWReferences; any other data must parse as a number.
		/// </summary>
		private ArrayList processDSW(ArrayList a)
		{
			ArrayList result = new ArrayList();
			string label = a[0].ToString();
			string data = a[2].ToString();
			string comment = a[3].ToString();
			string temp;
			ushort value = 0;

			if (label.Equals(""))
			{
				temp = "";
			}
			else
			{
				temp = "setsymbol|" + label;
			}
			if (data.StartsWith("#"))
			{
				temp = addString(temp, "dsw|" + data);
			}
			else
			{
				if (supportMethods.isNumber(data, ref value) == 1)
				{
					temp = addString(temp, "dsw|" + data);
				}
				else
				{
					temp = addString(temp, "error|DS.W data bad format");
				}
			}
			result.Add(temp);
			result.Add(comment);
			return result;
		}
		
		/// <summary>
		/// Each comma-separated value becomes one word: numbers as actual items, and '#NAME' as a
		/// symbol item resolved once label addresses are known. Empty entries from doubled commas
		/// are dropped.
		/// </summary>
		private ArrayList processDCW(ArrayList a)
		{
			ArrayList result = new ArrayList();
			string label = a[0].ToString();
			string data = a[2].ToString();
			string comment = a[3].ToString();
			string temp = "";
			string[] words = new string[0];
			string s;
			ushort value;
			string[] delimiterChar = {","};
			
			s = "";
			value = 0;
			if (label != "")
			{
				temp = "setsymbol|" + label;
			}
			words = data.Split(delimiterChar, StringSplitOptions.RemoveEmptyEntries);
			
			for (int i=0; i<words.Length; i++)
			{
				s = words[i];
				if (supportMethods.isNumber(s, ref value) == 1)
				{
					temp = addString(temp, "actual|$" + supportMethods.FormatUshort(value, Base.hex).ToUpper());
				}
				else
				{
					if (s.StartsWith("#"))
					{
						temp = addString(temp, "symbol|" + s.Substring(1, s.Length - 1));
					}
					else
					{
					temp = addString(temp, "error|data is not a 16-bit number");
					}
				}
			}
			result.Add(temp);
			result.Add(comment);
			return result;
		}
		
		/// <summary>
		/// A label here is rejected with an error item; otherwise the raw number text is kept in an
		/// org item and parsed again by each later pass.
		/// </summary>
		private ArrayList processORG(ArrayList a)
		{
			ArrayList result = new ArrayList();
			string label = a[0].ToString();
			string data = a[2].ToString();
			string comment = a[3].ToString();
			string temp;
			ushort value = 0;
			
			if (label != "")
			{
				result.Add("error|label not allowed");
				result.Add(comment);
			}
			else
			{
				if (supportMethods.isNumber(data, ref value) == 1)
				{
					temp = "org|" + data;
					result.Add(temp);
					result.Add(comment);
				}
				else
				{
					result.Add("error|data is not a 16-bit number");
					result.Add(comment);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Tokenises 'instruction data', classifies the operands with updateSrc, then tries
		/// firmware slots 0 to 255 in order. The first mnemonic pattern that assemblerMatch accepts
		/// wins, and its slot index becomes the opcode's high byte.
		/// </summary>
		private ArrayList processInstruction(ArrayList a)
		{
			ArrayList result = new ArrayList();
			string label = a[0].ToString();
			string instruction = a[1].ToString();
			string data = a[2].ToString();
			string comment = a[3].ToString();
			string preamble = "";
			int dataCount = 0;
			
			// The label's setsymbol comes first, so it takes the address of the opcode word.
			if (! label.Equals(""))
			{
				preamble = preamble + "setsymbol|" + label + ":";
			}
			
			// Example: 'MOVE #5,D1' tokenises to MOVE, #, 5, ',', D1, and updateSrc turns that
			// into MOVE, #, an actual item holding 5 in hex, ',', register|D1.
			string src = instruction + " " + data;
			
			string[] srcTokens = this.tokeniseAssembler(src);
			
			srcTokens = this.updateSrc(srcTokens);
			
			bool found = false;
			for (int i=0; i<256; i++)
			{
				string frm = firmware.getMnemonic((ushort) i);
				string[] frmTokens = this.tokeniseAssembler(frm);
				ushort opcode = 0;
				if (this.assemblerMatch(frmTokens, srcTokens, i, ref opcode))
				{
					found = true;
					preamble = preamble + "actual|$" + supportMethods.FormatUshort(opcode, Base.hex);
					dataCount++;
					// Operand words follow the opcode in source order; a symbol under a 'dis'
					// field in the pattern is marked dis_ so that it resolves as a relative
					// offset.
					for (int j=0; j<srcTokens.Length; j++)
					{
						if (srcTokens[j].StartsWith("actual|"))
						{
							preamble = preamble + ":" + srcTokens[j];
							dataCount++;
						}
						else if (srcTokens[j].StartsWith("symbol|"))
						{
							dataCount++;
							if (string.Equals(frmTokens[j], "dis", StringComparison.CurrentCultureIgnoreCase))
							{
								preamble = preamble + ":" + "dis_" + srcTokens[j];
							}
							else
							{
								preamble = preamble + ":" + srcTokens[j];
							}
						}
					}
					// Pads to an even word count: an opcode alone becomes two words, an opcode
					// with one operand stays at two, and an opcode with two operands becomes four.
					if (dataCount % 2 == 1)
					{
						preamble = preamble + ":actual|$0000";
					}
					dataCount = 0;
					result.Add(preamble);
					result.Add(comment);
					break;
				}
			}
			if (!found)
			{
				result.Add("error|unknown instruction");
				result.Add(comment);
			}
			return result;
		}
		
		/// <summary>
		/// Used for five-item token rows, whose fifth item is the source line.
		/// </summary>
		private ArrayList processError(ArrayList a)
		{
			ArrayList result = new ArrayList();
			string comment = a[4].ToString();
			
			result.Add("error|wrong number of tokens on line");
			result.Add(comment);
			
			return result;
		}
		
		/// <summary>
		/// Builds the same unknown-instruction row as the fallback in processInstruction, taking
		/// the source line from a four-item token row.
		/// </summary>
		private ArrayList processBadInstruction(ArrayList a)
		{
			ArrayList result = new ArrayList();
			string comment = a[3].ToString();
			
			result.Add("error|unknown instruction");
			result.Add(comment);
			return result;
		}
		
		/// <summary>
		/// Rejoins every item except setsymbol with ':', rebuilding each from its first two '|'
		/// fields; a line that held only labels becomes an empty tag.
		/// </summary>
		private string removeSetSymbolTokens(string[] s)
		{
			string result = "";
			string[] temp;
			string newstring;
			char[] delimiterChar = {'|'};
		
			newstring = "";
			foreach (string splitvalue in s)
			{
				temp = splitvalue.Split(delimiterChar);
				if (!temp[0].Equals("setsymbol"))
				{
					if (newstring.Equals(""))
					{
						newstring = temp[0] + "|" + temp[1];
					}
					else
					{
						newstring = newstring + ":" + temp[0] + "|" + temp[1];
					}
				}
			}
			result = newstring;
			return result;
		}
		
		/// <summary>
		/// Token counts must be equal, and then each pair must match ignoring case, or the pattern
		/// must hold a placeholder the source token fits. addr, data and dis accept actual or
		/// symbol operands, and R accepts a register. The first two registers are packed into the
		/// low byte as high nibble then low nibble, and added to index * 256.
		/// </summary>
		private bool assemblerMatch(string[] frm, string[] src, int index, ref ushort opcode)
		{
			bool result = true;
			int regCount = 0;
			ushort register1 = 0;
			ushort register2 = 0;

			if (frm.Length != src.Length)
			{
				result = false;
			}
			else
			{
				for (int i=0; i<frm.Length; i++)
				{
					if (!string.Equals(frm[i], src[i], StringComparison.CurrentCultureIgnoreCase))
					{
						if (string.Equals(frm[i], "addr", StringComparison.CurrentCultureIgnoreCase) && src[i].StartsWith("actual|", StringComparison.CurrentCultureIgnoreCase))
						{
							continue;
						}
						else if (string.Equals(frm[i], "addr", StringComparison.CurrentCultureIgnoreCase) && src[i].StartsWith("symbol|", StringComparison.CurrentCultureIgnoreCase))
						{
							continue;
						}
      					else if (string.Equals(frm[i], "data", StringComparison.CurrentCultureIgnoreCase) && src[i].StartsWith("symbol|", StringComparison.CurrentCultureIgnoreCase))
						{
							continue;
						}
      					else if (string.Equals(frm[i], "data", StringComparison.CurrentCultureIgnoreCase) && src[i].StartsWith("actual|", StringComparison.CurrentCultureIgnoreCase))
						{
							continue;
						}
						
						else if (string.Equals(frm[i], "dis", StringComparison.CurrentCultureIgnoreCase) && src[i].StartsWith("symbol|", StringComparison.CurrentCultureIgnoreCase))
						{
							continue;
						}
						else if (string.Equals(frm[i], "dis", StringComparison.CurrentCultureIgnoreCase) && src[i].StartsWith("actual|", StringComparison.CurrentCultureIgnoreCase))
						{
							continue;
						}
						else if (string.Equals(frm[i], "R", StringComparison.CurrentCultureIgnoreCase) && src[i].StartsWith("register|", StringComparison.CurrentCultureIgnoreCase))
						{
							if (regCount == 0)
							{
								regCount++;
								register1 = this.getRegister(src[i]);
								register2 = (ushort) (register1 * 16);
							}
							else if (regCount == 1)
							{
								regCount++;
								register1 = this.getRegister(src[i]);
								register2 = (ushort) (register2 + register1);
							}
							continue;
						}
						result = false;
						break;

					}
				}
			}
			if (result)
			{
				// calculate opcode
				opcode = (ushort) (index * 256);
				opcode = (ushort) (opcode + register2);
			}
			else
			{
				opcode = 0;
			}
			return result;
		}
		/// <summary>
		/// Maps D0 to D7 to 0 to 7, usp to 8 and ssp to 9; the other names updateSrc marks as
		/// registers (pc, mar, mdr, alux, aluy, alur) map to 0.
		/// </summary>
		private ushort getRegister(string reg)
		{
			ushort result = 0;
			char[] delimiterChar = {'|'};
			string[] values;
			
			values = reg.Split(delimiterChar);
			if (values.Length > 0)
			{
				values[1] = values[1].ToLower();
				switch (values[1])
				{
					case "d0":
						result = 0x00;
						break;
					case "d1":
						result = 0x01;
						break;
					case "d2":
						result = 0x02;
						break;
					case "d3":
						result = 0x03;
						break;
					case "d4":
						result = 0x04;
						break;
					case "d5":
						result = 0x05;
						break;
					case "d6":
						result = 0x06;
						break;
					case "d7":
						result = 0x07;
						break;
					case "usp":
						result = 0x08;
						break;
					case "ssp":
						result = 0x09;
						break;

				}
			}
			return result;
		}

		// Update src tokens to work with this assembler
		// data
		// registers
		private string[] updateSrc(string[] src)
		{
			// Rewrites operand tokens in place, since result is the same array. Punctuation stays
			// as it is, and register names get a 'register|' prefix. Numbers become 'actual|$hex',
			// so the literal's notation no longer matters, and anything else becomes 'symbol|'.
			// Index 0, the mnemonic, is left for literal comparison.
			string[] result = src;
			
			if (src.Length > 0)
			{
				for (int i=1; i<src.Length; i++)
				{
					if (string.Equals(src[i], "(", StringComparison.CurrentCultureIgnoreCase))
					{
						continue;
					}
					else if (string.Equals(src[i], ")", StringComparison.CurrentCultureIgnoreCase))
					{
						continue;
					}
					else if (string.Equals(src[i], ",", StringComparison.CurrentCultureIgnoreCase))
					{
						continue;
					}
					else if (string.Equals(src[i], "+", StringComparison.CurrentCultureIgnoreCase))
					{
						continue;
					}
					else if (string.Equals(src[i], "+", StringComparison.CurrentCultureIgnoreCase))
					{
						continue;
					}
					else if (string.Equals(src[i], "#", StringComparison.CurrentCultureIgnoreCase))
					{
						continue;
					}
					else if ((string.Equals(src[i], "D0", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "D1", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "D2", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "D3", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "D4", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "D5", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "D6", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "D7", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "pc", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "mar", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "mdr", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "alux", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "aluy", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "alur", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "usp", StringComparison.CurrentCultureIgnoreCase))
					|| (string.Equals(src[i], "ssp", StringComparison.CurrentCultureIgnoreCase)))
					{
						result[i] = "register|" + src[i];
					}
					else
					{
						ushort val=0;
						if (supportMethods.isNumber(src[i], ref val) == 1)
						{
							result[i] = "actual|$" + supportMethods.FormatUshort(val, Base.hex);
						}
						else
						{
							result[i] = "symbol|" + src[i];
						}
					}
				}
			}
			return result;
		}
		
		private string[] tokeniseAssembler(string a)
		{
			string[] result = new string[0];
			char[] delimiterChar = {'|'};
			string src;
			string[] values;

			// Surrounds each of , ( ) + - # with '|' and turns spaces and tabs into '||', then
			// splits on '|' dropping empties. Punctuation thus survives as separate tokens and
			// whitespace disappears. Source and firmware patterns go through the same split, so
			// their tokens line up position by position.
			src = a;
			src = src.Replace(",", "|,|");
			src = src.Replace("(", "|(|");
			src = src.Replace(")", "|)|");
			src = src.Replace("+", "|+|");
			src = src.Replace("-", "|-|");
			src = src.Replace(" ", "||");
			src = src.Replace("#", "|#|");
			src = src.Replace("\t", "||");

			values = src.Split(delimiterChar, StringSplitOptions.RemoveEmptyEntries);
			result = values;
			return result;
		}
		
		private string addString(string current, string newstring)
		{
			// Joins tag items with ':', with no leading separator when the tag string is still
			// empty.
			if (current.Equals(""))
			{
				current = newstring;
			}
			else
			{
				current = current + ":" + newstring;
			}
			return current;
		}
	}
}
