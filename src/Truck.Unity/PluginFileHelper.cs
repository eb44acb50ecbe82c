/*
 * Wraps two file checks: whether a path exists, and whether the file at it is empty.
 */
using System.IO;

namespace Truck.Unity
{
    public class PluginFileHelper
    {
        public static PluginFileHelper Instance = new PluginFileHelper();

        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public bool FileSizeIsZero(string path)
        {
            // FileInfo.Length throws for a missing file, so callers check Exists first.
            return new FileInfo(path).Length == 0;
        }
    }
}
