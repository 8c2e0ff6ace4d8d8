using WeifenLuo.WinFormsUI.Docking;

namespace lordaNor.Forms.Editor
{
  partial class WyCustomWindowDock
  {

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// 
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// 
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WyCustomWindowDock));
      SuspendLayout();
      // 
      // WyCustomWindowDock
      // 
      resources.ApplyResources(this, "$this");
      Name = "WyCustomWindowDock";
      ResumeLayout(false);
    }

    #endregion
  }
}
