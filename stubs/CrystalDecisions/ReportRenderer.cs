/*
 * STAND-IN for the Crystal Reports runtime: the plain renderer of the stand-in (see CrystalReports.cs).
 * It lays the report out on A4 pages: a title (the report's class name), then each text object of the
 * definition and each public property of each data row as "name  value". Values of several lines that
 * follow one another with the same number of lines form a table, one column each. Byte arrays that hold
 * a picture are drawn; other byte arrays and properties that fail to read are left out. The same pages
 * are written as PDF (PDFsharp) or drawn on a printer page (System.Drawing).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace CrystalDecisions.CrystalReports.Engine {
    /// <summary>
    /// Layout fills a Pages object with Items placed in points; Pages holds the list of pages and
    /// the running Y position. The finished page lists then go whole to WritePdf, or one page at a
    /// time to DrawPage, so a single layout serves both outputs. Text widths come from a PDFsharp
    /// measure context. Each Measure call builds an XFont through Font, which sets the shared
    /// GlobalFontSettings.FontResolver to a FileFontResolver, under a lock, before the first font
    /// is made. Need is called before each line or block and starts a page only when the current
    /// one already holds items, so a block is never moved off an empty page.
    /// </summary>
    internal static class ReportRenderer {
        private const double PageWidth = 595.28;   // A4 in points
        private const double PageHeight = 841.89;
        private const double Margin = 50;
        private const double FontSize = 9;
        private const double TitleSize = 14;
        private const double LabelWidth = 150;
        private const double MaxImageHeight = 300;

        internal sealed class Item {
            public double X, Y, Width, Height;
            public string Text;
            public double Size;
            public bool Bold;
            public byte[] Image;
        }

        #region layout

        private sealed class Pages {
            public readonly List<List<Item>> List = new List<List<Item>> { new List<Item>() };
            public double Y = Margin;
            private readonly XGraphics _measure;

            public Pages(XGraphics measure) {
                _measure = measure;
            }

            public double ContentWidth => PageWidth - 2 * Margin;

            public static double LineHeight(double size) => size * 1.35;

            /// <summary>Starts a new page unless height fits on this one (or this one is empty).</summary>
            public bool Need(double height) {
                if (Y + height <= PageHeight - Margin || List[List.Count - 1].Count == 0) {
                    return false;
                }
                List.Add(new List<Item>());
                Y = Margin;
                return true;
            }

            public void Text(double x, string text, double width, double size, bool bold) {
                List[List.Count - 1].Add(new Item { X = x, Y = Y, Width = width, Height = LineHeight(size), Text = text, Size = size, Bold = bold });
            }

            public double Measure(string text, double size, bool bold) {
                return _measure.MeasureString(text, Font(size, bold)).Width;
            }

            /// <summary>The text broken into lines that fit the width, at spaces where it can.</summary>
            public List<string> Wrap(string text, double width, double size, bool bold) {
                var lines = new List<string>();
                foreach (string paragraph in SplitLines(text)) {
                    string rest = paragraph;
                    while (rest.Length > 0 && Measure(rest, size, bold) > width) {
                        int cut = Math.Max(1, rest.Length - 1);
                        while (cut > 1 && Measure(rest.Substring(0, cut), size, bold) > width) {
                            cut--;
                        }
                        int space = rest.LastIndexOf(' ', cut - 1, cut - 1);
                        if (space > 0) {
                            cut = space + 1;
                        }
                        lines.Add(rest.Substring(0, cut).TrimEnd());
                        rest = rest.Substring(cut);
                    }
                    lines.Add(rest);
                }
                return lines;
            }

            public string Fit(string text, double width, double size, bool bold) {
                if (Measure(text, size, bold) <= width) {
                    return text;
                }
                while (text.Length > 0 && Measure(text + "…", size, bold) > width) {
                    text = text.Substring(0, text.Length - 1);
                }
                return text + "…";
            }
        }

        /// <summary>
        /// Crystal Reports places its fields where the report's design puts them, section by
        /// section, and repeats the details section for each record. This layout reads no design:
        /// it stacks the title, the text objects and then each row's properties down the page, with
        /// a numbered heading for each row only when there are several rows.
        /// </summary>
        public static List<List<Item>> Layout(string title, IEnumerable<TextObject> textObjects, IList<object> rows) {
            using (XGraphics measure = XGraphics.CreateMeasureContext(new XSize(PageWidth, PageHeight), XGraphicsUnit.Point, XPageDirection.Downwards)) {
                var pages = new Pages(measure);
                pages.Text(Margin, title, pages.ContentWidth, TitleSize, true);
                pages.Y += Pages.LineHeight(TitleSize) * 1.5;

                foreach (TextObject textObject in textObjects.Where(t => !string.IsNullOrEmpty(t.Text))) {
                    Field(pages, textObject.Name, textObject.Text);
                }
                for (int r = 0; r < rows.Count; r++) {
                    if (rows.Count > 1) {
                        pages.Y += Pages.LineHeight(FontSize);
                        pages.Need(Pages.LineHeight(FontSize) * 2);
                        pages.Text(Margin, string.Format("{0} {1}", rows[r].GetType().Name, r + 1), pages.ContentWidth, FontSize + 2, true);
                        pages.Y += Pages.LineHeight(FontSize + 2);
                    }
                    Row(pages, rows[r]);
                }
                return pages.List;
            }
        }

        private static void Row(Pages pages, object row) {
            var values = new List<KeyValuePair<string, object>>();
            foreach (PropertyInfo property in row.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if (!property.CanRead || property.GetIndexParameters().Length > 0) {
                    continue;
                }
                try {
                    values.Add(new KeyValuePair<string, object>(property.Name, property.GetValue(row)));
                } catch (TargetInvocationException) {
                    // a value the row can't give is left out, as an empty field would be
                }
            }

            for (int i = 0; i < values.Count; i++) {
                object value = values[i].Value;
                if (value is byte[] bytes) {
                    Picture(pages, values[i].Key, bytes);
                    continue;
                }
                List<string> lines = SplitLines(Text(value));
                if (lines.Count < 2) {
                    Field(pages, values[i].Key, lines.Count == 0 ? "" : lines[0]);
                    continue;
                }
                // following values with the same number of lines are the columns of one table
                var columns = new List<KeyValuePair<string, List<string>>> { new KeyValuePair<string, List<string>>(values[i].Key, lines) };
                while (i + 1 < values.Count && !(values[i + 1].Value is byte[])) {
                    List<string> next = SplitLines(Text(values[i + 1].Value));
                    if (next.Count != lines.Count) {
                        break;
                    }
                    columns.Add(new KeyValuePair<string, List<string>>(values[i + 1].Key, next));
                    i++;
                }
                Table(pages, columns);
            }
        }

        private static void Field(Pages pages, string name, string text) {
            double lineHeight = Pages.LineHeight(FontSize);
            double valueWidth = pages.ContentWidth - LabelWidth;
            List<string> labels = pages.Wrap(name, LabelWidth - 5, FontSize, true);
            List<string> lines = pages.Wrap(text, valueWidth, FontSize, false);
            for (int i = 0; i < Math.Max(labels.Count, lines.Count); i++) {
                pages.Need(lineHeight);
                if (i < labels.Count) {
                    pages.Text(Margin, labels[i], LabelWidth - 5, FontSize, true);
                }
                if (i < lines.Count) {
                    pages.Text(Margin + LabelWidth, lines[i], valueWidth, FontSize, false);
                }
                pages.Y += lineHeight;
            }
        }

        private static void Table(Pages pages, List<KeyValuePair<string, List<string>>> columns) {
            double lineHeight = Pages.LineHeight(FontSize);
            double width = pages.ContentWidth / columns.Count;
            pages.Y += lineHeight / 2;
            pages.Need(lineHeight * 2);
            Action header = () => {
                for (int c = 0; c < columns.Count; c++) {
                    pages.Text(Margin + c * width, pages.Fit(columns[c].Key, width - 5, FontSize, true), width - 5, FontSize, true);
                }
                pages.Y += lineHeight;
            };
            header();
            for (int line = 0; line < columns[0].Value.Count; line++) {
                if (pages.Need(lineHeight)) {
                    header();
                }
                for (int c = 0; c < columns.Count; c++) {
                    pages.Text(Margin + c * width, pages.Fit(columns[c].Value[line], width - 5, FontSize, false), width - 5, FontSize, false);
                }
                pages.Y += lineHeight;
            }
            pages.Y += lineHeight / 2;
        }

        private static void Picture(Pages pages, string name, byte[] bytes) {
            SizeF size;
            try {
                using (var stream = new MemoryStream(bytes))
                using (Image image = Image.FromStream(stream)) {
                    size = new SizeF(image.Width * 72f / Math.Max(1f, image.HorizontalResolution),
                                     image.Height * 72f / Math.Max(1f, image.VerticalResolution));
                }
            } catch (ArgumentException) {
                return; // no picture
            }
            if (size.Width <= 0 || size.Height <= 0) {
                return;
            }
            double scale = Math.Min(1.0, Math.Min(pages.ContentWidth / size.Width, MaxImageHeight / size.Height));
            double lineHeight = Pages.LineHeight(FontSize);
            pages.Need(lineHeight + size.Height * scale);
            pages.Text(Margin, name, pages.ContentWidth, FontSize, true);
            pages.Y += lineHeight;
            pages.List[pages.List.Count - 1].Add(new Item { X = Margin, Y = pages.Y, Width = size.Width * scale, Height = size.Height * scale, Image = bytes });
            pages.Y += size.Height * scale + lineHeight / 2;
        }

        private static string Text(object value) {
            switch (value) {
                case null:
                    return "";
                case string text:
                    return text;
                case IEnumerable items:
                    return string.Join(Environment.NewLine, items.Cast<object>().Select(v => Convert.ToString(v, CultureInfo.CurrentCulture)));
                default:
                    return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        private static List<string> SplitLines(string text) {
            var lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n').ToList();
            if (lines.Count > 1 && lines[lines.Count - 1].Length == 0) {
                lines.RemoveAt(lines.Count - 1); // text that ends with a line break
            }
            if (lines.Count == 1 && lines[0].Length == 0) {
                lines.Clear();
            }
            return lines;
        }

        #endregion

        #region output

        public static void WritePdf(List<List<Item>> pages, string title, string fileName) {
            using (var document = new PdfDocument()) {
                document.Info.Title = title;
                // Under Mono the Flate streams PDFsharp writes carry a wrong checksum: write them uncompressed.
                document.Options.NoCompression = true;
                document.Options.CompressContentStreams = false;
                foreach (List<Item> items in pages) {
                    PdfPage page = document.AddPage();
                    page.Width = XUnit.FromPoint(PageWidth);
                    page.Height = XUnit.FromPoint(PageHeight);
                    using (XGraphics gfx = XGraphics.FromPdfPage(page)) {
                        foreach (Item item in items) {
                            if (item.Image != null) {
                                try {
                                    using (XImage image = XImage.FromStream(new MemoryStream(item.Image))) {
                                        gfx.DrawImage(image, item.X, item.Y, item.Width, item.Height);
                                    }
                                } catch (Exception) {
                                    // a picture format PDFsharp can't read is left out
                                }
                            } else {
                                gfx.DrawString(item.Text, Font(item.Size, item.Bold), XBrushes.Black,
                                               new XRect(item.X, item.Y, item.Width, item.Height), XStringFormats.TopLeft);
                            }
                        }
                    }
                }
                document.Save(fileName);
            }
        }

        /// <summary>Draws one page of the layout, scaled from points to the device's pixels.</summary>
        public static void DrawPage(Graphics graphics, List<Item> items) {
            graphics.PageUnit = GraphicsUnit.Pixel;
            graphics.ScaleTransform(graphics.DpiX / 72f, graphics.DpiY / 72f);
            using (var format = new StringFormat(StringFormatFlags.NoWrap)) {
                foreach (Item item in items) {
                    var box = new RectangleF((float)item.X, (float)item.Y, (float)item.Width, (float)item.Height);
                    if (item.Image != null) {
                        using (var stream = new MemoryStream(item.Image))
                        using (Image image = Image.FromStream(stream)) {
                            graphics.DrawImage(image, box);
                        }
                    } else {
                        using (var font = new Font(FontFamily.GenericSansSerif, (float)item.Size, item.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel)) {
                            graphics.DrawString(item.Text, font, Brushes.Black, box, format);
                        }
                    }
                }
            }
        }

        #endregion

        #region fonts

        private static readonly object FontLocker = new object();

        private static XFont Font(double size, bool bold) {
            lock (FontLocker) {
                if (GlobalFontSettings.FontResolver == null) {
                    GlobalFontSettings.FontResolver = new FileFontResolver();
                }
            }
            return new XFont("Sans", size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
        }

        /// <summary>Gives PDFsharp a sans-serif TrueType font from the machine's font folders, for every family asked for.</summary>
        private sealed class FileFontResolver : IFontResolver {
            private static readonly string[] RegularFiles = { "DejaVuSans.ttf", "LiberationSans-Regular.ttf", "arial.ttf" };
            private static readonly string[] BoldFiles = { "DejaVuSans-Bold.ttf", "LiberationSans-Bold.ttf", "arialbd.ttf" };
            private readonly Dictionary<string, byte[]> _fonts = new Dictionary<string, byte[]>();

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) {
                return new FontResolverInfo(isBold ? "bold" : "regular");
            }

            public byte[] GetFont(string faceName) {
                lock (_fonts) {
                    if (!_fonts.TryGetValue(faceName, out byte[] data)) {
                        string file = FindFont(faceName == "bold" ? BoldFiles : RegularFiles) ?? FindFont(RegularFiles);
                        if (file == null) {
                            throw new FileNotFoundException("No TrueType font for the report (looked for " + string.Join(", ", RegularFiles) + ")");
                        }
                        data = File.ReadAllBytes(file);
                        _fonts[faceName] = data;
                    }
                    return data;
                }
            }

            private static string FindFont(string[] names) {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                var folders = new[] {
                    Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts",
                    Path.Combine(home, ".fonts"), Path.Combine(home, ".local/share/fonts")
                };
                foreach (string name in names) {
                    foreach (string folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f))) {
                        try {
                            string file = Directory.EnumerateFiles(folder, name, SearchOption.AllDirectories).FirstOrDefault();
                            if (file != null) {
                                return file;
                            }
                        } catch (UnauthorizedAccessException) {
                        } catch (IOException) {
                        }
                    }
                }
                return null;
            }
        }

        #endregion
    }
}
