/*
 * Saves and loads the averaged spectrum sweep as a text file and reads a key=value settings file
 * into AppData. Write produces the layout that Read expects: the start frequency, the stop
 * frequency, then one frequency:amplitude pair per line. All of it is formatted with the invariant
 * culture, so the decimal point stays a period in any locale. Read restores the two frequencies
 * into Settings and fills the Chart trace lists, which it clears first. Each method catches every
 * exception, reports it through Support.MyException, and signals failure by its return value or,
 * for Read, by whatever was loaded before the error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using RFCoordinator.Models;

namespace RFCoordinator.Utilities
{
    public class ScanData
    {
        /// <summary>
        /// Replaces AppData.Filename_DATA with a fresh sweep file and returns true on success. Both
        /// lists must hold at least iNBuckets entries. Otherwise indexing throws, the exception is
        /// caught and false comes back, after the old file has already been deleted.
        /// </summary>
        public static Boolean Write(double dStartFreqMHz, double dStopFreqMHz, List<Double> AveragedFrequenciesMHz, List<Double> AveragedTraceAmplitudesDBM, int iNBuckets)
        {
            try
            {
                if (File.Exists(AppData.Filename_DATA))
                {
                    File.Delete(AppData.Filename_DATA);
                }
                StringBuilder strbldrDataOutput = new StringBuilder();

                // build the output where each line after the first two contains MHz:dBm values

                // add the two lines for start/stop frequencies
                strbldrDataOutput.AppendLine(dStartFreqMHz.ToString(CultureInfo.InvariantCulture));
                strbldrDataOutput.AppendLine(dStopFreqMHz.ToString(CultureInfo.InvariantCulture));

                String strResult = "";
                for (int ii = 0; ii < iNBuckets; ii++)
                {
                    // Frequency gets four decimals while amplitude uses the default format, so
                    // 433.92 MHz at -85.5 dBm becomes 433.9200:-85.5.
                    strResult = String.Format(CultureInfo.InvariantCulture, "{0:F4}:{1}", AveragedFrequenciesMHz[ii], AveragedTraceAmplitudesDBM[ii]);
                    strbldrDataOutput.AppendLine(strResult);
                }

                // write the sb out as a .txt
                File.WriteAllText(AppData.Filename_DATA, strbldrDataOutput.ToString());
            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads a file in the layout produced by Write and loads it into Settings and the Chart
        /// trace lists. A missing file leaves both traces empty, because they are cleared before
        /// the existence check.
        /// </summary>
        public static async Task Read(string strFilename_DATA)
        {
            try
            {
                // show the user the current sweep of RF activity in exactly the same way a spectrum analyzer would
                Chart.TraceFrequenciesMHz.Clear();
                Chart.TraceAmplitudesDBM.Clear();

                if (File.Exists(strFilename_DATA))
                {
                    using (StreamReader reader = new StreamReader(strFilename_DATA))
                    {
                        int iCounter_LineId = 0;
                        string line;
                        while ((line = await reader.ReadLineAsync()) != null)
                        {
                            switch (iCounter_LineId++)
                            {
                                case 0:
                                    Settings.CurrentStartFreqMHz = Double.Parse(line, CultureInfo.InvariantCulture);
                                    break;
                                case 1:
                                    Settings.CurrentStopFreqMHz = Double.Parse(line, CultureInfo.InvariantCulture);
                                    break;
                                default:
                                    String[] words = line.Split(':');
                                    // Lines that do not split into exactly two parts, such as
                                    // blank lines, are skipped.
                                    if (2 == words.Count())
                                    {
                                        // The frequency is parsed first and the amplitude is
                                        // parsed before either list grows. A bad value therefore
                                        // adds nothing, and the two lists stay the same length. A
                                        // parse error still ends the whole read, keeping whatever
                                        // was loaded up to that point.
                                        double dFrequencyMHz = Double.Parse(words[0], CultureInfo.InvariantCulture);
                                        Chart.TraceAmplitudesDBM.Add(Double.Parse(words[1], CultureInfo.InvariantCulture));
                                        Chart.TraceFrequenciesMHz.Add(dFrequencyMHz);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
            }
        }

        /// <summary>
        /// Applies recognised key=value lines to AppData and returns how many assignments were
        /// made; for example, a file with MaxCountPerDay=5 and Hostname0=host gives 2. A missing
        /// file returns 0. Any exception also returns 0, even though assignments made before it
        /// remain in AppData.
        /// </summary>
        public static async Task<int> ReadSettings(string strFilename_SETTINGS)
        {
            int iCount_Settings = 0;
            try
            {
                if (File.Exists(strFilename_SETTINGS))
                {
                    using (StreamReader reader = new StreamReader(strFilename_SETTINGS))
                    {
                        string line;
                        while ((line = await reader.ReadLineAsync()) != null)
                        {
                            // read the maximum number of uploads per day
                            if (line.Contains("MaxCountPerDay")) {
                                string[] words = line.Split('=');
                                // A value that contains another '=' splits into more than two
                                // parts, so the line is ignored.
                                if (words.Length == 2)
                                {
                                    // Int32.Parse accepts surrounding spaces but throws on a
                                    // non-number, which ends the read with a result of 0.
                                    AppData.MaxCountPerDay_Uploads = Int32.Parse(words[1]);
                                    iCount_Settings++;
                                }
                            }
                            // read remote hostname list
                            else if (line.Contains("Hostname0")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    // Hostname values are trimmed of surrounding spaces before
                                    // they are stored.
                                    AppData.Hostnames[0] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                            else if (line.Contains("Hostname1")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    AppData.Hostnames[1] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                            else if (line.Contains("Hostname2")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    AppData.Hostnames[2] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                            else if (line.Contains("Hostname3")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    AppData.Hostnames[3] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                            else if (line.Contains("Hostname4")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    AppData.Hostnames[4] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                            else if (line.Contains("Hostname5")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    AppData.Hostnames[5] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                            else if (line.Contains("Hostname6")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    AppData.Hostnames[6] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                            else if (line.Contains("Hostname7")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    AppData.Hostnames[7] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                            else if (line.Contains("Hostname8")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    AppData.Hostnames[8] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                            else if (line.Contains("Hostname9")) {
                                string[] words = line.Split('=');
                                if (words.Length == 2)
                                {
                                    // This writes index 9, so AppData.Hostnames needs at least ten
                                    // slots. Otherwise it throws and the method returns 0.
                                    AppData.Hostnames[9] = words[1].Trim();
                                    iCount_Settings++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);

                return 0;
            }

            return iCount_Settings;
        }
    }
}
