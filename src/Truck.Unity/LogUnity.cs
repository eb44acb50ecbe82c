/*
 * Configuration.log in the current directory, fixed when the class is first used.
 */
using System;
using System.IO;

namespace Truck.Unity
{
    public class LogUnity
    {
        /// <summary>
        /// 日志文件路径
        /// </summary>
        public static string LogFile = Path.Combine(Environment.CurrentDirectory, "Configuration.log");
    }
}
