using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace NorleZo.SecureTower.UIComponents
{
    /// <summary>
    /// Finds the main window of another running copy of this program and hands it work through
    /// posted messages and global atoms.
    /// </summary>
    public static class WindowActivator
    {
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hwnd, int command);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hwnd, uint msg, int wParam, int lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern ushort GlobalAddAtom(string name);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern uint GlobalGetAtomName(ushort atom, StringBuilder buffer, int size);

        [DllImport("kernel32.dll")]
        public static extern ushort GlobalDeleteAtom(ushort atom);

        /// <summary>
        /// The main window of another process started from the same program, or IntPtr.Zero when
        /// there is none.
        /// </summary>
        public static IntPtr GetRunningInstanceWindow()
        {
            Process current = Process.GetCurrentProcess();
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id != current.Id && process.MainWindowHandle != IntPtr.Zero)
                    return process.MainWindowHandle;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Restores the window if it is minimized and brings it to the front.
        /// </summary>
        public static void ActivateWindow(IntPtr hwnd)
        {
            if (IsIconic(hwnd))
                ShowWindow(hwnd, SW_RESTORE);
            SetForegroundWindow(hwnd);
        }
    }
}
