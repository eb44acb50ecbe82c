/*
 * Holds three delegate slots for downloading, checking and loading plug-ins. Each slot is null
 * until set, and LoadPluginTests expects LoadPluginUnity.Init to fill all three.
 */
using System;
using System.Threading.Tasks;
using Truck.Host;

namespace Truck.Unity.Configuration.Discovery
{
    public class DiscoveryPluginUnity
    {
        public static DiscoveryPluginUnity Instance = new DiscoveryPluginUnity();

        /// <summary>
        /// 下载插件文件夹：Ftp路径、插件名、Ftp地址、端口、用户名、密码
        /// </summary>
        public Action<string, string, string, string, string, string> DownloadPlugin { get; set; }

        /// <summary>
        /// 检查是否需要下载插件，参数同DownloadPlugin
        /// </summary>
        public Func<string, string, string, string, string, string, bool> CheckPlugin { get; set; }

        /// <summary>
        /// 加载插件：插件ID、插件类型ID
        /// </summary>
        public Func<string, string, Task<Plugin>> LoadPlugin { get; set; }
    }
}
