namespace Rfe
{
    /// <summary>
    /// A frequency expressed in hertz (Hz).
    /// </summary>
    public readonly struct Frequency
    {
        /// <summary>
        /// Stored as whole hertz; every unit property divides this value, so the ulong range caps
        /// the largest frequency and integer properties truncate, e.g. 2,450,500,000 Hz gives MHz
        /// 2450 and GHz 2.
        /// </summary>
        private readonly ulong _freqHz;

        /// <summary>
        /// Internal constructor.
        /// </summary>
        internal Frequency(ulong freqHz) => _freqHz = freqHz;

        /// <summary>
        /// Hertz.
        /// </summary>
        public ulong Hz => _freqHz;

        /// <summary>
        /// Kilohertz (inputted frequency divided by 1,000).
        /// </summary>
        public ulong KHz => _freqHz / 1000;

        /// <summary>
        /// Same result as <see cref="KHz"/> but outputs a float value.
        /// </summary>
        public float KHzFloat => (float)_freqHz / 1000;

        /// <summary>
        /// Same result as <see cref="KHz"/> but outputs a double value.
        /// </summary>
        public double KHzDouble => (double)_freqHz / 1000;

        /// <summary>
        /// Megahertz (inputted frequency divided by 1,000,000).
        /// </summary>
        public ulong MHz => _freqHz / 1000000;

        /// <summary>
        /// Same result as <see cref="MHz"/> but outputs a float value.
        /// </summary>
        public float MHzFloat => (float)_freqHz / 1000000;

        /// <summary>
        /// Same result as <see cref="MHz"/> but outputs a double value.
        /// </summary>
        public double MHzDouble => _freqHz / 1000000.0;

        /// <summary>
        /// Gigahertz (inputted frequency divided by 1,000,000,000).
        /// </summary>
        public ulong GHz => _freqHz / 1000000000;

        /// <summary>
        /// Same result as <see cref="GHz"/> but outputs a float value.
        /// </summary>
        public float GHzFloat => (float)_freqHz / 1000000000;

        /// <summary>
        /// Same result as <see cref="GHz"/> but outputs a double value.
        /// </summary>
        public double GHzDouble => _freqHz / 1000000000.0;
    }
}
