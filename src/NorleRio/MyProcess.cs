/*
 * Starts external programs through the native CreateProcess of coredll, optionally waits for them,
 * and runs script files through the SOTICommand setting. ExecuteCmdFile turns a script name into a
 * path under the ScriptFolder setting and hands it to ExecuteSOTI. ExecuteSOTI splits the
 * configured command into program and arguments, then calls CreateProcess with waiting on.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace NorleRio
{
    class MyProcess
    {
        /// <summary>
        /// Sequential layout lets the native call fill the four fields in order; as a class it is
        /// passed by reference, so the filled values come back to the caller.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class ProcessInfo
        {
            public int hProcess;
            public int hThread;
            public int ProcessID;
            public int ThreadID;
        }
        [DllImport("Coredll.dll", SetLastError = true)]
        private static extern int CreateProcess(string imageName, string cmdLine, IntPtr lpProcessAttributes,
          IntPtr lpThreadAttributes, int boolInheritHandles, int dwCreationFlags, IntPtr lpEnvironment,
          IntPtr lpszCurrentDir,
          IntPtr si, MyProcess.ProcessInfo pi);
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int WaitForSingleObject(IntPtr Handle, int Wait);
        [DllImport("CoreDll.dll")]
        private static extern int CloseHandle(IntPtr hProcess);
        [DllImport("CoreDll.dll")]
        private static extern int GetLastError();

        [DllImport("CoreDll.dll")]
        private static extern int GetExitCodeProcess(IntPtr hProcess, out int exitcode);

        /// <summary>
        /// Returns false if the process could not be started, if waiting was asked for and the exit
        /// code could not be read, or if that exit code is nonzero. Without waiting rc stays 0, so
        /// a started process gives true. Both handles are closed on every path after a successful
        /// start.
        /// </summary>
        public static bool CreateProcess(string ExeName, string CmdLine, bool wait)
        {
            ProcessInfo pi = new ProcessInfo();
            int res = CreateProcess(ExeName, CmdLine, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, pi);
            int rc = 0;
            if (res == 0)
            {
                return false;
            }

            if (wait)
            {
                WaitForSingleObject((IntPtr)pi.hProcess, -1);

                if (GetExitCodeProcess((IntPtr)pi.hProcess, out rc) == 0)
                {
                    CloseHandle((IntPtr)pi.hThread);
                    CloseHandle((IntPtr)pi.hProcess);
                    return false;
                }
            }

            CloseHandle((IntPtr)pi.hThread);
            CloseHandle((IntPtr)pi.hProcess);
            if (rc != 0)
            {
                // we got an error running the command
                return false;
            }
            return true;
        }

        public static void ExecuteSOTI(string cmd)
        {
            StreamReader sr = null;
            try
            {
                string args = string.Empty;
                string soticmd = ProvisionSettings.Default.SOTICommand;
                // A quoted program path is split at its closing quote: for "\"a b.exe\" -x", n is
                // 7, the program is "a b.exe" and args is " -x".
                if (soticmd.StartsWith("\""))
                {
                    int n = soticmd.Substring(1).IndexOf('\"');
                    if (n >= 0)
                    {
                        args = soticmd.Substring(n + 2);
                        soticmd = soticmd.Substring(1, n);
                    }
                }
                else
                {
                    // Otherwise the split is at the first space after the first character: for
                    // "run.exe -y", n is 6, the program is "run.exe" and args is " -y". With no
                    // space the whole setting is the program.
                    int n = soticmd.Substring(1).IndexOf(' ');
                    if (n > 0)
                    {
                        args = soticmd.Substring(n + 1);
                        soticmd = soticmd.Substring(0, n + 1);
                    }
                }

                // The configured arguments come first and the given command last, so a script path
                // ends the command line.
                CreateProcess(soticmd, string.Format("{0} {1}", args, cmd), true);
            }
            catch (Exception e)
            {
                Global.log.Add("Excp running {0}: {1}", cmd, e.Message);
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
        }

        public static void ExecuteCmdFile(string cmdFile)
        {
            // Nothing runs and nothing is logged if the file does not exist.
            string file = String.Format("{0}\\{1}", ProvisionSettings.Default.ScriptFolder, cmdFile);
            if (File.Exists(file))
            {
                Global.log.Add("Command {0} started", cmdFile);
                ExecuteSOTI(file);
            }
        }

    }
}
