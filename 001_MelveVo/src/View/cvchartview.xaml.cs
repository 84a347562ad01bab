using PdfSharp.Xps;
using PdfSharp.Xps.XpsModel;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MelveVo.View
{
    using Win32 = Microsoft.Win32;

    using QuaraRen;
    using QuaraRen.MathExt;

    /// <summary>
    /// Interaction logic for CvChartView.xaml
    /// </summary>
    public partial class CvChartView
    {
        public const double RatioWidthToHeight = 0.9;

        private CubicSpline _spline;
        private Swordfish.NET.Charts.ChartPrimitiveXY _line;
        private System.Windows.Point[] _highlights;
        private readonly System.Collections.Generic.List<Swordfish.NET.Charts.ChartPrimitiveXY> _highlightLines = new System.Collections.Generic.List<Swordfish.NET.Charts.ChartPrimitiveXY>();

        #region Manual Coded Stuff
        /// <summary>
        /// Initializes a new instance of the <see cref="CvChartView"/> class.
        /// </summary>
        public CvChartView()
        {
            this.InitializeComponent();
        }

        private void SplineHostContentControl_ContentChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CubicSpline spl = (CubicSpline)e.NewValue;

            var lineToAdd = new Swordfish.NET.Charts.ChartPrimitiveXY { IsDashed = false,
                                                       LegendColor = Colors.Transparent,
                                                       LineColor = Colors.Blue,
                                                       IsHitTest = true,
                                                       LineThickness = 1.5}; lineToAdd.AddPoint(0,0);
            // Draw the spline
            this.xyLineChart.Primitives.Remove(this._line);
            this._spline = spl;
            // Samples the spline every 0.5 from X = 0 up to the X of the point at index
            // PointCount. For example, an end X of 3 gives samples at 0, 0.5, ... 3, which follow
            // the (0,0) point added above.
            for (double i = 0; i <= spl[spl.PointCount].X; i += 0.5)
            {
                lineToAdd.AddPoint(i, spl.GetAt(i));
            }

            xyLineChart.Primitives.Add(lineToAdd);
            this._line = lineToAdd;

            // UpdateHighlights redraws the chart itself and also inserts the highlight points into
            // the new curve, so only one of the two branches is needed.
            if (this._highlights != null && this._highlights.Length > 0)
            {
                this.UpdateHighlights();
            }
            else
            {
                xyLineChart.RedrawPlotLines();
            }
        }

        private void HighlightedPointsHostContentControl_ContentChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var pts = (System.Windows.Point[]) e.NewValue;

            this._highlights = pts;

            this.UpdateHighlights();
        }

        private void UpdateHighlights()
        {
            // Remove all the highlight lines that may already exist, since we are going to rebuild all that.
            foreach (var theLine in this._highlightLines)
            {
                xyLineChart.Primitives.Remove(theLine);
            }
            this._highlightLines.Clear();

            // We construct a new highlight line piece by piece from the _highlights points
            foreach (var point in this._highlights ?? new System.Windows.Point[0])
            {
                var newLine = new Swordfish.NET.Charts.ChartPrimitiveXY { IsDashed = false,
                                                         LegendColor = Colors.Transparent,
                                                         LineColor = Colors.OrangeRed,
                                                         IsHitTest = false,
                                                         LineThickness = 8 };

                // Traces a closed 0.02 by 0.02 square around the point and then repeats the first
                // edge, so the 8-unit-thick line draws as a solid marker. For example, a point
                // (10, 5) gives corners from 9.99 to 10.01 and from 4.99 to 5.01.
                newLine.AddPoint(point.X - 0.01, point.Y + 0.01);
                newLine.AddPoint(point.X + 0.01, point.Y + 0.01);
                newLine.AddPoint(point.X + 0.01, point.Y - 0.01);
                newLine.AddPoint(point.X - 0.01, point.Y - 0.01);
                newLine.AddPoint(point.X - 0.01, point.Y + 0.01);
                newLine.AddPoint(point.X + 0.01, point.Y + 0.01);

                this.xyLineChart.Primitives.Add(newLine);
                this._highlightLines.Add(newLine);

                // insert a point into the spline at this place! - but only if the spline actually exists.
                if (this._line != null)
                {
                    // Pairs each drawn point with its index and with the point after it, and finds
                    // the first segment whose X range contains the highlight. A match at either
                    // end of a segment means the curve already has a point at that X.
                    var fittingLine = this._line.Points.Select((thisp, i) => new {Pt = thisp, Index = i}).Zip(this._line.Points.Skip(1), (lower, upper) => new {lower, upper})
                                                .FirstOrDefault(x => x.lower.Pt.X <= point.X && point.X <= x.upper.X);
                    // Inserting only strictly inside a segment keeps the line's X values in
                    // ascending order and adds no duplicate X. A highlight beyond the last sampled
                    // X finds no segment and is not inserted.
                    if (fittingLine != null && fittingLine.lower.Pt.X != point.X && fittingLine.upper.X != point.X)
                    {
                        // Inserting after the lower index makes the curve pass through the
                        // highlighted point exactly, rather than cutting across it on a straight
                        // segment.
                        this._line.InsertPoint(new System.Windows.Point(point.X, point.Y), fittingLine.lower.Index + 1);
                    }
                }
            }

            xyLineChart.RedrawPlotLines(); // we have to also redraw the spline.
        }

        private void CvLineLabelTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Index 0 is taken to be the spline line, which is only true if it was added before
            // any highlight markers.
            if (this.xyLineChart.Primitives.Count > 0)
            {
                this.xyLineChart.Primitives[0].Label = this.CvLineLabelTextBox.Text;
            }
        }

        private void CvChartTitleTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.xyLineChart.Title = this.CvChartTitleTextBox.Text;
        }

        private void CvChartXAxisLabelTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.xyLineChart.XAxisTitle = this.CvChartXAxisLabelTextBox.Text;
        }

        private void CvChartYAxisLabelTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.xyLineChart.YAxisTitle = this.CvChartYAxisLabelTextBox.Text;
        }

        /// <summary>
        /// Exports as PDF button clicked
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ExportPDFButton_Click(object sender, RoutedEventArgs e)
        {
            this.ExportPDF();
        }

        /// <summary>
        /// Exports the PDF.
        /// </summary>
        private void ExportPDF()
        {
            var hadError = false;
            var saveFileDialog = new Win32.SaveFileDialog {FileName = (DefaultOutputNameTextBox.Text + ".pdf").SanitizeFileName(), Filter = "PDF Document (*.pdf)|*.pdf" };
            if (saveFileDialog.ShowDialog() != true) return;
            try
            {
                // The layout is changed here once; the XPS helper lays the prepared grid out as it is.
                this.PrepareItemsForPrint();
                var resetGraph = new System.Action(PrepareItemsForPrint);
                var restoreGraph = new System.Action(RestoreItemsAfterPrint);
                var xpsMemStream = Printing.VisualInWindowToXps(this,
                                                                this.ContainerGrid, this.PrintableGrid,
                                                                8.5, 11.0,
                                                                resetGraph,
                                                                restoreGraph);
                var xps = XpsDocument.Open(xpsMemStream);
                XpsConverter.Convert(xps, saveFileDialog.FileName, 0);
            }
            catch (Exception exc)
            {
                this.RestoreItemsAfterPrint();
                hadError = true;
                MessageBox.Show("Got error while exporting!\n\n" + exc.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            finally
            {
                if (!hadError)
                {
                    this.RestoreItemsAfterPrint();
                }
            }

            // Opens the new PDF with its associated program. If that fails, it falls back to
            // showing the file in Explorer.
            try { Process.Start(saveFileDialog.FileName); }
            catch (Exception)
            {
                try
                {
                    Process.Start("explorer.exe", "/select, \"" + saveFileDialog.FileName + "\"");
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch { } // if this doesn't work, whatever... don't care.
            }
        }

        /// <summary>
        /// Prints button clicked to print the chart and its associated info
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            this.Print();
        }

        /// <summary>
        /// Prepares the items that should be printed for print.
        /// </summary>
        public void PrepareItemsForPrint()
        {
            // hide controls that shouldn't be there
            CopyBorder.Visibility = PrintButton.Visibility = ExportPDFButton.Visibility = ChartOptionsPanel.Visibility = Visibility.Collapsed;
            VelbevoLogo.Visibility = Visibility.Visible;

            // Ensure the printed size is at the ratio for the page...
            {
                // Binding Height to the element's own ActualWidth makes the plot square while it
                // is printed.
                var widthBinding = new Binding(FrameworkElement.ActualWidthProperty.Name) { ElementName = plotToCopy.Name, Mode = BindingMode.OneWay };
                plotToCopy.SetBinding(FrameworkElement.HeightProperty, widthBinding);
            }
            plotToCopy.VerticalAlignment = VerticalAlignment.Top; // pin to top

            // Add a row to the print content area. It's basically being removed after printing, because
            // by default we leave everything in the content row. But the height has to change temporarily
            // to the correctly sized one!
            PrintableGrid.RowDefinitions[1].Height = new GridLength();
            PrintableGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Shift the other stuff down at this point...
            Grid.SetRow(this.PageNumberStackPanel, 2); this.PageNumberStackPanel.Visibility = Visibility.Visible;
            Grid.SetRow(this.CopyrightNoticeStackPanel, 2); this.CopyrightNoticeStackPanel.Visibility = Visibility.Visible;
            Grid.SetRow(this.AppVersionStackPanel, 2); this.AppVersionStackPanel.Visibility = Visibility.Visible;

            // ensure redrawn
            PrintableGrid.InvalidateVisual();
        }

        /// <summary>
        /// Restores the items that were changed by PrepareItemsForPrint back to what's normal for screen usage.
        /// </summary>
        public void RestoreItemsAfterPrint()
        {
            // show controls again
            CopyBorder.Visibility = PrintButton.Visibility = ExportPDFButton.Visibility = ChartOptionsPanel.Visibility = Visibility.Visible;
            VelbevoLogo.Visibility = Visibility.Collapsed;

            // Revert the other stuff...
            Grid.SetRow(this.PageNumberStackPanel, 1);
            Grid.SetRow(this.CopyrightNoticeStackPanel, 1);
            Grid.SetRow(this.AppVersionStackPanel, 1);

            this.PageNumberStackPanel.Visibility = Visibility.Collapsed;
            this.CopyrightNoticeStackPanel.Visibility = Visibility.Collapsed;
            this.AppVersionStackPanel.Visibility = Visibility.Collapsed;

            // remove the second row
            PrintableGrid.RowDefinitions.RemoveAt(2);

            // Restore size and alignment of image to copy
            plotToCopy.ClearValue(FrameworkElement.HeightProperty);
            plotToCopy.VerticalAlignment = VerticalAlignment.Stretch;

            // Restore the row height
            PrintableGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Prints chart with buttons.
        /// </summary>
        public void Print()
        {
            Printing.PrintVisualInWindow(this, this.ContainerGrid, this.PrintableGrid, DefaultOutputNameTextBox.Text, this.PrepareItemsForPrint, this.RestoreItemsAfterPrint);
        }

        private BitmapSource GetBitmapSource(Bitmap image)
        {
            var img = image;
            // GetHbitmap creates a GDI handle that is not released here.
            var source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(img.GetHbitmap(), IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            return source;
        }

        public void CopyToClipboard(int width, int height)
        {
            // Updates the layout so the copy uses the current size and content.
            this.UpdateLayout();
            this.copyToClipboard.DoCopyToClipboard(this.copyToClipboard.CopyTarget, this.copyToClipboard.ChartControl, width, height);
        }
        #endregion
    }
}
