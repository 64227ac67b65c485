// Stand-in for PdfSharp.Xps (not served by any package registry): reads the fixed pages of an XPS package,
// with their size and the text of their Glyphs elements, for XpsConverter to write to PDF.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace PdfSharp.Xps.XpsModel
{
    /// <summary>
    /// The fixed documents of an XPS package, each a list of pages.
    /// </summary>
    public class XpsDocument
    {
        internal List<List<FixedPage>> Documents { get; } = new List<List<FixedPage>>();

        public static XpsDocument Open(Stream stream)
        {
            if (stream.CanSeek)
                stream.Position = 0;

            var document = new XpsDocument();
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
            {
                var sequence = archive.Entries.FirstOrDefault(x => x.FullName.EndsWith(".fdseq", StringComparison.OrdinalIgnoreCase));
                if (sequence == null)
                    throw new InvalidDataException("The XPS package has no fixed document sequence.");

                foreach (var documentPath in ReferencedParts(archive, sequence, "DocumentReference"))
                {
                    var pages = ReferencedParts(archive, archive.GetEntry(documentPath), "PageContent")
                        .Select(x => FixedPage.Read(ReadXml(archive.GetEntry(x))))
                        .ToList();
                    document.Documents.Add(pages);
                }
            }

            return document;
        }

        /// <summary>
        /// Ends the use of the document (its pages were read by Open; nothing stays open).
        /// </summary>
        public void Close()
        {
        }

        private static XElement ReadXml(ZipArchiveEntry entry)
        {
            if (entry == null)
                throw new InvalidDataException("The XPS package misses a part it references.");

            using (var stream = entry.Open())
            {
                return XElement.Load(stream);
            }
        }

        private static IEnumerable<string> ReferencedParts(ZipArchive archive, ZipArchiveEntry entry, string elementName)
        {
            var baseUri = new Uri("pack://xps/" + entry.FullName);
            return ReadXml(entry).Descendants().Where(x => x.Name.LocalName == elementName)
                .Select(x => Uri.UnescapeDataString(new Uri(baseUri, (string)x.Attribute("Source")).AbsolutePath.TrimStart('/')))
                .ToList();
        }
    }

    /// <summary>
    /// A page: its size and its text runs, in XPS units (1/96 inch).
    /// </summary>
    internal class FixedPage
    {
        public double Width { get; private set; }

        public double Height { get; private set; }

        public List<TextRun> Text { get; } = new List<TextRun>();

        public static FixedPage Read(XElement page)
        {
            var result = new FixedPage { Width = ReadDouble(page, "Width"), Height = ReadDouble(page, "Height") };
            foreach (var glyphs in page.Descendants().Where(x => x.Name.LocalName == "Glyphs"))
            {
                var text = (string)glyphs.Attribute("UnicodeString");
                if (!string.IsNullOrEmpty(text))
                    result.Text.Add(new TextRun(ReadDouble(glyphs, "OriginX"), ReadDouble(glyphs, "OriginY"), ReadDouble(glyphs, "FontRenderingEmSize"), text));
            }
            return result;
        }

        private static double ReadDouble(XElement element, string name)
        {
            double value;
            return double.TryParse((string)element.Attribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }

    internal class TextRun
    {
        public double X { get; }
        public double Y { get; }
        public double Size { get; }
        public string Text { get; }

        public TextRun(double x, double y, double size, string text)
        {
            X = x;
            Y = y;
            Size = size;
            Text = text;
        }
    }
}
