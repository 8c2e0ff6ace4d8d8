/*
 * Holds an export file location as a folder and a file name without extension, kept in compact
 * form with placeholders that WyFilePath expands and compresses. The compact form is what gets
 * stored in XML and shown by ToString. The expanded form is rebuilt on every read, so placeholders
 * are resolved anew each time, and the setters compress what they receive. Callers add the
 * extension through GetExpandedFilePath or GetUniqueExpandedFilePath.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;

namespace lordaNor.Elements.OutputElements.UnifiedDataExport
{
    internal class WyDataExporterFilePath
    {
        private const string _XmlNodeName = "DataExporterFilePath";
        private const string _XmlAttributeFolderPath = "FolderPath";
        private const string _XmlAttributeFileName = "FileName";

        private const string _DefaultCompactFolderPath = "[ProjectDir]";
        /// <summary>
        /// Defaults used when no path is given or an XML attribute is missing.
        /// </summary>
        private const string _DefaultCompacFileName = "[Date] [Time] Data Exporter";

        private string _compactFolderPath;
        private string _compactFileName;

        private string Expand(string compactString)
        {
            return WyFilePath.Expand(compactString);
        }

        private string Compress(string expandedString)
        {
            return WyFilePath.Compress(expandedString);
        }

        public string CompactFolderPath
        {
            get { return _compactFolderPath; }
        }

        public string CompactFileName
        {
            get { return _compactFileName; }
        }

        public string ExpandedFolderPath
        {
            // A backslash is always appended, so ExpandedFilePath can join folder and name
            // directly.
            get { return Expand(_compactFolderPath) + "\\"; }
            set { _compactFolderPath = Compress(value); }
        }

        public string ExpandedFileName
        {
            get { return Expand(_compactFileName); }
            set { _compactFileName = Compress(value); }
        }

        public string ExpandedFilePath
        {
            get { return ExpandedFolderPath + ExpandedFileName; }
        }

        public string GetExpandedFilePath(string fileEnding)
        {
            // The ending must contain a dot and is appended as given, for example ".csv"; anything
            // else throws ArgumentException.
            if ((fileEnding == null || fileEnding.Length <= 0) || !fileEnding.Contains(".")) throw new ArgumentException();
            return ExpandedFilePath + fileEnding;
        }

        public string GetUniqueExpandedFilePath(string fileEnding)
        {
            int counter = 0;

            // A missing leading dot is added, so "csv" and ".csv" give the same result.
            if (fileEnding[0] != '.')
            {
                fileEnding = "." + fileEnding;
            }

            while (true)
            {
                string filePath = ExpandedFilePath;

                // The post-increment makes the first try unnumbered and later tries end in 2, 3
                // and so on: if name.csv exists, the result is "name 2.csv". The loop returns only
                // once it finds a name not yet taken.
                if (counter++ > 0)
                {
                    filePath += string.Format(" {0}", counter);
                }

                filePath += fileEnding;

                if (!File.Exists(filePath))
                {
                    return filePath;
                }
            }
        }

        public WyDataExporterFilePath()
        {
            _compactFolderPath = _DefaultCompactFolderPath;
            _compactFileName = _DefaultCompacFileName;
        }

        public WyDataExporterFilePath(string expandedFilePath)
            : this()
        {
            // Null or empty input falls back to the defaults; otherwise the folder and the name
            // without extension are compressed separately.
            if (expandedFilePath == null || !(expandedFilePath.Length > 0))
            {
                _compactFolderPath = _DefaultCompactFolderPath;
                _compactFileName = _DefaultCompacFileName;
            }
            else
            {
                _compactFolderPath = Compress(Path.GetDirectoryName(expandedFilePath));
                _compactFileName = Compress(Path.GetFileNameWithoutExtension(expandedFilePath));
            }
        }

        public WyDataExporterFilePath(WyDataExporterFilePath original)
        {
            _compactFolderPath = original._compactFolderPath;
            _compactFileName = original._compactFileName;
        }

        /// <summary>
        /// Accepts either the DataExporterFilePath node itself or a parent that has one as a direct
        /// child; anything else throws ArgumentException, and missing attributes fall back to the
        /// defaults.
        /// </summary>
        public WyDataExporterFilePath(XmlNode xmlNode)
            : this()
        {
            XmlNode dataExporterFilePathNode = null;

            XmlNode tempNode;
            if (xmlNode.Name.Equals(_XmlNodeName))
            {
                dataExporterFilePathNode = xmlNode;
            }
            else if ((tempNode = xmlNode.SelectSingleNode(_XmlNodeName)) != null)
            {
                dataExporterFilePathNode = tempNode;
            }
            else
            {
                throw new ArgumentException("Invalid XmlNode, must be DataExporterFilePath or its parent");
            }

            _compactFolderPath = WyConst.GetXmlAttribute(dataExporterFilePathNode, _XmlAttributeFolderPath, _DefaultCompactFolderPath);
            _compactFileName = WyConst.GetXmlAttribute(dataExporterFilePathNode, _XmlAttributeFileName, _DefaultCompacFileName);
        }

        public void StoreToXml(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(_XmlNodeName);
            // Only the compact forms are written, so saved projects keep their placeholders.
            xmlTextWriter.WriteAttributeString(_XmlAttributeFolderPath, _compactFolderPath);
            xmlTextWriter.WriteAttributeString(_XmlAttributeFileName, _compactFileName);
            xmlTextWriter.WriteEndElement();
        }

        public override string ToString()
        {
            StringBuilder filePath = new StringBuilder(CompactFolderPath);
            // Avoids a doubled backslash when the compact folder already ends with one.
            if (!CompactFolderPath.EndsWith("\\")) filePath.Append("\\");
            filePath.Append(CompactFileName);
            return filePath.ToString();
        }
    }
}
