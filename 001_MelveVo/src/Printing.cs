using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace MelveVo
{
    /// <summary>
    /// Prints a visual, or writes it to an XPS document in memory, laid out at page size. A visual
    /// shown in a window is taken out of its panel meanwhile and put back at the same place.
    /// </summary>
    public static class Printing
    {
        /// <summary>
        /// Device-independent units per inch.
        /// </summary>
        private const double Dpi = 96;

        public static MemoryStream VisualInWindowToXps(FrameworkElement host, Panel container, FrameworkElement printable,
            double widthInches, double heightInches, Action prepare, Action restore)
        {
            // The caller (CvChartView.ExportPDF) prepares and restores the visual itself, once.
            int index = Detach(container, printable);
            try
            {
                return DetachedVisualToXps(printable, widthInches, heightInches, null);
            }
            finally
            {
                Reattach(host, container, printable, index, null);
            }
        }

        public static void PrintVisualInWindow(FrameworkElement host, Panel container, FrameworkElement printable,
            string description, Action prepare, Action restore)
        {
            var dlg = new PrintDialog();
            if (dlg.ShowDialog() != true)
                return;

            int index = Detach(container, printable);
            try
            {
                Print(dlg, printable, description, prepare);
            }
            finally
            {
                Reattach(host, container, printable, index, restore);
            }
        }

        public static void PrintDetachedVisual(FrameworkElement visual, string description, Action prepare)
        {
            var dlg = new PrintDialog();
            if (dlg.ShowDialog() == true)
                Print(dlg, visual, description, prepare);
        }

        public static MemoryStream DetachedVisualToXps(FrameworkElement visual, double widthInches, double heightInches, Action prepare)
        {
            Layout(visual, new Size(widthInches * Dpi, heightInches * Dpi), prepare);
            return WriteXps(writer => writer.Write(visual));
        }

        public static MemoryStream ToXps(this DocumentPaginator paginator)
        {
            return WriteXps(writer => writer.Write(paginator));
        }

        private static void Print(PrintDialog dlg, FrameworkElement visual, string description, Action prepare)
        {
            Layout(visual, new Size(dlg.PrintableAreaWidth, dlg.PrintableAreaHeight), prepare);
            dlg.PrintVisual(visual, description);
        }

        /// <summary>
        /// Lays the visual out by hand, since outside a window nothing else does.
        /// </summary>
        private static void Layout(FrameworkElement visual, Size size, Action prepare)
        {
            if (prepare != null)
                prepare();
            visual.Measure(size);
            visual.Arrange(new Rect(size));
            visual.UpdateLayout();
        }

        private static MemoryStream WriteXps(Action<XpsDocumentWriter> write)
        {
            var stream = new MemoryStream();
            var uri = new Uri("pack://" + Guid.NewGuid().ToString("N") + ".xps");
            using (var package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
            {
                PackageStore.AddPackage(uri, package);
                try
                {
                    using (var xps = new XpsDocument(package, CompressionOption.Normal, uri.AbsoluteUri))
                        write(XpsDocument.CreateXpsDocumentWriter(xps));
                }
                finally
                {
                    PackageStore.RemovePackage(uri);
                }
            }
            stream.Position = 0;
            return stream;
        }

        private static int Detach(Panel container, UIElement printable)
        {
            int index = container.Children.IndexOf(printable);
            container.Children.Remove(printable);
            return index;
        }

        private static void Reattach(FrameworkElement host, Panel container, UIElement printable, int index, Action restore)
        {
            container.Children.Insert(index, printable);
            if (restore != null)
                restore();
            host.UpdateLayout();
        }
    }
}
