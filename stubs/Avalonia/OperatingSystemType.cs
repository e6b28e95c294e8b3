// Stand-in for Avalonia's OperatingSystemType, which Avalonia 12 no longer has, and for the
// operating system its runtime platform service gave; worked out from System.OperatingSystem.
namespace Avalonia.Platform
{
    public enum OperatingSystemType
    {
        Unknown,
        WinNT,
        Linux,
        OSX,
    }

    /// <summary>
    /// The operating system this process runs on, which Avalonia's runtime platform service gave before.
    /// </summary>
    public static class CurrentOperatingSystem
    {
        public static OperatingSystemType Type =>
            System.OperatingSystem.IsWindows() ? OperatingSystemType.WinNT :
            System.OperatingSystem.IsMacOS() ? OperatingSystemType.OSX :
            System.OperatingSystem.IsLinux() ? OperatingSystemType.Linux : OperatingSystemType.Unknown;
    }
}
