/*
 * Editor for a sensor device Id property. It hosts one WySelectSensorControl, built from the
 * active project's sensor mapper, passes the property's string value in through SetValue, and
 * returns the control's SensorDeviceId wrapped in a Result from GetValue.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


using lordaNor.Elements;
using lordaNor.Resources;
using lordaNor.Forms.Editor.Attributes;


namespace lordaNor.Forms.Editor.Editors
{
  /// <summary>
  /// Provides the value for sensor elements
  /// </summary>
  class WySelectSensorEditor : WyUserControlEditorBase
  {
    /// <summary>
    /// The control is made once per editor and stays bound to the mapper of the project that was
    /// active at construction.
    /// </summary>
    public WySelectSensorEditor()
      : base(new WySelectSensorControl(WyProject.ActiveProject.SensorMapper))
    {
      WySelectSensorControl wssc = _control as WySelectSensorControl;
      

      if (wssc != null)
      {
        // Routes the control's OK and double-click to the base editor's CloseDropDown.
        wssc.CloseDropDown += new CloseDropDownHandler(CloseDropDown);
      }

    }


    public override void SetValue(System.Windows.Forms.Control control, object value, object parent)
    {
      WySelectSensorControl wssc = control as WySelectSensorControl;
      // A value that is not a string becomes a null device Id.
      string deviceId = value as string;

      if(wssc != null)
      {
        wssc.SensorDeviceId = deviceId;
      }
    }

    public override Result GetValue(System.Windows.Forms.Control control)
    {
      WySelectSensorControl wssc = control as WySelectSensorControl;
      if (wssc != null)
      {
        return new Result(wssc.SensorDeviceId);
      }

      return new Result(null);
    }
  }
}
