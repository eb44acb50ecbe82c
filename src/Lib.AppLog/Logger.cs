/*
 * Appends one line per call to the file the caller names: local time with milliseconds, level,
 * message and the exception text if one is given. All writes share one process-wide lock, so lines
 * from concurrent callers never interleave, whatever the file.
 */
using System;
using System.IO;

namespace Lib.AppLog
{
    /// <summary>
    /// 日志：每条记录追加一行（时间、级别、消息、异常）到指定文件
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();

        public static void Info(string logFile, string message, Exception ex = null)
        {
            Write(logFile, "INFO", message, ex);
        }

        public static void Error(string logFile, string message, Exception ex = null)
        {
            Write(logFile, "ERROR", message, ex);
        }

        private static void Write(string logFile, string level, string message, Exception ex)
        {
            // The exception part is empty when ex is null, and the line always ends with the
            // platform newline.
            var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}{4}", DateTime.Now, level, message,
                ex == null ? string.Empty : " " + ex, Environment.NewLine);
            lock (_lock)
            {
                File.AppendAllText(logFile, line);
            }
        }
    }
}
