/*
 * Exercises report printing end to end. Each run test builds a dummy project program in which a
 * constant feeds a start/stop sampler, starts it through a minimal main form, lets it sample,
 * stops it, and checks the output while the program is stopped and not yet terminated. A WinForms
 * timer watches for windows opened during the run and passes them to a per-test callback, which
 * answers save or preview dialogs. The custom report is printed through a controller that draws
 * each page onto a bitmap, so its pixels can be counted. The bar graph test prints straight onto a
 * bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.OutputElements.Printing;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms;
using Xunit;

namespace lordaNor.Tests.Printing
{
    public class ReportTests
    {
        /// <summary>
        /// Concrete main form whose two search callbacks are overridden to do nothing; the tests
        /// use only its Start, Stop and Terminate.
        /// </summary>
        private sealed class MainForm : WyMainFormBase
        {
            protected override void SearchStarted() { }
            protected override void searchDone() { }
        }

        /// <summary>
        /// Returns the first program of a dummy project, holding a constant with angle value 0.0123
        /// and a sampler that reads it every 100 ms. The constant is wired into the sampler before
        /// both are added, and callers add their own output elements afterwards.
        /// </summary>
        private static WyProgram MakeProgram(out WyConstant constant, out WyStartStopSampler sampler)
        {
            WyProgram program = new WyProject(WyProject.CreationParameter.DummyProject).Programs[0];
            constant = new WyConstant(program) { AngleValue = 0.0123 };
            sampler = new WyStartStopSampler(program) { SamplingInterval = TimeSpan.FromMilliseconds(100) };
            sampler.AddInputElement(constant);
            program.AddElement(constant);
            program.AddElement(sampler);
            return program;
        }

        /// <summary>
        /// Runs the message loop in 20 ms steps until done returns true or the time runs out. It
        /// does not report which of the two happened, so callers assert the state themselves, and
        /// () =&gt; false simply waits the full time.
        /// </summary>
        private static void Pump(Func<bool> done, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Depth-first walk that yields every descendant control, each parent before its children,
        /// so controls can be found inside dialogs without knowing their layout.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in AllControls(control)) yield return child;
            }
        }

        /// <summary>
        /// Starts the program as WyMainForm.Start does once the licence is checked, lets it sample, and
        /// stops it; each window opened meanwhile is handed to answer, and after 30 s all are closed.
        /// stopped sees the stopped program before it is terminated.
        /// </summary>
        private static void RunAndStop(WyProgram program, Action<Form> answer, Action stopped)
        {
            using (var form = new MainForm())
            using (var timer = new Timer { Interval = 200 })
            {
                form.Show();
                // Forms already open before the run, the main form among them, are never passed to
                // answer.
                var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
                DateTime deadline = DateTime.Now.AddSeconds(30);
                timer.Tick += (s, e) =>
                {
                    // The list is copied first because answer or Close can change
                    // Application.OpenForms while it is being walked. Only visible new forms
                    // count, and they are offered again on every tick until they close.
                    foreach (Form opened in Application.OpenForms.Cast<Form>().Where(f => !known.Contains(f) && f.Visible).ToList())
                    {
                        if (DateTime.Now > deadline) opened.Close();
                        else answer(opened);
                    }
                };
                timer.Start();

                Assert.True(form.Start(program, false));
                // Start can return before the program runs, so this waits up to 10 s, and the next
                // assertion fails if the Running state never comes.
                Pump(() => program.ProgramState == WyProgramState.Running, 10000);
                Assert.Equal(WyProgramState.Running, program.ProgramState);
                // About 1.5 s at the 100 ms interval gives roughly 15 samples, which is enough for
                // the list test's check of more than two matching values.
                Pump(() => false, 1500);
                form.Stop();
                // The finally block terminates the program even when an assertion in stopped
                // fails, so the form is never disposed with a live program.
                try { stopped(); }
                finally { form.Terminate(); }
            }
        }

        [Fact]
        public void ListReportPdfHoldsEveryValueOfTheRun()
        {
            WyProgram program = MakeProgram(out WyConstant constant, out WyStartStopSampler sampler);
            var listReport = new WyListReport(program) { SamplerElement = sampler };
            listReport.AddInputElement(constant);
            program.AddElement(listReport);
            // A fresh GUID in the name keeps repeated runs from reading each other's PDF.
            string pdf = Path.Combine(Path.GetTempPath(), "ListReport-" + Guid.NewGuid().ToString("N") + ".pdf");

            RunAndStop(program, dialog =>
            {
                // the save dialog proposes "List Report <time>.pdf": answer it with the test's file
                ComboBox fileName = AllControls(dialog).OfType<ComboBox>().FirstOrDefault(c => c.Text.StartsWith("List Report "));
                // Any window without the proposed name is not the save dialog and is ignored; the
                // timer offers it again on the next tick.
                if (fileName == null) return;
                fileName.Text = pdf;
                // The accelerator ampersand is removed, so a button captioned "&Save" matches.
                AllControls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            }, () =>
            {
                Assert.True(File.Exists(pdf));
                string text = PdfText(File.ReadAllBytes(pdf));
                File.Delete(pdf);
                // Read after the stop, so the count covers the whole run.
                int samples = sampler[constant].Count;
                Assert.Contains(constant.ElementName, text);
                Assert.Contains("/Subtype/Image", text); // the header logo
                // every sample of the run is listed, not only the tail the program keeps in memory
                string value = listReport.AngleFormatPreset.ToString(constant.AngleValue, false);
                // Counts only the samples whose formatted value equals the constant's formatted
                // value, because only that string can be searched for in the text.
                int expected = Enumerable.Range(0, samples).Count(i => listReport.AngleFormatPreset.ToString(sampler[constant][i].Value, false) == value);
                Assert.True(expected > 2, "values " + expected);
                // CountOf skips overlapping matches, so with, say, 15 matching samples the text
                // must hold the value exactly 15 times.
                Assert.Equal(expected, CountOf(text, value));
                // The start time of the last sample must appear, which shows the listing reaches
                // the end of the run.
                Assert.Contains(sampler[constant][samples - 1].Validity.StartTime.ToString(), text);
            });
        }

        [Fact]
        public void CustomReportPreviewsAndRendersItsPages()
        {
            WyProgram program = MakeProgram(out WyConstant constant, out WyStartStopSampler sampler);
            // The same Font instance is checked after printing to confirm the report still holds
            // that exact reference.
            var titleFont = new Font("Arial", 20);
            var report = new WyCustomReport(program) { ShowPreview = true, TitleFont = titleFont };
            for (int i = 0; i < 3; i++)
            {
                // the last page is not to be printed: its frame comes out without its items
                var page = new WyCustomPage(program) { Title = "Page " + i, PrintEnabled = i < 2 };
                new WyNumericDisplay(page) { SamplerElement = sampler, InputElement = constant };
                report.CustomPages.AddLast(page);
            }
            program.AddElement(report);

            object previewed = null;
            var controller = new BitmapPrintController();
            RunAndStop(program, dialog =>
            {
                // Records which document the preview showed; the later assertion expects it to be
                // the report itself.
                if (dialog is PrintPreviewDialog preview) previewed = preview.Document;
                if (dialog.Modal) dialog.Close(); // the preview, then the print dialog: cancelled
            }, () =>
            {
                Assert.Same(report, previewed);
                // Mono lays out no page (PageSettings throw InvalidPrinterException) without an installed printer
                if (PrinterSettings.InstalledPrinters.Count == 0) return;
                report.PrintController = controller;
                // &= can clear HasMorePages but never set it, so once ten pages exist the page
                // request is turned off, bounding a report that keeps asking for more pages.
                report.PrintPage += (s, e) => e.HasMorePages &= controller.Pages.Count < 10;
                report.Print();
                Assert.Equal(4, controller.Pages.Count); // the front page and three custom pages
                Assert.Same(titleFont, report.TitleFont);

                // Indexed by page number. Index 0, the front page, is never counted.
                int[] dark = new int[4];
                // Every second pixel in each direction is tested, a quarter of the page, and a
                // pixel counts as dark below brightness 0.5.
                for (int page = 1; page < 4; page++)
                    for (int x = 0; x < controller.Pages[page].Width; x += 2)
                        for (int y = 0; y < controller.Pages[page].Height; y += 2)
                            if (controller.Pages[page].GetPixel(x, y).GetBrightness() < 0.5f) dark[page]++;
                Assert.True(dark[1] > 100, "dark pixels " + dark[1]);
                // The disabled third page (index 3) must have at least 50 fewer sampled dark
                // pixels than page 1, while still being allowed some dark pixels for its frame.
                Assert.True(dark[3] < dark[1] - 50, "dark pixels " + dark[3] + " of " + dark[1]);
            });
        }

        [Fact]
        public void ABarGraphShowsTheColourOfTheLimitItsValueBreachesInBothOrientations()
        {
            // The bar has a range of 10, an upper limit of 2 and a lower limit of -1. Each case
            // sets a value and checks the colour printed near the centre of a 100×100 bitmap.
            var bar = new WyBarGraphDisplay(new WyCustomPage(MakeProgram(out _, out _))) { Range = 10, DisplayElementSize = new Size(200, 200) };
            bar.Limit.Enabled = true;
            bar.Limit.UpperLimit = 2;
            bar.Limit.LowerLimit = -1;
            bar.Limit.UpperLimitBreachedColour = Color.Red;
            bar.Limit.LowerLimitBreachedColour = Color.Blue;
            // Cases: 3 breaches the upper limit of 2 and expects red; 1.5 lies between the limits
            // and expects the normal bar colour; -2 breaches the lower limit of -1 and expects
            // blue.
            foreach (Orientation orientation in new[] { Orientation.Horizontal, Orientation.Vertical })
                foreach (var (value, colour) in new[] { (3.0, Color.Red), (1.5, bar.BarColor), (-2.0, Color.Blue) })
                {
                    bar.Orientation = orientation;
                    bar.SetValue(value);
                    using (var image = new Bitmap(100, 100))
                    using (Graphics graphics = Graphics.FromImage(image))
                    {
                        bar.Print(graphics, RectangleF.Empty);
                        // a point of the bar just off the centre line, on the value's side (up is positive)
                        int offset = Math.Sign(value) * 3;
                        // For example, value -2 gives an offset of -3, so the horizontal case
                        // reads pixel (47,50) and the vertical case reads (50,53), below the
                        // centre.
                        Color printed = orientation == Orientation.Horizontal ? image.GetPixel(50 + offset, 50) : image.GetPixel(50, 50 - offset);
                        // Colours are compared as ARGB because Color equality also compares names,
                        // so Color.Red never equals a pixel read back from a bitmap.
                        Assert.Equal(colour.ToArgb(), printed.ToArgb());
                    }
                }
        }

        /// <summary>Draws each printed page on a white bitmap, one pixel per 1/100 inch, instead of on the printer.</summary>
        private sealed class BitmapPrintController : PrintController
        {
            public readonly List<Bitmap> Pages = new List<Bitmap>();

            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                // PageBounds is given in hundredths of an inch, so a Letter page becomes an
                // 850×1100 bitmap.
                var page = new Bitmap(e.PageBounds.Width, e.PageBounds.Height);
                // At 100 dpi one page unit is one pixel, so drawing in page units lands on the
                // matching pixels.
                page.SetResolution(100, 100);
                Pages.Add(page);
                Graphics graphics = Graphics.FromImage(page);
                // A new bitmap is transparent black, which would count as dark; clearing it to
                // white leaves only what the report drew.
                graphics.Clear(Color.White);
                return graphics;
            }

            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                // Disposes the Graphics handed out by OnStartPage; its bitmap stays in Pages.
                e.Graphics.Dispose();
            }
        }

        private static int CountOf(string text, string value)
        {
            int count = 0;
            // After each match the search resumes past the match's end, so overlapping matches are
            // not counted: "aaa" contains "aa" once.
            for (int i = text.IndexOf(value, StringComparison.Ordinal); i >= 0; i = text.IndexOf(value, i + value.Length, StringComparison.Ordinal)) count++;
            return count;
        }

        /// <summary>The PDF as text: the stand-in writes it uncompressed, with its strings in plain (WinAnsi) text.</summary>
        private static string PdfText(byte[] pdf)
        {
            // Code page 1252 maps every byte to one character, so the whole file, binary streams
            // included, decodes without error and its plain strings can be searched.
            return Encoding.GetEncoding(1252).GetString(pdf);
        }
    }
}
