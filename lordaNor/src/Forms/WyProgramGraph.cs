/*
 * Opens a window holding only a graph control, bound to one program in OnLoad. All programs share
 * one stored-bounds key, so the window reopens where any program's graph was last closed.
 */
using System;
using lordaNor.Controls;

namespace lordaNor.Forms
{
    /// <summary>
    /// a window of its own showing a program's graph large, as the editor's graph tab does
    /// </summary>
    internal class WyProgramGraph : WyFormBase
    {
        private readonly WyProgram _program;
        private WyGraphControl graphControl;

        public WyProgramGraph(WyProgram program)
        {
            _program = program;
            InitializeComponent();
            SetupPersistWindowState("ProgramGraph", false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = _program.ProgramName;
            // The program is assigned after base.OnLoad, so the graph is filled once the stored
            // bounds have been applied.
            graphControl.Program = _program;
        }

        private void InitializeComponent()
        {
            this.graphControl = new lordaNor.Controls.WyGraphControl();
            this.SuspendLayout();
            // 
            // graphControl
            // 
            this.graphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphControl.EnableMouseWheelZoom = true;
            this.graphControl.Name = "graphControl";
            // 
            // WyProgramGraph
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.graphControl);
            this.Name = "WyProgramGraph";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
