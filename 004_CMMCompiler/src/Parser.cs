/*
 * Parses a C-- program by recursive descent with one token of lookahead. Get pulls each token from
 * the Scanner, and Expect and In check the lookahead's kind against the scanner's numbering. CMM
 * sets the order of Generator calls: banner, each declaration, main, variable initialisation, the
 * block, then footer. Inside the block only assignments reach the Generator, as the text of the
 * tokens Expression consumed, joined by spaces. Parsing carries on after a syntax error, and the
 * next error is reported only once two more tokens have been read.
 */
using System;
using System.Collections;

/// <summary>
/// Recursive descent over the C-- grammar, one method a production. Declarations and
/// assignments go to the Generator; cin, cout, if and while are checked and give no code yet.
/// </summary>
public class Parser {
	const int minErrDist = 2; // tokens to read after an error before the next one is reported

	private Scanner scanner;
	public Errors errors;
	public Generator gen;

	private Token t;    // last token read
	private Token la;   // lookahead token
	/// <summary>
	/// Starting at minErrDist lets the first error through. SynErr sets it to 0 and each Get adds
	/// one. Failed Expects in a row consume nothing, so after the first of them the rest stay
	/// silent.
	/// </summary>
	private int errDist = minErrDist;
	/// <summary>
	/// Set only around the Expression call in the assignment case of Statement.
	/// </summary>
	private ArrayList exprTokens = null; // while not null, the text of each token read

	public Parser(Scanner scanner) {
		this.scanner = scanner;
		errors = new Errors();
		gen = new Generator();
	}

	private void SynErr(int n) {
		if (errDist >= minErrDist) {
			errors.SynErr(la.line, la.col, n);
		}
		errDist = 0;
	}

	/// <summary>
	/// Recording appends t, the token just consumed, so a token that was only looked at as
	/// lookahead is never captured.
	/// </summary>
	private void Get() {
		t = la;
		la = scanner.Scan();
		if (exprTokens != null) {
			exprTokens.Add(t.val);
		}
		errDist++;
	}

	/// <summary>
	/// On a mismatch nothing is consumed, and the caller goes on with the same lookahead.
	/// </summary>
	private void Expect(int n) {
		if (la.kind == n) {
			Get();
		} else {
			SynErr(n);
		}
	}

	private bool In(params int[] kinds) {
		return Array.IndexOf(kinds, la.kind) >= 0;
	}

	/// <summary>
	/// The dummy lookahead with empty text becomes t on the first Get, which loads the real first
	/// token. Expect(0) then demands end of input after the block.
	/// </summary>
	public void Parse() {
		la = new Token();
		la.val = "";
		Get();
		CMM();
		Expect(0);
	}

	// CMM = { Declaration ";" } Block .
	private void CMM() {
		gen.printBanner();
		// Kinds 5, 6, 8 and 9 are const, bool, string and int. Each declaration must end in ';',
		// which is kind 4.
		while (In(5, 6, 8, 9)) {
			Declaration();
			Expect(4);
		}
		gen.printMain();
		gen.printVariableInitialisation();
		Block();
		gen.printFooter();
	}

	private void Declaration() {
		if (la.kind == 5) {
			ConstantDec();
		} else if (In(6, 8, 9)) {
			VariableDec();
		} else {
			SynErr(38);
		}
	}

	// The type word, ident and "=", then the literal of that type.
	private void ConstantDec() {
		string id;
		Expect(5);
		if (la.kind == 6) {
			Get();
			Expect(1);
			id = t.val;
			Expect(7);
			// Boolit consumes true or false (kinds 21 and 22) and returns that token's text.
			gen.printConstBool(id, Boolit());
		} else if (la.kind == 8) {
			Get();
			Expect(1);
			id = t.val;
			Expect(7);
			Expect(3);
			gen.printConstString(id, t.val);
		} else if (la.kind == 9) {
			Get();
			Expect(1);
			id = t.val;
			Expect(7);
			Expect(2);
			gen.printConstInt(id, t.val);
		} else {
			SynErr(39);
		}
	}

	// As ConstantDec, with the initialiser optional.
	private void VariableDec() {
		string id;
		string val;
		// Without an initialiser the values are "false", "" and "0". For example, "int count;"
		// gives printVariableInt("count", "0").
		if (la.kind == 6) {
			Get();
			Expect(1);
			id = t.val;
			val = "false";
			if (la.kind == 7) {
				Get();
				val = Boolit();
			}
			gen.printVariableBool(id, val);
		} else if (la.kind == 8) {
			Get();
			Expect(1);
			id = t.val;
			val = "";
			if (la.kind == 7) {
				Get();
				Expect(3);
				val = t.val;
			}
			gen.printVariableString(id, val);
		} else if (la.kind == 9) {
			Get();
			Expect(1);
			id = t.val;
			val = "0";
			if (la.kind == 7) {
				Get();
				Expect(2);
				val = t.val;
			}
			gen.printVariableInt(id, val);
		} else {
			SynErr(40);
		}
	}

	private void Block() {
		Expect(10);
		// Kinds 10, 12, 14, 16, 20 and 1 start a statement: '{', cin, cout, if, while and an
		// identifier.
		while (In(10, 12, 14, 16, 20, 1)) {
			Statement();
		}
		Expect(11);
	}

	private void Statement() {
		switch (la.kind) {
			case 10:
				Block();
				break;
			case 12:
				// Kind 13 is ">>", built by the scanner's Follow from two '>' characters.
				Get();
				Expect(13);
				Expect(1);
				Expect(4);
				break;
			case 14:
				Get();
				Expect(15);
				Expression();
				Expect(4);
				break;
			case 16:
				Get();
				Expect(17);
				Expression();
				Expect(18);
				Statement();
				// The inner Statement checks for else before returning, so an else binds to the
				// nearest if. In "if (a) if (b) x = 1; else x = 2;" it belongs to if (b).
				if (la.kind == 19) {
					Get();
					Statement();
				}
				break;
			case 20:
				Get();
				Expect(17);
				Expression();
				Expect(18);
				Statement();
				break;
			case 1:
				Get();
				string id = t.val;
				Expect(7);
				// '=' was consumed before recording starts, and ';' is expected only after it
				// stops. So "total = (count + 3) * ten;" yields "( count + 3 ) * ten".
				exprTokens = new ArrayList();
				Expression();
				string express = String.Join(" ", (string[])exprTokens.ToArray(typeof(string)));
				exprTokens = null;
				Expect(4);
				gen.printAssign(id, express);
				break;
			default:
				SynErr(42);
				break;
		}
	}

	private string Boolit() {
		if (In(21, 22)) {
			Get();
		} else {
			SynErr(41);
		}
		return t.val;
	}

	private void Literal() {
		if (In(2, 3)) {
			Get();
		} else if (In(21, 22)) {
			Boolit();
		} else {
			SynErr(43);
		}
	}

	private void Sign() {
		if (In(23, 24)) {
			Get();
		} else {
			SynErr(44);
		}
	}

	private void Expression() {
		SimpleExpr();
		// Only one relational operator is taken. In "a < b < c" the second '<' is left for the
		// caller's Expect to fail on.
		if (In(31, 32, 33, 34, 35, 36)) {
			Relop();
			SimpleExpr();
		}
	}

	private void SimpleExpr() {
		if (In(23, 24)) {
			Sign();
		}
		Term();
		// 23, 24 and 30 are +, - and ||. In Term, 26 to 29 are *, /, % and &&.
		while (In(23, 24, 30)) {
			Addop();
			Term();
		}
	}

	private void Term() {
		Factor();
		while (In(26, 27, 28, 29)) {
			Mulop();
			Factor();
		}
	}

	private void Factor() {
		if (la.kind == 1) {
			Get();
		} else if (In(2, 3, 21, 22)) {
			Literal();
		} else if (la.kind == 17) {
			Get();
			Expression();
			Expect(18);
		} else if (la.kind == 25) {
			Get();
			Factor();
		} else {
			SynErr(47);
		}
	}

	private void Mulop() {
		if (In(26, 27, 28, 29)) {
			Get();
		} else {
			SynErr(48);
		}
	}

	private void Addop() {
		if (In(23, 24, 30)) {
			Get();
		} else {
			SynErr(46);
		}
	}

	private void Relop() {
		if (In(31, 32, 33, 34, 35, 36)) {
			Get();
		} else {
			SynErr(45);
		}
	}
}
