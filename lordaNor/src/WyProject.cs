/*
 * Holds one measuring project: its list of programs, the sensor mapper, the editor lock with its
 * password hash and the angle-format preset, all loaded from and saved to an XML project file. One
 * instance at a time is the static active project, and constructors may set it before loading.
 * Loading reads the root attributes, backs up and rewrites files of older format versions, then
 * lets the sensor mapper and WyProgram read their own child elements. Save writes the same
 * attributes and asks them to write theirs in the same order. Edits call SetProjectChanged, and a
 * successful Save clears that flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using lordaNor.Forms;
using lordaNor.Resources;
using Calsaria.Support.Units;
using lordaNor.WyBus;

namespace lordaNor {
    public class WyProject : IWyAngleFormatProvider {
        private const string XmlProjectNode = "dynamProject";
        private const string XmlAttrName = "name";
        private const string XmlAttrDescription = "description";
        private const string XmlAttrEditorLocked = "editorLocked";
        /// <summary>
        /// This attribute holds the hex text produced by ComputeHash, never the password itself.
        /// </summary>
        private const string XmlAttrEditorPassword = "editorPasswordSHA256";
        private const string XmlAttrAngleFormatPresetId = "angleFormatPresetId";
        private const string XmlAttrDypVersion = "dypVersion";
        private const string XmlAttrTorlerenButton = "showTorlerenButton";

        private const string MasterEditorUnlockPassword =
            "<MASTER_EDITOR_UNLOCK_PASSWORD>"; // Password for the master override to unlock the editor for the project. Can be used if user forget's the password.

        public const DynamProjectFileVersion DYP_CURRENT_VERSION = DynamProjectFileVersion.V2_0_0;

        private string _projectFilePath;
        private static WyProject _activeProject;
        private WySensorMapper _deviceMapper = null;
        private bool _programChanged;
        private WyDynamAngleFormatPreset _angleFormatPreset;

        public WySensorMapper SensorMapper {
            get { return _deviceMapper; }
        }

        public string Name {
            get { return Path.GetFileNameWithoutExtension (FilePath); }
        }

        public string Description { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>
        /// SHA-256 hash of password.  If a password-protected project has been loaded,
        /// this is set from the project.
        /// </summary>
        public string Password { get; set; }

        public bool ShowTorlerenAnalyseButton { get; set; }

        public string SelectedAngleFormatPostfix {
            get { return AngleFormatPreset.AngleUnit.GetPostfix (); }
        }

        /// <summary>
        /// Setting the active project clears the WyFilePath override, so [ProjectDir] follows the
        /// new project.
        /// </summary>
        public static WyProject ActiveProject {
            get { return _activeProject; }
            set {
                _activeProject = value;
                WyFilePath.ProjectDirectory = null;
            }
        }

        public string FilePath {
            get { return _projectFilePath; }
        }

        public string FileNameNoExtension {
            get { return Path.GetFileNameWithoutExtension (FilePath); }
        }

        /// <summary>
        /// Returns the folder named after the project file and placed beside it, e.g.
        /// C:\Data\Demo.dyp gives C:\Data\Demo; it is an empty string when no path is set.
        /// </summary>
        public string ProjectDir {
            get { 
                if (_projectFilePath != null && _projectFilePath.Length > 0) 
                    return Path.GetDirectoryName (_projectFilePath) + "\\" + Path.GetFileNameWithoutExtension (_projectFilePath);
                else
                    return string.Empty;
            }
        }

        public List<WyProgram> Programs { get; private set; }

        /// <summary>
        /// DefaultProject is zero, so it cannot be tested as a flag; the constructor's switch
        /// matches exact values only.
        /// </summary>
        [Flags]
        public enum CreationParameter {
            DefaultProject = 0,
            DummyProject = 1,
            ForceActive = 2
        }

        public WyProject (CreationParameter creationParameter) {
            _deviceMapper = new WySensorMapper ();

            // ForceActive on its own or together with DummyProject (values 2 and 3) matches no
            // case, which leaves the file path null.
            switch (creationParameter) {
                case CreationParameter.DefaultProject:
                    // A plain default project becomes active only when no project is active yet.
                    if (ActiveProject == null)
                        ActiveProject = this;

                    _projectFilePath = Path.Combine (WyConst.DynamProjectsFolder, "New Project.dyp");
                    break;
                case CreationParameter.DummyProject:
                    // The implications of that on the process are not known yet.
                    _projectFilePath = "";
                    break;
            }

            if ((creationParameter & CreationParameter.ForceActive) == CreationParameter.ForceActive) {
                ActiveProject = this;
            }

            Description = string.Format (Strings.Project_DefaultDescription, DateTime.Now.ToString ());
            IsLocked = false;
            Password = "";
            _angleFormatPreset = null;

            // Every new project starts with one program.
            Programs = new List<WyProgram> ();
            Programs.Add (new WyProgram (this));
            IsEditable = true;
        }

        // ReSharper disable once UnusedMember.Global
        public WyProject (string filePath) : this (filePath, true) {
        }

        public WyProject (string filePath, bool setAsActiveProject) {
            _deviceMapper = new WySensorMapper ();

            // Activation happens before the file is read, so if loading throws, ActiveProject
            // already points at this half-built instance; LoadActive replaces it when that failure
            // is an IOException.
            if (setAsActiveProject) {
                ActiveProject = this;
            }

            _projectFilePath = filePath;
            _deviceMapper.Reset ();

            XmlDocument document = new XmlDocument ();
            document.Load (filePath);
            LoadFromDocument (filePath, document);
        }

        public WyProject (string filePath, Stream projectXmlStream, bool setAsActiveProject) {
            _deviceMapper = new WySensorMapper ();

            if (setAsActiveProject) {
                ActiveProject = this;
            }

            _projectFilePath = filePath;

            XmlDocument document = new XmlDocument ();
            document.Load (projectXmlStream);
            LoadFromDocument (filePath, document);
        }

        /// <summary>
        /// Shared by the file and stream constructors; filePath is used for the backup copy and the
        /// log entry.
        /// </summary>
        private void LoadFromDocument (string filePath, XmlDocument document) {
            DynamProjectFileVersion projectFileVersion;

            XmlNode rootNode = document.SelectSingleNode (XmlProjectNode);
            if (rootNode == null)
                rootNode = document.SelectSingleNode ("lordaNor"); // Legacy name: lordaNor could not be used as an attribute name for some reason...

            try {
                // Description is only available for later version project files.  As it is not required, a
                // NullReferenceException will occur if the description is not available.
                string description = WyConst.GetXmlAttribute (rootNode, XmlAttrDescription);
                if (description == null) {
                    description = string.Format (Strings.Project_DefaultDescription, DateTime.Now.ToString ());
                }

                Description = description;
            } catch (NullReferenceException) {
                // ignored
            }

            // A missing attribute reads as unlocked with an empty hash; bool.Parse throws on any
            // text other than true or false.
            IsLocked = bool.Parse (rootNode.Attributes.GetNamedItem (XmlAttrEditorLocked)?.Value ?? "false");
            Password = rootNode.Attributes.GetNamedItem (XmlAttrEditorPassword)?.Value ?? "";

            // Files without a version attribute are treated as V1_0_X.
            WyConst.ParseXmlAttribute (out projectFileVersion, rootNode, XmlAttrDypVersion,
                DynamProjectFileVersion.V1_0_X);

            int presetId;
            // A missing preset id reads as -1 and is passed to the lookup as it is.
            WyConst.ParseXmlAttribute (out presetId, rootNode, XmlAttrAngleFormatPresetId, "-1");

            AngleFormatPreset = WyAngleFormat.FindAngleFormatPresetByID (presetId);

            bool showTorlerenButton;
            WyConst.ParseXmlAttribute (out showTorlerenButton, rootNode, XmlAttrTorlerenButton, false);
            ShowTorlerenAnalyseButton = showTorlerenButton;

            // A newer file is only reported and is then loaded anyway.
            if (projectFileVersion > DynamProjectFileVersion.V2_0_0) {
                MessageBox.Show (Strings.MsgBox_ProjectFileNewerThanDynam);
            } else if (projectFileVersion < DynamProjectFileVersion.V2_0_0) {
                // Older files get a one-time backup named after the old version, e.g.
                // Demo.dyp.V1_0_X. An existing backup is never overwritten, and in that case no
                // message is shown.
                string newName = $"{filePath}.{projectFileVersion}";
                if (File.Exists (newName) == false) {
                    File.Copy (filePath, newName);
                    MessageBox.Show (string.Format (Strings.MsgBox_ProjectFileUpgrading, newName));
                }
            }

            _deviceMapper.LoadKnownSensors (rootNode);

            Programs = new List<WyProgram> ();
            Programs.AddRange (WyProgram.LoadFromXml (this, rootNode, projectFileVersion));

            // Saving rewrites the file with the current version number, so the next load skips the
            // backup and upgrade branch.
            if (projectFileVersion < DynamProjectFileVersion.V2_0_0)
                Save (); // Force a save with the new project file version

            IsEditable = true;
            L ("Project {0} loaded", filePath);
        }

        /// <summary>
        /// A null path, or a file that fails with IOException, yields a fresh default project;
        /// other load errors, such as malformed XML, propagate to the caller.
        /// </summary>
        public static void LoadActive (String filePath) {
            if (filePath == null) {
                ActiveProject = new WyProject (CreationParameter.DefaultProject);
            } else {
                try {
                    ActiveProject = new WyProject (filePath);
                } catch (IOException) {
                    ActiveProject = new WyProject (CreationParameter.DefaultProject);
                }
            }
        }

        /// <summary>
        /// Reads only the name attribute of a project file without building a project; any
        /// exception returns the default name.
        /// </summary>
        public static string GetName (string filePath) {
            try {
                XmlDocument document = new XmlDocument ();
                document.Load (filePath);

                XmlNode rootNode = document.SelectSingleNode (XmlProjectNode);
                if (rootNode == null)
                    rootNode = document.SelectSingleNode (
                        "lordaNor"); // Legacy name: lordaNor could not be used as an attribute name for some reason...

                return WyConst.GetXmlAttribute (rootNode, XmlAttrName) ?? Strings.Project_DefaultName;
            } catch (Exception) {
                // Whatever may go wrong we just assume the file wouldn't load
            }

            return Strings.Project_DefaultName;
        }

        /// <summary>
        /// Returns the names of all programs for which GetSensorById finds the id; the list is
        /// empty when none do.
        /// </summary>
        public List<string> GetProjectsUses (string inputId) {
            List<String> prgWithInput = new List<string> ();
            foreach (WyProgram p in Programs) {
                CSensor i = p.GetSensorById (inputId);
                if (i != null) {
                    prgWithInput.Add (p.ProgramName);
                }
            }

            return prgWithInput;
        }

        public void Save (string filePath) {
            _projectFilePath = filePath;
            Save ();
        }

        /// <summary>
        /// The whole document is built in memory first and the file is opened only afterwards, so
        /// an exception while writing XML leaves the existing file untouched. FileMode.Create then
        /// truncates and replaces the file.
        /// </summary>
        public void Save () {
            MemoryStream memoryStream = new MemoryStream ();
            XmlTextWriter writer =
                new XmlTextWriter (memoryStream, Encoding.UTF8) {
                    Formatting = Formatting.Indented,
                    IndentChar = '\t',
                    Indentation = 1
                };

            writer.WriteStartDocument ();
            writer.WriteStartElement (XmlProjectNode);

            writer.WriteStartAttribute (XmlAttrName);
            // The name written is derived from the file name, so GetName returns the file name as
            // it was at the last save.
            writer.WriteValue (Name);
            writer.WriteEndAttribute ();

            writer.WriteStartAttribute (XmlAttrDescription);
            writer.WriteValue (Description);
            writer.WriteEndAttribute ();

            writer.WriteStartAttribute (XmlAttrEditorLocked);
            writer.WriteValue (IsLocked);
            writer.WriteEndAttribute ();

            writer.WriteStartAttribute (XmlAttrEditorPassword);
            writer.WriteValue (Password);
            writer.WriteEndAttribute ();

            writer.WriteStartAttribute (XmlAttrAngleFormatPresetId);
            writer.WriteValue (_angleFormatPreset == null ? -1 : _angleFormatPreset.ID);
            writer.WriteEndAttribute ();

            writer.WriteStartAttribute (XmlAttrDypVersion);
            // The current format version is always written, whatever version was loaded.
            writer.WriteValue ((int)DynamProjectFileVersion.V2_0_0);
            writer.WriteEndAttribute ();

            // The attribute is left out when false, and loading reads a missing attribute back as
            // false.
            if (ShowTorlerenAnalyseButton) {
                writer.WriteStartAttribute (XmlAttrTorlerenButton);
                writer.WriteValue (ShowTorlerenAnalyseButton);
                writer.WriteEndAttribute ();
            }

            _deviceMapper.SaveElements (writer);

            foreach (WyProgram program in Programs) {
                program.Save (writer);
            }

            writer.WriteEndElement ();
            writer.WriteEndDocument ();
            writer.Flush ();

            using (FileStream fileStream = new FileStream (_projectFilePath, FileMode.Create)) {
                memoryStream.WriteTo (fileStream);
                fileStream.Flush ();
                fileStream.Close ();
            }

            writer.Close ();
            // Clearing the flag has no effect while IsEditable is false.
            ProgramChanged = false;
            WyDynamSettings.AddProjectToHistory (_projectFilePath);
            L ("Project {0} saved", _projectFilePath);
        }

        // ReSharper disable once UnusedMember.Global
        public void SetProjectChanged () {
            ProgramChanged = true;
        }

        /// <summary>
        /// While IsEditable is false, both setting and clearing are ignored, so the flag keeps its
        /// last value.
        /// </summary>
        public bool ProgramChanged {
            get { return _programChanged; }
            private set {
                if (IsEditable)
                    _programChanged = value;
            }
        }

        /// <summary>
        /// On OK, the hash of the entered password replaces the stored one and the editor is
        /// locked; cancelling changes nothing.
        /// </summary>
        public void Lock () {
            WyCheckPasswordDialog dialog = new WyCheckPasswordDialog ();
            if (dialog.ShowDialog () == DialogResult.OK) {
                Password = ComputeHash (dialog.EnteredPassword, new SHA256Managed ());
                IsLocked = true;
            }

            // Saving only when nothing else is pending keeps unrelated edits from being written as
            // a side effect; with pending edits, the lock reaches the file with the next Save.
            if (!ProgramChanged) {
                Save ();
            }
        }

        public void Unlock () {
            WyCheckPasswordDialog dialog = new WyCheckPasswordDialog ();
            if (dialog.ShowDialog () == DialogResult.OK) {
                // The entered text is accepted if its hash equals the stored hash or if the raw
                // text equals MasterEditorUnlockPassword. The comparison is ordinal and
                // case-sensitive, so a stored hash must be in ComputeHash's exact format.
                if (Password.Equals (ComputeHash (dialog.EnteredPassword, new SHA256Managed ())) ||
                    dialog.EnteredPassword.Equals (
                        MasterEditorUnlockPassword)) // Master password: Can be used to unlock the Editor if user lost his password
                {
                    IsLocked = false;
                } else {
                    // Password was too wrong :-(.  Even not the right password for the master password
                    MessageBox.Show (Strings.MsgBox_UnlockFail_Message, Strings.MsgBox_UnlockFail_Title);
                }
            }

            // As in Lock, the state is saved only when nothing else is pending, and in that case a
            // failed or cancelled attempt still saves.
            if (!ProgramChanged) {
                Save ();
            }
        }

        /// <summary>
        /// The input is encoded as UTF-8 before hashing. BitConverter.ToString gives uppercase hex
        /// pairs joined by hyphens, e.g. the bytes 0x0A and 0xFF give 0A-FF, so a 32-byte SHA-256
        /// result becomes 95 characters.
        /// </summary>
        private static string ComputeHash (string input, HashAlgorithm algorithm) {
            Byte[] inputBytes = Encoding.UTF8.GetBytes (input);
            Byte[] hashedBytes = algorithm.ComputeHash (inputBytes);
            string computedString = BitConverter.ToString (hashedBytes);
            
            L ("Password hash computed");

            return computedString;
        }

        public bool IsEditable { get; set; }

        public void AddProgram () {
            Programs.Add (new WyProgram (this));
            SetProjectChanged ();
        }

        public void RemoveProgram (WyProgram program) {
            Programs.Remove (program);
            SetProjectChanged ();
        }

        /// <summary>
        /// Names compare case-insensitively and the program itself is skipped by reference, so
        /// renaming a program from test to Test does not count as a clash.
        /// </summary>
        public bool ContainsProgramWithSameName (WyProgram program) {
            foreach (WyProgram p in Programs) {
                if ((p != program) &&
                    (p.ProgramName.Equals (program.ProgramName, StringComparison.InvariantCultureIgnoreCase))) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads fall back to the default preset when none is set. The setter also pushes the raw
        /// value, which may be null, into the static AnglePreset.TypeConverterPreset shared by all
        /// code that reads it.
        /// </summary>
        public WyDynamAngleFormatPreset AngleFormatPreset {
            get { return _angleFormatPreset ?? WyAngleFormat.DefaultAngleFormat; }
            set {
                _angleFormatPreset = value;
                AnglePreset.TypeConverterPreset = _angleFormatPreset;
            }
        }

        public bool UsesDefaultAngleFormat {
            get { return false; }
            set {
            }
        }

        #region File Dialog

        /// <summary>
        /// Each call builds a new dialog that starts in the projects folder; the caller owns it.
        /// </summary>
        public static SaveFileDialog GetSaveFileDialog () {
            return new SaveFileDialog {
                InitialDirectory = WyConst.DynamProjectsFolder,
                Filter = Strings.FileDialog_DynamProject_Filter,
                Title = Strings.FileDialog_CreateDynamProject_Title
            };
        }

        public static OpenFileDialog GetOpenFileDialog () {
            return new OpenFileDialog {
                Title = Strings.FileDialog_OpenDynamProject_Title,
                Filter = Strings.FileDialog_DynamProject_Filter,
                InitialDirectory = WyConst.DynamProjectsFolder
            };
        }

        #endregion

        #region Logging

        /// <summary>
        /// These log helpers tag every entry with the WyProject category.
        /// </summary>
        private static void L (string s, params object[] args) {
            WyDal.LogInfo ("WyProject", s, args);
        }

        private static void E (string s, params object[] args) {
            WyDal.LogError ("WyProject", s, args);
        }

        #endregion
    }
}
