/*
 * Lets the user edit an export folder and file name and insert tags such as "[Date]" into either
 * text box. The held WyDataExporterFilePath is assigned through DataExporterFilePath, which fills
 * the text boxes and the extension label through UpdateControls. Reading DataExporterFilePath
 * copies both text boxes back into the same object. The tag buttons all share buttonClick, which
 * writes into whichever text box last received focus, as tracked by Focus_Enter. FileFormatType
 * only feeds the extension label, so it must be set before DataExporterFilePath for the label to
 * match.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Elements.OutputElements.UnifiedDataExport;

namespace lordaNor.Forms.Editor.Editors
{
  internal partial class WyDataExporterFilePathEditorControl : UserControl
  {
    private WyDataExporterFilePath _dataExporterFilePath;
    /// <summary>
    /// Last text box entered, set by Focus_Enter; it stays null until one is focused, so a tag
    /// click before that inserts nothing.
    /// </summary>
    private TextBox                _selectedTextBox;
    private WyDataExporterFileFormatType _fileFormatType;

    public WyDataExporterFilePath DataExporterFilePath
    {
      // The setter must have run first, since this writes into the held object rather than
      // building a new one.
      get
      {
        _dataExporterFilePath.ExpandedFileName   = textBoxFileName.Text;
        _dataExporterFilePath.ExpandedFolderPath = textBoxFolder.Text;
        return _dataExporterFilePath;
      }
      set
      {
        _dataExporterFilePath = value;
        UpdateControls();
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Total height minus client height is the border and caption size; adding the text box
      // height makes the box fit exactly one line, e.g. 50 - 31 + 20 = 39.
      groupBoxFolder.Height   = groupBoxFolder.Height   - groupBoxFolder.DisplayRectangle.Height   + textBoxFolder.Height;
      groupBoxFileName.Height = groupBoxFileName.Height - groupBoxFileName.DisplayRectangle.Height + textBoxFileName.Height;
    }

    public WyDataExporterFileFormatType FileFormatType
    {
      set { _fileFormatType = value; }
    }

    private void UpdateControls()
    {
      textBoxFolder.Text   = _dataExporterFilePath.CompactFolderPath;
      textBoxFileName.Text = _dataExporterFilePath.CompactFileName;
      try
      {
        // If the factory has no extension for the format, the label keeps its previous text and
        // only a warning is logged.
        labelFileExtension.Text = WyDataExporterFileFormatFactory.GetExtension(_fileFormatType);
      }
      catch (NotImplementedException ex)
      {
        WyBus.WyDal.LogWarning(nameof(WyDataExporterFilePathEditorControl), "NotImplementedException Exception: {0}",
          ex.ToString());
      }
    }

    public WyDataExporterFilePathEditorControl()
    {
      InitializeComponent();
    }

    private void btnBrowseFolder_Click(object sender, EventArgs e)
    {
      FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog
      {
        SelectedPath      = _dataExporterFilePath.ExpandedFolderPath,
        ShowNewFolderButton = true,
      };
      // On OK, the typed file name is read back into the held object first, then UpdateControls
      // rewrites both text boxes from it.
      if( folderBrowserDialog.ShowDialog() == DialogResult.OK)
      {
        _dataExporterFilePath.ExpandedFileName   = textBoxFileName.Text;
        _dataExporterFilePath.ExpandedFolderPath = folderBrowserDialog.SelectedPath;
        UpdateControls();
      }
      folderBrowserDialog.Dispose();
    }

    private void buttonClick(object sender, System.EventArgs e)
    {
      var senderButton = sender as Button;
      if (senderButton != null & _selectedTextBox != null)
      {
        // The tag goes after the selection rather than replacing it, e.g. "abc" with start 1 and
        // length 1 gives 2 and "ab[Date]c"; the focus call returns focus from the button, and the
        // inserted tag is then selected.
        int selectionEnd = _selectedTextBox.SelectionStart + _selectedTextBox.SelectionLength;
        _selectedTextBox.Text = _selectedTextBox.Text.Insert(selectionEnd, senderButton.Text);
        _selectedTextBox.Focus();
        _selectedTextBox.Select(selectionEnd, senderButton.Text.Length);
      }
    }

    private void Focus_Enter(object sender, EventArgs e)
    {
      _selectedTextBox = sender as TextBox;
    }
  }
}
