using System.Runtime.InteropServices;

namespace Rfe.SpectrumAnalyzer.Rust
{
    /// <summary>
    /// The native radio module, as the native library lays it out.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RadioModule
    {
        internal Model Model;
        internal byte IsExpansionRadioModule;
    }
}
