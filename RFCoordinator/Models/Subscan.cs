/*
 * Each instance holds one part of a sweep, with its own Hz limits, indices and MHz/dBm lists,
 * while the static members are shared by all instances.
 */
using System.Collections.Generic;

namespace RFCoordinator.Models
{
    public class Subscan
    {
        public static int MAX_SCAN_SIZE = 15000;
        public static int MAX_SUBSCAN_SIZE = 112;
        public static int UI_DELAY_MSEC = 1;
        /// <summary>
        /// Both arrays are allocated once with MAX_SCAN_SIZE (15000) slots, and a later change to
        /// MAX_SCAN_SIZE does not resize them.
        /// </summary>
        public static double[] AccumulatorX = new double[MAX_SCAN_SIZE];
        public static double[] AccumulatorY = new double[MAX_SCAN_SIZE];
        public static int Count_Accumulator = 0;
        public static double Autoscale_MaxY = -60;
        public static double Autoscale_MinY = -110;
        public static bool ApplyAutoscaling = true;
        public static double Defaultscale_MaxY = -50;
        public static double Defaultscale_MinY = -110;
        
        public ulong ulStartFreqHz;
        public ulong ulStopFreqHz;
        public int idxStart;
        public int idxStop;
        public List<double> FrequenciesMHz = new List<double>();
        public List<double> AmplitudesDBM = new List<double>();
    }
}
