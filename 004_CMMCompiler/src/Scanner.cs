using System;
using System.IO;

/// <summary>
/// The source text as bytes, read one at a time. UTF8Buffer reads on from the same place and
/// joins multi-byte characters.
/// </summary>
public class Buffer {
	public const int EOF = char.MaxValue + 1;

	private byte[] data;
	private int pos;

	public Buffer(byte[] data) {
		this.data = data;
		pos = 0;
	}

	public Buffer(Buffer b) {
		data = b.data;
		pos = b.pos;
	}

	public virtual int Read() {
		if (pos < data.Length) {
			return data[pos++];
		}
		return EOF;
	}
}

public class Token {
	public int kind;    // terminal number, as Errors.SynErr numbers them
	public int line;    // line of the token's first character, from 1
	public int col;     // column of the token's first character, from 1
	public string val;  // token text; a stringlit keeps its quotes
}

/// <summary>
/// Turns the source into tokens. Blanks, tabs, line ends, // comments and /* */ comments are
/// skipped; any character that starts no token becomes kind 37.
/// </summary>
public class Scanner {
	const int EOL = '\n';
	const int noSym = 37;

	private Buffer buffer;
	private int ch = 0;
	private int line = 1;
	private int col = 0;

	public Scanner(string fileName) {
		byte[] data = File.ReadAllBytes(fileName);
		buffer = new Buffer(data);
		// A file that starts with the UTF-8 mark is read as UTF-8 after the mark.
		if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) {
			buffer.Read(); buffer.Read(); buffer.Read();
			buffer = new UTF8Buffer(buffer);
		}
		NextCh();
	}

	private void NextCh() {
		if (ch == EOL) {
			line++;
			col = 0;
		}
		ch = buffer.Read();
		col++;
	}

	private static bool IsLetter(int c) {
		return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
	}

	private static bool IsDigit(int c) {
		return c >= '0' && c <= '9';
	}

	private int Keyword(string s) {
		switch (s) {
			case "const": return 5;
			case "bool": return 6;
			case "string": return 8;
			case "int": return 9;
			case "cin": return 12;
			case "cout": return 14;
			case "if": return 16;
			case "else": return 19;
			case "while": return 20;
			case "false": return 21;
			case "true": return 22;
			default: return 1;
		}
	}

	public Token Scan() {
		for (;;) {
			while (ch == ' ' || ch == '\t' || ch == '\r' || ch == EOL) {
				NextCh();
			}
			Token t = new Token();
			t.line = line;
			t.col = col;
			if (ch == Buffer.EOF) {
				t.kind = 0;
				t.val = "";
				return t;
			}
			t.val = ((char)ch).ToString();
			if (IsLetter(ch)) {
				NextCh();
				while (IsLetter(ch) || IsDigit(ch)) {
					t.val += (char)ch;
					NextCh();
				}
				t.kind = Keyword(t.val);
				return t;
			}
			if (IsDigit(ch)) {
				NextCh();
				while (IsDigit(ch)) {
					t.val += (char)ch;
					NextCh();
				}
				t.kind = 2;
				return t;
			}
			switch (ch) {
				case '"':
					NextCh();
					while (ch != '"' && ch != '\r' && ch != EOL && ch != Buffer.EOF) {
						t.val += (char)ch;
						NextCh();
					}
					if (ch != '"') {
						// the line ended before the closing quote
						t.kind = noSym;
						return t;
					}
					t.val += '"';
					NextCh();
					t.kind = 3;
					return t;
				case '/':
					NextCh();
					if (ch == '/') {
						while (ch != EOL && ch != Buffer.EOF) {
							NextCh();
						}
						continue;
					}
					if (ch == '*') {
						int prev = 0;
						NextCh();
						while (ch != Buffer.EOF && !(prev == '*' && ch == '/')) {
							prev = ch;
							NextCh();
						}
						NextCh();
						continue;
					}
					t.kind = 27;
					return t;
				case ';': t.kind = 4; break;
				case '{': t.kind = 10; break;
				case '}': t.kind = 11; break;
				case '(': t.kind = 17; break;
				case ')': t.kind = 18; break;
				case '+': t.kind = 23; break;
				case '-': t.kind = 24; break;
				case '*': t.kind = 26; break;
				case '%': t.kind = 28; break;
				case '=': return Follow(t, "=", 33, "", 0, 7);
				case '!': return Follow(t, "=", 36, "", 0, 25);
				case '&': return Follow(t, "&", 29, "", 0, noSym);
				case '|': return Follow(t, "|", 30, "", 0, noSym);
				case '<': return Follow(t, "<", 15, "=", 32, 31);
				case '>': return Follow(t, ">", 13, "=", 34, 35);
				default: t.kind = noSym; break;
			}
			NextCh();
			return t;
		}
	}

	// An operator of one character, or of two when the next one is second1 or second2.
	private Token Follow(Token t, string second1, int kind1, string second2, int kind2, int single) {
		NextCh();
		string s = ((char)ch).ToString();
		t.kind = single;
		if (s == second1 || s == second2) {
			t.kind = (s == second1) ? kind1 : kind2;
			t.val += s;
			NextCh();
		}
		return t;
	}
}
