/*
 * Fetches device plugins over FTP into a local Plugins folder, loads them through PluginController
 * and wires their configuration-change events to the wizard. Init hands DownloadPluginFolder,
 * CheckDownload and the two-argument LoadPlugin to DiscoveryPluginUnity as delegates and creates
 * the folder. The public LoadPlugin walks a device's products: an already loaded plugin is reused,
 * otherwise its folder is downloaded when the FTP details are complete, then loaded from its XML
 * catalog entry and DLL. Download progress is shared through
 * TruckFtpClient.Instance.DownloadStates, keyed by FTP folder path, which both CheckDownload and
 * DownloadPluginFolder read and write.
 */
using Lib.AppLog;
using System;
using System.IO;
using System.Linq;
using Truck.Host;
using Truck.Model.Configuration;
using Truck.Unity.Configuration.Discovery;
using Truck.Unity.Configuration.Data;
using Truck.Unity;

namespace Truck.Unity.Configuration.Lib
{
    public class LoadPluginUnity
    {
        public static LoadPluginUnity Instance = new LoadPluginUnity();
        /// <summary>
        /// Resolved from the working directory when the shared instance is built, so a later change
        /// of working directory does not move it.
        /// </summary>
        private readonly string _pluginPath = Path.Combine(Environment.CurrentDirectory, "Plugins");
        public void Init()
        {
            // Failures, such as not being able to create the folder, are logged and not rethrown.
            try
            {
                //委托函数赋值
                DiscoveryPluginUnity.Instance.DownloadPlugin = DownloadPluginFolder;
                DiscoveryPluginUnity.Instance.CheckPlugin = CheckDownload;
                DiscoveryPluginUnity.Instance.LoadPlugin = LoadPlugin;
                if (!Directory.Exists(_pluginPath))
                {
                    Directory.CreateDirectory(_pluginPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Info(LogUnity.LogFile, "[LoadPluginUnity]Init class LoadPluginUnity error ", ex);
            }
        }

        /// <summary>
        /// Reads the catalog entry from Plugins/{id}/{id}.xml, points it at Plugins/{id}/{id}.dll
        /// and loads it for deviceId; for id "Cam_2" both files sit in Plugins/Cam_2. Any failure
        /// is logged and yields null rather than an exception.
        /// </summary>
        private async System.Threading.Tasks.Task<Host.Plugin> LoadPlugin(string deviceId, string pluginTypeId)
        {
            try
            {
                var pluginTypeInfoPath = Path.Combine(_pluginPath, pluginTypeId, pluginTypeId + ".xml");
                var pluginInfo = Extension.ToObjectFromXmlPath<PluginCatalogEntry>(pluginTypeInfoPath);
                pluginInfo.AssemblyPath = Path.Combine(_pluginPath, pluginTypeId, pluginTypeId + ".dll");
                // The name is always overwritten with the type id, whatever the XML holds.
                pluginInfo.Name = pluginTypeId;
                return await PluginController.Instance.LoadPluginAsync(pluginInfo, deviceId);
            }
            catch (Exception ex)
            {
                Logger.Info(LogUnity.LogFile, "[LoadPluginUnity]async load plugin error ", ex);
            }
            return null;
        }

        private void event_DeviceChanged(object sender, ModifyEventArgs e)
        {
        }

        /// <summary>
        /// 加载插件并与界面进行交互
        /// </summary>
        /// <param name="dataInfo">本机数据</param>
        /// <param name="callPluginApiAction">调用Plugin方法委托</param>
        public void LoadPlugin(CommonData dataInfo, Action<Host.Plugin> callPluginApiAction = null)
        {
            // With no products the callback gets null once, and the ForEach below has nothing to
            // run.
            if (dataInfo.Products.Count <= 0)
            {
                if (callPluginApiAction != null)
                    callPluginApiAction(null);
            }
            // The async lambda is not awaited by ForEach, so this method returns before plugins
            // are loaded and the products proceed independently after their first await; callbacks
            // can arrive in any order.
            dataInfo.Products.ForEach(async product =>
               {
                   try
                   {
                       // Product type "Cam" with version "2" gives type id "Cam_2"; the GUID then
                       // appends the device GUID, so each device gets its own plugin key.
                       var pluginTypeId = string.Format("{0}_{1}", product.ProductType, product.ProductVersion);                       ////判断插件是否加载，如果没加载就加载
                       var pluginGUID = string.Format("{0}_{1}", pluginTypeId, dataInfo.DeviceGuid);
                       // Reuse path: an already loaded plugin is taken from the controller only if
                       // the product does not hold it yet.
                       if (PluginController.Instance.IsLoaded(pluginGUID))
                       {
                           if(product.ProPlugin==null)
                               product.ProPlugin = PluginController.Instance.GetPlugin(pluginGUID);

                           if (callPluginApiAction != null)
                           {
                                   callPluginApiAction(product.ProPlugin);
                               if (product.ProPlugin != null)
                               {
                                   PluginEvent pluginData = PluginEventManager.instance.CreateOrGetEvent(dataInfo, product.ProPlugin.ObjGuid);
                                   // Removing before adding keeps a single subscription when this
                                   // path runs again for the same plugin.
                                   product.ProPlugin.RemotePlugin.ConfigurationChanged -= pluginData.RemotePlugin_ConfigurationChanged;
                                   product.ProPlugin.RemotePlugin.ConfigurationChanged += pluginData.RemotePlugin_ConfigurationChanged;
                               }
                           }
                           // The return ends this product's lambda, so the Refresh at its end is
                           // not reached a second time.
                           Refresh(dataInfo);
                           return;
                       }
                       // Download is tried only when address, port, login and password are all
                       // non-empty; otherwise loading uses whatever is already in the local
                       // folder.
                       if (!string.IsNullOrEmpty(dataInfo.DeviceFtpInfo.IPAddress) && !string.IsNullOrEmpty(dataInfo.DeviceFtpInfo.FtpPort) && !string.IsNullOrEmpty(dataInfo.DeviceFtpInfo.FtpLogin) && !string.IsNullOrEmpty(dataInfo.DeviceFtpInfo.FtpPassword))
                       {
                           // An empty remote directory defaults to the FTP root, so "/" and
                           // "Cam_2" combine to "/Cam_2".
                           if (string.IsNullOrEmpty(dataInfo.DeviceFtpInfo.FtpDirPath))
                               dataInfo.DeviceFtpInfo.FtpDirPath = "/";

                           DownloadPluginFolder(Path.Combine(dataInfo.DeviceFtpInfo.FtpDirPath,pluginTypeId), pluginTypeId, dataInfo.DeviceFtpInfo.IPAddress, dataInfo.DeviceFtpInfo.FtpPort, dataInfo.DeviceFtpInfo.FtpLogin, dataInfo.DeviceFtpInfo.FtpPassword);

                       }
                       // The per-device plugin GUID, not the bare device GUID, is passed as the
                       // device id.
                       var plugin = await LoadPlugin(pluginGUID, pluginTypeId);
                       if (plugin != null)
                       {
                           product.ProPlugin = plugin;
                           UpdateFirstLevelXml(plugin, product.ProductType);

                           PluginEvent pluginData = PluginEventManager.instance.CreateOrGetEvent(dataInfo, plugin.ObjGuid);
                           // Unlike the reuse path, this subscribes with a plain add.
                           plugin.RemotePlugin.ConfigurationChanged += pluginData.RemotePlugin_ConfigurationChanged;
                       }

                           // The callback receives the result even when loading returned null.
                           if (callPluginApiAction != null)
                           {
                           callPluginApiAction(plugin);
                           }
                      
                   }
                   catch (Exception ex)
                   {
                       // The callback gets null on error, and the Refresh below still runs.
                       Logger.Error(LogUnity.LogFile, "[LoadPluginUnity]Load plugin error", ex);
                       if (callPluginApiAction != null)
                           callPluginApiAction(null);
                   }
                   // Reached after a fresh load and after a failure.
                   Refresh(dataInfo);
               });
        }
        /// <summary>
        /// 更新FirstLevelXml
        /// </summary>
        private void UpdateFirstLevelXml(Host.Plugin plugin,string productType)
        {
            try
            {
               // A failure here is only logged; the product keeps its loaded plugin.
               string xml= plugin.RemotePlugin.GetFirstLevelParameterValuesFile();
               FormatDataCache.Instance.UpdateFirstLevelConfig(xml, productType);
            }
            catch (Exception ex)
            {
                Logger.Error(LogUnity.LogFile, "[LoadPluginUnity] plugin update first level A/V setting Xml failed", ex);
            }
        }
        /// <summary>
        /// 刷新向导中对应设备的界面状态
        /// </summary>
        /// <param name="dataInfo">本机数据</param>
        private void Refresh(CommonData dataInfo)
        {
            try
            {
                // Runs every registered wizard refresh action whose DeviceId equals this device's
                // GUID.
                if (RefreshUnity.Instance.RefreshOneDevicesInWizard.Count <= 0) return;

                if (RefreshUnity.Instance.RefreshOneDevicesInWizard.Count > 0)
                {
                    RefreshUnity.Instance.RefreshOneDevicesInWizard.ForEach(item =>
                    {
                        if (item.DeviceId.Equals(dataInfo.DeviceGuid))
                        {
                            item.RefreshAction(dataInfo);
                        }
                    });
                }
            }
            catch(Exception ex)
            {
                Logger.Error(LogUnity.LogFile, "[LoadPluginUnity]Refresh Wizard data error", ex);
            }
            
        }
        /// <summary>
        /// 检查是否需要重新下载
        /// </summary>
        /// <returns>返回true 表示重新下载 返回false表示不需要重新下载</returns>
        private bool CheckDownload(string pluginFolderWithPath, string pluginName, string ftpIp, string port, string login,
            string password)
        {
            // Returns true when a download is needed; a missing folder path or name means no
            // download.
            if (string.IsNullOrEmpty(pluginFolderWithPath) || string.IsNullOrEmpty(pluginName)) return false;

            var pluginFolderPath = Path.Combine(_pluginPath, pluginName);
            var pluginPath = Path.Combine(pluginFolderPath, pluginName + ".dll");
            // The catalog XML sits beside the DLL with the same base name.
            var pluginConfigurePath = Path.ChangeExtension(pluginPath, ".xml");
            if (string.IsNullOrEmpty(ftpIp) || string.IsNullOrEmpty(port) || string.IsNullOrEmpty(login) ||
                string.IsNullOrEmpty(password))
            {
                // A non-empty password is logged as asterisks; an empty or null one is logged as
                // is.
                Logger.Error(LogUnity.LogFile, "[LoadPluginUnity]ftp information error:" +
                                           string.Format("ftpIp:{0},port:{1},login:{2},password:{3}", ftpIp, port,
                                               login, string.IsNullOrEmpty(password) ? password : "******"));
                return false;
            }


            //如果下载文件夹中包含键值，并且文件状态为失败，那么直接返回为真需要重新下载；
            if (TruckFtpClient.Instance.DownloadStates.ContainsKey(pluginFolderWithPath))
            {
                // When a record exists for this FTP folder, only a failed file in it asks for a
                // new download; a record without failures means no download even if local files
                // are missing.
                return TruckFtpClient.Instance.DownloadStates[pluginFolderWithPath].Any(item => item.eStatus == FileDownloadStatus.Failed);
            }
            else if (!PluginFileHelper.Instance.Exists(pluginPath) || PluginFileHelper.Instance.FileSizeIsZero(pluginPath)
                || !PluginFileHelper.Instance.Exists(pluginConfigurePath) || PluginFileHelper.Instance.FileSizeIsZero(pluginConfigurePath))
            {
                //如果本地没有插件存在或者插件中没有文件存在 那么返回true需要重新下载文件夹中的内容
                return true;
            }
            return false;
        }


        /// <summary>
        /// Ftp下载plugin文件
        /// </summary>
        /// <param name="pluginFolderWithPath">指定要下载文件在Ftp中文件夹的相对路径</param>
        public void DownloadPluginFolder(string pluginFolderWithPath, string pluginName, 
            string ftpIp, string port, string login, string password)
        {
            try
            {
               
                // Returns early when CheckDownload reports nothing to fetch.
                if ( !CheckDownload(pluginFolderWithPath, pluginName, ftpIp, port, login, password)) return;
                var pluginFolderPath = Path.Combine(_pluginPath, pluginName);
                var uri = new Uri(string.Format("ftp://{0}:{1}/{2}/", ftpIp, port, pluginFolderWithPath));

                //如果文件下载记录为空，则新建下载记录
                if (!TruckFtpClient.Instance.DownloadStates.ContainsKey(pluginFolderWithPath))
                {
                    // The record is created before the download starts, so CheckDownload sees it
                    // for later calls.
                    TruckFtpClient.Instance.DownloadStates[pluginFolderWithPath] = new SyncListTruck<FtpFileStatus>();
                    Logger.Info(LogUnity.LogFile,string.Format("[LoadPluginUnity]Added task in list, and downloading the {0} will starte",pluginFolderWithPath));
                }
                else
                {//如果下载记录中包含该项目，判断是否下载失败，如果下载失败清空下载记录
                    if (TruckFtpClient.Instance.DownloadStates[pluginFolderWithPath].Any(item => item.eStatus == FileDownloadStatus.Failed))
                    {
                        Logger.Info(LogUnity.LogFile, string.Format("[LoadPluginUnity]there is a task which downloads plugin failed,and clear cache data:{0}", pluginFolderWithPath));
                        // Clearing a failed record lets the new attempt record fresh statuses
                        // instead of the old failures.
                        TruckFtpClient.Instance.DownloadStates[pluginFolderWithPath].Clear();
                    }
                }
                // Files go to Plugins/{pluginName}, and statuses are recorded under the FTP folder
                // path key.
                TruckFtpClient.Instance.FtpDownloadFolder(pluginFolderPath, uri, login, password, pluginFolderWithPath);
            }
            catch (Exception ex)
            {
                Logger.Error(LogUnity.LogFile,"[LoadPluginUnity]download plugin files error:", ex);
            }
        }
    }
}
