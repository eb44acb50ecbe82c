/*
 * Reads an object of type T from an XML file with XmlSerializer. The stream is closed even when
 * reading fails, and a missing file throws before any parsing.
 */
using System.IO;
using System.Xml.Serialization;

namespace Truck.Unity
{
    public static class Extension
    {
        /// <summary>
        /// 从XML文件反序列化对象
        /// </summary>
        public static T ToObjectFromXmlPath<T>(this string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
