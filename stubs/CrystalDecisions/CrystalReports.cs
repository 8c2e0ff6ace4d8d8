/*
 * STAND-IN for the Crystal Reports runtime (CrystalDecisions.CrystalReports.Engine), a report
 * renderer that can't be had. Only the members lordaNor calls, written from those callers.
 *
 * The real runtime lays out a report from the designed .rpt file embedded under FullResourceName.
 * That file is the renderer's own format and is not written here, so the report definition holds no
 * sections and no objects: ReportObjects[name] gives a free object of a plain size. What the stand-in renders is the
 * data it was given: ExportToDisk writes a PDF (drawn with PDFsharp) and PrintToPrinter prints the
 * same pages through System.Drawing.Printing. The pages list the text objects of the definition and
 * every public property of every row of the data source (ReportRenderer.cs).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine {
    public class ReportObject {
        public ReportObject(string name) {
            Name = name;
        }

        public string Name { get; }

        /// <summary>Width in twips.</summary>
        public int Width { get; set; }

        /// <summary>Height in twips.</summary>
        public int Height { get; set; }
    }

    public class TextObject : ReportObject {
        public TextObject(string name) : base(name) {
        }

        public string Text { get; set; }
    }

    public class ReportObjects : IEnumerable<ReportObject> {
        private readonly List<ReportObject> _objects = new List<ReportObject>();

        /// <summary>
        /// The object of that name. A name the definition lacks (it has no .rpt) gives a free object, not part of
        /// the report, in a box of 1 x 1/2 inch, so that a picture the caller sizes to it has a size.
        /// </summary>
        public ReportObject this[string name] => _objects.FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase))
                                                 ?? new ReportObject(name) { Width = 1440, Height = 720 };

        internal void Add(ReportObject reportObject) {
            _objects.Add(reportObject);
        }

        public IEnumerator<ReportObject> GetEnumerator() => _objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Section {
        public Section(string name) {
            Name = name;
        }

        public string Name { get; }
        public ReportObjects ReportObjects { get; } = new ReportObjects();
    }

    public class Sections : IEnumerable<Section> {
        private readonly List<Section> _sections = new List<Section>();

        public Section this[int index] => _sections[index];
        public int Count => _sections.Count;

        public IEnumerator<Section> GetEnumerator() => _sections.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ReportDefinition {
        public Sections Sections { get; } = new Sections();

        /// <summary>The objects of all sections.</summary>
        public ReportObjects ReportObjects {
            get {
                var all = new ReportObjects();
                foreach (Section section in Sections) {
                    foreach (ReportObject reportObject in section.ReportObjects) {
                        all.Add(reportObject);
                    }
                }
                return all;
            }
        }
    }

    public class PrintOptions {
        /// <summary>The printer PrintToPrinter prints on; empty: the default printer.</summary>
        public string PrinterName { get; set; } = "";
    }

    public class ReportDocument : Component {
        private readonly List<object> _rows = new List<object>();

        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();
        public PrintOptions PrintOptions { get; } = new PrintOptions();

        /// <summary>The rows the report shows, each object one row; read when the report is rendered.</summary>
        public void SetDataSource(IEnumerable dataSource) {
            _rows.Clear();
            if (dataSource != null) {
                _rows.AddRange(dataSource.Cast<object>());
            }
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName) {
            if (formatType != ExportFormatType.PortableDocFormat) {
                throw new NotSupportedException("Export format " + formatType);
            }
            ReportRenderer.WritePdf(ReportRenderer.Layout(Title, TextObjects(), _rows), Title, fileName);
        }

        /// <param name="nCopies">number of copies</param>
        /// <param name="collated">whether copies are collated</param>
        /// <param name="startPageN">first page to print (1 based); 0 with endPageN 0: all pages</param>
        /// <param name="endPageN">last page to print</param>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN) {
            var pages = ReportRenderer.Layout(Title, TextObjects(), _rows);
            int first = startPageN > 0 ? startPageN - 1 : 0;
            int last = endPageN > 0 ? Math.Min(endPageN, pages.Count) - 1 : pages.Count - 1;
            using (var printDocument = new PrintDocument()) {
                printDocument.DocumentName = Title;
                if (!string.IsNullOrEmpty(PrintOptions.PrinterName)) {
                    printDocument.PrinterSettings.PrinterName = PrintOptions.PrinterName;
                }
                printDocument.PrinterSettings.Copies = (short)Math.Max(1, nCopies);
                printDocument.PrinterSettings.Collate = collated;
                int next = first;
                printDocument.PrintPage += (sender, e) => {
                    ReportRenderer.DrawPage(e.Graphics, pages[next]);
                    next++;
                    e.HasMorePages = next <= last;
                };
                if (first <= last) {
                    printDocument.Print();
                }
            }
        }

        private string Title => GetType().Name;

        private IEnumerable<TextObject> TextObjects() {
            return ReportDefinition.ReportObjects.OfType<TextObject>();
        }
    }

    /// <summary>A report class generated from a designed .rpt file (see the note at the top).</summary>
    public class ReportClass : ReportDocument {
        /// <summary>File name of the designed report.</summary>
        public virtual string ResourceName { get; set; }

        public virtual bool NewGenerator { get; set; }

        /// <summary>Manifest resource name of the designed report.</summary>
        public virtual string FullResourceName { get; set; }
    }
}
