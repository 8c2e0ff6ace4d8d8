/*
 * Shows a borderless, topmost 640×480 window centered on screen, filled with one splash picture
 * from GetRandomSplashScreen, and closes itself after a timeout. The timer is created in the
 * constructor but started only in OnShown, so the delay counts from the moment the window is
 * displayed. The first tick stops the timer and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Calsaria.Support.Properties;

namespace Calsaria.Support.Forms
{
    using Resources = Calsaria.Support.Properties.Resources;


    public class SplashScreen : System.Windows.Forms.Form
    {
        private Timer _timeoutTimer;

        private System.ComponentModel.IContainer components = null;

        public SplashScreen(Image applicationImage, string applicationString, string applicationVersion, int splashScreenTimeout)
        {
            InitializeComponent();

            // A zero or negative timeout falls back to 1000 ms.
            if (splashScreenTimeout <= 0)
                splashScreenTimeout = 1000; //ms

            _timeoutTimer = new Timer();
            _timeoutTimer.Interval = splashScreenTimeout;
            _timeoutTimer.Tick += _timeoutTimer_Tick;

            Control randomSplashScreenControl = GetRandomSplashScreen(applicationImage, applicationString, applicationVersion);

            Controls.Add(randomSplashScreenControl);
            randomSplashScreenControl.Dock = DockStyle.Fill;


        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _timeoutTimer.Start();
        }

        void _timeoutTimer_Tick(object sender, EventArgs e)
        {
            _timeoutTimer.Stop();
            Close();
        }

        /// <summary>
        /// Chooses by the current clock second modulo 6, so the same second always gives the same
        /// picture; at second 37 the remainder is 1 and Splash_Schaben is used. The point places
        /// the application image, and a negative coordinate is measured from the right or bottom
        /// edge.
        /// </summary>
        public static Control GetRandomSplashScreen(Image applicationImage, string applicationTitle, string applicationVersion)
        {
            int numberOfSplashScreens = 6;

            switch (DateTime.Now.Second % numberOfSplashScreens)
            {
                case 1:
                    return new SplashScreenControlBase(
                                     Resources.Splash_Schaben, new Point(20, 60),
                                     applicationImage,
                                     applicationTitle, applicationVersion);
                case 2:
                    return new SplashScreenControlBase(
                                     Resources.Splash_Zelle, new Point(20, -20),
                                     applicationImage,
                                     applicationTitle, applicationVersion);
                case 3:
                    return new SplashScreenControlBase(
                                     Resources.Splash_Clinos, new Point(20, 60),
                                     applicationImage,
                                     applicationTitle, applicationVersion);
                case 4:
                    return new SplashScreenControlBase(
                                     Resources.Splash_Bridge, new Point(20, 60),
                                     applicationImage,
                                     applicationTitle, applicationVersion);
                case 5:
                    return new SplashScreenControlBase(
                                     Resources.Splash_Wind, new Point(-20, -20),
                                     applicationImage,
                                     applicationTitle, applicationVersion);
                // Remainder 0 uses the Splash_Stausee background.
                case 0:
                default: return new SplashScreenControlBase(
                                     Resources.Splash_Stausee, new Point(-20, -20),
                                     applicationImage,
                                     applicationTitle, applicationVersion);

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting TransparencyKey to the system Control color makes pixels painted in exactly that
        /// color see-through.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SplashScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashScreen";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            this.ResumeLayout(false);
        }

    }
}
