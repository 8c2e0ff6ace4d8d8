/*
 * Fills, measures and resizes named objects in a Crystal Reports definition, and renders an image
 * sized to fit one of them. Every lookup goes by name through a ReportObjects collection. The text
 * and size helpers catch any exception and log it as a warning through WyDal.LogWarning, then
 * report failure with false or Size.Empty instead of throwing. SetImage calls GetSizeInTwips to
 * learn the target box, so a missing object reaches it as an empty size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using lordaNor.WyBus;

namespace lordaNor
{
    /// <summary>
    /// Classe con metodi di utilita su ReportDocument e ReportClass
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class CrystalReportsExtensions
    {
        /// <summary>
        /// Imposta il testo di un TextObject, inserisce gli argomenti nella stringa passata.
        /// </summary>
        public static bool SetText(this ReportClass reportClass, string reportObjectName, string text, params object[] args)
        {
            // A name that finds no object, or an object that is not a TextObject, falls through to
            // false; if the lookup throws instead, the catch logs it and also ends in false.
            try
            {
                if (reportClass.ReportDefinition.ReportObjects[reportObjectName] is TextObject textObject)
                {
                    // Composite formatting applies: text "Page {0}" with args (3) gives "Page 3",
                    // while a placeholder with no matching argument throws FormatException, which
                    // is logged and makes the method return false with the text unchanged.
                    textObject.Text = string.Format(text, args);
                    return true;
                }
            }
            catch (Exception exc)
            {
                WyDal.LogWarning(nameof(CrystalReportsExtensions), "Unhandled Exception: {0}", exc.ToString());
            }

            return false;
        }

        /// <summary>
        /// Imposta il testo di un TextObject, inserisce gli argomenti nella stringa passata.
        /// </summary>
        public static bool SetText(this Section section, string reportObjectName, string text, params object[] args)
        {
            try
            {
                // Same lookup as the ReportClass overload, but it only searches the objects of
                // this one section.
                if (section.ReportObjects[reportObjectName] is TextObject textObject)
                {
                    textObject.Text = string.Format(text, args);
                    return true;
                }
            }
            catch (Exception exc)
            {
                WyDal.LogWarning(nameof(CrystalReportsExtensions), "Unhandled Exception: {0}", exc.ToString());
            }

            return false;
        }

        /// <summary>
        /// Ritorna la dimensione in twips di un ReportObject
        /// </summary>
        public static Size GetSizeInTwips(this ReportClass reportClass, string reportObjectName)
        {
            try
            {
                var reportObject = reportClass.ReportDefinition.ReportObjects[reportObjectName];
                if (reportObject != null)
                {
                    // Width and Height are taken as they are, in twips, with no conversion.
                    return new Size(reportObject.Width, reportObject.Height);
                }
            }
            catch (Exception exc)
            {
                WyDal.LogWarning(nameof(CrystalReportsExtensions), "Unhandled Exception: {0}", exc.ToString());
            }
            // Size.Empty (0 x 0) stands for both a missing object and a failed lookup, so callers
            // cannot tell them apart.
            return Size.Empty;
        }

        /// <summary>
        /// Imposta la dimensione in twips di un ReportObject
        /// </summary>
        public static bool SetSizeInTwips(this ReportClass reportClass, string reportObjectName, Size size)
        {
            try
            {
                var reportObject = reportClass.ReportDefinition.ReportObjects[reportObjectName];
                if (reportObject != null)
                {
                    reportObject.Height = size.Height;
                    reportObject.Width = size.Width;
                    return true;
                }
            }
            catch (Exception exc)
            {
                WyDal.LogWarning(nameof(CrystalReportsExtensions), "Unhandled Exception: {0}", exc.ToString());
            }
            return false;
        }

        /// <summary>
        /// Ridimensiona l'immagine originale alla dimensione del ReportObject (twips divisi per pixelSize)
        /// ritorna il binario dell'immagine ridimensionata e rispettando gli aspectRatio
        /// </summary>
        public static byte[] SetImage(this ReportClass reportClass, string reportObjectName, Image originalImage, int pixelSize)
        {
            // pixelSize is twips per output pixel and must not be zero; integer division
            // truncates, so 3000 x 1500 twips with pixelSize 15 gives a 200 x 100 bitmap. An empty
            // size yields a zero-sized Bitmap, which its constructor rejects, and nothing in this
            // method catches exceptions.
            var size = GetSizeInTwips(reportClass, reportObjectName);
            size = new Size(size.Width / pixelSize, size.Height / pixelSize);

            using (var image = new Bitmap(size.Width, size.Height))
            using (var newgc = Graphics.FromImage(image))
            {
                var newSize = size;

                // Both ratios are height over width; only the dimension that would overflow the box is
                // shrunk, so the image keeps its proportions.
                var origAspectRatio = (float)originalImage.Height / (float)originalImage.Width;
                var newAspectRatio = (float)size.Height / (float)size.Width;

                // Example: a 400 x 400 source (ratio 1.0) going into the 200 x 100 box (ratio 0.5) is
                // relatively taller, so height stays 100 and width becomes 100 / 1.0 = 100.
                if (origAspectRatio > newAspectRatio)
                {
                    newSize.Width = (int)(size.Height / origAspectRatio);
                }
                else
                {
                    newSize.Height = (int)(size.Width * origAspectRatio);
                }
                // The white fill shows in the bars left on either side of the scaled image.
                newgc.Clear(Color.White);
                // Centering offsets for the example: (200 - 100) / 2 = 50 horizontally and (100 - 100)
                // / 2 = 0 vertically.
                newgc.DrawImage(originalImage, (image.Width - newSize.Width) / 2, (image.Height - newSize.Height) / 2, newSize.Width, newSize.Height);
                var mStream = new MemoryStream();
                // Returns PNG bytes for the caller to use; the report object itself is not changed
                // here.
                image.Save(mStream, ImageFormat.Png);
                return mStream.ToArray();
            }
        }
    }
}
