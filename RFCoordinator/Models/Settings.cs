/*
 * Keeps the current start and stop frequencies, which default to 470 and 600 MHz, a -80 dBm
 * threshold and a module name.
 */
namespace RFCoordinator.Models
{
    public class Settings
    {
        public static double? CurrentStartFreqMHz { get; set; } = 470;
        public static double? CurrentStopFreqMHz { get; set; } = 600;
        public static double CurrentThresholdDBM { get; set; } = -80;
        public static string CurrentRadioModule { get; set; } = "WSUB1G+";
    }
}
