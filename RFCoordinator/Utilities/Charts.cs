/*
 * Sets up LiveCharts Cartesian charts for a spectrum display in an Avalonia UI and fills them from
 * static model data. PrepSpectrumChart resets the chart's easing, background and both axes from
 * the frequency and amplitude settings. Each spectrum method calls it first, then assigns series.
 * UpdateSpectrumTraceChart builds up to three line series from the subscan accumulator, the last
 * trace and the averaged trace, and a static counter cycles the last trace's colour from call to
 * call. The spectrum methods report exceptions through Support.MyException instead of rethrowing
 * them. ShowHeatMap fills a chart with random weighted points.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using SkiaSharp;
using System.Collections.Generic;
using Utilities = RFCoordinator.Utilities;
using Models = RFCoordinator.Models;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.Drawing;

namespace RFCoordinator.Utilities
{
	public class Charts
	{
		/// <summary>
		/// Formats a value with three decimals, so 145.5 becomes "145.500".
		/// </summary>
		private static Func<double, string> formatFuncX = x => string.Format("{0:0.000}", x);
		/// <summary>
		/// Shared by every chart and kept between calls. UpdateSpectrumTraceChart increments it
		/// once per drawn last trace, and its value modulo 7 picks that trace's stroke colour.
		/// </summary>
		private static int s_iCounter_Traces = 0;
        /// <summary>
        /// Grey shades used by PrepSpectrumChart for axis names, labels, separators, ticks and zero
        /// lines.
        /// </summary>
        private static readonly SKColor s_gray = new SKColor(195, 195, 195);
        private static readonly SKColor s_gray1 = new SKColor(160, 160, 160);
        private static readonly SKColor s_gray2 = new SKColor(90, 90, 90);
        private static readonly SKColor s_dark3 = new SKColor(60, 60, 60);
        private static readonly SKColor s_crosshair = new SKColor(255, 171, 145);



        /// <summary>
        /// function to show heatmap with dummy data.
        /// </summary>
        public static bool ShowHeatMap(CartesianChart lvChart)
		{
			// Sized for the 100 by 100 grid filled below: 100 × 100 = 10,000 entries, one per (x,
			// y) cell.
			WeightedPoint[] oHeatData = new WeightedPoint[10000];
			Random oRandom = new Random();
			int iIndex = 0;
			for (int iX = 0; iX < 100; iX++)
			{
				for (int iY = 0; iY < 100; iY++)
				{
					// Next(100, 300) excludes its upper bound, so each cell weight falls in
					// 100..299.
					oHeatData[iIndex++] = new WeightedPoint(iX, iY, oRandom.Next(100, 300));
				}
			}

			// Weights are coloured across the three HeatMap stops, from the first colour at the
			// lowest weight to blue at the highest.
			var heatSeries = new HeatSeries<WeightedPoint>
			{
				HeatMap = new[]
				{
					new SKColor(255, 241, 118).AsLvcColor(),
					SKColors.DarkSlateGray.AsLvcColor(),
					SKColors.Blue.AsLvcColor()
				},
				Values = oHeatData,
				PointPadding = new LiveChartsCore.Drawing.Padding(0, 0, 0, 0)//visual padding, adds spacing between tiles and allows you to see the grid.
			};

			// Replaces any series the chart held before.
			lvChart.Series = new[] { heatSeries };

			return true;
		}

        /// <summary>
        /// The method contains no await, so it runs synchronously and returns an already completed
        /// task. The three flags choose which of the three series are assigned to the chart.
        /// </summary>
        public static async Task UpdateSpectrumTraceChart(CartesianChart lvChart, bool bShowAccumulatingSubscans, bool bShowLastTrace, bool bShowAverageTrace)
        {
            try
            {
                PrepSpectrumChart(lvChart);

                // Each series is created even when its flag is off, but it only gets values when
                // the flag is set.
                LineSeries<ObservablePoint> sr_SubScans = new LineSeries<ObservablePoint>();
                if (bShowAccumulatingSubscans)
                {
                    // AccumulatorX and AccumulatorY must each hold at least Count_Accumulator
                    // entries, or indexing throws and the catch below handles it.
                    int iCount = Models.Subscan.Count_Accumulator;
                    ObservablePoint[] oDataToPlot = new ObservablePoint[iCount];
                    for (int i = 0; i < iCount; i++)
                    {
                        oDataToPlot[i] = new ObservablePoint(Models.Subscan.AccumulatorX[i], Models.Subscan.AccumulatorY[i]);
                    }
                    sr_SubScans.Values = oDataToPlot;
                    sr_SubScans.Fill = null;
                    sr_SubScans.GeometryFill = null;
                    sr_SubScans.GeometryStroke = null;
                    // An empty tooltip label keeps hover text limited to the last trace.
                    sr_SubScans.YToolTipLabelFormatter = chartPoint => "";
                    // A transparent stroke means this line is not visible, although its points are
                    // still part of the series.
                    sr_SubScans.Stroke = new SolidColorPaint(SkiaSharp.SKColors.Transparent) { StrokeThickness = 1 };
                }

                LineSeries<ObservablePoint> sr_LastTrace = new LineSeries<ObservablePoint>();
                if (bShowLastTrace)
                {
                    // The count comes from the frequency list, so the amplitude list must be at
                    // least as long.
                    int iCount = Models.Chart.TraceFrequenciesMHz.Count;
                    ObservablePoint[] oDataToPlot = new ObservablePoint[iCount];
                    for (int i = 0; i < iCount; i++)
                    {
                        oDataToPlot[i] = new ObservablePoint(Models.Chart.TraceFrequenciesMHz[i], Models.Chart.TraceAmplitudesDBM[i]);
                    }
                    sr_LastTrace.Values = oDataToPlot;
                    sr_LastTrace.Fill = null;
                    sr_LastTrace.GeometryFill = null;
                    sr_LastTrace.GeometryStroke = null;
                    // The tooltip shows frequency (secondary value) to two decimals and amplitude
                    // (primary value) with none, for example "433.92, -57".
                    sr_LastTrace.YToolTipLabelFormatter = chartPoint => chartPoint.Coordinate.SecondaryValue.ToString("F2") + ", " + chartPoint.Coordinate.PrimaryValue.ToString("F0");
                    // For a non-negative counter the remainder is 0..6, so one of the seven
                    // colours is chosen. The white default is only reached if the counter wraps to
                    // a negative value after int overflow.
                    switch (s_iCounter_Traces % 7)
                    {
                        case 0: sr_LastTrace.Stroke = new SolidColorPaint(new SKColor(33, 150, 243, 255)) { StrokeThickness = 3 }; break;
                        case 1: sr_LastTrace.Stroke = new SolidColorPaint(new SKColor(244, 67, 54, 255)) { StrokeThickness = 3 }; break;
                        case 2: sr_LastTrace.Stroke = new SolidColorPaint(new SKColor(0, 150, 136, 255)) { StrokeThickness = 3 }; break;
                        case 3: sr_LastTrace.Stroke = new SolidColorPaint(new SKColor(63, 81, 181, 255)) { StrokeThickness = 3 }; break;
                        case 4: sr_LastTrace.Stroke = new SolidColorPaint(new SKColor(255, 193, 7, 255)) { StrokeThickness = 3 }; break;
                        case 5: sr_LastTrace.Stroke = new SolidColorPaint(new SKColor(233, 30, 99, 255)) { StrokeThickness = 3 }; break;
                        case 6: sr_LastTrace.Stroke = new SolidColorPaint(new SKColor(96, 125, 139, 255)) { StrokeThickness = 3 }; break;
                        default: sr_LastTrace.Stroke = new SolidColorPaint(SKColors.White) { StrokeThickness = 3 }; break;
                    }

                    // Advanced only when a last trace is drawn. On the first call case 0 is used,
                    // on the second call case 1, and so on, repeating every seven traces.
                    s_iCounter_Traces++;
                }

                LineSeries<ObservablePoint> sr_Average = new LineSeries<ObservablePoint>();
                if (bShowAverageTrace)
                {
                    // The length comes from TraceFrequenciesMHz, not from the averaged lists, so
                    // both averaged lists need at least that many entries.
                    int iCount = Models.Chart.TraceFrequenciesMHz.Count;
                    ObservablePoint[] oDataToPlot = new ObservablePoint[iCount];
                    for (int i = 0; i < iCount; i++)
                    {
                        oDataToPlot[i] = new ObservablePoint(Models.Chart.AveragedFrequenciesMHz[i], Models.Chart.AveragedTraceAmplitudesDBM[i]);
                    }
                    sr_Average.Values = oDataToPlot;
                    sr_Average.Fill = null;
                    sr_Average.GeometryFill = null;
                    sr_Average.GeometryStroke = null;
                    sr_Average.YToolTipLabelFormatter = chartPoint => "";
                    // The average is drawn as a thin white line.
                    sr_Average.Stroke = new SolidColorPaint(SkiaSharp.SKColors.White) { StrokeThickness = 1 };
                }

                // Set the chart series: Counting on stream processing and only setting the chart series once to prevent display glitches.
                if (bShowAccumulatingSubscans && bShowLastTrace && bShowAverageTrace)
                {
                    // All three traces together are not shown
                }
                else if (bShowAccumulatingSubscans && bShowLastTrace)
                {
                    // When all three flags or none are set, no branch assigns, so the chart keeps
                    // its previous series even though PrepSpectrumChart has already replaced its
                    // axes.
                    lvChart.Series = new ISeries[] { sr_SubScans, sr_LastTrace };
                }
                else if (bShowAccumulatingSubscans && bShowAverageTrace)
                {
                    lvChart.Series = new ISeries[] { sr_SubScans, sr_Average };
                }
                else if (bShowLastTrace && bShowAverageTrace)
                {
                    lvChart.Series = new ISeries[] { sr_LastTrace, sr_Average };
                }
                else if (bShowAccumulatingSubscans)
                {
                    lvChart.Series = new ISeries[] { sr_SubScans };
                }
                else if (bShowLastTrace)
                {
                    lvChart.Series = new ISeries[] { sr_LastTrace };
                }
                else if (bShowAverageTrace)
                {
                    lvChart.Series = new ISeries[] { sr_Average };
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the returned task completes
                // normally even when building the series failed.
                Utilities.Support.MyException(Utilities.Support.__FILE__(), Utilities.Support.__LINE__(), ex.Message);
            }

            return;
        }

        /// <summary>
        /// Only the axes and styling are reset. Any existing series stay on the chart. The method
        /// returns false if preparing the chart throws.
        /// </summary>
        public static bool ShowEmptyChart(CartesianChart lvChart, bool bShowMonitoredDots = true)
        {
            try 
            { 
                PrepSpectrumChart(lvChart); 
            }
            catch (Exception ex) 
            { 
                Utilities.Support.MyException(Utilities.Support.__FILE__(), Utilities.Support.__LINE__(), ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the chart's series with one thin white line of the last trace and returns false
        /// on any exception.
        /// </summary>
        public static bool ShowSpectrumTrace(CartesianChart lvChart)
		{
			try
			{
                PrepSpectrumChart(lvChart);

                // As in UpdateSpectrumTraceChart, the amplitude list must be at least as long as
                // the frequency list.
                int iCount = Models.Chart.TraceFrequenciesMHz.Count;
				ObservablePoint[] oDataToPlot = new ObservablePoint[iCount];
				for (int i = 0; i < iCount; i++)
				{
					oDataToPlot[i] = new ObservablePoint(Models.Chart.TraceFrequenciesMHz[i], Models.Chart.TraceAmplitudesDBM[i]);
				}

				var sr_LastTrace = new LineSeries<ObservablePoint>
				{
					Values = oDataToPlot,
					Fill = null, // Remove fill
					GeometryFill = null, // Make points transparent
					GeometryStroke = null, // No point border
					Stroke = new SolidColorPaint(SKColors.White)
					{
						StrokeThickness = 1
					}
				};
				lvChart.Series = new ISeries[] { sr_LastTrace };
            }
			catch (Exception ex)
			{
				Utilities.Support.MyException(Utilities.Support.__FILE__(), Utilities.Support.__LINE__(), ex.Message);
                return false;
			}
			return true;
		}

		/// <summary>
		/// This method has no try/catch of its own, so exceptions reach its caller. Otherwise it
		/// returns true.
		/// </summary>
		public static bool PrepSpectrumChart(CartesianChart lvChart)
		{
			// A null easing function turns off animated transitions, so each new series appears at
			// once.
			lvChart.EasingFunction = null;
			// Alpha is the first argument and is 0 here, so the background is fully transparent
			// and the RGB values have no visible effect.
			lvChart.Background = new SolidColorBrush(Color.FromArgb(0, 11, 11, 11));

            // The X range is fixed to the current start and stop frequencies, not fitted to the
            // plotted data.
            var xAxis = new Axis
			{
                MinLimit = Models.Settings.CurrentStartFreqMHz,
                MaxLimit = Models.Settings.CurrentStopFreqMHz,
                Name = "Frequency (MHz)",
				NamePaint = new SolidColorPaint(s_gray1),
                TextSize = 12,
                Padding = new Padding(5, 15, 5, 5),
                LabelsPaint = new SolidColorPaint(s_gray),
                SeparatorsPaint = new SolidColorPaint 
				{ 
					Color = s_gray,
                    StrokeThickness = 0.25f
				},
                ZeroPaint = new SolidColorPaint
                {
                    Color = s_gray1,
                    StrokeThickness = 2f,
                },
                TicksPaint = new SolidColorPaint
				{
                    Color = s_gray,
                    StrokeThickness = 1.5f
                },
				SubticksPaint = new SolidColorPaint
				{
					Color = s_gray,
                    StrokeThickness = 1
                },
			};

			// The default scale is used unless autoscaling is on, in which case the autoscale
			// limits replace both bounds.
			double dMinY = Models.Subscan.Defaultscale_MinY;
			double dMaxY = Models.Subscan.Defaultscale_MaxY;
			if (Models.Subscan.ApplyAutoscaling)
			{
				dMinY = Models.Subscan.Autoscale_MinY;
				dMaxY = Models.Subscan.Autoscale_MaxY;
			}

			var yAxis = new Axis
            {
                MinLimit = dMinY,
                MaxLimit = dMaxY,
                Name = "Amplitude (dBm)",
                NamePaint = new SolidColorPaint(s_gray1),
                TextSize = 12,
                Padding = new Padding(5, 0, 15, 0),
                LabelsPaint = new SolidColorPaint(s_gray),
				SeparatorsPaint = new SolidColorPaint
				{
					Color = s_gray,
					StrokeThickness = 0.25f
				},
                ZeroPaint = new SolidColorPaint
                {
                    Color = s_gray1,
                    StrokeThickness = 2f,
                },
                TicksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = 1.5f
                },
                SubticksPaint = new SolidColorPaint
                {
                    Color = s_gray,
                    StrokeThickness = 1
                }
            };

			// This overrides the NamePaint set in the initializer above, so axis names are drawn
			// in s_gray with Roboto at normal weight (400) and width (5), not in s_gray1.
			xAxis.NameTextSize = 14;
			xAxis.NamePaint = new SolidColorPaint
			{
                Color = s_gray,
                FontFamily = "Roboto",
				SKFontStyle = new SKFontStyle(400, 5, SKFontStyleSlant.Upright)
            };

			// The Y axis name gets the same override as the X axis name.
			yAxis.NameTextSize = 14;
            yAxis.NamePaint = new SolidColorPaint
            {
                Color = s_gray,
                FontFamily = "Roboto",
                SKFontStyle = new SKFontStyle(400, 5, SKFontStyleSlant.Upright)
            };

            // New axis lists are built on each call and replace the chart's previous axes.
            lvChart.XAxes = new List<Axis> { xAxis };
            lvChart.YAxes = new List<Axis> { yAxis };

			return true;
		}
	}
}
