/*
 * Turns result codes from the native library into .NET exceptions; the model Name methods call
 * ThrowIfError right after the native call, so a failure code is thrown before the returned name
 * buffer is read.
 */
using System;
using System.IO;

namespace Rfe
{
    internal static class ResultExt
    {
        internal static void ThrowIfError(this Result rfExplorerResult)
        {
            switch (rfExplorerResult)
            {
                case Result.Success:
                    return;
                case Result.IncompatibleFirmwareError:
                    throw new IncompatibleFirmwareException();
                case Result.InvalidInputError:
                    throw new ArgumentException("");
                case Result.InvalidOperationError:
                    throw new InvalidOperationException("");
                case Result.IoError:
                    throw new IOException("");
                case Result.NoData:
                    throw new NoDataException();
                case Result.NullPtrError:
                    throw new NullReferenceException();
                case Result.TimeoutError:
                    throw new TimeoutException("");
                // Any code not listed here returns quietly, exactly like Success.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Exception thrown when trying to use the serial port interface with a RF
    /// Explorer that does not understand the command being sent over serial.
    /// </summary>
    public class IncompatibleFirmwareException : Exception
    {
        /// <summary>
        /// Internal constructor: only this library creates it, always with the fixed firmware
        /// message.
        /// </summary>
        internal IncompatibleFirmwareException() : base(
            "The RF Explorer's firmware is not compatible with the attempted operation."
        ) { }
    }

    /// <summary>
    /// Internal, so code outside this assembly can catch a NoData failure only as a plain
    /// Exception.
    /// </summary>
    internal class NoDataException : Exception
    {
        public NoDataException() { }
    }
}
