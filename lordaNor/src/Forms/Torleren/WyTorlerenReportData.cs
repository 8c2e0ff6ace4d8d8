/*
 * Reads angle samples from a measurement database, fits a sine curve to them and derives pitch,
 * roll, sine offset, amplitude and phase. It exposes these as formatted strings and PNG byte
 * arrays that a Crystal report binds to by property name. Header fields such as title, vessel and
 * date have defaults, can be overridden from an XML settings file, and are saved back by SaveXml.
 * The database constructor chains through the XML constructor and then does all the computation.
 * SetupGraph and SetupPolarGraphic fill the on-screen controls, and GetReport later renders those
 * same controls into images for the PDF, printer and CSV outputs.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using ZedGraph;
using Calsaria.Support.Maths;
using Calsaria.Support.Units;
using lordaNor.Controls;
using lordaNor.Elements;
using lordaNor.WyBus;

namespace lordaNor.Forms.Torleren
{
  internal class WyTorlerenReportData
  {
    /// <summary>
    /// Fixed location of a settings file inside the local application data folder.
    /// </summary>
    public static readonly string XmlFilePath = WyConst.DynamLocalApplicationDataFolder + "\\TORLEREN settings.xml";
    public string ExpandedDatabasePath { get; set; }

    #region private constants 
    /// <summary>
    /// The reading constructor and SaveXml both use these names. Changing one side alone stops
    /// saved settings from loading back.
    /// </summary>
    private const string XmlElement_TorlerenAnalyse = "torlerenAnalyse";
    private const string XmlAttr_Title = "title";
    private const string XmlAttr_Vessel = "vessel";
    private const string XmlAttr_Date = "date";
    private const string XmlAttr_Weather = "weather";
    private const string XmlAttr_Sensors = "sensors";
    private const string XmlAttr_Comments = "comments";



    #endregion
    #region private fields
    /// <summary>
    /// Sets the unit and formatting of every angle string produced below. Only the database
    /// constructor assigns it.
    /// </summary>
    private AnglePreset _anglePreset;
    /// <summary>
    /// Measured samples, with x in radians. After the two-point synthesis this holds four points.
    /// </summary>
    private RawValues _rawValues = new RawValues();
    /// <summary>
    /// The fitted curve sampled at each whole degree from 0 to 359, used for plotting.
    /// </summary>
    private RawValues _fittedValues = new RawValues();

    private Fitlin _fitLin;

    /// <summary>
    /// Results of the fit, taken from Fitlin's coefficients. _maximaPhase is kept in radians within
    /// [0, 2π).
    /// </summary>
    private double _sineOffset;
    private double _pitch;
    private double _roll;
    private double _maximaAmplitude;
    private double _maximaPhase;
    #endregion

    public string Title { get; set; }
    public string Title_Vessel { get { return Resources.Strings.Torleren_Vessel; } }
    public string Title_Date { get { return Resources.Strings.Torleren_Date; } }
    public string Title_Weather { get { return Resources.Strings.Torleren_Weather; } }
    public string Title_Sensors { get { return Resources.Strings.Torleren_Sensors; } }
    public string Title_Comments { get { return Resources.Strings.Torleren_Comments; } }
    public string Vessel { get; set; }
    public string Date { get; set; }
    public string Weather { get; set; }
    public string Sensors { get; set; }
    public string Comments { get; set; }

    public string Title_Results { get { return Resources.Strings.Torleren_Title_Results; } }
    public string Title_SineAnalysis { get { return Resources.Strings.Torleren_Title_SineAnalysis; } }
    public string Title_PitchAndRoll { get { return Resources.Strings.Torleren_Title_PitchAndRoll; } }
    public string Title_Roll { get { return Resources.Strings.Torleren_Title_Roll; } }
    public string Title_Pitch { get { return Resources.Strings.Torleren_Title_Pitch; } }
    public string Title_Polar { get { return Resources.Strings.Torleren_Title_Polar; } }
    public string Title_Amplitude { get { return Resources.Strings.Torleren_Title_Amplitude; } }
    public string Title_Yaw { get { return Resources.Strings.Torleren_Title_Yaw; } }
    public string Title_SineOffset { get { return Resources.Strings.Torleren_Title_SineOffset; } }

    public string Description_PitchRoll { get { return Resources.Strings.Torleren_Desc_PitchRoll; } }
    /// <summary>
    /// The report binds to these getters by name, so renaming a property breaks its field in the
    /// layout. Each getter formats a stored number with the angle preset.
    /// </summary>
    public string Roll { get { return Angle.ToString(_roll, _anglePreset, true);} }
    public string Pitch { get { return Angle.ToString(_pitch, _anglePreset, true); } }
    public string Amplitude { get { return Angle.ToString(_maximaAmplitude, _anglePreset, true); } }
    public string SineOffset { get { return Angle.ToString(_sineOffset, _anglePreset, true); } }
    /// <summary>
    /// Yaw ignores the angle preset and always formats the phase in degrees with its own format
    /// settings.
    /// </summary>
    public string Yaw { get { return Angle.ToString(_maximaPhase, AngleUnit.Degree, new UnitFormatSettings(1, 2), false, 1, false, true); } }
    public byte[] PolarGraph { get; private set; }
    public byte[] SineGraph { get; private set; }
    public byte[] PitchRollImage { get; private set; }
    public byte[] PolarImage { get; private set; }

    public string Title_DataPoints { get { return Resources.Strings.Torleren_Title_DataPoints; } }
    public string Title_DataPointsX { get { return Resources.Strings.Torleren_Title_DataPointsX; } }
    /// <summary>
    /// The axis title takes the preset unit's postfix, which the resource string inserts through
    /// its {0} placeholder.
    /// </summary>
    public string Title_DataPointsY { get { return string.Format(Resources.Strings.Torleren_Title_DataPointsY, _anglePreset.AngleUnit.GetPostfix()); } }
    public string DataPointsX
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        // Each x is converted from radians to degrees with two decimals, one per line. After the
        // two-point synthesis the list is 0.00, 90.00, 180.00 and 270.00.
        foreach (double value in _rawValues.XRad)
        {
          sb.Append(string.Format("{0:0.00}\r\n",value*180/Math.PI));
        }
        return sb.ToString();
      }
    }
    public string DataPointsY
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        // Values use the same preset as DataPointsX's neighbours and are joined with AppendLine,
        // giving one line per sample.
        foreach (double value in _rawValues.Y)
        {
          sb.AppendLine( Angle.ToString(value, _anglePreset, false) );
        }
        return sb.ToString();
      }
    }


    /// <summary>
    /// The chained XML constructor loads the header fields first. This constructor then reads the
    /// database, builds the samples, runs the fit and derives every result field.
    /// </summary>
    public WyTorlerenReportData(string xmlFilePath, string expandedDatabasePath, AnglePreset anglePreset) : this(xmlFilePath)
    {
      _anglePreset = anglePreset;
      ExpandedDatabasePath = expandedDatabasePath;

      using (WyVsdbDatabase vsdbDatabase = WyVsdbDatabase.CreateDatabaseForReading(expandedDatabasePath))
      {
        // Only the first measurement configuration is read.
        WyVsdbMeasurementConfiguration configuration = vsdbDatabase.GetMeasurementConfigurations()[0];

        // With one input element, each value name is one sample, spread evenly over a full turn.
        // For example, with 8 names, index 3 gets x = 2π·3/8 = 3π/4, which is 135°.
        if (configuration.InputElements.Count == 1)
        {
          //Variant 1: No offset estimation
          _rawValues = new RawValues(configuration.ValueNames.Count);
          for (int index = 0; index < _rawValues.Count; index++)
          {
            WyAngleData angleData = configuration[configuration.InputElements[0], configuration.ValueNames[index]];
            _rawValues.SetPoint(index, 2*Math.PI*index/_rawValues.Count, angleData.Value);
          }
        }
        else if(configuration.InputElements.Count == 2)
        { 
          //Variant 2:
          _rawValues = new RawValues(2);
          _rawValues.SetPoint(0, 0.0, configuration[configuration.InputElements[0], configuration.ValueNames[0]].Value);
          _rawValues.SetPoint(1, Math.PI/2, configuration[configuration.InputElements[1], configuration.ValueNames[0]].Value);
        }
        
        // Two samples are pinned to 0 and π/2, then mirrored as negated values half a turn later,
        // so the fit gets four points. For example, 1.2 at 0° and 0.5 at 90° become (0°, 1.2),
        // (90°, 0.5), (180°, -1.2) and (270°, -0.5).
        if (_rawValues.Count == 2)
        {
          _rawValues.XRad[0] = 0.0;
          _rawValues.XRad[1] = Math.PI / 2;

          //Some synthesis to get an odd function in 4 points:
          RawValues oddValues = new RawValues(4);
          oddValues.SetPoint(0, _rawValues.XRad[0], _rawValues.Y[0]);
          oddValues.SetPoint(1, _rawValues.XRad[1], _rawValues.Y[1]);
          oddValues.SetPoint(2, _rawValues.XRad[0] + Math.PI, -_rawValues.Y[0]);
          oddValues.SetPoint(3, _rawValues.XRad[1] + Math.PI, -_rawValues.Y[1]);

          _rawValues = oddValues;
        }
         
        // After Fit, A[2] is used as a constant offset, and A[0] and A[1] are combined into
        // amplitude and phase below.
        _fitLin = new Fitlin(_rawValues.XRad, _rawValues.Y, null, Fitlin.SinToApproximate);
        _fitLin.Fit();
        _sineOffset = _fitLin.A[2];

        // The fitted curve is sampled at whole degrees 0 to 359 and stored in radians, like the
        // raw values.
        _fittedValues = new RawValues(360);
        for (int i = 0; i < 360; i++)
        {
          double xFitted = i * Math.PI / 180;
          _fittedValues.SetPoint(i, xFitted, _fitLin.CalculatePoint(xFitted));
        }

        // Pitch and roll are the fitted curve at 0 and at π/2, each with the offset removed.
        _pitch = _fitLin.CalculatePoint(0.0) - _sineOffset;
        _roll = _fitLin.CalculatePoint(Math.PI/2) - _sineOffset;
        // Amplitude is the length of the (A[0], A[1]) vector. For example, A[0] = 3 and A[1] = 4
        // give an amplitude of 5 and a phase of atan2(4, 3) ≈ 0.927 rad, about 53.1°.
        _maximaAmplitude = Math.Sqrt(Math.Pow(_fitLin.A[0], 2) + Math.Pow(_fitLin.A[1], 2));
        _maximaPhase = Math.Atan2(_fitLin.A[1], _fitLin.A[0]);
        // Atan2 returns values in (-π, π], so negative phases are shifted by 2π into [0, 2π). For
        // example, -π/2 becomes 3π/2, which is 270°.
        _maximaPhase = (_maximaPhase < 0) ? (2.0*Math.PI + _maximaPhase) : _maximaPhase;
      }
    }
    /// <summary>
    /// A struct that only holds two array references, so copies of it share the same arrays. Count
    /// is the length of XRad, and Y is assumed to have the same length.
    /// </summary>
    struct RawValues
    {
      /// <summary>
      /// The count of x and y values in <see cref="XRad"/> and <see cref="Y"/>
      /// </summary>
      public int Count { get { return XRad.Length; } }
      /// <summary>
      /// The x values of the raw samples in rad.
      /// </summary>
      public double[] XRad { get; private set; }
      /// <summary>
      /// The y values of the raw samples.
      /// </summary>
      public double[] Y { get; private set; }

      /// <summary>
      /// The call to this() initializes the auto-property backing fields, which C# requires before
      /// a struct constructor can assign the properties.
      /// </summary>
      public RawValues(int size)
        : this()
      {
        XRad = new double[size];
        Y = new double[size];

      }

      public void SetPoint(int i, double x, double y)
      {
        XRad[i] = x;
        Y[i] = y;
      }

      /// <summary>
      /// Builds a new array in degrees for the graph axes and leaves XRad unchanged.
      /// </summary>
      public double[] GetXAsDeg()
      {
        double[] xdeg = new double[XRad.Length];
        for (int i = 0; i < XRad.Length; i++) xdeg[i] = XRad[i] * 180.0 / Math.PI;
        return xdeg;
      }
    }
    /// <summary>
    /// Draws four curves: raw samples as red markers without a line, the fit as a blue line without
    /// markers, a green cross at (phase in degrees, amplitude + offset) marking the peak, and a
    /// dashed horizontal line at the offset from 0° to 360°.
    /// </summary>
    public void SetupGraph(ZedGraphControl zedGraphControl)
    {
      LineItem lineRaw = new LineItem("Raw", _rawValues.GetXAsDeg(), _rawValues.Y, Color.Red, SymbolType.Circle);
      lineRaw.Symbol.Size = 14.0f; lineRaw.Line.IsVisible = false;

      LineItem lineFit = new LineItem("Fitted", _fittedValues.GetXAsDeg(), _fittedValues.Y, Color.Blue, SymbolType.Circle);
      lineFit.Symbol.IsVisible = false;

      LineItem linePolar = new LineItem("Polar", new double[] { 180.0 * _maximaPhase / Math.PI }, new double[] { _maximaAmplitude + _sineOffset }, Color.Green, SymbolType.XCross);
      linePolar.Symbol.Size = 14.0f; linePolar.Line.IsVisible = false;

      LineItem lineSineOffset = new LineItem("Sine Offset", new double[] {0,360}, new double[] { _sineOffset, _sineOffset },  Color.DarkGreen, SymbolType.None,1.0f);
      lineSineOffset.Line.DashOff = 4;
      lineSineOffset.Line.DashOn = 4;
      lineSineOffset.Line.Style = DashStyle.Custom;


      // The curve list is cleared first, so repeated calls replace the curves instead of stacking
      // them.
      zedGraphControl.GraphPane.CurveList.Clear();
      zedGraphControl.GraphPane.CurveList.Add(lineFit);
      zedGraphControl.GraphPane.CurveList.Add(lineRaw);
      zedGraphControl.GraphPane.CurveList.Add(linePolar);
      zedGraphControl.GraphPane.CurveList.Add(lineSineOffset);

      // RestoreScale resets any zoom. The x-axis is then fixed to -10..370 with 30° steps, leaving
      // a margin on both sides of the full turn.
      zedGraphControl.RestoreScale(zedGraphControl.GraphPane);
      zedGraphControl.GraphPane.XAxis.Scale.Min = -10; zedGraphControl.GraphPane.XAxis.Scale.Max = 370;
      zedGraphControl.GraphPane.XAxis.Scale.MajorStep = 30;
      zedGraphControl.Invalidate();
    }

    /// <summary>
    /// Formats an axis value as its distance from the sine offset. For example, with an offset of
    /// 0.2, a value of 1.0 is labeled as 0.8 in the preset's format.
    /// </summary>
    private string Y2Axis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
    {
      return Angle.ToString(val - _sineOffset, _anglePreset, false);
    }

    public void SetupPolarGraphic(WyPolarGraphic polarGraphic)
    {
      // The polar graphic is left unchanged when no fit has been computed.
      if(_fitLin != null) polarGraphic.FitLin = _fitLin;
    }

    public void SetupDataGridView(DataGridView dataGridView)
    {
      dataGridView.Rows.Clear();
      for (int index = 0; index < _rawValues.Count; index++)
      {
        WyDynamAngleFormatPreset angleData = WyAngleFormat.FindAngleFormatPresetByID(1);
        // The row angle is computed from the index, not read from XRad. Four samples give rows at
        // 0, 90, 180 and 270.
        dataGridView.Rows.Add(new object[] { (int)Math.Round(360.0 * index / _rawValues.Count), Angle.ToString(_rawValues.Y[index], _anglePreset, false) });
      }
    }


    #region load and save methods
    /// <summary>
    /// Defaults used when no XML value is loaded. Sensors and Comments are not set here and remain
    /// null.
    /// </summary>
    private WyTorlerenReportData()
    {
      Title = Resources.Strings.Torleren_Title;
      Vessel = Resources.Strings.Torleren_Vessel;
      Date = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
      Weather = Resources.Strings.Torleren_Weather;
    }
    /// <summary>
    /// Any failure here, such as a missing file or invalid XML, is swallowed. Fields set before the
    /// failure keep their new values, and the rest keep the defaults.
    /// </summary>
    public WyTorlerenReportData(string xmlFilePath) : this()
    {
      try
      {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(xmlFilePath);

        // The element name is searched as a child of the document, so it has to be the root
        // element.
        XmlNode balanceNode = xmlDocument.SelectSingleNode(XmlElement_TorlerenAnalyse);

        Title = WyConst.GetXmlAttribute(balanceNode, XmlAttr_Title, Resources.Strings.Torleren_Title);
        Vessel = WyConst.GetXmlAttribute(balanceNode, XmlAttr_Vessel, Resources.Strings.Torleren_Vessel);
        Date = WyConst.GetXmlAttribute(balanceNode, XmlAttr_Date, DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
        Weather = WyConst.GetXmlAttribute(balanceNode, XmlAttr_Weather, Resources.Strings.Torleren_Weather);
        Sensors = WyConst.GetXmlAttribute(balanceNode, XmlAttr_Sensors, "");
        Comments = WyConst.GetXmlAttribute(balanceNode, XmlAttr_Comments, "");

      }
      catch { }
    }

    /// <summary>
    /// Writes a single root element with the six header attributes, replacing any existing file at
    /// that path.
    /// </summary>
    public void SaveXml(string xmlFilePath)
    {
      XmlWriter xmlWriter = new XmlTextWriter(xmlFilePath, Encoding.UTF8);
      xmlWriter.WriteStartDocument();
      xmlWriter.WriteStartElement(XmlElement_TorlerenAnalyse);

      xmlWriter.WriteStartAttribute(XmlAttr_Title);
      xmlWriter.WriteValue(Title);
      xmlWriter.WriteEndAttribute();

      xmlWriter.WriteStartAttribute(XmlAttr_Vessel);
      xmlWriter.WriteValue(Vessel);
      xmlWriter.WriteEndAttribute();

      xmlWriter.WriteStartAttribute(XmlAttr_Date);
      xmlWriter.WriteValue(Date);
      xmlWriter.WriteEndAttribute();

      xmlWriter.WriteStartAttribute(XmlAttr_Weather);
      xmlWriter.WriteValue(Weather);
      xmlWriter.WriteEndAttribute();

      xmlWriter.WriteStartAttribute(XmlAttr_Sensors);
      xmlWriter.WriteValue(Sensors);
      xmlWriter.WriteEndAttribute();

      xmlWriter.WriteStartAttribute(XmlAttr_Comments);
      xmlWriter.WriteValue(Comments);
      xmlWriter.WriteEndAttribute();

      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndDocument();
      xmlWriter.Close();
    }
    #endregion

    #region print and save methods
    /// <summary>
    /// Renders the sine graph and the polar graphic into PNG byte arrays and loads the two resource
    /// pictures. It then binds this object as the report's only data row, so every image property
    /// is set before binding.
    /// </summary>
    private WyTorlerenReport GetReport(ZedGraphControl zedGraphControl, WyPolarGraphic polarGraphic)
    {
      WyTorlerenReport report = new WyTorlerenReport();

      #region AppGraph für Bericht
      // The bitmap size is the placeholder's size divided by 5. For example, 7200 by 3600 becomes
      // 1440 by 720 pixels.
      Size reportDocumentSize = report.GetSizeInTwips("Picture_SineGraph");
      Size bitmapSize = new Size(reportDocumentSize.Width / 5, reportDocumentSize.Height / 5);
      MemoryStream ms = new MemoryStream();

      Bitmap b = new Bitmap(bitmapSize.Width, bitmapSize.Height);
      Graphics g = Graphics.FromImage(b);

      GraphPane graphPane = zedGraphControl.GraphPane;

      // These settings change the pane shared with the on-screen control and stay after printing.
      // Ticks are placed at the sample positions; for example, 4 samples give major steps of 90°
      // and minor steps of 22.5°.
      graphPane.XAxis.Scale.Min = -10; graphPane.XAxis.Scale.Max = 370;
      graphPane.XAxis.Scale.MajorStepAuto = false;
      graphPane.XAxis.Scale.MajorStep = 360.0f / _rawValues.Count;
      graphPane.XAxis.Scale.MinorStepAuto = false;
      graphPane.XAxis.Scale.MinorStep = 360.0f / (_rawValues.Count * 4);

      graphPane.Fill.Color = Color.White;

      // The pane is rendered at 300 dpi into the memory stream as a PNG.
      using (Image graphImage = graphPane.GetImage(bitmapSize.Width, bitmapSize.Height, 300.0f, false))
      {
        graphImage.Save(ms, ImageFormat.Png);
      }
      SineGraph = ms.ToArray();
      g.Dispose();
      b.Dispose();
      #endregion

      #region PolarGraphic für Bericht
      Size controlSize = report.GetSizeInTwips("Picture_PolarGraph");
      // The polar placeholder is divided by 10, not 5, for its bitmap size.
      bitmapSize = new Size(controlSize.Width / 10, controlSize.Height / 10);

      ms = new MemoryStream();

      b = new Bitmap(bitmapSize.Width, bitmapSize.Height);
      g = Graphics.FromImage(b);
      g.PageUnit = GraphicsUnit.Pixel;
      g.Clear(Color.White);

      // The polar graphic draws into the whole bitmap, in pixel units, on a white background.
      polarGraphic.DrawToGraphic(g, new RectangleF(new Point(0, 0), bitmapSize));

      b.Save(ms, ImageFormat.Png);
      PolarGraph = ms.ToArray();
      g.Dispose();
      b.Dispose();
      #endregion

      #region Bilder für Bericht
      // SetImage places each resource picture in its named report object and returns the bytes,
      // which are stored for data binding.
      PitchRollImage = report.SetImage("PitchRollImage", Properties.Resources.imageTorlerenB, 5);
      PolarImage = report.SetImage("PolarImage", Properties.Resources.imageTorlerenA, 5);
      #endregion


      // A one-element array supplies a collection with a single row, so the report renders one
      // record built from this object's properties.
      report.SetDataSource(new[] { this });

     

      return report;
    }

    /// <summary>
    /// Copies a control's client area into a temporary bitmap at its real size, then scales that
    /// bitmap into img.
    /// </summary>
    private static void DrawControlToImage(Control ctrl, Image img)
    {
      Rectangle r = ctrl.ClientRectangle;
      Size size = new Size(img.Width, img.Height);

      using (Bitmap bmp = new Bitmap(r.Width, r.Height, PixelFormat.Format32bppArgb))
      {
        ctrl.DrawToBitmap(bmp, r);
        using (Graphics g = Graphics.FromImage(img))
        {
          g.DrawImage(bmp, new Rectangle(Point.Empty, size));
        }
      }
    }
    /// <summary>
    /// The progress box stays open while the report is built and the save dialog is shown. If the
    /// dialog is cancelled, nothing is exported. A saved PDF is opened with the system's default
    /// handler, and a failure to open it is only logged.
    /// </summary>
    public void PrintToPdf(IWin32Window parentWindow, ZedGraphControl zedGraphControl, WyPolarGraphic polarGraphic)
    {
      PrintingInProgressMessageBox pipMbx = new PrintingInProgressMessageBox();
      pipMbx.Show();

      WyTorlerenReport report = GetReport(zedGraphControl, polarGraphic);

      SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = "PDF|*.pdf" };
      if (saveFileDialog.ShowDialog(parentWindow) == DialogResult.OK)
      {
        report.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, saveFileDialog.FileName);

        if (File.Exists(saveFileDialog.FileName))
        {
          try
          {
            System.Diagnostics.Process.Start(saveFileDialog.FileName);
          }
          catch (Exception exc)
          {
            // no program is registered to show PDF files
            _printError(String.Format("Opening {0} failed: {1}", saveFileDialog.FileName, exc.Message));
          }
        }
      }
      pipMbx.Close();
    }
    /// <summary>
    /// The chosen printer is copied into the report's print options. One uncollated copy is
    /// printed, and start and end pages of 0 mean the whole report.
    /// </summary>
    public void Print(IWin32Window parentWindow, ZedGraphControl zedGraphControl, WyPolarGraphic polarGraphic)
    {
      PrintingInProgressMessageBox pipMbx = new PrintingInProgressMessageBox();
      pipMbx.Show();

      WyTorlerenReport report = GetReport(zedGraphControl, polarGraphic);
      PrintDialog printDialog = new PrintDialog { UseEXDialog = true };
      if (printDialog.ShowDialog(parentWindow) == DialogResult.OK)
      {
        report.PrintOptions.PrinterName = printDialog.PrinterSettings.PrinterName;
        report.PrintToPrinter(1, false, 0, 0);
      }
      pipMbx.Close();
    }
    /// <summary>
    /// Writes the header, the results and the raw samples as semicolon-separated text. Only an
    /// IOException while opening the file is caught; it is logged, shown to the user and ends the
    /// method.
    /// </summary>
    public void saveToCvs(string filePath)
    {
      StreamWriter wr = null;
      try
      {
        wr = new StreamWriter(filePath, false, Encoding.UTF8);
      }
      catch (IOException exc)
      {
        string msg2 = String.Format("Write file {0} failed with error: {1}", filePath, exc.Message);
        _printError(msg2);
        MessageBox.Show(msg2, "Save CSV", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      string sep = ";";
      // The first line, sep=;, tells spreadsheet programs which separator the file uses.
      wr.WriteLine(String.Format("sep={0}", sep));
      // Header values go through _csvField, which quotes them when they contain the separator,
      // quotes or line breaks.
      wr.WriteLine(String.Format("Title{0}{1}", sep, _csvField(Title, sep)));
      wr.WriteLine(String.Format("Vessel{0}{1}", sep, _csvField(Vessel, sep)));
      wr.WriteLine(String.Format("Date{0}{1}", sep, _csvField(Date, sep)));
      wr.WriteLine(String.Format("Weather Measuring Data{0}{1}", sep, _csvField(Weather, sep)));
      wr.WriteLine(String.Format("Sensors{0}{1}", sep, _csvField(Sensors, sep)));
      wr.WriteLine(String.Format("Comments{0}{1}", sep, _csvField(Comments, sep)));
      wr.WriteLine("");

      wr.WriteLine(String.Format("Pitch (offset corrected){0}Roll (offset corrected)", sep));
      // Writes the unit row as "Name;Name;", with a trailing separator.
      wr.WriteLine(String.Format("{1}{0}{1}{0}",sep, _anglePreset.Name));
      string pitch = Angle.ToString(_pitch, _anglePreset, false);
      string roll = Angle.ToString(_roll, _anglePreset, false);
      wr.WriteLine(String.Format("{1}{0}{2}",sep, pitch,roll));
      wr.WriteLine("");

      wr.WriteLine(String.Format("Position (phi){0} Result (alpha, offset corrected)",sep));
      wr.WriteLine(String.Format("DEG{0}{1}", sep, _anglePreset.Name));
      // The phase is written in degrees without a unit suffix. The amplitude uses the preset,
      // matching the "DEG" and preset name in the row above.
      string maxPhi = Angle.ToString(_maximaPhase, AngleUnit.Degree, new UnitFormatSettings(1, 2), false, 1, false, false);
      string maxAlpha = Angle.ToString(_maximaAmplitude, _anglePreset, false);
      wr.WriteLine(String.Format("{1}{0}{2}", sep, maxPhi, maxAlpha));
      wr.WriteLine("");

      wr.WriteLine(String.Format("sinusoffset{0}{1}",sep, _anglePreset.Name));
      string sineoffset = Angle.ToString(_sineOffset, _anglePreset, false);
      wr.WriteLine(String.Format("{0}{1}",sep,sineoffset));
      wr.WriteLine("");

      wr.WriteLine(String.Format("Yaw{0}Inclination",sep));
      wr.WriteLine(String.Format("DEG{0}{1}",sep,_anglePreset.Name));
      // One row per sample: the position computed from the index and the raw measured value, not
      // the fitted one.
      for (int index = 0; index < _rawValues.Count; index++)
      {
        int phi = (int)Math.Round(360.0 * index / _rawValues.Count);
        string alphaFitted = Angle.ToString(_rawValues.Y[index], _anglePreset, false);
        wr.WriteLine(String.Format("{1}{0}{2}", sep, phi, alphaFitted));
      }
      wr.WriteLine("");

      wr.Close();

      // Success is both logged and shown to the user.
      string info = String.Format("CSV file saved: {0}", filePath);
      _printInfo(info);
      MessageBox.Show(info, "CSV saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
    #endregion

    private static void _printInfo(string s)
    {
      WyDal.LogInfo("WyTorlerenReportData", s);
    }
    private static void _printError(string s)
    {
      WyDal.LogError("WyTorlerenReportData", s);
    }
    /// <summary>
    /// Returns null unchanged. A value is quoted only when it contains the separator, a double
    /// quote, CR or LF, and inner quotes are doubled. For example, a;"b" becomes "a;""b""".
    /// </summary>
    private static string _csvField(string s, string sep)
    {
      if (s == null) return s;
      if (!s.Contains(sep) && s.IndexOfAny(new[] { '"', '\r', '\n' }) < 0) return s;
      return "\"" + s.Replace("\"", "\"\"") + "\"";
    }
  }
}
