/*
 * Shows one program as a card in the main window, with start, stop, close and edit buttons and a
 * collapsible graph of the program. The constructor links the program back to this card and puts
 * the card in the closed state. The click handlers disable the main form and then call its Start,
 * Stop or Terminate method. SetStarted, SetStopped and SetClosed choose which buttons are visible
 * and re-enable the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using lordaNor.Forms;
using lordaNor.Forms.Editor;
using lordaNor.Security;
using lordaNor.WyBus;

namespace lordaNor.Controls
{
    public partial class WyDynamButton : UserControl, IWyHelpProvider, IWyDynamButton
    {
        private const int _ControlHeightBig = 400;

        /// <summary>
        /// Default background while closed; the highlight colour is applied once SetStarted runs.
        /// </summary>
        private static readonly Color _colorDefault = SystemColors.Control;
        private static readonly Color _colorHighlight = SystemColors.Highlight;

        public WyMainForm MainForm { get; private set; }
        public WyProgram Program { get; private set; }

        private readonly ToolTip _groupBoxToolTip;
        private readonly ToolTip _descriptionToolTip;
        private WyProgramGraph _fullscreenGraph;

        public WyDynamButton(WyMainForm mainForm, WyProgram program)
        {
            MainForm = mainForm;
            Program = program;
            // The back-reference is set before InitializeComponent, so the program already points
            // at this card while its controls are being built.
            program.DynamButton = this;

            InitializeComponent();

            _groupBoxToolTip = new ToolTip();
            _descriptionToolTip = new ToolTip();

            LoadNameAndDescription();

            // A new card starts closed: start and edit are shown, stop and close are hidden, and
            // the default colour is used.
            SetClosed();

            graphControl.Program = program;

            collapsiblePanel1.Collapsed = true;
        }

        public void LoadNameAndDescription()
        {
            title.Text = Program.ProgramName;
            _groupBoxToolTip.SetToolTip(title, title.Text);
            descriptionLabel.Text = Program.ProgramDescription;
            _descriptionToolTip.SetToolTip(descriptionLabel, descriptionLabel.Text);
        }

        public void SetStarted()
        {
            MainForm.Enabled = true;
            startButton.Visible = false;
            stopButton.Visible = true;
            editButton.Visible = false;
            closeButton.Visible = false;
            BackColor = _colorHighlight;
        }

        /// <summary>
        /// BackColor is not reset here, so a card coming from SetStarted keeps the highlight until
        /// SetClosed runs; only the close button remains visible.
        /// </summary>
        public void SetStopped()
        {
            MainForm.Enabled = true;
            stopButton.Visible = false;
            startButton.Visible = false;
            editButton.Visible = false;
            closeButton.Visible = true;
        }

        public void SetClosed()
        {
            MainForm.Enabled = true;
            stopButton.Visible = false;
            startButton.Visible = true;
            editButton.Visible = true;
            closeButton.Visible = false;
            BackColor = _colorDefault;
        }

        private void OpenEditor()
        {
            // ShowDialog blocks until the editor closes, so the name and description are reloaded
            // only after editing is done.
            EditorWindow editor = new EditorWindow(Program, ParentForm);
            editor.ShowDialog();

            LoadNameAndDescription();
        }

        public void LockEditor(bool editorIsLocked)
        {
            editButton.Enabled = !editorIsLocked;
        }

        public void LockStart()
        {
            // Start stays disabled while the program has any unassigned sensor.
            startButton.Enabled = !Program.HasUnassignedSensor;
        }

        public void RefreshProgramGraph()
        {
            graphControl.RedrawNodes();
        }

        #region Events

        private void startButton_Click(object sender, EventArgs e)
        {
            // The form is re-enabled here only when the licence is missing or when MainForm.Start
            // returns true; otherwise it stays disabled until a state setter turns it back on.
            MainForm.Enabled = false;

            WyLicence licence = new WyLicence(WyDal.Instance.GetWyBusInstance());
            if (!licence.UserHasLicence(WyLicenceFlag.LordaNor))
            {
                MainForm.Enabled = true;
                MessageBox.Show(MainForm, Resources.Strings.Licence_Status_NoLicence, Resources.Strings.Licence_Info,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (MainForm.Start(Program, true))
                MainForm.Enabled = true;
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            MainForm.Enabled = false;
            MainForm.Stop();
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            MainForm.Enabled = false;
            MainForm.Terminate();
        }

        private void editButton_Click(object sender, EventArgs e)
        {
            // The main form is hidden while the modal editor is open, then refreshed, because the
            // edits may change what it shows.
            MainForm.Visible = false;
            OpenEditor();
            MainForm.Visible = true;
            MainForm.RefreshForm();
            MainForm.BringToFront();
        }

        private void maximiseButton_Click(object sender, EventArgs e)
        {
            // A new graph window is created only when none exists or the previous one is hidden; a
            // window that is already visible is brought to the front instead.
            if (_fullscreenGraph == null || !_fullscreenGraph.Visible)
            {
                _fullscreenGraph = new WyProgramGraph(Program);
            }

            if (!_fullscreenGraph.Visible)
            {
                _fullscreenGraph.Show();
            }
            else
            {
                _fullscreenGraph.BringToFront();
            }
        }

        #endregion Events

        public string Topic { get { return "MainWindow.htm"; } }
    }
}
