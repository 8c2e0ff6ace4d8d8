/*
 * A WPF window that shows the application name, version and DLL version, lets the user switch the
 * trace level, and collects log files so they can be viewed, saved or sent by mail. The
 * constructor stores the names and versions, builds the log folder and config paths from the
 * common documents and application data folders plus company and application names, and reads the
 * log lines from wyBusFncObject. The handlers copy logs into temporary files listed in
 * strTemporaryFiles. The Closing handler deletes those files and then loads or recreates the ini
 * file through wyBusFncObject. The mail path zips recent logs and the ini file off the UI thread
 * and opens a mail draft.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace galveTix
{
    public partial class UCalsariaABOUT : Window
    {
        /// <summary>
        /// Every call on this object uses the null-conditional operator and has its exceptions
        /// caught, so the window still works when it is null or its calls fail.
        /// </summary>
        private WyBusFncObject wyBusFncObject;
        /// <summary>
        /// Temporary copies created by the handlers, deleted in the Closing handler; only the
        /// parameterized constructor creates the list, so handlers that add to it depend on that
        /// constructor.
        /// </summary>
        private List<string> strTemporaryFiles;
        private string strApplicationName;
        private string strApplicationVersion;
        private string strCompanyName;
        private bool bIsTraceEnabled;
        private string strWyBusIniFile;
        private string strWyBusVersion;
        private string strCalsariaMtsDeviceFile;
        private string strApplicationLogDir;
        /// <summary>
        /// Set by ZipLogFiles; the mail handler reads it after zipping to find the attachment.
        /// </summary>
        private string strZipFile;

        public List<string> LogFile
        {
            get { return strLogfile; }
            set { strLogfile = value; }
        }

        public event EventHandler TraceEnabledChanged;

        /// <summary>
        /// The setter raises TraceEnabledChanged only when the value really changes, so assigning
        /// the current value again is silent.
        /// </summary>
        public bool TraceEnabled
        {
            get { return bIsTraceEnabled; }
            set
            {
                if (bIsTraceEnabled != value)
                {
                    bIsTraceEnabled = value;
                    OnTraceEnabledChanged();
                }
            }
        }

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        protected virtual void OnTraceEnabledChanged()
        {
            EventHandler handler = TraceEnabledChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private List<string> strLogfile = new List<string>();

        /// <summary>
        /// Runs no InitializeComponent and leaves every field except strLogfile unset.
        /// </summary>
        public UCalsariaABOUT()
        {
        }

        public UCalsariaABOUT(WyBusFncObject WyBusFncObject, string ApplicationName, string ApplicationVersion, string CompanyName, string WyBusVersion, bool bIsTraceEnabled, CultureInfo Language)
        {
            // Must run before Translate, which writes text into the named controls.
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Translate(Language);
            strTemporaryFiles = new List<string>();
            wyBusFncObject = WyBusFncObject;
            strApplicationName = ApplicationName;
            strApplicationVersion = ApplicationVersion;
            strCompanyName = CompanyName;
            strWyBusVersion = WyBusVersion;
            lblApplicationName.Content = ApplicationName;
            lblDllVersion.Content = "WyBus Dll: " + strWyBusVersion;
            Title = string.Format("About {0}  {1}", ApplicationName, ApplicationVersion);
            // Raises TraceEnabledChanged when true is passed, since the field starts false, but
            // nothing can have subscribed yet during construction.
            TraceEnabled = bIsTraceEnabled;
            strApplicationLogDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\" + strCompanyName + "\\" + strApplicationName + "\\log";
            // Uses the parameter, not the field, to select the radio button that matches the
            // passed trace state.
            if (bIsTraceEnabled)
            {
                rbEnableDebugLogging.IsChecked = true;
            }
            else
            {
                rbDisableDebugLogging.IsChecked = true;
            }
            strCalsariaMtsDeviceFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + CompanyName + "\\" + strApplicationName + "\\config\\Calsaria.Mts.Devices.xml";
            strWyBusIniFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + CompanyName + "\\" + strApplicationName + "\\config\\wyBus.ini";
            // If _GetLog throws, the assignment never happens and strLogfile stays the empty list
            // from its initializer.
            try
            {
                strLogfile = wyBusFncObject?._GetLog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Changing the thread's UI culture makes the Translation lookups below return that
        /// language; the change stays on the thread after this window closes.
        /// </summary>
        private void Translate(CultureInfo Language)
        {
            Thread.CurrentThread.CurrentUICulture = Language;
            rbEnableDebugLogging.Content = Translation.txt_log_debug_errors_warnings_info;
            rbDisableDebugLogging.Content = Translation.txt_log_errors_warnings_info;
            txtOpenLogFileFolder.Text = Translation.txt_open;
            txtSendLogFilesByEmail.Text = Translation.txt_send;
            txtSaveLogFiles.Text = Translation.txt_save;
            txtClose.Text = Translation.txt_close;
            lblSaveLogFilesToDataStorage.Content = Translation.txt_save_log_files_to_data_storage;
            lblHelpEnableDebugLogging.Content = Translation.txt_logging_level;
            lblOpenLogFileFolder.Content = Translation.txt_open_log_file_folder;
            lblHelpSendLogFileByEmail.Content = Translation.txt_help_send_log_file_by_email;
        }

        /// <summary>
        /// Writes the text to a GUID-named .log file in the temp folder and records the path so
        /// Closing removes it; WriteLine adds one trailing newline.
        /// </summary>
        private string createTemporaryLogFile(string strLogFile)
        {
            string tempFile = Path.GetTempPath() + "calsariaLog_" + Guid.NewGuid().ToString() + ".log";
            StreamWriter writer = File.CreateText(tempFile);
            writer.WriteLine(strLogFile);
            writer.Close();
            strTemporaryFiles.Add(tempFile);
            return tempFile;
        }

        /// <summary>
        /// Takes the newest file by LastWriteTime whose name contains the application name, copies
        /// it to a temp path and returns that path; any error shows a message and returns an empty
        /// string, which the caller checks for.
        /// </summary>
        private string GetApplicationLogFile()
        {
            try
            {
                DirectoryInfo logDirectory = new DirectoryInfo(strApplicationLogDir);
                string newestLogFile = logDirectory.GetFiles()
                    .Where(p => p.Name.Contains(strApplicationName))
                    .OrderByDescending(f => f.LastWriteTime)
                    .FirstOrDefault().FullName;
                string tempFile = Path.GetTempPath() + strApplicationName + "Log_" + Guid.NewGuid().ToString() + ".log";
                File.Copy(newestLogFile, tempFile);
                strTemporaryFiles.Add(tempFile);
                return tempFile;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ": " + ex.Source);
                return string.Empty;
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute lets the operating system open the URI with its default handler.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The selected file is opened with FileShare.ReadWrite so a log still being written can be
        /// read; its text goes into a temporary copy that Notepad opens, so the original file is
        /// not edited.
        /// </summary>
        private void BtnOpenLogFileFolder_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\" + strCompanyName + "\\" + strApplicationName + "\\log";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        FileStream stream = File.Open(dialog.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        string content = string.Empty;
                        string tempFile;
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            content = reader.ReadToEnd();
                        }
                        tempFile = createTemporaryLogFile(content);
                        Process.Start("notepad.exe", tempFile);
                        return;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, strApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The ProgID check returns early when the mail client's automation is not registered. The
        /// zipping and mail work runs on a thread-pool thread behind a wait cursor, and errors are
        /// shown through Dispatcher because the owned message box must run on the UI thread.
        /// </summary>
        private async void BtnSendLogFilesByEmail_Click(object sender, RoutedEventArgs e)
        {
            if (Type.GetTypeFromProgID("Outlook.Application") == null)
            {
                MessageBox.Show(this, "Outlook is not installed! Please send the log files with a different EMail client to Calsaria AG.", strApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            this.Cursor = Cursors.Wait;
            await Task.Run(() =>
            {
                try
                {
                    // Starts the mail client process only when no process with that name is
                    // running.
                    if (Process.GetProcessesByName("OUTLOOK").Length == 0)
                    {
                        Process.Start("OUTLOOK.EXE");
                    }
                    ZipLogFiles(strWyBusIniFile);
                    string subject = string.Format("Logfile: {0} , {1} Dll {2}", strApplicationName, strApplicationVersion, strWyBusVersion);
                    string body = string.Format("Logging data of {0} , {1} Dll {2}", strApplicationName, strApplicationVersion, strWyBusVersion);
                    Outlook.Application outlookApplication = new Outlook.Application();
                    Outlook.MailItem mailItem = (Outlook.MailItem)outlookApplication.CreateItem(Outlook.OlItemType.olMailItem);
                    mailItem.Subject = subject;
                    mailItem.Body = body;
                    mailItem.Importance = Outlook.OlImportance.olImportanceLow;
                    // The zip is attached only when it exists, so a draft without an attachment is
                    // still displayed.
                    if (File.Exists(strZipFile))
                    {
                        mailItem.Attachments.Add(strZipFile, Type.Missing, Type.Missing, Type.Missing);
                    }
                    ((Outlook._MailItem)mailItem).Display(false);
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(() => MessageBox.Show(this, ex.Message, strApplicationName, MessageBoxButton.OK, MessageBoxImage.Error));
                }
            });
            // After the await, execution is back on the UI thread, so the cursor can be restored
            // directly.
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Builds a fresh LogFiles staging folder, copies logs newest first, adds the ini file,
        /// zips the folder to ZipFile.zip and deletes the staging folder. The old zip and staging
        /// folder are removed first because CreateFromDirectory throws if the zip already exists
        /// and File.Copy here does not overwrite.
        /// </summary>
        private void ZipLogFiles(string WyBusIniFile)
        {
            string logDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\" + strCompanyName + "\\" + strApplicationName + "\\log";
            string logFilesDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\" + strCompanyName + "\\" + strApplicationName + "\\LogFiles";
            strZipFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\" + strCompanyName + "\\" + strApplicationName + "\\ZipFile.zip";
            if (File.Exists(strZipFile))
            {
                File.Delete(strZipFile);
            }
            if (Directory.Exists(logFilesDirectory))
            {
                Directory.Delete(logFilesDirectory, true);
            }
            Directory.CreateDirectory(logFilesDirectory);
            // Counts only files whose names contain either application name, and files are copied
            // while the count is at most 7. With newest-first order, other files are copied until
            // the eighth matching file appears; from then on the count never drops, so that file
            // and every older file, matching or not, are skipped.
            int applicationLogCount = 0;
            foreach (FileInfo logFile in new DirectoryInfo(logDirectory).GetFiles().OrderByDescending(p => p.LastWriteTime).ToList())
            {
                // Takes the part after the last backslash, which is the bare file name.
                string fileName = logFile.FullName.Split('\\').Last();
                if (fileName.Contains("calsariaSPEC") || fileName.Contains("calsariaINSERT"))
                {
                    applicationLogCount++;
                }
                if (applicationLogCount <= 7)
                {
                    File.Copy(logFile.FullName, logFilesDirectory + "\\" + fileName);
                }
            }
            if (File.Exists(WyBusIniFile))
            {
                string iniFileName = WyBusIniFile.Split('\\').Last();
                File.Copy(WyBusIniFile, logFilesDirectory + "\\" + iniFileName);
            }
            ZipFile.CreateFromDirectory(logFilesDirectory, strZipFile);
            Directory.Delete(logFilesDirectory, true);
        }

        /// <summary>
        /// Clears the other button and pushes the new state to the library; a failing _SetTrace is
        /// ignored, so TraceEnabled still changes.
        /// </summary>
        private void RbEnableDebugLogging_Checked(object sender, RoutedEventArgs e)
        {
            rbDisableDebugLogging.IsChecked = false;
            TraceEnabled = true;
            try
            {
                wyBusFncObject?._SetTrace(true);
            }
            catch (Exception)
            {
            }
        }

        private void RbDisableDebugLogging_Checked(object sender, RoutedEventArgs e)
        {
            rbEnableDebugLogging.IsChecked = false;
            TraceEnabled = false;
            try
            {
                wyBusFncObject?._SetTrace(false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs in order: delete temp files, then make sure a usable ini exists. An ini holding
        /// only whitespace is deleted, recreated and loaded; a missing ini is created but not
        /// loaded. One exception skips all remaining steps without stopping the close.
        /// </summary>
        private void UCalsariaABOUT_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                foreach (string tempFile in strTemporaryFiles)
                {
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                        Console.WriteLine(string.Format("Temporary File {0} deleted.", tempFile));
                    }
                }
                if (File.Exists(strWyBusIniFile))
                {
                    // Count() here counts characters, so zero means the file was empty or
                    // whitespace only.
                    if (File.ReadAllText(strWyBusIniFile).Trim().Count() == 0)
                    {
                        File.Delete(strWyBusIniFile);
                        wyBusFncObject?._CreateIniFile(strWyBusIniFile);
                    }
                    wyBusFncObject?._LoadIniFile(strWyBusIniFile);
                }
                else
                {
                    wyBusFncObject?._CreateIniFile(strWyBusIniFile);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first dialog saves the in-memory log lines. For the two named applications a second
        /// dialog follows, even when the first was cancelled, to save a copy of the newest
        /// application log file.
        /// </summary>
        private void BtnSaveLogFiles_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // Dots in the version become underscores, so 1.2.3 appears as 1_2_3, followed by a
            // millisecond timestamp.
            dialog.FileName = string.Format("wylerag_wybus_logfile_{0}_{1}__{2:yyyy-MM-dd_hh-mm-ss-fff}.log", strApplicationName, strApplicationVersion.Replace(".", "_"), DateTime.Now);
            dialog.Filter = "Text files (*.log)|*.log|All files (*.*)|*.*";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter writer = File.CreateText(dialog.FileName);
                foreach (string line in strLogfile)
                {
                    writer.WriteLine(line);
                }
                writer.Close();
            }
            if (strApplicationName == "calsariaSPEC" || strApplicationName == "calsariaINSERT")
            {
                dialog = new System.Windows.Forms.SaveFileDialog();
                dialog.FileName = string.Format("wylerag_" + strApplicationName + "_logfile_{0}_{1}__{2:yyyy-MM-dd_hh-mm-ss-fff}.log", strApplicationName, strApplicationVersion.Replace(".", "_"), DateTime.Now);
                dialog.Filter = "Text files (*.log)|*.log|All files (*.*)|*.*";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string applicationLogFile = GetApplicationLogFile();
                    if (!string.IsNullOrEmpty(applicationLogFile))
                    {
                        // Overwrite is allowed because the save dialog has already let the user
                        // pick the target, possibly an existing file.
                        File.Copy(applicationLogFile, dialog.FileName, true);
                    }
                }
            }
        }
    }
}
