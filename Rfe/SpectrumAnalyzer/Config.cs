using Rfe.SpectrumAnalyzer.Rust;
using System;
namespace Rfe.SpectrumAnalyzer
{
    /// <summary>
    /// Read-only view over the native config struct; each property converts a raw field, wrapping
    /// hertz values in Frequency.
    /// </summary>
    public readonly struct Config
    {
        private readonly Rfe.SpectrumAnalyzer.Rust.Config _config;

        internal Config(Rfe.SpectrumAnalyzer.Rust.Config config)
        {
            // Held by value, so later native updates do not change this instance.
            _config = config;
        }

        /// <summary>
        /// Starting frequency (in Hertz).
        /// </summary>
        public Frequency Start => new(_config.StartHz);

        /// <summary>
        /// Frequency step (in Hertz).
        /// </summary>
        public Frequency Step => new(_config.StepHz);

        /// <summary>
        /// Ending frequency (in Hertz) calculated from the other
        /// attributes.
        /// </summary>
        public Frequency Stop => new(_config.StopHz);

        /// <summary>
        /// Center frequency (in Hertz) calculated from the other
        /// attributes.
        /// </summary>
        public Frequency Center => new(_config.CenterHz);

        /// <summary>
        /// Span of frequency (in Hertz); alternate way of exporessing
        /// range, relative to the center.
        /// </summary>
        public Frequency Span => new(_config.SpanHz);


        /// <summary>
        /// Minimum amplitude of the screen (in dBms).
        /// </summary>
        public short MinAmpDbm => _config.MinAmpDbm;

        /// <summary>
        /// Maximum amplitude of the screen (in dBms).
        /// </summary>
        public short MaxAmpDbm => _config.MaxAmpDbm;


        /// <summary>
        /// The amount of points received from the sweep currently.
        /// </summary>
        public ushort SweepPoints => _config.SweepPoints;

        /// <summary>
        /// Checks if the expansion radio module is active or not.
        ///
        /// If the expansion radio module is active, this means that the user
        /// must switch the frequency mode to experimental if they wish to
        /// keep it active; otherwise, the expansion will automatically deactivate.
        /// </summary>
        public bool IsExpansionModuleActive => _config.IsExpansionRadioModuleActive != 0;

        /// <summary>
        /// The mode the spectrum analyzer is operating in.
        ///
        /// Either <see cref="Mode.Standard"/> or <see cref="Mode.Experimental"/>.
        /// </summary>
        public Mode Mode => _config.Mode;

        /// <summary>
        /// The minimum operational frequency (in Hertz) of the RF Explorer
        /// currently being used.
        /// </summary>
        public Frequency MinFreq => new(_config.MinFreqHz);

        /// <summary>
        /// The maximum operational frequency (in Hertz) of the RF Explorer
        /// currently being used.
        /// </summary>
        public Frequency MaxFreq => new(_config.MaxFreqHz);

        /// <summary>
        /// The maximum operational span of frequency (in Hertz) of the RF Explorer
        /// currently being used.
        /// </summary>
        public Frequency MaxSpan => new(_config.MaxSpanHz);


        /// <summary>
        /// The resolution of data by bandwidth (in Hertz).
        ///
        /// May be null; this can happen when the RF Explorer has
        /// not yet been given data to parse.
        /// </summary>
        public Frequency? Rbw => (_config.RbwHz == 0) ? null : new(_config.RbwHz);


        /// <summary>
        /// The calculated attenuation (in dB) between the
        /// inputted (due to an antenna or some other component)
        /// and the actual data passed in.
        /// </summary>
        public sbyte OffsetDb => _config.OffsetDb;

        /// <summary>
        /// How peak values should be calculated by the RF Explorer when sweeps are received.
        /// </summary>
        public CalcMode CalcMode => _config.CalcMode;
    }
}
