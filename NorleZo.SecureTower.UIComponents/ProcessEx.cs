using System;
using System.Diagnostics;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.UIComponents
{
    public static class ProcessEx
    {
        /// <summary>
        /// Opens a file or an address with the program that the shell has for it. A failure is
        /// logged, not thrown.
        /// </summary>
        public static void StartEx(string fileName)
        {
            try
            {
                Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Log.MainLog.Error(string.Format("Can't open '{0}': ", fileName), ex);
            }
        }
    }
}
