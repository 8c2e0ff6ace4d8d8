/*
 * The main window of calsariaCHART, the simple chart tool that is started on its own from the
 * command line or from lordaNor's quick configuration. Its working surface (chart program, sampler
 * and export settings) is delivered by the tool's own job; for now the window holds the start
 * parameters.
 */
using lordaNor.Resources;

namespace lordaNor.Forms.CalsariaChart
{
    internal class WyCalsariaChart : WyMainFormBase
    {
        /// <summary>
        /// configuration file given on the command line; null for the default configuration
        /// </summary>
        public string ConfigFilePath { get; private set; }

        /// <summary>
        /// true when the tool runs as its own application rather than from lordaNor
        /// </summary>
        public bool StandAlone { get; private set; }

        /// <summary>
        /// true when the chart program is to start as soon as the window is shown
        /// </summary>
        public bool Autostart { get; private set; }

        public WyCalsariaChart(string configFilePath, bool standAlone, bool autostart)
        {
            ConfigFilePath = configFilePath;
            StandAlone = standAlone;
            Autostart = autostart;

            InitializeComponent();
            Text = Strings.ApplicationName_calsariaCHART;
            SetupPersistWindowState("CalsariaChart", false);
        }

        protected override void SearchStarted()
        {
        }

        protected override void searchDone()
        {
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WyCalsariaChart
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Name = "WyCalsariaChart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
