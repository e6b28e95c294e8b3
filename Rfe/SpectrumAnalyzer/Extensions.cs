using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Rfe.SpectrumAnalyzer.Rust;

namespace Rfe.SpectrumAnalyzer
{
    public static partial class Extensions
    {
        /// <summary>
        /// Capacity of the stack buffer for spectrum analyzer model names, passed as the length to
        /// the native call.
        /// </summary>
        private const int NameBufLen = 50;

        /// <summary>
        /// These imports take the SpectrumAnalyzer model type, kept apart from the imports for the
        /// base Rfe.Model.
        /// </summary>
        [LibraryImport("rfe")]
        private static unsafe partial Result rfe_spectrum_analyzer_model_name(Rfe.SpectrumAnalyzer.Model model, byte* nameBuf, nuint len);

        [LibraryImport("rfe")]
        private static partial ulong rfe_spectrum_analyzer_model_min_freq_hz(Rfe.SpectrumAnalyzer.Model model);

        [LibraryImport("rfe")]
        private static partial ulong rfe_spectrum_analyzer_model_max_freq_hz(Rfe.SpectrumAnalyzer.Model model);

        [LibraryImport("rfe")]
        private static partial ulong rfe_spectrum_analyzer_model_min_span_hz(Rfe.SpectrumAnalyzer.Model model);

        [LibraryImport("rfe")]
        private static partial ulong rfe_spectrum_analyzer_model_max_span_hz(Rfe.SpectrumAnalyzer.Model model);

        [LibraryImport("rfe")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static partial bool rfe_spectrum_analyzer_model_is_plus_model(Rfe.SpectrumAnalyzer.Model model);

        [LibraryImport("rfe")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static partial bool rfe_spectrum_analyzer_model_has_wifi_analyzer(Rfe.SpectrumAnalyzer.Model model);

        /// <summary>
        /// For the provided model returns the equivalent name.
        /// </summary>
        /// <param name="model">An instance of <see cref="Model"/>.</param>
        public static unsafe string Name(this Rfe.SpectrumAnalyzer.Model model)
        {
            // Same fixed 50-byte stack buffer as the base model Name; the native call writes the
            // name into it and reports overflow through its Result.
            byte* nameBufPtr = stackalloc byte[NameBufLen];
            // ThrowIfError runs before the buffer is read, so a failed call never decodes
            // uninitialised stack memory.
            rfe_spectrum_analyzer_model_name(model, nameBufPtr, NameBufLen).ThrowIfError();
            // Finds the terminating NUL; -1 when absent and 0 when the name is empty, and both
            // give an empty string rather than reading past the buffer.
            var nameLen = new ReadOnlySpan<byte>(nameBufPtr, NameBufLen).IndexOf((byte)0);
            return Encoding.ASCII.GetString(nameBufPtr, nameLen > 0 ? nameLen : 0);
        }

        /// <summary>
        /// Checks if the model being passed is to be a "Plus" model.
        /// </summary>
        public static bool IsPlusModel(this Rfe.SpectrumAnalyzer.Model model)
            => rfe_spectrum_analyzer_model_is_plus_model(model);

        /// <summary>
        /// Checks if the model being passed is one with a Wi-Fi analyzer.
        /// </summary>
        public static bool HasWifiAnalyzer(this Rfe.SpectrumAnalyzer.Model model)
            => rfe_spectrum_analyzer_model_has_wifi_analyzer(model);

        /// <summary>
        /// Returns the frequency of what this model's minimum inputted frequency is.
        /// </summary>
        public static Frequency MinFreq(this Rfe.SpectrumAnalyzer.Model model)
            => new Frequency(rfe_spectrum_analyzer_model_min_freq_hz(model));

        /// <summary>
        /// Returns the frequency of what this model's maximum inputted frequency is.
        /// </summary>
        public static Frequency MaxFreq(this Rfe.SpectrumAnalyzer.Model model)
            => new Frequency(rfe_spectrum_analyzer_model_max_freq_hz(model));

        /// <summary>
        /// Returns the frequency of what this model's minimum inputted frequency span is.
        /// </summary>
        public static Frequency MinSpan(this Rfe.SpectrumAnalyzer.Model model)
            => new Frequency(rfe_spectrum_analyzer_model_min_span_hz(model));

        /// <summary>
        /// Returns the frequency of what this model's maximum inputted frequency span is.
        /// </summary>
        public static Frequency MaxSpan(this Rfe.SpectrumAnalyzer.Model model)
            => new Frequency(rfe_spectrum_analyzer_model_max_span_hz(model));
    }
}
