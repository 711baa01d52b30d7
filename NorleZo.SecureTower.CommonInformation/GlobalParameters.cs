/*
 * Reads three installation settings from one registry key under HKEY_LOCAL_MACHINE: a demo-mode
 * flag, a demo database cut-off date and the setup language. Each getter opens the key again on
 * every access. A missing key, a missing value, a value of the wrong registry type and any
 * exception each become a neutral default: false, null or an empty string.
 */
using System;
using Microsoft.Win32;

namespace NorleZo.SecureTower.CommonInformation
{
    public static class GlobalParameters
    {
        public static bool IsDemoVersion
        {
            get
            {
                try
                {
                    RegistryKey fgstKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\NorleZo\SecureTower");
                    if (fgstKey == null)
                    {
                        return false;
                    }
                    else
                    {
                        object demoModeObject = fgstKey.GetValue("DemoMode");
                        // Only a DWORD value, which arrives boxed as int, can turn demo mode on; a
                        // string "1" or a QWORD fails this type check and gives false.
                        if ((demoModeObject == null) || !(demoModeObject is int))
                        {
                            return false;
                        }

                        int demoMode = (int)demoModeObject;
                        // Of the int values, only exactly 1 means demo mode; 0, 2 or -1 all give
                        // false.
                        return demoMode == 1;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public static DateTime? DemoDatabaseLastDate
        {
            get
            {
                try
                {
                    RegistryKey fgstKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\NorleZo\SecureTower");
                    if (fgstKey == null)
                    {
                        return null;
                    }
                    else
                    {
                        object demoDateValue = fgstKey.GetValue("DemoDatabaseLastDate");
                        if ((demoDateValue == null) || !(demoDateValue is string))
                        {
                            return null;
                        }

                        // The text must match dd.MM.yyyy exactly, with two-digit day and month, a
                        // four-digit year and dots between. A day written without its leading zero
                        // makes ParseExact throw, and the catch below turns that into null. The
                        // result has no time part, so its time is midnight.
                        var demoModeDate = DateTime.ParseExact((string)demoDateValue, "dd.MM.yyyy", null);
                        return demoModeDate;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public static string SetupLanguage
        {
            get
            {
                try
                {
                    RegistryKey fgstKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\NorleZo\SecureTower");
                    if (fgstKey == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        object languageObject = fgstKey.GetValue("SetupLanguage");
                        // The key is closed as soon as the value is fetched; the type check and
                        // return that follow work on the object already in hand.
                        fgstKey.Close();
                        if ((languageObject == null) || !(languageObject is string))
                        {
                            return string.Empty;
                        }

                        return (string)languageObject;
                    }
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
    }
}
