/*
 * The library's log: each level method writes one line "time level/tag: message" to the trace
 * listeners of the process. The message is formatted with its arguments only when arguments are
 * given, so a plain message may contain braces.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Calsaria.Support
{
    public static class Log
    {
        public static void V(string tag, string format, params object[] args)
        {
            Write('V', tag, format, args);
        }

        public static void D(string tag, string format, params object[] args)
        {
            Write('D', tag, format, args);
        }

        public static void I(string tag, string format, params object[] args)
        {
            Write('I', tag, format, args);
        }

        public static void W(string tag, string format, params object[] args)
        {
            Write('W', tag, format, args);
        }

        public static void E(string tag, string format, params object[] args)
        {
            Write('E', tag, format, args);
        }

        public static void E(string tag, Exception exception)
        {
            Write('E', tag, "{0}", new object[] { exception });
        }

        public static void F(string tag, string format, params object[] args)
        {
            Write('F', tag, format, args);
        }

        private static void Write(char level, string tag, string format, object[] args)
        {
            string message = args != null && args.Length > 0 ? string.Format(CultureInfo.InvariantCulture, format, args) : format;
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1}/{2}: {3}", DateTime.Now, level, tag, message));
        }
    }
}
