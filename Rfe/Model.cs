namespace Rfe
{
    /// <summary>
    /// Every RF Explorer model, by its code in the RF Explorer serial protocol.
    /// </summary>
    public enum Model : byte
    {
        Rfe433M = 0,
        Rfe868M = 1,
        Rfe915M = 2,
        RfeWSub1G = 3,
        Rfe24G = 4,
        RfeWSub3G = 5,
        Rfe6G = 6,
        RfeWSub1GPlus = 10,
        Rfe24GPlus = 12,
        Rfe4GPlus = 13,
        Rfe6GPlus = 14,
        RfeGen = 60,
    }
}
