// Stand-in for Avalonia's OperatingSystemType, which Avalonia 12 no longer has; the Remote Client
// computes it from System.OperatingSystem.
namespace Avalonia.Platform
{
    public enum OperatingSystemType
    {
        Unknown,
        WinNT,
        Linux,
        OSX,
    }
}
