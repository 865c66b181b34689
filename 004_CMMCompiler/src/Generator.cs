/*
 * Builds the assembly program as one growing string, which Main fetches through getOutput after
 * parsing. Each declaration method writes a storage directive for its identifier. Int and bool
 * declarations also add a CompToken to symbolTable, and printVariableInitialisation later walks
 * that list to emit code that stores each value. The list is complete only once all declarations
 * are written, so initialisation must come after them. Strings need no entry because their text is
 * placed directly in DC.B data.
 */
using System;
using System.Collections;
using Brararex.Hardware;

public class Generator
	{
		public int label = 0;
		
		public ArrayList symbolTable = new ArrayList(); // place to keep consts, var etc
		private string text = "";
	
		private void Write(string s) {
			// Each line is appended with the platform newline, so the output's line endings follow
			// the machine the compiler runs on.
			text = text + s + System.Environment.NewLine;
		}
		public string getOutput() {
			return text;
		}

		/// <summary>
		/// Drops the first and last characters, which are the literal's double quotes, and wraps
		/// the rest in single quotes, so "\"hi\"" becomes "'hi'"; input of two characters or fewer
		/// becomes ''.
		/// </summary>
		public string updateString(string s)
		{
			// Copies string and puts single quotes around it
			if (s.Length > 2)
			{
				s = s.Substring(1, s.Length - 2);
				s = "'" + s + "'";
			} else {
				// means it's an empty string
				s = "''";
			}
			return s;
		}
		
		public void printBanner()
		{
			Write( "* Brararex C-- Cross Compiler");
			Write( "* Copyright (c) 2009, Alex Example V0.1 (11-Aug-2009)");
			Write( "*");
			Write( "* This is free software and comes with no warranty");
			Write( "*");
			Write( "\tORG  $0100");
			Write( "\tLPC  $0100");
			Write( "\tMOVE #$DF,USP");
			Write( "\tJMP  main");
			Write( "_Eintegeroverflow DC.B 'Integer overflow!\\n',0");
			Write( "_Edividebyzero    DC.B 'Divide by zero!\\n',0");
			Write( "");    
		}
		

		public void printMain()
		{
		    Write( "main");
		}
		
		public void printVariableInitialisation()
		{
			// bool
			// true = 1
			string btrue = "1";
			
			// false = 0
			string bfalse = "0";
 		
			Write( "* Initialisations here *" + System.Environment.NewLine);


			// Each entry becomes two instructions: one loads the value into D0 and one stores it
			// at the identifier, with bool true written as 1 and false as 0.
			foreach (CompToken ct in symbolTable)
			{
				// match on int and bool and output initialisation code
				if (ct.type == tokenType.INT) {
					Write( "\tMOVE #^" + ct.integerVal + ",D0");
					Write( "\tMOVE D0," + ct.id);
				} else if (ct.type == tokenType.BOOL) {
					if (ct.boolVal == true) {
						Write( "\tMOVE #^" + btrue + ",D0");
						Write( "\tMOVE D0," + ct.id);
					} else {
						Write( "\tMOVE #^" + bfalse + ",D0");
						Write( "\tMOVE D0," + ct.id);
					}
				} else {
					Write("huh?");
				}
			}
		}

		/// <summary>
		/// Writes a HALT that ends the main flow before the two error handler labels. Each handler
		/// prints its message from the banner through putstring and then halts, and the method
		/// finally pulls in the basicio library.
		/// </summary>
		public void printFooter()
		{
			// Runtime Errors
			
			Write( "\tHALT");
			
			// Integer overflow
			Write( "Lintegeroverflow");
			Write( "\tMOVE #_Eintegeroverflow,D0");
			Write( "\tJSR  putstring");
			Write( "\tHALT" );

			// Division by zero
			Write( "Ldividebyzero");
			Write( "\tMOVE #_Edividebyzero,D0");
			Write( "\tJSR  putstring");
			Write( "\tHALT" );
	
			// Include library
			Write( "\tUSE  basicio.lib" );
			Write( "");
		}

		public void printConstBool(string id, string boolval)
		{
			string s = id + "\t DS.W 1";
			Write(s);
			
			CompToken ct = new CompToken();
	
			// The comparison ignores case, so "TRUE" also counts; any other text leaves boolVal at
			// its default of false.
			if (boolval.Equals("true", StringComparison.CurrentCultureIgnoreCase))
			{
				ct.boolVal = true;
			}
			
			ct.type = tokenType.BOOL;
			ct.constant = true;
			ct.id = id;
			symbolTable.Add(ct);
		}
		
		public void printConstInt(string id, string i)
		{
			string s = id + "\t DS.W 1";
			Write(s);

			ushort intVal = 0;
			
			CompToken ct = new CompToken();
			
			i = "^" + i;
			
			// intVal stays 0 unless isNumber assigns it through the ref parameter.
			supportMethods.isNumber(i, ref intVal);
			
			ct.integerVal = intVal;
			ct.type = tokenType.INT;
			ct.constant = true;
			ct.id = id;
			symbolTable.Add(ct);	
		}
		
		public void printConstString(string id, string s)
		{
			// Strings are by definition constant
			s = updateString(s);
			string output = id + "\t DC.B  " + s + ",0";
			Write(output);
		}
		
		public void printVariableBool(string id, string boolval)
		{
			string s = id + "\t DS.W 1";
			Write(s);
			
			CompToken ct = new CompToken();
			
			if (boolval.Equals("true", StringComparison.CurrentCultureIgnoreCase))
			{
				ct.boolVal = true;
			}
			
			ct.type = tokenType.BOOL;
			ct.id = id;
			symbolTable.Add(ct);
		}
		
		public void printVariableInt(string id, string i)
		{
			string s = id + "\t DS.W 1";
			Write(s);
	
			ushort intVal = 0;
			
			CompToken ct = new CompToken();
			
			i = "^" + i;
			
			supportMethods.isNumber(i, ref intVal);
			
			ct.integerVal = intVal;
			ct.type = tokenType.INT;
			ct.id = id;
			symbolTable.Add(ct);	
		}
		
		public void printVariableString(string id, string s)
		{
			s = updateString(s);
			string output = id + "\t DC.B  " + s + ",0";
			Write(output);
		}
		
		public void printAssign(string id, string express)
		{
			string output = "ASSIGN [" + id + "][" + express + "]";
			Write(output);
		}


} // end class
