/*
 * Finds the serial port and driver for an attached USB serial device by asking the host system,
 * with a separate method for each operating system. Each public method switches on the OS type
 * from GetOperatingSystemType. On Windows it reads keys under HKEY_LOCAL_MACHINE, and on macOS it
 * runs ls or ioreg and scans their standard output line by line. Results come back through a ref
 * string that is written only on success, and the bool says whether it was written. The methods
 * hold no fields and share no state, so they may be called in any order; caught errors go to
 * Support.MyException and become false.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Security.AccessControl;
using Avalonia;
using Avalonia.Platform;
using Microsoft.Win32;

namespace RFCoordinator.Utilities
{
    public class USBSerialDriver
    {
        /// <summary>
        /// Only Windows and macOS are looked at; on any other platform every switch below falls
        /// through to return false.
        /// </summary>
        private static OperatingSystemType? GetOperatingSystemType()
        {
            // The result is nullable, so a null matches none of the switch cases in the callers,
            // and each of them then returns false.
            return CurrentOperatingSystem.Type;
        }

        /// <summary>
        /// On success, strPortName is set and the method returns true. Any other OS, a missing
        /// entry or an error returns false and leaves strPortName unchanged.
        /// </summary>
        public static bool CheckLoadedSerialDrivers(ref String strPortName)
        {
            try
            {
                // Any OS other than WinNT or OSX skips both cases and reaches the final return
                // false.
                OperatingSystemType? OSType = GetOperatingSystemType();
                switch (OSType)
                {
                    case OperatingSystemType.WinNT:
                        {
                            string path = @"SYSTEM\CurrentControlSet\Enum\USB\VID_10C4&PID_EA60";
                            using RegistryKey key = Registry.LocalMachine.OpenSubKey(path, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues | RegistryRights.EnumerateSubKeys);

                            string path2 = @"HARDWARE\DEVICEMAP";
                            using RegistryKey key2 = Registry.LocalMachine.OpenSubKey(path2, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues | RegistryRights.EnumerateSubKeys);
                            // Without the DEVICEMAP key there is no way to map a device to a port
                            // name, so the search ends here.
                            if (null == key2)
                            {
                                return false;
                            }

                            using RegistryKey key3 = key2.OpenSubKey("SERIALCOMM", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues | RegistryRights.EnumerateSubKeys);
                            // An absent SERIALCOMM subkey also gives false.
                            if (key3 == null)
                            {
                                return false;
                            }
                            try
                            {
                                // SERIALCOMM maps kernel device names to port names such as
                                // "COM3". Only the first Silabser instance is looked up.
                                Object keyValue = key3.GetValue(@"\Device\Silabser0");
                                // A null value means no \Device\Silabser0 entry exists; control
                                // then leaves through the break and the final return false.
                                if (keyValue != null)
                                {
                                    strPortName = keyValue.ToString();

                                    return true;
                                }
                            }
                            catch (SecurityException s)
                            {
                                // This inner catch handles the value lookup itself, reports it,
                                // and returns before the outer catch is reached.
                                Support.MyException(Support.__FILE__(), Support.__LINE__(), s.Message);
                                return false;
                            }
                            catch (Exception z)
                            {
                                Support.MyException(Support.__FILE__(), Support.__LINE__(), z.Message);
                                return false;
                            }
                        }
                        // Reached only when the Silabser0 value was missing.
                        break;
                    case OperatingSystemType.OSX:
                        {
                            // found_iFTDI counts cu.usbserial- lines and decides the result;
                            // found_iTTY counts cu.SLAB_USBtoUART lines and affects nothing
                            // returned.
                            int found_iFTDI = 0;
                            int found_iTTY = 0;
                            // Default suffix, used only if every cu.usbserial- match sits at index
                            // 0, since then the count rises but no suffix is taken.
                            String strTmpName = "0001";

                            using Process? p = Process.Start(new ProcessStartInfo
                            {
                                FileName = "ls",
                                Arguments = "-al /dev",
                                RedirectStandardOutput = true,
                                UseShellExecute = false,
                                CreateNoWindow = true,
                                WindowStyle = ProcessWindowStyle.Hidden
                            });

                            // A null process skips the loop, leaving both counts at 0 and the
                            // result false.
                            while ((p != null) && !p.StandardOutput.EndOfStream)
                            {
                                var strLine = p.StandardOutput.ReadLine();
                                if ((strLine != null) && 
                                    (strLine.Contains("cu.usbserial-")))
                                {
                                    // Counted before the index check, so a match at index 0 still
                                    // makes the method succeed with the default suffix.
                                    found_iFTDI += 1;

                                    int iIndex = strLine.IndexOf("cu.usbserial-");
                                    // In "ls -al" output the name follows the permission and size
                                    // columns, so a real match is never at index 0.
                                    if (iIndex > 0)
                                    {
                                        // e.g. cu.usbserial-FTIO1P77
                                        strTmpName = strLine.Substring(iIndex + 13);
                                        // Stops at the first matching device. The 13 skipped
                                        // characters are the length of "cu.usbserial-", so
                                        // "cu.usbserial-FTIO1P77" gives the suffix "FTIO1P77".
                                        break;
                                    }
                                }
                                else if ((strLine != null) &&
                                    (strLine.Contains("cu.SLAB_USBtoUART")))
                                {
                                    // The else branch means a line with both names is counted only
                                    // as cu.usbserial-.
                                    found_iTTY += 1;
                                }
                            }
                            // Waits for ls to end before the using block disposes the process.
                            if (p != null)
                            {
                                p.WaitForExit();
                            }
                            // Only a cu.usbserial- entry produces a port name here. The SLAB
                            // entries are counted but never returned.
                            if (found_iFTDI > 0)
                            {
                                // e.g. /dev/cu.usbserial-<unknown_id>
                                strPortName = String.Format("/dev/cu.usbserial-{0}", strTmpName);

                                // For example, the line ending in "cu.usbserial-FTIO1P77" gives
                                // "/dev/cu.usbserial-FTIO1P77".
                                return true;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures outside the inner catch, such as ls failing to start, are reported here
                // and give false.
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);

                return false;
            }

            // Reached for an unmatched OS, a missing Windows value, or a macOS listing with no
            // cu.usbserial- entry.
            return false;
        }

        /// <summary>
        /// On Windows, reports the FriendlyName of the first device subkey that has both a
        /// FriendlyName and a "Device Parameters" subkey. On macOS, it reports whether the
        /// AppleUSBSLCOM driver extension is listed.
        /// </summary>
        public static bool CheckInstalledSerialDrivers(ref String strDriverName)
        {
            try
            {
                // Used only by the macOS branch; the Windows branch returns as soon as it finds a
                // match.
                int found_iFTDI = 0;

                OperatingSystemType? OSType = GetOperatingSystemType();
                switch (OSType)
                {
                    case OperatingSystemType.WinNT:
                        {
                            string path = @"SYSTEM\CurrentControlSet\Enum\USB\VID_10C4&PID_EA60";
                            using RegistryKey key = Registry.LocalMachine.OpenSubKey(path, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues | RegistryRights.EnumerateSubKeys);
                            // No key at this path means the search has nothing to enumerate, so it
                            // returns false without a report.
                            if (key == null)
                            {
                                return false;
                            }
                            // Each subkey is checked in the order the registry returns them, and
                            // the first that qualifies decides the result.
                            var keynames = key.GetSubKeyNames();

                            foreach(String strKey in keynames)
                            {
                                // An exception in any one subkey ends the whole search with false
                                // instead of moving on to the next subkey.
                                try
                                {
                                    using RegistryKey key2 = key.OpenSubKey(strKey, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues | RegistryRights.EnumerateSubKeys);
                                    // A subkey that cannot be opened is skipped and the loop moves
                                    // on.
                                    if (key2 != null)
                                    {
                                        Object o = key2.GetValue("FriendlyName");
                                        // A subkey without a FriendlyName is skipped even if it
                                        // has device parameters.
                                        if (o != null)
                                        {
                                            using RegistryKey key3 = key2.OpenSubKey("Device Parameters", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues);
                                            // Both FriendlyName and a "Device Parameters" subkey
                                            // must exist before the entry counts as installed.
                                            if (key3 != null)
                                            {
                                                String strPortName = key3.GetValue("PortName")?.ToString();
                                                // The reported name is the FriendlyName text from
                                                // the registry, not a driver file name.
                                                strDriverName = o.ToString();

                                                return true;
                                            }
                                        }
                                    }
                                }
                                catch (SecurityException s)
                                {
                                    // Ends the whole method with false; the later subkeys are
                                    // never tried.
                                    Support.MyException(Support.__FILE__(), Support.__LINE__(), s.Message);
                                    return false;
                                }
                                catch (Exception z)
                                {
                                    Support.MyException(Support.__FILE__(), Support.__LINE__(), z.Message);
                                    return false;
                                }
                            }
                        } break;
                    // Only the name of a file in the driver extensions directory is checked; the
                    // driver is not loaded or opened.
                    case OperatingSystemType.OSX:
                        {
                            using Process? p = Process.Start(new ProcessStartInfo
                            {
                                FileName = "ls",
                                Arguments = "-l /System/Library/DriverExtensions",
                                RedirectStandardOutput = true,
                                UseShellExecute = false,
                                CreateNoWindow = true,
                                WindowStyle = ProcessWindowStyle.Hidden
                            });

                            while ((p != null) && !p.StandardOutput.EndOfStream)
                            {
                                var strLine = p.StandardOutput.ReadLine();
                                if ((strLine != null) &&
                                    (strLine.Contains("com.apple.DriverKit-AppleUSBSLCOM.dext")))
                                {
                                    // Counted on any line that contains the extension name.
                                    found_iFTDI += 1;
                                }
                            }
                            // The output has been read to its end, so a child blocked writing to a
                            // full pipe cannot stall this wait.
                            if (p != null)
                            {
                                p.WaitForExit();
                            }
                            // A match on the file name in the listing is taken as proof that the
                            // driver is installed.
                            if (found_iFTDI > 0)
                            {
                                // The output is set to a fixed string, not to text read from the
                                // listing.
                                strDriverName = "com.apple.DriverKit-AppleUSBSLCOM.dext";

                                return true;
                            }
                        } break;
                }
            }
            catch (Exception ex)
            {
                // Reports errors from the registry calls or the process start and returns false,
                // leaving strDriverName unchanged.
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);

                return false;
            }

            // Reached for an unmatched OS, a registry key whose subkeys never qualify, or a macOS
            // listing without the extension.
            return false;
        }

        /// <summary>
        /// Builds "/dev/cu.&lt;base&gt;-&lt;suffix&gt;" from ioreg properties. For example, a base
        /// of SLAB_USBtoUART and a suffix of 01 give "/dev/cu.SLAB_USBtoUART-01". When several
        /// devices are listed, the last values read win.
        /// </summary>
        public static bool MacOS_GetPortName(ref String strPortName)
        {
            try
            {
                // Both start empty, so if ioreg never prints a property the length check below
                // fails.
                string strSLAB = "";
                string strSLAB_SUFFIX = "";

                // Splitting on both '=' and '"' strips the quotes from the property name and value
                // in one pass.
                char[] delim_chars = {'=','\"'};

                OperatingSystemType? OSType = GetOperatingSystemType();
                // Only the OSX case exists; Windows and every other OS reach the final return
                // false.
                switch (OSType)
                {
                    case OperatingSystemType.OSX:
                        {
                            using Process? p = Process.Start(new ProcessStartInfo
                            {
                                FileName = "ioreg",
                                Arguments = "-rc AppleUSBSLCOM",
                                RedirectStandardOutput = true,
                                UseShellExecute = false,
                                CreateNoWindow = true,
                                WindowStyle = ProcessWindowStyle.Hidden
                            });

                            // Every line is scanned, so a later property line overwrites an
                            // earlier value.
                            while ((p != null) && !p.StandardOutput.EndOfStream)
                            {
                                var strLine = p.StandardOutput.ReadLine();
                                if (strLine != null)
                                {
                                    // IOTTYBaseName is tested first, so a line containing both
                                    // names sets only the base.
                                    if (strLine.Contains("IOTTYBaseName"))
                                    {
                                        var split_tokens = strLine.Split(delim_chars);

                                        // A line such as "IOTTYBaseName" = "SLAB_USBtoUART", split
                                        // on '=' and '"', gives 6 tokens with the value at index
                                        // 4. Any other shape is ignored.
                                        if (6 == split_tokens.Length)
                                        {
                                            strSLAB = split_tokens[4];
                                            strSLAB.Trim();
                                        }

                                    }
                                    else if (strLine.Contains("IOTTYSuffix"))
                                    {
                                        var split_tokens = strLine.Split(delim_chars);

                                        // The suffix line must split into 6 tokens, the same shape
                                        // as the base line.
                                        if (6 == split_tokens.Length)
                                        {
                                            strSLAB_SUFFIX = split_tokens[4];
                                            strSLAB_SUFFIX.Trim();
                                        }
                                    }
                                }
                            }
                            if (p != null)
                            {
                                // The whole output has been drained first, so the wait cannot
                                // block on a full pipe.
                                p.WaitForExit();
                            }
                            // Both parts must be at least 2 characters long, so an empty or
                            // single-character value returns false and leaves strPortName
                            // unchanged.
                            if (strSLAB.Length < 2 || strSLAB_SUFFIX.Length < 2)
                            {
                                return false;
                            }

                            strPortName = String.Format("/dev/cu.{0}-{1}", strSLAB, strSLAB_SUFFIX);

                            return true;
                        } break;
                }
            }
            catch (Exception ex)
            {
                // Errors, including a failure to start ioreg, are reported and give false with
                // strPortName untouched.
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);

                return false;
            }

            // Reached only when the OS is not macOS.
            return false;
        }
    }
}
