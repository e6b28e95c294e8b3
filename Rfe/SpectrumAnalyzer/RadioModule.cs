using Rfe.SpectrumAnalyzer.Rust;
namespace Rfe.SpectrumAnalyzer
{
    /// <summary>
    /// Read-only view over the native radio module struct, turning its byte-sized flag into a bool.
    /// </summary>
    public readonly struct RadioModule
    {
        private readonly Rfe.SpectrumAnalyzer.Rust.RadioModule _radioModule;

        internal RadioModule(Rfe.SpectrumAnalyzer.Rust.RadioModule radioModule)
        {
            // Copied by value; this instance never changes once built.
            _radioModule = radioModule;
        }

        /// <summary>
        /// The model number related to this radio module.
        /// </summary>
        public Rfe.SpectrumAnalyzer.Model Model => _radioModule.Model;

        /// <summary>
        /// If this radio module is an expansion radio module.
        /// </summary>
        public bool IsExpansionRadioModule => _radioModule.IsExpansionRadioModule != 0;
    }
}
