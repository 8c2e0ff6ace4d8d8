/*
 * Paints a splash picture: a background image stretched over the control, an application image in
 * a 160×119 box, the title centered at the top and the version at the bottom-left. Each text sits
 * on a half-transparent white band. Every property setter except BackgroundColor and CloseOnClick
 * calls Invalidate, so the change is repainted. A click closes the window when the direct parent
 * is a Form and CloseOnClick is true, which is the default.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Calsaria.Support.Forms
{
 class SplashScreenControlBase : Control
 {
     #region public members

     public Image SplashScreenBackgroundImage
  {
      get
      {
          return _splashScreenBackgroundImage;
      }
      set
      {
       _splashScreenBackgroundImage=value;
       Invalidate();
      }
  }

  public Image ApplicationImage
  {
      get
      {
          return _applicationImage;
      }
      set
      {
          _applicationImage=value;
          Invalidate();
      }
  }   

  /// <summary>
  /// Negative coordinates are measured from the right or bottom of a fixed 640×480 area, not the
  /// control's actual size. Example: (-20, -20) with the 160×119 box gives x = 640 - 20 - 160 = 460
  /// and y = 480 - 20 - 119 = 341, which leaves 20 pixels to the right and bottom edges. Positive
  /// values are used as they are.
  /// </summary>
  public System.Drawing.Point ApplicationImageLocation
  {
      get
      {
       var x = _applicationImageRectangle.X;
       var y = _applicationImageRectangle.Y;
       if (x < 0) x = 640 + x - _applicationImageRectangle.Width;
       if (y < 0) y = 480 + y - _applicationImageRectangle.Height;
       return new System.Drawing.Point(x,y);
      }
      set
      {
          _applicationImageRectangle.Location=value;
          Invalidate();
      }
  }

  public System.Drawing.Size ApplicationImageSize
  {
      get
      {
          return _applicationImageRectangle.Size;
      }
      set
      {
          _applicationImageRectangle.Size=value;
          Invalidate();
      }
  }

     public System.Drawing.Font ApplicationTitleFont
     {
         get
         {
             return _applicationTitleFont;
         }
         set
         {
             _applicationTitleFont = value;
             Invalidate();
         }
     }
  public String ApplicationTitle
  {
      get
      {
          return _applicationTitle;
      }
      set
      {
          _applicationTitle=value;
          Invalidate();
      }
  }

  public String ApplicationVersion
  {
      get
      {
       return _applicationVersion;
      }
      set
      {
          _applicationVersion=value;
          Invalidate();
      }
  }

  public System.Drawing.Color BackgroundColor
  {
      get { return _backgroundColor; }
      set { _backgroundColor = value; }
  }

  #endregion
  #region constructors
  public SplashScreenControlBase(Image splashBackground,System.Drawing.Point applicationImageLocation,Image applicationImage, String applicationTitle, String applicationVersion )
  {
   InitializeComponent();
    
   // The title uses the control's font family at 24 points, bold; the version text uses Font
   // unchanged.
   ApplicationTitleFont = new Font(Font.FontFamily, 24, FontStyle.Bold);
   _splashScreenBackgroundImage = splashBackground;
   _applicationImage= applicationImage;
   // Every application image is drawn into this 160×119 box, whatever its own size.
   _applicationImageRectangle=new Rectangle(applicationImageLocation,new Size(160,119));
   _applicationTitle=applicationTitle;
   _applicationVersion=applicationVersion;
   Click+=SplashScreenControlBase_Click;
  }
  #endregion   
   
  #region protected members

  protected override void OnPaint(PaintEventArgs pe)
  {
   Graphics graphics = pe.Graphics;
      var bkgColor = new SolidBrush(_backgroundColor);
      graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
      // The background is drawn first, stretched to the control size, so everything after it lands
      // on top.
      if (_splashScreenBackgroundImage!=null)
          graphics.DrawImage(_splashScreenBackgroundImage,0,0,Width,Height);
      if (_applicationImage != null)
      {
       graphics.DrawImage(_applicationImage,new Rectangle(ApplicationImageLocation,ApplicationImageSize));
      }

     if (_applicationTitle != null)
     {
         var titleSize = graphics.MeasureString(_applicationTitle, ApplicationTitleFont);
         // Centers the title horizontally at the top edge; the band behind it covers exactly the
         // measured text size.
         var titlePosition = new PointF((Width - titleSize.Width) / 2, 0);
         graphics.FillRectangle(bkgColor, new RectangleF(titlePosition,titleSize));
        using (var foreBrush = new SolidBrush(ForeColor)) graphics.DrawString(_applicationTitle, ApplicationTitleFont, foreBrush, titlePosition); 
     }
     if (_applicationVersion != null)
     {
      // ToSize truncates the measured size, and the version is placed so its bottom touches the
      // control's bottom edge.
      var size = graphics.MeasureString(_applicationVersion, Font).ToSize();
         var versionPosition = new PointF(0,Height-size.Height);
      graphics.FillRectangle(bkgColor,new RectangleF(versionPosition,size));
      using (var foreBrush = new SolidBrush(ForeColor)) graphics.DrawString(_applicationVersion, Font, foreBrush, versionPosition);
     }
      bkgColor.Dispose();
  }

  protected override void Dispose(bool disposing)
  {
      if (disposing && (components != null))
      {
          components.Dispose();
      }
      base.Dispose(disposing);
  }
  #endregion
   #region handles

     public bool CloseOnClick
     {
         get { return _closeOnClick; }
         set { _closeOnClick = value; }
     }

     #endregion
   #region private methodes
   private void SplashScreenControlBase_Click(object sender, EventArgs e)
   {
    if (_closeOnClick)
    {
        // Only a direct parent counts; inside another container the click does nothing.
        var form = Parent as Form;
        if (form!=null) form.Close();
    }
   }

   private void InitializeComponent()
   {
       components = new System.ComponentModel.Container();
   }
  #endregion
  #region private fields

     /// <summary>
     /// An alpha of 127 out of 255 makes the text bands about half transparent.
     /// </summary>
     private Color _backgroundColor = Color.FromArgb(127,Color.White);

     private Image _splashScreenBackgroundImage;
     private Image _applicationImage;
     private Rectangle _applicationImageRectangle;

     private Font _applicationTitleFont;
     private String _applicationTitle;
     private String _applicationVersion;
     private bool _closeOnClick=true;

     private System.ComponentModel.IContainer components;
  #endregion



 }
}
