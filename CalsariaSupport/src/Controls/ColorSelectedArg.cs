namespace Calsaria.Support.Controls
{
    using System;
    using System.Drawing;

    /// <summary>
    /// The colour a ThemeColorPicker user picked.
    /// </summary>
    public class ColorSelectedArg : EventArgs
    {
        public Color Color { get; private set; }

        public ColorSelectedArg(Color color)
        {
            this.Color = color;
        }
    }
}
