/*
 * Splash variant with the radar background and the application image at a fixed (450, 350).
 */
using System.Drawing;
using Calsaria.Support.Properties;

namespace Calsaria.Support.Forms
{
    using Resources = Calsaria.Support.Properties.Resources;

 class SplashScreenControl_Radar : SplashScreenControlBase
 {
  public SplashScreenControl_Radar(Image applicationImage, string applicationTitle, string applicationVersion) : base(Resources.Splash_Radar, new Point(450, 350), applicationImage, applicationTitle, applicationVersion)
  {
    
  }    
 }
}
