/*
 * Lets the user capture one row of sensor angles per named measuring point, then writes the
 * captured rows to the exporter's file when stopped. Start subscribes to the trigger key and
 * builds the grid, with one column per input element and one row per value name. ExecuteCycle
 * keeps refreshing the row at currentValueIndex with recent samples, StoreNextValue freezes that
 * row and advances, and the back button steps the index back. Stop writes the rows before the
 * index and closes the file, while Terminate only unsubscribes.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using static lordaNor.WyBus.WyDal;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
	partial class WyExportModeControlManual : UserControl, IWyExportModeWindow
	{
		private WyDataExporter _parentDataExporter;
		/// <summary>
		/// Row currently being filled. Rows above it are stored, and once every point is captured
		/// it equals the row count, so it also tells Stop how many rows to write.
		/// </summary>
		private int currentValueIndex = 0;
		
		public WyExportModeControlManual()
		{
			InitializeComponent();
		}

		public void Start(WyDataExporter parentDataExporter)
		{
			_parentDataExporter = parentDataExporter;
			// This registration routes the trigger key to StoreNextValue; Stop and Terminate both
			// deregister the same delegate.
			_parentDataExporter.Program.SensorMapper.registerOnKeyPressed(onTriggerPressed);
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WyExportModeControlManual));
			labelDataExporterName.Text = _parentDataExporter.ElementName;
			// The resource string is a format pattern, and its placeholder receives the compact
			// folder, the file name and the extension of the chosen file format.
			labelFolderName.Text = String.Format(resources.GetString("labelFolderName.Text"), (_parentDataExporter.DataExporterFilePath.CompactFolderPath + "\\" + _parentDataExporter.DataExporterFilePath.CompactFileName + WyDataExporterFileFormatFactory.GetExtension(_parentDataExporter.DataExporterFileFormatType))); ;
			foreach (lordaNor.Elements.InputElements.IWyInputElement item in parentDataExporter.InputElements)
			{
				dataGridView.Columns.Add(item.ElementId.ToString(), item.ElementName);
			}
			// Rows must exist before Rows[i] can take a header, so the count is set first.
			dataGridView.RowCount = _parentDataExporter.ValueNames.NumberOfValues;
			for (int i = 0; i < _parentDataExporter.ValueNames.NumberOfValues; i++)
			{
				dataGridView.Rows[i].HeaderCell.Value = _parentDataExporter.ValueNames[i];
			}
			// With the index at zero this selects the first row as the live one.
			UpdateDataGridColor();
		}

		public void ExecuteCycle(DateTime cycleTime)
		{
			// Once every point is stored the index equals the row count and live refreshing stops.
			if (currentValueIndex < dataGridView.Rows.Count)
			{
				// Takes the smallest sample count over all inputs so the same index is valid for
				// every sampler, and any input with no samples leaves the row unchanged. Example:
				// counts 5, 3 and 4 give 3, so each column shows GetAngleData(2).
				int numberOfAvailableValues = int.MaxValue;
				foreach (lordaNor.Elements.InputElements.IWyInputElement item in _parentDataExporter.InputElements)
				{
					numberOfAvailableValues = Math.Min(numberOfAvailableValues, _parentDataExporter.SamplerElement[item].Count);
				}
				if (numberOfAvailableValues > 0)
				{
					for (int i = 0; i < _parentDataExporter.InputElements.Count; i++)
					{
						dataGridView[i, currentValueIndex].Value = new WyFormattableAngleData(_parentDataExporter,_parentDataExporter.SamplerElement[_parentDataExporter.InputElements[i]].GetAngleData(numberOfAvailableValues - 1));
					}
				}
			}
		}

		public void Stop()
		{
			_parentDataExporter.Program.SensorMapper.deregisterOnKeyPressed(onTriggerPressed);
			panelControls.Enabled = false;
			// Only rows before currentValueIndex are written, so the live row being refreshed is
			// left out.
			for (int i = 0; i < currentValueIndex; i++)
			{
				// The line timestamp ends up as the validity start of the last column visited.
				DateTime timeStamp = DateTime.MinValue;
				WyAngleData?[] values = new WyAngleData?[_parentDataExporter.InputElements.Count];
				for (int j = 0; j < values.Length; j++)
				{
					WyFormattableAngleData fad = dataGridView[j, i].Value as WyFormattableAngleData;
					// A row taken before any value arrived holds no validity: written as no value.
					if (fad != null && fad.AngleData.Validity != null)
					{
						values[j] = fad.AngleData;
						timeStamp = fad.AngleData.Validity.StartTime;
					}
				}
				_parentDataExporter.DataExpoterFileFormat.WriteValueLine(timeStamp, values);
			}
			_parentDataExporter.DataExpoterFileFormat.Close();
		}

		public void Terminate()
		{
			// Only unsubscribes; unlike Stop it neither writes rows nor closes the file.
			_parentDataExporter.Program.SensorMapper.deregisterOnKeyPressed(onTriggerPressed);
		}

		private void buttonNext_Click(object sender, EventArgs e)
		{
			StoreNextValue();
		}

		private void onTriggerPressed()
		{
			StoreNextValue();
		}

		private void StoreNextValue()
		{
			// Set on every call, even when all points are already stored.
			buttonBack.Enabled = true;
			// At the end of the list the call changes no cell and only refreshes the button state
			// and selection.
			if (currentValueIndex < _parentDataExporter.ValueNames.NumberOfValues)
			{
				int numberOfAvailableValues = int.MaxValue;
				foreach (lordaNor.Elements.InputElements.IWyInputElement item in _parentDataExporter.InputElements)
				{
					numberOfAvailableValues = Math.Min(numberOfAvailableValues, _parentDataExporter.SamplerElement[item].Count);
				}
				int i = 0;
				// Columns were added in InputElements order in Start, so the counter i keeps each
				// value under its own sensor.
				foreach (lordaNor.Elements.InputElements.IWyInputElement item in _parentDataExporter.InputElements)
				{
					WyAngleData angleData = numberOfAvailableValues > 0 ? _parentDataExporter.SamplerElement[item].GetAngleData(numberOfAvailableValues - 1) : default(WyAngleData);
					dataGridView[i, currentValueIndex].Value = new WyFormattableAngleData(_parentDataExporter,angleData);
					i++;
				}
				currentValueIndex++;
			}
			// Disables Next after the last point; the back button enables it again.
			if (currentValueIndex == _parentDataExporter.ValueNames.NumberOfValues)
			{
				buttonNext.Enabled = false;
			}
			UpdateDataGridColor();
		}

		private void buttonBack_Click(object sender, EventArgs e)
		{
			buttonNext.Enabled = true;
			if (currentValueIndex > 0)
			{
				// When all points are stored the index is past the last row, so there is no live
				// row to clear. Otherwise the live row is blanked, and the previous stored row
				// becomes live again, to be overwritten by ExecuteCycle.
				if (currentValueIndex < _parentDataExporter.ValueNames.NumberOfValues)
				{
					for (int i = 0; i < _parentDataExporter.InputElements.Count; i++)
					{
						dataGridView[i, currentValueIndex].Value = null;
					}
				}
				currentValueIndex--;
			}
			if (currentValueIndex == 0)
			{
				buttonBack.Enabled = false;
			}
			UpdateDataGridColor();
		}

		private void UpdateDataGridColor()
		{
			int i = 0;
			// Selection marks the live row; when every point is stored no row index matches, so
			// nothing is selected.
			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				row.Selected = (i == currentValueIndex);
				i++;
			}
		}

		private void buttonOpenFolder_Click(object sender, EventArgs e)
		{
			try
			{
				// Opens the folder through the shell; a missing or invalid folder raises
				// Win32Exception, which is ignored.
				System.Diagnostics.Process.Start(_parentDataExporter.DataExporterFilePath.ExpandedFolderPath);
			}
			catch (System.ComponentModel.Win32Exception)
			{
				// Nothing to do: There was no valid folder to open
			}
		}
	}
}
