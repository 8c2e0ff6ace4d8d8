namespace Calsaria.Support.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Calsaria.Support.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap arrows_down {
            get {
                object obj = ResourceManager.GetObject("arrows_down", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap arrows_left {
            get {
                object obj = ResourceManager.GetObject("arrows_left", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap arrows_right {
            get {
                object obj = ResourceManager.GetObject("arrows_right", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap arrows_up {
            get {
                object obj = ResourceManager.GetObject("arrows_up", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Bluetooth_16 {
            get {
                object obj = ResourceManager.GetObject("Bluetooth_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap ColorPicker_256 {
            get {
                object obj = ResourceManager.GetObject("ColorPicker_256", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Licence_Dinkey_NoDongle {
            get {
                return ResourceManager.GetString("Licence_Dinkey_NoDongle", resourceCulture);
            }
        }
        
        internal static string Licence_Dinkey_WrongDongle {
            get {
                return ResourceManager.GetString("Licence_Dinkey_WrongDongle", resourceCulture);
            }
        }
        
        internal static string Licence_Full {
            get {
                return ResourceManager.GetString("Licence_Full", resourceCulture);
            }
        }
        
        internal static string Licence_Info {
            get {
                return ResourceManager.GetString("Licence_Info", resourceCulture);
            }
        }
        
        internal static string Licence_Status_DotDmFileNotFound {
            get {
                return ResourceManager.GetString("Licence_Status_DotDmFileNotFound", resourceCulture);
            }
        }
        
        internal static string Licence_Status_ErrorNumber {
            get {
                return ResourceManager.GetString("Licence_Status_ErrorNumber", resourceCulture);
            }
        }
        
        internal static string Licence_Status_Expired {
            get {
                return ResourceManager.GetString("Licence_Status_Expired", resourceCulture);
            }
        }
        
        internal static string Licence_Status_Never {
            get {
                return ResourceManager.GetString("Licence_Status_Never", resourceCulture);
            }
        }
        
        internal static string Licence_Status_NoError {
            get {
                return ResourceManager.GetString("Licence_Status_NoError", resourceCulture);
            }
        }
        
        internal static string Licence_Status_NoLicence {
            get {
                return ResourceManager.GetString("Licence_Status_NoLicence", resourceCulture);
            }
        }
        
        internal static string Licence_Status_ProductKeyNotEntered {
            get {
                return ResourceManager.GetString("Licence_Status_ProductKeyNotEntered", resourceCulture);
            }
        }
        
        internal static string Licence_Status_ProgramNotProtected {
            get {
                return ResourceManager.GetString("Licence_Status_ProgramNotProtected", resourceCulture);
            }
        }
        
        internal static string Licence_Status_Refreshing {
            get {
                return ResourceManager.GetString("Licence_Status_Refreshing", resourceCulture);
            }
        }
        
        internal static string Licence_Status_TooManyInstallations {
            get {
                return ResourceManager.GetString("Licence_Status_TooManyInstallations", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap SerialPort_16 {
            get {
                object obj = ResourceManager.GetObject("SerialPort_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Splash_Bridge {
            get {
                object obj = ResourceManager.GetObject("Splash_Bridge", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Splash_Clinos {
            get {
                object obj = ResourceManager.GetObject("Splash_Clinos", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Splash_Radar {
            get {
                object obj = ResourceManager.GetObject("Splash_Radar", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Splash_Schaben {
            get {
                object obj = ResourceManager.GetObject("Splash_Schaben", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Splash_Stausee {
            get {
                object obj = ResourceManager.GetObject("Splash_Stausee", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Splash_Wind {
            get {
                object obj = ResourceManager.GetObject("Splash_Wind", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Splash_Zelle {
            get {
                object obj = ResourceManager.GetObject("Splash_Zelle", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Unknown_16 {
            get {
                object obj = ResourceManager.GetObject("Unknown_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap USB_16 {
            get {
                object obj = ResourceManager.GetObject("USB_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
