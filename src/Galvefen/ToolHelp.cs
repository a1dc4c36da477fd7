/*
 * The running processes, read through the device's toolhelp.dll snapshot, and ended through
 * coredll.dll. Only what MainBoard and LcdOff call: the list, each one's executable file name and
 * Kill.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Galvefen.ToolHelp
{
    /// <summary>
    /// A process as seen in one snapshot; it keeps only the id and executable name copied out of
    /// its entry, and Kill later acts on that id.
    /// </summary>
    public class Process
    {
        private const uint TH32CS_SNAPPROCESS = 2;
        /// <summary>
        /// GetProcesses writes this size into dwSize before the first Process32First call.
        /// </summary>
        private const int PROCESSENTRY32_SIZE = 564;

        [DllImport("toolhelp.dll")]
        private static extern IntPtr CreateToolhelp32Snapshot(uint dwFlags, uint th32ProcessID);
        [DllImport("toolhelp.dll")]
        private static extern int Process32First(IntPtr hSnapshot, byte[] lppe);
        [DllImport("toolhelp.dll")]
        private static extern int Process32Next(IntPtr hSnapshot, byte[] lppe);
        [DllImport("toolhelp.dll")]
        private static extern int CloseToolhelp32Snapshot(IntPtr hSnapshot);
        [DllImport("coredll.dll")]
        private static extern IntPtr OpenProcess(uint fdwAccess, bool fInherit, uint IDProcess);
        [DllImport("coredll.dll")]
        private static extern int TerminateProcess(IntPtr hProcess, uint uExitCode);

        private uint processId;
        private string processName;

        /// <summary>
        /// The executable's file name with its extension, such as LcdOff.exe.
        /// </summary>
        public string ProcessName
        {
            get { return processName; }
        }

        public static Process[] GetProcesses()
        {
            List<Process> processes = new List<Process>();
            IntPtr snapshot = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);
            // A failed snapshot comes back as -1 rather than zero, and then the caller gets an
            // empty array instead of an error.
            if (snapshot == new IntPtr(-1))
                return processes.ToArray();

            // PROCESSENTRY32: dwSize at 0, th32ProcessID at 8, szExeFile (260 UTF-16 chars) at 36.
            byte[] entry = new byte[PROCESSENTRY32_SIZE];
            // dwSize is set only once because the same buffer is reused for every entry.
            BitConverter.GetBytes(PROCESSENTRY32_SIZE).CopyTo(entry, 0);
            for (int ok = Process32First(snapshot, entry); ok != 0; ok = Process32Next(snapshot, entry))
            {
                Process p = new Process();
                p.processId = BitConverter.ToUInt32(entry, 8);
                // 520 bytes hold the 260 UTF-16 characters, and the name ends at the first NUL, so
                // "LcdOff.exe" followed by zeros gives "LcdOff.exe".
                p.processName = System.Text.Encoding.Unicode.GetString(entry, 36, 520).Split('\0')[0];
                processes.Add(p);
            }
            // The loop ends when Process32Next returns zero, and the snapshot is closed only on
            // that path.
            CloseToolhelp32Snapshot(snapshot);
            return processes.ToArray();
        }

        public void Kill()
        {
            IntPtr handle = OpenProcess(0, false, processId);
            // If the process cannot be opened, Kill returns without reporting anything.
            if (handle == IntPtr.Zero)
                return;
            TerminateProcess(handle, 0);
            // The handle from OpenProcess is released after the terminate call.
            Win32Function.CloseHandle(handle);
        }
    }
}
