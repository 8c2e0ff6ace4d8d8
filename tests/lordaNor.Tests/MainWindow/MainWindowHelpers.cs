using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using lordaNor.Controls;
using lordaNor.Forms;
using Xunit;

namespace lordaNor.Tests.MainWindow
{
    /// <summary>
    /// The tests of the main window run alone: they share the active project and the settings file.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class MainWindowCollection
    {
        public const string Name = "MainWindow";
    }

    /// <summary>
    /// A folder for the test's projects; on disposal the settings the test changed (recent projects,
    /// time zone, search range, temperature unit) are put back and saved again.
    /// </summary>
    internal sealed class TestSetup : IDisposable
    {
        private readonly List<string> _recent = new List<string>(WyDynamSettings.RecentProjects);
        private readonly WyTimeZone _timeZone = WyDynamSettings.TimeZone;
        private readonly byte _searchFrom = WyDynamSettings.SearchRangeFrom;
        private readonly byte _searchTo = WyDynamSettings.SearchRangeTo;
        private readonly Calsaria.Support.Units.TemperatureUnit _temperatureUnit = WyDynamSettings.DefaultTemperatureFormat.TemperatureUnit;
        private readonly System.Globalization.CultureInfo _culture = WyDynamSettings.PreferedCultureInfo;

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "lordaNorMainWindow", Guid.NewGuid().ToString("N"));

        public TestSetup()
        {
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// A project file with one empty program for each name.
        /// </summary>
        public string WriteProject(string fileName, params string[] programNames)
        {
            string path = Path.Combine(Folder, fileName);
            File.WriteAllText(path, "<dynamProject name=\"x\" description=\"by hand\" dypVersion=\"8\"><devices />" +
                string.Concat(programNames.Select((name, i) => $"<program id=\"{i}\" name=\"{name}\" description=\"d{i}\">" +
                    "<elements><inputElements /><samplerElements /><outputElements /></elements></program>")) + "</dynamProject>");
            return path;
        }

        /// <summary>
        /// Reads settings.xml again, the way the settings are read at the start.
        /// </summary>
        public static void ReloadSettings()
        {
            typeof(WyDynamSettings).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        public void Dispose()
        {
            ReloadSettings();
            for (int i = 0; i < _recent.Count; i++) WyDynamSettings.RecentProjects[i] = _recent[i];
            WyDynamSettings.TimeZone = _timeZone;
            WyDynamSettings.SearchRangeFrom = _searchFrom;
            WyDynamSettings.SearchRangeTo = _searchTo;
            WyDynamSettings.DefaultTemperatureFormat.TemperatureUnit = _temperatureUnit;
            WyDynamSettings.PreferedCultureInfo = _culture;
            WyDynamSettings.Save();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// The main window on a project file, shown on the test's thread.
    /// </summary>
    internal sealed class MainWindowRun : IDisposable
    {
        public WyMainForm Form { get; }

        public MainWindowRun(string projectPath)
        {
            Form = new WyMainForm(projectPath, null) { ShowInTaskbar = false };
            Form.Show();
            Application.DoEvents();
        }

        public static bool Pump(Func<bool> until, int timeoutMs)
        {
            var watch = Stopwatch.StartNew();
            while (!until())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public List<IWyDynamButton> Panes =>
            Form.Controls.Find("tableLayoutPanel1", true).Single().Controls["panel1"].Controls.OfType<IWyDynamButton>().Reverse().ToList();

        public List<string> PaneNames => Panes.OfType<WyDynamButton>().Select(p => p.Program.ProgramName).ToList();

        public string StatusText => ((StatusStrip)Form.Controls.Find("statusStrip", true).Single()).Items["statusLabel"].Text;

        /// <summary>
        /// Clicks a menu item, found by its name anywhere in the menu.
        /// </summary>
        public void Click(string itemName)
        {
            var menu = (MenuStrip)Form.Controls.Find("menuStrip", true).Single();
            Find(menu.Items, itemName).PerformClick();
            Application.DoEvents();
        }

        private static ToolStripMenuItem Find(ToolStripItemCollection items, string name)
        {
            foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
            {
                if (item.Name == name) return item;
                var found = Find(item.DropDownItems, name);
                if (found != null) return found;
            }
            return null;
        }

        public void Dispose()
        {
            if (!Form.IsDisposed)
            {
                Dialogs.Answer(() => Form.Close(), box => Dialogs.Press(box, "No"));
                Form.Dispose();
            }
        }
    }

    internal static class Dialogs
    {
        /// <summary>
        /// Runs act; each modal window it opens is handed to answer and closed if it is still open
        /// then. Returns the titles of those windows.
        /// </summary>
        public static List<string> Answer(Action act, Action<Form> answer)
        {
            var titles = new List<string>();
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !known.Contains(f) && f.Modal && f.Visible).ToList())
                    {
                        known.Add(box);
                        titles.Add(box.Text);
                        answer(box);
                        if (box.Visible) box.Close();
                    }
                };
                timer.Start();
                act();
            }
            return titles;
        }

        /// <summary>
        /// Presses the button of a message box or dialog with this text.
        /// </summary>
        public static void Press(Form box, string text)
        {
            Control(box, c => c is Button && c.Text.Replace("&", "") == text, out Button button);
            button.PerformClick();
        }

        public static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void Control<T>(Control parent, Func<Control, bool> match, out T found) where T : Control
        {
            found = parent.Controls.Cast<Control>().Where(match).OfType<T>().FirstOrDefault();
            foreach (Control child in parent.Controls)
            {
                if (found != null) return;
                Control(child, match, out found);
            }
            if (found == null && parent is Form) throw new InvalidOperationException("no such control in " + parent.Text);
        }
    }
}
