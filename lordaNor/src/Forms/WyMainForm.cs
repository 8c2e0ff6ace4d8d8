/*
 * Hosts the main window for the active project. At startup it loads a project: the given path,
 * else the last project from settings, else a blank one. It puts one button per program, plus an
 * optional analysis button, into panel1. Menu actions that change the project end in ReloadForm
 * when the program list changes, or RefreshForm otherwise, so buttons, title and recent list
 * follow the project. Start disables the other buttons and the menu until Terminate re-enables
 * them. The status setters can be called from any thread and marshal to the UI thread with
 * BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using lordaNor.Controls;
using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.SamplerElements;
using lordaNor.Forms;
using lordaNor.Forms.Chart;
using lordaNor.Forms.Editor;
using lordaNor.Forms.Torleren;
using lordaNor.Forms.CalsariaChart;
using lordaNor.Resources;
using lordaNor.Security;
using lordaNor.WyBus;
using Calsaria.Support.Maths;

namespace lordaNor.Forms {
    /// <summary>
    /// Extends WyMainFormBase, whose Start, Terminate and CurrentDynamButton hold the run state
    /// that this form mirrors in its buttons and menu.
    /// </summary>
    public class WyMainForm : WyMainFormBase {
        /// <summary>
        /// Set only by Restart, just before Close, so it can be read after the form has closed to
        /// tell a restart from a plain exit.
        /// </summary>
        public bool RestartAfterClose { get; private set; }

        /// <summary>
        /// One-based index of a program to start once the form has loaded; the constructor sets -1,
        /// and any value outside 1..Programs.Count leaves autostart off. With three programs,
        /// Autostart = 2 starts Programs[1].
        /// </summary>
        public int Autostart { get; set; }

        /// <summary>
        /// Database files to show in the stored-values view on load; null or an empty list shows
        /// nothing.
        /// </summary>
        private readonly List<string> _startupDatabaseFiles;
        /// <summary>
        /// The ten recent-project menu items, rebuilt by UpdateRecentHistory so that slot i
        /// displays RecentProjects[i].
        /// </summary>
        private ToolStripMenuItem[] _recentToolStripMenuItems;
        /// <summary>
        /// Buttons now in panel1, cleared and rebuilt by ReloadForm. Loops cast each entry to
        /// Control for docking and enabling, so every entry must also be a Control or the cast
        /// throws.
        /// </summary>
        private readonly List<IWyDynamButton> _dynamButtonList = new List<IWyDynamButton>();

        private IContainer components = null;
        /// <summary>
        /// Disabled as a whole by Start while a program runs and re-enabled by Terminate.
        /// </summary>
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem quitToolStripMenuItem;
        private ToolStripMenuItem fileToolStripMenuItem1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private ToolStripStatusLabel statusIcon;
        private ToolStripMenuItem projectToolStripMenuItem;
        private ToolStripMenuItem projectAddProgramToolStripMenuItem;
        private ToolStripMenuItem projectLockToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem projectDeleteProgramToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem quickConfigToolStripMenuItem;
        private ToolStripMenuItem selectDisplayUnitToolStripMenuItem;
        private ToolStripMenuItem radianToolStripMenuItem;
        private ToolStripMenuItem mmMToolStripMenuItem;
        private ToolStripMenuItem degreeToolStripMenuItem;
        private ToolStripMenuItem showStoredValuesToolStripMenuItem;
        private ToolStripMenuItem simpleSetupToolStripMenuItem;
        private ToolStripStatusLabel fillerStatuslabel;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem newProjectToolStripMenuItem;
        private ToolStripMenuItem openProjectToolStripMenuItem;
        private ToolStripMenuItem recentProjectsToolStripMenuItem;
        private ToolStripMenuItem openTutorialsToolStripMenuItem1;
        private ToolStripMenuItem openExamplesToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem dynamSettingsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem recent0ToolStripMenuItem;
        private ToolStripMenuItem recent1ToolStripMenuItem;
        private ToolStripMenuItem recent2ToolStripMenuItem;
        private ToolStripMenuItem recent3ToolStripMenuItem;
        private ToolStripMenuItem recent4ToolStripMenuItem;
        private ToolStripMenuItem recent5ToolStripMenuItem;
        private ToolStripMenuItem recent6ToolStripMenuItem;
        private ToolStripMenuItem recent7ToolStripMenuItem;
        private ToolStripMenuItem recent8ToolStripMenuItem;
        private ToolStripMenuItem recent9ToolStripMenuItem;
        private ToolStripMenuItem projectSettingsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem projectCloneProgramToolStripMenuItem;
        private ToolStripMenuItem wizardToolStripMenuItem;
        /// <summary>
        /// Host for the buttons built by ReloadForm; its controls are cleared and refilled on every
        /// reload.
        /// </summary>
        private Panel panel1;
        private ToolStripMenuItem restoreDefaultWindowPositionsToolStripMenuItem;
        private ToolStripMenuItem manageLicenceToolStripMenuItem;
        private ToolStripMenuItem convertVSDBToCSVToolStripMenuItem;
        private ToolStripMenuItem devicesToolStripMenuItem;
        private Panel pnlHeader;
        private PictureBox picHeader;
        private Button btnHelp;
        private Label lblVersion;
        private Label lblApplicationName;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel pnlInfoHeader;
        private PictureBox pictureBox1;
        private TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// Shows the active project's full file path, written by SetFormTitle.
        /// </summary>
        private Label lblLoadedProject;
        private Label lblLoadedProjectLabel;
        private ToolStripMenuItem analyseToolStripMenuItem;

        /// <summary>
        /// InitializeComponent must run before the project load and ReloadForm, because those fill
        /// in designer-created controls. With a null path the last project from settings is tried,
        /// and a FileNotFoundException falls back to LoadActive(null), the same call New Project
        /// uses for a blank project.
        /// </summary>
        public WyMainForm(string filePath, List<string> databaseFiles) {
            _startupDatabaseFiles = databaseFiles;

            Autostart = -1;
            InitializeComponent();

            if (filePath == null) {
                try {
                    WyProject.LoadActive(WyDynamSettings.LastProject);
                }
                catch (FileNotFoundException) {
                    WyProject.LoadActive(null);
                }
            }
            else {
                WyProject.LoadActive(filePath);
            }

            UpdateRecentHistory();
            ReloadForm();
            SetStatusIconReady();

            lblVersion.Text = WyConst.ApplicationVersion;
            lblApplicationName.Text = WyConst.ApplicationName;
            // Re-parenting the labels and info panel onto the header picture lets their
            // transparent backgrounds show the picture rather than the panel colour behind it.
            lblApplicationName.Parent = picHeader;
            pnlInfoHeader.Parent = picHeader;
            lblVersion.Parent = pnlInfoHeader;

            // The data layer is given the dispatcher of the thread that is constructing this form,
            // which is the thread that owns the form.
            WyDal.Instance.EventDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            if (Debugger.IsAttached) { // disable license managament if debugger is attached
                manageLicenceToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Runs after the constructor has loaded the project and built the buttons, so Programs is
        /// populated when autostart is checked. Stored-value files passed at startup open before
        /// any autostart.
        /// </summary>
        private void WyDynamMainForm_Load(object sender, EventArgs e) {
            BringToFront();
            if (WyDynamSettings.IsFirstStart) {
                WyHelp.Show("FirstUse.htm");
            }

            if (_startupDatabaseFiles != null && _startupDatabaseFiles.Count > 0) {
                ShowStoredValues(this, _startupDatabaseFiles);
            }

            // The licence is checked last, so && skips the bus query entirely when the index is
            // out of range.
            if (Autostart >= 1 && Autostart <= WyProject.ActiveProject.Programs.Count
                && new WyLicence(WyDal.Instance.GetWyBusInstance()).UserHasLicence(WyLicenceFlag.LordaNor)) {
                // Autostart is one-based, so Autostart 1 runs Programs[0]; passing true lets Start
                // show its devices dialog.
                Start(WyProject.ActiveProject.Programs[Autostart - 1], true);
            }
        }

        /// <summary>
        /// Rebuilds the button panel from scratch; use it after the program list or the active
        /// project changes. Each button is docked Top and brought to front, and the front-most Top
        /// control is stacked below the earlier ones, so the programs appear in list order with the
        /// analysis button last. It ends in RefreshForm, so lock state and title are applied to the
        /// new buttons.
        /// </summary>
        private void ReloadForm() {
            _dynamButtonList.Clear();
            panel1.Controls.Clear();
            foreach (var program in WyProject.ActiveProject.Programs) {
                _dynamButtonList.Add(new WyDynamButton(this, program));
            }
            if (WyProject.ActiveProject.ShowTorlerenAnalyseButton) {
                _dynamButtonList.Add(new WyTorlerenDynamButton(WyProject.ActiveProject));
            }
            foreach (Control control in _dynamButtonList) {
                control.Dock = DockStyle.Top;
                panel1.Controls.Add(control);
                control.BringToFront();
            }

            RefreshForm();
        }

        /// <summary>
        /// The flag is set before Close so it is already true when the form has closed; FormClosing
        /// still runs its prompts.
        /// </summary>
        private void Restart() {
            L("Restart()");
            RestartAfterClose = true;
            Close();
        }

        /// <summary>
        /// Syncs every existing button, the title, the program graphs and the recent list with the
        /// active project without recreating buttons. ReloadForm is needed instead when programs
        /// were added or removed.
        /// </summary>
        public void RefreshForm() {
            foreach (var dynamButton in _dynamButtonList) {
                // LockEditor follows the project lock; LockStart takes no argument, so its rule is
                // decided inside the button.
                dynamButton.LockEditor(WyProject.ActiveProject.IsLocked);
                dynamButton.LockStart();
            }
            SetFormTitle();
            RefreshProgramGraphs();
            UpdateRecentHistory();
        }

        /// <summary>
        /// Chooses the edited title format when ProgramChanged is set and inserts the project name;
        /// the path label gets the full FilePath.
        /// </summary>
        public void SetFormTitle() {
            Text = string.Format(WyProject.ActiveProject.ProgramChanged
                                     ? Strings.MainForm_Title_Edited
                                     : Strings.MainForm_Title, WyProject.ActiveProject.Name);
            lblLoadedProject.Text = WyProject.ActiveProject.FilePath;
        }

        /// <summary>
        /// Two prompts, in order. First, unsaved changes: Cancel aborts the close, Yes saves, No
        /// discards. Then, only if the close was not cancelled and a program is running, a warning
        /// whose default button is No. Answering No keeps the form open, and Yes stops the program
        /// and lets the form close.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
            e.Cancel = false;

            if (WyProject.ActiveProject.ProgramChanged) {
                switch (MessageBox.Show(Strings.MessageBox_ChangesNotSaved_Message, Strings.MessageBox_ChangesNotSaved_Title, MessageBoxButtons.YesNoCancel)) {
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;

                    case DialogResult.Yes:
                        WyProject.ActiveProject.Save();
                        break;

                    case DialogResult.No:
                        //nothing todo
                        break;
                }
            }

            if (!e.Cancel && CurrentDynamButton != null) {
                if (MessageBox.Show(Strings.MsgBox_ProgramStillRunning_Text,
                                        Strings.MsgBox_ProgramStillRunning_Title,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                    Stop();
                }
                else {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Called after Start, Terminate and every refresh, so each graph is redrawn once the
        /// buttons' state has changed.
        /// </summary>
        public void RefreshProgramGraphs() {
            foreach (var dynamButton in _dynamButtonList) {
                dynamButton.RefreshProgramGraph();
            }
        }

        /// <summary>
        /// Only if the base start succeeds are all other buttons and the whole menu disabled,
        /// leaving the running program's button usable. The base result is returned so callers
        /// learn whether the program started.
        /// </summary>
        public override bool Start(WyProgram program, bool devicesDialogEnabled) {
            if (base.Start(program, devicesDialogEnabled)) {
                foreach (Control control in _dynamButtonList) {
                    if (control != CurrentDynamButton) {
                        control.Enabled = false;
                    }
                }
                menuStrip.Enabled = false; // disable menu
                RefreshProgramGraphs();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Undoes Start. Base termination runs first, then every button, including the one that
        /// ran, and the menu are enabled again.
        /// </summary>
        public override void Terminate() {
            base.Terminate();
            foreach (Control control in _dynamButtonList) {
                control.Enabled = true;
            }
            menuStrip.Enabled = true;
            RefreshProgramGraphs();
        }

        /// <summary>
        /// RefreshForm afterwards rebuilds the title and recent list from the project's state after
        /// the save.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.ActiveProject.Save();
            RefreshForm();
        }

        /// <summary>
        /// Proposes the current file name inside the projects folder. Cancelling changes nothing;
        /// on OK the project is saved under the new name and then recorded in the history.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e) {
            var dialog = new SaveFileDialog {
                                                InitialDirectory = WyConst.DynamProjectsFolder,
                                                Filter = Strings.FileDialog_DynamProject_Filter,
                                                Title = Strings.FileDialog_CreateDynamProject_Title,
                                                FileName = Path.GetFileName(WyProject.ActiveProject.FilePath)
                                            };
            if (dialog.ShowDialog() == DialogResult.OK) {
                WyProject.ActiveProject.Save(dialog.FileName);
                // Records ActiveProject.FilePath, the path the project holds after Save, rather
                // than the dialog's FileName.
                WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
                RefreshForm();
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// ReloadForm, not RefreshForm, is required because the new program needs a button of its
        /// own.
        /// </summary>
        private void newToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.ActiveProject.AddProgram();
            ReloadForm();
        }

        /// <summary>
        /// The user picks a program in a dialog. SetProjectChanged is called before ReloadForm,
        /// which ends in SetFormTitle, so the title is built after the change is recorded.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e) {
            var f = new WySelectProgramDialog(WyProject.ActiveProject.Programs);
            if (f.ShowDialog() == DialogResult.OK) {
                WyProject.ActiveProject.RemoveProgram(f.SelectedProgram);
                WyProject.ActiveProject.SetProjectChanged();
                ReloadForm();
            }
        }

        /// <summary>
        /// The clone is appended to the end of Programs, so after the reload its button appears
        /// last among the program buttons.
        /// </summary>
        private void cloneProgramToolStripMenuItem_Click(object sender, EventArgs e) {
            var f = new WySelectProgramDialog(WyProject.ActiveProject.Programs);
            if (f.ShowDialog() == DialogResult.OK) {
                WyProject.ActiveProject.Programs.Add(f.SelectedProgram.GetClone());
                WyProject.ActiveProject.SetProjectChanged();
                ReloadForm();
            }
        }

        /// <summary>
        /// Toggles the project lock, then refreshes so every button's editor lock matches the new
        /// state.
        /// </summary>
        private void lockToolStripMenuItem_Click(object sender, EventArgs e) {
            if (WyProject.ActiveProject.IsLocked) {
                WyProject.ActiveProject.Unlock();
            }
            else {
                WyProject.ActiveProject.Lock();
            }
            RefreshForm();
        }

        /// <summary>
        /// Enabled states are recomputed each time the menu opens rather than when the lock
        /// changes. Only settings, add, delete and clone depend on the lock; Devices, Lock and
        /// display unit stay enabled.
        /// </summary>
        private void projectToolStripMenuItem_DropDownOpening(object sender, EventArgs e) {
            projectSettingsToolStripMenuItem.Enabled = !WyProject.ActiveProject.IsLocked;
            projectAddProgramToolStripMenuItem.Enabled = !WyProject.ActiveProject.IsLocked;
            projectDeleteProgramToolStripMenuItem.Enabled = !WyProject.ActiveProject.IsLocked;
            projectCloneProgramToolStripMenuItem.Enabled = !WyProject.ActiveProject.IsLocked;
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e) {
            WyConst.ShowAboutDialog();
        }

        private void helpToolStripMenuItem_Click(object sender, EventArgs e) {
            WyHelp.Show("StartPage.htm");
        }

        private void manageLicenceToolStripMenuItem_Click(object sender, EventArgs e) {
            WyLicence.ShowCurrentLicenceDialogue();
        }

        /// <summary>
        /// ShowDialog blocks, so the main form stays hidden for as long as the chart dialog is open
        /// and reappears only after it closes.
        /// </summary>
        private void simpleSetupToolStripMenuItem_Click(object sender, EventArgs e) {
            Hide();
            new WyCalsariaChart(null, false, false).ShowDialog();
            Show();
        }

        /// <summary>
        /// Multiselect allows several database files, which all feed one combined view.
        /// </summary>
        private void showStoredValuesToolStripMenuItem_Click(object sender, EventArgs e) {
            var fileChooser = new OpenFileDialog {
                                                        Filter = Strings.FileDialog_Filter_Vsdb,
                                                        Multiselect = true
                                                    };
            if (fileChooser.ShowDialog() == DialogResult.OK) {
                var databaseFiles = new List<string>(fileChooser.FileNames);
                ShowStoredValues(this, databaseFiles);
            }
        }

        /// <summary>
        /// Builds a throwaway program inside a dummy project: a throughput sampler plus a chart
        /// that stops the program when closed and labels its x axis with absolute date-times. Each
        /// readable database is scanned per measurement configuration. Constant configurations each
        /// open their own stored-values window. Continuous ones add one value importer per input
        /// element, reading that element from the database. The program is started only when it has
        /// input elements afterwards.
        /// </summary>
        public static void ShowStoredValues(WyMainFormBase mainFormBase, List<string> databaseFiles) {
            var p = new WyProgram(new WyProject(WyProject.CreationParameter.DummyProject));
            var sampler = new WyThroughputSampler(p);
            p.AddElement(sampler);
            var chart = new WyChart(p) {
                                           ElementName = Strings.MainForm_ShowStoredValues_ChartTitle,
                                           SamplerElement = sampler,
                                           CloseStopsProgram = true,
                                           XAxisFormat = WyXAxisFormatType.DateTimeAbsolute
                                       };
            p.AddElement(chart);

            // Starts at MaxValue so the first Min always takes a real start time; with two
            // configurations the earlier start remains. Constant configurations also count toward
            // this minimum.
            var totalStartTime = DateTime.MaxValue;
            foreach (var databaseFile in databaseFiles) {
                var database = WyVsdbDatabase.CreateDatabaseForReading(databaseFile);
                if (database == null) { // the file does not exist (logged)
                    continue;
                }
                foreach (var config in database.GetMeasurementConfigurations()) {
                    totalStartTime = totalStartTime.Min(config.StartTime);

                    switch (config.MeasurementMode) {
                        case WyVsdbMeasurementMode.Constant:
                            var form = new WyShowStoredValuesForm(database, config.Id);
                            form.Show();
                            break;
                        case WyVsdbMeasurementMode.Continuous:
                            foreach (var inputElement in config.InputElements) {
                                var valueImporter = new WyValueImporter(p) {
                                                                               ElementName = inputElement.Name,
                                                                               FilePath = (WyFilePath)databaseFile,
                                                                               RemoteInputElement = new WyVsdbRemoteInputElement(database, config.Id, inputElement.Id, -1)
                                                                           };
                                p.AddElement(valueImporter);
                            }
                            break;
                    }
                }
            }

            // With no input elements nothing is started, but constant-mode windows opened above
            // stay open. The sampler gets a copy of the input list, and each input is also added
            // to the chart before the start at the earliest start time.
            if (p.InputElements.Count > 0) {
                sampler.InputElements = new List<IWyInputElement>(p.InputElements);
                foreach (var inputElement in p.InputElements) {
                    chart.AddInputElement(inputElement);
                }
                p.Start(mainFormBase, totalStartTime, false);
            }
        }

        /// <summary>
        /// Double-clicking the header logo passes the link string from the resources to
        /// Process.Start, which the shell opens.
        /// </summary>
        private void calsariaLogo_DoubleClick(object sender, EventArgs e) {
            Process.Start(Strings.CalsariaLogoLink);
        }

        /// <summary>
        /// Only on OK is a blank project loaded and saved at once under the chosen name, so it has
        /// a file path from the start. Unlike Open, this path is not added to the recent history
        /// here.
        /// </summary>
        private void newProjectToolStripMenuItem_Click(object sender, EventArgs e) {
            SaveFileDialog dialog = WyProject.GetSaveFileDialog();
            switch (dialog.ShowDialog()) //create a new one
            {
                case DialogResult.OK:
                    WyProject.LoadActive(null);
                    WyProject.ActiveProject.Save(dialog.FileName);
                    ReloadForm();
                    break;
                case DialogResult.Cancel:
                    //nothing
                    break;
            }
        }
        /// <summary>
        /// Loads the chosen file, records the project's path in the history, then rebuilds the
        /// buttons, which also refreshes the recent menu.
        /// </summary>
        private void openProjectToolStripMenuItem_Click(object sender, EventArgs e) {
            var dialog = WyProject.GetOpenFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK) {
                WyProject.LoadActive(dialog.FileName);
                WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
                ReloadForm();
            }
        }
        /// <summary>
        /// An OK from the settings dialog triggers Restart, which closes this form instead of
        /// applying the settings to the running window.
        /// </summary>
        private void dynamSettingsToolStripMenuItem_Click(object sender, EventArgs e) {
            var f = new WyDynamSettingsForm(ApplicationType.LordaNor);
            if (f.ShowDialog() == DialogResult.OK) {
                Restart();
            }
        }
        /// <summary>
        /// The bracketed folder token is resolved through ExpandedFilePath; tutorial and example
        /// loads are not added to the recent history.
        /// </summary>
        private void openTutorialsToolStripMenuItem1_Click(object sender, EventArgs e) {
            WyProject.LoadActive(((WyFilePath)@"[Tutorials]\programs (tutorials).dyp").ExpandedFilePath);
            ReloadForm();
        }

        private void openExamplesToolStripMenuItem1_Click(object sender, EventArgs e) {
            WyProject.LoadActive(((WyFilePath)@"[Tutorials]\programs (examples).dyp").ExpandedFilePath);
            ReloadForm();
        }

        /// <summary>
        /// The array is rebuilt on each call so that index i maps to item recent i. The first pass
        /// removes entries whose file no longer exists and appends a null for each, so the count
        /// stays the same. It then re-checks the same index: [a, missing, b] becomes [a, b, null].
        /// The second pass indexes the array by list position, so RecentProjects must hold no more
        /// than ten entries.
        /// </summary>
        private void UpdateRecentHistory() {
            _recentToolStripMenuItems =
                new[] {
                          recent0ToolStripMenuItem,
                          recent1ToolStripMenuItem,
                          recent2ToolStripMenuItem,
                          recent3ToolStripMenuItem,
                          recent4ToolStripMenuItem,
                          recent5ToolStripMenuItem,
                          recent6ToolStripMenuItem,
                          recent7ToolStripMenuItem,
                          recent8ToolStripMenuItem,
                          recent9ToolStripMenuItem
                      };

            for (int i = 0; i < WyDynamSettings.RecentProjects.Count; i++) {
                if (WyDynamSettings.RecentProjects[i] != null && !File.Exists(WyDynamSettings.RecentProjects[i])) {
                    WyDynamSettings.RecentProjects.RemoveAt(i);
                    WyDynamSettings.RecentProjects.Add(null);
                    i--;
                }
            }

            for (int i = 0; i < WyDynamSettings.RecentProjects.Count; i++) {
                // The assignment sits inside the condition: Visible receives the non-null test,
                // and that same value decides whether text and tooltip are filled in. Hidden items
                // keep their old text.
                if ((_recentToolStripMenuItems[i].Visible = WyDynamSettings.RecentProjects[i] != null)) {
                    _recentToolStripMenuItems[i].Text = WyProject.GetName(WyDynamSettings.RecentProjects[i]);
                    _recentToolStripMenuItems[i].ToolTipText = WyDynamSettings.RecentProjects[i];
                }
            }
        }

        /// <summary>
        /// Loads slot 0 and passes the loaded path to AddProjectToHistory before ReloadForm
        /// refreshes the menu from the resulting list. The nine handlers below do the same for
        /// slots 1 to 9.
        /// </summary>
        private void recent0ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[0]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        private void recent1ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[1]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        private void recent2ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[2]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        private void recent3ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[3]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        private void recent4ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[4]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        private void recent5ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[5]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        private void recent6ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[6]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        private void recent7ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[7]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        private void recent8ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[8]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        private void recent9ToolStripMenuItem_Click(object sender, EventArgs e) {
            WyProject.LoadActive(WyDynamSettings.RecentProjects[9]);
            WyDynamSettings.AddProjectToHistory(WyProject.ActiveProject.FilePath);
            ReloadForm();
        }

        /// <summary>
        /// Reloads whatever the dialog returns, so any edit the dialog applied to the project is
        /// shown.
        /// </summary>
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e) {
            var f = new WyProjectSettings(WyProject.ActiveProject);
            f.ShowDialog();

            ReloadForm();
        }

        /// <summary>
        /// The three display-unit items differ only in the preset ID passed to SetDisplayUnit.
        /// </summary>
        private void radianToolStripMenuItem_Click(object sender, EventArgs e) {
            SetDisplayUnit(WyAngleFormat.AngleFormatPresetRadian);
        }

        private void degreeToolStripMenuItem_Click(object sender, EventArgs e) {
            SetDisplayUnit(WyAngleFormat.AngleFormatPresetDegree);
        }

        private void mmMToolStripMenuItem_Click(object sender, EventArgs e) {
            SetDisplayUnit(WyAngleFormat.AngleFormatPresetMillimeter);
        }

        /// <summary>
        /// Looks up the preset object by its ID, stores it on the project and calls
        /// SetProjectChanged before RefreshForm rebuilds the title and graphs.
        /// </summary>
        private void SetDisplayUnit(int angleFormatPresetId) {
            WyProject.ActiveProject.AngleFormatPreset = WyAngleFormat.FindAngleFormatPresetByID(angleFormatPresetId);
            WyProject.ActiveProject.SetProjectChanged();
            RefreshForm();
        }

        /// <summary>
        /// Clears the saved window states for base forms and for editor windows; nothing else in
        /// the project changes.
        /// </summary>
        private void restoreDefaultWindowPositionsToolStripMenuItem_Click(object sender, EventArgs e) {
            WyFormBase.ResetAllPersistantWindowStates();
            EditorWindow.ResetWindowPositions();
        }

        /// <summary>
        /// Parameterless delegate used to queue the status updates onto the UI thread.
        /// </summary>
        private delegate void MainFormDelegate();

        /// <summary>
        /// Same pattern in every status setter. On a worker thread, BeginInvoke queues the private
        /// version on the UI thread and returns without waiting, and Application.DoEvents then
        /// pumps the calling thread's messages. On the UI thread the update runs directly.
        /// </summary>
        public void SetStatusIconConnecting() {
            if (InvokeRequired) {
                BeginInvoke(new MainFormDelegate(_SetStatusIconConnecting));
                Application.DoEvents();
            }
            else {
                _SetStatusIconConnecting();
            }
        }

        /// <summary>
        /// Runs on the UI thread only; its call to WriteStatusLabel therefore finds InvokeRequired
        /// false and writes the label directly.
        /// </summary>
        private void _SetStatusIconConnecting() {
            statusIcon.Image = ResourcesHelper.GetStatusIconConnecting();
            WriteStatusLabel(Strings.StatusLabel_Connecting);
        }

        public void SetStatusIconRunning() {
            if (InvokeRequired) {
                BeginInvoke(new MainFormDelegate(_SetStatusIconRunning));
                Application.DoEvents();
            }
            else {
                _SetStatusIconRunning();
            }
        }

        private void _SetStatusIconRunning() {
            statusIcon.Image = ResourcesHelper.GetStatusIconRunning();
            WriteStatusLabel(Strings.StatusLabel_Running);
        }

        public void SetStatusIconHalted() {
            if (InvokeRequired) {
                BeginInvoke(new MainFormDelegate(_SetStatusIconHalted));
                Application.DoEvents();
            }
            else {
                _SetStatusIconHalted();
            }
        }

        /// <summary>
        /// Sets the halted icon and text, and must be called on the UI thread like the other
        /// underscore methods.
        /// </summary>
        public void _SetStatusIconHalted() {
            statusIcon.Image = ResourcesHelper.GetStatusIconHalted();
            WriteStatusLabel(Strings.StatusLabel_Halted);
        }

        /// <summary>
        /// Delegate that carries the status text into the queued call.
        /// </summary>
        private delegate void MainFormDelegateString(string s);

        /// <summary>
        /// The message is passed as a BeginInvoke argument, so the queued call receives the value
        /// given at the time of queuing.
        /// </summary>
        public void WriteStatusLabel(string statusMessage) {
            if (InvokeRequired) {
                BeginInvoke(new MainFormDelegateString(_WriteStatusLabel), statusMessage);
                Application.DoEvents();
            }
            else {
                _WriteStatusLabel(statusMessage);
            }
        }

        /// <summary>
        /// DoEvents after setting the text processes pending messages, including the label's
        /// repaint, even when the UI thread is in the middle of longer work.
        /// </summary>
        private void _WriteStatusLabel(string statusMessage) {
            statusLabel.Text = statusMessage;
            Application.DoEvents();
        }

        /// <summary>
        /// Called once in the constructor after the form is built, and usable later from any
        /// thread.
        /// </summary>
        public void SetStatusIconReady() {
            if (InvokeRequired) {
                BeginInvoke(new MainFormDelegate(_SetStatusIconReady));
                Application.DoEvents();
            }
            else {
                _SetStatusIconReady();
            }
        }

        private void _SetStatusIconReady() {
            statusIcon.Image = ResourcesHelper.GetStatusIconReady();
            WriteStatusLabel(Strings.StatusLabel_Ready);
        }

        /// <summary>
        /// Uses the halted-with-error text, separate from the plain halted state.
        /// </summary>
        public void SetStatusIconError() {
            if (InvokeRequired) {
                BeginInvoke(new MainFormDelegate(_SetStatusIconError));
                Application.DoEvents();
            }
            else {
                _SetStatusIconError();
            }
        }

        private void _SetStatusIconError() {
            statusIcon.Image = ResourcesHelper.GetStatusIconError();
            WriteStatusLabel(Strings.StatusLabel_HaltedError);
        }

        /// <summary>
        /// Writes an info log entry under a fixed source tag; used by Restart.
        /// </summary>
        private static void L(string s) {
            WyDal.LogInfo("wyDynamMainForm", s);
        }

        /// <summary>
        /// Opens the analysis window modally; the project is not touched.
        /// </summary>
        private void analyseToolStripMenuItem_Click(object sender, EventArgs e) {
            new WyTorlerenAnalyse().ShowDialog();
        }

        /// <summary>
        /// Two dialogs in sequence: the wizard must return OK, then a save dialog picks the target
        /// file. Only after both are confirmed does the wizard create the project at that path and
        /// the form reload; cancelling either dialog does nothing.
        /// </summary>
        private void wizardToolStripMenuItem_Click(object sender, EventArgs e) {
            var f = new WyTorlerenWizard();
            if(f.ShowDialog() == DialogResult.OK) {
                var dialog = WyProject.GetSaveFileDialog();
                if (dialog.ShowDialog() == DialogResult.OK) {
                    f.CreateProject(dialog.FileName);
                    ReloadForm();
                }
            }
        }

        /// <summary>
        /// Base-class hook that needs no work in this form.
        /// </summary>
        protected override void SearchStarted() {
            //nothing todo
        }

        /// <summary>
        /// Base-class hook, also left empty here.
        /// </summary>
        protected override void searchDone() {
            //nothing todo
        }

        /// <summary>
        /// Opens the converter window without a modal dialog, so the main form stays usable
        /// alongside it.
        /// </summary>
        private void convertVSDBToCSVToolStripMenuItem_Click(object sender, EventArgs e) {
            var converter = new WyVsdbToCsvConverterForm();
            converter.Show();
        }

        /// <summary>
        /// The using block disposes the dialog once it closes; only RefreshForm follows, so the
        /// existing buttons are kept.
        /// </summary>
        private void devicesToolStripMenuItem_Click(object sender, EventArgs e) {
            using (var dialog = new WyDevices(WyProject.ActiveProject))
            {
                dialog.ShowDialog();
            }
            RefreshForm();
        }

        /// <summary>
        /// Opens the help page for the main window.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e) {
            WyHelp.Show("MainWindow.htm");
        }

        /// <summary>
        /// Disposes the designer container when there is one, before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, status strip and header. Text and layout are taken from the form's
        /// resources, and each menu item's Click is wired to the handlers above. The recent items
        /// are hooked up here, but their visibility and text come from UpdateRecentHistory. Layout
        /// is suspended on the containers until everything has been added, and the constructor
        /// calls this before any project is loaded.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(WyMainForm));
            statusStrip = new StatusStrip();
            statusIcon = new ToolStripStatusLabel();
            statusLabel = new ToolStripStatusLabel();
            fillerStatuslabel = new ToolStripStatusLabel();
            menuStrip = new MenuStrip();
            fileToolStripMenuItem1 = new ToolStripMenuItem();
            newProjectToolStripMenuItem = new ToolStripMenuItem();
            openProjectToolStripMenuItem = new ToolStripMenuItem();
            recentProjectsToolStripMenuItem = new ToolStripMenuItem();
            openTutorialsToolStripMenuItem1 = new ToolStripMenuItem();
            openExamplesToolStripMenuItem1 = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            recent0ToolStripMenuItem = new ToolStripMenuItem();
            recent1ToolStripMenuItem = new ToolStripMenuItem();
            recent2ToolStripMenuItem = new ToolStripMenuItem();
            recent3ToolStripMenuItem = new ToolStripMenuItem();
            recent4ToolStripMenuItem = new ToolStripMenuItem();
            recent5ToolStripMenuItem = new ToolStripMenuItem();
            recent6ToolStripMenuItem = new ToolStripMenuItem();
            recent7ToolStripMenuItem = new ToolStripMenuItem();
            recent8ToolStripMenuItem = new ToolStripMenuItem();
            recent9ToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            saveToolStripMenuItem = new ToolStripMenuItem();
            saveAsToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            dynamSettingsToolStripMenuItem = new ToolStripMenuItem();
            restoreDefaultWindowPositionsToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            exitToolStripMenuItem = new ToolStripMenuItem();
            projectToolStripMenuItem = new ToolStripMenuItem();
            projectSettingsToolStripMenuItem = new ToolStripMenuItem();
            devicesToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator5 = new ToolStripSeparator();
            projectAddProgramToolStripMenuItem = new ToolStripMenuItem();
            projectDeleteProgramToolStripMenuItem = new ToolStripMenuItem();
            projectLockToolStripMenuItem = new ToolStripMenuItem();
            selectDisplayUnitToolStripMenuItem = new ToolStripMenuItem();
            radianToolStripMenuItem = new ToolStripMenuItem();
            degreeToolStripMenuItem = new ToolStripMenuItem();
            mmMToolStripMenuItem = new ToolStripMenuItem();
            projectCloneProgramToolStripMenuItem = new ToolStripMenuItem();
            quickConfigToolStripMenuItem = new ToolStripMenuItem();
            showStoredValuesToolStripMenuItem = new ToolStripMenuItem();
            simpleSetupToolStripMenuItem = new ToolStripMenuItem();
            wizardToolStripMenuItem = new ToolStripMenuItem();
            analyseToolStripMenuItem = new ToolStripMenuItem();
            convertVSDBToCSVToolStripMenuItem = new ToolStripMenuItem();
            manageLicenceToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem1 = new ToolStripMenuItem();
            aboutToolStripMenuItem = new ToolStripMenuItem();
            helpToolStripMenuItem = new ToolStripMenuItem();
            fileToolStripMenuItem = new ToolStripMenuItem();
            quitToolStripMenuItem = new ToolStripMenuItem();
            panel1 = new Panel();
            pnlHeader = new Panel();
            pnlInfoHeader = new Panel();
            btnHelp = new Button();
            lblVersion = new Label();
            pictureBox1 = new PictureBox();
            lblApplicationName = new Label();
            picHeader = new PictureBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            lblLoadedProject = new Label();
            lblLoadedProjectLabel = new Label();
            statusStrip.SuspendLayout();
            menuStrip.SuspendLayout();
            pnlHeader.SuspendLayout();
            pnlInfoHeader.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            ((ISupportInitialize)picHeader).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            //
            // statusStrip
            //
            statusStrip.ImageScalingSize = new Size(28, 28);
            statusStrip.Items.AddRange(new ToolStripItem[] { statusIcon, statusLabel, fillerStatuslabel });
            resources.ApplyResources(statusStrip, "statusStrip");
            statusStrip.Name = "statusStrip";
            statusStrip.SizingGrip = false;
            //
            // statusIcon
            //
            statusIcon.Name = "statusIcon";
            resources.ApplyResources(statusIcon, "statusIcon");
            //
            // statusLabel
            //
            statusLabel.Name = "statusLabel";
            resources.ApplyResources(statusLabel, "statusLabel");
            //
            // fillerStatuslabel
            //
            fillerStatuslabel.Name = "fillerStatuslabel";
            resources.ApplyResources(fillerStatuslabel, "fillerStatuslabel");
            fillerStatuslabel.Spring = true;
            //
            // menuStrip
            //
            menuStrip.GripMargin = new Padding(2, 2, 0, 2);
            menuStrip.ImageScalingSize = new Size(28, 28);
            menuStrip.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem1, projectToolStripMenuItem, quickConfigToolStripMenuItem, manageLicenceToolStripMenuItem, toolStripMenuItem1 });
            resources.ApplyResources(menuStrip, "menuStrip");
            menuStrip.Name = "menuStrip";
            //
            // fileToolStripMenuItem1
            //
            fileToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { newProjectToolStripMenuItem, openProjectToolStripMenuItem, recentProjectsToolStripMenuItem, toolStripSeparator2, saveToolStripMenuItem, saveAsToolStripMenuItem, toolStripSeparator1, dynamSettingsToolStripMenuItem, restoreDefaultWindowPositionsToolStripMenuItem, toolStripSeparator3, exitToolStripMenuItem });
            fileToolStripMenuItem1.Name = "fileToolStripMenuItem1";
            resources.ApplyResources(fileToolStripMenuItem1, "fileToolStripMenuItem1");
            //
            // newProjectToolStripMenuItem
            //
            newProjectToolStripMenuItem.Image = Properties.Resources.menuNewProject;
            newProjectToolStripMenuItem.Name = "newProjectToolStripMenuItem";
            resources.ApplyResources(newProjectToolStripMenuItem, "newProjectToolStripMenuItem");
            newProjectToolStripMenuItem.Click += newProjectToolStripMenuItem_Click;
            //
            // openProjectToolStripMenuItem
            //
            openProjectToolStripMenuItem.Image = Properties.Resources.menuOpenProject;
            openProjectToolStripMenuItem.Name = "openProjectToolStripMenuItem";
            resources.ApplyResources(openProjectToolStripMenuItem, "openProjectToolStripMenuItem");
            openProjectToolStripMenuItem.Click += openProjectToolStripMenuItem_Click;
            //
            // recentProjectsToolStripMenuItem
            //
            recentProjectsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { openTutorialsToolStripMenuItem1, openExamplesToolStripMenuItem1, toolStripSeparator4, recent0ToolStripMenuItem, recent1ToolStripMenuItem, recent2ToolStripMenuItem, recent3ToolStripMenuItem, recent4ToolStripMenuItem, recent5ToolStripMenuItem, recent6ToolStripMenuItem, recent7ToolStripMenuItem, recent8ToolStripMenuItem, recent9ToolStripMenuItem });
            recentProjectsToolStripMenuItem.Image = Properties.Resources.menuRecentProjects;
            recentProjectsToolStripMenuItem.Name = "recentProjectsToolStripMenuItem";
            resources.ApplyResources(recentProjectsToolStripMenuItem, "recentProjectsToolStripMenuItem");
            //
            // openTutorialsToolStripMenuItem1
            //
            openTutorialsToolStripMenuItem1.Name = "openTutorialsToolStripMenuItem1";
            resources.ApplyResources(openTutorialsToolStripMenuItem1, "openTutorialsToolStripMenuItem1");
            openTutorialsToolStripMenuItem1.Click += openTutorialsToolStripMenuItem1_Click;
            //
            // openExamplesToolStripMenuItem1
            //
            openExamplesToolStripMenuItem1.Name = "openExamplesToolStripMenuItem1";
            resources.ApplyResources(openExamplesToolStripMenuItem1, "openExamplesToolStripMenuItem1");
            openExamplesToolStripMenuItem1.Click += openExamplesToolStripMenuItem1_Click;
            //
            // toolStripSeparator4
            //
            toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(toolStripSeparator4, "toolStripSeparator4");
            //
            // recent0ToolStripMenuItem
            //
            recent0ToolStripMenuItem.Name = "recent0ToolStripMenuItem";
            resources.ApplyResources(recent0ToolStripMenuItem, "recent0ToolStripMenuItem");
            recent0ToolStripMenuItem.Click += recent0ToolStripMenuItem_Click;
            //
            // recent1ToolStripMenuItem
            //
            recent1ToolStripMenuItem.Name = "recent1ToolStripMenuItem";
            resources.ApplyResources(recent1ToolStripMenuItem, "recent1ToolStripMenuItem");
            recent1ToolStripMenuItem.Click += recent1ToolStripMenuItem_Click;
            //
            // recent2ToolStripMenuItem
            //
            recent2ToolStripMenuItem.Name = "recent2ToolStripMenuItem";
            resources.ApplyResources(recent2ToolStripMenuItem, "recent2ToolStripMenuItem");
            recent2ToolStripMenuItem.Click += recent2ToolStripMenuItem_Click;
            //
            // recent3ToolStripMenuItem
            //
            recent3ToolStripMenuItem.Name = "recent3ToolStripMenuItem";
            resources.ApplyResources(recent3ToolStripMenuItem, "recent3ToolStripMenuItem");
            recent3ToolStripMenuItem.Click += recent3ToolStripMenuItem_Click;
            //
            // recent4ToolStripMenuItem
            //
            recent4ToolStripMenuItem.Name = "recent4ToolStripMenuItem";
            resources.ApplyResources(recent4ToolStripMenuItem, "recent4ToolStripMenuItem");
            recent4ToolStripMenuItem.Click += recent4ToolStripMenuItem_Click;
            //
            // recent5ToolStripMenuItem
            //
            recent5ToolStripMenuItem.Name = "recent5ToolStripMenuItem";
            resources.ApplyResources(recent5ToolStripMenuItem, "recent5ToolStripMenuItem");
            recent5ToolStripMenuItem.Click += recent5ToolStripMenuItem_Click;
            //
            // recent6ToolStripMenuItem
            //
            recent6ToolStripMenuItem.Name = "recent6ToolStripMenuItem";
            resources.ApplyResources(recent6ToolStripMenuItem, "recent6ToolStripMenuItem");
            recent6ToolStripMenuItem.Click += recent6ToolStripMenuItem_Click;
            //
            // recent7ToolStripMenuItem
            //
            recent7ToolStripMenuItem.Name = "recent7ToolStripMenuItem";
            resources.ApplyResources(recent7ToolStripMenuItem, "recent7ToolStripMenuItem");
            recent7ToolStripMenuItem.Click += recent7ToolStripMenuItem_Click;
            //
            // recent8ToolStripMenuItem
            //
            recent8ToolStripMenuItem.Name = "recent8ToolStripMenuItem";
            resources.ApplyResources(recent8ToolStripMenuItem, "recent8ToolStripMenuItem");
            recent8ToolStripMenuItem.Click += recent8ToolStripMenuItem_Click;
            //
            // recent9ToolStripMenuItem
            //
            recent9ToolStripMenuItem.Name = "recent9ToolStripMenuItem";
            resources.ApplyResources(recent9ToolStripMenuItem, "recent9ToolStripMenuItem");
            recent9ToolStripMenuItem.Click += recent9ToolStripMenuItem_Click;
            //
            // toolStripSeparator2
            //
            toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
            //
            // saveToolStripMenuItem
            //
            saveToolStripMenuItem.Image = Properties.Resources.actionSave;
            saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(saveToolStripMenuItem, "saveToolStripMenuItem");
            saveToolStripMenuItem.Click += saveToolStripMenuItem_Click;
            //
            // saveAsToolStripMenuItem
            //
            saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            resources.ApplyResources(saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
            saveAsToolStripMenuItem.Click += saveAsToolStripMenuItem_Click;
            //
            // toolStripSeparator1
            //
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            //
            // dynamSettingsToolStripMenuItem
            //
            dynamSettingsToolStripMenuItem.Image = Properties.Resources.menuDynamSettings;
            dynamSettingsToolStripMenuItem.Name = "dynamSettingsToolStripMenuItem";
            resources.ApplyResources(dynamSettingsToolStripMenuItem, "dynamSettingsToolStripMenuItem");
            dynamSettingsToolStripMenuItem.Click += dynamSettingsToolStripMenuItem_Click;
            //
            // restoreDefaultWindowPositionsToolStripMenuItem
            //
            restoreDefaultWindowPositionsToolStripMenuItem.Name = "restoreDefaultWindowPositionsToolStripMenuItem";
            resources.ApplyResources(restoreDefaultWindowPositionsToolStripMenuItem, "restoreDefaultWindowPositionsToolStripMenuItem");
            restoreDefaultWindowPositionsToolStripMenuItem.Click += restoreDefaultWindowPositionsToolStripMenuItem_Click;
            //
            // toolStripSeparator3
            //
            toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(toolStripSeparator3, "toolStripSeparator3");
            //
            // exitToolStripMenuItem
            //
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(exitToolStripMenuItem, "exitToolStripMenuItem");
            exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
            //
            // projectToolStripMenuItem
            //
            projectToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { projectSettingsToolStripMenuItem, devicesToolStripMenuItem, toolStripSeparator5, projectAddProgramToolStripMenuItem, projectDeleteProgramToolStripMenuItem, projectLockToolStripMenuItem, selectDisplayUnitToolStripMenuItem, projectCloneProgramToolStripMenuItem });
            projectToolStripMenuItem.Name = "projectToolStripMenuItem";
            resources.ApplyResources(projectToolStripMenuItem, "projectToolStripMenuItem");
            projectToolStripMenuItem.DropDownOpening += projectToolStripMenuItem_DropDownOpening;
            //
            // projectSettingsToolStripMenuItem
            //
            projectSettingsToolStripMenuItem.Image = Properties.Resources.menuDynamSettings;
            projectSettingsToolStripMenuItem.Name = "projectSettingsToolStripMenuItem";
            resources.ApplyResources(projectSettingsToolStripMenuItem, "projectSettingsToolStripMenuItem");
            projectSettingsToolStripMenuItem.Click += settingsToolStripMenuItem_Click;
            //
            // devicesToolStripMenuItem
            //
            devicesToolStripMenuItem.Image = Properties.Resources.elementSensor;
            devicesToolStripMenuItem.Name = "devicesToolStripMenuItem";
            resources.ApplyResources(devicesToolStripMenuItem, "devicesToolStripMenuItem");
            devicesToolStripMenuItem.Click += devicesToolStripMenuItem_Click;
            //
            // toolStripSeparator5
            //
            toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(toolStripSeparator5, "toolStripSeparator5");
            //
            // projectAddProgramToolStripMenuItem
            //
            projectAddProgramToolStripMenuItem.Image = Properties.Resources.buttonAdd;
            projectAddProgramToolStripMenuItem.Name = "projectAddProgramToolStripMenuItem";
            resources.ApplyResources(projectAddProgramToolStripMenuItem, "projectAddProgramToolStripMenuItem");
            projectAddProgramToolStripMenuItem.Click += newToolStripMenuItem_Click;
            //
            // projectDeleteProgramToolStripMenuItem
            //
            projectDeleteProgramToolStripMenuItem.Image = Properties.Resources.buttonSubtract;
            projectDeleteProgramToolStripMenuItem.Name = "projectDeleteProgramToolStripMenuItem";
            resources.ApplyResources(projectDeleteProgramToolStripMenuItem, "projectDeleteProgramToolStripMenuItem");
            projectDeleteProgramToolStripMenuItem.Click += deleteToolStripMenuItem_Click;
            //
            // projectLockToolStripMenuItem
            //
            projectLockToolStripMenuItem.Image = Properties.Resources.actionLock;
            projectLockToolStripMenuItem.Name = "projectLockToolStripMenuItem";
            resources.ApplyResources(projectLockToolStripMenuItem, "projectLockToolStripMenuItem");
            projectLockToolStripMenuItem.Click += lockToolStripMenuItem_Click;
            //
            // selectDisplayUnitToolStripMenuItem
            //
            selectDisplayUnitToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { radianToolStripMenuItem, degreeToolStripMenuItem, mmMToolStripMenuItem });
            selectDisplayUnitToolStripMenuItem.Image = Properties.Resources.actionSelectDisplayUnit;
            selectDisplayUnitToolStripMenuItem.Name = "selectDisplayUnitToolStripMenuItem";
            resources.ApplyResources(selectDisplayUnitToolStripMenuItem, "selectDisplayUnitToolStripMenuItem");
            //
            // radianToolStripMenuItem
            //
            radianToolStripMenuItem.Image = Properties.Resources.actionSelectDisplayUnitRadian;
            radianToolStripMenuItem.Name = "radianToolStripMenuItem";
            resources.ApplyResources(radianToolStripMenuItem, "radianToolStripMenuItem");
            radianToolStripMenuItem.Click += radianToolStripMenuItem_Click;
            //
            // degreeToolStripMenuItem
            //
            degreeToolStripMenuItem.Image = Properties.Resources.actionSelectDisplayUnitDegree;
            degreeToolStripMenuItem.Name = "degreeToolStripMenuItem";
            resources.ApplyResources(degreeToolStripMenuItem, "degreeToolStripMenuItem");
            degreeToolStripMenuItem.Click += degreeToolStripMenuItem_Click;
            //
            // mmMToolStripMenuItem
            //
            mmMToolStripMenuItem.Image = Properties.Resources.actionSelectDisplayUnitMillimeter;
            mmMToolStripMenuItem.Name = "mmMToolStripMenuItem";
            resources.ApplyResources(mmMToolStripMenuItem, "mmMToolStripMenuItem");
            mmMToolStripMenuItem.Click += mmMToolStripMenuItem_Click;
            //
            // projectCloneProgramToolStripMenuItem
            //
            projectCloneProgramToolStripMenuItem.Image = Properties.Resources.actionClone;
            projectCloneProgramToolStripMenuItem.Name = "projectCloneProgramToolStripMenuItem";
            resources.ApplyResources(projectCloneProgramToolStripMenuItem, "projectCloneProgramToolStripMenuItem");
            projectCloneProgramToolStripMenuItem.Click += cloneProgramToolStripMenuItem_Click;
            //
            // quickConfigToolStripMenuItem
            //
            quickConfigToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { showStoredValuesToolStripMenuItem, simpleSetupToolStripMenuItem, wizardToolStripMenuItem, analyseToolStripMenuItem, convertVSDBToCSVToolStripMenuItem });
            quickConfigToolStripMenuItem.Name = "quickConfigToolStripMenuItem";
            resources.ApplyResources(quickConfigToolStripMenuItem, "quickConfigToolStripMenuItem");
            //
            // showStoredValuesToolStripMenuItem
            //
            showStoredValuesToolStripMenuItem.Image = Properties.Resources.elementValueReader;
            showStoredValuesToolStripMenuItem.Name = "showStoredValuesToolStripMenuItem";
            resources.ApplyResources(showStoredValuesToolStripMenuItem, "showStoredValuesToolStripMenuItem");
            showStoredValuesToolStripMenuItem.Click += showStoredValuesToolStripMenuItem_Click;
            //
            // simpleSetupToolStripMenuItem
            //
            simpleSetupToolStripMenuItem.Image = Properties.Resources.elementChart;
            simpleSetupToolStripMenuItem.Name = "simpleSetupToolStripMenuItem";
            resources.ApplyResources(simpleSetupToolStripMenuItem, "simpleSetupToolStripMenuItem");
            simpleSetupToolStripMenuItem.Click += simpleSetupToolStripMenuItem_Click;
            //
            // wizardToolStripMenuItem
            //
            wizardToolStripMenuItem.Image = Properties.Resources.iconTorleren;
            wizardToolStripMenuItem.Name = "wizardToolStripMenuItem";
            resources.ApplyResources(wizardToolStripMenuItem, "wizardToolStripMenuItem");
            wizardToolStripMenuItem.Click += wizardToolStripMenuItem_Click;
            //
            // analyseToolStripMenuItem
            //
            analyseToolStripMenuItem.Image = Properties.Resources.iconTorleren;
            analyseToolStripMenuItem.Name = "analyseToolStripMenuItem";
            resources.ApplyResources(analyseToolStripMenuItem, "analyseToolStripMenuItem");
            analyseToolStripMenuItem.Click += analyseToolStripMenuItem_Click;
            //
            // convertVSDBToCSVToolStripMenuItem
            //
            convertVSDBToCSVToolStripMenuItem.Name = "convertVSDBToCSVToolStripMenuItem";
            resources.ApplyResources(convertVSDBToCSVToolStripMenuItem, "convertVSDBToCSVToolStripMenuItem");
            convertVSDBToCSVToolStripMenuItem.Click += convertVSDBToCSVToolStripMenuItem_Click;
            //
            // manageLicenceToolStripMenuItem
            //
            manageLicenceToolStripMenuItem.Image = Properties.Resources.action_Licence;
            manageLicenceToolStripMenuItem.Name = "manageLicenceToolStripMenuItem";
            resources.ApplyResources(manageLicenceToolStripMenuItem, "manageLicenceToolStripMenuItem");
            manageLicenceToolStripMenuItem.Click += manageLicenceToolStripMenuItem_Click;
            //
            // toolStripMenuItem1
            //
            toolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { aboutToolStripMenuItem, helpToolStripMenuItem });
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(toolStripMenuItem1, "toolStripMenuItem1");
            //
            // aboutToolStripMenuItem
            //
            aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(aboutToolStripMenuItem, "aboutToolStripMenuItem");
            aboutToolStripMenuItem.Click += aboutToolStripMenuItem_Click;
            //
            // helpToolStripMenuItem
            //
            helpToolStripMenuItem.Image = Properties.Resources.iconHelp16;
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(helpToolStripMenuItem, "helpToolStripMenuItem");
            helpToolStripMenuItem.Click += helpToolStripMenuItem_Click;
            //
            // fileToolStripMenuItem
            //
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { quitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(fileToolStripMenuItem, "fileToolStripMenuItem");
            //
            // quitToolStripMenuItem
            //
            quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            resources.ApplyResources(quitToolStripMenuItem, "quitToolStripMenuItem");
            //
            // panel1
            //
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            //
            // pnlHeader
            //
            pnlHeader.BackColor = SystemColors.Control;
            pnlHeader.Controls.Add(pnlInfoHeader);
            pnlHeader.Controls.Add(lblApplicationName);
            pnlHeader.Controls.Add(picHeader);
            resources.ApplyResources(pnlHeader, "pnlHeader");
            pnlHeader.Name = "pnlHeader";
            //
            // pnlInfoHeader
            //
            pnlInfoHeader.BackColor = Color.Transparent;
            pnlInfoHeader.Controls.Add(btnHelp);
            pnlInfoHeader.Controls.Add(lblVersion);
            pnlInfoHeader.Controls.Add(pictureBox1);
            resources.ApplyResources(pnlInfoHeader, "pnlInfoHeader");
            pnlInfoHeader.Name = "pnlInfoHeader";
            //
            // btnHelp
            //
            resources.ApplyResources(btnHelp, "btnHelp");
            btnHelp.Name = "btnHelp";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += btnHelp_Click;
            //
            // lblVersion
            //
            resources.ApplyResources(lblVersion, "lblVersion");
            lblVersion.BackColor = Color.Transparent;
            lblVersion.ForeColor = Color.White;
            lblVersion.Name = "lblVersion";
            //
            // pictureBox1
            //
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Image = Properties.Resources.backgroundLogo;
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            pictureBox1.DoubleClick += calsariaLogo_DoubleClick;
            //
            // lblApplicationName
            //
            resources.ApplyResources(lblApplicationName, "lblApplicationName");
            lblApplicationName.BackColor = Color.Transparent;
            lblApplicationName.ForeColor = Color.White;
            lblApplicationName.Name = "lblApplicationName";
            //
            // picHeader
            //
            resources.ApplyResources(picHeader, "picHeader");
            picHeader.Image = Properties.Resources.background;
            picHeader.Name = "picHeader";
            picHeader.TabStop = false;
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(pnlHeader, 0, 0);
            tableLayoutPanel1.Controls.Add(panel1, 0, 2);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            //
            // tableLayoutPanel2
            //
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(lblLoadedProject, 1, 0);
            tableLayoutPanel2.Controls.Add(lblLoadedProjectLabel, 0, 0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            //
            // lblLoadedProject
            //
            resources.ApplyResources(lblLoadedProject, "lblLoadedProject");
            lblLoadedProject.Name = "lblLoadedProject";
            //
            // lblLoadedProjectLabel
            //
            resources.ApplyResources(lblLoadedProjectLabel, "lblLoadedProjectLabel");
            lblLoadedProjectLabel.Name = "lblLoadedProjectLabel";
            //
            // WyMainForm
            //
            AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            Controls.Add(tableLayoutPanel1);
            Controls.Add(statusStrip);
            Controls.Add(menuStrip);
            Name = "WyMainForm";
            FormClosing += MainForm_FormClosing;
            Load += WyDynamMainForm_Load;
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            pnlHeader.ResumeLayout(false);
            pnlHeader.PerformLayout();
            pnlInfoHeader.ResumeLayout(false);
            pnlInfoHeader.PerformLayout();
            ((ISupportInitialize)pictureBox1).EndInit();
            ((ISupportInitialize)picHeader).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
