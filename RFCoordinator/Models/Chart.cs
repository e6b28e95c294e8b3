/*
 * Shares the current trace and an averaged trace as static lists of frequencies in MHz and
 * amplitudes in dBm.
 */
using System.Collections.Generic;

namespace RFCoordinator.Models
{
    public class Chart
    {
       public static List<double> TraceFrequenciesMHz = new List<double>();
       public static List<double> TraceAmplitudesDBM = new List<double>();        
       public static List<double> AveragedFrequenciesMHz = new List<double>();
       public static List<double> AveragedTraceAmplitudesDBM = new List<double>();
       public static int NTraceIterations = 16;
       /// <summary>
       /// Each element is one earlier trace's amplitude array, and the list starts empty.
       /// </summary>
       public static List<double[]> PrevTraces_AmplitudesDBM = new List<double[]>();       
    }
}
