using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace NorleRio
{
    public class ProcessEx    
    {
        Process process;
        PROCESSENTRY32 processentry32;

        ProcessEx () { }
        internal ProcessEx(PROCESSENTRY32 processentry32,Process process)
        {
            this.process = process;
            this.processentry32 = processentry32;
        }

        /// <summary>
        /// Custom properties from the PROCESSENTRY32 class
        /// </summary>
        public string Name { get { return processentry32.Name; } }
        public ulong PID { get { return processentry32.PID; } }
        public ulong BaseAddress { get { return processentry32.BaseAddress; } }
        public ulong ThreadCount { get { return processentry32.ThreadCount; } }
        public uint Usage { get { return processentry32.Usage; } }
        public uint ParentProcessID { get { return processentry32.ParentProcessID; } }
        public uint MemoryBase { get { return processentry32.MemoryBase; } }
        public uint AccessKey { get { return processentry32.AccessKey; } }
        
        /// <summary>
        /// Wrapped members of class Process
        /// </summary>
        public bool CloseMainWindow() { return process.CloseMainWindow(); }
        public void Close() { process.Close();  }
        public void Refresh() { process.Refresh();  }

        public bool Start() { return process.Start(); }
        public void Kill() { process.Kill();  }

        public bool WaitForExit(int milliseconds) { return process.WaitForExit(milliseconds);    }
        public void  WaitForExit() { process.WaitForExit();  }

        public bool EnableRaisingEvents { get { return process.EnableRaisingEvents;} set { process.EnableRaisingEvents = value; } }
        public int ExitCode { get { return process.ExitCode;  }     }
        public bool HasExited { get { return process.HasExited;  }     }
        public int Id { get { return process.Id;  }     }
        public IntPtr MainWindowHandle { get { return process.MainWindowHandle;  }     }
        public bool Responding { get { return process.Responding;  }  }
        public ProcessStartInfo StartInfo { get { return process.StartInfo;  } set { process.StartInfo = value; } }
        
        public void Dispose() { process.Dispose();  }
        public System.ComponentModel.ISite Site { get { return process.Site;  } set { process.Site = value; }   }

    }

    public class ProcessHelper
    {
        /// <summary>
        /// Gets a list of all processes that are currently running
        /// </summary>
        /// <returns>List<ProcessEx></returns>
        public static List<ProcessEx> GetProcesses()
        {
            List<ProcessEx> processes = new List<ProcessEx>();

            // Takes a Toolhelp snapshot with flags 2 and process id 0; a handle that is zero or
            // negative when cast to int is treated as failure, and an empty list comes back
            // instead of an exception.
            IntPtr hSnapshot = PROCESSENTRY32.CreateToolhelp32Snapshot(2, 0);
            if (((int)hSnapshot)>0)
            {
                try
                {
                    PROCESSENTRY32 pe32;
                    PROCESSENTRY32 pe32a = new PROCESSENTRY32();
                    // One byte buffer is reused for the whole walk; Process32First and
                    // Process32Next overwrite it, so each entry must be copied into a new
                    // PROCESSENTRY32 before the next call.
                    byte[] b = pe32a.ToByteArray();

                    int found = PROCESSENTRY32.Process32First(hSnapshot, b);
                    // The walk continues only while the native call returns exactly 1; any other
                    // value ends the list.
                    while (found == 1)
                    {
                        pe32 = new PROCESSENTRY32(b);                        
                        // GetProcessById runs for every entry; a process that exits between the
                        // snapshot and this call is left out of the listing.
                        try { processes.Add(new ProcessEx(  pe32, Process.GetProcessById((int)pe32.PID))); }
                        catch (ArgumentException) { }
                        found = PROCESSENTRY32.Process32Next(hSnapshot, b);
                    }
                }
                catch (Exception ex)
                {
                    // The rethrow keeps only the message text, so the original exception type and
                    // stack trace are lost to callers.
                    throw new Exception("Exception: " + ex.Message);
                }
                finally
                {
                    // The snapshot handle is released whether the walk finished or threw.
                    PROCESSENTRY32.CloseToolhelp32Snapshot(hSnapshot);
                }
            }
            return processes;
        }

        /// <summary>
        /// Gets a specific process by checking the name against the Name of the process
        /// </summary>
        /// <param name="nam">Name of the process (is not case sensitive)</param>
        /// <returns>Null if no proccess of name was found</returns>
        public static ProcessEx GetProcessByName(string nam)
        {
            ProcessEx result = null;
            Process current = Process.GetCurrentProcess();

            // Both sides are lowercased before comparing, which makes the match case-insensitive;
            // a null name throws here.
            nam = nam.ToLower();

            List<ProcessEx> l = GetProcesses();
            foreach (ProcessEx p in l)
            {
                // The calling process is skipped even when its name matches, so this finds another
                // instance, not the caller itself.
                if (nam == p.Name.ToLower() && current.Id != p.Id)
                {
                    result = p;
                    // Only the first match in snapshot order is returned, even if several
                    // processes share the name.
                    break;
                }
            }
            // Every other process object, and the calling process's, is released.
            foreach (ProcessEx p in l)
                if (p != result) p.Dispose();
            current.Dispose();

            return result;
        }
    }
}
