/*
 * Defines the command-line switches the application accepts, each as a CommandLineArgument
 * subclass that gives the base class a usage string, a description and a regular expression.
 * Properties read captured values from the base's _matches, guarded by HasMatches, and supply
 * defaults when a switch or its value is absent.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Calsaria.Support;

namespace lordaNor
{
    class HelpCommandLineArgument :  CommandLineArgument
    {
        /// <summary>
        /// The character classes match a dash followed by h or ?.
        /// </summary>
        public HelpCommandLineArgument()
            : base("-h | -?",
                "Shows this help page.",
                @"[-][h?]")
        {
        }
    }

    class ProjectCommandLineArgument :  CommandLineArgument
    {
        public string ProjectFilePath
        {
            get
            {
                if (HasMatches == false)
                {
                    return null;
                }

                // Group 3 is the text after the equals sign, e.g. -p=C:\a.dyp gives C:\a.dyp;
                // groups 1 and 2 hold the switch name and the optional roject.
                return _matches[0].Groups[3].Value;
            }
        }

        public ProjectCommandLineArgument()
            : base("-project=... | -p",
                "Opens a project file",
                @"(-p(roject)?)=(.*)")
        {
        }
    }

    class VsdbCommandLineArgument : CommandLineArgument
    {
        public string VsdbFilePath
        {
            get
            {
                if (HasMatches == false)
                {
                    // Unlike ProjectFilePath, an absent switch yields an empty string, not null.
                    return string.Empty;
                }

                return _matches[0].Groups[2].Value;
            }
        }

        /// <summary>
        /// Collects group 2 from every match, in match order; the list is empty when the switch is
        /// absent.
        /// </summary>
        public List<string> VsdbFilePaths
        {
            get
            {
                List<string> list = new List<string>();

                if (HasMatches)
                {
                    foreach (Match match in _matches)
                    {
                        list.Add(match.Groups[2].Value);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Because of vsdb? in the pattern, -vsd=... is also accepted.
        /// </summary>
        public VsdbCommandLineArgument()
            : base("-vsdb=...",
                "Opens a .vsdb file and shows its contents.",
                @"(-vsdb?)=(.*)")
        {
        }
    }

    class CalsariaChartCommandLineArgument : CommandLineArgument
    {
        public string ConfigurationFilePath
        {
            get
            {
                if (HasMatches)
                {
                    Match match = _matches[0];
                    // This pattern always defines three groups, so Count is 4 even for a plain
                    // -wc; group 3 then did not take part, and its Value is an empty string.
                    if (match.Groups.Count == 4)
                    {
                        return match.Groups[3].Value;
                    }
                }

                return null;
            }
        }

        public CalsariaChartCommandLineArgument()
            : base("-wylerchart[=...]",
                "Directly opens calsariaCHART",
                @"(-wc|-wylerchart)(=(.*))?")
        {
        }
    }

    class AutoStartCommandLineArgument : CommandLineArgument
    {
        public int ProgramIndex
        {
            get
            {
                if (HasMatches)
                {
                    Match match = _matches[0];
                    if (match.Groups.Count == 4)
                    {
                        int programIndex;
                        // Trace: -autostart alone, or a number too large for int, fails to parse
                        // and gives 1; -autostart=0 is raised to 1; -autostart=3 gives 3.
                        if (Int32.TryParse(match.Groups[3].Value, out programIndex))
                        {
                            if (programIndex < 1)
                                programIndex = 1;

                            return programIndex;
                        }
                    }
                }

                return 1;
            }
        }

        public AutoStartCommandLineArgument()
            : base("-autostart[=N]",
                "Automatically starts a program. Optional parameter N is the index ( 1..x ) of the program to start. If N is not set, lordaNor assumes 1",
                @"(-autostart)(=([0-9]+))?")
        {
        }
    }

    class VersionCommandLineArgument : CommandLineArgument
    {
        public VersionCommandLineArgument()
            : base("-version | -v",
                "Shows the program version",
                @"-v(ersion)?")
        {
        }
    }
}
