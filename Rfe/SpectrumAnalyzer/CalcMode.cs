namespace Rfe.SpectrumAnalyzer
{
    /// <summary>
    /// How a spectrum analyzer calculates the values it shows from the sweeps it receives.
    /// </summary>
    public enum CalcMode : byte
    {
        Normal = 0,
        Max = 1,
        Avg = 2,
        Overwrite = 3,
        MaxHold = 4,
    }
}
