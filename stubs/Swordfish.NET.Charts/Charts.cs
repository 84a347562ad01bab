// Stand-in for Swordfish.NET.Charts: an XY line chart (ChartControl with ChartPrimitiveXY lines) and
// CopyToClipboard, which copies a chart as an image. Drawn with plain WPF.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Swordfish.NET.Charts
{
    /// <summary>A polyline of points with its colour, dash, thickness and legend label.</summary>
    public class ChartPrimitiveXY
    {
        private readonly List<Point> _points = new List<Point>();

        public bool IsDashed { get; set; }
        public Color LegendColor { get; set; }
        public Color LineColor { get; set; }
        public bool IsHitTest { get; set; }
        public double LineThickness { get; set; } = 1;
        public string Label { get; set; }

        public IList<Point> Points
        {
            get { return _points; }
        }

        public void AddPoint(double x, double y)
        {
            _points.Add(new Point(x, y));
        }

        public void InsertPoint(Point point, int index)
        {
            _points.Insert(index, point);
        }
    }

    /// <summary>
    /// Draws its Primitives on axes fitted to their points, with grid lines, tick values, title,
    /// axis titles and a legend of the labelled lines.
    /// </summary>
    public class ChartControl : Control
    {
        private const double Margin_ = 50;

        public static readonly DependencyProperty TitleProperty = Register("Title");
        public static readonly DependencyProperty XAxisTitleProperty = Register("XAxisTitle");
        public static readonly DependencyProperty YAxisTitleProperty = Register("YAxisTitle");

        public ChartControl()
        {
            Background = Brushes.White;
            ClipToBounds = true;
        }

        public List<ChartPrimitiveXY> Primitives { get; } = new List<ChartPrimitiveXY>();

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string XAxisTitle
        {
            get { return (string)GetValue(XAxisTitleProperty); }
            set { SetValue(XAxisTitleProperty, value); }
        }

        public string YAxisTitle
        {
            get { return (string)GetValue(YAxisTitleProperty); }
            set { SetValue(YAxisTitleProperty, value); }
        }

        /// <summary>Draws again after the primitives or their points changed.</summary>
        public void RedrawPlotLines()
        {
            InvalidateVisual();
        }

        private static DependencyProperty Register(string name)
        {
            return DependencyProperty.Register(name, typeof(string), typeof(ChartControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        protected override void OnRender(DrawingContext dc)
        {
            var plot = new Rect(Margin_, Margin_ / 2, Math.Max(ActualWidth - 1.5 * Margin_, 1), Math.Max(ActualHeight - 1.5 * Margin_, 1));
            dc.DrawRectangle(Background, null, new Rect(0, 0, ActualWidth, ActualHeight));
            DrawText(dc, Title, new Point(ActualWidth / 2, 2), 14, 0);
            DrawText(dc, XAxisTitle, new Point(plot.Left + plot.Width / 2, ActualHeight - 18), 12, 0);
            DrawText(dc, YAxisTitle, new Point(2, plot.Top + plot.Height / 2), 12, -90);

            var points = Primitives.SelectMany(p => p.Points).ToList();
            if (points.Count == 0)
                return;
            double[] xTicks = Ticks(points.Min(p => p.X), points.Max(p => p.X));
            double[] yTicks = Ticks(points.Min(p => p.Y), points.Max(p => p.Y));
            double x0 = xTicks[0], x1 = xTicks[xTicks.Length - 1], y0 = yTicks[0], y1 = yTicks[yTicks.Length - 1];
            Func<Point, Point> toScreen = p => new Point(plot.Left + (p.X - x0) / (x1 - x0) * plot.Width,
                                                         plot.Bottom - (p.Y - y0) / (y1 - y0) * plot.Height);

            var grid = new Pen(Brushes.LightGray, 1);
            foreach (var x in xTicks)
            {
                var s = toScreen(new Point(x, y0));
                dc.DrawLine(grid, s, new Point(s.X, plot.Top));
                DrawText(dc, x.ToString("G4", CultureInfo.CurrentCulture), new Point(s.X, plot.Bottom + 2), 10, 0);
            }
            foreach (var y in yTicks)
            {
                var s = toScreen(new Point(x0, y));
                dc.DrawLine(grid, s, new Point(plot.Right, s.Y));
                var label = Format(y.ToString("G4", CultureInfo.CurrentCulture), 10, Brushes.Black);
                dc.DrawText(label, new Point(plot.Left - 3 - label.Width, s.Y - label.Height / 2));
            }
            dc.DrawRectangle(null, new Pen(Brushes.Black, 1), plot);

            dc.PushClip(new RectangleGeometry(plot));
            foreach (var primitive in Primitives.Where(p => p.Points.Count > 0))
            {
                var pen = new Pen(new SolidColorBrush(primitive.LineColor), primitive.LineThickness);
                if (primitive.IsDashed)
                    pen.DashStyle = DashStyles.Dash;
                var geometry = new StreamGeometry();
                using (var ctx = geometry.Open())
                {
                    ctx.BeginFigure(toScreen(primitive.Points[0]), false, false);
                    ctx.PolyLineTo(primitive.Points.Skip(1).Select(toScreen).ToList(), true, true);
                }
                dc.DrawGeometry(null, pen, geometry);
            }
            dc.Pop();

            // Legend: each labelled line's label in its line colour on its legend colour, top right of the plot.
            double legendY = plot.Top + 4;
            foreach (var primitive in Primitives.Where(p => !string.IsNullOrEmpty(p.Label)))
            {
                var text = Format(primitive.Label, 11, new SolidColorBrush(primitive.LineColor));
                var at = new Point(plot.Right - text.Width - 6, legendY);
                dc.DrawRectangle(new SolidColorBrush(primitive.LegendColor), null, new Rect(at, new Size(text.Width, text.Height)));
                dc.DrawText(text, at);
                legendY += text.Height;
            }
        }

        /// <summary>Round tick values (steps of 1, 2 or 5 times a power of ten) covering min..max.</summary>
        private static double[] Ticks(double min, double max)
        {
            if (max <= min)
            {
                min -= 1;
                max += 1;
            }
            double rough = (max - min) / 5, magnitude = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            double step = new[] { 1, 2, 5, 10 }.Select(f => f * magnitude).First(s => s >= rough);
            double first = Math.Floor(min / step) * step, last = Math.Ceiling(max / step) * step;
            return Enumerable.Range(0, (int)Math.Round((last - first) / step) + 1).Select(i => first + i * step).ToArray();
        }

        private FormattedText Format(string text, double size, Brush brush)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), size, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        /// <summary>Draws text centred on the point's x below it; rotated by -90° it reads upwards, centred on y.</summary>
        private void DrawText(DrawingContext dc, string text, Point at, double size, double angle)
        {
            if (string.IsNullOrEmpty(text))
                return;
            var formatted = Format(text, size, Brushes.Black);
            dc.PushTransform(new RotateTransform(angle, at.X, at.Y));
            dc.DrawText(formatted, new Point(at.X - formatted.Width / 2, at.Y));
            dc.Pop();
        }
    }

    /// <summary>A "Copy" button that copies CopyTarget (the element holding ChartControl) to the clipboard as an image.</summary>
    public class CopyToClipboard : UserControl
    {
        public static readonly DependencyProperty CopyTargetProperty =
            DependencyProperty.Register("CopyTarget", typeof(FrameworkElement), typeof(CopyToClipboard));
        public static readonly DependencyProperty ChartControlProperty =
            DependencyProperty.Register("ChartControl", typeof(ChartControl), typeof(CopyToClipboard));

        public CopyToClipboard()
        {
            var button = new Button { Content = "Copy" };
            button.Click += (s, e) => DoCopyToClipboard(CopyTarget, ChartControl, (int)CopyTarget.ActualWidth, (int)CopyTarget.ActualHeight);
            Content = button;
        }

        public FrameworkElement CopyTarget
        {
            get { return (FrameworkElement)GetValue(CopyTargetProperty); }
            set { SetValue(CopyTargetProperty, value); }
        }

        public ChartControl ChartControl
        {
            get { return (ChartControl)GetValue(ChartControlProperty); }
            set { SetValue(ChartControlProperty, value); }
        }

        /// <summary>
        /// Lays the target out at width × height, renders it to a bitmap for the clipboard, then
        /// gives the target back its own layout. The chart inside is redrawn by that layout.
        /// </summary>
        public void DoCopyToClipboard(FrameworkElement copyTarget, ChartControl chartControl, int width, int height)
        {
            var size = new Size(width, height);
            copyTarget.Measure(size);
            copyTarget.Arrange(new Rect(size));
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(copyTarget);
            Clipboard.SetImage(bitmap);
            var parent = VisualTreeHelper.GetParent(copyTarget) as UIElement;
            parent?.InvalidateMeasure();
            parent?.InvalidateArrange();
        }
    }
}
