/*
 * Hosts the control for manual or single-value export in a window and forwards Start,
 * ExecuteCycle, Stop and Terminate to it through IWyExportModeWindow. Start must run first: it
 * creates the control and shows the window. The other calls skip the control while it is null,
 * which is always the case in continuous mode. The user can't close the window until Stop or
 * Terminate has set the close flag.
 */
using System.ComponentModel;
using System.Windows.Forms;
using lordaNor.Elements.OutputElements.UnifiedDataExport;
using lordaNor.Forms;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
  class WyDataExporterModeWindow : WyFormBase, IWyExportModeWindow
  {
    private WyDataExporter _parentDataExporter;
    private UserControl _control;

    private IWyExportModeWindow ExportModeControl
    {
      // Both control types created in Start implement IWyExportModeWindow, so this cast gives a
      // usable reference whenever _control is set.
      get { return _control as IWyExportModeWindow; }
    }

    private WyExportModeControlManual ManualControl
    {
      get { return _control as WyExportModeControlManual; }
    }

    public WyDataExporterModeWindow()
    {
      InitializeComponent();
    }

    private bool _allowClose = false;

    private IContainer components = null;

    /// <summary>
    /// Cancels the close unless Stop or Terminate has run, and in every case restores and raises
    /// the main program form. This dereferences _parentDataExporter, so it relies on Start having
    /// been called.
    /// </summary>
    protected override void OnClosing( CancelEventArgs e )
    {
      base.OnClosing( e );

      // If a user wants to closes this Window, he has to stop the measurement
      e.Cancel = !_allowClose;

      WyMainFormBase iP = _parentDataExporter.Program.ParentForm;
      if ( iP != null )
      {
        if ( iP.WindowState == FormWindowState.Minimized )
          iP.WindowState = FormWindowState.Normal;
        iP.BringToFront();
      }
    }

    public void Start( WyDataExporter parentDataExporter )
    {
      _parentDataExporter = parentDataExporter;
      SetupPersistWindowState( parentDataExporter, false );
      switch ( _parentDataExporter.DataExportMode )
      {
        // Continuous mode returns before any control is added or the window is shown, leaving
        // _control null so the later forwarding calls do nothing.
        case WyDataExportMode.Continuous: return;
        case WyDataExportMode.Manual:
          Text = "Data Exporter ( Manual Mode )";
          _control = new WyExportModeControlManual();
          break;
        case WyDataExportMode.SingleValue:
          Text = "Data Exporter ( Single Value Mode )";
          _control = new WyExportModeControlSingleValue();
          break;
      }
      Controls.Add( _control );
      _control.Dock = DockStyle.Fill;

      ExportModeControl.Start( _parentDataExporter );

      // Reset before showing, so a close flag left over from an earlier Stop doesn't let the user
      // close a running measurement.
      _allowClose = false;
      base.Show();
    }

    public void ExecuteCycle( System.DateTime cycleTime )
    {
      if ( _control == null )
        return;

      ExportModeControl.ExecuteCycle( cycleTime );
    }

    public void Stop()
    {
      if ( _control != null )
        ExportModeControl.Stop();
      _allowClose = true;
    }

    public void Terminate()
    {
      if ( _control != null )
        ExportModeControl.Terminate();
      // The flag is set before Close, so OnClosing lets this close through instead of cancelling
      // it.
      _allowClose = true;
      Close();
    }

    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      // 
      // WyDataExporterModeWindow
      // 
      AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      AutoScaleMode = AutoScaleMode.Inherit;
      ClientSize = new System.Drawing.Size( 584, 261 );
      Name = "WyDataExporterModeWindow";
      Text = "WyDataExporterModeWindow";
      ResumeLayout( false );
    }
  }
}
