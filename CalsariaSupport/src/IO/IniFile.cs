/*
 * Reads and writes single values of an INI file ("[Section]" lines followed by "key=value"
 * lines). Section and key names are compared without regard to case, as Windows does. A value
 * that is not there reads as an empty string; writing a value rewrites the file at once and adds
 * the section or key when missing, keeping all other lines as they were.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Calsaria.Support.IO
{
    public class IniFile
    {
        private readonly string _path;

        public IniFile(string path)
        {
            _path = path;
        }

        public string ReadValue(string section, string key)
        {
            var lines = ReadLines();
            int index = FindKey(lines, section, key, out _);
            if (index < 0)
                return string.Empty;
            string line = lines[index];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        public void WriteValue(string section, string key, string value)
        {
            var lines = ReadLines();
            int index = FindKey(lines, section, key, out int sectionEnd);
            if (index >= 0)
                lines[index] = key + "=" + value;
            else if (sectionEnd >= 0)
                lines.Insert(sectionEnd, key + "=" + value);
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            string directory = System.IO.Path.GetDirectoryName(_path);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            File.WriteAllLines(_path, lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(_path) ? new List<string>(File.ReadAllLines(_path)) : new List<string>();
        }

        /// <summary>
        /// Index of the key's line in the section, or -1. sectionEnd is the index after the
        /// section's last non-empty line, or -1 when the section is missing.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        sectionEnd = i + 1;
                    continue;
                }
                if (!inSection || line.Length == 0 || line.StartsWith(";"))
                    continue;
                sectionEnd = i + 1;
                int equals = line.IndexOf('=');
                if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
