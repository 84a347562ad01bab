// Stand-in for PdfSharp.Xps, the XPS-to-PDF converter, which no registry here serves. It hands on to
// WPF's own XPS reading and to PDFsharp: each page of the XPS document is rendered by WPF to an image at
// 300 dpi and put on a PDF page of the same size (the real converter writes vector PDF instead).
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfSharp.Xps.XpsModel
{
    /// <summary>An XPS document read by WPF from a stream holding an XPS package.</summary>
    public class XpsDocument
    {
        internal System.Windows.Xps.Packaging.XpsDocument Document { get; private set; }

        internal Uri PackageUri { get; private set; }

        public static XpsDocument Open(Stream stream)
        {
            // WPF resolves the document's parts (pages, fonts, images) through the package store.
            var package = Package.Open(stream, FileMode.Open, FileAccess.Read);
            var uri = new Uri("pack://" + Guid.NewGuid().ToString("N") + ".xps");
            PackageStore.AddPackage(uri, package);
            return new XpsDocument
            {
                PackageUri = uri,
                Document = new System.Windows.Xps.Packaging.XpsDocument(package, CompressionOption.NotCompressed, uri.AbsoluteUri)
            };
        }
    }
}

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        private const double Dpi = 300;

        /// <summary>
        /// Writes the pages of the document at docIndex in the XPS document's sequence to a PDF file.
        /// The XPS document is read once: afterwards its package leaves WPF's package store.
        /// </summary>
        public static void Convert(XpsModel.XpsDocument xpsDocument, string pdfFilename, int docIndex)
        {
            try
            {
                Write(xpsDocument, pdfFilename, docIndex);
            }
            finally
            {
                PackageStore.RemovePackage(xpsDocument.PackageUri);
            }
        }

        private static void Write(XpsModel.XpsDocument xpsDocument, string pdfFilename, int docIndex)
        {
            var fixedDocument = xpsDocument.Document.GetFixedDocumentSequence().References[docIndex].GetDocument(false);
            using (var pdf = new PdfDocument())
            {
                foreach (PageContent content in fixedDocument.Pages)
                {
                    FixedPage page = content.GetPageRoot(false);
                    var size = new Size(page.Width, page.Height);
                    page.Measure(size);
                    page.Arrange(new Rect(size));
                    var bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width * Dpi / 96), (int)Math.Ceiling(size.Height * Dpi / 96), Dpi, Dpi, PixelFormats.Pbgra32);
                    bitmap.Render(page);
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));
                    using (var png = new MemoryStream())
                    {
                        encoder.Save(png);
                        png.Position = 0;
                        var pdfPage = pdf.AddPage();
                        pdfPage.Width = XUnit.FromPoint(size.Width * 72 / 96);
                        pdfPage.Height = XUnit.FromPoint(size.Height * 72 / 96);
                        using (var graphics = XGraphics.FromPdfPage(pdfPage))
                        using (var image = XImage.FromStream(png))
                            graphics.DrawImage(image, 0, 0, pdfPage.Width.Point, pdfPage.Height.Point);
                    }
                }
                pdf.Save(pdfFilename);
            }
        }
    }
}
