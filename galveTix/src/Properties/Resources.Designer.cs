namespace galveTix.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("galveTix.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Bitmap img_dialog_cancel_24x24
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_dialog_cancel_24x24", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap img_email
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_email", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap img_save
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_save", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap img_show
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_show", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap calsaria_logo
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("calsaria_logo", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap calsaria_logo_background_grey
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("calsaria_logo_background_grey", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap calsaria_logo_reverse
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("calsaria_logo_reverse", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap calsaria_logo_white
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("calsaria_logo_white", resourceCulture); }
        }
    }
}
