/*
 * Stores file paths in a portable compact form in which known folders appear as tags such as
 * [ProjectDir] or [Desktop], and turns them back into real paths on demand. A static list of
 * TagConverter objects, built once in the static constructor, is walked in order by both the
 * instance properties and the static Expand and Compress helpers. Expanding replaces each tag with
 * its current text. Compressing replaces each folder's text with its tag, except for the date and
 * time tags, which only expand.
 */
using System;
using System.Collections.Generic;
using lordaNor.Forms.Editor.TypeConverter;

namespace lordaNor {
    [System.ComponentModel.TypeConverter (typeof(WyFilePathConverter))]
    class WyFilePath {
        /// <summary>
        /// When non-null, this overrides the active project's folder for the [ProjectDir] tag;
        /// assigning WyProject.ActiveProject resets it to null.
        /// </summary>
        public static string _projectDirectory;

        /// <summary>
        /// Falls back to the active project's ProjectDir, so without an override an active project
        /// must exist.
        /// </summary>
        public static string ProjectDirectory {
            get { return _projectDirectory ?? WyProject.ActiveProject.ProjectDir; }
            set { _projectDirectory = value; }
        }

        /// <summary>
        /// Lets a plain expanded path string be assigned where a WyFilePath is expected; the string
        /// is compressed on the way in.
        /// </summary>
        public static implicit operator WyFilePath (string expandedFilePath) {
            return new WyFilePath (expandedFilePath);
        }

        private string _compactFilePath;

        /// <summary>
        /// Swaps one tag and its folder text in either direction. The text comes either from a
        /// fixed string captured when the converter is built or from a delegate called on every
        /// use.
        /// </summary>
        internal class TagConverter {
            private readonly bool _expandOnly;
            private string _tag;
            private string _expanded;
            private ExpandedTextProvider _textProvider;

            public string Tag {
                get { return _tag; }
            }

            public string Expanded {
                get { return _textProvider (); }
            }

            public TagConverter (string tag, string expanded) {
                _expandOnly = false;
                _tag = tag;
                _expanded = expanded;
                _textProvider = DefaultTextProvider;
            }

            public TagConverter (string tag, ExpandedTextProvider textProvider) : this (tag, textProvider, false) {
            }

            public TagConverter (string tag, ExpandedTextProvider textProvider, bool expandOnly) {
                _expandOnly = expandOnly;
                _tag = tag;
                _textProvider = textProvider;
            }

            private string DefaultTextProvider () {
                return _expanded;
            }

            /// <summary>
            /// String.Replace is ordinal and case-sensitive, and it replaces every occurrence, not
            /// only a leading one.
            /// </summary>
            public string Expand (string compactFilePath) {
                return compactFilePath.Replace (Tag, Expanded);
            }

            public string Compress (string expandedFilePath) {
                // With expandOnly set, the input is returned unchanged, so the tag can be written
                // into a path but is never produced from one.
                if (_expandOnly) return expandedFilePath;

                string expanded = Expanded;
                if (string.IsNullOrEmpty (expanded) || expanded.EndsWith ("\\") || expanded.EndsWith ("/"))
                    return expandedFilePath.Replace (expanded, Tag);

                // A folder text without a trailing separator is only replaced where it ends a path
                // segment, so a sibling folder whose name merely starts with it stays as written.
                return System.Text.RegularExpressions.Regex.Replace (
                    expandedFilePath,
                    System.Text.RegularExpressions.Regex.Escape (expanded) + @"(?=[\\/]|$)",
                    Tag);
            }
        }

        internal delegate string ExpandedTextProvider ();

        private static List<TagConverter> _tagConverters;

        static WyFilePath () {
            _tagConverters = new List<TagConverter> ();
            _tagConverters.Add (new TagConverter ("[ProjectDir]", TextProviderProjectDir));
            _tagConverters.Add (new TagConverter (
                "[Tutorials]", 
                System.IO.Path.GetDirectoryName (System.Windows.Forms.Application.ExecutablePath) + "\\Tutorials\\"));
            _tagConverters.Add (new TagConverter (
                "[Desktop]", 
                Environment.GetFolderPath (Environment.SpecialFolder.Desktop)));
            _tagConverters.Add (new TagConverter (
                "[Documents]", 
                Environment.GetFolderPath (Environment.SpecialFolder.Personal)));
            // Date and time tags read the clock on every expansion, so the same compact path can
            // expand differently from one call to the next.
            _tagConverters.Add (new TagConverter ("[Date]", CurrentUtcDate, true));
            _tagConverters.Add (new TagConverter ("[Time]", CurrentUtcTime, true));
            _tagConverters.Add (new TagConverter ("[LocalDate]", CurrentLocalDate, true));
            _tagConverters.Add (new TagConverter ("[LocalTime]", CurrentLocalTime, true));
        }

        public static string CurrentLocalDate () {
            return DateTime.Now.ToString ("yyyy-MM-dd");
        }

        public static string CurrentLocalTime () {
            // Hours and minutes are joined by a hyphen, so the text can sit in a Windows file
            // name, where a colon is not allowed.
            return DateTime.Now.ToString ("HH-mm");
        }

        public static string CurrentUtcDate () {
            return DateTime.UtcNow.ToString ("yyyy-MM-dd");
        }

        public static string CurrentUtcTime () {
            return DateTime.UtcNow.ToString ("HH-mm");
        }

        public static string CurrentUtcDateAndTime () {
            return CurrentUtcDate () + " " + CurrentUtcTime ();
        }

        private static string TextProviderProjectDir () {
            return ProjectDirectory;
        }

        public WyFilePath (string expandedFilePath) {
            ExpandedFilePath = expandedFilePath;
        }

        public string CompactFilePath {
            get { return _compactFilePath; }
            set { _compactFilePath = value; }
        }

        public string ExpandedFilePath {
            get {
                string expandedPath = _compactFilePath;
                foreach (var converter in _tagConverters) {
                    expandedPath = converter.Expand (expandedPath);
                }

                return expandedPath;
            }

            set {
                _compactFilePath = value;
                foreach (var converter in _tagConverters) {
                    _compactFilePath = converter.Compress (_compactFilePath);
                }
            }
        }

        public static string Expand (string compressedString) {
            string expandedString = compressedString;

            foreach (TagConverter converter in _tagConverters) {
                expandedString = converter.Expand (expandedString);
            }

            return expandedString;
        }


        public static string Compress (string expandedString) {
            string compressedString = expandedString;

            foreach (TagConverter converter in _tagConverters) {
                compressedString = converter.Compress (compressedString);
            }

            return compressedString;
        }

        public override string ToString () {
            return CompactFilePath;
        }
    }
}
