using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Rfe
{
    /// <summary>
    /// General functions relating to the serial port interface.
    /// </summary>
    public static partial class SerialPort
    {
        [LibraryImport("rfe")]
        private static unsafe partial sbyte** rfe_serial_port_silabs_cp210x_port_names(nuint* len);

        [LibraryImport("rfe")]
        private static unsafe partial void rfe_serial_port_free_silabs_cp210x_port_names(sbyte** portNamesPtr, nuint len);

        [LibraryImport("rfe")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static partial bool rfe_serial_port_is_silabs_cp210x_driver_installed();

        /// <summary>
        /// Checks whether the CP210x driver (needed for serial port communications) is installed.
        /// </summary>
        public static bool IsSilabsCp210xDriverInstalled()
            => rfe_serial_port_is_silabs_cp210x_driver_installed();

        /// <summary>
        /// Returns a list of all ports utilizing the CP210x chip/driver.
        /// </summary>
        /// <returns>A list of all usable serial port names.</returns>
        public static unsafe IReadOnlyList<string> SilabsCp210xPortNames()
        {
            // The native call writes the count here; it stays zero if no ports are reported, and
            // the loop then does nothing.
            nuint len = 0;
            var result = new List<string>();
            var portNamesPtr = rfe_serial_port_silabs_cp210x_port_names(&len);
            for (nuint i = 0; i < len; i++)
            {
                var str = portNamesPtr[i];
                int j = 0;
                while (str[j] != 0) j++;
                var arr = new byte[j];
                Marshal.Copy((IntPtr)str, arr, 0, j);
                result.Add(Encoding.UTF8.GetString(arr));
            }
            // The array and its strings belong to the native library and must go back through its
            // own free function, with the same count, once every name has been copied into managed
            // strings.
            rfe_serial_port_free_silabs_cp210x_port_names(portNamesPtr, len);
            return result;
        }
    }
}
