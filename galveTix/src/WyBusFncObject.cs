/*
 * Holds public delegate fields that callers assign to supply handlers for fetching log lines,
 * switching tracing, and creating or loading an ini file.
 */
using System;
using System.Collections.Generic;

namespace galveTix
{
    public class WyBusFncObject
    {
        public delegate List<String> GetLog();
        /// <summary>
        /// Each field stays null until assigned, and invoking an unassigned one throws
        /// NullReferenceException.
        /// </summary>
        public GetLog _GetLog;
        
        public delegate void SetTrace(bool trace);
        public SetTrace _SetTrace;

        public delegate void createIniFile(string wyBusIniFile);
        public createIniFile _CreateIniFile;
        
        public delegate void loadIniFile(string wyBusIniFile);
        public loadIniFile _LoadIniFile;
    }
}
