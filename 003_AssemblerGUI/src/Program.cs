using System;
using System.Windows.Forms;

namespace AssemblerGUI
{
    /// <summary>
    ///This starts the assembler GUI window
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new AssemblerGUI());
        }
    }
}
