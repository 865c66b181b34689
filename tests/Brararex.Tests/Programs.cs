using System;
using System.Diagnostics;
using System.IO;

namespace Brararex.Tests
{
    /// <summary>
    /// Runs the built programs under Mono as their users do, with BRARAREX naming the data folder,
    /// and gives the folders and scratch files the tests use.
    /// </summary>
    public static class Programs
    {
        public static readonly string Root = FindRoot();
        public static readonly string Data = Path.Combine(Root, "data") + "/";

        static Programs()
        {
            // the assembler finds USE files through BRARAREX in the tests' own process too
            Environment.SetEnvironmentVariable("BRARAREX", Data);
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Brararex.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        /// <summary>A new empty working folder.</summary>
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "brararex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Writes text with LF line ends into dir and gives its path.</summary>
        public static string WriteFile(string dir, string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text.Replace("\r\n", "\n"));
            return path;
        }

        /// <summary>Runs an exe from the test's output folder; returns standard output and error.</summary>
        public static string[] Run(string exe, string args, string input, string workDir)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + args);
            psi.WorkingDirectory = workDir;
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.EnvironmentVariables["BRARAREX"] = Data;
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.Write(input);
                p.StandardInput.Close();
                string err = "";
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) err += e.Data + "\n"; };
                p.BeginErrorReadLine();
                string output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    throw new TimeoutException(exe + " did not end");
                }
                p.WaitForExit();
                return new string[] { output, err };
            }
        }

        /// <summary>Types the commands into the console, then quit; returns what it printed.</summary>
        public static string Console(string commands, string workDir)
        {
            return Run("console.exe", "", commands + "\nquit\n", workDir)[0];
        }
    }
}
