/*
 * Supplies the UI with status images, element icons, action images, a busy animation and a cursor
 * bitmap, drawn from two sources: the typed Properties.Resources members and files embedded as
 * manifest resources in this assembly. Manifest files are addressed by a dotted prefix plus a file
 * name and read through the one shared Assembly cached by the static constructor. GetElementIcon
 * maps an element's runtime type to one of the per-icon getters through an ordered chain of type
 * tests. The manifest getters that return an Image build a new Bitmap on every call, and nothing
 * here disposes it.
 */
using System;
using System.Drawing;
using System.Reflection;

using lordaNor.Elements;
using lordaNor.Elements.InputElements;
using lordaNor.Elements.OutputElements;
using lordaNor.Elements.OutputElements.Printing;
using lordaNor.Elements.OutputElements.DisplayElements;
using lordaNor.Elements.SamplerElements;

namespace lordaNor.Resources
{
    internal static class ResourcesHelper
    {
        /// <summary>
        /// Manifest resource names join the root namespace and folder path with dots, so each name
        /// built below resolves only if a file with exactly that name sits in that folder. For an
        /// unknown name GetManifestResourceStream returns null, and constructing a Bitmap from null
        /// throws.
        /// </summary>
        private const string ResourcesPath = "lordaNor.Resources.";
        private const string PngResourcesPath = "lordaNor.Resources.PNG.";
        private const string GifResourcesPath = "lordaNor.Resources.GIF.";

        private static Assembly assembly;

        static ResourcesHelper()
        {
            // Cached once so every getter reads from the assembly that holds this code, which is
            // also where the embedded images live.
            assembly = Assembly.GetExecutingAssembly();
        }

        #region global images

        /// <summary>
        /// The status images come from the typed resources rather than manifest streams, so no name
        /// strings or stream handling are involved.
        /// </summary>
        public static Bitmap GetStatusIconHalted()
        {
                return Properties.Resources.stateHalted;
        }

        public static Bitmap GetStatusIconConnecting()
        {
                return Properties.Resources.stateConnecting;
        }

        public static Image GetStatusIconRunning()
        {
            return Properties.Resources.stateRunning;
        }

        public static Image GetStatusIconReady()
        {
            return Properties.Resources.stateReady;
        }

        public static Image GetStatusIconError()
        {
            return Properties.Resources.stateError;
        }

        /// <summary>
        /// Null gets the noElement placeholder, while a non-null element of an unlisted type
        /// returns null, so callers must handle a null image. The tests run top to bottom and the
        /// first match wins; because "is" also matches subclasses, the order decides the icon when
        /// one listed type derives from another. For example, a WyChart fails eight tests before
        /// matching the ninth.
        /// </summary>
        public static Image GetElementIcon (IWyDynamElement element)
        {
            if (element == null)
            {
                return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "noElement" + ".png"));
            }
            else if (element is WySensorAngle)
            {
                return GetSensorIcon();
            }
            else if (element is WySensorTemperature)
            {
                return GetSensorTemperatureIcon();
            }
            else if (element is WyConstant)
            {
                return GetConstantIcon();
            }
            else if (element is WyValueImporter)
            {
                // A value importer shares the value-reader icon.
                return GetValueReaderIcon();
            }
            else if (element is WyAddition)
            {
                return GetAdditionIcon();
            }
            else if (element is WySubtraction)
            {
                return GetSubtractionIcon();
            }
            else if (element is WyMovingAverage)
            {
                return GetMovingAverageIcon();
            }
            else if (element is WyStartStopSampler)
            {
                return GetSamplerIcon();
            }
            else if (element is WyChart)
            {
                return GetChartIcon();
            }
            else if (element is WyCustomWindow)
            {
                return GetCustomWindowIcon();
            }
            else if (element is WyBarGraphDisplay)
            {
                return GetBarIcon();
            }
            else if (element is WyNumericDisplay)
            {
                // A numeric display uses the general label icon, while WyTextLabel below has its
                // own.
                return GetLabelIcon();
            }
            else if (element is WyTextLabel)
            {
                return GetTextLabelIcon();
            }
            else if (element is WyImage)
            {
                // WyImage elements are shown with the iconCompany typed resource returned by
                // GetImageIcon.
                return GetImageIcon();
            }
            else if (element is WyListReport)
            {
                return GetListReportIcon();
            }
            else return null;
        }

        /// <summary>
        /// This is separate from the noElement image that GetElementIcon returns for a null
        /// element.
        /// </summary>
        public static Image GetEmptyIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "Control_Empty" + ".png"));
        }

        public static Image GetImageIcon()
        {
            return Properties.Resources.iconCompany;
        }

        public static Image GetSensorIcon()
        {
            // The stream is not disposed because GDI+ requires the source stream to stay open for
            // the whole life of a Bitmap built from it.
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementSensor" + ".png"));
        }

        public static Image GetSensorTemperatureIcon()
        {
            return Properties.Resources.elementSensorTemperature;
        }

        public static Image GetConstantIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "Control_Constant" + ".png"));
        }

        public static Image GetSubtractionIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementSubtraction" + ".png"));
        }

        public static Image GetAdditionIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementAddition" + ".png"));
        }

        public static Image GetMovingAverageIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "Control_MovingAverage" + ".png"));
        }

        public static Image GetCsvIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "Control_Csv" + ".png"));
        }

        public static Image GetBarIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "Control_Bar" + ".png"));
        }

        public static Image GetChartIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementChart" + ".png"));
        }

        public static Image GetLabelIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementLabel" + ".png"));
        }

        public static Image GetTextLabelIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementTextLabel" + ".png"));
        }

        public static Image GetCustomWindowIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "Control_Window" + ".png"));
        }
        
        public static Image GetValueSaverIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementValueSaver" + ".png"));
        }

        public static Image GetSingleValueSaverIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementSingleValueSaver" + ".png"));
        }

        public static Image GetMultiValueSaverIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementMultiValueSaver" + ".png"));
        }

        public static Image GetValueReaderIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementValueReader" + ".png"));
        }

        public static Image GetSerialPortIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementSerialPort" + ".png"));
        }

        public static Image GetSamplerIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementSampler" + ".png"));
        }

        public static Image GetListReportIcon()
        {
            return new Bitmap(assembly.GetManifestResourceStream(PngResourcesPath + "elementListPrinter" + ".png"));
        }
        
        /// <summary>
        /// The GIF is read from its own folder prefix, and its stream is likewise left open, since
        /// the Bitmap may read it again while the animation advances frames.
        /// </summary>
        public static Image GetBusyAnimation()
        {
            return new Bitmap(assembly.GetManifestResourceStream(GifResourcesPath + "animationBusy" + ".gif"));
        }

        /// <summary>
        /// Returns a raw GDI bitmap handle rather than an Image, decoding the .ico from the root
        /// prefix instead of the PNG folder.
        /// </summary>
        public static IntPtr GetCursorClone()
        {
            using (var stream = assembly.GetManifestResourceStream(ResourcesPath + "cursorClone" + ".ico"))
            using (var bitmap = new Bitmap(stream))
            {
                // GetHbitmap copies the pixels into a new GDI object, so the handle stays valid
                // after the using blocks dispose the stream and the managed Bitmap. The caller
                // owns the handle and must free it with DeleteObject.
                return bitmap.GetHbitmap();
            }
        }

        public static Image GetActionClone()
        {
            // The action images sit at the root prefix, not in the PNG folder.
            return new Bitmap(assembly.GetManifestResourceStream(ResourcesPath + "actionClone" + ".png"));
        }

        public static Image GetActionDelete()
        {
            // The delete action reuses the buttonSubtract image.
            return new Bitmap(assembly.GetManifestResourceStream(ResourcesPath + "buttonSubtract" + ".png"));
        }

        public static Image GetActionAdd()
        {
            return new Bitmap(assembly.GetManifestResourceStream(ResourcesPath + "buttonAdd" + ".png"));
        }


        #endregion
    }
}
