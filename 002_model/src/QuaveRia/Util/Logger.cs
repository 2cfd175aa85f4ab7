/*
 * Writes each message to standard output as "[LEVEL] message". Warn joins its lines with the
 * platform newline, and the exception overload appends the exception's text after ": ".
 */
using System;

namespace QuaveRia.Util
{
    public static class Logger
    {
        public static void Debug(string message)
        {
            Write("DEBUG", message);
        }

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Warn(params string[] lines)
        {
            Write("WARN", string.Join(Environment.NewLine, lines));
        }

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        public static void Error(Exception exception, string message)
        {
            Write("ERROR", message + ": " + exception);
        }

        private static void Write(string level, string message)
        {
            Console.WriteLine("[" + level + "] " + message);
        }
    }
}
