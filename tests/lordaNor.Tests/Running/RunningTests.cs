/*
 * Drives whole programs through the real main window. Each test writes a project from XML
 * fragments with RunningWindow, starts its first program, and pumps the message loop until values
 * arrive or the state changes. The tests run one at a time in the Running collection, sharing a
 * bus whose test sensor reports 0.0025. They cover values reaching a chart and a custom window,
 * computed inputs, a sampler's stop time, split and scrolling charts, the pane's state through
 * stop and terminate, and a start refused because an input is missing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Resources;
using Xunit;

namespace lordaNor.Tests.Running
{
    [Collection(RunningCollection.Name)]
    public class RunningTests
    {
        /// <summary>
        /// Constant with id 2 and value 0.001, used as a second operand and as an input that needs
        /// no sensor.
        /// </summary>
        private const string Constant = "<constant id=\"2\" name=\"Const\" value=\"0.001\" valueType=\"Angle\" />";
        /// <summary>
        /// {0} is the id of the input the chart line plots; samplerId 10 matches the id that
        /// Sampler writes.
        /// </summary>
        private const string Chart = "<chart id=\"20\" name=\"Chart\" isEnabled=\"true\" samplerId=\"10\" xAxisFormat=\"DateTimeAbsolute\"><lineItem inputElementId=\"{0}\" /></chart>";
        /// <summary>
        /// The window names no sampler, while its label reads sampler 10 and input {0}. The test
        /// expects the label's text to show the sensor value 0.0025.
        /// </summary>
        private const string Window = "<customWindow id=\"30\" name=\"Window\" isEnabled=\"true\" samplerId=\"-1\" width=\"300\" height=\"100\">" +
            "<label id=\"31\" name=\"Label\" enabled=\"true\" zIndex=\"0\" sampler=\"10\" inputElement=\"{0}\" x=\"5\" y=\"5\" string=\"[value]\" /></customWindow>";

        [Fact]
        public void SensorValuesReachTheChartAndTheCustomWindow()
        {
            // The sampler takes only input 1, the sensor, which both the chart and the window
            // read.
            using (var run = new RunningWindow(RunningWindow.Device, RunningWindow.Sensor, RunningWindow.Sampler("1"),
                       string.Format(Chart, 1) + string.Format(Window, 1)))
            {
                var chart = run.Program.OutputElements.OfType<WyChart>().Single();
                Assert.Equal(Forms.Chart.WyXAxisFormatType.DateTimeAbsolute, chart.XAxisFormat);
                Assert.True(run.Start(), string.Join("|", run.Messages));
                var line = chart.LineItems.Single();
                Assert.True(RunningWindow.Pump(() => line.Points.Count > 4, 10000), "no points in the chart");

                // NaN points are dropped so that gaps in the line do not fail the test. Every
                // remaining point must equal 0.0025 to 9 decimal places.
                var values = Enumerable.Range(0, line.Points.Count).Select(i => line.Points[i].Y).Where(y => !double.IsNaN(y)).ToList();
                Assert.NotEmpty(values);
                Assert.All(values, y => Assert.Equal(RunningBus.SensorValue, y, 9));

                var display = (Control)run.Program.OutputElements.OfType<WyCustomWindow>().Single().DisplayElements.Single();
                // The label's first child control holds its text; if the check fails, the message
                // shows that text.
                Assert.True(RunningWindow.Pump(() => display.Controls[0].Text.Contains("0.0025"), 5000), display.Controls[0].Text);
            }
        }

        [Fact]
        public void AdditionSubtractionAndAverageGiveTheComputedValues()
        {
            string inputs = RunningWindow.Sensor + Constant +
                "<addition id=\"3\" name=\"Sum\" plusA=\"1\" plusB=\"2\" multiply=\"2\" />" +
                "<subtraction id=\"4\" name=\"Difference\" plus=\"1\" minus=\"2\" multiply=\"10\" />" +
                "<movingAverage id=\"5\" name=\"Average\" inputElement=\"1\" averagingTime=\"5000000\" />";
            using (var run = new RunningWindow(RunningWindow.Device, inputs, RunningWindow.Sampler("3,4,5"), ""))
            {
                Assert.True(run.Start(), string.Join("|", run.Messages));
                var sampler = run.Program.SamplerElements.Single();
                // With the sensor at 0.0025 and the constant at 0.001: (0.0035)×2 = 0.007,
                // (0.0015)×10 = 0.015, and the average of a constant 0.0025 stays 0.0025.
                double[] expected = { (0.0025 + 0.001) * 2, (0.0025 - 0.001) * 10, 0.0025 };
                Func<int, double[]> values = i =>
                {
                    // Indexes 0, 1 and 2 map to elements 3, 4 and 5, matching the order of
                    // expected.
                    WyTemporaryFile file = sampler[run.Program.GetInputElementById(3 + i)];
                    return Enumerable.Range(0, file.Count).Select(n => file[n].Value).Where(v => !double.IsNaN(v)).ToArray();
                };
                // Waits until each computed input has more than two non-NaN samples, then checks
                // every one of them.
                Assert.True(RunningWindow.Pump(() => Enumerable.Range(0, 3).All(i => values(i).Length > 2), 10000), "too few values");
                for (int i = 0; i < 3; i++)
                {
                    Assert.All(values(i), v => Assert.Equal(expected[i], v, 9));
                }
            }
        }

        [Fact]
        public void AnAdditionAndASubtractionKeepTheSpanOfAFirstValueThatOutlastsTheFirstCycle()
        {
            // The second sensor differs only by id. With no devices given, its values are fed by
            // hand rather than from the bus.
            string inputs = RunningWindow.Sensor + RunningWindow.Sensor.Replace("id=\"1\"", "id=\"2\"") +
                "<addition id=\"3\" name=\"Sum\" plusA=\"1\" plusB=\"2\" multiply=\"1\" />" +
                "<subtraction id=\"4\" name=\"Difference\" plus=\"1\" minus=\"2\" multiply=\"1\" />";
            using (var run = new RunningWindow("", inputs, RunningWindow.Sampler("3,4"), ""))
            {
                var elements = Enumerable.Range(1, 4).Select(id => run.Program.GetInputElementById(id)).ToArray();
                DateTime start = DateTime.UtcNow;
                // All four elements are started at the same instant before any data is added, and
                // the program itself is never started.
                foreach (var element in elements) element.Start(start);
                // the second input's first value lasts three seconds, the first input's one second each
                elements[1].OutputAngleData.Add(new WyAngleData(0.5, new WyTimeRange(start, start.AddSeconds(3))));
                // Second 1 gives input 1 the value 1 over [0 s, 1 s], and second 2 gives it the
                // value 2 over [1 s, 2 s]. After each step, both combining elements run a cycle at
                // the end of that second.
                for (int second = 1; second <= 2; second++)
                {
                    elements[0].OutputAngleData.Add(new WyAngleData(second, new WyTimeRange(start.AddSeconds(second - 1), start.AddSeconds(second))));
                    elements[2].ExecuteCycle(start.AddSeconds(second));
                    elements[3].ExecuteCycle(start.AddSeconds(second));
                }
                // Collects an element's output values from the first node to the last.
                double[] Values(int index)
                {
                    var values = new System.Collections.Generic.List<double>();
                    for (var node = elements[index].OutputAngleData.First; node != null; node = node.Next) values.Add(node.AngleData.Value);
                    return values.ToArray();
                }
                // Sum gives 1+0.5 = 1.5, then 2+0.5 = 2.5, so input 2's three-second value is
                // still used in the second cycle. Difference gives 1−0.5 = 0.5, then 2−0.5 = 1.5.
                Assert.Equal(new[] { 1.5, 2.5 }, Values(2));
                Assert.Equal(new[] { 0.5, 1.5 }, Values(3));
            }
        }

        [Fact]
        public void SamplerStopsTheProgramAtItsStopTime_PastAFlushWithADisabledSampler()
        {
            // The stop time lies 6 s ahead and is written as round-trip ("o") text.
            DateTime stopTime = DateTime.UtcNow.AddSeconds(6);
            // A disabled second sampler reads the same input, yet the program must still stop at
            // sampler 10's stop time.
            string samplers = RunningWindow.Sampler("2", "stopTime=\"" + stopTime.ToString("o") + "\"") +
                "<sampler id=\"11\" name=\"Off\" isEnabled=\"false\" samplingIntervall=\"2000000\"><inputElement id=\"2\" /></sampler>";
            using (var run = new RunningWindow("", Constant, samplers, ""))
            {
                Assert.True(run.Start(), string.Join("|", run.Messages));
                Assert.True(RunningWindow.Pump(() => run.Program.ProgramState == WyProgramState.Stopped, 15000), "the program did not stop");
                // Checked after the pump, so the program did not stop before the stop time.
                Assert.True(DateTime.UtcNow >= stopTime);
                WyTemporaryFile file = run.Program.SamplerElements[0][run.Program.InputElements[0]];
                // The run must hold more than 20 samples, and the last one must start before the
                // stop time.
                Assert.True(file.Count > 20, "samples " + file.Count);
                Assert.True(file.Last.Validity.StartTime < stopTime);
                Assert.True(run.ButtonVisible("closeButton"));
                Assert.False(run.ButtonVisible("startButton"));
            }
        }

        [Fact]
        public void ASplitChartKeepsItsColumnsAndGivesEachLineAPaneOfItsOwn()
        {
            // Replacing "\"2\"" changes only the id, giving constants 3 and 4 with the same value.
            string inputs = Constant + Constant.Replace("\"2\"", "\"3\"") + Constant.Replace("\"2\"", "\"4\"");
            string chart = "<chart id=\"20\" name=\"Chart\" isEnabled=\"true\" samplerId=\"10\" splitMode=\"Split\" splitColumns=\"2\">" +
                "<lineItem inputElementId=\"2\" /><lineItem inputElementId=\"3\" /><lineItem inputElementId=\"4\" /></chart>";
            using (var run = new RunningWindow("", inputs, RunningWindow.Sampler("2,3,4"), chart))
            {
                Assert.True(run.Start(), string.Join("|", run.Messages));
                Assert.Equal(2, run.Program.OutputElements.OfType<WyChart>().Single().SplitColumnCount);
                // The chart's dock window is the only visible form of its type.
                var panes = Application.OpenForms.OfType<Forms.Chart.WyChartDockContent>().Single(f => f.Visible).ZedGraph.MasterPane.PaneList;
                Assert.Equal(3, panes.Count);
                // Every pane's rectangle is checked against every other pane's, so no two panes
                // overlap.
                Assert.All(panes, a => Assert.DoesNotContain(panes, b => a != b && a.Rect.IntersectsWith(b.Rect)));
            }
            // with every line hidden there is no pane
            using (var run = new RunningWindow("", Constant, RunningWindow.Sampler("2"), chart.Replace("<lineItem inputElementId=\"2\" /><lineItem inputElementId=\"3\" /><lineItem inputElementId=\"4\" />", "<lineItem inputElementId=\"2\" visible=\"false\" />")))
            {
                Assert.True(run.Start(), string.Join("|", run.Messages));
                Assert.Empty(Application.OpenForms.OfType<Forms.Chart.WyChartDockContent>().Single(f => f.Visible).ZedGraph.MasterPane.PaneList);
            }
        }

        [Fact]
        public void TheChartsScrollButtonShowsAScrollWindowAndZoomOutEndsIt()
        {
            using (var run = new RunningWindow("", Constant, RunningWindow.Sampler("2"), string.Format(Chart, 2)))
            {
                Assert.True(run.Start(), string.Join("|", run.Messages));
                var dock = Application.OpenForms.OfType<Forms.Chart.WyChartDockContent>().Single(f => f.Visible);
                // The toolbar is found by a recursive search of the dock's controls, and its items
                // are then looked up by name.
                var items = ((ToolStrip)dock.Controls.Find("toolStrip1", true).Single()).Items;
                items["btnScrollWindow"].PerformClick();
                RunningWindow.Pump(() => false, 500);
                Assert.Equal(Forms.Chart.WyZedGraphControl.ScaleModeType.ScrollWindow, dock.ZedGraph.ScaleMode);
                Assert.True(items["ttbWindowTime"].Visible);
                // The window-time box shows the same span the graph scrolls by, and that span is
                // not zero.
                Assert.Equal(dock.ZedGraph.ScrollWindowLength, ((Calsaria.Support.Controls.TimeUnitTextBox_ToolStripItem)items["ttbWindowTime"]).TimeSpan);
                Assert.NotEqual(TimeSpan.Zero, dock.ZedGraph.ScrollWindowLength);

                items["btnZoomOut"].PerformClick();
                RunningWindow.Pump(() => false, 200);
                // Zooming out returns the graph to auto scale and hides the box, and the program
                // keeps running.
                Assert.Equal(Forms.Chart.WyZedGraphControl.ScaleModeType.AutoScale, dock.ZedGraph.ScaleMode);
                Assert.False(items["ttbWindowTime"].Visible);
                Assert.Equal(WyProgramState.Running, run.Program.ProgramState);
            }
        }

        [Fact]
        public void StopAndTerminateLeaveThePaneClosed()
        {
            using (var run = new RunningWindow("", Constant, RunningWindow.Sampler("2"), string.Format(Chart, 2) + string.Format(Window, 2)))
            {
                Assert.True(run.Start(), string.Join("|", run.Messages));
                var window = run.Program.OutputElements.OfType<WyCustomWindow>().Single();
                Assert.True(window.Visible);
                Assert.True(run.ButtonVisible("stopButton"));
                // While the program runs, its pane is shown in the highlight colour.
                Assert.Equal(SystemColors.Highlight, run.Pane.BackColor);

                run.Form.Stop();
                Assert.Equal(WyProgramState.Stopped, run.Program.ProgramState);
                Assert.True(run.ButtonVisible("closeButton"));
                Assert.False(run.ButtonVisible("stopButton"));

                run.Form.Terminate();
                Assert.Equal(WyProgramState.Terminated, run.Program.ProgramState);
                // After terminate no pane is current, start shows again, the pane's colour
                // reverts, and the custom window is hidden.
                Assert.Null(run.Form.CurrentDynamButton);
                Assert.True(run.ButtonVisible("startButton"));
                Assert.False(run.ButtonVisible("closeButton"));
                Assert.Equal(SystemColors.Control, run.Pane.BackColor);
                Assert.False(window.Visible);

                Assert.True(run.Start(), "a closed program starts again");
            }
        }

        [Fact]
        public void AnAdditionWithoutItsSecondInputIsReportedAndTheStartCancelled()
        {
            // plusB -1 refers to no input element. The start must show one message box with the
            // missing-input title, cancel, and leave the program terminated.
            string inputs = Constant + "<addition id=\"3\" name=\"Sum\" plusA=\"2\" plusB=\"-1\" multiply=\"1\" />";
            using (var run = new RunningWindow("", inputs, RunningWindow.Sampler("3"), ""))
            {
                Assert.False(run.Start());
                Assert.Equal(new[] { Strings.MsgBox_InputElementMissing_Title }, run.Messages);
                Assert.Equal(WyProgramState.Terminated, run.Program.ProgramState);
                Assert.True(run.ButtonVisible("startButton"));
            }
        }
    }
}
