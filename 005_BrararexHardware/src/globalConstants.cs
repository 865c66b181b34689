namespace Brararex.Hardware {
    /// <summary>
    /// These are const values, so they are copied into every assembly that uses them, and changing
    /// one needs those callers rebuilt.
    /// </summary>
    public class globalConstants {
        public const string VERSION   = "V0.1 (11-Aug-2009)";
        public const string COPYRIGHT = "Copyright (c) 2009, Alex Sample";

        // Program name
        public const string envName = "BRARAREX";
    }
}
