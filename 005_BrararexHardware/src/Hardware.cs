using System;

namespace Brararex.Hardware {
    #region [  Hardware Enums  ]

        // Base type enum
        public enum Base {binary, hex};

        // CPU Register enum
        public enum CPURegister {D0, D1, D2, D3, D4, D5, D6, D7, USP, SSP, 
                                 /// <summary>
                                 /// Member order sets each underlying value (D0 = 0, PSR = 20), so
                                 /// reordering the list changes those numbers.
                                 /// </summary>
                                 PC, MAR, MDR, ALUx, ALUy, ALUr, IRoperand, IRcmd, INC, CU, PSR }
        // PSR Flags enum
        public enum PSRflag {V, N, Z, C, I, E, S};

        // Message Type enum
        internal enum messageType {Information, Warning, Error, Fatal};

    #endregion
}
