// Stand-in for Microcharts: chart data the app builds; no view in the app draws a chart.
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    /// <summary>
    /// One value on a chart, with its axis label and value label.
    /// </summary>
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; }
    }

    public enum LineMode
    {
        Spline
    }

    public enum PointMode
    {
        Circle
    }

    /// <summary>
    /// Entries plotted between MinValue and MaxValue.
    /// </summary>
    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; }

        public SKColor BackgroundColor { get; set; }

        public float LabelTextSize { get; set; }

        public float MinValue { get; set; }

        public float MaxValue { get; set; }
    }

    /// <summary>
    /// Entries joined by a line, with a point at each and the area below filled at LineAreaAlpha.
    /// </summary>
    public class LineChart : Chart
    {
        public LineMode LineMode { get; set; }

        public PointMode PointMode { get; set; }

        public float LineSize { get; set; }

        public float PointSize { get; set; }

        public byte LineAreaAlpha { get; set; }
    }
}
