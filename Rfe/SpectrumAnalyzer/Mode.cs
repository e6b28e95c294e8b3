namespace Rfe.SpectrumAnalyzer
{
    /// <summary>
    /// The frequency mode a spectrum analyzer operates in.
    /// </summary>
    public enum Mode : byte
    {
        Standard = 0,
        Experimental = 1,
    }
}
