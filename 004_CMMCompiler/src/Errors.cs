/*
 * Collects compiler diagnostics, writing each one to a text stream and counting the ones that are
 * errors. Syntax errors arrive as numbers that SynErr turns into text, and semantic errors arrive
 * as text. Both kinds increment count, which Main reads after parsing to decide whether to print
 * the output. Warnings use the same format but leave count unchanged, and FatalError is an
 * exception type that carries only a message.
 */
using System;
using System.IO;

public class Errors {
	public int count; // number of errors detected
	public System.IO.TextWriter errorStream; // error messages go to this stream
	public string errMsgFormat; // 0=line, 1=column, 2=text

	public Errors() {
		count = 0;
		errorStream = Console.Error;
		errMsgFormat = "-- line {0} col {1}: {2}";
		
	}
	
	/// <summary>
	/// Numbers 0 to 37 name the token that was expected, and 38 to 48 name the grammar rule that
	/// could not be matched; any other number prints as "error n".
	/// </summary>
	public void SynErr (int line, int col, int n) {
		string s;
		switch (n) {
			case 0: s = "EOF expected"; break;
			case 1: s = "ident expected"; break;
			case 2: s = "uint expected"; break;
			case 3: s = "stringlit expected"; break;
			case 4: s = "\";\" expected"; break;
			case 5: s = "\"const\" expected"; break;
			case 6: s = "\"bool\" expected"; break;
			case 7: s = "\"=\" expected"; break;
			case 8: s = "\"string\" expected"; break;
			case 9: s = "\"int\" expected"; break;
			case 10: s = "\"{\" expected"; break;
			case 11: s = "\"}\" expected"; break;
			case 12: s = "\"cin\" expected"; break;
			case 13: s = "\">>\" expected"; break;
			case 14: s = "\"cout\" expected"; break;
			case 15: s = "\"<<\" expected"; break;
			case 16: s = "\"if\" expected"; break;
			case 17: s = "\"(\" expected"; break;
			case 18: s = "\")\" expected"; break;
			case 19: s = "\"else\" expected"; break;
			case 20: s = "\"while\" expected"; break;
			case 21: s = "\"false\" expected"; break;
			case 22: s = "\"true\" expected"; break;
			case 23: s = "\"+\" expected"; break;
			case 24: s = "\"-\" expected"; break;
			case 25: s = "\"!\" expected"; break;
			case 26: s = "\"*\" expected"; break;
			case 27: s = "\"/\" expected"; break;
			case 28: s = "\"%\" expected"; break;
			case 29: s = "\"&&\" expected"; break;
			case 30: s = "\"||\" expected"; break;
			case 31: s = "\"<\" expected"; break;
			case 32: s = "\"<=\" expected"; break;
			case 33: s = "\"==\" expected"; break;
			case 34: s = "\">=\" expected"; break;
			case 35: s = "\">\" expected"; break;
			case 36: s = "\"!=\" expected"; break;
			case 37: s = "??? expected"; break;
			case 38: s = "invalid Declaration"; break;
			case 39: s = "invalid ConstantDec"; break;
			case 40: s = "invalid VariableDec"; break;
			case 41: s = "invalid Boolit"; break;
			case 42: s = "invalid Statement"; break;
			case 43: s = "invalid Literal"; break;
			case 44: s = "invalid Sign"; break;
			case 45: s = "invalid Relop"; break;
			case 46: s = "invalid Addop"; break;
			case 47: s = "invalid Factor"; break;
			case 48: s = "invalid Mulop"; break;

			default: s = "error " + n; break;
		}
		errorStream.WriteLine(errMsgFormat, line, col, s);
		count++;
	}

	public void SemErr (int line, int col, string s) {
		errorStream.WriteLine(errMsgFormat, line, col, s);
		count++;
	}
	
	/// <summary>
	/// This overload prints the message bare, without the line and column format, but it still
	/// counts as an error.
	/// </summary>
	public void SemErr (string s) {
		errorStream.WriteLine(s);
		count++;
	}
	
	public void Warning (int line, int col, string s) {
		errorStream.WriteLine(errMsgFormat, line, col, s);
	}
	
	public void Warning(string s) {
		errorStream.WriteLine(s);
	}
} // Errors

public class FatalError: Exception {
	public FatalError(string m): base(m) {}
}
