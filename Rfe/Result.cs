namespace Rfe
{
    /// <summary>
    /// Result code returned by the native library; <see cref="ResultExt"/> maps the errors to exceptions.
    /// </summary>
    public enum Result
    {
        Success = 0,
        IncompatibleFirmwareError,
        InvalidInputError,
        InvalidOperationError,
        IoError,
        NoData,
        NullPtrError,
        TimeoutError,
    }
}
