/*
 * A command-line switch described by a usage text, a description and a regular expression. On
 * construction every argument the process was started with (not the program path) is tried
 * against the expression, which has to match the whole argument; the matches are kept in order
 * for the subclass to read its values from their groups.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Calsaria.Support
{
    public class CommandLineArgument
    {
        /// <summary>
        /// Column at which PrintInfo starts the description.
        /// </summary>
        public static int DescriptionPrintOffset = 16;

        protected readonly List<Match> _matches = new List<Match>();

        private readonly string _usage;
        private readonly string _description;

        public CommandLineArgument(string usage, string description, string pattern)
            : this(usage, description, pattern, Environment.GetCommandLineArgs())
        {
        }

        /// <summary>
        /// Matches the given command line; its first element is the program path and is skipped.
        /// </summary>
        protected CommandLineArgument(string usage, string description, string pattern, string[] commandLineArgs)
        {
            _usage = usage;
            _description = description;

            Regex regex = new Regex("^(?:" + pattern + ")$");
            for (int i = 1; i < commandLineArgs.Length; i++)
            {
                Match match = regex.Match(commandLineArgs[i]);
                if (match.Success)
                {
                    _matches.Add(match);
                }
            }
        }

        public bool HasMatches
        {
            get { return _matches.Count > 0; }
        }

        /// <summary>
        /// Writes the usage and, from DescriptionPrintOffset on, the description to the console.
        /// </summary>
        public void PrintInfo()
        {
            Console.WriteLine(_usage.PadRight(DescriptionPrintOffset - 1) + " " + _description);
        }
    }
}
