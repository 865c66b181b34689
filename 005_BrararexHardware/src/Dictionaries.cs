/*
 * Holds eleven shared static string-to-int lookup tables at internal scope; none is created here,
 * so each stays null until something assigns it.
 */
using System;
using System.Collections.Generic;

internal class Dictionaries {
    /// <summary>
    /// A lookup on a table before it is assigned throws NullReferenceException.
    /// </summary>
    internal static Dictionary <String,int> Table1;
    internal static Dictionary <String,int> Table2;
    internal static Dictionary <String,int> Table3;
    internal static Dictionary <String,int> Table4;
    internal static Dictionary <String,int> Table5;
    internal static Dictionary <String,int> Table6;
    internal static Dictionary <String,int> Table7;
    internal static Dictionary <String,int> Table8;
    internal static Dictionary <String,int> Table9;
    internal static Dictionary <String,int> Table10;
    internal static Dictionary <String,int> Table11;
}
