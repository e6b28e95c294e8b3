/*
 * Mirrors the native config struct field for field; Sequential layout keeps this order, so adding,
 * removing or reordering fields breaks the match with native code.
 */
using System.Runtime.InteropServices;

namespace Rfe.SpectrumAnalyzer.Rust
{
    /// <summary>
    /// The native spectrum analyzer config, as the native library lays it out.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Config
    {
        internal ulong StartHz;
        internal ulong StepHz;
        internal ulong StopHz;
        internal ulong CenterHz;
        internal ulong SpanHz;
        internal short MinAmpDbm;
        internal short MaxAmpDbm;
        internal ushort SweepPoints;
        internal byte IsExpansionRadioModuleActive;
        /// <summary>
        /// Mode and CalcMode are byte enums, so each takes one byte.
        /// </summary>
        internal Mode Mode;
        internal ulong MinFreqHz;
        internal ulong MaxFreqHz;
        internal ulong MaxSpanHz;
        internal ulong RbwHz;
        internal sbyte OffsetDb;
        internal CalcMode CalcMode;
    }
}
