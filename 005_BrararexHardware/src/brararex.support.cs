/*
 * Helper routines that turn 16-bit values into hex or binary text, parse prefixed number strings
 * into a ushort without exceptions, and look for a file in the working directory or in a folder
 * named by an environment variable. isNumber reads the first character to pick a base, then passes
 * each following character to baseChar, which maps one digit to its value or to the sentinel 0xff.
 * Any sentinel ends the parse as a failure. Results come back through return codes and ref
 * parameters, so callers must check the returned int before using the ref value.
 */
using System;
using System.IO;

namespace Brararex.Hardware
{
    public class supportMethods
    {
        /// <summary>
        /// Hex output defaults to four digits, which is enough for any ushort.
        /// </summary>
        public static string FormatUshort(ushort number, Base b)
        {
            return FormatUshort(number, b, 4);
        }

        /// <summary>
        /// Only hex and binary are handled; any other Base value returns an empty string, and
        /// padding affects hex only. Example: 42 in hex with padding 4 gives "2A", padded to
        /// "002A", then lowered to "002a"; in binary it gives "0000000000101010".
        /// </summary>
        public static string FormatUshort(ushort number, Base b, int padding)
        {
            ushort bit = 0x8000;
            string temp = "";

            if (b == Base.hex)
            {
                // ToString("X") gives uppercase digits with no leading zeros. PadLeft only widens,
                // so a value that needs more digits than padding is never cut short.
                temp = number.ToString("X").PadLeft(padding, '0').ToLower();
            }
            else if (b == Base.binary)
            {
                // Walks a one-bit mask from the top bit (0x8000) down to bit 0, halving it each
                // step, so the string is always exactly 16 characters, most significant bit first.
                for (int x = 0; x < 16; x++)
                {
                    temp += ((number & bit) == 0) ? "0" : "1";
                    bit = (ushort)(bit / 2);
                }
            }

            return temp;
        }

        // This method provides support for validating number ranges without the use of
        // integer parse or exceptions.  Integer parse and Exceptions are heavy performance
        // stalls.
        public static int isNumber(string value, ref ushort result)
        {
            // Cycle through number string and perform detection
            string cbyte = " ";
            string cbase = " ";
            // Accumulates in int so that a value above 65535 can be caught by the ushort
            // round-trip check below instead of wrapping.
            int total = 0;
            int digit = 0;
            int value_index;
            ushort varshort = 0;
            // Index of the first digit: 0 for an unprefixed hex string, 1 when a $ prefix is
            // present.
            int startat = 0;

            // Detect empty string - false
            if (value.Length == 0)
                return 0;

            // retrieve first character of value string
            cbyte = value.Substring(0, 1);

            // check to see if the first character determines base and the string is at least two characters
            if (cbyte == "^" || cbyte == "%" || cbyte == "@" || cbyte == "$")
                if (value.Length < 2)
                    return 0;           // at least two characters needed to determine base otherwise record is malformed - false

            // The first character picks the base: ^ is decimal, @ octal, % binary and $ hex;
            // anything else is read as unprefixed hex starting at the first character. The
            // function returns 1 and sets result on success. On any failure, including an empty
            // string or a prefix with no digits, it returns 0 and leaves result untouched.
            switch (cbyte)
            {
                case "^":               // base 10 - decimal
                    for (value_index = 1; value_index < value.Length; value_index++)
                    {
                        cbase = value.Substring(value_index, 1);
                        // An invalid digit fails the whole string at once; for example "^12a"
                        // stops at "a".
                        digit = baseChar(cbase, 10);
                        if (digit == 0xff)
                            return 0;                       // not a number for the base being tested - false
                        // Example: "^300" runs 0, then 3, then 30, then 300.
                        total = total * 10 + digit;
                    }

                    varshort = (ushort)total;

                    // recast for overflow check
                    if (varshort != total)
                        break;

                    result = varshort;
                    return 1;
                case "@":               // base 8 - octal
                    for (value_index = 1; value_index < value.Length; value_index++)
                    {
                        cbase = value.Substring(value_index, 1);
                        // Digits 8 and 9 are rejected here, so "@19" fails while "@17" yields 15.
                        digit = baseChar(cbase, 8);
                        if (digit == 0xff)
                            return 0;                       // not a number for the base being tested - false
                        total = total * 8 + digit;
                    }

                    varshort = (ushort)total;

                    // recast for overflow check
                    if (varshort != total)
                        break;

                    result = varshort;
                    return 1;
                case "%":               // base 2 - binary
                    for (value_index = 1; value_index < value.Length; value_index++)
                    {
                        cbase = value.Substring(value_index, 1);
                        // "%101" yields 5; any character other than 0 or 1 fails.
                        digit = baseChar(cbase, 2);
                        if (digit == 0xff)
                            return 0;                       // not a number for the base being tested - false
                        total = total * 2 + digit;
                    }

                    varshort = (ushort)total;

                    // recast for overflow check
                    if (varshort != total)
                        break;

                    result = varshort;
                    return 1;
                default:                // base 16 - could be hex with (1st character == $ ) or should be first valid hex number in string
                    // $ has no case of its own and lands here. The prefix is skipped by starting
                    // the loop one character later, so "$1F" and "1F" both yield 31.
                    if (cbyte == "$")
                        startat = 1;

                    for (value_index = startat; value_index < value.Length; value_index++)
                    {
                        cbase = value.Substring(value_index, 1);
                        digit = baseChar(cbase, 16);
                        if (digit == 0xff)
                            return 0;                       // not a number for the base being tested - false
                        total = total * 16 + digit;
                    }

                    // Hex overflows once the value passes four digits: "$10000" gives 65536, which
                    // casts to 0 and is rejected.
                    varshort = (ushort)total;

                    // recast for overflow check
                    if (varshort != total)
                        break;

                    result = varshort;
                    return 1;
            }

            // default to error
            return 0;
        }

        /// <summary>
        /// Maps one character to its value in the given base. It returns 0xff when the character is
        /// not a digit of that base or the base is not 2, 8, 10 or 16. 0xff works as a sentinel
        /// because no valid digit is above 15.
        /// </summary>
        private static int baseChar(string c, int numberBase)
        {
            int val;

            switch (numberBase)
            {
                case 2:			// Base 2
                    switch (c)
                    {
                        case "0":
                            val = 0;
                            break;
                        case "1":
                            val = 1;
                            break;
                        default:
                            val = 0xff;
                            break;
                    }
                    break;
                case 8:			// Base 8
                    switch (c)
                    {
                        case "0":
                            val = 0;
                            break;
                        case "1":
                            val = 1;
                            break;
                        case "2":
                            val = 2;
                            break;
                        case "3":
                            val = 3;
                            break;
                        case "4":
                            val = 4;
                            break;
                        case "5":
                            val = 5;
                            break;
                        case "6":
                            val = 6;
                            break;
                        case "7":
                            val = 7;
                            break;
                        default:
                            val = 0xff;
                            break;
                    }
                    break;
                case 10:		// Base 10
                    switch (c)
                    {
                        case "0":
                            val = 0;
                            break;
                        case "1":
                            val = 1;
                            break;
                        case "2":
                            val = 2;
                            break;
                        case "3":
                            val = 3;
                            break;
                        case "4":
                            val = 4;
                            break;
                        case "5":
                            val = 5;
                            break;
                        case "6":
                            val = 6;
                            break;
                        case "7":
                            val = 7;
                            break;
                        case "8":
                            val = 8;
                            break;
                        case "9":
                            val = 9;
                            break;
                        default:
                            val = 0xff;
                            break;
                    }
                    break;
                case 16:		// Base 16
                    // Only the hex letters accept both cases; "a" and "A" both give 10.
                    switch (c)
                    {
                        case "0":
                            val = 0;
                            break;
                        case "1":
                            val = 1;
                            break;
                        case "2":
                            val = 2;
                            break;
                        case "3":
                            val = 3;
                            break;
                        case "4":
                            val = 4;
                            break;
                        case "5":
                            val = 5;
                            break;
                        case "6":
                            val = 6;
                            break;
                        case "7":
                            val = 7;
                            break;
                        case "8":
                            val = 8;
                            break;
                        case "9":
                            val = 9;
                            break;
                        case "a":
                        case "A":
                            val = 10;
                            break;
                        case "b":
                        case "B":
                            val = 11;
                            break;
                        case "c":
                        case "C":
                            val = 12;
                            break;
                        case "d":
                        case "D":
                            val = 13;
                            break;
                        case "e":
                        case "E":
                            val = 14;
                            break;
                        case "f":
                        case "F":
                            val = 15;
                            break;
                        default:
                            val = 0xff;
                            break;
                    }
                    break;
                default:		// Invalid base given
                    val = 0xff;
                    break;
            }

            return val;
        }

        /// <summary>
        /// Returns 0 when filename exists as given, and 1 when it is found in the folder named by
        /// the environment variable envName, in which case filename is replaced with the joined
        /// path. Returns 2 when the file is not found. On 0 or 2, filename is left unchanged.
        /// </summary>
        public static int updateFileLocation(ref string filename, string envName)
        {
            // Starts at not-found, so every path that fails to locate the file returns 2.
            int ret = 2;
            string strFolder = "";
            string strFile = "";

            // Search working directory
            if (File.Exists(filename))
                ret = 0;
            else
            {
                // An unset variable yields null. Null passes the empty-string test, but
                // Directory.Exists returns false for it, so the result stays 2.
                strFolder = Environment.GetEnvironmentVariable(envName);
                if (strFolder != "" && Directory.Exists(strFolder))
                {
                    // Plain concatenation adds no separator, so the variable's value must end with
                    // one. A folder of "fw/" and a name of "boot.txt" give "fw/boot.txt", while
                    // "fw" would give "fwboot.txt".
                    strFile = strFolder + filename;
                    if (File.Exists(strFile))
                    {
                        filename = strFile;
                        ret = 1;
                    }
                }
            }

            return ret;
        }
    }
}
