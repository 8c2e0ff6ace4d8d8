// Written for the build: the about box reads these texts; Translation.resx holds the neutral (English) ones.
namespace galveTix
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal class Translation
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Translation()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("galveTix.Translation", typeof(Translation).Assembly);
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

                internal static string txt_log_debug_errors_warnings_info
        {
            get { return ResourceManager.GetString("txt_log_debug_errors_warnings_info", resourceCulture); }
        }

        internal static string txt_log_errors_warnings_info
        {
            get { return ResourceManager.GetString("txt_log_errors_warnings_info", resourceCulture); }
        }

        internal static string txt_open
        {
            get { return ResourceManager.GetString("txt_open", resourceCulture); }
        }

        internal static string txt_send
        {
            get { return ResourceManager.GetString("txt_send", resourceCulture); }
        }

        internal static string txt_save
        {
            get { return ResourceManager.GetString("txt_save", resourceCulture); }
        }

        internal static string txt_close
        {
            get { return ResourceManager.GetString("txt_close", resourceCulture); }
        }

        internal static string txt_save_log_files_to_data_storage
        {
            get { return ResourceManager.GetString("txt_save_log_files_to_data_storage", resourceCulture); }
        }

        internal static string txt_logging_level
        {
            get { return ResourceManager.GetString("txt_logging_level", resourceCulture); }
        }

        internal static string txt_open_log_file_folder
        {
            get { return ResourceManager.GetString("txt_open_log_file_folder", resourceCulture); }
        }

        internal static string txt_help_send_log_file_by_email
        {
            get { return ResourceManager.GetString("txt_help_send_log_file_by_email", resourceCulture); }
        }
    }
}
