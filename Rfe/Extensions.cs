using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Rfe
{
    public static partial class Extensions
    {
        /// <summary>
        /// Buffer size handed to the native name call; it must match the length argument passed
        /// with the buffer.
        /// </summary>
        private const int NameBufLen = 50;

        [LibraryImport("rfe")]
        private static partial ulong rfe_model_min_freq_hz(Rfe.Model model);

        [LibraryImport("rfe")]
        private static partial ulong rfe_model_max_freq_hz(Rfe.Model model);

        [LibraryImport("rfe")]
        private static partial ulong rfe_model_min_span_hz(Rfe.Model model);

        [LibraryImport("rfe")]
        private static partial ulong rfe_model_max_span_hz(Rfe.Model model);


        [LibraryImport("rfe")]
        private static unsafe partial Result rfe_model_name(Model model, byte* nameBuf, nuint len);

        [LibraryImport("rfe")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static partial bool rfe_model_is_plus(Rfe.Model model);

        /// <summary>
        /// Checks if the model being passed is to be a "Plus" model.
        /// </summary>
        public static bool IsPlusModel(this Rfe.Model model)
            => rfe_model_is_plus(model);

        [LibraryImport("rfe")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static partial bool rfe_model_has_wifi_analyzer(Rfe.Model model);

        /// <summary>
        /// Checks if the model being passed is one with a Wi-Fi analyzer.
        /// </summary>
        public static bool HasWifiAnalyzer(this Rfe.Model model)
            => rfe_model_has_wifi_analyzer(model);

        /// <summary>
        /// Returns the frequency of what this model's minimum inputted frequency is.
        /// </summary>
        public static Frequency MinFreq(this Rfe.Model model)
            => new Frequency(rfe_model_min_freq_hz(model));

        /// <summary>
        /// Returns the frequency of what this model's maximum inputted frequency is.
        /// </summary>
        public static Frequency MaxFreq(this Rfe.Model model)
            => new Frequency(rfe_model_max_freq_hz(model));

        /// <summary>
        /// Returns the frequency of what this model's minimum inputted frequency span is.
        /// </summary>
        public static Frequency MinSpan(this Rfe.Model model)
            => new Frequency(rfe_model_min_span_hz(model));

        /// <summary>
        /// Returns the frequency of what this model's maximum inputted frequency span is.
        /// </summary>
        public static Frequency MaxSpan(this Rfe.Model model)
            => new Frequency(rfe_model_max_span_hz(model));

        /// <summary>
        /// For the provided model returns the equivalent name.
        /// </summary>
        /// <param name="model">An instance of <see cref="Model"/>.</param>
        public static unsafe string Name(this Rfe.Model model)
        {
            // The native call fills a fixed 50-byte buffer on the stack, so a name longer than
            // that cannot be returned whole.
            byte* nameBufPtr = stackalloc byte[NameBufLen];
            rfe_model_name(model, nameBufPtr, NameBufLen).ThrowIfError();
            // IndexOf gives -1 when no NUL is found and 0 when the name is empty; both cases
            // produce an empty string.
            var nameLen = new ReadOnlySpan<byte>(nameBufPtr, NameBufLen).IndexOf((byte)0);
            return Encoding.ASCII.GetString(nameBufPtr, nameLen > 0 ? nameLen : 0);
        }
    }
}
