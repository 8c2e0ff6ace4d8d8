/*
 * Lets any string be logged in place at six levels, from verbose to fatal, by forwarding it with a
 * tag to the matching Log method. Each method returns the same string, so the call can sit inside
 * an expression. The overloads without a tag use the calling class's name. Example:
 * "Connected".LogInfo() called from a method of class DeviceView goes to Log.I with the tag
 * "DeviceView".
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Calsaria.Support.Extensions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class LogExtensions
    {
        /// <summary>
        /// StackFrame(1) is taken here, before the tagged overload runs, so it names the method
        /// that called this one; taken inside the tagged overload, it would name this class
        /// instead.
        /// </summary>
        public static String LogVerbose(this String message)
        {
            Type type = new StackFrame(1).GetMethod().DeclaringType;
            LogVerbose(message, type.Name);
            return message;
        }

        /// <summary>
        /// The Log methods receive the tag first and the message second, the reverse of this
        /// method's parameter order.
        /// </summary>
        public static String LogVerbose(this String message, String tag)
        {
            Log.V(tag, message);
            return message;
        }

        public static String LogDebug(this String message)
        {
            Type type = new StackFrame(1).GetMethod().DeclaringType;
            LogDebug(message, type.Name);
            return message;
        }

        public static String LogDebug(this String message, String tag)
        {
            Log.D(tag, message);
            return message;
        }

        public static String LogInfo(this String message)
        {
            Type type = new StackFrame(1).GetMethod().DeclaringType;
            LogInfo(message, type.Name);
            return message;
        }

        public static String LogInfo(this String message, String tag)
        {
            Log.I(tag, message);
            return message;
        }

        public static String LogWarning(this String message)
        {
            Type type = new StackFrame(1).GetMethod().DeclaringType;
            LogWarning(message, type.Name);
            return message;
        }

        public static String LogWarning(this String message, String tag)
        {
            Log.W(tag, message);
            return message;
        }

        public static String LogError(this String message)
        {
            Type type = new StackFrame(1).GetMethod().DeclaringType;
            LogError(message, type.Name);
            return message;
        }

        public static String LogError(this String message, String tag)
        {
            Log.E(tag, message);
            return message;

        }

        public static String LogFatal(this String message)
        {
            Type type = new StackFrame(1).GetMethod().DeclaringType;
            LogFatal(message, type.Name);
            return message;
        }

        public static String LogFatal(this String message, String tag)
        {
            Log.F(tag, message);
            return message;
        }

    }
}
