using System;

public class UTF8Buffer: Buffer {
	public UTF8Buffer(Buffer b): base(b) {}

	/// <summary>
	/// Returns one code point per call. Stray continuation bytes (10xxxxxx) are skipped until an
	/// ASCII byte, a lead byte or EOF.
	/// </summary>
	public override int Read() {
		int ch;
		do {
			ch = base.Read();
			// until we find a utf8 start (0xxxxxxx or 11xxxxxx)
		} while ((ch >= 128) && ((ch & 0xC0) != 0xC0) && (ch != EOF));
		// The lead-byte tests must run from longest to shortest: 11110xxx also passes the 1110 and
		// 110 masks.
		if (ch < 128 || ch == EOF) {
			// nothing to do, first 127 chars are the same in ascii and utf8
			// 0xxxxxxx or end of file character
		} else if ((ch & 0xF0) == 0xF0) {
			// 11110xxx 10xxxxxx 10xxxxxx 10xxxxxx
			int c1 = ch & 0x07; ch = base.Read();
			int c2 = ch & 0x3F; ch = base.Read();
			int c3 = ch & 0x3F; ch = base.Read();
			int c4 = ch & 0x3F;
			ch = (((((c1 << 6) | c2) << 6) | c3) << 6) | c4;
		} else if ((ch & 0xE0) == 0xE0) {
			// 1110xxxx 10xxxxxx 10xxxxxx
			int c1 = ch & 0x0F; ch = base.Read();
			int c2 = ch & 0x3F; ch = base.Read();
			int c3 = ch & 0x3F; 
			ch = (((c1 << 6) | c2) << 6) | c3;
		} else if ((ch & 0xC0) == 0xC0) {
			// 110xxxxx 10xxxxxx
			int c1 = ch & 0x1F; ch = base.Read();
			int c2 = ch & 0x3F; 
			// Example: C3 A9 gives c1 = 3, c2 = 0x29, so 3 * 64 + 41 = 233 (0xE9).
			ch = (c1 << 6) | c2;
		}
		return ch;
	}
}
