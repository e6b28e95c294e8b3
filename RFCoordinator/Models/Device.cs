/*
 * Describes the radio through static properties, with identity strings set to placeholder text and
 * frequency limits at zero until they are assigned.
 */
namespace RFCoordinator.Models
{
    public class Device
    {
        public static string SerialNumber { get; set; } = "S/N";
        public static string RadioModule { get; set; } = "UNKNOWN";
        public static double MinFrequencyMHz { get; set; } = 0;
        public static double MaxFrequencyMHz { get; set; } = 0;
        public static double SweepPoints { get; set; } = 0;
        public static string Mode { get; set; } = "UNKNOWN";
        public static double MinSpanMHz { get; set; } = 5;
        public static double MaxSpanMHz { get; set; } = 150;
    }
}
